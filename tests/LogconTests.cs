// The events window and its viewers (logcon), opened the way the mailer opens them, in WorkMode 0.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using logcon;
using Xunit;
using Zaldebex;

public class LogconTests
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	string found;

	static T F<T>(object o, string name) { return (T)o.GetType().GetField(name, All).GetValue(o); }
	static void Call(object o, string name, object arg = null)
	{
		o.GetType().GetMethod(name, All).Invoke(o, new object[] { o, arg ?? EventArgs.Empty });
	}
	static T Opened<T>() where T : Form { return Application.OpenForms.OfType<T>().Last(); }
	static string[] Texts(ListView lv, int col) { return lv.Items.Cast<ListViewItem>().Select(i => i.SubItems[col].Text).ToArray(); }

	// As Mailer's "Application Events" button, with a log and a connection file in the log folder
	logconWnd Events(TestEnv env, MsgInfo[] attach)
	{
		File.WriteAllText(env.Msg.iniSet.LogDir + "\\a1.log", "first line\r\nsecond error line\r\n");
		string today = DateTime.Now.ToString("dd.MM.yyyy HH:mm");
		File.WriteAllText(env.Msg.iniSet.LogDir + "\\202401.con",
			"S1\tp1\t127.0.0.1\t" + today + "\t" + today + "\t30\t100\t50\t1\t1\t1\t1\tMSGA0001:6:0:100:100\tMSGB0002:4:0:50:50\t10\t1\t1\r\n" +
			"S2\tp2\t127.0.0.1\t01.01.2020 10:00\t01.01.2020 10:01\t5\t0\t0\t0\t0\t0\t0\t\t\t2\t0\t0\r\n");
		logconWnd w = new logconWnd();
		w.msgWork = env.Msg;
		w.delegSndNewMsg = delegate(MsgInfo m) { attach[0] = m; };
		w.delegFindOpenMsg = delegate(string id) { found = id; };
		w.Show();
		return w;
	}

	// Selects a root of the tree and a file in its list, then clicks a toolbar button (0 Open, 1 Send)
	static void Click(logconWnd w, int root, string file, int button)
	{
		TreeView tv = F<TreeView>(w, "treeView");
		tv.SelectedNode = tv.Nodes[root];
		F<ListView>(w, "listView").Items.Cast<ListViewItem>().First(i => i.Text == file).Selected = true;
		ToolBar tb = F<ToolBar>(w, "toolBar1");
		Call(w, "toolBar1_ButtonClick", new ToolBarButtonClickEventArgs(tb.Buttons[button]));
	}

	static void ColumnClick(ListView lv, int col)
	{
		typeof(ListView).GetMethod("OnColumnClick", All).Invoke(lv, new object[] { new ColumnClickEventArgs(col) });
	}

	[Fact]
	public void EventsWindowListsAndSortsLogFiles()
	{
		using (TestEnv env = new TestEnv())
		{
			logconWnd w = Events(env, new MsgInfo[1]);
			TreeView tv = F<TreeView>(w, "treeView");
			ListView lv = F<ListView>(w, "listView");
			tv.SelectedNode = tv.Nodes[1];
			Assert.Equal(new[] { "202401.con" }, Texts(lv, 0));
			tv.SelectedNode = tv.Nodes[0];
			Assert.Contains("a1.log", Texts(lv, 0));
			Assert.Equal("31", lv.Items.Cast<ListViewItem>().First(i => i.Text == "a1.log").SubItems[1].Text);
			ColumnClick(lv, 1);
			ColumnClick(lv, 1);
			int[] sizes = Texts(lv, 1).Select(int.Parse).ToArray();
			Assert.Equal(sizes.OrderByDescending(s => s), sizes);
			w.Close();
		}
	}

	[Fact]
	public void LogViewRefreshFilterSearchAndCopy()
	{
		using (TestEnv env = new TestEnv())
		{
			logconWnd w = Events(env, new MsgInfo[1]);
			Click(w, 0, "a1.log", 0);
			LogView v = Opened<LogView>();
			RichTextBox rt = F<RichTextBox>(v, "RTBox");
			Assert.Equal("a1.log", v.Text);
			File.AppendAllText(env.Msg.iniSet.LogDir + "\\a1.log", "third error\r\n");
			Call(v, "btnRefresh_Click");
			Call(v, "btnRefresh_Click");
			Assert.Equal(44, v.FirstSzLoaded);
			Assert.Equal(1, rt.Text.Split(new[] { "first line" }, StringSplitOptions.None).Length - 1);
			Assert.Equal(1, rt.Text.Split(new[] { "third" }, StringSplitOptions.None).Length - 1);
			F<TextBox>(v, "textSrch").Text = "ERROR";
			Call(v, "filter_Click");
			Assert.DoesNotContain("first", rt.Text);
			Assert.Contains("third error", rt.Text);
			// filtered again: Raw still brings back the whole log
			Call(v, "filter_Click");
			Call(v, "raw_Click");
			Assert.Contains("first line", rt.Text);
			Call(v, "srch_down_Click");
			Call(v, "srch_down_Click");
			Assert.Equal(rt.Text.LastIndexOf("error"), rt.SelectionStart);
			Call(v, "srch_up_Click");
			Assert.Equal(rt.Text.IndexOf("error"), rt.SelectionStart);
			Call(v, "menuItem1_Click");
			Assert.Equal("error", F<TextBox>(v, "textSrch").Text);
			v.Close();
			w.Close();
		}
	}

	[Fact]
	public void ConnViewFiltersSortsAndOpensSessionMessages()
	{
		using (TestEnv env = new TestEnv())
		{
			logconWnd w = Events(env, new MsgInfo[1]);
			Click(w, 1, "202401.con", 0);
			ConnView cv = Opened<ConnView>();
			ListView lv = cv.listView;
			Assert.Equal(new[] { "Success", "Failed login" }, Texts(lv, 9));
			ComboBox status = F<ComboBox>(cv, "cmbStatus");
			status.SelectedIndex = 2;
			Call(cv, "btnFilter_Click");
			Assert.Equal(new[] { "p2" }, Texts(lv, 0));
			status.SelectedIndex = 0;
			F<ComboBox>(cv, "cmbPeriodType").SelectedIndex = 1;
			Call(cv, "btnFilter_Click");
			Assert.Equal(new[] { "p1" }, Texts(lv, 0));
			Call(cv, "btnNoFilter_Click");
			ColumnClick(lv, 4);
			Assert.Equal(new[] { "5", "30" }, Texts(lv, 4));
			lv.Items[1].Selected = true;
			Call(cv, "listView_DoubleClick");
			ConnInfo ci = Opened<ConnInfo>();
			ListView rcvdLv = F<ListView>(ci, "lvConnMsgRcvd");
			Assert.Equal("full sent, confirmed", F<ListView>(ci, "lvConnMsgSent").Items[0].SubItems[1].Text);
			Assert.Equal("full received", rcvdLv.Items[0].SubItems[1].Text);
			rcvdLv.Items[0].Selected = true;
			Call(ci, "lvConnMsgRcvd_DoubleClick");
			Assert.Equal("MSGB0002", found);
			Assert.Equal(0, env.Boxes);
			ci.Close();
			cv.Close();
			w.Close();
		}
	}

	[Fact]
	public void SendAttachesSelectedLogToNewMessage()
	{
		using (TestEnv env = new TestEnv())
		{
			MsgInfo[] m = new MsgInfo[1];
			logconWnd w = Events(env, m);
			Click(w, 0, "a1.log", 1);
			BprtInf b = m[0].bprtArr.GetItem(0);
			Assert.Equal("System Log", m[0].Subject);
			Assert.Equal("a1.log", b.attachName);
			Assert.Equal(31, b.size);
			Assert.Equal(env.Msg.iniSet.LogDir + "\\a1.log", b.fName);
			w.Close();
		}
	}
}
