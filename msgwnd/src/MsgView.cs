using Zaldebex;
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AddressBookDll;

namespace msgwnd
{
    public partial class MsgView : Form
    {
        public MsgWork msgWork = new MsgWork();
        
        /// <summary>
        /// The cast picks the MsgInfo-taking constructor overload, since a bare null could match
        /// more than one overload.
        /// </summary>
        public MsgInfo msgInf = new MsgInfo((MsgInfo)null);

        /// <summary>
        /// Static, so one list view is shared by every open MsgView window, not one per window.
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

        public MsgView()
        {


            // Builds all controls and hooks the Load handler, so no control may be touched before
            // this call.
            InitializeComponent();

            // edit commands act on the focused text box, the body by default
            menItEditUndo.Click += delegate { EditBox().Undo(); };
            menItEditCut.Click += delegate { EditBox().Cut(); };
            menItEditCopy.Click += delegate { EditBox().Copy(); };
            menItEditPast.Click += delegate { EditBox().Paste(); };
            menItEditSelAll.Click += delegate { EditBox().SelectAll(); };
            copyToolStripMenuItem.Click += delegate { rtbMsgBody.Copy(); };
            selectAllToolStripMenuItem.Click += delegate { rtbMsgBody.SelectAll(); };
            rtbMsgBody.ContextMenuStrip = ctxMenuCopy;
            menItClose.Click += delegate { Close(); };
        }

        public MsgView(ref MsgInfo inf) : this()
        {
            msgInf = inf;
            // The layout is the compose window's: its fields turn read-only and the toolbar
            // and File menu take the viewer's commands.
            rtbTo.ReadOnly = rtbCC.ReadOnly = tbSubject.ReadOnly = rtbMsgBody.ReadOnly = true;
            mItemService.Visible = false;
            toolStrip1.Items.Clear();
            AddBtn("msgvBtnPrev.Text", delegate { NextPrevMsg(false); });
            AddBtn("msgvBtnNext.Text", delegate { NextPrevMsg(true); });
            AddBtn("tbBtnPrint.Text", PrintMsg);
            AddBtn("tbBtnDel.Text", delegate { if (delegDeleteMsg(ref msgInf, ref fldSet) == 1) Close(); });
            AddBtn("toolStripBtnMove.Text", delegate { delegMoveCopyMsg(ref msgInf, SlcdMsgFldIndex, ref fldSet, true); });
            AddBtn("toolStripBtnCopy.Text", delegate { delegMoveCopyMsg(ref msgInf, SlcdMsgFldIndex, ref fldSet, false); });
            btnReportText = AddBtn("btnViewReportText.Text", delegate { delegViewReportText(ref msgInf); });
            btnOrigMsg = AddBtn("btnViewOrigMsgForReport.Text", delegate { delegViewOriginalMsg(ref msgInf, (string)btnOrigMsg.Tag); });
            menItSend.Text = (string)configurationAppSettings.GetValue("tbBtnPrint.Text", typeof(string));
            menItSend.Click += PrintMsg;
            menItSaveDraft.Text = (string)configurationAppSettings.GetValue("menItSaveAs.Text", typeof(string));
            menItSaveDraft.Click += delegate
            {
                if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                    File.WriteAllText(saveFileDialog.FileName, msgWork.GetBufPrintMessage(ref msgInf));
            };
            printDocument.BeginPrint += delegate { nFirstChar = 0; };
            printDocument.PrintPage += delegate(object s, System.Drawing.Printing.PrintPageEventArgs e)
            {
                nFirstChar = rtbPrint.FormatRange(false, e, nFirstChar, rtbPrint.TextLength);
                e.HasMorePages = nFirstChar < rtbPrint.TextLength;
            };
            printDocument.EndPrint += delegate { rtbPrint.FormatRangeDone(); };
            lvAttach.ContextMenu = ctxMenuAttach;
            lvAttach.DoubleClick += OpenAttach;
            menItctxOpenAttach.Click += OpenAttach;
            menItctxSaveAttach.Click += delegate
            {
                SaveAttachDlg dlg = new SaveAttachDlg();
                dlg.MsgInf = msgInf;
                dlg.msgWork = msgWork;
                dlg.DisplyMsgAttach();
                dlg.ShowDialog(this);
            };
            menItctxSaveAllAttach.Click += delegate
            {
                FolderBrowserDialog dlg = new FolderBrowserDialog();
                if (dlg.ShowDialog(this) == DialogResult.OK) msgWork.SaveAttaches(ref msgInf, dlg.SelectedPath, true, true);
            };
            cboxFrom.ContextMenuStrip = rtbTo.ContextMenuStrip = rtbCC.ContextMenuStrip = ctxMenuSelectedAddr;
            addToAddressBookToolStripMenuItem.Click += delegate
            {
                SaveFromMsgAddrToAddrBook(msgInf, ctxMenuSelectedAddr.SourceControl == cboxFrom ? 0 : 1);
            };
            copyAddrToolStripMenuItem.Click += delegate
            {
                Control c = ctxMenuSelectedAddr.SourceControl;
                string a = c == cboxFrom ? msgInf.fromEmail : ((TextBoxBase)c).SelectedText;
                Clipboard.SetText(a.Length > 0 ? a : c.Text);
            };
        }

