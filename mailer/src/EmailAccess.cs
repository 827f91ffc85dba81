using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;
using Zaldebex;
using TrSess;

namespace mailer
{
	/// <summary>
	/// "Internet access": the access rules (registry AccessRules, rule = Info with its e-mails, written by
	/// MsgWork.WriteAccessRules) and their members, loaded and changed at the server by system sessions in
	/// the ConnCont.CONN_MODE_RADM_* modes with a profile of cmbProfiles (as prconf.AssignAddr does).
	/// </summary>
	public class EmailAccess : System.Windows.Forms.Form
	{
		public delegate int SendAftMsg(MsgInfo msgInf, string UID, ref string err);
		public SendAftMsg delegSendAftMsg;
		public RadmSockFn radmWork;
		public IntPtr hCtrl = IntPtr.Zero;
		public int Xpos = 0;
		public int Ypos = 0;
		public ComboBox cmbProfiles = new ComboBox();
		public ListView lvRules = new ListView();
		public TextBox tbEmail = new TextBox();
		public TextBox tbConnStatus = new TextBox();
		public Button[] btnArr = new Button[4];

		public EmailAccess()
		{
			Text = Txt("dlgEmailAccess.Text");
			StartPosition = FormStartPosition.Manual;
			ClientSize = new Size(440, 420);
			Panel panel1 = new Panel();
			panel1.Dock = DockStyle.Top;
			panel1.Height = 96;
			string[] keys = { "btnAccessLoadRules.Text", "btnAccessLoadMbrs.Text", "btnAccessAddMbrs.Text", "btnAccessDelMbrs.Text" };
			for (int i = 0; i < 4; i++)
			{
				btnArr[i] = new Button();
				btnArr[i].Text = Txt(keys[i]);
				btnArr[i].SetBounds(8 + i * 106, 8, 100, 24);
				btnArr[i].Tag = i + (int)ConnCont.CONN_MODE_RADM_LOAD_RULES;
				btnArr[i].Click += new EventHandler(btnArr_Click);
				panel1.Controls.Add(btnArr[i]);
			}
			Label lblProfiles = new Label();
			lblProfiles.Text = Txt("lblProfiles.Text");
			lblProfiles.SetBounds(8, 42, 120, 16);
			cmbProfiles.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbProfiles.SetBounds(128, 40, 232, 21);
			Label lblEmail = new Label();
			lblEmail.Text = Txt("lblUsrEmail.Text");
			lblEmail.SetBounds(8, 70, 120, 16);
			tbEmail.SetBounds(128, 68, 300, 20);
			panel1.Controls.AddRange(new Control[] { lblProfiles, cmbProfiles, lblEmail, tbEmail });
			lvRules.Dock = DockStyle.Fill;
			lvRules.View = View.Details;
			lvRules.FullRowSelect = true;
			lvRules.HideSelection = false;
			lvRules.MultiSelect = false;
			lvRules.Columns.Add(Txt("lvAccessRules.Rule"), 120);
			lvRules.Columns.Add(Txt("lvAccessRules.Emails"), 300);
			lvRules.DoubleClick += new EventHandler(lvRules_DoubleClick);
			tbConnStatus.Dock = DockStyle.Bottom;
			tbConnStatus.Multiline = true;
			tbConnStatus.ReadOnly = true;
			tbConnStatus.ScrollBars = ScrollBars.Vertical;
			tbConnStatus.Height = 120;
			Controls.AddRange(new Control[] { lvRules, tbConnStatus, panel1 });
			Load += new EventHandler(EmailAccess_Load);
		}

		static string Txt(string key)
		{
			return (string)Mailer.configurationAppSettings.GetValue(key, typeof(string));
		}

		private void EmailAccess_Load(object sender, EventArgs e)
		{
			if (cmbProfiles.Items.Count < 1)
			{
				for (int i = 0; i < Mailer.msgWork.ConnProfArr.GetCount(); i++)
					cmbProfiles.Items.Add(Mailer.msgWork.ConnProfArr.GetItem(i).Name);
			}
			int selind = cmbProfiles.FindString(Mailer.gDefaultProfile);
			if (selind < 0 && cmbProfiles.Items.Count > 0) selind = 0;
			cmbProfiles.SelectedIndex = selind;
			LoadRules();
		}

