using Zaldebex;
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using scutil;

namespace msgwnd
{
    /// <summary>
    /// The compose window: MsgView's layout and delegates, with the compose commands of its
    /// toolbar and menus (the MsgView part below).
    /// </summary>
    public class MsgNew : MsgView
    {
        public enum MsgNewMode { MSGN_NEW = 0, MSGN_REPLY = 1, MSGN_REPLY_ALL = 2, MSGN_FORWARD = 3, MSGN_PREDEF = 4, MSGN_OPEN_VIEW = 5 }

        public int ComprLevel = 4;
        public int mode = 0;

        /// <summary>
        /// inf is the source message (a copy for reply and forward), an empty one for a new
        /// message, or the prepared message of mode 4.
        /// </summary>
        public MsgNew(ref MsgInfo inf)
        {
            InitCompose(ref inf);
        }
    }

    public partial class MsgView
    {
        private MsgInfo srcInf;
        private string draftPath = null;

        private MsgNew Nw
        {
            get { return (MsgNew)this; }
        }

        private string DraftsDir
        {
            get { return msgWork.iniSet.FoldersDir + "\\drafts"; }
        }

        protected void InitCompose(ref MsgInfo inf)
        {
            srcInf = inf;
            Load += ComposeLoad;
            toolStripBtnSend.Click += SendMsg;
            menItSend.Click += SendMsg;
            toolStripBtnDrafts.Click += SaveDraft;
            menItSaveDraft.Click += SaveDraft;
            btnTo.Click += SelRcps;
            btnCC.Click += SelRcps;
            menItSelRcps.Click += SelRcps;
            toolStripBtnAttach.Click += AddAttach;
            menItAddAttach.Click += AddAttach;
            menuItemSelectFont.Click += SelFont;
            toolStripBtnCut.Click += delegate { EditBox().Cut(); };
            toolStripBtnCopy.Click += delegate { EditBox().Copy(); };
            toolStripBtnPast.Click += delegate { EditBox().Paste(); };
            toolStripBtnUndo.Click += delegate { EditBox().Undo(); };
            toolStripBtnHighImportance.CheckOnClick = toolStripBtnRequestRead.CheckOnClick = true;
            toolStripBtnHighImportance.CheckedChanged += delegate { lblImportHigh.Visible = menItSetHighPrior.Checked = toolStripBtnHighImportance.Checked; };
            toolStripBtnRequestRead.CheckedChanged += delegate { lblRequesRead.Visible = menItRequestRead.Checked = toolStripBtnRequestRead.Checked; };
            menItSetHighPrior.Click += delegate { toolStripBtnHighImportance.Checked = !toolStripBtnHighImportance.Checked; };
            menItRequestRead.Click += delegate { toolStripBtnRequestRead.Checked = !toolStripBtnRequestRead.Checked; };
            lvAttach.KeyUp += delegate(object s, KeyEventArgs e)
            {
                if (e.KeyCode != Keys.Delete || lvAttach.SelectedItems.Count < 1) return;
                msgInf.bprtArr.DelAt((int)lvAttach.SelectedItems[0].Tag);
                ShowAttach(msgInf);
            };
        }

