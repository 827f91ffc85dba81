using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Zaldebex;

namespace mailer
{
	/// <summary>
	/// "Internet access": the access rules the server sent in SYSTEM messages (registry AccessRules,
	/// see MsgWork.WriteAccessRules), each with its e-mails shown in AccessRuleEmails.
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
		private ListView lvRules = new ListView();

		public EmailAccess()
		{
			Text = (string)Mailer.configurationAppSettings.GetValue("dlgEmailAccess.Text", typeof(string));
			StartPosition = FormStartPosition.Manual;
			ClientSize = new Size(420, 320);
			lvRules.Dock = DockStyle.Fill;
			lvRules.View = View.Details;
			lvRules.FullRowSelect = true;
			lvRules.Columns.Add((string)Mailer.configurationAppSettings.GetValue("lvAccessRules.Rule", typeof(string)), 120);
			lvRules.Columns.Add((string)Mailer.configurationAppSettings.GetValue("lvAccessRules.Emails", typeof(string)), 280);
			lvRules.DoubleClick += new EventHandler(lvRules_DoubleClick);
			Controls.Add(lvRules);
			Load += new EventHandler(EmailAccess_Load);
		}

		private void EmailAccess_Load(object sender, EventArgs e)
		{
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

		private void lvRules_DoubleClick(object sender, EventArgs e)
		{
			if (lvRules.SelectedItems.Count < 1) return;
			AccessRuleEmails wnd = new AccessRuleEmails();
			wnd.tbAccessRule.Text = lvRules.SelectedItems[0].Text;
			wnd.tbEmails.Text = lvRules.SelectedItems[0].SubItems[1].Text.Replace(";", "\r\n").Replace(",", "\r\n");
			wnd.Show();
		}
	}
}
