using System;
using System.Drawing;
using System.Windows.Forms;
using System.Configuration;
using Microsoft.Win32;

//----
using Zaldebex;
using scutil;

namespace prconf
{
	/// <summary>
	/// Configuration window. WorkMode 0 lists the local connection profiles, modems, users and
	/// AFT tasks from the registry and opens their dialogs.
	/// </summary>
	public class ConfWnd : System.Windows.Forms.Form
	{
		public	MsgWork msgWork = new MsgWork();
		public	RadmSockFn radmWork = new RadmSockFn();
		public	int WorkMode;
		public  string gDefaultProfile = "";
		public  TreeNodeCollection nodes;
		public  int Xpos, Ypos;

		public  static ModemsArray modemsArr = new ModemsArray();

		public delegate int SendAftMsg(MsgInfo msgInf, string UID, ref string err);
		public delegate void showComprWnd(int mode);
		public delegate void ReloadProfilesDeleg();
		public delegate void ReloadAftDeleg();

		public  SendAftMsg delegSendAftMsg;
		public  showComprWnd delegshowComprWnd;
		public  ReloadProfilesDeleg delegReloadProfles;
		public  ReloadAftDeleg delegReloadAft;

		// Tab order: 0 profiles, 1 modems, 2 users, 3 AFT tasks
		public  TabControl tabConf;
		public  ListView[] lvArr = new ListView[4];
		public  Button btnAdd, btnEdit, btnDelete;

		public ConfWnd()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			AppSettingsReader resources = new AppSettingsReader();
			string[] tabKeys = { "tabConfProfiles", "tabConfModems", "tabConfUsers", "tabConfAft" };
			this.tabConf = new TabControl();
			this.tabConf.Dock = DockStyle.Fill;
			for (int i = 0; i < lvArr.Length; i++)
			{
				ListView lv = new ListView();
				lv.Dock = DockStyle.Fill;
				lv.View = View.Details;
				lv.FullRowSelect = true;
				lv.HideSelection = false;
				lv.MultiSelect = false;
				lv.Columns.Add((string)resources.GetValue("clmnConfName.Text", typeof(string)), 150);
				lv.Columns.Add((string)resources.GetValue("clmnConfInfo.Text", typeof(string)), 250);
				lv.DoubleClick += new EventHandler(this.btnEdit_Click);
				TabPage page = new TabPage((string)resources.GetValue(tabKeys[i] + ".Text", typeof(string)));
				page.Controls.Add(lv);
				this.tabConf.TabPages.Add(page);
				lvArr[i] = lv;
			}
			FlowLayoutPanel panel = new FlowLayoutPanel();
			panel.Dock = DockStyle.Bottom;
			panel.Height = 34;
			this.btnAdd = new Button();
			this.btnEdit = new Button();
			this.btnDelete = new Button();
			this.btnAdd.Text = (string)resources.GetValue("btnConfAdd.Text", typeof(string));
			this.btnEdit.Text = (string)resources.GetValue("btnConfEdit.Text", typeof(string));
			this.btnDelete.Text = (string)resources.GetValue("btnConfDelete.Text", typeof(string));
			this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
			this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
			this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
			panel.Controls.AddRange(new Control[] { this.btnAdd, this.btnEdit, this.btnDelete });
			this.Controls.Add(this.tabConf);
			this.Controls.Add(panel);
			this.ClientSize = new Size(440, 320);
			this.StartPosition = FormStartPosition.Manual;
			this.Text = (string)resources.GetValue("ConfWnd.Text", typeof(string));
			this.Load += new EventHandler(this.ConfWnd_Load);
		}

		/// <summary>
		/// Copies the mailer's folder tree into tree, turning each Zaldebex.FldNodeSet Tag into a
		/// prconf.FldNodeSet.
		/// </summary>
		public static void LoadNodes(TreeNodeCollection nodes, TreeNode parentNode, TreeView tree)
		{
			for (int i = 0; i < nodes.Count; i++)
			{
				TreeNode childNode = new TreeNode(nodes[i].Text);
				Zaldebex.FldNodeSet src = (Zaldebex.FldNodeSet)nodes[i].Tag;
				if (src != null)
				{
					FldNodeSet fld = new FldNodeSet();
					fld.MsgCnt = src.MsgCnt;
					fld.ImgIndex = src.ImgIndex;
					fld.Mode = src.Mode;
					fld.FldName = src.FldName;
					fld.FldMboxPath = src.FldMboxPath;
					fld.FldFullName = src.FldFullName;
					childNode.Tag = fld;
				}
				if (parentNode == null)
					tree.Nodes.Add(childNode);
				else
					parentNode.Nodes.Add(childNode);
				if (nodes[i].Nodes.Count > 0)
					LoadNodes(nodes[i].Nodes, childNode, tree);
			}
		}

