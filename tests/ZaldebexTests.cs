using System;
using System.IO;
using Zaldebex;
using Xunit;

public class ZaldebexTests
{
	[Fact]
	public void FirstRunInitAndRegistryLoads()
	{
		using (TestEnv env = new TestEnv())
		{
			Assert.True(Directory.Exists(env.Path("transport\\decompress")));
			Assert.Equal(8100, env.Msg.iniSet.TcpPort);
			env.Set("MessageFilters\\f1", "Info", "i", "PlaceToFolder", 2, "FltSubject", 1, "FltReport", 0, "FltSenders", 0, "Enabled", 1,
				"Folders", "box\x01" + env.Path("folders\\box"));
			env.Set("MessageFilters\\f1\\FltSubjects\\urgent*");
			env.Set("MessageFilters\\f1\\FltSenders");
			env.Set("transport\\profiles", "DefaultProfile", "p1");
			env.Set("transport\\profiles\\p1", "UserName", "u", "UserPassw", "pw", "DeviceType", 1, "TransfTimeout", 30, "TransfBlockSize", 1000,
				"AutoConnTimeout", 0, "DoAutoConnect", 0, "TransfSndBlockDelay", 0, "TransfUseCRCcheck", 0,
				"ServerIP", "127.0.0.1", "ServerName", "s", "RasProfileName", "", "TcpPort", 8100, "UseRas", 0);
			env.Set("Users\\bob", "Email", "bob@example.com", "FltIncomingMsg", 2, "FltSentMsg", 0, "Folders", "bob\x01" + env.Path("folders\\bob"), "FoldersSent", "");
			Assert.Equal(1, env.Msg.LoadFilters());
			Assert.Equal(0, env.Msg.LoadAft());
			Assert.Equal(1, env.Msg.LoadProfiles());
			Assert.Equal(1, env.Msg.LoadUsers());
			Filter f = env.Msg.MsgFltArr.GetItem(0);
			Assert.True(f.BySubj && f.Enable);
			Assert.Equal("urgent*", (string)f.FltSubjects[0]);
			Assert.Equal(env.Path("folders\\box"), ((FldInf)f.FldInfArr[0]).FldPath);
			Assert.True(env.Msg.ConnProfArr.GetItem(0).isDefault);
			Assert.Equal(2, env.Msg.UsrsArr.GetItem(0).FltInMsg);
			Assert.Equal(0, env.Boxes);
		}
	}

	// A message built as Mailer.SendAftMsg does: CreateMessageForSend, then CompressMessage (or put into folder)
	static MsgInfo Send(TestEnv env, string subject, string to, string attach, string folder = null)
	{
		MsgInfo m = new MsgInfo();
		m.ID = scutil.UID.GetID(16);
		m.MsgHdrType = 1;
		m.fromEmail = "test@example.com";
		m.fromName = "Test User";
		m.Subject = subject;
		m.BodyText = "Body line";
		RcpInf r = new RcpInf();
		r.Email = to;
		m.rcpArr.Add(r);
		if (attach != null)
		{
			BprtInf b = new BprtInf();
			b.fName = env.Path(attach);
			b.attachName = b.ConvertFname = attach;
			File.WriteAllText(b.fName, "attached text");
			b.size = 13;
			m.bprtArr.Add(b);
		}
		string err = "";
		Assert.True(env.Msg.CreateMessageForSend(ref m, ref err), err);
		if (folder == null)
			Assert.True(env.Msg.CompressMessage(ref m, 6, ref err), err);
		else
		{
			File.Move(m.fNameFull, folder + "\\" + m.fName);
			m.fNameFull = folder + "\\" + m.fName;
		}
		return m;
	}

