// Shared test fixture: a temp work folder, a registry root of its own and a MsgWork set up as the program does.
//   using (TestEnv env = new TestEnv()) { ... }            Dispose deletes the folder and the registry root
//   env.RootKey   "SOFTWARE\mailertest" (HKLM) with WorkDir, SenderName, SenderMail, LogLevel 2, and the empty
//                 keys transport\profiles, MessageFilters, AftTasks, Users
//   env.Msg       MsgWork with ProgRootKey = RootKey after FirstRunInit; its folder delegates use env.Fld
//   env.Dir, env.Inbox, env.Outbox   work folder and folders\inbox, folders\outbox (created); env.Path("a\\b")
//   env.Set("sub\\key", "Name", value, ...)   create a key under RootKey and set values (int = dword)
//   env.Load()    LoadFilters, LoadAft, LoadProfiles, LoadUsers as Mailer_Load does
//   env.Fld(path) the folder's FldNodeSet (one per path, its list read on first use), as the folder tree gives
//   env.Boxes     message boxes shown on this thread so far; each is closed at once
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Zaldebex;

public class TestEnv : IDisposable
{
	public const string RootKey = "SOFTWARE\\mailertest";
	public string Dir, Inbox, Outbox;
	public MsgWork Msg = new MsgWork();
	public int Boxes = 0;
	Dictionary<string, FldNodeSet> flds = new Dictionary<string, FldNodeSet>(StringComparer.OrdinalIgnoreCase);
	Timer boxTimer = new Timer();

	public TestEnv()
	{
		Registry.LocalMachine.DeleteSubKeyTree(RootKey, false);
		Dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mailertest" + Guid.NewGuid().ToString("N").Substring(0, 8));
		Directory.CreateDirectory(Dir);
		Set("", "WorkDir", Dir, "SenderName", "Test User", "SenderMail", "test@example.com", "LogLevel", 2);
		foreach (string k in new string[] { "transport\\profiles", "MessageFilters", "AftTasks", "Users" })
			Set(k);
		boxTimer.Interval = 100;
		boxTimer.Tick += delegate
		{
			foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
				if (f.Modal) { Boxes++; f.Close(); }
		};
		boxTimer.Start();
		Msg.ProgRootKey = RootKey;
		if (Msg.FirstRunInit() != 1) throw new Exception("FirstRunInit failed");
		Inbox = Msg.iniSet.FoldersDir + "\\inbox";
		Outbox = Msg.iniSet.FoldersDir + "\\outbox";
		Directory.CreateDirectory(Inbox);
		Directory.CreateDirectory(Outbox);
		Msg.delegGetFolderSet = delegate(ref FldNodeSet f, string p) { f = Fld(p); return 1; };
		Msg.delegAddNewMsgToFolder = delegate(ref MsgInfo m) { };
		Msg.delegSetUnComprWnd = delegate(string t, int sz) { };
		Msg.delegComprProgressWnd = delegate(int n) { };
	}

	public string Path(string rel) { return Dir + "\\" + rel; }

	public void Set(string sub, params object[] nameVal)
	{
		using (RegistryKey k = Registry.LocalMachine.CreateSubKey(sub.Length > 0 ? RootKey + "\\" + sub : RootKey))
			for (int i = 0; i + 1 < nameVal.Length; i += 2)
				k.SetValue((string)nameVal[i], nameVal[i + 1], nameVal[i + 1] is int ? RegistryValueKind.DWord : RegistryValueKind.String);
	}

	public void Load()
	{
		Msg.LoadFilters();
		Msg.LoadAft();
		Msg.LoadProfiles();
		Msg.LoadUsers();
	}

	public FldNodeSet Fld(string path)
	{
		FldNodeSet f;
		if (flds.TryGetValue(path, out f)) return f;
		Directory.CreateDirectory(path);
		f = new FldNodeSet();
		f.FldMboxPath = path;
		f.FldName = f.FldFullName = scutil.DataString.GetFnameFromPath(path);
		Msg.ReadFldMessagesList_1(ref f);
		flds[path] = f;
		return f;
	}

	public void Dispose()
	{
		boxTimer.Dispose();
		Registry.LocalMachine.DeleteSubKeyTree(RootKey, false);
		try { Directory.Delete(Dir, true); } catch { }
	}
}
