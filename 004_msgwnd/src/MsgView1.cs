using Zaldebex;
using System;
using System.Windows.Forms;

namespace msgwnd
{
    public partial class MsgView1 : Form
    {
        public MsgWork msgWork = new MsgWork();
        
        /// <summary>
        /// The cast picks the MsgInfo-taking constructor overload, since a bare null could match
        /// more than one overload.
        /// </summary>
        public MsgInfo msgInf = new MsgInfo((MsgInfo)null);

        /// <summary>
        /// Static, so one list view is shared by every open MsgView1 window, not one per window.
        /// </summary>
        public static ListView MsgListView = new ListView();

        /// <summary>
        /// Static and shared across windows, like MsgListView; the selected path and index below
        /// are per window.
        /// </summary>
        public static TreeView FldTreeView = new TreeView();
        public string SlcdFldPath = "";
        public int SlcdMsgFldIndex = -1;

        public static LVItemImg LVSubItemSet = new LVItemImg();

        public static LCColImg LVColumnSubItemSet = new LCColImg();

        /// <summary>
        /// Shared static reader; InitializeComponent creates its own local reader for menu and
        /// label texts.
        /// </summary>
        public static System.Configuration.AppSettingsReader configurationAppSettings =
                new System.Configuration.AppSettingsReader();
        public Zaldebex.FldNodeSet fldSet = null;
        public int WorkMode = 0;
        public bool isSrvLightMsg = false;
        public bool isOutBoxMsg = false;

        public int DisplayMode = 0;

        private mshtml.IHTMLDocument2 htmlMsgBody;
        private AxSHDocVw.AxWebBrowser axWebBrowser;

        public MsgView1()
        {


            // Builds all controls and hooks the Load handler, so no control may be touched before
            // this call.
            InitializeComponent();

        }
        public void DisplayMsgContent(bool clear)
        {
            for (int i = 0; i < 15; i++)
            {
                string temp_nm = "test 3 test test test test test test test";
                ListViewItem lsVw = new ListViewItem(temp_nm, 0);
                
            }

        }
        private void MsgView1_Load(object sender, EventArgs e)
        {
            for (int i = 0; i < 15; i++)
            {
                string temp_nm = "test 3 test test test test test test test";
                ListViewItem lsVw = new ListViewItem(temp_nm, 0);

            }
        }

        /// <summary>
        /// The host assigns these callbacks. Each field stays null until it does, and invoking an
        /// unassigned one throws NullReferenceException.
        /// </summary>
        public delegate int MoveCopyMsg(ref Zaldebex.MsgInfo msgInf, int LVindex, ref Zaldebex.FldNodeSet fldSet, bool move);
        public MoveCopyMsg delegMoveCopyMsg;
        public delegate int DeleteMsg(ref Zaldebex.MsgInfo msgInf, ref Zaldebex.FldNodeSet fldSet);
        public DeleteMsg delegDeleteMsg;

        public delegate void UpdateAfterNewMsg(ref Zaldebex.MsgInfo infSeld, ref Zaldebex.MsgInfo inf, int mode, int sndmode, string FldPath, int MsgIndex);
        public UpdateAfterNewMsg delegUpdateAfterNewMsg;

        /// <summary>
        /// The index is passed by ref so the callback can hand back the new list position.
        /// </summary>
        public delegate void NextMsgOpen(ref Zaldebex.MsgInfo inf, ref int lvMsgIndex);
        public NextMsgOpen delegNextMsgOpen;
        public delegate void PrevMsgOpen(ref Zaldebex.MsgInfo inf, ref int lvMsgIndex);
        public PrevMsgOpen delegPrevMsgOpen;

        public delegate void ViewOriginalMsg(ref Zaldebex.MsgInfo msgInf, string buf);
        public ViewOriginalMsg delegViewOriginalMsg;

        public delegate void ViewReportText(ref Zaldebex.MsgInfo msgInf);
        public ViewReportText delegViewReportText;

        public delegate void ComprProgressWnd(int cnt);
        public ComprProgressWnd delegComprProgressWnd;
        public delegate void SetComprWnd(int sz);
        public SetComprWnd delegSetComprWnd;
        public delegate void ClearComprWnd();
        public ClearComprWnd delegClearComprWnd;
    }
}
