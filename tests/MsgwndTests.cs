// The message windows of msgwnd, opened the way the mailer opens them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using msgwnd;
using Xunit;
using Zaldebex;

public class MsgwndTests
{
	static Control C(Form f, string name) { return f.Controls.Find(name, true)[0]; }

	// A message from sender@example.com to the test user, other@example.com (To) and cc@example.com (CC),
	// stored in dir and read back from its file as a folder list gives it.
	static MsgInfo Stored(TestEnv env, string dir, int type, string attach)
	{
		MsgInfo m = new MsgInfo();
		m.ID = scutil.UID.GetID(8);
		m.MsgHdrType = type;
		m.fromEmail = "sender@example.com";
		m.fromName = "Sender";
		m.Subject = "Topic";
		m.BodyText = "Original text";
		foreach (string a in new string[] { "0test@example.com", "0other@example.com", "1cc@example.com" })
		{
			RcpInf r = new RcpInf();
			r.mode = a[0] - '0';
			r.Email = a.Substring(1);
			m.rcpArr.Add(r);
		}
		if (attach != null)
		{
			BprtInf b = new BprtInf();
			b.fName = env.Path("a.txt");
			File.WriteAllText(b.fName, attach);
			b.attachName = "a.txt";
			b.ConvertFname = "p1";
			b.size = attach.Length;
			m.bprtArr.Add(b);
		}
		string err = "", hdr = "";
		Assert.True(env.Msg.CreateMessageForSend(ref m, ref err), err);
		Directory.CreateDirectory(dir);
		File.Move(m.fNameFull, dir + "\\" + m.fName);
		MsgInfo s = new MsgInfo();
		s.ID = m.ID;
		s.fNameFull = dir + "\\" + m.fName;
		// stored unread, as received
		env.Msg.SetMsgByteHdrParam(ref s, 0, "\r\nread: ", -1);
		Assert.Equal(1, env.Msg.ReadMessage(ref s, ref hdr));
		return s;
	}

	// As Mailer.OpenNewMsg: the window gets a copy of the source; sent messages are collected.
	static MsgNew Compose(TestEnv env, MsgInfo src, int mode, string fld, List<MsgInfo> sent)
	{
		MsgInfo inf = new MsgInfo(src);
		MsgNew w = new MsgNew(ref inf);
		w.ComprLevel = 4;
		w.SlcdMsgFldIndex = mode > 0 ? 0 : -1;
		w.SlcdFldPath = fld;
		w.msgWork = env.Msg;
		w.mode = mode;
		w.delegUpdateAfterNewMsg = delegate(ref MsgInfo seld, ref MsgInfo m, int md, int snd, string p, int i) { Assert.Equal(0, md); Assert.Equal(mode, snd); sent.Add(m); };
		w.delegComprProgressWnd = delegate(int n) { };
		w.delegSetComprWnd = delegate(int n) { };
		w.delegClearComprWnd = delegate() { };
		w.Show();
		return w;
	}

