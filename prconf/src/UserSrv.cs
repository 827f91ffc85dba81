/*
 * A dialog for adding or editing one user on the mail server: name, mailbox path, maximum outgoing
 * message size, email addresses and two flags. The caller sets Edit, OldName, emails and EditIndex
 * before showing it, and UserSrv_Load uses them to fill the address box. Pressing OK validates the
 * input against the users in radmWork.UsrsArr and builds one command string. It sends that string
 * through radmWork inside a session opened by msgWork, then reads the reply. Only a reply that
 * passes the send step lets the dialog close with OK.
 */
using System;
using System.Drawing;
using System.Configuration;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime;
using scutil;
using Zaldebex;

namespace prconf
{
	public class UserSrv : System.Windows.Forms.Form
	{
		public System.Windows.Forms.TextBox tbName;
		private System.Windows.Forms.Label lblUsrName;
		private System.Windows.Forms.Label lblMboxPath;
		public System.Windows.Forms.TextBox tbMboxPath;
		private System.Windows.Forms.Label lblUserMaxMsgSize;
		public System.Windows.Forms.TextBox tbMaxMsgSize;
		private System.Windows.Forms.TextBox tbEmailList;
		private System.Windows.Forms.Label lblUserEmailList;
		private System.Windows.Forms.Button btnCnacel;
		private System.Windows.Forms.Button btnOK;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// True when an existing user is being changed; it selects command "015" and the
		/// duplicate-skip rule.
		/// </summary>
		public bool Edit = false;
		private System.Windows.Forms.Label lblUserPassword;
		public System.Windows.Forms.TextBox tbPassw;
		public System.Windows.Forms.CheckBox chkbAllowSendExternal;
		public System.Windows.Forms.CheckBox chkbEnable;

		public RadmSockFn radmWork = new RadmSockFn();
		/// <summary>
		/// Name the user had before editing, sent as the first field so the server can find the
		/// user.
		/// </summary>
		public string OldName = "";
		/// <summary>
		/// Semicolon-separated addresses: read on load in edit mode, and rebuilt on OK as the value
		/// sent.
		/// </summary>
		public string emails = "";
		/// <summary>
		/// Position in radmWork.UsrsArr of the user being edited; -1 means no entry is skipped.
		/// </summary>
		public int EditIndex = -1;
		public MsgWork msgWork = new MsgWork();