	[Fact]
	public void CreateAndCompressQueuesPaqAndOutbox()
	{
		using (TestEnv env = new TestEnv())
		{
			MsgInfo m = Send(env, "Hello", "bob@example.com", "a.txt");
			Assert.True(File.Exists(env.Path("transport\\out\\" + m.ID + ".paq")));
			Assert.Equal(env.Outbox + "\\" + m.ID + ".msg", m.fNameFull);
			Assert.False(File.Exists(env.Msg.iniSet.TempDir + "\\" + m.ID + ".msg"));
			MsgInfo back = new MsgInfo();
			back.fNameFull = m.fNameFull;
			string hdr = "";
			Assert.Equal(1, env.Msg.ReadMessage(ref back, ref hdr));
			Assert.Equal(m.CompressedSize, back.CompressedSize);
			// a size with fewer digits than the one it replaces
			Assert.Equal(1, env.Msg.SetMsgCompressedSizeHdrParam(m.fNameFull, m.ID, 7));
			Assert.Equal(1, env.Msg.ReadMessage(ref back, ref hdr));
			Assert.Equal(7, back.CompressedSize);
			Assert.Equal("bob@example.com", back.rcpArr.GetItem(0).Email);
			Assert.Equal("a.txt", back.bprtArr.GetItem(0).attachName);
		}
	}

	[Fact]
	public void IncomingPaqRoutedByFiltersAftAndBadToBadDir()
	{
		using (TestEnv env = new TestEnv())
		{
			string box = env.Path("folders\\box"), aftDir = env.Path("aft");
			Directory.CreateDirectory(aftDir);
			env.Set("MessageFilters\\f1", "Info", "", "PlaceToFolder", 2, "FltSubject", 1, "FltReport", 0, "FltSenders", 0, "Enabled", 1,
				"Folders", "box\x01" + box);
			env.Set("MessageFilters\\f1\\FltSubjects\\urgent*");
			env.Set("AftTasks\\t1", "Info", "", "FindPath", "", "Subject", "", "StartSess", 0, "RunMin", 0, "Enabled", 1, "AttachNameToSubj", 0,
				"Originator", "", "DirSaveAttaches", aftDir, "DirSaveAsTxt", aftDir, "SaveAsTxtToDir", 1, "SaveAttachesToDir", 1,
				"SaveAllAttaches", 1, "FltSubject", 0, "FltSenders", 1, "FltRcps", 0);
			env.Set("AftTasks\\t1\\FltSenders\\*@example.com");
			env.Load();
			MsgInfo m = Send(env, "urgent: report", "me@example.com", "data.csv");
			File.Move(env.Path("transport\\out\\" + m.ID + ".paq"), env.Path("transport\\decompress\\" + m.ID + ".paq"));
			File.WriteAllText(env.Path("transport\\decompress\\junk.paq"), "not an archive");
			MsgsArray arr = new MsgsArray();
			Assert.Equal(1, env.Msg.CheckFromTranspMsg(ref arr));
			Assert.True(File.Exists(env.Inbox + "\\" + m.ID + ".msg"));
			Assert.Equal(m.ID, env.Fld(env.Inbox).msgList.message[0].ID);
			// the same message again: a numbered file, and the list names that file
			File.Copy(env.Inbox + "\\" + m.ID + ".msg", env.Path("transport\\decompress\\" + m.ID + ".msg"));
			Assert.Equal(1, env.Msg.CheckFromTranspMsg(ref arr));
			Assert.Equal(m.ID + "-0.msg", env.Fld(env.Inbox).msgList.message[1].fName);
			Assert.Single(Directory.GetFiles(box, "*.msg"));
			Assert.Equal("attached text", File.ReadAllText(aftDir + "\\data.csv"));
			Assert.Contains("urgent: report", File.ReadAllText(aftDir + "\\" + m.ID + ".msg"));
			Assert.True(File.Exists(env.Msg.iniSet.BadDir + "\\junk.paq"));
			Assert.Empty(Directory.GetFiles(env.Msg.iniSet.TransDecomprDir));
		}
	}