		/// <summary>
		/// Fills modemsArr from rootKey\transport\modems. Returns -1 if the key can't be opened,
		/// otherwise the number of modems.
		/// </summary>
		public static int LoadModems(string rootKey)
		{
			string keyName = string.Format("{0}\\transport\\modems", rootKey);
			RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName);
			modemsArr.Clear();
			if (key == null)
				return -1;
			string[] names = key.GetSubKeyNames();
			key.Close();
			string err = "";
			int val = 0;
			foreach (string name in names)
			{
				key = Registry.LocalMachine.OpenSubKey(keyName + "\\" + name);
				if (key == null)
					continue;
				ModemInf inf = new ModemInf(null);
				inf.Name = name;
				WorkRegistry.GetDwordVal(ref key, "ConnectTimeout", ref inf.ConnectTimeout, ref err);
				WorkRegistry.GetStringVal(ref key, "InitString", ref inf.InitStr, ref err);
				WorkRegistry.GetDwordVal(ref key, "BaudRate", ref inf.Speed, ref err);
				WorkRegistry.GetDwordVal(ref key, "ByteSize", ref inf.DataBits, ref err);
				WorkRegistry.GetDwordVal(ref key, "Parity", ref inf.Parity, ref err);
				WorkRegistry.GetDwordVal(ref key, "StopBits", ref inf.StopBits, ref err);
				WorkRegistry.GetDwordVal(ref key, "FlowControl", ref inf.FlowControl, ref err);
				if (WorkRegistry.GetDwordVal(ref key, "checkCTS", ref val, ref err))
					inf.checkCTS = val != 0;
				if (WorkRegistry.GetDwordVal(ref key, "checkDSR", ref val, ref err))
					inf.checkDSR = val != 0;
				key.Close();
				modemsArr.Add(inf);
			}
			return modemsArr.GetCount();
		}

		private void ConfWnd_Load(object sender, System.EventArgs e)
		{
			for (int i = 0; i < lvArr.Length; i++)
				FillList(i);
		}

		/// <summary>
		/// Reloads list n from the registry and shows it.
		/// </summary>
		public void FillList(int n)
		{
			ListView lv = lvArr[n];
			lv.Items.Clear();
			int i;
			if (n == 0)
			{
				msgWork.LoadProfiles();
				for (i = 0; i < msgWork.ConnProfArr.GetCount(); i++)
				{
					ConnectProfile prof = msgWork.ConnProfArr.GetItem(i);
					if (prof.isDefault)
						gDefaultProfile = prof.Name;
					AddItem(lv, prof.Name, prof.DeviceType == 1 ? string.Format("{0}:{1}", prof.ServerIP, prof.TcpPort) : prof.DialNum, prof);
				}
			}
			else if (n == 1)
			{
				LoadModems(msgWork.ProgRootKey);
				for (i = 0; i < modemsArr.GetCount(); i++)
					AddItem(lv, modemsArr.GetItem(i).Name, modemsArr.GetItem(i).InitStr, modemsArr.GetItem(i));
			}
			else if (n == 2)
			{
				msgWork.LoadUsers();
				for (i = 0; i < msgWork.UsrsArr.GetCount(); i++)
					AddItem(lv, msgWork.UsrsArr.GetItem(i).Name, msgWork.UsrsArr.GetItem(i).Email, msgWork.UsrsArr.GetItem(i));
			}
			else
			{
				msgWork.LoadAft();
				for (i = 0; i < msgWork.AftTasksArr.GetCount(); i++)
					AddItem(lv, msgWork.AftTasksArr.GetItem(i).Name, msgWork.AftTasksArr.GetItem(i).Info, msgWork.AftTasksArr.GetItem(i));
			}
		}

		private static void AddItem(ListView lv, string name, string info, object tag)
		{
			ListViewItem item = new ListViewItem(name);
			item.SubItems.Add(info);
			item.Tag = tag;
			lv.Items.Add(item);
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			OpenDlg(null);
		}

		private void btnEdit_Click(object sender, System.EventArgs e)
		{
			ListView lv = lvArr[tabConf.SelectedIndex];
			if (lv.SelectedItems.Count > 0)
				OpenDlg(lv.SelectedItems[0].Tag);
		}

		/// <summary>
		/// Opens the dialog of the current tab, for a new item when tag is null. The dialog edits
		/// the loaded item itself, so the list is reloaded from the registry whatever the result.
		/// </summary>
		private void OpenDlg(object tag)
		{
			int n = tabConf.SelectedIndex;
			bool edit = tag != null;
			bool ok = false;
			if (n == 0)
			{
				DialProfile dlg = new DialProfile();
				dlg.msgWork = msgWork;
				dlg.radmWork = radmWork;
				dlg.Edit = edit;
				if (edit) dlg.prof = (ConnectProfile)tag;
				ok = dlg.ShowDialog(this) == DialogResult.OK;
				if (ok && edit && dlg.OldProfName != dlg.prof.Name)
					dlg.DeleteOldProfile();
			}
			else if (n == 1)
			{
				Modem dlg = new Modem();
				dlg.msgWork = msgWork;
				dlg.radmWork = radmWork;
				dlg.Edit = edit;
				if (edit) dlg.modInf = (ModemInf)tag;
				ok = dlg.ShowDialog(this) == DialogResult.OK;
				if (ok && edit && dlg.OldName != dlg.modInf.Name)
					dlg.DeleteOldKey();
			}
			else if (n == 2)
			{
				User dlg = new User();
				dlg.msgWork = msgWork;
				dlg.radmWork = radmWork;
				dlg.nodes = nodes;
				dlg.WorkMode = WorkMode;
				dlg.gDefaultProfile = gDefaultProfile;
				if (delegSendAftMsg != null) dlg.delegSendAftMsg1 = new User.SendAftMsg1(delegSendAftMsg);
				if (delegshowComprWnd != null) dlg.delegshowComprWnd1 = new User.showComprWnd1(delegshowComprWnd);
				dlg.Edit = edit;
				if (edit) dlg.user = (UserInf)tag;
				ok = dlg.ShowDialog(this) == DialogResult.OK;
				if (ok && edit && dlg.OldName != dlg.user.Name)
					dlg.DeleteOldKey();
			}
			else
			{
				AftTask dlg = new AftTask();
				dlg.msgWork = msgWork;
				dlg.Edit = edit;
				if (edit) dlg.aftInf = (AftInf)tag;
				ok = dlg.ShowDialog(this) == DialogResult.OK;
				if (ok && edit && dlg.OldName != dlg.aftInf.Name)
					dlg.DeleteOldKey();
			}
			FillList(n);
			if (ok)
				FireReload(n);
		}

		private void FireReload(int n)
		{
			if (n == 0 && delegReloadProfles != null)
				delegReloadProfles();
			if (n == 3 && delegReloadAft != null)
				delegReloadAft();
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			ListView lv = lvArr[tabConf.SelectedIndex];
			if (lv.SelectedItems.Count < 1)
				return;
			if (MessageBox.Show(string.Format("Delete <{0}>?", lv.SelectedItems[0].Text), this.Text,
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				DeleteSelected();
		}

		/// <summary>
		/// Deletes the selected item's registry key with its subkeys, then reloads.
		/// </summary>
		public void DeleteSelected()
		{
			int n = tabConf.SelectedIndex;
			ListView lv = lvArr[n];
			if (lv.SelectedItems.Count < 1)
				return;
			string[] keys = { "transport\\profiles", "transport\\modems", "Users", "AftTasks" };
			string keyName = string.Format("{0}\\{1}", msgWork.ProgRootKey, keys[n]);
			RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName, true);
			if (key == null)
			{
				MsgWork.Mbox("Failed open registry key {0}", keyName);
				return;
			}
			string err = "";
			if (!WorkRegistry.DeleteKeySubKeys(ref key, lv.SelectedItems[0].Text, ref err))
				MsgWork.Mbox("Failed delete registry key {0}, error: {1}", lv.SelectedItems[0].Text, err);
			key.Close();
			FillList(n);
			FireReload(n);
		}
	}
}
