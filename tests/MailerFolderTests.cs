// The main window's message, folder, filter and find commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using mailer;
using Xunit;
using Zaldebex;
using Timer = System.Windows.Forms.Timer;
using Filter = mailer.Filter;

public class MailerFolderTests
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	static T F<T>(object o, string name) { return (T)o.GetType().GetField(name, All).GetValue(o); }

	// Clicks a menu item, toolbar button or split button of the window by its field name
	static void Click(object o, string name)
	{
		object c = o.GetType().GetField(name, All).GetValue(o);
		if (c is MenuItem) ((MenuItem)c).PerformClick();
		else if (c is ToolStripSplitButton) ((ToolStripSplitButton)c).PerformButtonClick();
		else ((ToolStripItem)c).PerformClick();
	}

	// Runs acts on the next new modal windows in turn; the env's box closer waits meanwhile
	internal static void Answer(TestEnv env, params Action<Form>[] acts)
	{
		Timer box = F<Timer>(env, "boxTimer");
		box.Stop();
		int i = 0;
		List<Form> done = new List<Form>(Forms());
		Timer t = new Timer();
		t.Interval = 50;
		t.Tick += delegate
		{
			foreach (Form f in new List<Form>(Forms()))
				if (f.Modal && f.Visible && !done.Contains(f))
				{
					done.Add(f);
					if (i == acts.Length - 1) { t.Stop(); box.Start(); }
					acts[i++](f);
					return;
				}
		};
		t.Start();
	}
	static IEnumerable<Form> Forms() { foreach (Form f in Application.OpenForms) yield return f; }
	static readonly Action<Form> Yes = f => f.DialogResult = DialogResult.Yes;

	// SelectFolders: picks the folder by its path and clicks OK as the mouse would
	static Action<Form> Pick(string path, string name = null)
	{
		return f =>
		{
			SelectFolders d = (SelectFolders)f;
			if (name != null) d.tbFolderName.Text = name;
			if (path != null) d.FldTreeView.SelectedNode = d.FindFolder(d.FldTreeView.Nodes, path);
			Button b = F<Button>(d, "btnOK");
			d.GetType().GetMethod("btnOK_MouseDown", All).Invoke(d, new object[] { b, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
			b.PerformClick();
		};
	}

	// A mail written by the message store into folder dir
	static void Put(TestEnv env, string dir, string from, string subj, params string[] attach)
	{
		MsgInfo m = new MsgInfo();
		m.ID = scutil.UID.GetID(8);
		m.MsgHdrType = 1;
		m.fromEmail = from;
		m.Subject = subj;
		m.BodyText = "Body of " + subj;
		foreach (string a in new string[] { "test@example.com", "cc@example.com" })
		{
			RcpInf r = new RcpInf();
			r.Email = a;
			r.mode = m.rcpArr.GetCount();
			m.rcpArr.Add(r);
		}
		foreach (string a in attach)
		{
			BprtInf b = new BprtInf();
			b.fName = env.Path(a);
			File.WriteAllText(b.fName, "data " + a);
			b.attachName = b.ConvertFname = a;
			b.size = 5 + a.Length;
			m.bprtArr.Add(b);
		}
		string err = "";
		Assert.True(env.Msg.CreateMessageForSend(ref m, ref err), err);
		Directory.CreateDirectory(dir);
		File.Move(m.fNameFull, dir + "\\" + m.fName);
	}


	static int Files(FldNodeSet s) { return Directory.GetFiles(s.FldMboxPath, "*.msg").Length; }
	static void Select(FldNodeSet s, params int[] rows)
	{
		foreach (ListViewItem it in s.msgLV.Items) it.Selected = Array.IndexOf(rows, it.Index) >= 0;
	}
	static void Show(FldNodeSet s)
	{
		Mailer.fldWork.FldTreeView.SelectedNode = Mailer.fldWork.FindFolder(Mailer.fldWork.FldTreeView.Nodes, s.FldMboxPath);
		MailerTests.Pump(100);
	}
	// The selected messages dragged from the shown folder and dropped on folder s
	static void Drop(Mailer m, FldNodeSet s)
	{
		typeof(Mailer).GetMethod("FldTreeView_DragEnter", All).Invoke(m, new object[] { null, new DragEventArgs(null, 0, 0, 0, DragDropEffects.Move, DragDropEffects.None) });
		Mailer.fldWork.FldTreeView.SelectedNode = Mailer.fldWork.FindFolder(Mailer.fldWork.FldTreeView.Nodes, s.FldMboxPath);
		typeof(Mailer).GetMethod("FldTreeView_DragDrop", All).Invoke(m, new object[] { null, null });
	}

	[Fact]
	public void DeleteMoveCopyMessages()
	{
		using (TestEnv env = new TestEnv())
		{
			for (int i = 0; i < 5; i++) Put(env, env.Inbox, "a" + i + "@x.org", "S" + i);
			Directory.CreateDirectory(env.Path("folders\\Box"));
			Mailer m = MailerTests.Start(env);
			FldNodeSet inbox = Mailer.gfldSetInbox, del = Mailer.gfldSetDeleted;
			FldNodeSet box = (FldNodeSet)Mailer.fldWork.FindFolder(Mailer.fldWork.FldTreeView.Nodes, "Folders\\Box").Tag;
			Assert.Equal(5, inbox.msgLV.Items.Count);

			// toolbar Delete: to Deleted after Yes
			Select(inbox, 0);
			Answer(env, Yes);
			Click(m, "toolStripBtnDelete");
			Assert.Equal(4, inbox.msgLV.Items.Count);
			Assert.Equal(4, Files(inbox));
			Assert.Equal(1, Files(del));

			// copy two by the context menu to Box
			Select(inbox, 0, 1);
			Answer(env, Pick(box.FldMboxPath));
			Click(m, "ctxMenItCopyMsgToFolder");
			Assert.Equal(4, Files(inbox));
			Assert.Equal(2, Files(box));

			// move one by the context menu
			Select(inbox, 3);
			Answer(env, Pick(box.FldMboxPath));
			Click(m, "ctxMenItMoveMsgToFolder");
			Assert.Equal(3, inbox.msgLV.Items.Count);
			Assert.Equal(3, Files(box));

			// drag one onto Box; the Outbox refuses it with a warning
			Select(inbox, 2);
			Drop(m, box);
			Assert.Equal(2, Files(inbox));
			Assert.Equal(4, Files(box));
			Select(inbox, 0);
			Answer(env, f => f.Close());
			Drop(m, Mailer.gfldSetOutbox);
			Assert.Equal(2, Files(inbox));
			Assert.Same(inbox, Mailer.fldWork.FldTreeView.SelectedNode.Tag);

			// delete from Deleted is permanent
			Show(del);
			Assert.Single(del.msgLV.Items);
			Select(del, 0);
			Answer(env, Yes);
			Click(m, "ctxMenItDeleteMsg");
			Assert.Equal(0, Files(del));

			// a copy in Box deleted, then its original: the overwritten file keeps one record in Deleted
			string id = ((MsgInfo)inbox.msgLV.Items[0].Tag).ID;
			Show(box);
			foreach (ListViewItem it in box.msgLV.Items) it.Selected = ((MsgInfo)it.Tag).ID == id;
			Answer(env, Yes);
			Click(m, "toolStripBtnDelete");
			Show(inbox);
			Select(inbox, 0);
			Answer(env, Yes, Yes);
			Click(m, "toolStripBtnDelete");
			Show(del);
			Assert.Equal(1, Files(del));
			Assert.Single(del.msgLV.Items);
			XMLmsgList list = new XMLmsgList();
			list.ReadXml(del.FldMboxPath + "\\msglist.xml");
			Assert.Equal(1, list.message.Count);
			m.Close();
			Assert.Equal(0, env.Boxes);
		}
	}

	[Fact]
	public void ReadUnreadAddressBookAndAttachments()
	{
		using (TestEnv env = new TestEnv())
		{
			Put(env, env.Inbox, "bob@x.org", "Noon", "a.txt", "b.txt");
			Mailer m = MailerTests.Start(env);
			FldNodeSet inbox = Mailer.gfldSetInbox;
			TreeNode node = Mailer.fldWork.FindFolder(Mailer.fldWork.FldTreeView.Nodes, inbox.FldMboxPath);
			Select(inbox, 0);
			Click(m, "ctxMenItSetMsgUnread");
			// the right button's up, after its menu, keeps it unread
			typeof(Mailer).GetMethod("MsgListView_MouseUp", All).Invoke(m, new object[] { null, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0) });
			Assert.Equal("Inbox (1)", node.Text);
			Assert.True(inbox.msgLV.Items[0].Font.Bold);
			Click(m, "ctxMenItSetMsgRead");
			Assert.Equal("Inbox", node.Text);
			FldNodeSet again = new FldNodeSet();
			again.FldMboxPath = inbox.FldMboxPath;
			env.Msg.ReadFldMessagesList_1(ref again);
			Assert.True(again.msgArrLoaded.GetItem(0).Read);

			// the sender, then the CC picked from the list, into the address book
			Click(m, "ctxmenItAddAddrBookSender");
			Answer(env, f => { ((msgwnd.SelAddr)f).lbAddrList.SelectedIndex = 1; F<Button>(f, "btnOK").PerformClick(); });
			Click(m, "ctxmenItAddAddrBookFromList");
			string book = File.ReadAllText(env.Msg.AddrBookFile);
			Assert.Contains("bob@x.org", book);
			Assert.Contains("cc@example.com", book);
			Assert.DoesNotContain("test@example.com", book);

			// the preview's attachment menu: open the second one, save both
			m.LoadDisplaySeldMsg();
			Menu.MenuItemCollection items = F<ContextMenu>(m, "ctxBtnAttach").MenuItems;
			Assert.Equal(4, items.Count);
			items[1].PerformClick();
			Assert.Equal("data b.txt", File.ReadAllText(env.Msg.iniSet.TempDir + "\\b.txt"));
			string dst = env.Path("saved");
			Directory.CreateDirectory(dst);
			Answer(env, f => { F<TextBox>(f, "tbPath").Text = dst; F<Button>(f, "btnSave").PerformClick(); });
			items[3].PerformClick();
			Assert.Equal(2, Directory.GetFiles(dst).Length);
			m.Close();
			Assert.Equal(0, env.Boxes);
		}
	}

	[Fact]
	public void FolderCreateRenameMoveDelete()
	{
		using (TestEnv env = new TestEnv())
		{
			Mailer m = MailerTests.Start(env);
			TreeView tv = Mailer.fldWork.FldTreeView;
			string root = env.Msg.iniSet.FoldersDir;
			// toolbar on the root, then the context menu on the new folder
			tv.SelectedNode = tv.Nodes[0];
			Answer(env, Pick(null, "Projects"));
			Click(m, "toolStripBtnFolderCreate");
			TreeNode proj = Mailer.fldWork.FindFolder(tv.Nodes, "Folders\\Projects");
			m.seldNodeRightClick = proj;
			Answer(env, Pick(null, "Sub"));
			Click(m, "ctxFldMenuItNew");
			Assert.True(Directory.Exists(root + "\\Projects\\Sub"));
			Put(env, root + "\\Projects\\Sub", "a@x.org", "Kept");

			tv.SelectedNode = proj.Nodes[0];
			Answer(env, Pick(null, "Old"));
			Click(m, "toolStripBtnFolderRename");
			m.seldNodeRightClick = proj.Nodes[0];
			Answer(env, Pick(Mailer.gfldSetInbox.FldMboxPath));
			Click(m, "ctxFldMenuItMove");
			TreeNode old = Mailer.fldWork.FindFolder(tv.Nodes, "Folders\\Inbox\\Old");
			Assert.Same(Mailer.gfldSetInbox, old.Parent.Tag);
			Assert.Empty(proj.Nodes);
			tv.SelectedNode = old;
			MailerTests.Pump(100);
			Assert.Single(((FldNodeSet)old.Tag).msgLV.Items);

			// delete after Yes, with its directory
			tv.SelectedNode = proj;
			Answer(env, Yes);
			Click(m, "toolStripBtnFolderDelete");
			Assert.False(Directory.Exists(root + "\\Projects"));
			Assert.Null(Mailer.fldWork.FindFolder(tv.Nodes, "Folders\\Projects"));
			m.Close();
			Assert.Equal(0, env.Boxes);
		}
	}

	static T Shown<T>() where T : Form
	{
		foreach (Form f in Forms()) if (f is T) return (T)f;
		return null;
	}

	[Fact]
	public void FilterAndFind()
	{
		using (TestEnv env = new TestEnv())
		{
			Put(env, env.Inbox, "a@x.org", "Alpha");
			Put(env, env.Inbox, "b@x.org", "Beta", "f.txt");
			Put(env, env.Inbox, "a@x.org", "Gamma");
			Put(env, env.Path("folders\\Box"), "c@x.org", "alpha two");
			Mailer m = MailerTests.Start(env);
			FldNodeSet inbox = Mailer.gfldSetInbox;

			// filter the Inbox by sender, then cancel the filter
			Answer(env, f => { Filter d = (Filter)f; d.chkBoxFltMsgFindSender.Checked = true; d.txtBoxEmailFltMsg.Text = "a@x"; F<Button>(d, "btnOK").PerformClick(); });
			Click(m, "toolStripSplitBtnFilter");
			Assert.Equal(2, inbox.msgLV.Items.Count);
			Click(m, "toolStripMenItCancelFilter1");
			Assert.Equal(3, inbox.msgLV.Items.Count);

			// find in all folders by subject: results from the Inbox and from Box
			Answer(env, f => { Filter d = (Filter)f; d.radBtnFindMsgInAllFld.Checked = true; d.chkBoxFltMsgFindSender.Checked = d.chkBoxFltMsgFindRcp.Checked = false; d.txtBoxFltSubject.Text = "ALPHA"; F<Button>(d, "btnOK").PerformClick(); });
			Click(m, "toolStripSplitBtnFilter1");
			FoundMsgView v = Shown<FoundMsgView>();
			ListView lv = F<ListView>(v, "lvFoundMsgs");
			Assert.Equal(2, lv.Items.Count);
			lv.Columns[5].Width = 190;
			for (int c = 0; c < lv.Columns.Count; c++)
				typeof(FoundMsgView).GetMethod("lvFoundMsgs_ColumnClick", All).Invoke(v, new object[] { lv, new ColumnClickEventArgs(c) });
			// sorted by the last column clicked, the folder: Box before Inbox
			Assert.Equal("alpha two", ((MsgInfo)lv.Items[0].Tag).Subject);
			lv.Items[0].Selected = true;
			string[] before = MailerSendTests.Pdfs();
			Answer(env, MailerSendTests.Ok);
			Click(v, "toolStripBtnPrint");
			Assert.Contains("alpha two", MailerSendTests.Printed(before, 1)[0]);
			lv.Items[0].Selected = false;
			lv.Items[1].Selected = true;
			foreach (Form f in new List<Form>(Forms())) if (f is msgwnd.MsgNew) f.Close();
			Click(v, "toolStripBtnOpen");
			Click(v, "toolStripBtnReply");
			string modes = "";
			foreach (Form f in new List<Form>(Forms())) if (f is msgwnd.MsgNew) { modes += ((msgwnd.MsgNew)f).mode; f.Close(); }
			Assert.Equal("51", modes);

			// copy it to Drafts, move the other one there, then delete that one
			FldNodeSet drafts = Mailer.gfldSetDrafts;
			Answer(env, Pick(drafts.FldMboxPath));
			Click(v, "toolStripBtnCopyMsg");
			Assert.Equal(3, Files(inbox));
			lv.Items[1].Selected = false;
			lv.Items[0].Selected = true;
			Answer(env, Pick(drafts.FldMboxPath));
			Click(v, "toolStripBtnMove");
			Assert.Equal(2, Files(drafts));
			Assert.Equal("Drafts", lv.Items[0].SubItems[7].Text);
			Answer(env, Yes);
			Click(v, "toolStripBtnDelete");
			Assert.Equal(1, Files(drafts));
			Assert.Equal(1, Files(Mailer.gfldSetDeleted));
			Assert.Equal(Mailer.gfldSetDeleted.FldFullName, lv.Items[0].SubItems[7].Text);
			v.Close();
			Assert.Equal(0, env.Boxes);

			// the next find has the widths this one saved; a found message's folder is deleted, Reply still opens
			Answer(env, f => { Filter d = (Filter)f; d.radBtnFindMsgInAllFld.Checked = true; d.chkBoxFltMsgFindSender.Checked = d.chkBoxFltMsgFindRcp.Checked = false; d.txtBoxFltSubject.Text = "ALPHA"; F<Button>(d, "btnOK").PerformClick(); });
			Click(m, "toolStripSplitBtnFilter1");
			v = Shown<FoundMsgView>();
			lv = F<ListView>(v, "lvFoundMsgs");
			Assert.Equal(190, lv.Columns[5].Width);
			TreeView tv = Mailer.fldWork.FldTreeView;
			TreeNode box = Mailer.fldWork.FindFolder(tv.Nodes, "Folders\\Box");
			foreach (ListViewItem it in lv.Items) it.Selected = it.SubItems[7].Text == "Drafts";
			Answer(env, Pick(((FldNodeSet)box.Tag).FldMboxPath));
			Click(v, "toolStripBtnMove");
			tv.SelectedNode = box;
			Answer(env, Yes);
			Click(m, "toolStripBtnFolderDelete");
			Click(v, "toolStripBtnReply");
			modes = "";
			foreach (Form f in new List<Form>(Forms())) if (f is msgwnd.MsgNew) { modes += ((msgwnd.MsgNew)f).mode; f.Close(); }
			Assert.Equal("1", modes);
			// Copy and Delete pass it over
			Answer(env, Pick(drafts.FldMboxPath));
			Click(v, "toolStripBtnCopyMsg");
			Answer(env, Yes);
			Click(v, "toolStripBtnDelete");
			Assert.Equal(0, Files(drafts));
			v.Close();
			m.Close();
			// the one box: the reply could not read the deleted message's body
			Assert.Equal(1, env.Boxes);
		}
	}

	[Fact]
	public void IncomingFilterFromMessagesAndFiltersList()
	{
		using (TestEnv env = new TestEnv())
		{
			Put(env, env.Inbox, "a@x.org", "Alpha");
			Put(env, env.Inbox, "b@x.org", "Beta");
			Mailer m = MailerTests.Start(env);
			FldNodeSet inbox = Mailer.gfldSetInbox;

			// a new filter from the first message's sender
			Select(inbox, 0);
			string senders = "", names = "", seen = "";
			Answer(env, f =>
			{
				prconf.MsgFilter d = (prconf.MsgFilter)f;
				senders = d.tbSenders.Text;
				d.tbName.Text = "f1";
				F<CheckBox>(d, "chkbFltBySender").Checked = true;
				typeof(prconf.MsgFilter).GetMethod("btnOK_MouseDown", All).Invoke(d, new object[] { d.btnOK, null });
				d.btnOK.PerformClick();
			});
			Click(m, "toolStripMenItCreateNewFilter1");
			Assert.Equal(((MsgInfo)inbox.msgLV.Items[0].Tag).fromEmail, senders);
			Assert.Equal(1, Mailer.msgWork.MsgFltArr.GetCount());
			Assert.NotNull(Microsoft.Win32.Registry.LocalMachine.OpenSubKey(TestEnv.RootKey + "\\MessageFilters\\f1\\FltSenders\\" + senders));

			// the subject of the other one added to it through the filters list, seen in the filter's own window
			Select(inbox, 1);
			string subj = ((MsgInfo)inbox.msgLV.Items[1].Tag).Subject;
			Answer(env, f =>
			{
				FiltersList d = (FiltersList)f;
				names = d.listViewFilters.Items[0].Text;
				d.listViewFilters.Items[0].Selected = true;
				F<Button>(d, "btnOK").PerformClick();
			});
			Click(m, "ctxMenItAddSubjectFilter");
			Assert.Equal("f1", names);
			Answer(env, f =>
			{
				FiltersList d = (FiltersList)f;
				d.listViewFilters.Items[0].Selected = true;
				Answer(env, g => { seen = ((prconf.MsgFilter)g).tbSubjects.Text; g.Close(); });
				typeof(FiltersList).GetMethod("listViewFilters_MouseDoubleClick", All).Invoke(d, new object[] { null, null });
				d.Close();
			});
			Click(m, "toolStripMenItAddSenderFilter1");
			Assert.Contains(subj, seen);
			m.Close();
			Assert.Equal(0, env.Boxes);
			// kept for the next start
			env.Msg.LoadFilters();
			Assert.Contains(subj.ToLower(), env.Msg.MsgFltArr.GetItem(0).FltSubjects.ToArray());	// Mono keeps key names lower-case
		}
	}
}
