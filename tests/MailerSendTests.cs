// The main window's compose, deliver, print and AFT commands; sessions run against the transfer server stand-in.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using mailer;
using msgwnd;
using Xunit;
using Zaldebex;

public class MailerSendTests : IDisposable
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	static T F<T>(object o, string name) { return (T)o.GetType().GetField(name, All).GetValue(o); }
	static Control C(Form f, string name) { return f.Controls.Find(name, true)[0]; }


	// Profile name of user at the server port, made the default one
	static void Profile(TestEnv env, string name, string user, string pass, int port)
	{
		env.Set("transport\\profiles", "DefaultProfile", name);
		env.Set("transport\\profiles\\" + name, "UserName", user, "UserPassw", pass, "DeviceType", 1, "TransfTimeout", 10, "TransfBlockSize", 1000,
			"AutoConnTimeout", 0, "DoAutoConnect", 0, "TransfSndBlockDelay", 0, "TransfUseCRCcheck", 0,
			"ServerIP", "127.0.0.1", "ServerName", "", "RasProfileName", "", "TcpPort", port, "UseRas", 0);
	}

	string dir = Path.Combine(Path.GetTempPath(), "srvsend" + Guid.NewGuid().ToString("N").Substring(0, 8));
	trserver.TrServer srv;

	// The transfer server stand-in with users alice and bob; its port
	int Server()
	{
		Directory.CreateDirectory(dir);
		File.WriteAllText(dir + "/users", "alice pa alice@example.com\nbob pb bob@example.com\n");
		srv = new trserver.TrServer(dir + "/users", dir + "/data");
		srv.Start(0);
		return srv.Port;
	}

	public void Dispose()
	{
		if (srv != null) srv.Stop();
		try { Directory.Delete(dir, true); } catch { }
	}


	static IEnumerable<Form> Forms() { foreach (Form f in Application.OpenForms) yield return f; }

	// The last window of type W opened
	static W Last<W>() where W : Form
	{
		W w = null;
		foreach (Form f in Forms()) if (f.GetType() == typeof(W)) w = (W)f;
		return w;
	}

	// A mail from sender@example.com to the user and other@example.com, CC cc@example.com, stored in the Inbox
	static void Stored(TestEnv env, int type = 1, string body = "Original text")
	{
		MsgInfo m = new MsgInfo();
		m.ID = scutil.UID.GetID(8);
		m.MsgHdrType = type;
		m.fromEmail = "sender@example.com";
		m.Subject = "Topic";
		m.BodyText = body;
		foreach (string a in new string[] { "0test@example.com", "0other@example.com", "1cc@example.com" })
		{
			RcpInf r = new RcpInf();
			r.mode = a[0] - '0';
			r.Email = a.Substring(1);
			m.rcpArr.Add(r);
		}
		string err = "";
		Assert.True(env.Msg.CreateMessageForSend(ref m, ref err), err);
		File.Move(m.fNameFull, env.Inbox + "\\" + m.fName);
	}

	[Fact]
	public void ComposeCommandsFromTheList()
	{
		using (TestEnv env = new TestEnv())
		{
			Stored(env);
			Stored(env, 3);
			Mailer m = MailerTests.Start(env);
			ListView lv = Mailer.gfldSetInbox.msgLV;
			lv.Items[0].Selected = true;

			F<ToolStripButton>(m, "toolStripBtnReplyAll").PerformClick();
			MsgNew w = Last<MsgNew>();
			MailerTests.Pump(200);
			Assert.Equal("Re: Topic|sender@example.com; other@example.com; |cc@example.com; ", C(w, "tbSubject").Text + "|" + C(w, "rtbTo").Text + "|" + C(w, "rtbCC").Text);
			w.Close();
			F<ToolStripButton>(m, "toolStripBtnForward").PerformClick();
			w = Last<MsgNew>();
			MailerTests.Pump(200);
			Assert.Equal("Fw: Topic|", C(w, "tbSubject").Text + "|" + C(w, "rtbTo").Text);
			w.Close();

			// a reply sent: listed in Outbox, the source marked replied
			F<ToolStripButton>(m, "toolStripBtnReply").PerformClick();
			w = Last<MsgNew>();
			MailerTests.Pump(200);
			Assert.Equal("sender@example.com; ", C(w, "rtbTo").Text);
			w.Menu.MenuItems[0].MenuItems[0].PerformClick();
			Assert.True(w.IsDisposed);
			Assert.Single(Mailer.gfldSetOutbox.msgLV.Items);
			Assert.True(((MsgInfo)lv.Items[0].Tag).Replied);

			// open: a mail in the compose window in view mode, another type in the viewer
			lv.Items[1].Selected = true;
			F<MenuItem>(m, "ctxMenItOpenMsg").PerformClick();
			MsgView v = Last<MsgView>();
			w = Last<MsgNew>();
			MailerTests.Pump(200);
			Assert.Equal(5, w.mode);
			Assert.Equal("Topic|Original text", C(w, "tbSubject").Text + "|" + C(w, "rtbMsgBody").Text);
			Assert.Equal("Original text", C(v, "rtbMsgBody").Text);
			Assert.Equal(0, env.Boxes);
			m.Close();
		}
	}

	// Two mails from alice, one with "Read" and "Importance": bob gets both unread, the first with its
	// importance; alice's next session brings back the server's report for that one alone
	[Fact]
	public void DeliveredMailMovesToSentAndReachesTheOtherUser()
	{
		int port = Server();
		using (TestEnv b = new TestEnv())
		using (TestEnv a = new TestEnv())
		{
			Profile(a, "srv", "alice", "pa", port);
			// a sender name beyond ASCII: the report rewrites that header in the sent mail
			a.Set("", "SenderName", "Алиса");
			Mailer m = MailerTests.Start(a);
			foreach (string subj in new string[] { "Hello bob", "No report" })
			{
				F<ToolStripButton>(m, "toolStripBtnNewMessage").PerformClick();
				MsgNew w = Last<MsgNew>();
				MailerTests.Pump(200);
				C(w, "rtbTo").Text = "bob@example.com";
				C(w, "tbSubject").Text = subj;
				foreach (string btn in subj == "Hello bob" ? new string[] { "toolStripBtnRequestRead", "toolStripBtnHighImportance" } : new string[0])
					((ToolStripButton)typeof(MsgView).GetField(btn, All).GetValue(w)).PerformClick();
				w.Menu.MenuItems[0].MenuItems[0].PerformClick();
			}
			Assert.Equal(2, Mailer.gfldSetOutbox.msgLV.Items.Count);

			F<ToolStripSplitButton>(m, "toolStripSplitBtnDeliverHUB").PerformButtonClick();
			Assert.Empty(Mailer.gfldSetOutbox.msgLV.Items);
			Assert.Equal(2, Directory.GetFiles(a.Path("folders\\sent"), "*.msg").Length);
			RichTextBox st = F<RichTextBox>(m, "rtextBoxStatus");
			st.Select(st.Text.IndexOf("Session succesfully completed"), 7);
			Assert.Equal(Color.Green, st.SelectionColor);
			Assert.Equal("2", F<TextBox>(m, "tbMsgConfirmed").Text);
			F<Button>(m, "btnViewConnLog").PerformClick();
			Assert.Contains("] - Session succesfully completed", F<TextBox>(Last<ConnLog>(), "tbLogText").Text);
			F<Button>(m, "btnTransfStatClose").PerformClick();
			Assert.False(F<Panel>(m, "panelTransfStat").Visible);
			m.Close();

			// bob's work folder and profile under the same settings root
			b.Set("", "WorkDir", b.Dir);
			Profile(b, "srv", "bob", "pb", port);
			Profile(b, "none", "bob", "pb", 1);
			m = MailerTests.Start(b);
			foreach (ToolStripItem it in F<ToolStripSplitButton>(m, "toolStripSplitBtnDeliverHUB").DropDownItems)
				if (it.Text.Contains("srv")) it.PerformClick();
			ListView lv = Mailer.gfldSetInbox.msgLV;
			TreeNode inbox = Mailer.fldWork.FindFolder(Mailer.fldWork.FldTreeView.Nodes, Mailer.gfldSetInbox.FldMboxPath);
			Assert.Equal(2, lv.Items.Count);
			Assert.True(lv.Items[0].Font.Bold && lv.Items[1].Font.Bold);
			Assert.EndsWith("(2)", inbox.Text);
			foreach (ListViewItem it in lv.Items)
				it.Selected = ((MsgInfo)it.Tag).Subject == "Hello bob";
			m.LoadDisplaySeldMsg();
			Assert.False(lv.SelectedItems[0].Font.Bold);
			Assert.EndsWith("(1)", inbox.Text);
			F<MenuItem>(m, "ctxMenItOpenMsg").PerformClick();
			MailerTests.Pump(200);
			Assert.True(C(Last<MsgNew>(), "lblImportHigh").Visible);
			Assert.True(C(Last<MsgNew>(), "lblRequesRead").Visible);
			Assert.Equal(0, b.Boxes);
			Last<MsgNew>().Close();
			m.Close();

			a.Set("", "WorkDir", a.Dir);
			Profile(a, "srv", "alice", "pa", port);
			m = MailerTests.Start(a);
			F<ToolStripSplitButton>(m, "toolStripSplitBtnDeliverHUB").PerformButtonClick();
			lv = Mailer.gfldSetInbox.msgLV;
			Assert.Single(lv.Items);
			Assert.Equal("Delivered: Hello bob", ((MsgInfo)lv.Items[0].Tag).Subject);
			lv.Items[0].Selected = true;
			m.LoadDisplaySeldMsg();
			F<Button>(m, "btnViewOrigMsgForReport").PerformClick();
			Assert.Equal("Hello bob", Last<MsgView>().Text);
			Last<MsgView>().Close();

			Mailer.fldWork.FldTreeView.SelectedNode = Mailer.fldWork.FindFolder(Mailer.fldWork.FldTreeView.Nodes, Mailer.gfldSetSent.FldMboxPath);
			foreach (ListViewItem it in Mailer.gfldSetSent.msgLV.Items)
				it.Selected = ((MsgInfo)it.Tag).Subject == "Hello bob";
			m.LoadDisplaySeldMsg();
			F<Button>(m, "btnViewReportText").PerformClick();
			Assert.Contains("\"Hello bob\" was delivered to bob@example.com at", F<TextBox>(Last<ConnLog>(), "tbLogText").Text);
			Assert.Equal(0, a.Boxes);
			m.Close();
		}
	}

	[Fact]
	public void AutoConnectStartsASessionAndBreakStopsIt()
	{
		int port = Server();
		using (TestEnv a = new TestEnv())
		{
			Profile(a, "srv", "alice", "pa", port);
			a.Set("transport\\profiles\\srv", "DoAutoConnect", 1, "AutoConnTimeout", 1, "TransfSndBlockDelay", 20);
			Mailer m = MailerTests.Start(a);
			byte[] b = new byte[100000];
			new Random(1).NextBytes(b);
			string err = "";
			Assert.Equal(1, m.SendAftMsg(TransportTests.ToBob("Big", Convert.ToBase64String(b)), "", ref err));
			// a minute since the last session: the timer starts one, Break stops it
			ConnectProfile p = Mailer.msgWork.ConnProfArr.GetItem(0);
			p.LastAutoConnect = DateTime.Now.AddMinutes(-2);
			Button brk = F<Button>(m, "btnBreakConn");
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
			t.Interval = 1000;
			t.Tick += delegate { if (brk.Enabled) { t.Stop(); brk.PerformClick(); } };
			t.Start();
			MailerTests.Pump(2500);
			Assert.False(t.Enabled);
			Assert.Contains("Session was interrupted by user", F<RichTextBox>(m, "rtextBoxStatus").Text);
			Assert.Single(Directory.GetFiles(a.Outbox, "*.msg"));
			Assert.Empty(Directory.GetFiles(a.Path("folders\\sent"), "*.msg"));
			Assert.True((DateTime.Now - p.LastAutoConnect).TotalSeconds < 10);
			Assert.Equal(0, a.Boxes);
			m.Close();
		}
	}

	// The print dialog answered with OK
	internal static readonly Action<Form> Ok = f => ((IButtonControl)f.AcceptButton).PerformClick();

	// The PDF printer's files (cups-pdf writes each job to ~/PDF)
	internal static string[] Pdfs()
	{
		string d = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
		return Directory.Exists(d) ? Directory.GetFiles(d, "*.pdf") : new string[0];
	}

	// The text of the count PDFs printed since before, once pdftotext reads them all
	internal static List<string> Printed(string[] before, int count)
	{
		List<string> texts = new List<string>();
		for (int n = 0; n < 120 && texts.Count < count; n++)
		{
			MailerTests.Pump(500);
			texts.Clear();
			foreach (string f in Pdfs())
			{
				if (Array.IndexOf(before, f) >= 0) continue;
				Process p = Process.Start(new ProcessStartInfo("pdftotext", "\"" + f + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
				string t = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				if (p.ExitCode == 0 && t.Trim().Length > 0) texts.Add(t);
			}
		}
		Assert.Equal(count, texts.Count);
		return texts;
	}

	// Two selected mails, the print dialog answered once with OK: a job each, every page of it
	[Fact]
	public void PrintTakesEachSelectedMessageOnItsOwn()
	{
		using (TestEnv env = new TestEnv())
		{
			foreach (string w in new string[] { "alpha", "beta" })
				Stored(env, 1, string.Join("\r\n", Enumerable.Range(1, 150).Select(n => w + " line " + n)));
			Mailer m = MailerTests.Start(env);
			ListView lv = Mailer.gfldSetInbox.msgLV;
			lv.Items[0].Selected = lv.Items[1].Selected = true;
			string[] before = Pdfs();
			MailerFolderTests.Answer(env, Ok);
			F<ToolStripButton>(m, "toolStripBtnPrint").PerformClick();
			List<string> t = Printed(before, 2);
			foreach (string w in new string[] { "alpha", "beta" })
				Assert.Single(t, x => x.Contains("Topic") && x.Contains(w + " line 150") && x.Split(new string[] { " line " }, StringSplitOptions.None).Length == 151);
			Assert.Equal(0, env.Boxes);
			m.Close();
		}
	}

	[Fact]
	public void AftTaskMailsFolderFilesAndAsksForASession()
	{
		int port = Server();
		using (TestEnv a = new TestEnv())
		{
			// the listener on: it enables the timer that serves session requests
			a.Set("", "ListenRadm", 1);
			a.Set("transport", "RadmTcpPort", MailerTests.FreePort());
			Profile(a, "srv", "alice", "pa", port);
			string src = a.Path("aft");
			Directory.CreateDirectory(src);
			File.WriteAllText(src + "\\report.txt", "data");
			File.WriteAllText(src + "\\keep.dat", "other");
			a.Set("AftTasks\\t1", "Info", "", "FindPath", src, "Subject", "daily", "StartSess", 1, "RunMin", 1, "Enabled", 1,
				"AttachNameToSubj", 1, "Originator", "alice@example.com", "DirSaveAttaches", "", "DirSaveAsTxt", "",
				"SaveAllAttaches", 0, "SaveAsTxtToDir", 0, "SaveAttachesToDir", 0, "FltSubject", 0, "FltSenders", 0, "FltRcps", 0);
			foreach (string k in new string[] { "AttachNames\\*.txt", "Recipients\\bob@example.com", "InAttachNames", "FltSubjects", "FltSenders" })
				a.Set("AftTasks\\t1\\" + k, "Name", "", "Mode", 0);
			Mailer m = MailerTests.Start(a);
			// the compressor's progress reaches the window's bar: on the window's thread only
			List<int> threads = new List<int>();
			MsgWork.ComprProgressWnd bar = Mailer.msgWork.delegComprProgressWnd;
			Mailer.msgWork.delegComprProgressWnd = n => { threads.Add(System.Threading.Thread.CurrentThread.ManagedThreadId); bar(n); };
			string sent = a.Path("folders\\sent");
			for (int i = 0; i < 100 && Directory.GetFiles(sent, "*.msg").Length < 1; i++) MailerTests.Pump(200);
			Assert.NotEmpty(threads);
			Assert.All(threads, t => Assert.Equal(System.Threading.Thread.CurrentThread.ManagedThreadId, t));
			Assert.False(File.Exists(src + "\\report.txt"));
			Assert.True(File.Exists(src + "\\keep.dat"));
			MsgInfo r = new MsgInfo();
			r.fNameFull = Directory.GetFiles(sent, "*.msg")[0];
			string hdr = "";
			Assert.Equal(1, a.Msg.ReadMessage(ref r, ref hdr));
			Assert.Equal("report.txt daily|report.txt|bob@example.com", r.Subject + "|" + r.bprtArr.GetItem(0).attachName + "|" + r.rcpArr.GetItem(0).Email);
			Assert.Equal(0, a.Boxes);
			m.Close();
		}
	}
}