        private ToolStripButton btnReportText, btnOrigMsg;
        private RichTextExLib.RichTextBoxEx rtbPrint = new RichTextExLib.RichTextBoxEx();
        private int nFirstChar = 0;

        private ToolStripButton AddBtn(string key, EventHandler h)
        {
            ToolStripButton b = new ToolStripButton((string)configurationAppSettings.GetValue(key, typeof(string)), null, h);
            toolStrip1.Items.Add(b);
            return b;
        }

        private TextBoxBase EditBox()
        {
            TextBoxBase b = ActiveControl as TextBoxBase;
            return b != null ? b : rtbMsgBody;
        }

        /// <summary>
        /// The host moves its list selection and hands back the message and its index.
        /// </summary>
        private void NextPrevMsg(bool next)
        {
            int idx = SlcdMsgFldIndex;
            if (next) delegNextMsgOpen(ref msgInf, ref idx);
            else delegPrevMsgOpen(ref msgInf, ref idx);
            SlcdMsgFldIndex = idx;
            DisplayMsgContent(false);
        }

        private void PrintMsg(object sender, EventArgs e)
        {
            rtbPrint.Text = msgWork.GetBufPrintMessage(ref msgInf);
            if (msgWork.iniSet.PrnFntName.Length > 1)
                rtbPrint.Font = new Font(msgWork.iniSet.PrnFntName, msgWork.iniSet.PrnFntSize);
            if (printDialog.ShowDialog(this) == DialogResult.OK) printDocument.Print();
        }

        private void OpenAttach(object sender, EventArgs e)
        {
            if (lvAttach.SelectedItems.Count < 1) return;
            int i = (int)lvAttach.SelectedItems[0].Tag;
            msgWork.ExtractOpenAttach(ref msgInf, i, msgInf.bprtArr.GetItem(i).attachName);
        }

        /// <summary>
        /// "Name <address>; " per address of the recipients of one mode (0 To, 1 CC).
        /// </summary>
        protected string RcpText(MsgInfo inf, int mode)
        {
            string s = "";
            for (int i = 0; i < inf.rcpArr.GetCount(); i++)
            {
                RcpInf r = inf.rcpArr.GetItem(i);
                if (r.mode != mode) continue;
                foreach (string em in r.Email.Split(';'))
                    s += (r.Name.Length > 0 && r.Name != r.Email ? String.Format("{0} <{1}>", r.Name, em) : em) + "; ";
            }
            return s;
        }

        protected void ShowFields(MsgInfo inf)
        {
            rtbTo.Text = RcpText(inf, 0);
            rtbCC.Text = RcpText(inf, 1);
            tbSubject.Text = inf.Subject;
            Text = inf.Subject;
            lblImportHigh.Visible = inf.Priority == 1;
            lblRequesRead.Visible = inf.RequestRead;
            ShowAttach(inf);
        }

        /// <summary>
        /// Lists the attachments, leaving out the HTML body part and a report's body; each
        /// item's Tag is its index in bprtArr.
        /// </summary>
        protected void ShowAttach(MsgInfo inf)
        {
            lvAttach.Items.Clear();
            for (int i = 0; i < inf.bprtArr.GetCount(); i++)
            {
                BprtInf bp = inf.bprtArr.GetItem(i);
                if ((i == 0 && String.Compare(bp.attachName, "+++alt.html", true) == 0)
                    || String.Compare(bp.fName, "+++reportbody", true) == 0) continue;
                lvAttach.Items.Add(new ListViewItem(String.Format("{0} ({1})", bp.attachName, bp.size), 0)).Tag = i;
            }
        }