        /// <summary>
        /// Fills the window by mode once the caller has set it: the sender choices, then the
        /// recipients, subject, body and attachments of the new message.
        /// </summary>
        private void ComposeLoad(object sender, EventArgs e)
        {
            int md = Nw.mode;
            MsgInfo inf = md == 4 ? srcInf : new MsgInfo();
            ArrayList own = new ArrayList();
            cboxFrom.Items.Clear();
            if (msgWork.iniSet.SenderMail.Length > 0) AddFrom(msgWork.iniSet.SenderName, msgWork.iniSet.SenderMail, own);
            for (int i = 0; i < msgWork.UsrsArr.GetCount(); i++) AddFrom(msgWork.UsrsArr.GetItem(i).Name, msgWork.UsrsArr.GetItem(i).Email, own);
            string body = "", html = "";
            if (md == 1 || md == 2)
            {
                AddRcp(inf, srcInf.fromEmail, srcInf.fromName, 0);
                for (int i = 0; md == 2 && i < srcInf.rcpArr.GetCount(); i++)
                {
                    RcpInf r = srcInf.rcpArr.GetItem(i);
                    if (own.IndexOf(r.Email.ToLower()) < 0 && r.mode < 2) AddRcp(inf, r.Email, r.Name, r.mode);
                }
                inf.Subject = "Re: " + srcInf.Subject;
                body = Signature(1) + "> " + msgWork.GetBufPrintMessage(ref srcInf).Trim().Replace("\n", "\n> ");
            }
            else if (md == 3 || md == 5)
            {
                if (md == 3)
                {
                    inf.Subject = "Fw: " + srcInf.Subject;
                    body = Signature(2) + msgWork.GetBufPrintMessage(ref srcInf);
                }
                else
                {
                    inf = new MsgInfo(srcInf);
                    inf.bprtArr.Clear();
                    msgWork.ReadMessageBody(ref srcInf, ref body, ref html);
                    MarkRead(ref srcInf);
                    // a draft keeps its ID and is removed from Drafts once sent
                    if (String.Compare(SlcdFldPath, DraftsDir, true) == 0) draftPath = srcInf.fNameFull;
                    else inf.ID = "";
                }
                // the source's attachments are taken out to files of their own
                if (srcInf.bprtArr.GetCount() > 0)
                {
                    string dir = msgWork.iniSet.TempDir + "\\" + UID.GetID(8);
                    Directory.CreateDirectory(dir);
                    MsgInfo cp = new MsgInfo(srcInf);
                    msgWork.SaveAttaches(ref cp, dir, false, true);
                    for (int i = 0; i < cp.bprtArr.GetCount(); i++)
                        if (cp.bprtArr.GetItem(i).fName.StartsWith(dir)) inf.bprtArr.Add(cp.bprtArr.GetItem(i));
                }
            }
            else body = inf.BodyText;
            if (inf.MsgHdrType == 0) inf.MsgHdrType = (int)MsgInfo.MsgHdrTypes.MSGH_MAIL;
            if (inf.fromEmail.Length > 0 && own.IndexOf(inf.fromEmail.ToLower()) < 0) AddFrom(inf.fromName, inf.fromEmail, own);
            if (own.Count > 0) cboxFrom.SelectedIndex = Math.Max(0, own.IndexOf(inf.fromEmail.ToLower()));
            if (msgWork.iniSet.MsgEditFontName.Length > 0)
                rtbMsgBody.Font = new Font(msgWork.iniSet.MsgEditFontName, msgWork.iniSet.MsgEditFontSize);
            msgInf = inf;
            ShowFields(inf);
            rtbMsgBody.Text = body;
            toolStripBtnHighImportance.Checked = inf.Priority == 1;
            toolStripBtnRequestRead.Checked = inf.RequestRead;
        }

        private void AddFrom(string name, string email, ArrayList own)
        {
            if (email.Length < 1 || own.IndexOf(email.ToLower()) >= 0) return;
            own.Add(email.ToLower());
            cboxFrom.Items.Add(name.Length > 0 ? String.Format("{0} <{1}>", name, email) : email);
        }

        private void AddRcp(MsgInfo inf, string email, string name, int md)
        {
            RcpInf r = new RcpInf();
            r.xmode = 1;
            r.mode = md;
            r.Email = email;
            r.Name = name;
            inf.rcpArr.Add(r);
        }

        /// <summary>
        /// The configured signature for a reply (flag 1) or a forward (flag 2), else "".
        /// </summary>
        private string Signature(int flag)
        {
            return (msgWork.iniSet.MsgSignType & flag) != 0 ? "\r\n\r\n" + msgWork.iniSet.MsgSignatureText + "\r\n" : "\r\n";
        }

