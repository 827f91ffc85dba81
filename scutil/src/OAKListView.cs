using System;
using System.Runtime.InteropServices;

namespace scutil
{

    /// <summary>
    /// OAKListView - работа с расширенными компонентами ListView
    /// </summary>
    public class OAKListView
    {
        public const int LVW_FIRST = 0x1000;
        /// <summary>
        /// This is LVM_FIRST + 96, although the earlier LVM_FIRST is used in the expression.
        /// </summary>
        public const int LVM_SETCOLUMN = (LVM_FIRST + 96);


        public const int LVM_FIRST = 0x1000;
        public const int LVM_GETITEM = (LVM_FIRST + 5);
        /// <summary>
        /// LVM_FIRST + 6 is the ANSI LVM_SETITEM. With CharSet.Auto, pszText is marshalled as
        /// Unicode, so text that is not ASCII may show wrongly.
        /// </summary>
        public const int LVM_SETITEM = (LVM_FIRST + 6);
        private const int LVM_SETITEMW = (LVM_FIRST + 76);


        // flags for the InsertItem() and SetItem() structure's mask field
        public const int LVIF_TEXT = 0x00000001;
        public const int LVIF_IMAGE = 0x00000002;
        public const int LVM_SETEXTENDEDLISTVIEWSTYLE = 0x1000 + 54;

        public const int LVS_EX_GRIDLINES = 0x00000001;
        public const int LVS_EX_SUBITEMIMAGES = 0x00000002;
        public const int LVS_EX_CHECKBOXES = 0x00000004;
        public const int LVS_EX_TRACKSELECT = 0x00000008;
        public const int LVS_EX_HEADERDRAGDROP = 0x00000010;
        public const int LVS_EX_FULLROWSELECT = 0x00000020;   // applies to report mode only
        public const int LVS_EX_ONECLICKACTIVATE = 0x00000040;

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
        
        /// <summary>
        /// установка расширенных свойств - картинка в элементе SubItem ListView
        /// </summary>
        /// <param name="Hwnd">хэндел</param>
        public void SetExtendedPropSubItemMsg(IntPtr Hwnd)
        {
            // A wParam of zero means the extended-style mask is 0, so all extended styles are
            // replaced by these two. Gridlines or checkboxes set earlier are cleared.
            SendMessage(Hwnd, LVM_SETEXTENDEDLISTVIEWSTYLE, IntPtr.Zero, (IntPtr)(LVS_EX_FULLROWSELECT | LVS_EX_SUBITEMIMAGES));
        }



        /// <summary>
        /// структура работы с элементом ListView
        /// </summary>
        public struct LV_ITEM
        {
            public uint mask;
            public int iItem;
            public int iSubItem;
            public uint state;
            public uint stateMask;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string pszText;
            public int cchTextMax;
            public int iImage;
            public IntPtr lParam;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool SendMessage(IntPtr hWnd, int msg, int wParam, ref LV_ITEM lParam);

        /// <summary>
        /// установка картинки в элементе SubItem ListView
        /// </summary>
        /// <param name="Hwnd">хэндел</param>
        /// <param name="item">строка</param>
        /// <param name="subItem">элемент</param>
        /// <param name="ImgIndex">номер в Image</param>
        /// <param name="Text">текст</param>
        public void SetSubItemImg(IntPtr Hwnd, int item, int subItem, int ImgIndex, string Text)
        {
            OAKListView.LV_ITEM lvItem = new OAKListView.LV_ITEM();
            lvItem.iItem = item;
            lvItem.iSubItem = subItem;
            lvItem.pszText = Text;
            // Both text and image are set, so passing Text as null may blank the cell. The image
            // appears only once SUBITEMIMAGES is enabled for subitems above 0.
            lvItem.mask = LVIF_TEXT | LVIF_IMAGE;

            lvItem.iImage = ImgIndex;
            SendMessage(Hwnd, LVM_SETITEMW, 0, ref lvItem);
        }
    }
}