		public void LoadRules()
		{
			lvRules.Items.Clear();
			RegistryKey rk = Registry.LocalMachine.OpenSubKey(Mailer.msgWork.ProgRootKey + "\\AccessRules");
			if (rk == null) return;
			foreach (string name in rk.GetSubKeyNames())
			{
				RegistryKey r = rk.OpenSubKey(name);
				ListViewItem it = new ListViewItem(name);
				it.SubItems.Add(r == null ? "" : (string)r.GetValue("Info", ""));
				lvRules.Items.Add(it);
				if (r != null) r.Close();
			}
			rk.Close();
		}

		private void btnArr_Click(object sender, EventArgs e)
		{
			DoAccessOnLine((int)((Button)sender).Tag);
		}

		/// <summary>
		/// Mode 4 loads every rule ("rule=email;email" lines, stored as a SYSTEM message's are); 5 loads
		/// the selected rule's e-mails, 6 adds and 7 removes tbEmail's (';'-separated) ones: the server
		/// answers with the rule as it is now, or ERR.
		/// </summary>
		public void DoAccessOnLine(int mode)
		{
			string rule = lvRules.SelectedItems.Count > 0 ? lvRules.SelectedItems[0].Text : "";
			string emails = tbEmail.Text.Replace(" ", "").Replace(",", ";").Trim(';');
			if ((mode > 4 && rule.Length < 1) || (mode > 5 && emails.Length < 1)) return;

			ConnectProfile connprofile = null;
			for (int i = 0; i < Mailer.msgWork.ConnProfArr.GetCount(); i++)
				if (string.Compare((string)cmbProfiles.SelectedItem, Mailer.msgWork.ConnProfArr.GetItem(i).Name, true) == 0)
					connprofile = Mailer.msgWork.ConnProfArr.GetItem(i);
			if (connprofile == null)
			{
				Mailer.Mbox("Not found connection profile");
				return;
			}

			Session session = new Session();
			session.msgWork = Mailer.msgWork;
			session.SessionMode = mode;
			session.Xpos = Xpos;
			session.Ypos = Ypos;
			if (mode > 4) session.ServerReplyCmdBuf = mode == 5 ? rule : rule + "=" + emails;
			if (session.InitSession(ref connprofile) != 1)
			{
				Mailer.Mbox("Failed initialize transport");
				return;
			}
			session.delegUpdateConnectionStatus = new Session.UpdateConnectionStatus(UpdateConnStat);
			if (session.DoSpecialSysSession() != 1) return;

			string reply = session.ServerReplyCmdBuf;
			int eq = reply.IndexOf('=');
			if (mode == 4)
				Mailer.msgWork.WriteAccessRules(reply, session.Uid);
			else if (eq > 0)
			{
				RegistryKey r = Registry.LocalMachine.CreateSubKey(Mailer.msgWork.ProgRootKey + "\\AccessRules\\" + reply.Substring(0, eq));
				r.SetValue("Info", reply.Substring(eq + 1));
				r.Close();
			}
			else
				UpdateConnStat(string.Format("Failed, server reply [{0}]", reply));
			LoadRules();
			foreach (ListViewItem it in lvRules.Items) it.Selected = it.Text == rule;
		}

		public void UpdateConnStat(string Buf)
		{
			string s = DateTime.Now.ToString("T", DateTimeFormatInfo.InvariantInfo);
			if (Buf != null && Buf.Length > 0) s = s + " - " + Buf;
			tbConnStatus.AppendText(s + "\r\n");
			tbConnStatus.Update();
		}

		private void lvRules_DoubleClick(object sender, EventArgs e)
		{
			if (lvRules.SelectedItems.Count < 1) return;
			AccessRuleEmails wnd = new AccessRuleEmails();
			wnd.tbAccessRule.Text = lvRules.SelectedItems[0].Text;
			wnd.tbEmails.Text = lvRules.SelectedItems[0].SubItems[1].Text.Replace(";", "\r\n");
			wnd.Show();
		}
	}
}
