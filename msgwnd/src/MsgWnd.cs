/*
 * Declares plain data holders for a mail folder tree node and for rich-text tag state, plus a work
 * class holding callbacks for showing, advancing and stepping back through listed messages, and a
 * warning-box helper.
 */
using System.Windows.Forms;
using RichTextExLib;

using scutil;
using Zaldebex;
using System.Collections;


namespace msgwnd
{
    public class FldNodeSet
    {
        public string FldName = "";
        public string FldMboxPath = "";
        public string FldFullName = "";
        public int MsgCnt = 0;
        public int ImgIndex = 0;
        public int Mode = 0;
        public ArrayList columns = new ArrayList();
    };

    public class RtbTxtTag
    {
        public int lenAdrUnderline = 0;
        public SplitArrayList arr = new SplitArrayList("", ";");
        public SplitArrayList arrmode = new SplitArrayList("", ";");
        public bool refrArr = false;
        public int cutOld = 0;
    }

    public class MsgWndWork
    {
        /// <summary>
        /// The message record is passed by ref, so a handler can replace or change the caller's
        /// MsgInfo.
        /// </summary>
        public delegate void DisplayListMsgDeleg(ref MsgInfo inf, int mode);
        public DisplayListMsgDeleg deleg1;

        public delegate void NextListMsgDeleg(ref MsgInfo inf);
        public NextListMsgDeleg delegNextMsg;

        public delegate void PrevListMsgDeleg(ref MsgInfo inf);
        public PrevListMsgDeleg delegPrevMsg;

        public MsgWork msgWork = new MsgWork();
        public int WorkMode = 0;

        public static void Mbox(string buf)
        {
            // Shows a modal box with only an OK button and an exclamation icon; the call returns
            // once the user dismisses it.
            MessageBox.Show(buf, "FleetMail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }
}
