/*
 * A modal settings dialog for the sender's name and email, a signature text with flags for where
 * it is applied, and the font used for printing. On load it fills the controls from
 * Mailer.msgWork.iniSet and lists the installed font families. On OK it validates the input,
 * writes each value under Mailer.appRootKey in HKEY_LOCAL_MACHINE, and only after every write
 * succeeds copies the values into iniSet and closes with DialogResult.OK. Control captions are
 * read from app settings through AppSettingsReader.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Configuration;

namespace mailer
{
	public class PropertiesDlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Has no DialogResult of its own, so the dialog closes as OK only from btnOK_Click, after
		/// saving.
		/// </summary>
		private System.Windows.Forms.Button btnOK;
		/// <summary>
		/// Its DialogResult of Cancel closes a modally shown dialog with no handler, so nothing is
		/// saved.
		/// </summary>
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TextBox txtSenderEmail;
		private System.Windows.Forms.TextBox txtSenderName;
		private System.Windows.Forms.Button btnClear;
		private System.Windows.Forms.CheckBox cbReply;
		private System.Windows.Forms.RichTextBox rtbSignature;
		private System.Windows.Forms.CheckBox cbForward;
		private System.Windows.Forms.TabControl PropertyTabs;
		private System.Windows.Forms.TabPage tabPageSender;
		private System.Windows.Forms.Label lblSenderEmail;
		private System.Windows.Forms.Label lblSenderName;
		private System.Windows.Forms.TabPage tabPageSignature;
		private System.Windows.Forms.TabPage tabPageFontPrn;
		/// <summary>
		/// Editable rather than a drop-down list, so any text can be typed here; btnOK_Click parses
		/// it as an integer.
		/// </summary>
		private System.Windows.Forms.ComboBox cmboxFontSize;
		private System.Windows.Forms.Label lblFontSizeForPrn;
		private System.Windows.Forms.Label lblFontNameForPrn;
		/// <summary>
		/// A drop-down list, so it can hold only the font family names added in PropertiesDlg_Load.
		/// </summary>
		private System.Windows.Forms.ComboBox cmboxFontName;
		private System.Windows.Forms.FontDialog fontDialog1;
		private System.ComponentModel.Container components = null;

		public PropertiesDlg()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Configuration.AppSettingsReader configurationAppSettings = new System.Configuration.AppSettingsReader();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.tabPageSender = new System.Windows.Forms.TabPage();
			this.lblSenderEmail = new System.Windows.Forms.Label();
			this.lblSenderName = new System.Windows.Forms.Label();
			this.txtSenderEmail = new System.Windows.Forms.TextBox();
			this.txtSenderName = new System.Windows.Forms.TextBox();
			this.tabPageSignature = new System.Windows.Forms.TabPage();
			this.btnClear = new System.Windows.Forms.Button();
			this.cbReply = new System.Windows.Forms.CheckBox();
			this.rtbSignature = new System.Windows.Forms.RichTextBox();
			this.cbForward = new System.Windows.Forms.CheckBox();
			this.PropertyTabs = new System.Windows.Forms.TabControl();
			this.tabPageFontPrn = new System.Windows.Forms.TabPage();
			this.fontDialog1 = new System.Windows.Forms.FontDialog();
			this.cmboxFontName = new System.Windows.Forms.ComboBox();
			this.lblFontNameForPrn = new System.Windows.Forms.Label();
			this.lblFontSizeForPrn = new System.Windows.Forms.Label();
			this.cmboxFontSize = new System.Windows.Forms.ComboBox();
			this.tabPageSender.SuspendLayout();
			this.tabPageSignature.SuspendLayout();
			this.PropertyTabs.SuspendLayout();
			this.tabPageFontPrn.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(272, 240);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = ((string)(configurationAppSettings.GetValue("btnOK.Text", typeof(string))));
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(368, 240);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = ((string)(configurationAppSettings.GetValue("btnCancel.Text", typeof(string))));
			// 
			// tabPageSender
			// 
			this.tabPageSender.Controls.Add(this.lblSenderEmail);
			this.tabPageSender.Controls.Add(this.lblSenderName);
			this.tabPageSender.Controls.Add(this.txtSenderEmail);
			this.tabPageSender.Controls.Add(this.txtSenderName);
			this.tabPageSender.Location = new System.Drawing.Point(4, 22);
			this.tabPageSender.Name = "tabPageSender";
			this.tabPageSender.Size = new System.Drawing.Size(448, 206);
			this.tabPageSender.TabIndex = 1;
			this.tabPageSender.Text = ((string)(configurationAppSettings.GetValue("tabSenderInfo.Text", typeof(string))));
			// 
			// lblSenderEmail
			// 
			this.lblSenderEmail.Location = new System.Drawing.Point(8, 64);
			this.lblSenderEmail.Name = "lblSenderEmail";
			this.lblSenderEmail.Size = new System.Drawing.Size(112, 16);
			this.lblSenderEmail.TabIndex = 4;
			this.lblSenderEmail.Text = ((string)(configurationAppSettings.GetValue("lblSenderEmailAddress.Text", typeof(string))));
			// 
			// lblSenderName
			// 
			this.lblSenderName.Location = new System.Drawing.Point(8, 16);
			this.lblSenderName.Name = "lblSenderName";
			this.lblSenderName.Size = new System.Drawing.Size(112, 16);
			this.lblSenderName.TabIndex = 3;
			this.lblSenderName.Text = ((string)(configurationAppSettings.GetValue("lblSenderName.Text", typeof(string))));
			// 
			// txtSenderEmail
			// 
			this.txtSenderEmail.Location = new System.Drawing.Point(120, 64);
			this.txtSenderEmail.Name = "txtSenderEmail";
			this.txtSenderEmail.Size = new System.Drawing.Size(240, 21);
			this.txtSenderEmail.TabIndex = 1;
			// 
			// txtSenderName
			// 
			this.txtSenderName.Location = new System.Drawing.Point(120, 16);
			this.txtSenderName.Name = "txtSenderName";
			this.txtSenderName.Size = new System.Drawing.Size(240, 21);
			this.txtSenderName.TabIndex = 0;
			// 
			// tabPageSignature
			// 
			this.tabPageSignature.Controls.Add(this.btnClear);
			this.tabPageSignature.Controls.Add(this.cbReply);
			this.tabPageSignature.Controls.Add(this.rtbSignature);
			this.tabPageSignature.Controls.Add(this.cbForward);
			this.tabPageSignature.Location = new System.Drawing.Point(4, 22);
			this.tabPageSignature.Name = "tabPageSignature";
			this.tabPageSignature.Size = new System.Drawing.Size(448, 206);
			this.tabPageSignature.TabIndex = 0;
			this.tabPageSignature.Text = ((string)(configurationAppSettings.GetValue("tabSignature.Text", typeof(string))));
			// 
			// btnClear
			// 
			this.btnClear.Location = new System.Drawing.Point(344, 160);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(96, 24);
			this.btnClear.TabIndex = 9;
			this.btnClear.Text = ((string)(configurationAppSettings.GetValue("btnClearSignText.Text", typeof(string))));
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// cbReply
			// 
			this.cbReply.Location = new System.Drawing.Point(336, 80);
			this.cbReply.Name = "cbReply";
			this.cbReply.Size = new System.Drawing.Size(112, 56);
			this.cbReply.TabIndex = 6;
			this.cbReply.Text = ((string)(configurationAppSettings.GetValue("cbSignPlaceReply.Text", typeof(string))));
			// 
			// rtbSignature
			// 
			this.rtbSignature.Location = new System.Drawing.Point(0, 8);
			this.rtbSignature.Name = "rtbSignature";
			this.rtbSignature.Size = new System.Drawing.Size(328, 184);
			this.rtbSignature.TabIndex = 4;
			this.rtbSignature.Text = "";
			// 
			// cbForward
			// 
			this.cbForward.Location = new System.Drawing.Point(336, 16);
			this.cbForward.Name = "cbForward";
			this.cbForward.Size = new System.Drawing.Size(120, 64);
			this.cbForward.TabIndex = 5;
			this.cbForward.Text = ((string)(configurationAppSettings.GetValue("cbSignPlaceForward.Text", typeof(string))));
			// 
			// PropertyTabs
			// 
			this.PropertyTabs.Controls.Add(this.tabPageSender);
			this.PropertyTabs.Controls.Add(this.tabPageSignature);
			this.PropertyTabs.Controls.Add(this.tabPageFontPrn);
			this.PropertyTabs.ItemSize = new System.Drawing.Size(66, 18);
			this.PropertyTabs.Location = new System.Drawing.Point(0, 0);
			this.PropertyTabs.Name = "PropertyTabs";
			this.PropertyTabs.SelectedIndex = 0;
			this.PropertyTabs.Size = new System.Drawing.Size(456, 232);
			this.PropertyTabs.TabIndex = 0;
			// 
			// tabPageFontPrn
			// 
			this.tabPageFontPrn.BackColor = System.Drawing.SystemColors.Control;
			this.tabPageFontPrn.Controls.Add(this.cmboxFontSize);
			this.tabPageFontPrn.Controls.Add(this.lblFontSizeForPrn);
			this.tabPageFontPrn.Controls.Add(this.lblFontNameForPrn);
			this.tabPageFontPrn.Controls.Add(this.cmboxFontName);
			this.tabPageFontPrn.Location = new System.Drawing.Point(4, 22);
			this.tabPageFontPrn.Name = "tabPageFontPrn";
			this.tabPageFontPrn.Size = new System.Drawing.Size(448, 206);
			this.tabPageFontPrn.TabIndex = 2;
			this.tabPageFontPrn.Text = ((string)(configurationAppSettings.GetValue("tabPrinting.Text", typeof(string))));
			// 
			// cmboxFontName
			// 
			this.cmboxFontName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmboxFontName.FormattingEnabled = true;
			this.cmboxFontName.Location = new System.Drawing.Point(8, 33);
			this.cmboxFontName.Name = "cmboxFontName";
			this.cmboxFontName.Size = new System.Drawing.Size(270, 21);
			this.cmboxFontName.TabIndex = 0;
			// 
			// lblFontNameForPrn
			// 
			this.lblFontNameForPrn.AutoSize = true;
			this.lblFontNameForPrn.Location = new System.Drawing.Point(8, 14);
			this.lblFontNameForPrn.Name = "lblFontNameForPrn";
			this.lblFontNameForPrn.Size = new System.Drawing.Size(114, 13);
			this.lblFontNameForPrn.TabIndex = 1;
			this.lblFontNameForPrn.Text = ((string)(configurationAppSettings.GetValue("lblFontNameForPrn.Text", typeof(string))));
			// 
			// lblFontSizeForPrn
			// 
			this.lblFontSizeForPrn.AutoSize = true;
			this.lblFontSizeForPrn.Location = new System.Drawing.Point(8, 67);
			this.lblFontSizeForPrn.Name = "lblFontSizeForPrn";
			this.lblFontSizeForPrn.Size = new System.Drawing.Size(102, 13);
			this.lblFontSizeForPrn.TabIndex = 2;
			this.lblFontSizeForPrn.Text = ((string)(configurationAppSettings.GetValue("lblFontSizeForPrn.Text", typeof(string))));
			// 
			// cmboxFontSize
			// 
			this.cmboxFontSize.FormattingEnabled = true;
			this.cmboxFontSize.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16"});
			this.cmboxFontSize.Location = new System.Drawing.Point(11, 92);
			this.cmboxFontSize.Name = "cmboxFontSize";
			this.cmboxFontSize.Size = new System.Drawing.Size(51, 21);
			this.cmboxFontSize.TabIndex = 3;
			// 
			// PropertiesDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(456, 270);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.PropertyTabs);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "PropertiesDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = ((string)(configurationAppSettings.GetValue("PropertiesDlg.Text", typeof(string))));
			this.Load += new System.EventHandler(this.PropertiesDlg_Load);
			this.tabPageSender.ResumeLayout(false);
			this.tabPageSender.PerformLayout();
			this.tabPageSignature.ResumeLayout(false);
			this.PropertyTabs.ResumeLayout(false);
			this.tabPageFontPrn.ResumeLayout(false);
			this.tabPageFontPrn.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		private void PropertiesDlg_Load(object sender, System.EventArgs e)
		{
			this.txtSenderName.Text = Mailer.msgWork.iniSet.SenderName;
			this.txtSenderEmail.Text = Mailer.msgWork.iniSet.SenderMail;
			this.cmboxFontSize.Text = Mailer.msgWork.iniSet.PrnFntSize.ToString();
			// AppendText adds to the box's content, which starts empty after InitializeComponent.
			this.rtbSignature.AppendText(Mailer.msgWork.iniSet.MsgSignatureText);
			// MsgSignType encodes the two checkboxes: 1 is reply only, 2 is forward only, 3 is
			// both, and any other value is neither. btnOK_Click writes back the same codes.
			if (Mailer.msgWork.iniSet.MsgSignType == 1) { this.cbReply.Checked = true; this.cbForward.Checked = false; }
			else if (Mailer.msgWork.iniSet.MsgSignType == 2) { this.cbReply.Checked = false; this.cbForward.Checked = true; }
			else if (Mailer.msgWork.iniSet.MsgSignType == 3) { this.cbReply.Checked = true; this.cbForward.Checked = true; }
            else { this.cbReply.Checked = false; this.cbForward.Checked = false; }

			System.Drawing.Text.InstalledFontCollection instFonts = new System.Drawing.Text.InstalledFontCollection();
			foreach (System.Drawing.FontFamily ff in instFonts.Families)
				this.cmboxFontName.Items.Add(ff.Name);
			// FindString returns the first item whose name starts with the stored name, ignoring
			// case. If it returns -1, nothing is selected, the font name stays empty, and OK will
			// refuse to save.
			int	pos = this.cmboxFontName.FindString(Mailer.msgWork.iniSet.PrnFntName);
			if (pos >= 0) this.cmboxFontName.SelectedIndex = pos;
		}

		private void btnClear_Click(object sender, System.EventArgs e)
		{
			// This only resets the controls; nothing is stored until OK.
			this.rtbSignature.Clear();
			this.cbReply.Checked = false; this.cbForward.Checked = false;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Stays 0 when neither checkbox is ticked, matching the "neither" case on load.
			int iSignPos      = 0;
			// Passed by ref to ConvertStrToInt, which supplies the parsed size.
			int iPrnFontSize  = 10;
			string strErr     = "";
			if (this.cbReply.Checked && !this.cbForward.Checked) iSignPos = 1;
			else if (!this.cbReply.Checked && this.cbForward.Checked) iSignPos = 2;
			else if (this.cbReply.Checked && this.cbForward.Checked) iSignPos = 3;

			// The checks run in order: name, email, then font name are tested for emptiness, then
			// the email format. The first failure shows a message and leaves the dialog open for
			// correction.
			if (this.txtSenderName.Text.Length < 1) 
			{ 
				Mailer.Mbox("Please enter sender Name"); return;
            }

			if (this.txtSenderEmail.Text.Length < 1) 
			{ 
				Mailer.Mbox("Please enter sender Email");
				return; 
			}

			if (this.cmboxFontName.Text.Length < 1) 
			{ 
				Mailer.Mbox("Please enter Font name for printing"); return;
			}

			if (!Mailer.msgWork.IsValidEmail(this.txtSenderEmail.Text))
			{
				Mailer.Mbox("Please enter correct sender Email");
				return;
			}

			// Opened writable; OpenSubKey returns null when the key does not exist.
			Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Mailer.appRootKey, true);		
			
			if (regKey == null) 
			{ 
				Mailer.Mbox( "Failed open registry key {0}", Mailer.appRootKey);
				return; 
			}

			// Values are written one by one. A failure returns after the earlier values are
			// already stored, so the registry can hold a partial update while iniSet is unchanged.
			if (!scutil.WorkRegistry.SetStringVal(ref regKey,
												  "SenderName",
												  this.txtSenderName.Text,
												  ref strErr))
			{
				Mailer.Mbox(string.Format("Failed set registry value, error: {0}", strErr));
				return;
			}
			
			if (!scutil.WorkRegistry.SetStringVal(ref regKey,
												  "SenderMail",
												  this.txtSenderEmail.Text,
												  ref strErr))
			{
				Mailer.Mbox(string.Format("Failed set registry value, error: {0}", strErr));
				return;
			}
			
			if (!scutil.WorkRegistry.SetStringVal(ref regKey,
				"SignText",
				this.rtbSignature.Text,
				ref strErr))
			{
				Mailer.Mbox(string.Format("Failed set registry value, error: {0}", strErr));
				return;
			}

			if (!scutil.WorkRegistry.SetDwordVal(ref regKey,
												 "SignPlaceType",
												 iSignPos,
												 ref strErr))
			{
				Mailer.Mbox(string.Format("Failed set registry value, error: {0}", strErr));
				return;
			}

			if (!scutil.WorkRegistry.SetStringVal(ref regKey,
												  "PrnFontName",
												  this.cmboxFontName.Text,
												  ref strErr))
			{
				Mailer.Mbox(string.Format("Failed set registry value, error: {0}", strErr));
				return;
			}

			// An empty size is set to "10" in the box itself before parsing. Because this runs
			// after the font name is written, a bad size leaves the new name already stored.
			if (this.cmboxFontSize.Text.Length < 1) this.cmboxFontSize.Text = "10";
			if (!scutil.DataString.ConvertStrToInt(this.cmboxFontSize.Text, 
				ref iPrnFontSize, 
				ref strErr))
			{
				Mailer.Mbox(string.Format("Incorrect font size value, error: {0}", strErr));
				return;
			}

			if (!scutil.WorkRegistry.SetDwordVal(ref regKey,
												 "PrnFontSize",
												 iPrnFontSize,
												 ref strErr))
			{
				Mailer.Mbox(string.Format("Failed set registry value, error: {0}", strErr));
				return;
			}

			// The in-memory settings change only once every registry write has succeeded.
			Mailer.msgWork.iniSet.SenderName = this.txtSenderName.Text;
			Mailer.msgWork.iniSet.SenderMail = this.txtSenderEmail.Text;
			Mailer.msgWork.iniSet.MsgSignatureText = this.rtbSignature.Text;
			Mailer.msgWork.iniSet.MsgSignType = iSignPos;
			Mailer.msgWork.iniSet.PrnFntSize = iPrnFontSize;
			Mailer.msgWork.iniSet.PrnFntName = this.cmboxFontName.Text;
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Close();
		}
	}
}
