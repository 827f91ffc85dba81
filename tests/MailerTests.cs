// The main window, created as Main creates it.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using mailer;
using Xunit;
using Zaldebex;

public class MailerTests
{
	internal static void Pump(int ms)
	{
		for (int i = 0; i < ms / 20; i++) { Application.DoEvents(); Thread.Sleep(20); }
	}

	internal static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int p = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return p;
	}

	// The main window as Main starts it; a window left open by a failed test would run its timers on the shared settings
	internal static Mailer Start(TestEnv env)
	{
		foreach (Form f in new System.Collections.Generic.List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms))) if (f is Mailer) f.Close();
		env.Set("", "UnreadFldMsg", "", "CompressLevel", 4, "Lang", 0);
		Mailer.appRootKey = TestEnv.RootKey;
		Assert.Equal(1, mailer.Program.InitSettings());
		Mailer m = new Mailer();
		m.Show();
		Pump(800);
		return m;
	}

	// An unread mail in the folder, written by the message store itself
	static void Store(TestEnv env, string body, string folder)
	{
		MsgInfo m = new MsgInfo();
		m.ID = scutil.UID.GetID(8);
		m.MsgHdrType = 1;
		m.fromEmail = "sender@example.com";
		m.Subject = "Topic";
		m.BodyText = body;
		RcpInf r = new RcpInf();
		r.Email = "test@example.com";
		m.rcpArr.Add(r);
		string err = "";
		Assert.True(env.Msg.CreateMessageForSend(ref m, ref err), err);
		string dst = folder + "\\" + m.fName;
		File.Move(m.fNameFull, dst);
		m.fNameFull = dst;
		env.Msg.SetMsgByteHdrParam(ref m, 0, "\r\nread: ", -1);
	}

	[Fact]
	public void StartListsPreviewsServesRequestAndCloses()
	{
		int port = FreePort();
		using (TestEnv env = new TestEnv())
		{
			env.Set("", "UnreadFldMsg", "", "CompressLevel", 4, "Lang", 0, "ListenRadm", 1);
			env.Set("transport", "RadmTcpPort", port);
			// an enabled AFT task (its thread idles with RunMin 0)
			env.Set("AftTasks\\t1", "Info", "", "FindPath", env.Dir, "Subject", "", "StartSess", 0, "RunMin", 0, "Enabled", 1,
				"AttachNameToSubj", 0, "Originator", "", "DirSaveAttaches", "", "DirSaveAsTxt", "",
				"SaveAllAttaches", 0, "SaveAsTxtToDir", 0, "SaveAttachesToDir", 0, "FltSubject", 0, "FltSenders", 0, "FltRcps", 0);
			foreach (string k in new string[] { "AttachNames", "Recipients", "InAttachNames", "FltSubjects", "FltSenders" })
				env.Set("AftTasks\\t1\\" + k);
			Store(env, "Hello from the inbox", env.Inbox);

			Mailer.appRootKey = TestEnv.RootKey;
			Assert.Equal(1, mailer.Program.InitSettings());
			Mailer m = new Mailer();
			m.Show();
			Pump(1500);

			// the tree, and the Inbox selected after the start with its message listed
			string names = "";
			foreach (TreeNode n in Mailer.fldWork.FldTreeView.Nodes[0].Nodes) names += ((FldNodeSet)n.Tag).FldName + " ";
			Assert.Equal("Inbox Outbox Drafts Deleted Sent ", names);
			Assert.Same(Mailer.gfldSetInbox, Mailer.fldWork.FldTreeView.SelectedNode.Tag);
			ListView lv = Mailer.gfldSetInbox.msgLV;
			Assert.Single(lv.Items);
			Assert.Equal("sender@example.com", lv.Items[0].SubItems[3].Text);
			Assert.True(lv.Items[0].Font.Bold);

			// preview marks it read
			lv.Items[0].Selected = true;
			m.LoadDisplaySeldMsg();
			Control body = (Control)typeof(Mailer).GetField("axWebBrowser", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(m);
			Assert.Contains("Hello from the inbox", body.Text);
			Assert.False(lv.Items[0].Font.Bold);

			// a remote session request through the listener
			RadmSockFn c = new RadmSockFn();
			c.SrvPort = port;
			string line = "";
			Mailer.DoRemSessRequest = false;
			Assert.Equal(1, c.SendBuf("010\x05" + "prof"));
			Assert.Equal(1, c.ReceiveCmd(ref line));
			Assert.Equal("ENDSESS", line);
			Assert.True(Mailer.DoRemSessRequest);

			// closing ends the listener, its open connection and the AFT task
			m.Close();
			Pump(300);
			Assert.True(c.ReceiveCmd(ref line) < 0);
			Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", port));
			Assert.True(m.doAft[0].Stop && !m.doAft[0].IsRunning);
			Assert.Equal(0, env.Boxes);
		}
	}

	// Outbox mail whose transport file is gone goes to Deleted at the start, every one of them
	[Fact]
	public void OutboxMailWithoutTransportFileGoesToDeleted()
	{
		using (TestEnv env = new TestEnv())
		{
			Store(env, "first", env.Outbox);
			Store(env, "second", env.Outbox);
			Mailer m = Start(env);
			Assert.Equal(0, Mailer.gfldSetOutbox.msgArrLoaded.GetCount());
			Assert.Equal(2, Directory.GetFiles(Mailer.gfldSetDeleted.FldMboxPath, "*.msg").Length);
			m.Close();
		}
	}

	// Folders on disk join the tree under their parents; under Sent they are sent-type (Mode 7)
	[Fact]
	public void UserFoldersComeFromDisk()
	{
		using (TestEnv env = new TestEnv())
		{
			env.Set("", "UnreadFldMsg", "", "CompressLevel", 4, "Lang", 0);
			Directory.CreateDirectory(env.Path("folders\\sent\\Old"));
			Directory.CreateDirectory(env.Path("folders\\Projects\\2026"));
			Mailer.appRootKey = TestEnv.RootKey;
			Assert.Equal(1, mailer.Program.InitSettings());
			Mailer m = new Mailer();
			TreeNodeCollection nodes = Mailer.fldWork.FldTreeView.Nodes;
			Assert.Equal(6, nodes[0].Nodes.Count);
			TreeNode old = Mailer.fldWork.FindFolder(nodes, "Folders\\Sent\\Old");
			Assert.Same(old, Mailer.fldWork.FindFolder(nodes, env.Path("folders\\sent\\Old")));
			Assert.Same(Mailer.gfldSetSent, old.Parent.Tag);
			Assert.Equal(7, ((FldNodeSet)old.Tag).Mode);
			TreeNode y = Mailer.fldWork.FindFolder(nodes, "Folders\\Projects\\2026");
			Assert.Equal("Projects", y.Parent.Text);
			Assert.Equal(6, ((FldNodeSet)y.Tag).Mode);
			m.Close();
			Assert.Equal(0, env.Boxes);
		}
	}
}
