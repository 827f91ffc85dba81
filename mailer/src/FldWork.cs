using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using scutil;
using Zaldebex;

namespace mailer
{
	/// <summary>
	/// The folder tree: every node's Tag is a FldNodeSet, every folder a directory under
	/// iniSet.FoldersDir (subfolders are subdirectories), every set has its own list view.
	/// </summary>
	public class FldWork
	{
		public delegate void CpyLVsettings(ref FldNodeSet fldSet);
		public CpyLVsettings cpyLVsettings;

		public TreeView FldTreeView;
		public ListView MsgListView;

		public string CreateFldrsDlgTxt = "";
		public string CopyFldrsDlgTxt   = "";
		public string RenameFldrsDlgTxt = "";
		public string FldrsDlgLblCreate = "";
		public string FldrsDlgLblCopy   = "";
		public string FldrsDlgLblMove   = "";
		public string FldrsDlgLblMoveFolder = "";

		// Column kinds of AddColumnd for received and for sent messages
		private static int[] inColumns  = { 0, 1, 2, 3, 5, 6, 8 };
		private static int[] outColumns = { 0, 1, 2, 4, 5, 7, 8, 9 };

		/// <summary>
		/// The root "Folders" node (Mode 0) and the system folders under it; sets the Mailer.gfldSet* statics.
		/// </summary>
		public void LoadMainFolders()
		{
			TreeNode root = FldTreeView.Nodes[0];
			FldNodeSet rs = new FldNodeSet();
			rs.FldName = root.Text;
			rs.FldFullName = root.Text;
			rs.FldMboxPath = Mailer.msgWork.iniSet.FoldersDir;
			root.Tag = rs;
			cpyLVsettings(ref rs);

			// Outbox is Nodes[1] and Sent Nodes[4] (SendAftMsg, UpdateAfterSentMsg)
			Mailer.gfldSetInbox   = AddFolder(root, "Inbox", "inbox", 1);
			Mailer.gfldSetOutbox  = AddFolder(root, "Outbox", "outbox", FolderInf.FLD_TYPE_OUTBOX);
			Mailer.gfldSetDrafts  = AddFolder(root, "Drafts", "drafts", 5);
			Mailer.gfldSetDeleted = AddFolder(root, "Deleted", "deleted", FolderInf.FLD_TYPE_DELETED);
			Mailer.gfldSetSent    = AddFolder(root, "Sent", "sent", 3);
			root.Expand();
		}

		/// <summary>
		/// Adds the user folders found on disk under path (the root folder when parent is null), recursively.
		/// User folders are Mode 6, or 7 under Sent.
		/// </summary>
		public void LoadFoldersList(string path, TreeNode parent, FldNodeSet parentSet)
		{
			if (parent == null)
			{
				parent = FldTreeView.Nodes[0];
				parentSet = (FldNodeSet)parent.Tag;
				path = parentSet.FldMboxPath;
			}
			DirectoryInfo[] dirs = new DirectoryInfo(path).GetDirectories();
			Array.Sort(dirs, delegate(DirectoryInfo a, DirectoryInfo b) { return string.Compare(a.Name, b.Name, true); });
			foreach (DirectoryInfo di in dirs)
			{
				string dpath = string.Format("{0}\\{1}", path, di.Name);
				TreeNode n = null;
				foreach (TreeNode c in parent.Nodes)
					if (SamePath(((FldNodeSet)c.Tag).FldMboxPath, dpath)) n = c;
				if (n == null)
				{
					AddFolder(parent, di.Name, di.Name, UserMode(parentSet));
					n = parent.Nodes[parent.Nodes.Count - 1];
				}
				LoadFoldersList(dpath, n, (FldNodeSet)n.Tag);
			}
		}

		private int UserMode(FldNodeSet parentSet)
		{
			return (parentSet.Mode == 3 || parentSet.Mode == 7) ? 7 : 6;
		}