	[Fact]
	public void FolderListAndMessageReadBack()
	{
		using (TestEnv env = new TestEnv())
		{
			MsgInfo m = Send(env, "First", "bob@example.com", "a.txt", env.Inbox);
			Send(env, "Second", "bob@example.com", null, env.Inbox);
			FldNodeSet f = env.Fld(env.Inbox);
			Assert.Equal(2, f.msgArrLoaded.GetCount());
			FldNodeSet again = new FldNodeSet();
			again.FldMboxPath = env.Inbox;
			env.Msg.ReadFldMessagesList_1(ref again);
			Assert.Equal(2, again.msgList.message.Count);
			MsgInfo r = again.msgArrLoaded.GetItem(again.msgList.message[0].ID == m.ID ? 0 : 1);
			Assert.Equal("First", r.Subject);
			Assert.Equal("a.txt", r.bprtArr.GetItem(0).attachName);
			string body = "", html = "";
			Assert.True(env.Msg.ReadMessageBody(ref r, ref body, ref html) > 0);
			Assert.Equal("Body line", body);
		}
	}

	[Fact]
	public void FlagsSetInHeaderAndList()
	{
		using (TestEnv env = new TestEnv())
		{
			MsgInfo m = Send(env, "Flags", "bob@example.com", null, env.Inbox);
			FldNodeSet f = env.Fld(env.Inbox);
			Assert.Equal(1, env.Msg.SetMsgByteHdrParam(ref m, 0, "\r\nread: ", 0));
			env.Msg.SetMsgInfoParamInFldSet(ref m, 0, "", 0, ref f);
			Assert.Equal(1, env.Msg.SetMsgByteHdrParam(ref m, 1, "\r\nreplied: ", 1));
			env.Msg.SetMsgInfoParamInFldSet(ref m, 1, "", 1, ref f);
			MsgInfo r = new MsgInfo();
			r.fNameFull = m.fNameFull;
			string hdr = "";
			env.Msg.ReadMessage(ref r, ref hdr);
			Assert.False(r.Read);
			Assert.True(r.Replied);
			XMLmsgList lst = new XMLmsgList();
			lst.ReadXml(env.Inbox + "\\msglist.xml");
			Assert.False(lst.message[0].Read);
			Assert.True(lst.message[0].Replied);
		}
	}

	[Fact]
	public void MoveCopyAndRemoveBetweenFolders()
	{
		using (TestEnv env = new TestEnv())
		{
			string box = env.Path("folders\\box");
			MsgInfo m = Send(env, "Move me", "bob@example.com", null, env.Inbox);
			FldNodeSet from = env.Fld(env.Inbox), to = env.Fld(box), outb = env.Fld(env.Outbox);
			MsgInfo copy = new MsgInfo(m);
			Assert.Equal(1, env.Msg.MoveCopyMsgToFolder(ref m, false, ref from, ref outb, ref copy));
			MsgInfo moved = new MsgInfo(m);
			Assert.Equal(1, env.Msg.MoveCopyMsgToFolder(ref m, true, ref from, ref to, ref moved));
			Assert.False(File.Exists(m.fNameFull));
			Assert.True(File.Exists(box + "\\" + m.fName) && File.Exists(env.Outbox + "\\" + m.fName));
			Assert.Equal(0, from.msgList.message.Count);
			Assert.Equal(m.ID, to.msgArrLoaded.GetItem(0).ID);
			env.Msg.RemoveMsgItemByIDFromAll(ref copy, ref outb);
			Assert.Equal(0, outb.msgArrLoaded.GetCount());
		}
	}

	[Fact]
	public void AttachmentsSavedAndPrintableText()
	{
		using (TestEnv env = new TestEnv())
		{
			MsgInfo m = Send(env, "Files", "bob@example.com", "b.txt", env.Inbox);
			string dir = env.Path("save");
			Directory.CreateDirectory(dir);
			Assert.Equal(1, env.Msg.SaveAttaches(ref m, dir, false, true));
			Assert.Equal("attached text", File.ReadAllText(dir + "\\b.txt"));
			string txt = env.Msg.GetBufPrintMessage(ref m);
			Assert.Contains("Files", txt);
			Assert.Contains("bob@example.com", txt);
			Assert.Contains("b.txt", txt);
			Assert.Contains("Body line", txt);
		}
	}