        protected void MarkRead(ref MsgInfo inf)
        {
            if (inf.Read) return;
            msgWork.SetMsgByteHdrParam(ref inf, 1, "\r\nread: ", 0);
            inf.Read = true;
            if (fldSet != null) msgWork.SetMsgInfoParamInFldSet(ref inf, 1, "", 0, ref fldSet);
        }
        /// <summary>
        /// Shows the header fields, attachments and body of msgInf and marks it read; with clear
        /// the window is only emptied.
        /// </summary>
        public void DisplayMsgContent(bool clear)
        {
            MsgInfo inf = clear ? new MsgInfo() : msgInf;
            cboxFrom.Items.Clear();
            cboxFrom.SelectedIndex = cboxFrom.Items.Add(inf.fromName.Length > 0 ? String.Format("{0} <{1}>", inf.fromName, inf.fromEmail) : inf.fromEmail);
            ShowFields(inf);
            string body = "", html = "";
            if (!clear) msgWork.ReadMessageBody(ref msgInf, ref body, ref html);
            rtbMsgBody.Text = body;
            if (html.Length > 1 && axWebBrowser == null)
            {
                axWebBrowser = new AxSHDocVw.AxWebBrowser();
                axWebBrowser.Dock = DockStyle.Fill;
                Controls.Add(axWebBrowser);
                axWebBrowser.BringToFront();
                htmlMsgBody = (mshtml.IHTMLDocument2)axWebBrowser.Document;
            }
            if (axWebBrowser != null) axWebBrowser.Visible = html.Length > 1;
            if (html.Length > 1) htmlMsgBody.body.innerHTML = html;
            // a report links to its original, a sent message to its report
            string tag = null;
            if (inf.MsgHdrType == (int)MsgInfo.MsgHdrTypes.MSGH_REPORT && inf.OrigMsgIDifReport.Length > 0)
                tag = String.Format("0\n{0}\n{1}", inf.OrigMsgIDifReport, inf.ID);
            else if (inf.reportMsgID.Length > 0)
                tag = String.Format("1\n{0}\n{1}", inf.reportMsgID, inf.ID);
            btnOrigMsg.Tag = tag;
            btnOrigMsg.Visible = tag != null;
            if (tag != null)
                btnOrigMsg.Text = (string)configurationAppSettings.GetValue(tag[0] == '0' ? "btnViewOrigMsgForReport.Text" : "btnViewOrigReport.Text", typeof(string));
            btnReportText.Visible = false;
            for (int i = 0; i < inf.bprtArr.GetCount(); i++)
                if (String.Compare(inf.bprtArr.GetItem(i).fName, "+++reportbody", true) == 0) btnReportText.Visible = true;
            if (!clear) MarkRead(ref msgInf);
        }
        private void MsgView_Load(object sender, EventArgs e)
        {
            for (int i = 0; i < 15; i++)
            {
                string temp_nm = "test 3 test test test test test test test";
                ListViewItem lsVw = new ListViewItem(temp_nm, 0);

            }
        }

        /// <summary>
        /// Adds the sender (mode 0) or the recipients picked from a list (other modes) to the
        /// first group of the address book file, skipping addresses it holds already. Needs no
        /// shown window.
        /// </summary>
        public void SaveFromMsgAddrToAddrBook(MsgInfo inf, int mode)
        {
            ArrayList adr = new ArrayList();
            if (mode == 0) adr.Add(new string[] { inf.fromEmail, inf.fromName });
            else
            {
                SelAddr dlg = new SelAddr();
                for (int i = 0; i < inf.rcpArr.GetCount(); i++) dlg.lbAddrList.Items.Add(inf.rcpArr.GetItem(i).Email);
                if (dlg.ShowDialog() != DialogResult.OK) return;
                foreach (int i in dlg.lbAddrList.SelectedIndices) adr.Add(new string[] { inf.rcpArr.GetItem(i).Email, inf.rcpArr.GetItem(i).Name });
            }
            AddressBookWorker abw = new AddressBookWorker();
            Groups book = abw.GetAddressBookXML(msgWork.AddrBookFile);
            AddrGroup grp = null;
            foreach (AddrGroup g in book) if (grp == null) grp = g;
            if (grp == null)
            {
                grp = new AddrGroup();
                grp.Name = (string)configurationAppSettings.GetValue("AddrBookGroupDefault.Text", typeof(string));
                grp.UID = 1;
                book.AddGroup(grp);
            }
            foreach (string[] a in adr)
            {
                bool found = a[0].Length < 1;
                foreach (AddrGroup g in book)
                    foreach (AddrContact c in g.AddrContacts)
                        foreach (string em in c.Emails ?? new string[0]) if (String.Compare(em, a[0], true) == 0) found = true;
                if (found) continue;
                AddrContact ac = new AddrContact();
                ac.Name = a[1].Length > 0 ? a[1] : a[0];
                ac.Emails = new string[] { a[0] };
                grp.AddrContacts.AddContact(ac);
            }
            abw.SaveAddressBookToXML(book, msgWork.AddrBookFile);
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
