using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Zaldebex;
using prconf;
using Xunit;

public class PrconfTests
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	int reloadProf, reloadAft;

	static T F<T>(object o, string name) { return (T)o.GetType().GetField(name, All).GetValue(o); }
	static string Key(string sub) { return TestEnv.RootKey + "\\" + sub; }
	static bool Exists(string sub) { using (RegistryKey k = Registry.LocalMachine.OpenSubKey(Key(sub))) return k != null; }
	static object Val(string sub, string name) { using (RegistryKey k = Registry.LocalMachine.OpenSubKey(Key(sub))) return k.GetValue(name); }

	// Calls the dialog's OK MouseDown handler, then clicks OK as the mouse would.
	static void Ok(Form d, string handler)
	{
		Button b = F<Button>(d, "btnOK");
		d.GetType().GetMethod(handler, All).Invoke(d, new object[] { b, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
		b.PerformClick();
	}

	// Runs act on the next dialog T shown; the env's box closer waits until then.
	internal static void OnDialog<T>(TestEnv env, Action<T> act) where T : Form
	{
		Timer box = F<Timer>(env, "boxTimer");
		box.Stop();
		Timer t = new Timer();
		t.Interval = 20;
		t.Tick += delegate
		{
			foreach (Form f in Application.OpenForms)
				if (f is T && f.Visible) { t.Stop(); box.Start(); act((T)f); return; }
		};
		t.Start();
	}

	ConfWnd Open(TestEnv env, int tab)
	{
		ConfWnd w = new ConfWnd();
		w.msgWork = env.Msg;
		w.nodes = Tree(env).Nodes;
		w.delegReloadProfles = delegate { reloadProf++; };
		w.delegReloadAft = delegate { reloadAft++; };
		w.Show();
		w.tabConf.SelectedIndex = tab;
		return w;
	}

	static void Sel(ConfWnd w, int tab, string name)
	{
		w.tabConf.SelectedIndex = tab;
		foreach (ListViewItem i in w.lvArr[tab].Items)
			i.Selected = i.Text == name;
	}

	// The mailer's folder tree: root, inbox (Mode 2) and a user folder "box" (Mode 1)
	static TreeView Tree(TestEnv env)
	{
		TreeView tv = new TreeView();
		TreeNode root = tv.Nodes.Add("Folders");
		root.Nodes.Add("inbox").Tag = env.Fld(env.Inbox);
		env.Fld(env.Inbox).Mode = 2;
		root.Nodes.Add("box").Tag = env.Fld(env.Path("folders\\box"));
		env.Fld(env.Path("folders\\box")).Mode = 1;
		return tv;
	}

	// A mail written by the message store, with a body and the given attachments
	static MsgInfo Mail(TestEnv env, string from, string to, params string[] attach)
	{
		MsgInfo m = new MsgInfo();
		m.ID = scutil.UID.GetID(8);
		m.MsgHdrType = 1;
		m.fromEmail = from;
		m.Subject = "Noon report";
		m.BodyText = "Pos 10N";
		RcpInf r = new RcpInf();
		r.Email = to;
		m.rcpArr.Add(r);
		foreach (string a in attach)
		{
			BprtInf b = new BprtInf();
			b.fName = env.Path(a);
			File.WriteAllText(b.fName, a);
			b.attachName = a;
			b.ConvertFname = a;
			b.size = a.Length;
			m.bprtArr.Add(b);
		}
		string err = "";
		Assert.True(env.Msg.CreateMessageForSend(ref m, ref err), err);
		return m;
	}

	[Fact]
	public void ConnectionProfilesAddEditDelete()
	{
		using (TestEnv env = new TestEnv())
		{
			env.Set("transport\\modems\\m1", "InitString", "ATZ");
			ConfWnd w = Open(env, 0);
			OnDialog<DialProfile>(env, d => { d.tbProfName.Text = "tcp"; d.tbUsrName.Text = "u"; d.tbUsrPassw.Text = "p"; d.tbSrvIP.Text = "127.0.0.1"; Ok(d, "btnOK_MouseDown_1"); });
			w.btnAdd.PerformClick();
			OnDialog<DialProfile>(env, d => { d.tbProfName.Text = "ras"; d.tbUsrName.Text = "u"; d.tbUsrPassw.Text = "p"; d.tbSrvIP.Text = "127.0.0.1";
				d.chkbUseRas.Checked = true; d.cbbRasNames.Items.Add("dialup"); d.cbbRasNames.SelectedIndex = 0; Ok(d, "btnOK_MouseDown_1"); });
			w.btnAdd.PerformClick();
			OnDialog<DialProfile>(env, d => { d.tbProfName.Text = "dial"; d.tbUsrName.Text = "u"; d.tbUsrPassw.Text = "p"; F<RadioButton>(d, "radBtnUseModem").Checked = true;
				d.cbbComPortList.SelectedIndex = 1; d.tbDialNum.Text = "555"; d.cbbModemsList.SelectedIndex = 0; Ok(d, "btnOK_MouseDown_1"); });
			w.btnAdd.PerformClick();
			Assert.Equal(3, w.lvArr[0].Items.Count);
			Assert.Equal("dialup", Val("transport\\profiles\\ras", "RasProfileName"));
			Assert.Equal("m1", Val("transport\\profiles\\dial", "Modem"));
			Assert.Equal("COM2", Val("transport\\profiles\\dial", "ComPort"));
			Assert.Equal("tcp", Val("transport\\profiles", "DefaultProfile"));
			// a taken name is refused
			OnDialog<DialProfile>(env, d => { d.tbProfName.Text = "ras"; d.tbUsrName.Text = "u"; d.tbUsrPassw.Text = "p"; d.tbSrvIP.Text = "127.0.0.9"; Ok(d, "btnOK_MouseDown_1"); });
			w.btnAdd.PerformClick();
			int boxes = env.Boxes;
			Assert.True(boxes > 0);
			Assert.Equal("127.0.0.1", Val("transport\\profiles\\ras", "ServerIP"));
			// Renaming the default profile drops the old key and moves the default
			Sel(w, 0, "tcp");
			OnDialog<DialProfile>(env, d => { d.tbProfName.Text = "tcp2"; Ok(d, "btnOK_MouseDown_1"); });
			w.btnEdit.PerformClick();
			Assert.False(Exists("transport\\profiles\\tcp"));
			Assert.Equal("127.0.0.1", Val("transport\\profiles\\tcp2", "ServerIP"));
			Assert.Equal("tcp2", Val("transport\\profiles", "DefaultProfile"));
			Sel(w, 0, "tcp2");
			w.DeleteSelected();
			Assert.False(Exists("transport\\profiles\\tcp2"));
			Assert.Equal(2, env.Msg.ConnProfArr.GetCount());
			Assert.Equal(5, reloadProf);
			Assert.Equal(boxes, env.Boxes);
			w.Close();
		}
	}

	[Fact]
	public void ModemAddEditDelete()
	{
		using (TestEnv env = new TestEnv())
		{
			env.Set("transport\\modems");
			ConfWnd w = Open(env, 1);
			OnDialog<Modem>(env, d => { d.tbName.Text = "m1"; F<ComboBox>(d, "cbbParity").SelectedIndex = 2; Ok(d, "btnOK_MouseDown"); });
			w.btnAdd.PerformClick();
			Assert.Equal(1, ConfWnd.modemsArr.GetCount());
			Assert.Equal(2, ConfWnd.modemsArr.GetItem(0).Parity);
			w.lvArr[1].Items[0].Selected = true;
			OnDialog<Modem>(env, d => { d.tbName.Text = "m2"; F<CheckBox>(d, "chkbCTS").Checked = false; Ok(d, "btnOK_MouseDown"); });
			w.btnEdit.PerformClick();
			Assert.False(Exists("transport\\modems\\m1"));
			ModemInf m = ConfWnd.modemsArr.GetItem(0);
			Assert.True(m.Name == "m2" && !m.checkCTS && m.checkDSR && m.Parity == 2 && m.InitStr == "ATZ");
			w.lvArr[1].Items[0].Selected = true;
			w.DeleteSelected();
			Assert.Equal(0, ConfWnd.modemsArr.GetCount());
			Assert.Equal(0, env.Boxes);
			w.Close();
		}
	}

	[Fact]
	public void UserFoldersAddEditDelete()
	{
		using (TestEnv env = new TestEnv())
		{
			ConfWnd w = Open(env, 2);
			OnDialog<User>(env, d => { F<TextBox>(d, "tbName").Text = "bob"; F<TextBox>(d, "tbEmail").Text = "bob@example.com";
				F<CheckBox>(d, "chkbUsrMoveInMailToFld").Checked = true;
				TreeView tv = F<TreeView>(d, "FldTreeView");
				tv.Nodes[0].Nodes[0].Checked = true;	// inbox: refused
				tv.Nodes[0].Nodes[1].Checked = true;
				F<CheckBox>(d, "chkbUsrCopySentMailToFld").Checked = true;
				F<TreeView>(d, "FldTreeViewSent").Nodes[0].Nodes[1].Checked = true;
				Ok(d, "btnOK_MouseDown"); });
			w.btnAdd.PerformClick();
			string box = "box\x01" + env.Path("folders\\box");
			Assert.Equal(box, ((string)Val("Users\\bob", "Folders")).TrimEnd('\x02'));
			Assert.Equal(box, ((string)Val("Users\\bob", "FoldersSent")).TrimEnd('\x02'));
			Assert.Equal(1, (int)Val("Users\\bob", "FltIncomingMsg"));
			Assert.Equal(2, (int)Val("Users\\bob", "FltSentMsg"));
			// an incoming mail to bob goes to his folder
			MsgInfo m = Mail(env, "ann@example.com", "bob@example.com");
			Zaldebex.FldNodeSet inbox = env.Fld(env.Inbox);
			env.Msg.CheckLocalUsersIncomingMsg(ref m, m.ID, m.fNameFull, ref inbox);
			Assert.Single(Directory.GetFiles(env.Path("folders\\box"), "*.msg"));
			w.lvArr[2].Items[0].Selected = true;
			bool kept = false;
			OnDialog<User>(env, d => { kept = F<TreeView>(d, "FldTreeView").Nodes[0].Nodes[1].Checked; F<TextBox>(d, "tbName").Text = "rob"; Ok(d, "btnOK_MouseDown"); });
			w.btnEdit.PerformClick();
			Assert.True(kept);
			Assert.False(Exists("Users\\bob"));
			Assert.Equal("rob", env.Msg.UsrsArr.GetItem(0).Name);
			w.lvArr[2].Items[0].Selected = true;
			w.DeleteSelected();
			Assert.Equal(0, env.Msg.UsrsArr.GetCount());
			Assert.Equal(0, env.Boxes);
			w.Close();
		}
	}

	[Fact]
	public void AftTaskAddImportRenameDelete()
	{
		using (TestEnv env = new TestEnv())
		{
			string outDir = env.Path("out"), txtDir = env.Path("txt"), attDir = env.Path("att");
			foreach (string dir in new string[] { outDir, txtDir, attDir }) Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(env.Dir, "addrbook.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><AddressBook><Groups><Group><Name>G</Name><UIN>1</UIN><Parent>0</Parent>"
				+ "<Contacts><Contact><FIO/><Name>Ops</Name><Emails><Email>ops@example.com</Email></Emails><Phone/><Fax/><Company/></Contact></Contacts></Group></Groups></AddressBook>");
			ConfWnd w = Open(env, 3);
			string rcps = null;
			OnDialog<AftTask>(env, d => { F<TextBox>(d, "tbName").Text = "t1"; F<TextBox>(d, "tbRunMin").Text = "1";
				F<TextBox>(d, "tbFindPath").Text = outDir; F<TextBox>(d, "tbAttachNames").Text = "*.out"; F<RichTextBox>(d, "rtbTo").Text = "hq@example.com";
				// CC button: the typed address stays, Ops is picked from the address book
				OnDialog<msgwnd.FindAddress>(env, fa => { fa.lstAddresses.Items[0].Selected = true; fa.btnCc_Click(null, null); fa.Close(); });
				d.GetType().GetMethod("btnCC_Click", All).Invoke(d, new object[] { null, EventArgs.Empty });
				rcps = F<RichTextBox>(d, "rtbTo").Text + F<RichTextBox>(d, "rtbCC").Text;
				F<CheckBox>(d, "chkbFltBySender").Checked = true; F<TextBox>(d, "tbSenders").Text = "ship@*";
				F<CheckBox>(d, "chkbSaveMsgAsText").Checked = true; F<TextBox>(d, "tbPathSaveMsgAsTxt").Text = txtDir;
				F<CheckBox>(d, "chkbSaveAttaches").Checked = true; F<TextBox>(d, "tbSaveAttaches").Text = attDir; F<TextBox>(d, "tbAttachNamesToSave").Text = "*.rep"; Ok(d, "btnOK_MouseDown"); });
			w.btnAdd.PerformClick();
			Assert.Equal(1, reloadAft);
			AftInf t = env.Msg.AftTasksArr.GetItem(0);
			Assert.True(t.Enable && t.RunMin == 1 && t.Originator == "test@example.com" && t.FindPath == outDir);
			Assert.Equal("\"hq@example.com\"  hq@example.com\n\"Ops\"  ops@example.com\n", rcps);
			Assert.True(t.rcpArr.GetCount() == 2 && t.rcpArr.GetItem(1).Email == "ops@example.com" && t.rcpArr.GetItem(1).mode == 1);
			// Export: the mailer's task mails each file matching the masks and removes it
			File.WriteAllText(Path.Combine(outDir, "r1.out"), "x");
			File.WriteAllText(Path.Combine(outDir, "r2.txt"), "y");
			var sent = new System.Collections.Generic.List<MsgInfo>();
			MsgWork keep = mailer.Mailer.msgWork;
			mailer.Mailer.msgWork = env.Msg;
			mailer.DoAftTask task = new mailer.DoAftTask();
			task.aftInf = new AftInf(t);
			task.delegSendAftMsg = delegate(MsgInfo mi, string uid, ref string err) { sent.Add(mi); return 1; };
			task.PerformTask();
			// a folder that is gone fails the pass, and leaves sending free
			task.aftInf.FindPath = env.Path("gone");
			Assert.Throws<DirectoryNotFoundException>(() => task.PerformTask());
			Assert.False(env.Msg.MsgIsSending);
			mailer.Mailer.msgWork = keep;
			Assert.Single(sent);
			Assert.Equal("r1.out", sent[0].bprtArr.GetItem(0).attachName);
			Assert.Equal(new string[] { "r2.txt" }, Array.ConvertAll(Directory.GetFiles(outDir), Path.GetFileName));
			// Import: a matching incoming message is saved as text, and its attachment named in the import list, after one it skips
			MsgInfo m = Mail(env, "ship@sea.net", "test@example.com", "b.out", "a.rep");
			env.Msg.CheckAFTtaskForImport(ref m, m.ID, m.fNameFull);
			string[] saved = Directory.GetFiles(txtDir);
			Assert.Single(saved);
			Assert.Contains("Pos 10N", File.ReadAllText(saved[0]));
			Assert.Equal(new string[] { "a.rep" }, Array.ConvertAll(Directory.GetFiles(attDir), Path.GetFileName));
			Assert.Equal(File.ReadAllBytes(env.Path("a.rep")), File.ReadAllBytes(Path.Combine(attDir, "a.rep")));
			w.lvArr[3].Items[0].Selected = true;
			OnDialog<AftTask>(env, d => { F<TextBox>(d, "tbName").Text = "t2"; Ok(d, "btnOK_MouseDown"); });
			w.btnEdit.PerformClick();
			Assert.False(Exists("AftTasks\\t1"));
			Assert.Equal("hq@example.com", env.Msg.AftTasksArr.GetItem(0).rcpArr.GetItem(0).Email);
			w.lvArr[3].Items[0].Selected = true;
			w.DeleteSelected();
			Assert.Equal(0, env.Msg.AftTasksArr.GetCount());
			Assert.Equal(3, reloadAft);
			Assert.Equal(0, env.Boxes);
			w.Close();
		}
	}

	// The transfer server stand-in with user bob, and the default profile "srv" pointing at it
	internal static trserver.TrServer Server(TestEnv env, string rules = "")
	{
		File.WriteAllText(Path.Combine(env.Dir, "users"), "bob pb bob@example.com " + rules + "\n");
		trserver.TrServer srv = new trserver.TrServer(Path.Combine(env.Dir, "users"), Path.Combine(env.Dir, "srv"));
		srv.Start(0);
		env.Set("transport\\profiles", "DefaultProfile", "srv");
		env.Set("transport\\profiles\\srv", "UserName", "bob", "UserPassw", "pb", "DeviceType", 1, "TransfTimeout", 10, "TransfBlockSize", 1000,
			"AutoConnTimeout", 0, "DoAutoConnect", 0, "TransfSndBlockDelay", 0, "TransfUseCRCcheck", 0,
			"ServerIP", "127.0.0.1", "ServerName", "", "RasProfileName", "", "TcpPort", srv.Port, "UseRas", 0);
		env.Load();
		return srv;
	}

	const string Replies = "Registered address [bob@example.com] is enabled|Address [ann@example.com] NOT registered|"
		+ "Success registered address [ann@example.com]|Success removed address [ann@example.com]";

	[Fact]
	public void AccountEmailsRunsAddressSessions()
	{
		using (TestEnv env = new TestEnv())
		{
			trserver.TrServer srv = Server(env);
			// as the mailer's Account Emails button
			AssignAddr w = new AssignAddr();
			w.msgWork = env.Msg;
			w.gDefaultProfile = "srv";
			w.WorkMode = 0;
			w.Show();
			F<TextBox>(w, "tbEmail").Text = "ann@example.com";
			ToolBar tb = F<ToolBar>(w, "toolBar1");
			for (int i = 0; i < 4; i++)
				w.GetType().GetMethod("toolBar1_ButtonClick", All).Invoke(w, new object[] { tb, new ToolBarButtonClickEventArgs(tb.Buttons[i]) });
			Assert.Equal(Replies, F<TextBox>(w, "tbConnResult").Text.Trim().Replace("\r\n", "|"));
			Assert.Equal(0, env.Boxes);
			w.Close();
			srv.Stop();
		}
	}

	[Fact]
	public void UserAddressTabRunsAddressSessions()
	{
		using (TestEnv env = new TestEnv())
		{
			trserver.TrServer srv = Server(env);
			ConfWnd w = Open(env, 2);
			string res = null;
			OnDialog<User>(env, d => { F<TextBox>(d, "tbEmail").Text = "ann@example.com";
				foreach (string b in new string[] { "btnListAllAddr_Click", "btnCheckAddr_Click", "btnRegAddr_Click", "btnRemAddr_Click" })
					d.GetType().GetMethod(b, All).Invoke(d, new object[] { null, EventArgs.Empty });
				res = F<TextBox>(d, "tbConnResult").Text; d.Close(); });
			w.btnAdd.PerformClick();
			Assert.Equal(Replies, res.Trim().Replace("\r\n", "|"));
			Assert.Equal(0, env.Boxes);
			w.Close();
			srv.Stop();
		}
	}

	// The main window's Configuration button: a new profile joins its profile menu, the user dialog gets its folders
	[Fact]
	public void MailerConfigurationWindow()
	{
		using (TestEnv env = new TestEnv())
		{
			env.Set("", "UnreadFldMsg", "", "CompressLevel", 4, "Lang", 0);
			mailer.Mailer.appRootKey = TestEnv.RootKey;
			Assert.Equal(1, mailer.Program.InitSettings());
			mailer.Mailer m = new mailer.Mailer();
			m.Show();
			m.GetType().GetMethod("toolStripSplitBtnConfig_ButtonClick", All).Invoke(m, new object[] { null, EventArgs.Empty });
			ConfWnd w = null;
			foreach (Form f in Application.OpenForms) if (f is ConfWnd) w = (ConfWnd)f;
			OnDialog<DialProfile>(env, d => { d.tbProfName.Text = "tcp"; d.tbUsrName.Text = "u"; d.tbUsrPassw.Text = "p"; d.tbSrvIP.Text = "127.0.0.1"; Ok(d, "btnOK_MouseDown_1"); });
			w.btnAdd.PerformClick();
			Assert.Equal("Connection profile \"tcp\"", F<ToolStripSplitButton>(m, "toolStripSplitBtnDeliverHUB").DropDownItems[0].Text);
			w.tabConf.SelectedIndex = 2;
			string folders = "";
			OnDialog<User>(env, d => { foreach (TreeNode n in F<TreeView>(d, "FldTreeView").Nodes[0].Nodes) folders += ((prconf.FldNodeSet)n.Tag).FldName + " "; d.Close(); });
			w.btnAdd.PerformClick();
			Assert.Equal("Inbox Outbox Drafts Deleted Sent ", folders);
			Assert.Equal(0, env.Boxes);
			w.Close();
			m.Close();
		}
	}

	[Fact]
	public void MsgFilterSavesCheckedFolders()
	{
		using (TestEnv env = new TestEnv())
		{
			MsgFilter d = new MsgFilter();
			d.msgWork = env.Msg;
			d.nodes = Tree(env).Nodes;
			OnDialog<MsgFilter>(env, f => { f.tbName.Text = "flt"; F<CheckBox>(f, "chkbFltBySender").Checked = true; f.tbSenders.Text = "boss@*";
				F<CheckBox>(f, "chkbUsrCopyInMailToFld").Checked = true; F<TreeView>(f, "FldTreeView").Nodes[0].Nodes[1].Checked = true; Ok(f, "btnOK_MouseDown"); });
			Assert.Equal(DialogResult.OK, d.ShowDialog());
			Assert.Equal(1, env.Msg.LoadFilters());
			Filter flt = env.Msg.MsgFltArr.GetItem(0);
			Assert.True(flt.BySender && flt.FltCpyFolder == 2);
			Assert.Equal("boss@*", (string)flt.FltSenders[0]);
			Assert.Equal(env.Path("folders\\box"), ((FldInf)flt.FldInfArr[0]).FldPath);
			MsgInfo m = Mail(env, "boss@example.com", "test@example.com");
			Zaldebex.FldNodeSet inbox = env.Fld(env.Inbox);
			env.Msg.CheckMsgFilter(ref m, m.ID, m.fNameFull, ref inbox);
			Assert.Single(Directory.GetFiles(env.Path("folders\\box"), "*.msg"));
		}
	}
}