	[Fact]
	public void SystemMessageWritesAccessRules()
	{
		using (TestEnv env = new TestEnv())
		{
			MsgInfo m = new MsgInfo();
			m.ID = "SYS1";
			m.MsgHdrType = (int)MSGTYPES.SYSTEM;
			string hdr = "MSG\r\nfrom: <srv@example.com>\r\nx-to: test@example.com\r\nsubject: rules\r\nMSGTYPE: 5\r\nread: 0";
			Assert.Equal(1, env.Msg.WriteMsgOutFile(ref m, hdr, "ruleA=first\r\nruleB=second"));
			File.Move(m.fNameFull, env.Msg.iniSet.TransDecomprDir + "\\SYS1.msg");
			MsgsArray arr = new MsgsArray();
			Assert.Equal(1, env.Msg.CheckFromTranspMsg(ref arr));
			using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(TestEnv.RootKey + "\\AccessRules\\ruleB"))
				Assert.Equal("second", (string)k.GetValue("Info"));
		}
	}

	[Fact]
	public void ClientConfigImported()
	{
		using (TestEnv env = new TestEnv())
		{
			string cfg = env.Path("client.cfg");
			File.WriteAllText(cfg, "[MAILSET]\r\nSenderMail=me@example.com\r\nListenRadm=1\r\n[TRANSPORT]\r\nTcpPort=8200\r\n" +
				"[CONNECTION_PROFILES]\r\nDefaultProfile=main\r\nSTART_PROFILE\r\nName=main\r\nUserName=u1\r\nDeviceType=1\r\n" +
				"ServerIP=127.0.0.1\r\nTcpPort=8100\r\nEND_PROFILE\r\n");
			env.Msg.LoadClientConfigFromFile(cfg);
			Assert.Equal(0, env.Boxes);
			Assert.Equal("me@example.com", env.Msg.iniSet.SenderMail);
			env.Msg.FirstRunInit();
			Assert.Equal(8200, env.Msg.iniSet.TcpPort);
			Assert.Equal(1, env.Msg.LoadProfiles());
			Assert.Equal("u1", env.Msg.ConnProfArr.GetItem(0).UserName);
			Assert.True(env.Msg.ConnProfArr.GetItem(0).isDefault);
			// imported again, with the default profile now stored: the next section is still read
			File.WriteAllText(cfg, "[CONNECTION_PROFILES]\r\nDefaultProfile=main\r\n[TRANSPORT]\r\nTcpPort=8300\r\n");
			env.Msg.LoadClientConfigFromFile(cfg);
			env.Msg.FirstRunInit();
			Assert.Equal(8300, env.Msg.iniSet.TcpPort);
		}
	}

	[Fact]
	public void LocalUserMoveRuleKeepsMessageOutOfInbox()
	{
		using (TestEnv env = new TestEnv())
		{
			string bobDir = env.Path("folders\\bob");
			env.Set("Users\\bob", "Email", "bob@example.com", "FltIncomingMsg", 1, "FltSentMsg", 0, "Folders", "bob\x01" + bobDir, "FoldersSent", "");
			env.Load();
			MsgInfo m = Send(env, "For Bob", "BOB@example.com", null, env.Msg.iniSet.TransDecomprDir);
			MsgsArray arr = new MsgsArray();
			Assert.Equal(1, env.Msg.CheckFromTranspMsg(ref arr));
			Assert.True(File.Exists(bobDir + "\\" + m.fName));
			Assert.Empty(Directory.GetFiles(env.Inbox, "*.msg"));
			Assert.Empty(Directory.GetFiles(env.Msg.iniSet.TransDecomprDir));
		}
	}
}
