/*
 * Puts images on the column headers and sub-items of a WinForms ListView by sending raw Win32
 * messages through user32 SendMessage. Each method first gets the header control's handle from the
 * list view, then fills an HDITEM, LVCOLUMN or LV_ITEM struct and sends it. The instance holds no
 * state, so the methods can be called in any order. Header images index into the image list given
 * to the header, so SetHdrImgList or SetColumnSortImg must set that list before header images
 * show.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Zaldebex
{
	/// <summary>
	/// Sets images on ListView column headers and sub-items.
	/// </summary>
	public class LCColImg
	{
        // Some constants
        public const int LVW_FIRST = 0x1000;		// ListView messages
        public const int LVM_FIRST = 0x1000;		// ListView messages
        /// <summary>
        /// Header item mask bits that tell HDM_SETITEM which HDITEM fields to read.
        /// </summary>
        public const int HDI_FORMAT = 0x0004;
        public const int HDI_IMAGE = 0x0020;
        public const int HDI_DI_SETITEM = 0x0040;
        public const int HDF_LEFT = 0;
        public const int HDF_RIGHT = 1;
        public const int HDF_CENTER = 2;
        public const int HDF_JUSTIFYMASK = (0x0003);
        public const int HDF_STRING = 0x4000;
        public const int HDF_BITMAP_ON_RIGHT = 0x1000;
        public const int HDF_IMAGE = 0x0800;
        /// <summary>
        /// Gives the handle of the list view's header child control; all HDM_ messages go to that
        /// handle, not to the list view.
        /// </summary>
        public const int LVM_GETHEADER = (LVM_FIRST + 31);		//ListView messages

        public const int HDM_FIRST = 0x1200;
        public const int HDM_SETIMAGELIST = (HDM_FIRST + 8);
        public const int HDM_GETIMAGELIST = (HDM_FIRST + 9);
        public const int HDM_GETITEM = (HDM_FIRST + 11);
        public const int HDM_SETITEM = (HDM_FIRST + 12);
        
        /// <summary>
        /// Mask bits for LVCOLUMN.mask, naming which column fields LVM_SETCOLUMN applies.
        /// </summary>
        public const int LVCF_FMT = 0x0001;         // mask entry is valid
        public const int LVCF_WIDTH = 0x0002;
        public const int LVCF_TEXT = 0x0004;
        public const int LVCF_SUBITEM = 0x0008;
        public const int LVCF_IMAGE = 0x0010;
        public const int LVCF_ORDER = 0x0020;

        public const int LVCFMT_LEFT = 0x0000;
        public const int LVCFMT_RIGHT = 0x0001;
        public const int LVCFMT_CENTER = 0x0002;
        public const int LVCFMT_JUSTIFYMASK = 0x0003;
        public const int LVCFMT_IMAGE = 0x0800;
        public const int LVCFMT_BITMAP_ON_RIGHT = 0x1000;
        public const int LVCFMT_COL_HAS_IMAGES = 0x8000;

        public const int LVM_GETITEM = (LVM_FIRST + 5);
        public const int LVM_SETITEM = (LVM_FIRST + 6);

        public const int LVIF_TEXT = 0x0001;
        public const int LVIF_IMAGE = 0x0002;

        public const int LVM_SETEXTENDEDLISTVIEWSTYLE = 0x1000 + 54;
        public const int LVS_EX_GRIDLINES = 0x00000001;
        public const int LVS_EX_SUBITEMIMAGES = 0x00000002;
        public const int LVS_EX_CHECKBOXES = 0x00000004;
        public const int LVS_EX_TRACKSELECT = 0x00000008;
        public const int LVS_EX_HEADERDRAGDROP = 0x00000010;
        public const int LVS_EX_FULLROWSELECT = 0x00000020;
        public const int LVS_EX_ONECLICKACTIVATE = 0x00000040;
        public const int LVM_SETCOLUMN = (LVM_FIRST + 26);


        /// <summary>
        /// Passes the column struct by reference so the native side reads the managed copy; the
        /// result is read as a bool.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern bool SendMessage(IntPtr hWnd, int msg, int wParam, ref LVCOLUMN lParam);

        // SendMessage for signatures that take IntPtr for l_Param
        [DllImport("user32", EntryPoint = "SendMessage")]
        static extern IntPtr SendMessageINT(IntPtr Handle, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32", EntryPoint = "SendMessage")]
        static extern IntPtr SendMessageITEM(IntPtr Handle, int msg, IntPtr wParam, ref HDITEM lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern bool SendMessage(IntPtr hWnd, int msg, int wParam, ref LV_ITEM lParam);

        /// <summary>
        /// Field order and types must match the native header item layout, because the struct is
        /// marshalled field by field in declaration order.
        /// </summary>
        public struct HDITEM
        {
            public int mask;
            public int cxy;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string pszText;
            public IntPtr hbm;
            public int cchTextMax;
            public int fmt;
            public IntPtr lParam;
            public int iImage;
            public int iOrder;
        }

        public struct LVCOLUMN
        {
            public UInt32 mask;
            public int fmt;
            public int cx;
            public string pszText;
            public int cchTextMax;
            public int iSubItem;
            public int iImage;
            public int iOrder;
        }


        public struct LV_ITEM
        {
            public UInt32 mask;
            public int iItem;
            public int iSubItem;
            public UInt32 state;
            public UInt32 stateMask;
            public string pszText;
            public int cchTextMax;
            public int iImage;
            public IntPtr lParam;
        }


        /// <summary>
        /// Public overload that forwards to the private IntPtr import, so callers can pass handles
        /// and plain values.
        /// </summary>
        public static IntPtr SendMessage(IntPtr Handle, int msg, IntPtr wParam, IntPtr lParam)
        {
            return SendMessageINT(Handle, msg, wParam, lParam);
        }

        public static IntPtr SendMessage(IntPtr Handle, int msg, IntPtr wParam, ref HDITEM lParam)
        {
            return SendMessageITEM(Handle, msg, wParam, ref lParam);
        }

        /// <summary>
        /// No fields are set up; every method works only from its arguments.
        /// </summary>
        public LCColImg()
        {
            ;
        }


        public void SetExtendedPropSubItemMsg(IntPtr Hwnd)
        {
            // 0x2 + 0x20 = 0x22, which is LVS_EX_SUBITEMIMAGES | LVS_EX_FULLROWSELECT; with wParam
            // zero the list view treats every extended style as masked, so any other extended
            // style is turned off.
            SendMessage(Hwnd, LVM_SETEXTENDEDLISTVIEWSTYLE, System.IntPtr.Zero, new System.IntPtr(0x00000002 + 0x00000020));
        }

        public void SetColumnItemImg(ref ListView varListView, IntPtr Hwnd, int iCol, int ImgIndex)
        {
            LVCOLUMN lvCol = new LVCOLUMN();

            //get header handle
            IntPtr hHeader = SendMessage(varListView.Handle, LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);

            // clear existing images on the header
            HDITEM hdi = new HDITEM();
            // 0x0004 | 0x0020 = 0x24, the same value as HDI_FORMAT | HDI_IMAGE above, so the
            // header reads fmt and iImage from this struct.
            hdi.mask = LVCF_TEXT | LVCF_ORDER;
            
            // Clears header items from index 3 up; columns 0 to 2 are left as they are. With 7
            // columns, items 3, 4, 5 and 6 get plain text and image -1.
            for (int i = 3; i < varListView.Columns.Count; i++)
            {
                hdi.fmt = HDF_STRING;
                hdi.iImage = -1;
                SendMessage(hHeader, HDM_SETITEM, new System.IntPtr(i), ref hdi);
            }

            // Columns below 3 are only cleared and get no image.
            if (iCol < 3)
                return;

            // set image to the column
            lvCol = new LVCOLUMN();
            // LVCFMT_IMAGE | LVCFMT_BITMAP_ON_RIGHT = 0x1800; the justification bits are 0, so the
            // column becomes left-aligned with the image after the text.
            lvCol.mask = LVCF_FMT | LVCF_IMAGE;
            lvCol.iImage = ImgIndex;
            lvCol.fmt = LVCFMT_IMAGE | LVCFMT_BITMAP_ON_RIGHT;

            // Sent to Hwnd rather than varListView.Handle, so the caller must pass the same list
            // view's handle.
            SendMessage(Hwnd, LVM_SETCOLUMN, iCol, ref lvCol);
        }

        public void SetHdrImgList(ListView varListView, ImageList headerImages)
        {
            IntPtr hHeader = SendMessage(varListView.Handle, LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);

            // Set the image list
            SendMessage(hHeader, HDM_SETIMAGELIST, IntPtr.Zero, headerImages.Handle);

        }

        public void SetColumnSortImg(ListView varListView, ImageList headerImages,
                                    int iCol, int ImgIndex)
        {
            //get header handle
            IntPtr hHeader = SendMessage(varListView.Handle, LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);

            // Set the image list
            SendMessage(hHeader, HDM_SETIMAGELIST, IntPtr.Zero, headerImages.Handle);

            // clear existing images on the header
            HDITEM hdi = new HDITEM();
            hdi.mask = LVCF_TEXT | LVCF_ORDER;
            // Uses the same 0x24 mask as the column method, so each cleared item gets string
            // format and image -1.
            for (int i = 2; i < varListView.Columns.Count; i++)
            {
                hdi.fmt = HDF_STRING;
                hdi.iImage = -1;
                SendMessage(hHeader, HDM_SETITEM, new System.IntPtr(i), ref hdi);
            }

            // Unlike the column method, this stops only below 2, so column 2 can get an image and
            // is cleared by the loop.
            if (iCol < 2)
                return;

            // set image to the correct column
            hdi.fmt = HDF_STRING | HDF_BITMAP_ON_RIGHT;
            // HDF_STRING | HDF_BITMAP_ON_RIGHT | HDF_IMAGE = 0x4000 | 0x1000 | 0x0800 = 0x5800:
            // text plus an image drawn to its right.
            hdi.fmt = hdi.fmt | HDF_IMAGE;
            hdi.iImage = ImgIndex;
            // Sets only iCol, so after one call at most one header item from index 2 up shows a
            // sort image.
            SendMessage(hHeader, HDM_SETITEM, new System.IntPtr(iCol), ref hdi);
        }

        public void SetSubItemImg(IntPtr Hwnd,int item, int subItem, int ImgIndex)
        {
            LV_ITEM lvi = new LV_ITEM();

            lvi.iItem = item;
            lvi.iSubItem = subItem;
            // Only the image index is applied; the item's text and state stay as they were.
            lvi.mask = LVIF_IMAGE;
            lvi.iImage = ImgIndex;

            // For a sub-item above 0 the image shows only when LVS_EX_SUBITEMIMAGES is on, as
            // SetExtendedPropSubItemMsg sets it.
            SendMessage(Hwnd, LVM_SETITEM, 0, ref lvi);
        }

    }
}
