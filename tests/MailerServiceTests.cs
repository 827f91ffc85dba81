// The main window's Service tab: properties, levels, the windows of the other parts, .cfg import, help.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using mailer;
using Xunit;
using Zaldebex;

public class MailerServiceTests
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	static T F<T>(object o, string name) { return (T)o.GetType().GetField(name, All).GetValue(o); }
	static T Opened<T>() where T : Form { return Application.OpenForms.OfType<T>().Last(); }
	static object Val(string name) { using (RegistryKey k = Registry.LocalMachine.OpenSubKey(TestEnv.RootKey)) return k.GetValue(name); }


	// The main window and every window it opened
	static void CloseAll()
	{
		foreach (Form f in Application.OpenForms.Cast<Form>().Reverse().ToList()) f.Close();
	}

	// A toolbar or menu item of the main window, clicked as the designer wires it
	static void Click(Mailer m, string item)
	{
		ToolStripItem it = F<ToolStripItem>(m, item);
		if (it is ToolStripSplitButton) ((ToolStripSplitButton)it).PerformButtonClick(); else it.PerformClick();
	}

	[Fact]
	public void PropertiesAndLevelsAreSaved()
	{
		using (TestEnv env = new TestEnv())
		{
			Mailer m = MailerTests.Start(env);
			PrconfTests.OnDialog<PropertiesDlg>(env, d => { F<TextBox>(d, "txtSenderName").Text = "New Name"; F<TextBox>(d, "txtSenderEmail").Text = "new@example.com";
				F<Button>(d, "btnOK").PerformClick(); });
			Click(m, "toolStripBtnProperties");
			Assert.Equal("New Name", Val("SenderName"));
			Assert.Equal("new@example.com", Mailer.msgWork.iniSet.SenderMail);
			F<ToolStripComboBox>(m, "toolStripCmboxComperssLevel").SelectedIndex = 0;
			Assert.Equal(6, Val("CompressLevel"));
			F<ToolStripComboBox>(m, "toolStripCmboxComperssLevel").SelectedIndex = 2;
			Assert.Equal(1, Mailer.ComprLevel);
			F<ToolStripComboBox>(m, "toolStripCmboxLogLevel").SelectedIndex = 0;
			Assert.Equal(1, Val("LogLevel"));
			Assert.Equal(0, env.Boxes);
			CloseAll();
		}
	}

	// Internet access, Account E-mails and Remote preview against the transfer server stand-in; then the
	// sessions in Latest connections and the log in Latest log and Events
	[Fact]
	public void ServerWindowsAndLogs()
	{
		using (TestEnv a = new TestEnv())
		using (TestEnv env = new TestEnv())
		{
			trserver.TrServer srv = PrconfTests.Server(env, "internet=bob@example.com,local=");
			TransportTests.Send(a, "Waiting", "on the server");
			ConnectProfile p = env.Msg.ConnProfArr.GetItem(0);
			Assert.Equal(1, TransportTests.Deliver(a, p, null));
			env.Set("AccessRules\\internet", "Info", "old@example.com");
			Mailer m = MailerTests.Start(env);

			Click(m, "toolStripBtnAccess");
			EmailAccess w = Opened<EmailAccess>();
			Assert.Equal("srv", w.cmbProfiles.Text);
			Assert.Equal("old@example.com", w.lvRules.Items[0].SubItems[1].Text);
			w.lvRules.Items[0].Selected = true;
			w.btnArr[1].PerformClick();
			Assert.Equal("bob@example.com", w.lvRules.Items[0].SubItems[1].Text);
			w.btnArr[0].PerformClick();
			Assert.Equal("local", w.lvRules.Items[1].Text);
			w.lvRules.Items[1].Selected = true;
			w.tbEmail.Text = "ann@example.com, cy@example.com";
			w.btnArr[2].PerformClick();
			w.tbEmail.Text = "ann@example.com";
			w.btnArr[3].PerformClick();
			w.tbEmail.Text = "nobody";
			w.btnArr[2].PerformClick();
			Assert.Contains("Failed, server reply [ERR]", w.tbConnStatus.Text);
			Assert.Equal(new string[] { "internet=bob@example.com", "local=cy@example.com" }, File.ReadAllLines(Path.Combine(env.Dir, "srv\\bob\\rules")));
			w.GetType().GetMethod("lvRules_DoubleClick", All).Invoke(w, new object[] { null, EventArgs.Empty });
			Assert.Equal("cy@example.com", Opened<AccessRuleEmails>().tbEmails.Text);

			Click(m, "toolStripBtnAccountEmails");
			prconf.AssignAddr aa = Opened<prconf.AssignAddr>();
			Assert.Equal("srv", aa.cmbProfiles.Text);
			aa.DoRequest(0);
			Assert.Equal("Registered address [bob@example.com] is enabled", F<TextBox>(aa, "tbConnResult").Text.Trim());

			Click(m, "toolStripBtnPreview");
			TrSess.RemotePreview rp = Opened<TrSess.RemotePreview>();
			rp.StartSessMenItem("srv", 2);
			Assert.Equal("Waiting", F<ListView>(rp, "listViewMsg").Items[0].SubItems[3].Text);

			Click(m, "toolStripMenItLatestConnections");
			string modes = string.Join("|", Opened<logcon.ConnView>().listView.Items.Cast<ListViewItem>().Select(i => i.SubItems[i.SubItems.Count - 1].Text).Distinct());
			Assert.Equal("Load access rule members|Load access rules|Add access rule members|Delete access rule members|NA|Remote preview (load)", modes);
			Click(m, "toolStripMenItLatestLog");
			Assert.Contains("Start new system session using connection profile [srv]", F<RichTextBox>(Opened<logcon.LogView>(), "RTBox").Text);
			Click(m, "toolStripSplitBtnEvents");
			Assert.True(Opened<logcon.logconWnd>().Visible);
			Assert.Equal(0, env.Boxes);
			CloseAll();
			srv.Stop();
		}
	}

	// Service, Configuration, "Load from text file": the profile of the chosen .cfg joins the Deliver menu
	[Fact]
	public void ConfigLoadedFromTextFile()
	{
		using (TestEnv env = new TestEnv())
		{
			string cfg = env.Path("client.cfg");
			File.WriteAllText(cfg, "[CONNECTION_PROFILES]\r\nDefaultProfile=local\r\nSTART_PROFILE\r\nName=local\r\nDeviceType=1\r\nServerIP=127.0.0.1\r\nEND_PROFILE\r\n");
			Mailer m = MailerTests.Start(env);
			OpenFileDialog ofd = F<OpenFileDialog>(m, "openFileDialog");
			Func<string, object> fd = n => typeof(FileDialog).GetField(n, All).GetValue(ofd);
			Timer box = F<Timer>(env, "boxTimer"), t = new Timer();
			box.Stop();
			t.Tick += delegate { if (((Form)fd("form")).Visible) { t.Stop(); box.Start(); ((ComboBox)fd("fileNameComboBox")).Text = cfg; ((Button)fd("openSaveButton")).PerformClick(); } };
			t.Start();
			Click(m, "toolStripMenItConfig");
			Assert.Equal("Connection profile \"local\"", F<ToolStripSplitButton>(m, "toolStripSplitBtnDeliverHUB").DropDownItems[0].Text);
			Assert.Equal("local", Mailer.gDefaultProfile);
			Assert.Equal(0, env.Boxes);
			CloseAll();
		}
	}

	[DllImport("libc")] static extern int dup(int fd);
	[DllImport("libc")] static extern int dup2(int fd, int to);
	[DllImport("libc")] static extern int open(string path, int flags, int mode);
	[DllImport("libc")] static extern int close(int fd);

	// Help opens the guide of the registry's language through shell32 (its stand-in writes the call to stderr)
	[Fact]
	public void HelpOpensGuideOfLanguage()
	{
		using (TestEnv env = new TestEnv())
		{
			Mailer m = MailerTests.Start(env);
			string f = Path.Combine(env.Dir, "stderr.txt");
			int save = dup(2), fd = open(f, 0x241, 420);
			dup2(fd, 2);
			F<Button>(m, "btnHelp").PerformClick();
			env.Set("", "Lang", 1);
			F<Button>(m, "btnHelp").PerformClick();
			dup2(save, 2);
			close(fd);
			close(save);
			Assert.Equal(new string[] { "ShellExecute: open " + env.Dir + "\\fmcliente.chm", "ShellExecute: open " + env.Dir + "\\fmclientr.chm" }, File.ReadAllLines(f));
			CloseAll();
		}
	}
}