		// New set and node under parent; the folder directory is dir under the parent's one
		private FldNodeSet AddFolder(TreeNode parent, string name, string dir, int mode)
		{
			FldNodeSet ps = (FldNodeSet)parent.Tag;
			FldNodeSet s = new FldNodeSet();
			s.FldName = name;
			s.FldMboxPath = string.Format("{0}\\{1}", ps.FldMboxPath, dir);
			s.FldFullName = string.Format("{0}\\{1}", ps.FldFullName, name);
			s.Mode = mode;
			s.columns.AddRange((mode == 2 || mode == 3 || mode == 5 || mode == 7) ? outColumns : inColumns);
			if (!Directory.Exists(s.FldMboxPath)) Directory.CreateDirectory(s.FldMboxPath);
			Mailer.msgWork.LoadFldColumns(ref s);
			cpyLVsettings(ref s);

			TreeNode n = new TreeNode(name);
			n.Tag = s;
			parent.Nodes.Add(n);

			// Folders left with unread messages at the last close show their count at once
			for (int i = 0; i < Mailer.UnreadFldMsgInit.GetCount(); i++)
			{
				if (string.Compare(Mailer.UnreadFldMsgInit.GetItem(i), s.FldFullName, true) == 0)
					Mailer.msgWork.ReadFldMessagesList_1(ref s);
			}
			SetFldNameWithUnreadMsg(ref s);
			return s;
		}

		private static bool SamePath(string a, string b)
		{
			return string.Compare(a.Replace('/', '\\'), b.Replace('/', '\\'), true) == 0;
		}

		/// <summary>
		/// Depth-first search by FldMboxPath or FldFullName, ignoring case; null when not found.
		/// </summary>
		public TreeNode FindFolder(TreeNodeCollection nodes, string key)
		{
			foreach (TreeNode n in nodes)
			{
				FldNodeSet s = (FldNodeSet)n.Tag;
				if (s != null && (SamePath(s.FldMboxPath, key) || SamePath(s.FldFullName, key))) return n;
				TreeNode r = FindFolder(n.Nodes, key);
				if (r != null) return r;
			}
			return null;
		}

		/// <summary>
		/// Node text "Name (unread)" and bold while unread messages are in it; a collapsed parent
		/// with unread subfolders is bold too (isUnreadChiled, see FldTreeView_AfterCollapse).
		/// </summary>
		public void SetFldNameWithUnreadMsg(ref FldNodeSet fldSet)
		{
			TreeNode n = FindFolder(FldTreeView.Nodes, fldSet.FldMboxPath);
			if (n == null) return;
			if (fldSet.MsgCntUnread > 0) n.Text = string.Format("{0} ({1})", fldSet.FldName, fldSet.MsgCntUnread);
			else n.Text = fldSet.FldName;
			for (TreeNode p = n; p != null; p = p.Parent)
			{
				FldNodeSet ps = (FldNodeSet)p.Tag;
				if (p != n) ps.isUnreadChiled = UnreadBelow(p);
				bool bold = ps.MsgCntUnread > 0 || (ps.isUnreadChiled && !p.IsExpanded);
				p.NodeFont = new Font(FldTreeView.Font, bold ? FontStyle.Bold : FontStyle.Regular);
			}
		}

		private bool UnreadBelow(TreeNode node)
		{
			foreach (TreeNode c in node.Nodes)
				if (((FldNodeSet)c.Tag).MsgCntUnread > 0 || UnreadBelow(c)) return true;
			return false;
		}

		/// <summary>
		/// One row of the folder's list view, a cell per column of fldSet.columns, Tag = the message.
		/// </summary>
		public void AddDisplayMsgToFolder(ref FldNodeSet fldSet, ref MsgInfo inf)
		{
			ListViewItem it = new ListViewItem();
			it.Tag = inf;
			for (int k = 0; k < fldSet.columns.Count; k++)
			{
				string t = ColumnText((int)fldSet.columns[k], inf);
				if (k == 0) it.Text = t;
				else it.SubItems.Add(t);
			}
			if (!inf.Read) it.Font = new Font(it.Font, it.Font.Style | FontStyle.Bold);
			if (inf.MsgStatusType == 5 || inf.MsgStatusType == 2)
			{
				it.Font = new Font(it.Font, it.Font.Style | FontStyle.Italic);
				it.ForeColor = Color.Blue;
			}
			fldSet.msgLV.Items.Add(it);
			int i = it.Index;
			for (int k = 0; k < fldSet.columns.Count; k++)
			{
				int type = (int)fldSet.columns[k];
				if (type == 1 && inf.Priority == 1) Mailer.LVColumnSubItemSet.SetSubItemImg(fldSet.msgLV.Handle, i, k, 13);
				if (type != (int)ColumnItem.AttImg) continue;
				// Report icons as in FoundMsgView, else the attachment icon of the column header
				if (inf.MsgHdrType == 11) Mailer.LVColumnSubItemSet.SetSubItemImg(fldSet.msgLV.Handle, i, k, 39);
				else if (inf.reportMsgID.Length > 0) Mailer.LVColumnSubItemSet.SetSubItemImg(fldSet.msgLV.Handle, i, k, (int)UtilImgListIndexes.ReportMsg);
				else if (it.SubItems[k].Text.Length > 0) Mailer.LVColumnSubItemSet.SetSubItemImg(fldSet.msgLV.Handle, i, k, 0);
			}
			SetMsgListImage(ref inf, i, ref fldSet.msgLV);
		}

