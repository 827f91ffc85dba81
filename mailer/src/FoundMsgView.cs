/*
 * Shows a list of messages drawn from several mail folders and lets the user open, reply to,
 * forward, copy, move, delete and print them. AddDisplayMsgToFolder builds each row and keeps its
 * MsgInfo in Tag. Every action reads the current selection, finds the message's folder through
 * FindFldSet in the shared nodes tree, and hands the real work to delegates the owner assigns.
 * Viewer and compose windows opened from here get callbacks into this form, so deletes, moves,
 * replies and navigation done in them update the matching row here. Column widths are saved to and
 * loaded from the registry, and printing goes through the hidden rich text box one page at a time.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.Win32;

using scutil;
using Zaldebex;
using RichTextExLib;

namespace mailer
{
    public partial class FoundMsgView : Form
    {
        /// <summary>
        /// Callback signatures the owner fills through the deleg fields below. None of the calls in
        /// this class check for null, so each field must be assigned before the action that uses it
        /// runs.
        /// </summary>
        public delegate int DeleteMsg(ref MsgInfo msgInf, ref FldNodeSet fldSet);
        public delegate int DeleteMsgFromLv(ref MsgInfo msgInf, ref FldNodeSet fldSet);
        public delegate void UpdateAfterNewMsg(ref MsgInfo infSeld, ref MsgInfo inf, int mode, int sndmode, string FldPath, int MsgIndex);
        public delegate void SetComprWnd(int sz);
        public delegate void ClearComprWnd();
        public delegate void UpdateProgressWnd(int cnt);
        public delegate int MoveCopyMsg(ref MsgInfo msgInf, int LVindex, ref FldNodeSet fldSet, bool move);
        public delegate bool MoveCopyMsgFromLV(ref MsgInfo msgInf, ref  FldNodeSet fldSetFrom, ref FldNodeSet fldSetTo,
                                                     bool move);
        public delegate void ViewOriginalMsg(ref MsgInfo msgInf, string buf);
        public delegate void ViewReportText(ref MsgInfo msgInf);

        /// <summary>
        /// Called by MsgDeleteFromOpenMsgWnd. A return of 1 means the delete went through and the
        /// row should be updated.
        /// </summary>
        public DeleteMsg delegDeleteMsg;
        /// <summary>
        /// Called by the Delete button for each selected row. A return of 1 means success.
        /// </summary>
        public DeleteMsgFromLv delegDeleteMsgFromLv;
        public UpdateAfterNewMsg delegUpdateAfterNewMsg;
        public SetComprWnd delegSetComprWnd;
        public ClearComprWnd delegClearComprWnd;
        public UpdateProgressWnd delegComprProgressWnd;
        /// <summary>
        /// Called by MoveCopyMsgFromOpen. A return of 1 with move true makes the row follow the
        /// message to its new folder.
        /// </summary>
        public MoveCopyMsg delegMoveCopyMsg;
        /// <summary>
        /// Called by CopyMoveMsg for each selected message. True means the row's folder column and
        /// MsgInfo folder fields are updated.
        /// </summary>
        public MoveCopyMsgFromLV delegMoveCopyMsgFromLV;
        public ViewOriginalMsg delegViewOriginalMsg;
        public ViewReportText delegViewReportText;

        /// <summary>
        /// Saved widths for the From, To, Subject, Received and folder columns, in that order.
        /// FoundMsgView_Load pads it to at least six entries so indexes 0 to 4 are always present.
        /// </summary>
        public ArrayList columnSz = new ArrayList();
        /// <summary>
        /// Folder tree that FindFldSet and the folder picker search. It must be set before any
        /// action that resolves a folder.
        /// </summary>
        public TreeNodeCollection nodes = null;
        /// <summary>
        /// Index of the next character of rtbPrint to print. It is reset at the start of each print
        /// job and moved forward by each page.
        /// </summary>
        private int m_nFirstChar = 0;
        /// <summary>
        /// True when the next print job should first show the print dialog. PrintMessage clears it
        /// after the first accepted dialog and sets it back once the batch ends.
        /// </summary>
        private bool AskPrintDlg = true;

        public ListViewItemComparer lvwColumnSorter = new ListViewItemComparer();
        /// <summary>
        /// Last sort order per column index, with room for 20 columns. Entries start as None, so
        /// the first click on any column sorts ascending.
        /// </summary>
        public SortOrder[] OrderColumn = new SortOrder[20];

        public FoundMsgView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Appends one column and configures it by kind icol. The column is reached through
        /// LV.Columns[i] right after it is added, so i must equal the column count before the call.
        /// Kinds 1, 2 and 0 are narrow image-only columns (widths 23, 23, 28, header image 1, 0,
        /// 38). Kinds 3 to 11 take their header text from app settings. An icol outside 0 to 11
        /// leaves a plain untitled column.
        /// </summary>
        public void AddColumnd(int i, int icol, int w, ref ListView LV)
        {
            LV.Columns.Add(new ColumnHeader());
            if (icol == 1)
            {
                LV.Columns[i].Text = "";
                LV.Columns[i].Width = 23;
                LV.Columns[i].ImageIndex = 1;
            }
            else
                if (icol == 2)
                {
                    LV.Columns[i].Text = "";
                    LV.Columns[i].Width = 23;
                    LV.Columns[i].ImageIndex = 0;
                }
                else
                    if (icol == 0)
                    {
                        LV.Columns[i].Text = "";
                        LV.Columns[i].Width = 28;
                        LV.Columns[i].ImageIndex = 38;
                    }
                    else
                        if (icol == 3)
                        {
                            LV.Columns[i].Text = (string)Mailer.configurationAppSettings.GetValue("From.Text",
                                                                                        typeof(System.String));
                            // A saved width is used only when it lies strictly between 50 and 500.
                            // For example, 120 is kept, while 0, 50 or 500 fall back to 100. The
                            // same rule repeats for every text column below.
                            if (w > 50 && w < 500) LV.Columns[i].Width = w;
                            else LV.Columns[i].Width = 100;
                        }
                        else
                            if (icol == 4)
                            {
                                LV.Columns[i].Text = (string)Mailer.configurationAppSettings.GetValue("To.Text",
                                                                                            typeof(System.String));
                                if (w > 50 && w < 500) LV.Columns[i].Width = w;
                                else LV.Columns[i].Width = 100;
                            }
                            else
                                if (icol == 5)
                                {
                                    LV.Columns[i].Text = (string)Mailer.configurationAppSettings.GetValue("Subject.Text",
                                                                                                typeof(System.String));
                                    if (w > 50 && w < 500) LV.Columns[i].Width = w;
                                    else LV.Columns[i].Width = 100;
                                }
                                else
                                    if (icol == 6)
                                    {
                                        LV.Columns[i].Text = (string)Mailer.configurationAppSettings.GetValue("Received.Text",
                                                                                                    typeof(System.String));
                                        if (w > 50 && w < 500) LV.Columns[i].Width = w;
                                        else LV.Columns[i].Width = 100;
                                    }
                                    else
                                        if (icol == 7)
                                        {
                                            LV.Columns[i].Text = (string)Mailer.configurationAppSettings.GetValue("Sent.Text",
                                                                                                        typeof(System.String));
                                            if (w > 50 && w < 500) LV.Columns[i].Width = w;
                                            else LV.Columns[i].Width = 100;
                                        }
                                        else
                                            if (icol == 8)
                                            {
                                                LV.Columns[i].Text = (string)Mailer.configurationAppSettings.GetValue("Size.Text",
                                                                                                            typeof(System.String));
                                                if (w > 50 && w < 500) LV.Columns[i].Width = w;
                                                else LV.Columns[i].Width = 100;
                                            }
                                            else
                                                if (icol == 9)
                                                {
                                                    LV.Columns[i].Text = (string)Mailer.configurationAppSettings.GetValue("SizeCompressed.Text",
                                                                                                                typeof(System.String));
                                                    if (w > 50 && w < 500) LV.Columns[i].Width = w;
                                                    else LV.Columns[i].Width = 100;
                                                }
                                                else
                                                    if (icol == 10)
                                                    {
                                                        LV.Columns[i].Text = (string)Mailer.configurationAppSettings.GetValue("messageID.Text",
                                                                                                                    typeof(System.String));
                                                        if (w > 50 && w < 500) LV.Columns[i].Width = w;
                                                        else LV.Columns[i].Width = 100;
                                                    }
                                                    else
                                                        if (icol == 11)
                                                        {
                                                            LV.Columns[i].Text = (string)Mailer.configurationAppSettings.GetValue("ColumnFolders.Text",
                                                                                                                        typeof(System.String));
                                                            if (w > 50 && w < 500) LV.Columns[i].Width = w;
                                                            else LV.Columns[i].Width = 100;
                                                        }
        }

        private void FoundMsgView_Load(object sender, EventArgs e)
        {
            int i, w = 0;
            string strSz;
            string err = "";

            i = 0;
            // Six zero widths are the default when the registry has no saved value.
            while (i < 6)
            {
                columnSz.Add(0);
                i++;
            }
            RegistryKey wndKey;
            wndKey = Registry.LocalMachine.OpenSubKey(String.Format("{0}\\WndSizePos", Mailer.appRootKey), false);
            if (wndKey != null)
            {
                strSz = "";
                // The saved value is a ';'-joined list of widths, as written by
                // lvFoundMsgs_ColumnWidthChanged. Entries that fail to parse are dropped, not
                // zeroed, so later widths move up a place. For example, "120;abc;200" gives [120,
                // 200].
                if (WorkRegistry.GetStringVal(ref wndKey, "FoundMsgColumnSz", ref strSz, ref err))
                {
                    SplitArrayList arrSz = new SplitArrayList(strSz, ";");
                    columnSz.Clear();
                    i = 0;
                    while (i < arrSz.GetCount())
                    {
                        strSz = arrSz.GetItem(i);
                        if (DataString.ConvertStrToInt(strSz, ref w, ref err)) columnSz.Add(w);
                        i++;
                    }
                }
                wndKey.Close();
            }
            // Pads a short or partly unreadable list with zeros so indexes 0 to 4 below are valid.
            // [120, 200] becomes [120, 200, 0, 0, 0, 0], and those zeros then become the default
            // width of 100.
            if (columnSz.Count < 6)
            {
                i = columnSz.Count;
                while (i < 6)
                {
                    columnSz.Add(0);
                    i++;
                }
            }
            // Runs on the list's window handle before any column exists. Later SetSubItemImg calls
            // draw images into sub-item cells through that handle.
            Mailer.LVColumnSubItemSet.SetExtendedPropSubItemMsg(lvFoundMsgs.Handle);
            // Builds the fixed layout. Columns 0 to 2 hold images, 3 is From, 4 To, 5 Subject, 6
            // Received and 7 the folder. AddDisplayMsgToFolder, the delete and move code, and the
            // sort toggle all use these indexes, so reordering them here means changing those too.
            AddColumnd(0, 1, 0, ref lvFoundMsgs);
            AddColumnd(1, 2, 0, ref lvFoundMsgs);
            AddColumnd(2, 0, 0, ref lvFoundMsgs);
            AddColumnd(3, 3, (int)columnSz[0], ref lvFoundMsgs);
            AddColumnd(4, 4, (int)columnSz[1], ref lvFoundMsgs);
            AddColumnd(5, 5, (int)columnSz[2], ref lvFoundMsgs);
            AddColumnd(6, 6, (int)columnSz[3], ref lvFoundMsgs);
            AddColumnd(7, 11, (int)columnSz[4], ref lvFoundMsgs);

            toolStripStatusLblFoundMsg.Text = (string)Mailer.configurationAppSettings.GetValue("toolStripStatusLblFoundMsg.Text",
                                                                         typeof(System.String));
            toolStripBtnOpen.Text = (string)Mailer.configurationAppSettings.GetValue("toolStripBtnOpen.Text",
                                                                    typeof(System.String));
            toolStripBtnOpen.ToolTipText = (string)Mailer.configurationAppSettings.GetValue("toolStripBtnOpen.ToolTipText",
                                                                              typeof(System.String));
            toolStripBtnReply.Text = (string)Mailer.configurationAppSettings.GetValue("tbBtnReply.Text",
                                                                    typeof(System.String));
            toolStripBtnReply.ToolTipText = (string)Mailer.configurationAppSettings.GetValue("tbBtnReply.ToolTipText",
                                                                              typeof(System.String));
            toolStripBtnReplyAll.Text = (string)Mailer.configurationAppSettings.GetValue("tbBtnReplyAll.Text",
                                                                       typeof(System.String));
            toolStripBtnReplyAll.ToolTipText = (string)Mailer.configurationAppSettings.GetValue("tbBtnReplyAll.ToolTipText",
                                                                                 typeof(System.String));
            toolStripBtnForward.Text = (string)Mailer.configurationAppSettings.GetValue("tbBtnForward.Text",
                                                                      typeof(System.String));
            toolStripBtnForward.ToolTipText = (string)Mailer.configurationAppSettings.GetValue("tbBtnForward.ToolTipText",
                                                                                typeof(System.String));
            toolStripBtnPrint.Text = (string)Mailer.configurationAppSettings.GetValue("tbBtnPrint.Text",
                                                                     typeof(System.String));
            toolStripBtnPrint.ToolTipText = (string)Mailer.configurationAppSettings.GetValue("tbBtnPrint.ToolTipText",
                                                                               typeof(System.String));
            toolStripBtnDelete.Text = (string)Mailer.configurationAppSettings.GetValue("tbBtnDel.Text",
                                                                      typeof(System.String));
            toolStripBtnDelete.ToolTipText = (string)Mailer.configurationAppSettings.GetValue("tbBtnDel.ToolTipText",
                                                                                typeof(System.String));
            toolStripBtnMove.Text = (string)Mailer.configurationAppSettings.GetValue("toolStripBtnMove.Text",
                                                                   typeof(System.String));
            toolStripBtnMove.ToolTipText = (string)Mailer.configurationAppSettings.GetValue("toolStripBtnMove.ToolTipText",
                                                                             typeof(System.String));
            toolStripBtnCopyMsg.Text = (string)Mailer.configurationAppSettings.GetValue("toolStripBtnCopy.Text",
                                                                      typeof(System.String));
            toolStripBtnCopyMsg.ToolTipText = (string)Mailer.configurationAppSettings.GetValue("toolStripBtnCopy.ToolTipText",
                                                                                typeof(System.String));

            // Window caption and all button captions and tooltips come from app settings,
            // replacing the designer's English defaults.
            Text = (string)Mailer.configurationAppSettings.GetValue("dlgFoundMsg.Text",
                                                                      typeof(System.String));

            // Runs after the captions are set, so the sizing works on the loaded text.
            Mailer.AdjustMenuButtonSize(ref toolStripBtnOpen);
            Mailer.AdjustMenuButtonSize(ref toolStripBtnReply);
            Mailer.AdjustMenuButtonSize(ref toolStripBtnReplyAll);
            Mailer.AdjustMenuButtonSize(ref toolStripBtnForward);
            Mailer.AdjustMenuButtonSize(ref toolStripBtnPrint);
            Mailer.AdjustMenuButtonSize(ref toolStripBtnDelete);
            Mailer.AdjustMenuButtonSize(ref toolStripBtnMove);
            Mailer.AdjustMenuButtonSize(ref toolStripBtnCopyMsg);
        }

        /// <summary>
        /// Runs on every width change, including the ones made while columns are first added in
        /// FoundMsgView_Load. It rewrites the whole list of widths each time.
        /// </summary>
        private void lvFoundMsgs_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            string strSz = "";
            string err = "";
            int i;

            // Widths are stored from column 3 onward, joined with ';'. For example,
            // "120;100;200;90;150" covers columns 3 through 7.
            i = 3;
            while (i < lvFoundMsgs.Columns.Count)
            {
                if (strSz.Length < 1) strSz = String.Format("{0}", lvFoundMsgs.Columns[i].Width);
                else strSz += String.Format(";{0}", lvFoundMsgs.Columns[i].Width);
                i++;
            }
            RegistryKey wndKey;
            // Opened writable. If the key does not exist, nothing is saved and the widths fall
            // back to the defaults on the next load.
            wndKey = Registry.LocalMachine.OpenSubKey(String.Format("{0}\\WndSizePos", Mailer.appRootKey), true);
            if (wndKey != null)
            {
                WorkRegistry.SetStringVal(ref wndKey, "FoundMsgColumnSz", strSz, ref err);
                wndKey.Close();
            }
        }

        /// <summary>
        /// Adds one row for inf and sets its images. Each column gets an empty sub-item first, and
        /// a few are then filled by index. An item starts with one sub-item, so after the loop
        /// SubItems[i] is always present for every column i.
        /// </summary>
        public void AddDisplayMsgToFolder(ref Zaldebex.MsgInfo inf)
        {
            int i, j;
            ListViewItem IT;
            String st = "";

            IT = new ListViewItem();
            IT.Tag = inf;
            i = 0;
            while (i < lvFoundMsgs.Columns.Count)
            {
                IT.SubItems.Add("");
                if (i == 1)
                {
                    // Column 1 shows the attachment count. A first part named "+++alt.html" is not
                    // counted. For example, three parts with that one first shows "2". If it is
                    // the only part, the cell stays empty.
                    if (inf.bprtArr.GetCount() > 0)
                    {
                        j = 0;
                        if (String.Compare(inf.bprtArr.GetItem(0).attachName, "+++alt.html", true) == 0) j = 1;

                        if (inf.bprtArr.GetCount() - j > 0)
                        {
                            st = String.Format("{0}", inf.bprtArr.GetCount() - j);
                            IT.SubItems[i].Text = st;
                        }
                    }
                }
                else
                    if (i == 3)
                    {
                        // Uses the sender's display name, or the address when the name is empty.
                        if (inf.fromName.Length > 0) IT.SubItems[i].Text = inf.fromName;
                        else IT.SubItems[i].Text = inf.fromEmail;
                    }
                    else
                        if (i == 4)
                        {
                            // Shows only the first recipient whose mode is 0, by name or else by
                            // address. If there is no such recipient, the cell is left empty.
                            for (j = 0; j < inf.rcpArr.GetCount(); j++)
                            {
                                if (inf.rcpArr.GetItem(j).mode == 0)
                                {
                                    if (inf.rcpArr.GetItem(j).Name.Length > 0) IT.SubItems[i].Text = inf.rcpArr.GetItem(j).Name;
                                    else IT.SubItems[i].Text = inf.rcpArr.GetItem(j).Email;
                                    break;
                                }
                            }
                        }
                        else
                            if (i == 5)
                            {
                                IT.SubItems[i].Text = inf.Subject;
                            }
                            else
                                if (i == 6)
                                {
                                    IT.SubItems[i].Text = inf.mailerReceived;
                                }
                                else
                                    if (i == 7)
                                    {
                                        // Drops everything up to and including the first backslash
                                        // of the folder's full name. For example,
                                        // "Root\Inbox\Work" shows as "Inbox\Work". A name with no
                                        // backslash, or one that starts with a backslash, is shown
                                        // whole.
                                        j = inf.FldFullName.IndexOf("\\");
                                        if (j > 0 && j < inf.FldFullName.Length) st = inf.FldFullName.Substring(j + 1);
                                        else st = inf.FldFullName;
                                        IT.SubItems[i].Text = st;
                                    }
                i++;
            }
            // Unread messages are shown in bold. Status types 5 and 2 add italic and blue on top
            // of that.
            if (inf.Read == false)
            {
                IT.Font = new Font(IT.Font, IT.Font.Style | FontStyle.Bold);
            }
            if (inf.MsgStatusType == 5 || inf.MsgStatusType == 2)
            {
                IT.Font = new Font(IT.Font, IT.Font.Style | FontStyle.Italic);
                IT.ForeColor = System.Drawing.Color.Blue;
            }
            // The row must be in the list before the image calls below, because they address it by
            // Items.Count - 1 through the list's handle.
            lvFoundMsgs.Items.Add(IT);
            if (inf.Priority == 1) Mailer.LVColumnSubItemSet.SetSubItemImg(lvFoundMsgs.Handle, lvFoundMsgs.Items.Count - 1, 0, 13);
            // Header type 11 gets a report image in column 2. A case-insensitive "Delivery-Status"
            // match on either field selects image 41 ("is_delivnotify_report.ico"),
            // "disposition-notification" selects 42, and anything else 39. Other messages get
            // image 40 only when reportMsgID is not empty.
            if (inf.MsgHdrType == 11)
            {
                if (String.Compare(inf.ReportType, "Delivery-Status", true) == 0 || String.Compare(inf.reportMsgID, "Delivery-Status", true) == 0)
                    Mailer.LVColumnSubItemSet.SetSubItemImg(lvFoundMsgs.Handle, lvFoundMsgs.Items.Count - 1, 2, 41);
                else
                    if (String.Compare(inf.ReportType, "disposition-notification", true) == 0 || String.Compare(inf.reportMsgID, "disposition-notification", true) == 0)
                        Mailer.LVColumnSubItemSet.SetSubItemImg(lvFoundMsgs.Handle, lvFoundMsgs.Items.Count - 1, 2, 42);
                    else
                        Mailer.LVColumnSubItemSet.SetSubItemImg(lvFoundMsgs.Handle, lvFoundMsgs.Items.Count - 1, 2, 39);
            }
            else
            {
                if (inf.reportMsgID.Length > 0) Mailer.LVColumnSubItemSet.SetSubItemImg(lvFoundMsgs.Handle, lvFoundMsgs.Items.Count - 1, 2, 40);
            }
            Mailer.fldWork.SetMsgListImage(ref inf, lvFoundMsgs.Items.Count - 1, ref lvFoundMsgs);
        }

        private void toolStripBtnOpen_Click(object sender, EventArgs e)
        {
            ViewMsg();
        }

        private void toolStripBtnReply_Click(object sender, EventArgs e)
        {
            OpenNewMsg(1);
        }

        private void toolStripBtnReplyAll_Click(object sender, EventArgs e)
        {
            OpenNewMsg(2);
        }

        private void toolStripBtnForward_Click(object sender, EventArgs e)
        {
            OpenNewMsg(3);
        }

        private void toolStripBtnPrint_Click(object sender, EventArgs e)
        {
            PrintMessage();
        }

        /// <summary>
        /// Deletes the selected messages after a yes/no prompt. What happens to each row depends on
        /// the Mode of the message's folder as it is found.
        /// </summary>
        private void toolStripBtnDelete_Click(object sender, EventArgs e)
        {
            int i, rc;
            FldNodeSet fldSet = null;
            MsgInfo SeldMsg;
            if (lvFoundMsgs.SelectedItems.Count > 0)
            {
                if (MessageBox.Show(String.Format("You are going delete <{0}> messages. Are you sure?", lvFoundMsgs.SelectedItems.Count), "LordaNex", MessageBoxButtons.YesNo) != DialogResult.Yes) return;
            }
            i = 0;
            while (i < lvFoundMsgs.SelectedItems.Count)
            {
                SeldMsg = (MsgInfo)lvFoundMsgs.SelectedItems[i].Tag;
                FindFldSet(ref fldSet, ref SeldMsg);
                // Messages whose folder cannot be found in nodes are skipped and keep their row.
                if (fldSet == null) { i++; continue; }
                rc = delegDeleteMsgFromLv(ref SeldMsg, ref fldSet);
                if (rc == 1)
                {
                    // For folder mode 4 the row is removed. Removing it also takes it out of
                    // SelectedItems, so i is stepped back to revisit the same position.
                    if (fldSet.Mode == 4)
                    {
                        lvFoundMsgs.Items.RemoveAt(lvFoundMsgs.SelectedItems[i].Index);
                        i--;
                    }
                    else
                    {
                        // Otherwise the row stays and now points at the deleted-items folder.
                        // fNameFull keeps its last path segment, from the last backslash on, under
                        // that folder's mailbox path. For example, "C:\m\Inbox\7.eml" becomes
                        // "<deleted FldMboxPath>\7.eml".
                        lvFoundMsgs.SelectedItems[i].SubItems[7].Text = Mailer.gfldSetDeleted.FldFullName;
                        SeldMsg.FldName = Mailer.gfldSetDeleted.FldName;
                        SeldMsg.FldFullName = Mailer.gfldSetDeleted.FldFullName;
                        SeldMsg.fNameFull = String.Format("{0}{1}", Mailer.gfldSetDeleted.FldMboxPath,
                                                                    SeldMsg.fNameFull.Substring(SeldMsg.fNameFull.LastIndexOf("\\")));
                    }
                }
                i++;
            }
        }

        private void lvFoundMsgs_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ViewMsg();
        }

        /// <summary>
        /// Sets fldSet to the folder node's FldNodeSet for SeldMsg.FldFullName. A fldSet that
        /// already names the same folder (compared case-insensitively) is kept. If no node matches,
        /// fldSet is left as passed in, which is null on a first call.
        /// </summary>
        private void FindFldSet(ref FldNodeSet fldSet, ref MsgInfo SeldMsg)
        {
            TreeNode treeNodeTmp;

            treeNodeTmp = Mailer.fldWork.FindFolder(nodes, SeldMsg.FldFullName);
            if (treeNodeTmp != null)
            {
                if (fldSet == null)
                {
                    fldSet = (FldNodeSet)treeNodeTmp.Tag;
                }
                else
                    if (String.Compare(SeldMsg.FldFullName, fldSet.FldFullName, true) != 0)
                    {
                        fldSet = (FldNodeSet)treeNodeTmp.Tag;
                    }
            }
        }

        /// <summary>
        /// Used by an open viewer to step to the row above the first selected one. That row becomes
        /// the only selected row, and its MsgInfo and index are returned. With nothing selected, or
        /// at the top row, both outputs stay unchanged.
        /// </summary>
        public void DisplayPrevMsg(ref MsgInfo inf, ref int lvMsgIndex)
        {
            int count;
            int lvCount;
            ListViewItem IT;
            int i;

            count = lvFoundMsgs.SelectedItems.Count;
            if (count < 1) return;
            lvCount = lvFoundMsgs.Items.Count;

            IT = lvFoundMsgs.SelectedItems[0];
            i = IT.Index - 1;
            if (i < 0) return;

            lvMsgIndex = i;
            lvFoundMsgs.SelectedItems.Clear();
            lvFoundMsgs.Items[i].Selected = true;
            inf = (MsgInfo)lvFoundMsgs.Items[i].Tag;
        }

        /// <summary>
        /// Same as DisplayPrevMsg but steps down. At the last row it leaves inf and lvMsgIndex
        /// unchanged.
        /// </summary>
        public void DisplayNextMsg(ref MsgInfo inf, ref int lvMsgIndex)
        {
            int count;
            int lvCount;
            ListViewItem IT;
            int i;

            count = lvFoundMsgs.SelectedItems.Count;
            if (count < 1) return;
            lvCount = lvFoundMsgs.Items.Count;

            IT = lvFoundMsgs.SelectedItems[0];
            i = IT.Index + 1;
            if (i >= lvCount) return;

            lvMsgIndex = i;
            lvFoundMsgs.SelectedItems.Clear();
            lvFoundMsgs.Items[i].Selected = true;
            inf = (MsgInfo)lvFoundMsgs.Items[i].Tag;
        }

        /// <summary>
        /// Delete callback given to viewer windows. After the owner's delete succeeds, it finds the
        /// first row with the same ID and folder full name (both case-insensitive) and removes it
        /// or moves it to the deleted folder, following the same rules as the Delete button. It
        /// returns 1 whatever the delete returned.
        /// </summary>
        public int MsgDeleteFromOpenMsgWnd(ref MsgInfo msgInf, ref FldNodeSet fldSetWnd)
        {
            int rc;
            int i;
            ListViewItem IT;
            MsgInfo SeldMsg;

            rc = delegDeleteMsg(ref msgInf, ref fldSetWnd);
            if (rc == 1)
            {
                i = 0;
                while (i < lvFoundMsgs.Items.Count)
                {
                    IT = lvFoundMsgs.Items[i];
                    SeldMsg = (MsgInfo)IT.Tag;
                    if (String.Compare(SeldMsg.ID, msgInf.ID, true) == 0 && String.Compare(SeldMsg.FldFullName, msgInf.FldFullName, true) == 0)
                    {
                        if (fldSetWnd.Mode == 4) lvFoundMsgs.Items.RemoveAt(i);
                        else
                        {
                            lvFoundMsgs.Items[i].SubItems[7].Text = Mailer.gfldSetDeleted.FldFullName;
                            SeldMsg.FldName = Mailer.gfldSetDeleted.FldName;
                            SeldMsg.FldFullName = Mailer.gfldSetDeleted.FldFullName;
                            SeldMsg.fNameFull = String.Format("{0}{1}", Mailer.gfldSetDeleted.FldMboxPath,
                                                                        SeldMsg.fNameFull.Substring(SeldMsg.fNameFull.LastIndexOf("\\")));
                        }
                        break;
                    }
                    i++;
                }
            }
            return 1;
        }

        public void ViewReportBody(ref MsgInfo inf)
        {
            delegViewReportText(ref inf);
        }

        public void ViewOriginalMsgReport(ref MsgInfo inf, string InBuf)
        {
            delegViewOriginalMsg(ref inf, InBuf);
        }

        /// <summary>
        /// Opens every selected message in its own window. Each window is given callbacks into this
        /// form so that its actions update the list here.
        /// </summary>
        private void ViewMsg()
        {
            int i, count;
            ListViewItem IT;
            MsgInfo SeldMsg;
            FldNodeSet fldSet;
            msgwnd.MsgView wndMsgView;
            int MsgIndex;
            msgwnd.MsgNew wndNew;

            count = lvFoundMsgs.SelectedItems.Count;
            if (count < 1) return;

            fldSet = null;
            i = 0;
            while (i < count)
            {
                IT = lvFoundMsgs.SelectedItems[i];
                SeldMsg = (MsgInfo)IT.Tag;
                FindFldSet(ref fldSet, ref SeldMsg);
                // Header type 1 opens in the compose window with mode 5. Any other type opens in
                // the read-only viewer.
                if (SeldMsg.MsgHdrType != 1)
                {
                    wndMsgView = new msgwnd.MsgView(ref SeldMsg);
                    wndMsgView.SlcdMsgFldIndex = lvFoundMsgs.SelectedItems[i].Index;
                    if (fldSet != null) wndMsgView.SlcdFldPath = fldSet.FldMboxPath;
                    wndMsgView.msgWork = Mailer.msgWork;
                    wndMsgView.fldSet = fldSet;
                    wndMsgView.WorkMode = 0;
                    wndMsgView.delegMoveCopyMsg = new msgwnd.MsgView.MoveCopyMsg(MoveCopyMsgFromOpen);
                    wndMsgView.delegDeleteMsg = new msgwnd.MsgView.DeleteMsg(MsgDeleteFromOpenMsgWnd);
                    wndMsgView.delegNextMsgOpen = new msgwnd.MsgView.NextMsgOpen(DisplayNextMsg);
                    wndMsgView.delegPrevMsgOpen = new msgwnd.MsgView.PrevMsgOpen(DisplayPrevMsg);
                    wndMsgView.delegUpdateAfterNewMsg = new msgwnd.MsgView.UpdateAfterNewMsg(UpdateAfterSentMsg);
                    wndMsgView.delegComprProgressWnd = new msgwnd.MsgView.ComprProgressWnd(UpdateComprProgressWnd);
                    wndMsgView.delegSetComprWnd = new msgwnd.MsgView.SetComprWnd(SetComprProgressInit);
                    wndMsgView.delegClearComprWnd = new msgwnd.MsgView.ClearComprWnd(ClearComprProgressInit);
                    wndMsgView.delegViewReportText = new msgwnd.MsgView.ViewReportText(ViewReportBody);
                    wndMsgView.delegViewOriginalMsg = new msgwnd.MsgView.ViewOriginalMsg(ViewOriginalMsgReport);
                    // The content is loaded only after the window has been shown.
                    wndMsgView.Show();
                    wndMsgView.DisplayMsgContent(false);
                }
                else
                {
                    MsgIndex = lvFoundMsgs.SelectedItems[i].Index;
                    wndNew = new msgwnd.MsgNew(ref SeldMsg);
                    wndNew.ComprLevel = Mailer.ComprLevel;
                    wndNew.SlcdMsgFldIndex = MsgIndex;
                    if (fldSet != null) wndNew.SlcdFldPath = fldSet.FldMboxPath;
                    wndNew.msgWork = Mailer.msgWork;
                    wndNew.WorkMode = 0;
                    wndNew.mode = 5;
                    wndNew.delegUpdateAfterNewMsg = new msgwnd.MsgNew.UpdateAfterNewMsg(UpdateAfterSentMsg);
                    wndNew.delegComprProgressWnd = new msgwnd.MsgNew.ComprProgressWnd(UpdateComprProgressWnd);
                    wndNew.delegSetComprWnd = new msgwnd.MsgNew.SetComprWnd(SetComprProgressInit);
                    wndNew.delegClearComprWnd = new msgwnd.MsgNew.ClearComprWnd(ClearComprProgressInit);
                    wndNew.Show();
                }

                i++;
            }
        }

        /// <summary>
        /// These three forward compression progress from child windows to the owner's progress
        /// delegates.
        /// </summary>
        public void UpdateComprProgressWnd(int cnt)
        {
            delegComprProgressWnd(cnt);
        }
        public void SetComprProgressInit(int cnt)
        {
            delegSetComprWnd(cnt);
        }
        public void ClearComprProgressInit()
        {
            delegClearComprWnd();
        }

        /// <summary>
        /// Completion callback for compose windows. It first forwards to the owner. Then, for send
        /// modes 1 to 3, it finds the first row with the same ID and folder (case-insensitive),
        /// sets Replied for modes 1 and 2 or Forwarded for mode 3, and redraws that row's status
        /// image. If no row matches, nothing more happens.
        /// </summary>
        public void UpdateAfterSentMsg(ref MsgInfo SeldMsg, ref MsgInfo msgInf, int mode, int sndmode,
                                       string fldPath, int MsgIndex)
        {
            int i, j;
            ListViewItem IT;
            MsgInfo inf;

            delegUpdateAfterNewMsg(ref SeldMsg, ref msgInf,
                                          mode, sndmode, fldPath, MsgIndex);

            if (sndmode == 1 ||
                sndmode == 2 ||
                sndmode == 3)
            {
                i = -1;
                j = 0;
                while (j < lvFoundMsgs.Items.Count)
                {
                    IT = lvFoundMsgs.Items[j];
                    inf = (MsgInfo)IT.Tag;
                    if (String.Compare(SeldMsg.ID, inf.ID, true) == 0 && String.Compare(SeldMsg.FldFullName, inf.FldFullName, true) == 0)
                    {
                        i = j;
                        break;
                    }
                    j++;
                }
                if (i < 0) return;

                if (sndmode != 3)
                {
                    SeldMsg.Replied = true;
                }
                else
                {
                    SeldMsg.Forwarded = true;
                }
                Mailer.fldWork.SetMsgListImage(ref SeldMsg, i, ref lvFoundMsgs);
            }
        }

        /// <summary>
        /// Opens a compose window for the first selected message only. The toolbar passes 1 for
        /// reply, 2 for reply all and 3 for forward. The window gets a new MsgInfo built from the
        /// selected one, not the row's own object.
        /// </summary>
        public void OpenNewMsg(int mode)
        {
            int count;
            MsgInfo msgInf = new MsgInfo(null);
            FldNodeSet fldSet;
            MsgInfo msgInfNew;
            msgwnd.MsgNew wndNew;
            ListViewItem IT;

            count = lvFoundMsgs.SelectedItems.Count;
            // The selection check applies only when mode is positive. Every toolbar caller passes
            // a positive mode.
            if (mode > 0 && count < 1) return;
            IT = lvFoundMsgs.SelectedItems[0];
            msgInf = (MsgInfo)IT.Tag;
            fldSet = null;
            FindFldSet(ref fldSet, ref msgInf);
            msgInfNew = new MsgInfo(msgInf);
            wndNew = new msgwnd.MsgNew(ref msgInfNew);
            wndNew.ComprLevel = Mailer.ComprLevel;
            wndNew.SlcdMsgFldIndex = 0;
            if (fldSet != null) wndNew.SlcdFldPath = fldSet.FldMboxPath;
            wndNew.msgWork = Mailer.msgWork;
            wndNew.mode = mode;
            wndNew.WorkMode = 0;
            wndNew.delegUpdateAfterNewMsg = new msgwnd.MsgNew.UpdateAfterNewMsg(UpdateAfterSentMsg);
            wndNew.delegComprProgressWnd = new msgwnd.MsgNew.ComprProgressWnd(UpdateComprProgressWnd);
            wndNew.delegSetComprWnd = new msgwnd.MsgNew.SetComprWnd(SetComprProgressInit);
            wndNew.delegClearComprWnd = new msgwnd.MsgNew.ClearComprWnd(ClearComprProgressInit);
            wndNew.Show();
        }

        /// <summary>
        /// Move or copy callback for viewer windows. Only a successful move updates the list: the
        /// row that still holds the old folder name is pointed at the target folder and given the
        /// message's new file path. A copy leaves the list as it is.
        /// </summary>
        public int MoveCopyMsgFromOpen(ref MsgInfo msgInf, int LVindex, ref FldNodeSet fldSet, bool move)
        {
            // Read before the call because msgInf is passed by ref, and the row has to be found by
            // the folder it was in before the move.
            string PrevFolderPath = msgInf.FldFullName;
            int rc;
            int i;
            ListViewItem IT;
            MsgInfo inf;

            rc = delegMoveCopyMsg(ref msgInf, LVindex,
                                         ref fldSet, move);
            if (rc == 1 && move == true)
            {
                i = 0;
                while (i < lvFoundMsgs.Items.Count)
                {
                    IT = lvFoundMsgs.Items[i];
                    inf = (MsgInfo)IT.Tag;
                    if (String.Compare(inf.ID, msgInf.ID, true) == 0 && String.Compare(inf.FldFullName, PrevFolderPath, true) == 0)
                    {
                        lvFoundMsgs.Items[i].SubItems[7].Text = fldSet.FldFullName;
                        inf.FldName = fldSet.FldName;
                        inf.FldFullName = fldSet.FldFullName;
                        inf.fNameFull = msgInf.fNameFull;
                        break;
                    }
                    i++;
                }
            }
            return rc;
        }

        /// <summary>
        /// Shows the folder picker once and then copies or moves every selected message to the
        /// chosen folder. Moved rows stay in the list; only their folder column and the folder
        /// fields of their MsgInfo change.
        /// </summary>
        private void CopyMoveMsg(bool move)
        {
            int i, count;
            ListViewItem IT;
            MsgInfo SeldMsg;
            FldNodeSet fldSetFrom;
            FldNodeSet fldSetTo;
            SelectFolders foldersDlg;
            String path, sldFldName;
            TreeNode tnSlc;
            string strTmp;
            bool rc;
            int j;

            count = lvFoundMsgs.SelectedItems.Count;
            if (count < 1) return;
            fldSetFrom = null;
            foldersDlg = new SelectFolders();
            foldersDlg.LoadNodes(nodes, null);
            foldersDlg.tbFolderName.Visible = false;
            foldersDlg.lblFolderName.Visible = false;
            if (move == false)
            {
                foldersDlg.Text = Mailer.CopyMsgFldrsDlgTxt;
                foldersDlg.lblFolders.Text = Mailer.FldrsDlgLblCopy;
            }
            else
            {
                foldersDlg.Text = Mailer.MoveMsgFldrsDlgTxt;
                foldersDlg.lblFolders.Text = Mailer.FldrsDlgLblMove;
            }
            foldersDlg.FldTreeView.ExpandAll();
            // Cancelling, or confirming with no folder chosen, does nothing. A chosen path that no
            // longer matches a tree node also stops here.
            if (foldersDlg.ShowDialog() != DialogResult.OK || foldersDlg.sldFolder.Length < 1) return;
            sldFldName = foldersDlg.sldFolder;
            path = foldersDlg.sldFolderFullPath;
            tnSlc = Mailer.fldWork.FindFolder(nodes, path);
            if (tnSlc == null) return;
            fldSetTo = (FldNodeSet)tnSlc.Tag;
            strTmp = "";

            i = 0;
            while (i < count)
            {
                IT = lvFoundMsgs.SelectedItems[i];
                SeldMsg = (MsgInfo)IT.Tag;
                FindFldSet(ref fldSetFrom, ref SeldMsg);
                // Messages already in the target mailbox path, or whose folder is gone, are skipped,
                // so nothing is copied or moved onto itself.
                if (fldSetFrom == null || String.Compare(fldSetFrom.FldMboxPath, path, true) == 0)
                {
                    i++;
                    continue;
                }
                rc = delegMoveCopyMsgFromLV(ref SeldMsg, ref fldSetFrom,
                                                                     ref fldSetTo, move);
                if (rc == true)
                {
                    // The folder column gets the same first-segment-trimmed name that
                    // AddDisplayMsgToFolder shows.
                    j = fldSetTo.FldFullName.IndexOf("\\");
                    if (j > 0 && j < fldSetTo.FldFullName.Length) strTmp = fldSetTo.FldFullName.Substring(j + 1);
                    else strTmp = fldSetTo.FldFullName;
                    lvFoundMsgs.SelectedItems[i].SubItems[7].Text = strTmp;
                    SeldMsg.FldName = fldSetTo.FldName;
                    SeldMsg.FldFullName = fldSetTo.FldFullName;
                }
                i++;
            }
        }

        private void toolStripBtnMove_Click(object sender, EventArgs e)
        {
            CopyMoveMsg(true);
        }

        private void toolStripBtnCopyMsg_Click(object sender, EventArgs e)
        {
            CopyMoveMsg(false);
        }

        /// <summary>
        /// Prints each selected message as its own job by loading its print text into the hidden
        /// rtbPrint. The print dialog is shown only until the user accepts it once. If it is
        /// cancelled, that message is skipped and the dialog appears again for the next one. At the
        /// end the flag is reset so the next batch asks again.
        /// </summary>
        public void PrintMessage()
        {
            int i;
            int count;
            ListViewItem IT;
            MsgInfo msgInf;
            String sBuf;

            count = lvFoundMsgs.SelectedItems.Count;
            if (count < 1) return;

            rtbPrint.Text = "";

            i = 0;
            while (i < count)
            {
                IT = lvFoundMsgs.SelectedItems[i];
                msgInf = (MsgInfo)IT.Tag;
                sBuf = Mailer.msgWork.GetBufPrintMessage(ref msgInf);
                // each job prints its own message only
                rtbPrint.Text = sBuf;

                if (AskPrintDlg)
                {
                    if (printDialog.ShowDialog() == DialogResult.OK)
                    {
                        AskPrintDlg = false;
                        printDocument.Print();
                    }
                }
                else
                {
                    printDocument.Print();
                }
                i++;
            }
            AskPrintDlg = true;
        }
        /// <summary>
        /// Each job starts from the first character of whatever text is currently in rtbPrint.
        /// </summary>
        private void printDocument_BeginPrint_1(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            m_nFirstChar = 0;
        }

        /// <summary>
        /// Called once per job, after its last page.
        /// </summary>
        private void printDocument_EndPrint_1(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            rtbPrint.FormatRangeDone();
        }

        /// <summary>
        /// Formats one page from m_nFirstChar and stores the index where the next page should
        /// start. For example, with 5000 characters and a first page ending at 2200, HasMorePages
        /// is true and page 2 starts at 2200. The job ends once the index reaches TextLength.
        /// </summary>
        private void printDocument_PrintPage_1(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            e.Graphics.DrawRectangle(Pens.Transparent, e.MarginBounds);

            m_nFirstChar = rtbPrint.FormatRange(false, e, m_nFirstChar, rtbPrint.TextLength);
            if (m_nFirstChar < rtbPrint.TextLength) e.HasMorePages = true;
            else e.HasMorePages = false;
        }

        /// <summary>
        /// Toggles the clicked column between ascending (header image 33) and descending (header
        /// image 32), and installs a new comparer, which sorts the list right away. Columns 1 and 5
        /// use sort type 2 and all others type 0.
        /// </summary>
        private void lvFoundMsgs_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            int iSortTyp = 0;

            if (e.Column == 1 || e.Column == 5) iSortTyp = 2;
            if (OrderColumn[e.Column] != SortOrder.Ascending)
            {
                OrderColumn[e.Column] = SortOrder.Ascending;
                Mailer.LVColumnSubItemSet.SetColumnItemImg(ref lvFoundMsgs, lvFoundMsgs.Handle, e.Column, 33);
            }
            else
            {
                OrderColumn[e.Column] = SortOrder.Descending;
                Mailer.LVColumnSubItemSet.SetColumnItemImg(ref lvFoundMsgs, lvFoundMsgs.Handle, e.Column, 32);
            }
            lvFoundMsgs.ListViewItemSorter = new ListViewItemComparer(e.Column, OrderColumn[e.Column], iSortTyp);
        }
    }
}
