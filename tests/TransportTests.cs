using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Reflection;
using System.Windows.Forms;
using TrSess;
using Zaldebex;
using Xunit;

// Sessions run as the mailer runs them, against the transfer server stand-in on a free loopback port.
public class TransportTests : IDisposable
{
	string dir = Path.Combine(Path.GetTempPath(), "trsrv" + Guid.NewGuid().ToString("N").Substring(0, 8));
	trserver.TrServer srv;
	TcpListener px;

	public TransportTests()
	{
		Directory.CreateDirectory(dir);
		File.WriteAllText(dir + "/users", "alice pa alice@example.com\nbob pb bob@example.com,!old@example.com\n");
		srv = new trserver.TrServer(dir + "/users", dir + "/data");
		srv.Start(0);
	}

	public void Dispose()
	{
		srv.Stop();
		if (px != null) px.Stop();
		try { Directory.Delete(dir, true); } catch { }
	}

	ConnectProfile Prof(string user, string pass, int delay = 0)
	{
		ConnectProfile p = new ConnectProfile(null);
		p.Name = "p";
		p.UserName = user;
		p.UserPassw = pass;
		p.DeviceType = 1;
		p.ServerIP = "127.0.0.1";
		p.TcpPort = srv.Port;
		p.TransfTimeout = 10;
		p.TransfSndBlockDelay = delay;
		return p;
	}

	// A mail from alice to bob
	internal static MsgInfo ToBob(string subject, string body)
	{
		MsgInfo m = new MsgInfo();
		m.ID = scutil.UID.GetID(16);
		m.MsgHdrType = 1;
		m.fromEmail = "alice@example.com";
		m.Subject = subject;
		m.BodyText = body;
		RcpInf r = new RcpInf();
		r.Email = "bob@example.com";
		m.rcpArr.Add(r);
		return m;
	}

	internal static MsgInfo Send(TestEnv env, string subject, string body)
	{
		MsgInfo m = ToBob(subject, body);
		string err = "";
		Assert.True(env.Msg.CreateMessageForSend(ref m, ref err), err);
		Assert.True(env.Msg.CompressMessage(ref m, 6, ref err), err);
		return m;
	}

	static string Big()
	{
		byte[] b = new byte[200000];
		new Random(1).NextBytes(b);
		return Convert.ToBase64String(b);
	}

	// As MailerForm.DoTransfSession: InitSess, DoSession, then the received messages are sorted in.
	// stop(sess, bytesRcvd, bytesSent) may set BreakSess; held gets the bytes resumed (rcvd, sent).
	internal static int Deliver(TestEnv env, ConnectProfile p, List<string> sent, Func<Session, int, int, bool> stop = null, int[] held = null)
	{
		Session s = new Session();
		s.msgWork = env.Msg;
		s.SessionMode = (int)Session.SessionModes.SESS_ALONE;
		Assert.Equal(1, s.InitSession(ref p));
		s.delegMoveMsgSent = delegate(string id) { if (sent != null) sent.Add(id); };
		s.delegAddStatusTextMainWnd = delegate(string t) { };
		s.delegFirstInitTrStatMainWnd = delegate(int a, int b, int c, int d, int e, int f) { if (held != null) { held[0] = c; held[1] = f; } };
		s.delegUpdateTrStatMainWnd = delegate(int a, int b, int c, int d, int e, int f, int g) { if (stop != null && stop(s, b, f)) s.BreakSess = true; };
		s.delegFirstInitUTrStatUncomprMainWnd = delegate(int a, int b, int c) { };
		s.delegUpdateTrStatUncomprMainWnd = delegate(int a, int b, int c) { };
		int ret = s.DoSession();
		MsgsArray arr = new MsgsArray();
		env.Msg.CheckFromTranspMsg(ref arr);
		return ret;
	}