        /// <summary>
        /// Rebuilds the recipients from the To and CC lines ("Name <address>" or "address",
        /// separated by ';'); with check a bad address stops it.
        /// </summary>
        private bool ReadRcp(bool check)
        {
            msgInf.rcpArr.Clear();
            for (int md = 0; md < 2; md++)
                foreach (string t in (md == 0 ? rtbTo : rtbCC).Text.Split(';'))
                {
                    if (t.Trim().Length < 1) continue;
                    string em = "", nm = "";
                    msgWork.GetEmailName(t.Trim(), ref em, ref nm);
                    if (check && !msgWork.IsValidEmail(em.Trim()))
                    {
                        MsgWndWork.Mbox(String.Format("Incorrect recipient address <{0}>", em));
                        return false;
                    }
                    AddRcp(msgInf, em.Trim(), nm.Trim(), md);
                }
            return true;
        }

        /// <summary>
        /// Takes the window's fields into msgInf for creating the message file.
        /// </summary>
        private bool TakeFields()
        {
            if (!ReadRcp(true)) return false;
            string em = "", nm = "";
            msgWork.GetEmailName(cboxFrom.Text, ref em, ref nm);
            msgInf.fromEmail = em;
            msgInf.fromName = nm.Trim();
            msgInf.Subject = tbSubject.Text;
            msgInf.BodyText = rtbMsgBody.Text.Replace("\r\n", "\n").Replace("\n", "\r\n");
            msgInf.Priority = toolStripBtnHighImportance.Checked ? 1 : 0;
            msgInf.RequestRead = toolStripBtnRequestRead.Checked;
            msgInf.Xrcp.Clear();
            if (msgInf.ID.Length < 2) msgInf.ID = UID.GetID(8);
            // each attachment travels under a part name of its own
            for (int i = 0; i < msgInf.bprtArr.GetCount(); i++)
                if (msgInf.bprtArr.GetItem(i).ConvertFname.Length < 1) msgInf.bprtArr.GetItem(i).ConvertFname = UID.GetID(8);
            return true;
        }

        /// <summary>
        /// Creates the message file and queues it as Mailer.SendAftMsg does: compressed into
        /// the transport's out folder with a copy in Outbox, or handed to the server in
        /// WorkMode 2. The host then lists it in Outbox and marks the source.
        /// </summary>
        private void SendMsg(object sender, EventArgs e)
        {
            string err = "";
            if (!TakeFields()) return;
            if (!msgWork.CreateMessageForSend(ref msgInf, ref err))
            {
                MsgWndWork.Mbox(err);
                return;
            }
            if (WorkMode == 2)
            {
                if (!msgWork.SendMsgToSrvLight(ref msgInf, ref msgWork.iniSet))
                {
                    MsgWndWork.Mbox(String.Format("Failed send message ID [{0}] to server", msgInf.ID));
                    return;
                }
                msgInf.MsgStatusType = 5;
                msgWork.SetMsgByteHdrParam(ref msgInf, 5, "\r\nmsgstatustype: ", 4);
            }
            else
            {
                msgWork.delegComprProgressWnd = new MsgWork.ComprProgressWnd(delegComprProgressWnd);
                delegSetComprWnd(msgInf.Size);
                bool ok = msgWork.CompressMessage(ref msgInf, Nw.ComprLevel, ref err);
                delegClearComprWnd();
                if (!ok)
                {
                    MsgWndWork.Mbox(err);
                    return;
                }
                msgInf.MsgStatusType = 2;
                msgWork.SetMsgByteHdrParam(ref msgInf, 2, "\r\nmsgstatustype: ", 4);
            }
            delegUpdateAfterNewMsg(ref srcInf, ref msgInf, 0, Nw.mode, SlcdFldPath, SlcdMsgFldIndex);
            if (draftPath != null)
            {
                MsgInfo d = new MsgInfo(msgInf);
                d.fNameFull = draftPath;
                msgWork.DeleteMsgFromFolder(ref d);
                // and from the main window's Drafts, as its delete takes a listed message
                Zaldebex.FldNodeSet fs = new Zaldebex.FldNodeSet();
                if (msgWork.delegGetFolderSet(ref fs, DraftsDir) == 1)
                {
                    msgWork.RemoveMsgItemByIDFromAll(ref d, ref fs);
                    foreach (ListViewItem it in fs.msgLV.Items)
                        if (String.Compare(((MsgInfo)it.Tag).ID, d.ID, true) == 0) { it.Remove(); break; }
                }
            }
            Close();
        }