		private string ColumnText(int type, MsgInfo inf)
		{
			switch (type)
			{
				case 2:	// attachments, without a leading "+++alt.html" part
					int n = inf.bprtArr.GetCount();
					if (n > 0 && string.Compare(inf.bprtArr.GetItem(0).attachName, "+++alt.html", true) == 0) n--;
					return n > 0 ? n.ToString() : "";
				case 3: return inf.fromName.Length > 0 ? inf.fromName : inf.fromEmail;
				case 4:	// the first To recipient
					for (int j = 0; j < inf.rcpArr.GetCount(); j++)
					{
						RcpInf r = inf.rcpArr.GetItem(j);
						if (r.mode == (int)RcptInfo.RcptMode.RCPT_TO) return r.Name.Length > 0 ? r.Name : r.Email;
					}
					return "";
				case 5: return inf.Subject;
				case 6: return inf.mailerReceived;
				case 7: return inf.mailerSent;
				case 8: return inf.Size.ToString();
				case 9: return inf.CompressedSize.ToString();
				case 10: return inf.ID;
			}
			return "";
		}

		/// <summary>
		/// Row state icon: 35 outgoing not read, 4 replied, 5 forwarded, 3 read, 2 unread.
		/// </summary>
		public void SetMsgListImage(ref MsgInfo inf, int itemIndex, ref ListView LV)
		{
			if (itemIndex < 0 || itemIndex >= LV.Items.Count) return;
			int img = inf.Read ? 3 : 2;
			if (inf.Forwarded) img = 5;
			if (inf.Replied) img = 4;
			if (!inf.Read && (inf.MsgStatusType == 2 || inf.MsgStatusType == 5)) img = 35;
			LV.Items[itemIndex].ImageIndex = img;
		}

		private SelectFolders FoldersDlg(int mode, string text, string lbl, TreeNode node)
		{
			SelectFolders dlg = new SelectFolders();
			dlg.LoadNodes(FldTreeView.Nodes, null);
			dlg.mode = mode;
			dlg.Text = text;
			if (lbl.Length > 0) dlg.lblFolders.Text = lbl;
			dlg.FldTreeView.ExpandAll();
			dlg.SetSelected(((FldNodeSet)node.Tag).FldMboxPath);
			return dlg;
		}

		/// <summary>
		/// A new folder under the one chosen in the dialog (node preselected).
		/// </summary>
		public void CreateFolder(TreeNode node)
		{
			SelectFolders dlg = FoldersDlg(1, CreateFldrsDlgTxt, FldrsDlgLblCreate, node);
			dlg.nodes = node.Nodes;
			if (dlg.ShowDialog() != DialogResult.OK) return;
			TreeNode parent = FindFolder(FldTreeView.Nodes, dlg.sldFolderFullPath);
			if (parent == null) return;
			string name = dlg.tbFolderName.Text;
			try
			{
				AddFolder(parent, name, name, UserMode((FldNodeSet)parent.Tag));
			}
			catch (Exception e)
			{
				Mailer.Mbox("Failed create folder <{0}>, error: {1}", name, e.Message);
				return;
			}
			parent.Expand();
		}

		public void RenameFolder(TreeNode node)
		{
			FldNodeSet s = (FldNodeSet)node.Tag;
			if (s.Mode < 6) return;
			SelectFolders dlg = FoldersDlg(2, RenameFldrsDlgTxt, "", node);
			dlg.nodes = node.Parent.Nodes;
			dlg.tbFolderName.Text = s.FldName;
			if (dlg.ShowDialog() != DialogResult.OK) return;
			MoveDir(node, node.Parent, dlg.tbFolderName.Text);
		}