	[Fact]
	public void MessageFromOneUserArrivesInOthersInbox()
	{
		using (TestEnv a = new TestEnv())
		using (TestEnv b = new TestEnv())
		{
			MsgInfo m = Send(a, "Hello bob", "Body line");
			List<string> sent = new List<string>();
			Assert.Equal(1, Deliver(a, Prof("alice", "pa"), sent));
			Assert.Equal(new string[] { m.ID }, sent.ToArray());
			Assert.Equal(1, Deliver(b, Prof("bob", "pb"), null));
			Assert.True(File.Exists(b.Inbox + "\\" + m.ID + ".msg"));
			Assert.Contains("\t10\t1\t1", File.ReadAllText(Directory.GetFiles(a.Msg.iniSet.LogDir, "*.con")[0]));
		}
	}

	[Fact]
	public void WrongPasswordFailsLoginWithStatus2()
	{
		using (TestEnv a = new TestEnv())
		{
			Assert.Equal(-1, Deliver(a, Prof("alice", "bad"), null));
			Assert.Contains("\t2\t1\t0", File.ReadAllText(Directory.GetFiles(a.Msg.iniSet.LogDir, "*.con")[0]));
		}
	}

	[Fact]
	public void BrokenReceiveResumesFromSyncInf()
	{
		using (TestEnv a = new TestEnv())
		using (TestEnv b = new TestEnv())
		{
			MsgInfo m = Send(a, "Big", Big());
			Assert.Equal(1, Deliver(a, Prof("alice", "pa"), null));
			Assert.NotEqual(1, Deliver(b, Prof("bob", "pb", 20), null, (s, rcvd, snt) => rcvd > 20000));
			Assert.True(File.Exists(b.Path("transport\\in\\sync.inf")));
			int[] held = new int[2];
			Assert.Equal(1, Deliver(b, Prof("bob", "pb"), null, null, held));
			Assert.True(held[0] > 20000);
			Assert.True(File.Exists(b.Inbox + "\\" + m.ID + ".msg"));
		}
	}

	[Fact]
	public void BreakStopsSendingAndNextSessionResumes()
	{
		using (TestEnv a = new TestEnv())
		{
			MsgInfo m = Send(a, "Big", Big());
			List<string> sent = new List<string>();
			DateTime t0 = DateTime.Now;
			Assert.NotEqual(1, Deliver(a, Prof("alice", "pa", 20), sent, (s, rcvd, snt) => snt > 20000));
			Assert.True((DateTime.Now - t0).TotalSeconds < 5);
			Assert.Empty(sent);
			int[] held = new int[2];
			Assert.Equal(1, Deliver(a, Prof("alice", "pa"), sent, null, held));
			Assert.True(held[1] > 20000);
			Assert.Equal(new string[] { m.ID }, sent.ToArray());
		}
	}

	static void Pump(Socket from, Socket to)
	{
		new Thread(delegate ()
		{
			byte[] buf = new byte[4096];
			try { for (int n, pos = 0; (n = from.Receive(buf)) > 0; pos += n) { if (pos <= 5000 && 5000 < pos + n) buf[5000 - pos] ^= 0x55; to.Send(buf, n, SocketFlags.None); } } catch { }
			try { to.Shutdown(SocketShutdown.Send); } catch { }
		}) { IsBackground = true }.Start();
	}