		public UserSrv()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Configuration.AppSettingsReader resources = new System.Configuration.AppSettingsReader();
            System.ComponentModel.ComponentResourceManager resources2 = new System.ComponentModel.ComponentResourceManager(typeof(UserSrv));
            this.tbName = new System.Windows.Forms.TextBox();
            this.lblUsrName = new System.Windows.Forms.Label();
            this.lblMboxPath = new System.Windows.Forms.Label();
            this.tbMboxPath = new System.Windows.Forms.TextBox();
            this.lblUserMaxMsgSize = new System.Windows.Forms.Label();
            this.tbMaxMsgSize = new System.Windows.Forms.TextBox();
            this.tbEmailList = new System.Windows.Forms.TextBox();
            this.lblUserEmailList = new System.Windows.Forms.Label();
            this.btnCnacel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblUserPassword = new System.Windows.Forms.Label();
            this.tbPassw = new System.Windows.Forms.TextBox();
            this.chkbAllowSendExternal = new System.Windows.Forms.CheckBox();
            this.chkbEnable = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(8, 48);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(280, 20);
            this.tbName.TabIndex = 0;
            this.tbName.TextChanged += new System.EventHandler(this.tbName_TextChanged);
            // 
            // lblUsrName
            // 
            this.lblUsrName.Location = new System.Drawing.Point(8, 32);
            this.lblUsrName.Name = "lblUsrName";
            this.lblUsrName.Size = new System.Drawing.Size(232, 16);
            this.lblUsrName.TabIndex = 3;
            this.lblUsrName.Text = ((string)(resources.GetValue("lblSrvUsrName.Text", typeof(string))));
            // 
            // lblMboxPath
            // 
            this.lblMboxPath.Location = new System.Drawing.Point(8, 80);
            this.lblMboxPath.Name = "lblMboxPath";
            this.lblMboxPath.Size = new System.Drawing.Size(272, 16);
            this.lblMboxPath.TabIndex = 4;
            this.lblMboxPath.Text = ((string)(resources.GetValue("lblSrvUsrMboxPath.Text", typeof(string))));
            // 
            // tbMboxPath
            // 
            this.tbMboxPath.Location = new System.Drawing.Point(8, 96);
            this.tbMboxPath.Name = "tbMboxPath";
            this.tbMboxPath.ReadOnly = true;
            this.tbMboxPath.Size = new System.Drawing.Size(280, 20);
            this.tbMboxPath.TabIndex = 1;
            // 
            // lblUserMaxMsgSize
            // 
            this.lblUserMaxMsgSize.Location = new System.Drawing.Point(8, 176);
            this.lblUserMaxMsgSize.Name = "lblUserMaxMsgSize";
            this.lblUserMaxMsgSize.Size = new System.Drawing.Size(200, 32);
            this.lblUserMaxMsgSize.TabIndex = 6;
            this.lblUserMaxMsgSize.Text = ((string)(resources.GetValue("lblSrvUserMaxMsgSize.Text", typeof(string))));
            // 
            // tbMaxMsgSize
            // 
            this.tbMaxMsgSize.Location = new System.Drawing.Point(216, 176);
            this.tbMaxMsgSize.Name = "tbMaxMsgSize";
            this.tbMaxMsgSize.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tbMaxMsgSize.Size = new System.Drawing.Size(72, 20);
            this.tbMaxMsgSize.TabIndex = 3;
            this.tbMaxMsgSize.Text = "0";
            // 
            // tbEmailList
            // 
            this.tbEmailList.Location = new System.Drawing.Point(8, 256);
            this.tbEmailList.Multiline = true;
            this.tbEmailList.Name = "tbEmailList";
            this.tbEmailList.Size = new System.Drawing.Size(280, 120);
            this.tbEmailList.TabIndex = 4;
            // 
            // lblUserEmailList
            // 
            this.lblUserEmailList.Location = new System.Drawing.Point(8, 240);
            this.lblUserEmailList.Name = "lblUserEmailList";
            this.lblUserEmailList.Size = new System.Drawing.Size(272, 24);
            this.lblUserEmailList.TabIndex = 9;
            this.lblUserEmailList.Text = ((string)(resources.GetValue("lblSrvUserEmailList.Text", typeof(string))));
            // 
            // btnCnacel
            // 
            this.btnCnacel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCnacel.Location = new System.Drawing.Point(216, 384);
            this.btnCnacel.Name = "btnCnacel";
            this.btnCnacel.Size = new System.Drawing.Size(75, 23);
            this.btnCnacel.TabIndex = 6;
            this.btnCnacel.Text = ((string)(resources.GetValue("btnCancel.Text", typeof(string))));
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(8, 384);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnOK.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnOK_MouseDown);
            // 
            // lblUserPassword
            // 
            this.lblUserPassword.Location = new System.Drawing.Point(8, 128);
            this.lblUserPassword.Name = "lblUserPassword";
            this.lblUserPassword.Size = new System.Drawing.Size(168, 16);
            this.lblUserPassword.TabIndex = 12;
            this.lblUserPassword.Text = ((string)(resources.GetValue("lblUserPassword.Text", typeof(string))));
            this.lblUserPassword.Visible = false;
            // 
            // tbPassw
            // 
            this.tbPassw.Location = new System.Drawing.Point(8, 144);
            this.tbPassw.Name = "tbPassw";
            this.tbPassw.Size = new System.Drawing.Size(280, 20);
            this.tbPassw.TabIndex = 2;
            this.tbPassw.Visible = false;
            // 
            // chkbAllowSendExternal
            // 
            this.chkbAllowSendExternal.Location = new System.Drawing.Point(8, 216);
            this.chkbAllowSendExternal.Name = "chkbAllowSendExternal";
            this.chkbAllowSendExternal.Size = new System.Drawing.Size(256, 16);
            this.chkbAllowSendExternal.TabIndex = 13;
            this.chkbAllowSendExternal.Text = ((string)(resources.GetValue("chkbAllowSendExternal.Text", typeof(string))));
            // 
            // chkbEnable
            // 
            this.chkbEnable.Location = new System.Drawing.Point(8, 8);
            this.chkbEnable.Name = "chkbEnable";
            this.chkbEnable.Size = new System.Drawing.Size(104, 16);
            this.chkbEnable.TabIndex = 14;
            this.chkbEnable.Text = ((string)(resources.GetValue("chkbEnable.Text", typeof(string))));
            // 
            // UserSrv
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(296, 415);
            this.Controls.Add(this.chkbEnable);
            this.Controls.Add(this.chkbAllowSendExternal);
            this.Controls.Add(this.tbPassw);
            this.Controls.Add(this.tbEmailList);
            this.Controls.Add(this.tbMaxMsgSize);
            this.Controls.Add(this.tbMboxPath);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.lblUserPassword);
            this.Controls.Add(this.btnCnacel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblUserEmailList);
            this.Controls.Add(this.lblUserMaxMsgSize);
            this.Controls.Add(this.lblMboxPath);
            this.Controls.Add(this.lblUsrName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources2.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "UserSrv";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = ((string)(resources.GetValue("DlgNameUserSrv.Text", typeof(string))));
            this.Load += new System.EventHandler(this.UserSrv_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		public static void Mbox(string buf)
		{
			// Shared by all validation and error paths; the dialog stays open after it.
			MessageBox.Show(buf, "FleetMail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		private void UserSrv_Load(object sender, System.EventArgs e)
		{
			if (Edit == false) {
				// When adding, the path starts as the users directory; typing a name appends it in
				// tbName_TextChanged.
				tbMboxPath.Text = radmWork.UsersDir;
			}
			else {
				if (emails.Length > 0) {
					// Each semicolon-separated address becomes one line, e.g. "a@x;b@y" fills two
					// lines.
					SplitArrayList emlArr2 = new SplitArrayList(emails, ";");

					string[] Lines = new string[emlArr2.GetCount()];
					for (int n = 0; n < emlArr2.GetCount(); n ++) {
						Lines[n] = emlArr2.GetItem(n);
					}

					tbEmailList.Lines = Lines;

					// Cleared so that OK rebuilds the list from the text box instead of appending
					// to the old value.
					emails = "";
				}

				// An index outside the list is reset to -1, so every user is checked for
				// duplicates.
				if (EditIndex >= radmWork.UsrsArr.GetCount()) {
					EditIndex = -1;
				}
			}
		}

		private void tbName_TextChanged(object sender, System.EventArgs e)
		{
			// For example, UsersDir "D:\mail" and name "ann" give "D:\mail\ann".
			tbMboxPath.Text = radmWork.UsersDir + "\\" + tbName.Text;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// This runs on MouseDown, not Click. Only the last step sets btnOK.DialogResult, so the
		/// click that follows closes the dialog with OK. Every early return leaves it at None and
		/// keeps the dialog open.
		/// </summary>
		private void btnOK_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int n = 0;

			if (tbName.Text.Length < 1) {
				Mbox("Please enter User Name");
				return;
			}

			for (n = 0; n < radmWork.UsrsArr.GetCount(); n ++) {
				// Skip the user being edited so its own name is not reported as a duplicate. When
				// adding, or when EditIndex is -1, every user is compared. The match ignores case.
				if ((Edit == false) || (EditIndex < 0) || (EditIndex != n)) {
					if (String.Compare(radmWork.UsrsArr.GetItem(n).Name, tbName.Text, true) == 0) {
						Mbox(String.Format("User \"{0}\" already exist, please enter another name", tbName.Text));
						return;
					}
				}
			}

			if (tbMaxMsgSize.Text.Length < 1) {
				Mbox("Please enter Max. size for outgoing messages");
				return;
			}

			string s = "";
			int i_size = 0;
			// The parsed number is only checked here; the text of tbMaxMsgSize is what goes into
			// the command.
			if (DataString.ConvertStrToInt(tbMaxMsgSize.Text, ref i_size, ref s) == false) {
				Mbox("Please enter correct Max. size for outgoing messages");
				return;
			}

			if (tbEmailList.Lines.Length < 1) {
				Mbox("Please enter at least one Email address");
				return;
			}

			emails = "";
			string[] Lines = tbEmailList.Lines;
			for (n = 0; n < tbEmailList.Lines.Length; n ++) {

				// Lines shorter than two characters are skipped. If every line is skipped, emails
				// stays empty and the check below rejects it.
				if (Lines[n].Length < 2) continue;

				for (int m = 0; m < radmWork.UsrsArr.GetCount(); m ++) {
					// Same rule as for names: the edited user's own addresses are not counted as
					// duplicates.
					if ((Edit == false) || (EditIndex < 0) || (EditIndex != m)) {
						SplitArrayList emlArr = new SplitArrayList(radmWork.UsrsArr.GetItem(m).Email, ";");

						for (int k = 0; k < emlArr.GetCount(); k ++) {
							if (String.Compare(emlArr.GetItem(k), Lines[n], true) == 0) {
								Mbox(String.Format("Email address \"{0}\" already exist for user \"{1}\", please enter another address", Lines[n], radmWork.UsrsArr.GetItem(m).Name));
								return;
							}
						}
					}
				}

				// Kept lines are joined with ';', so lines "a@x", "b", "c@y" give "a@x;c@y",
				// because "b" is under two characters.
				if (emails.Length < 1) {
					emails += Lines[n];
				}
				else {
					emails += String.Format(";{0}", Lines[n]);
				}
			}

			if (emails.Length < 1) {
				Mbox("Please enter at least one Email address");
				return;
			}

			// "015" is sent when editing. When adding, the old name sent is the new name.
			string options = "014";
			if (Edit) {
				options = "015";
			}
			else {
				OldName = tbName.Text;
			}

			string buf = String.Format("{0}\u0005{1}\u0001{2}\u0001{3}\u0001{4}\u0001{5}\u0001{6}\u0001{7}", 
				options, 
				OldName, 
				tbName.Text, 
				emails, 
				" ", 
				tbMaxMsgSize.Text, 
				Convert.ToInt32(chkbAllowSendExternal.Checked), 
				Convert.ToInt32(chkbEnable.Checked));

			string resStr = "";

			// If no session can be entered, nothing is sent and the dialog stays open without a
			// message.
			if (msgWork.EnterRadmSess() == false) {
				return;
			}

			// A result of zero or less is a failure, and radmWork.retErr holds its text.
			n = radmWork.ProcessCmd(buf, ref resStr);

			// Cleared before the result checks so the failure return also ends the session.
			msgWork.IsRunSrvRadmSess = false;

			if (n <= 0) {
				Mbox(String.Format("Failed add User at FleetMail Server Light, error: {0}", radmWork.retErr));
				return;
			}

			SplitArrayList resArr = new SplitArrayList(resStr, "\u0001");

			for (n = 0; n < resArr.GetCount(); n ++) {
				if (resArr.GetItem(n).Length < 1) continue;

				// Each reply field starts with a status character. "0" means an error, with its
				// message after it.
				options = resArr.GetItem(n).Substring(0, 1);
				// An error field is shown, but the loop goes on and the dialog still closes with
				// OK.
				if (options == "0") {
					Mbox(String.Format("Error when processing, {0}", resArr.GetItem(n).Substring(1)));
					continue;
				}

				// Field 3 carries the mailbox path as the server returned it.
				if (n == 3) {
					tbMboxPath.Text = resArr.GetItem(n).Substring(1);
				}
			}

			btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			// Repaints so a mailbox path set from the reply is visible before the dialog closes.
			this.Update();
		}
	}
}