	// Runs act on the dialog of type T that open shows (the fixture's box closer waits meanwhile).
	static void OnDialog<T>(TestEnv env, Action<T> act, Action open) where T : Form
	{
		Timer box = (Timer)typeof(TestEnv).GetField("boxTimer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(env);
		box.Stop();
		Timer t = new Timer();
		t.Interval = 1;
		t.Tick += delegate
		{
			foreach (Form f in Application.OpenForms)
				if (f is T) { t.Stop(); act((T)f); return; }
		};
		t.Start();
		open();
		t.Dispose();
		box.Start();
	}

	static void Send(Form w) { w.Menu.MenuItems[0].MenuItems[0].PerformClick(); }

	[Fact]
	public void NewMessageGoesToOutboxAndTransport()
	{
		using (TestEnv env = new TestEnv())
		{
			var sent = new List<MsgInfo>();
			MsgNew w = Compose(env, new MsgInfo(), 0, env.Inbox, sent);
			C(w, "rtbTo").Text = "Bob <bob@example.com>; ann@example.com";
			C(w, "rtbCC").Text = "carl@example.com";
			C(w, "tbSubject").Text = "Hello";
			C(w, "rtbMsgBody").Text = "Body\nline 2";
			Send(w);
			Assert.Single(sent);
			Assert.True(File.Exists(env.Msg.iniSet.TransOutDir + "\\" + sent[0].ID + ".paq"));
			MsgInfo r = new MsgInfo();
			r.fNameFull = env.Outbox + "\\" + sent[0].ID + ".msg";
			string hdr = "", body = "", html = "";
			Assert.Equal(1, env.Msg.ReadMessage(ref r, ref hdr));
			env.Msg.ReadMessageBody(ref r, ref body, ref html);
			Assert.Equal("Test User <test@example.com> Hello Body\r\nline 2", r.fromName + " <" + r.fromEmail + "> " + r.Subject + " " + body);
			Assert.Equal("bob@example.com Bob 0|ann@example.com ann@example.com 0|carl@example.com carl@example.com 1|", Rcps(r));
			Assert.True(w.IsDisposed);
		}
	}

	static string Rcps(MsgInfo m)
	{
		string s = "";
		for (int i = 0; i < m.rcpArr.GetCount(); i++)
			s += m.rcpArr.GetItem(i).Email + " " + m.rcpArr.GetItem(i).Name + " " + m.rcpArr.GetItem(i).mode + "|";
		return s;
	}

	[Fact]
	public void BadAddressStopsSending()
	{
		using (TestEnv env = new TestEnv())
		{
			var sent = new List<MsgInfo>();
			MsgNew w = Compose(env, new MsgInfo(), 0, env.Inbox, sent);
			C(w, "rtbTo").Text = "bob@example.com; nobody";
			Send(w);
			Assert.Empty(sent);
			Assert.Equal(1, env.Boxes);
			Assert.Empty(Directory.GetFiles(env.Msg.iniSet.TransOutDir));
			Assert.False(w.IsDisposed);
			w.Close();
		}
	}

	// The main window's Drafts, shown once: a draft saved from New joins its list at once; opened from
	// there and sent, it leaves the list and the Outbox lists it
	[Fact]
	public void DraftOpenedFromDraftsLeavesThemWhenSent()
	{
		using (TestEnv env = new TestEnv())
		{
			mailer.Mailer m = MailerTests.Start(env);
			Zaldebex.FldNodeSet drafts = mailer.Mailer.gfldSetDrafts;
			mailer.Mailer.fldWork.FldTreeView.SelectedNode = mailer.Mailer.fldWork.FindFolder(mailer.Mailer.fldWork.FldTreeView.Nodes, drafts.FldMboxPath);
			Func<string, object> field = n => typeof(mailer.Mailer).GetField(n, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(m);
			((ToolStripButton)field("toolStripBtnNewMessage")).PerformClick();
			MsgNew w = (MsgNew)Application.OpenForms[Application.OpenForms.Count - 1];
			MailerTests.Pump(200);
			C(w, "rtbTo").Text = "bob@example.com";
			C(w, "tbSubject").Text = "Draft";
			w.Menu.MenuItems[0].MenuItems[2].PerformClick();
			w.Close();
			Assert.Single(Directory.GetFiles(drafts.FldMboxPath, "*.msg"));
			Assert.Single(drafts.msgLV.Items);
			MsgInfo d = (MsgInfo)drafts.msgLV.Items[0].Tag;
			drafts.msgLV.Items[0].Selected = true;
			((MenuItem)field("ctxMenItOpenMsg")).PerformClick();
			w = (MsgNew)Application.OpenForms[Application.OpenForms.Count - 1];
			MailerTests.Pump(200);
			Assert.Equal("Draft", C(w, "tbSubject").Text);
			Send(w);
			Assert.Empty(Directory.GetFiles(drafts.FldMboxPath, "*.msg"));
			Assert.Empty(drafts.msgLV.Items);
			Assert.Equal(0, drafts.msgArrLoaded.GetCount());
			Assert.Equal(d.ID, ((MsgInfo)mailer.Mailer.gfldSetOutbox.msgLV.Items[0].Tag).ID);
			Assert.Equal(0, env.Boxes);
			m.Close();
		}
	}

	[Fact]
	public void ReplyReplyAllAndForward()
	{
		using (TestEnv env = new TestEnv())
		{
			env.Msg.iniSet.MsgSignType = 2;
			env.Msg.iniSet.MsgSignatureText = "-- sig";
			MsgInfo src = Stored(env, env.Inbox, 1, "attached data");
			var sent = new List<MsgInfo>();
			MsgNew rp = Compose(env, src, 1, env.Inbox, sent);
			Assert.Equal("Sender <sender@example.com>; |", C(rp, "rtbTo").Text + "|" + C(rp, "rtbCC").Text);
			Assert.Equal("Re: Topic", C(rp, "tbSubject").Text);
			Assert.Contains("> Original text", C(rp, "rtbMsgBody").Text);
			Assert.DoesNotContain("-- sig", C(rp, "rtbMsgBody").Text);
			Send(rp);
			MsgNew ra = Compose(env, src, 2, env.Inbox, sent);
			Assert.Equal("Sender <sender@example.com>; other@example.com; |cc@example.com; ", C(ra, "rtbTo").Text + "|" + C(ra, "rtbCC").Text);
			ra.Close();
			MsgNew fw = Compose(env, src, 3, env.Inbox, sent);
			Assert.Equal("Fw: Topic", C(fw, "tbSubject").Text);
			Assert.StartsWith("\r\n\r\n-- sig", C(fw, "rtbMsgBody").Text.Replace("\n", "\r\n").Replace("\r\r", "\r"));
			C(fw, "rtbTo").Text = "dan@example.com";
			Send(fw);
			Assert.Equal(2, sent.Count);
			// the forwarded message carries the attachment's content
			string dir = env.Path("saved");
			Directory.CreateDirectory(dir);
			MsgInfo f = sent[1];
			Assert.Equal(1, env.Msg.SaveAttaches(ref f, dir, false, true));
			Assert.Equal("attached data", File.ReadAllText(dir + "\\a.txt"));
		}
	}

	[Fact]
	public void OpenMailAndViewReport()
	{
		using (TestEnv env = new TestEnv())
		{
			MsgInfo mail = Stored(env, env.Inbox, 1, null);
			var sent = new List<MsgInfo>();
			MsgNew w = Compose(env, mail, (int)MsgNew.MsgNewMode.MSGN_OPEN_VIEW, env.Inbox, sent);
			Assert.Equal("test@example.com; other@example.com; |cc@example.com; |Topic|Original text",
				C(w, "rtbTo").Text + "|" + C(w, "rtbCC").Text + "|" + C(w, "tbSubject").Text + "|" + C(w, "rtbMsgBody").Text);
			w.Close();
			MsgInfo rep = Stored(env, env.Inbox, 11, null);
			rep.OrigMsgIDifReport = "ORIG1";
			string tag = null;
			MsgView v = new MsgView(ref rep);
			v.msgWork = env.Msg;
			v.delegViewOriginalMsg = delegate(ref MsgInfo m, string buf) { tag = buf; };
			v.Show();
			v.DisplayMsgContent(false);
			Assert.Equal("Topic|Original text|Sender <sender@example.com>", C(v, "tbSubject").Text + "|" + C(v, "rtbMsgBody").Text + "|" + ((ComboBox)C(v, "cboxFrom")).Text);
			ToolStripItem orig = ((ToolStrip)C(v, "toolStrip1")).Items[7];
			Assert.True(orig.Visible);
			orig.PerformClick();
			Assert.Equal("0\nORIG1\n" + rep.ID, tag);
			// both were marked read in their files
			string hdr = "";
			foreach (MsgInfo m in new MsgInfo[] { mail, rep })
			{
				MsgInfo r = new MsgInfo();
				r.fNameFull = m.fNameFull;
				env.Msg.ReadMessage(ref r, ref hdr);
				Assert.True(r.Read);
			}
			v.Close();
		}
	}

	[Fact]
	public void PickRecipientsFromAddressBook()
	{
		using (TestEnv env = new TestEnv())
		{
			MsgInfo src = Stored(env, env.Inbox, 1, null);
			// the sender is added to the address book through a view that is never shown
			MsgView hidden = new MsgView(ref src);
			hidden.msgWork = env.Msg;
			hidden.SaveFromMsgAddrToAddrBook(src, 0);
			hidden.SaveFromMsgAddrToAddrBook(src, 0);
			var sent = new List<MsgInfo>();
			MsgNew w = Compose(env, new MsgInfo(), 0, env.Inbox, sent);
			int picked = 0;
			OnDialog<FindAddress>(env, delegate(FindAddress fa)
			{
				picked = fa.lstAddresses.Items.Count;
				fa.lstAddresses.Items[0].Selected = true;
				fa.btnTo_Click(null, null);
				fa.Close();
			}, ((Button)C(w, "btnTo")).PerformClick);
			Assert.Equal(1, picked);
			Assert.Equal("Sender <sender@example.com>; ", C(w, "rtbTo").Text);
			w.Close();
		}
	}

	[Fact]
	public void SaveAttachmentsFromView()
	{
		using (TestEnv env = new TestEnv())
		{
			MsgInfo m = Stored(env, env.Inbox, 3, "file body");
			MsgView v = new MsgView(ref m);
			v.msgWork = env.Msg;
			v.Show();
			v.DisplayMsgContent(false);
			ListView lv = (ListView)C(v, "lvAttach");
			Assert.Equal("a.txt (9)", lv.Items[0].Text);
			string dir = env.Path("out");
			Directory.CreateDirectory(dir);
			OnDialog<SaveAttachDlg>(env, delegate(SaveAttachDlg f)
			{
				C(f, "tbPath").Text = dir;
				((Button)C(f, "btnSave")).PerformClick();
			}, lv.ContextMenu.MenuItems[1].PerformClick);
			Assert.Equal("file body", File.ReadAllText(dir + "\\a.txt"));
			v.Close();
		}
	}
}