	[Fact]
	public void BlocksCorruptedOnTheLineAreRepaired()
	{
		// A line between client and server that damages the byte at offset 5000 each way, inside a data block.
		px = new TcpListener(IPAddress.Loopback, 0);
		px.Start();
		new Thread(delegate ()
		{
			try { while (true) { Socket c = px.AcceptSocket(), s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp); s.Connect(IPAddress.Loopback, srv.Port); Pump(c, s); Pump(s, c); } } catch { }
		}) { IsBackground = true }.Start();
		using (TestEnv a = new TestEnv())
		using (TestEnv b = new TestEnv())
		{
			MsgInfo m = Send(a, "Big", Big());
			ConnectProfile pa = Prof("alice", "pa"), pb = Prof("bob", "pb");
			foreach (ConnectProfile p in new ConnectProfile[] { pa, pb })
			{
				p.TcpPort = ((IPEndPoint)px.LocalEndpoint).Port;
				p.TransfUseCRCcheck = 1;
				p.TransfMaxRepair = 1;
			}
			List<string> sent = new List<string>();
			Assert.Equal(1, Deliver(a, pa, sent));
			Assert.Equal(new string[] { m.ID }, sent.ToArray());
			Assert.Equal(1, Deliver(b, pb, null));
			Assert.True(File.Exists(b.Inbox + "\\" + m.ID + ".msg"));
		}
	}

	static T Field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	static void Click(RemotePreview rp, int button, int row)
	{
		ListView lv = Field<ListView>(rp, "listViewMsg");
		lv.SelectedIndices.Clear();
		lv.Items[row].Selected = true;
		typeof(RemotePreview).GetMethod("toolBar1_ButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rp,
			new object[] { null, new ToolBarButtonClickEventArgs(Field<ToolBar>(rp, "toolBar1").Buttons[button]) });
	}

	[Fact]
	public void RemotePreviewListsAndAppliesMarks()
	{
		using (TestEnv a = new TestEnv())
		using (TestEnv b = new TestEnv())
		{
			Send(a, "First", "one");
			MsgInfo m2 = Send(a, "Second", "two");
			Assert.Equal(1, Deliver(a, Prof("alice", "pa"), null));
			b.Msg.ConnProfArr.Add(Prof("bob", "pb"));
			RemotePreview rp = new RemotePreview();
			rp.msgWork = b.Msg;
			rp.dialProfilesArr = b.Msg.ConnProfArr;
			rp.defaultProfile = "p";
			rp.Show();
			rp.StartSessMenItem("p", 2);
			ListView lv = Field<ListView>(rp, "listViewMsg");
			Assert.Equal(2, lv.Items.Count);
			Assert.Contains(lv.Items[0].SubItems[3].Text, new string[] { "First", "Second" });
			int del = lv.Items[0].SubItems[3].Text == "First" ? 0 : 1;
			Click(rp, 3, del);
			Click(rp, 4, 1 - del);
			rp.StartSessMenItem("p", 3);
			Assert.Equal(1, lv.Items.Count);
			Assert.Equal(2, ((MsgItemInf)lv.Items[0].Tag).mode);
			rp.StartSessMenItem("p", 2);
			Assert.Equal(m2.ID + ".paq", lv.Items[0].SubItems[7].Text);
			Assert.Equal(2, ((MsgItemInf)lv.Items[0].Tag).mode);
			rp.Close();
			Assert.Equal(1, Deliver(b, Prof("bob", "pb"), null));
			Assert.Empty(Directory.GetFiles(b.Inbox, "*.msg"));
		}
	}

	string Sys(TestEnv env, int mode, string addr)
	{
		Session s = new Session();
		s.msgWork = env.Msg;
		s.SessionMode = mode;
		s.ServerReplyCmdBuf = addr;
		ConnectProfile p = Prof("bob", "pb");
		Assert.Equal(1, s.InitSession(ref p));
		s.delegUpdateConnectionStatus = delegate(string t) { };
		Assert.Equal(1, s.DoSpecialSysSession());
		return s.ServerReplyCmdBuf;
	}

	[Fact]
	public void AddressModesCheckRegisterRemoveList()
	{
		using (TestEnv env = new TestEnv())
		{
			Assert.Equal("1bob@example.com;0old@example.com", Sys(env, 11, ""));
			Assert.Equal("1alice@example.com", Sys(env, 8, "alice@example.com"));
			Assert.Equal("0alice@example.com", Sys(env, 9, "alice@example.com"));
			Assert.Equal("1b2@example.com", Sys(env, 9, "b2@example.com"));
			Assert.Equal("ERR", Sys(env, 9, "nobody"));
			Assert.Equal("1bob@example.com", Sys(env, 10, "bob@example.com"));
			Assert.Equal("0old@example.com;1b2@example.com", Sys(env, 11, ""));
		}
	}
}