        /// <summary>
        /// Writes the message into the Drafts folder ({FoldersDir}\drafts) and its list.
        /// </summary>
        private void SaveDraft(object sender, EventArgs e)
        {
            string err = "";
            if (!TakeFields()) return;
            if (!msgWork.CreateMessageForSend(ref msgInf, ref err))
            {
                MsgWndWork.Mbox(err);
                return;
            }
            Directory.CreateDirectory(DraftsDir);
            bool listed = draftPath != null;
            draftPath = DraftsDir + "\\" + msgInf.fName;
            File.Copy(msgInf.fNameFull, draftPath, true);
            File.Delete(msgInf.fNameFull);
            msgInf.fNameFull = draftPath;
            msgWork.AddMsgRecXmlList(ref msgInf, DraftsDir);
            // a new draft joins the main window's Drafts: its set read again with it, then its view
            Zaldebex.FldNodeSet fs = new Zaldebex.FldNodeSet();
            if (listed || msgWork.delegGetFolderSet(ref fs, DraftsDir) != 1) return;
            msgWork.ReadFldMessagesList_1(ref fs);
            msgWork.delegAddNewMsgToFolder(ref msgInf);
        }

        private void SelRcps(object sender, EventArgs e)
        {
            ReadRcp(false);
            FindAddress dlg = new FindAddress();
            dlg.msgWork = msgWork;
            dlg.LoadAddrBook(ref msgInf.rcpArr);
            dlg.ShowDialog(this);
            rtbTo.Text = RcpText(msgInf, 0);
            rtbCC.Text = RcpText(msgInf, 1);
        }

        private void AddAttach(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Multiselect = true;
            if (dlg.ShowDialog(this) != DialogResult.OK) return;
            foreach (string f in dlg.FileNames)
            {
                BprtInf bp = new BprtInf();
                bp.fName = f;
                bp.attachName = Path.GetFileName(f);
                bp.size = (int)new FileInfo(f).Length;
                msgInf.bprtArr.Add(bp);
            }
            ShowAttach(msgInf);
        }

        /// <summary>
        /// Sets the body font; "all messages" also keeps it in the settings and the registry.
        /// </summary>
        private void SelFont(object sender, EventArgs e)
        {
            WndFont dlg = new WndFont();
            dlg.FntName = rtbMsgBody.Font.Name;
            dlg.cmbFontSize.Text = ((int)rtbMsgBody.Font.Size).ToString();
            int sz = 0;
            string err = "";
            if (dlg.ShowDialog(this) != DialogResult.OK || dlg.FntName.Length < 1
                || !DataString.ConvertStrToInt(dlg.cmbFontSize.Text, ref sz, ref err)) return;
            rtbMsgBody.Font = new Font(dlg.FntName, sz);
            if (!dlg.radBtnApplyFontAllMsg.Checked) return;
            msgWork.iniSet.MsgEditFontName = dlg.FntName;
            msgWork.iniSet.MsgEditFontSize = sz;
            RegistryKey k = Registry.LocalMachine.OpenSubKey(msgWork.ProgRootKey, true);
            if (k == null) return;
            WorkRegistry.SetStringVal(ref k, "MsgEditFontName", dlg.FntName, ref err);
            WorkRegistry.SetDwordVal(ref k, "MsgEditFontSize", sz, ref err);
            k.Close();
        }
    }
}
