/*
 * Sets an image in a ListView column header. It fills a native LVCOLUMN record and sends it by
 * reference to the control's window handle with LVM_SETCOLUMN, so the constants mirror native flag
 * values.
 */
using System;
using System.Runtime.InteropServices;

namespace scutil
{
    /// <summary>
    /// OAKListColImg - работа со столбцами (картинка в заголовке колонки) ListView
    /// </summary>
    public class OAKListColImg
    {
        public const int LVCF_FMT = 0x1;
        public const int LVCF_WIDTH = 0x2;
        public const int LVCF_TEXT = 0x4;
        public const int LVCF_SUBITEM = 0x8;
        public const int LVCF_IMAGE = 0x10;
        public const int LVCF_ORDER = 0x20;

        public const int LVCFMT_LEFT = 0x0;
        public const int LVCFMT_RIGHT = 0x1;
        public const int LVCFMT_CENTER = 0x2;
        public const int LVCFMT_JUSTIFYMASK = 0x3;
        public const int LVCFMT_IMAGE = 0x800;
        public const int LVCFMT_BITMAP_ON_RIGHT = 0x1000;
        public const int LVCFMT_COL_HAS_IMAGES = 0x8000;

        public const int LVW_FIRST = 0x1000;
        public const int LVM_FIRST = 0x1000;


        /// <summary>
        /// 0x1000 + 26 = 0x101A; the column index travels in wParam.
        /// </summary>
        public const int LVM_SETCOLUMN = (LVM_FIRST + 26);
        /// <summary>
        /// структура работы с элементом в столбце
        /// </summary>
        public struct LVCOLUMN
        {
            /// <summary>
            /// Fields marshal in declaration order, so reordering or adding fields breaks the
            /// native layout the message expects.
            /// </summary>
            public uint mask;
            public int fmt;
            public int cx;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string pszText;
            public int cchTextMax;
            public int iSubItem;
            public int iImage;
            public int iOrder;
        }   
        
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool SendMessage(IntPtr hWnd, int msg, int wParam, ref LVCOLUMN lParam);

        /// <summary>
        /// установка картинки в строку заголовка
        /// </summary>
        /// <param name="Hwnd">хэндел</param>
        /// <param name="iCol">элемент</param>
        /// <param name="ImgIndex">номер в Image</param>
        public void SetColumnItemImg(IntPtr Hwnd, int iCol, int ImgIndex)
        {
            OAKListColImg.LVCOLUMN lvCol = new OAKListColImg.LVCOLUMN();

            // Only fields named in the mask are read, so width, text and order stay unchanged.
            lvCol.mask = LVCF_IMAGE | LVCF_FMT;
            lvCol.iImage = ImgIndex;
            // 0x2 | 0x800 = 0x802: centred alignment with the header image shown.
            lvCol.fmt = (LVCFMT_CENTER | LVCFMT_IMAGE);
                
            // The result is ignored, so a bad handle or column index fails silently.
            SendMessage(Hwnd, LVM_SETCOLUMN, iCol, ref lvCol);
        }

    }

}