		public void MoveFolder(TreeNode node)
		{
			FldNodeSet s = (FldNodeSet)node.Tag;
			if (s.Mode < 6) return;
			SelectFolders dlg = FoldersDlg(3, CopyFldrsDlgTxt, FldrsDlgLblMoveFolder, node);
			dlg.tbFolderName.Visible = false;
			dlg.lblFolderName.Visible = false;
			if (dlg.ShowDialog() != DialogResult.OK) return;
			TreeNode parent = FindFolder(FldTreeView.Nodes, dlg.sldFolderFullPath);
			if (parent == null || parent == node.Parent) return;
			MoveDir(node, parent, s.FldName);
		}

		// Moves or renames the folder directory, then the node, its sets and the sets below it
		private void MoveDir(TreeNode node, TreeNode parent, string name)
		{
			FldNodeSet s = (FldNodeSet)node.Tag;
			FldNodeSet ps = (FldNodeSet)parent.Tag;
			string newPath = string.Format("{0}\\{1}", ps.FldMboxPath, name);
			try
			{
				Directory.Move(s.FldMboxPath, newPath);
			}
			catch (Exception e)
			{
				Mailer.Mbox("Failed move folder <{0}>, error: {1}", s.FldMboxPath, e.Message);
				return;
			}
			if (node.Parent != parent)
			{
				node.Remove();
				parent.Nodes.Add(node);
			}
			s.FldName = name;
			node.Text = name;
			SetPaths(node, ps, newPath);
			SetFldNameWithUnreadMsg(ref s);
			FldTreeView.SelectedNode = node;
		}

		// New paths for the node's set and below (a user folder's directory is its name); the message lists are rebuilt from the files
		private void SetPaths(TreeNode node, FldNodeSet ps, string path)
		{
			FldNodeSet s = (FldNodeSet)node.Tag;
			string err = "";
			s.FldMboxPath = path;
			s.FldFullName = string.Format("{0}\\{1}", ps.FldFullName, s.FldName);
			s.Mode = UserMode(ps);
			FilesWork.TryDelFile(string.Format("{0}\\msglist.xml", path), ref err);
			s.msgList.Clear();
			s.msgArrLoaded.Clear();
			s.msgLV.Items.Clear();
			foreach (TreeNode c in node.Nodes)
				SetPaths(c, s, string.Format("{0}\\{1}", path, ((FldNodeSet)c.Tag).FldName));
		}

		/// <summary>
		/// Deletes the folder, its subfolders and their messages after a prompt.
		/// </summary>
		public void DeleteFolder(TreeNode node)
		{
			FldNodeSet s = (FldNodeSet)node.Tag;
			if (s.Mode < 6) return;
			if (MessageBox.Show(string.Format("You are going to delete folder \"{0}\" with all its messages and subfolders. Are you sure?", s.FldName),
				"", MessageBoxButtons.YesNo) != DialogResult.Yes) return;
			string err = "";
			if (FilesWork.DelFolders(s.FldMboxPath, ref err) != 1)
			{
				Mailer.Mbox("Failed delete folder <{0}>, error: {1}", s.FldMboxPath, err);
				return;
			}
			TreeNode parent = node.Parent;
			RemoveLists(node);
			node.Remove();
			FldTreeView.SelectedNode = parent;
			FldNodeSet ps = (FldNodeSet)parent.Tag;
			SetFldNameWithUnreadMsg(ref ps);
		}

		private void RemoveLists(TreeNode node)
		{
			FldNodeSet s = (FldNodeSet)node.Tag;
			if (s.msgLV.Parent != null) s.msgLV.Parent.Controls.Remove(s.msgLV);
			foreach (TreeNode c in node.Nodes) RemoveLists(c);
		}

		/// <summary>
		/// FldFullName of every folder holding unread messages, joined by "*" (registry UnreadFldMsg).
		/// </summary>
		public string UnreadFolders(TreeNodeCollection nodes)
		{
			string r = "";
			foreach (TreeNode n in nodes)
			{
				FldNodeSet s = (FldNodeSet)n.Tag;
				string sub = UnreadFolders(n.Nodes);
				if (s.MsgCntUnread > 0) r += (r.Length > 0 ? "*" : "") + s.FldFullName;
				if (sub.Length > 0) r += (r.Length > 0 ? "*" : "") + sub;
			}
			return r;
		}
	}
}
