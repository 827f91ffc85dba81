/*
 * Modal dialog that collects criteria for filtering or finding mail messages: address text with
 * sender and recipient checks, subject text, an attachment flag, a date condition with one or two
 * pickers, and a scope chosen by three radio buttons. Filter_Load replaces captions with strings
 * from Mailer.configurationAppSettings and picks the title and icon by whether the filter radio
 * button is enabled, so a caller disables it before showing the form to get find mode. Event
 * handlers keep picker visibility, the subfolder checkbox and the title and icon in step with the
 * selections. Callers read the public controls afterwards and check doOK.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace mailer
{
	/// <summary>
	/// Dialog for general filtering support
	/// </summary>
	public class Filter : System.Windows.Forms.Form
	{
		public System.Windows.Forms.CheckBox chkBoxFltMsgFindSender;
		public System.Windows.Forms.CheckBox chkBoxFltMsgFindRcp;
		private System.Windows.Forms.GroupBox grBoxFltMsgDlgEmailAddr;
		public System.Windows.Forms.TextBox txtBoxEmailFltMsg;
		private System.Windows.Forms.Label lblFltMsgSubj;
		public System.Windows.Forms.TextBox txtBoxFltSubject;
		public System.Windows.Forms.CheckBox chkBoxFltMsgHasAttach;
		public System.Windows.Forms.ComboBox cmBoxFltMsgDateSelect;
		private System.Windows.Forms.Label lblFltMsgDate;
		public System.Windows.Forms.DateTimePicker dateTimePickerFltMsgDate1;
		public System.Windows.Forms.DateTimePicker dateTimePickerFltMsgDate2;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblFilterAddrText;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblFltMsgParams;
		public System.Windows.Forms.RadioButton radBtnFilterMsgInCurrFld;
		public System.Windows.Forms.RadioButton radBtnFindMsgInCurrFld;
		public System.Windows.Forms.RadioButton radBtnFindMsgInAllFld;
		public System.Windows.Forms.CheckBox chkBoxFingInSubfold;
		private System.Windows.Forms.ImageList imageList1;
		/// <summary>
		/// Set true only by btnOK_Click after its check passes; stays false on Cancel or when the
		/// window is closed, so the caller tests it after the dialog closes.
		/// </summary>
		public bool doOK = false;

		private System.ComponentModel.IContainer components = null;

		public Filter()
		{
			InitializeComponent();
		}

		private void Filter_Load(object sender, System.EventArgs e)
		{
			// Localize
			chkBoxFltMsgFindSender.Text = (string)Mailer.configurationAppSettings.GetValue("chkBoxFltMsgFindSender.Text", typeof(System.String));
			chkBoxFltMsgFindRcp.Text = (string)Mailer.configurationAppSettings.GetValue("chkBoxFltMsgFindRcp.Text", typeof(System.String));
			grBoxFltMsgDlgEmailAddr.Text = (string)Mailer.configurationAppSettings.GetValue("grBoxFltMsgDlgEmailAddr.Text", typeof(System.String));
			lblFltMsgSubj.Text = (string)Mailer.configurationAppSettings.GetValue("lblFltMsgSubj.Text", typeof(System.String));
			chkBoxFltMsgHasAttach.Text = (string)Mailer.configurationAppSettings.GetValue("chkBoxFltMsgHasAttach.Text", typeof(System.String));
			lblFltMsgDate.Text = (string)Mailer.configurationAppSettings.GetValue("lblFltMsgDate.Text", typeof(System.String));
			lblFilterAddrText.Text = (string)Mailer.configurationAppSettings.GetValue("lblFilterAddrText.Text", typeof(System.String));
			radBtnFilterMsgInCurrFld.Text = (string)Mailer.configurationAppSettings.GetValue("radBtnFilterMsgInCurrFld.Text", typeof(System.String));		
			radBtnFindMsgInCurrFld.Text = (string)Mailer.configurationAppSettings.GetValue("radBtnFindMsgInCurrFld.Text", typeof(System.String));		
			radBtnFindMsgInAllFld.Text = (string)Mailer.configurationAppSettings.GetValue("radBtnFindMsgInAllFld.Text", typeof(System.String));
			lblFltMsgParams.Text = (string)Mailer.configurationAppSettings.GetValue("lblFltMsgParams.Text", typeof(System.String));		
			chkBoxFingInSubfold.Text = (string)Mailer.configurationAppSettings.GetValue("chkBoxFingInSubfold.Text", typeof(System.String));		
			// Mode is decided by the caller before load: a disabled filter radio button gives the
			// find title and imageList1 image 0 as icon, otherwise the designer icon stays and the
			// filter title is used.
			if(radBtnFilterMsgInCurrFld.Enabled)
			{
				this.Text = (string)Mailer.configurationAppSettings.GetValue("dlgFltMsg.Text", typeof(System.String));
			}
			else
			{
				System.Drawing.Icon icon = 
					System.Drawing.Icon.FromHandle(new System.Drawing.Bitmap(imageList1.Images[0]).GetHicon());
				this.Icon = icon;

				this.Text = (string)Mailer.configurationAppSettings.GetValue("dlgFindMsg.Text", typeof(System.String));
			}

			// Selecting index 0 ("ANY") raises SelectedIndexChanged, whose handler hides both date
			// pickers.
			cmBoxFltMsgDateSelect.SelectedIndex = 0;
			dateTimePickerFltMsgDate1.Visible = false;
			dateTimePickerFltMsgDate1.Visible = false;
			// Checked but disabled until the current-folder find option is selected, which enables
			// it in radBtnFindMsgInCurrFld_CheckedChanged.
			chkBoxFingInSubfold.Checked = true;
			chkBoxFingInSubfold.Enabled = false;
		}

		/// <summary>
		/// Indexes follow the Items order: 1 AFTER and 2 BEFORE need one date, 3 BETWEEN needs two,
		/// and 0 ANY or no selection (-1) hides both; reordering the items breaks this mapping.
		/// </summary>
		private void cmBoxFltMsgDateSelect_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(cmBoxFltMsgDateSelect.SelectedIndex == 1 ||
			   cmBoxFltMsgDateSelect.SelectedIndex == 2)
			{
				dateTimePickerFltMsgDate1.Visible = true;
				dateTimePickerFltMsgDate2.Visible = false;
			}
			else if(cmBoxFltMsgDateSelect.SelectedIndex == 3)
			{
				dateTimePickerFltMsgDate1.Visible = true;
				dateTimePickerFltMsgDate2.Visible = true;
			}
			else
			{
				dateTimePickerFltMsgDate1.Visible = false;
				dateTimePickerFltMsgDate2.Visible = false;
			}
		}

		/// <summary>
		/// Address text is required only when sender or recipient search is on; for example Find
		/// sender checked with empty text shows a message and leaves the dialog open with doOK
		/// false. Subject and dates are not checked.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if((chkBoxFltMsgFindSender.Checked || chkBoxFltMsgFindRcp.Checked)
				&& txtBoxEmailFltMsg.Text.Length < 1)
			{
				Mailer.Mbox("Please ender adrress or part of it to find in the messages");
				return;
			}
			doOK = true;
			Close();
		}

		/// <summary>
		/// Radio buttons sharing the form uncheck each other, so this runs on both transitions and
		/// the subfolder box is enabled only while this option is selected; its Checked value is
		/// left unchanged.
		/// </summary>
		private void radBtnFindMsgInCurrFld_CheckedChanged(object sender, System.EventArgs e)
		{
			if(radBtnFindMsgInCurrFld.Checked)
			{
				chkBoxFingInSubfold.Enabled = true;
			}
			else
			{
				chkBoxFingInSubfold.Enabled = false;
			}
		}

		/// <summary>
		/// Uses imageList1 entry 1 and the dlgFltMsg.Text setting for filter mode, entry 0 and
		/// dlgFindMsg.Text otherwise, matching the choice made in Filter_Load.
		/// </summary>
		private void radBtnFilterMsgInCurrFld_CheckedChanged(object sender, System.EventArgs e)
		{
			if(radBtnFilterMsgInCurrFld.Checked)
			{
				System.Drawing.Icon icon = 
					System.Drawing.Icon.FromHandle(new System.Drawing.Bitmap(imageList1.Images[1]).GetHicon());
				this.Icon = icon;

				this.Text = (string)Mailer.configurationAppSettings.GetValue("dlgFltMsg.Text", typeof(System.String));
			}
			else
			{
				System.Drawing.Icon icon = 
					System.Drawing.Icon.FromHandle(new System.Drawing.Bitmap(imageList1.Images[0]).GetHicon());
				this.Icon = icon;

				this.Text = (string)Mailer.configurationAppSettings.GetValue("dlgFindMsg.Text", typeof(System.String));
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components owns imageList1, so disposing it releases the image list too.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Captions set here are overwritten from settings in Filter_Load. btnCancel carries
		/// DialogResult Cancel and closes a ShowDialog form without touching doOK; btnOK has none,
		/// so its Click handler closes the form itself.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Filter));
			this.chkBoxFltMsgFindSender = new System.Windows.Forms.CheckBox();
			this.chkBoxFltMsgFindRcp = new System.Windows.Forms.CheckBox();
			this.grBoxFltMsgDlgEmailAddr = new System.Windows.Forms.GroupBox();
			this.lblFilterAddrText = new System.Windows.Forms.Label();
			this.txtBoxEmailFltMsg = new System.Windows.Forms.TextBox();
			this.lblFltMsgSubj = new System.Windows.Forms.Label();
			this.txtBoxFltSubject = new System.Windows.Forms.TextBox();
			this.chkBoxFltMsgHasAttach = new System.Windows.Forms.CheckBox();
			this.cmBoxFltMsgDateSelect = new System.Windows.Forms.ComboBox();
			this.lblFltMsgDate = new System.Windows.Forms.Label();
			this.dateTimePickerFltMsgDate1 = new System.Windows.Forms.DateTimePicker();
			this.dateTimePickerFltMsgDate2 = new System.Windows.Forms.DateTimePicker();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblFltMsgParams = new System.Windows.Forms.Label();
			this.radBtnFilterMsgInCurrFld = new System.Windows.Forms.RadioButton();
			this.radBtnFindMsgInCurrFld = new System.Windows.Forms.RadioButton();
			this.radBtnFindMsgInAllFld = new System.Windows.Forms.RadioButton();
			this.chkBoxFingInSubfold = new System.Windows.Forms.CheckBox();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.grBoxFltMsgDlgEmailAddr.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// chkBoxFltMsgFindSender
			// 
			this.chkBoxFltMsgFindSender.AutoSize = true;
			this.chkBoxFltMsgFindSender.Location = new System.Drawing.Point(11, 20);
			this.chkBoxFltMsgFindSender.Name = "chkBoxFltMsgFindSender";
			this.chkBoxFltMsgFindSender.Size = new System.Drawing.Size(81, 17);
			this.chkBoxFltMsgFindSender.TabIndex = 0;
			this.chkBoxFltMsgFindSender.Text = "Find sender";
			this.chkBoxFltMsgFindSender.UseVisualStyleBackColor = true;
			// 
			// chkBoxFltMsgFindRcp
			// 
			this.chkBoxFltMsgFindRcp.AutoSize = true;
			this.chkBoxFltMsgFindRcp.Location = new System.Drawing.Point(11, 41);
			this.chkBoxFltMsgFindRcp.Name = "chkBoxFltMsgFindRcp";
			this.chkBoxFltMsgFindRcp.Size = new System.Drawing.Size(89, 17);
			this.chkBoxFltMsgFindRcp.TabIndex = 1;
			this.chkBoxFltMsgFindRcp.Text = "Find recipient";
			this.chkBoxFltMsgFindRcp.UseVisualStyleBackColor = true;
			// 
			// grBoxFltMsgDlgEmailAddr
			// 
			this.grBoxFltMsgDlgEmailAddr.Controls.Add(this.lblFilterAddrText);
			this.grBoxFltMsgDlgEmailAddr.Controls.Add(this.txtBoxEmailFltMsg);
			this.grBoxFltMsgDlgEmailAddr.Controls.Add(this.chkBoxFltMsgFindSender);
			this.grBoxFltMsgDlgEmailAddr.Controls.Add(this.chkBoxFltMsgFindRcp);
			this.grBoxFltMsgDlgEmailAddr.Location = new System.Drawing.Point(12, 123);
			this.grBoxFltMsgDlgEmailAddr.Name = "grBoxFltMsgDlgEmailAddr";
			this.grBoxFltMsgDlgEmailAddr.Size = new System.Drawing.Size(248, 107);
			this.grBoxFltMsgDlgEmailAddr.TabIndex = 2;
			this.grBoxFltMsgDlgEmailAddr.TabStop = false;
			this.grBoxFltMsgDlgEmailAddr.Text = "Email address";
			// 
			// lblFilterAddrText
			// 
			this.lblFilterAddrText.AutoSize = true;
			this.lblFilterAddrText.Location = new System.Drawing.Point(8, 64);
			this.lblFilterAddrText.Name = "lblFilterAddrText";
			this.lblFilterAddrText.Size = new System.Drawing.Size(69, 13);
			this.lblFilterAddrText.TabIndex = 12;
			this.lblFilterAddrText.Text = "String to find:";
			// 
			// txtBoxEmailFltMsg
			// 
			this.txtBoxEmailFltMsg.Location = new System.Drawing.Point(11, 81);
			this.txtBoxEmailFltMsg.Name = "txtBoxEmailFltMsg";
			this.txtBoxEmailFltMsg.Size = new System.Drawing.Size(231, 20);
			this.txtBoxEmailFltMsg.TabIndex = 2;
			// 
			// lblFltMsgSubj
			// 
			this.lblFltMsgSubj.AutoSize = true;
			this.lblFltMsgSubj.Location = new System.Drawing.Point(12, 233);
			this.lblFltMsgSubj.Name = "lblFltMsgSubj";
			this.lblFltMsgSubj.Size = new System.Drawing.Size(87, 13);
			this.lblFltMsgSubj.TabIndex = 3;
			this.lblFltMsgSubj.Text = "Message subject";
			// 
			// txtBoxFltSubject
			// 
			this.txtBoxFltSubject.Location = new System.Drawing.Point(15, 249);
			this.txtBoxFltSubject.Name = "txtBoxFltSubject";
			this.txtBoxFltSubject.Size = new System.Drawing.Size(245, 20);
			this.txtBoxFltSubject.TabIndex = 4;
			// 
			// chkBoxFltMsgHasAttach
			// 
			this.chkBoxFltMsgHasAttach.Location = new System.Drawing.Point(277, 241);
			this.chkBoxFltMsgHasAttach.Name = "chkBoxFltMsgHasAttach";
			this.chkBoxFltMsgHasAttach.Size = new System.Drawing.Size(121, 36);
			this.chkBoxFltMsgHasAttach.TabIndex = 5;
			this.chkBoxFltMsgHasAttach.Text = "Message has attachments";
			this.chkBoxFltMsgHasAttach.UseVisualStyleBackColor = true;
			// 
			// cmBoxFltMsgDateSelect
			// 
			this.cmBoxFltMsgDateSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmBoxFltMsgDateSelect.FormattingEnabled = true;
			this.cmBoxFltMsgDateSelect.Items.AddRange(new object[] {
            "ANY",
            "AFTER",
            "BEFORE",
            "BETWEEN"});
			this.cmBoxFltMsgDateSelect.Location = new System.Drawing.Point(277, 139);
			this.cmBoxFltMsgDateSelect.Name = "cmBoxFltMsgDateSelect";
			this.cmBoxFltMsgDateSelect.Size = new System.Drawing.Size(121, 21);
			this.cmBoxFltMsgDateSelect.TabIndex = 6;
			this.cmBoxFltMsgDateSelect.SelectedIndexChanged += new System.EventHandler(this.cmBoxFltMsgDateSelect_SelectedIndexChanged);
			// 
			// lblFltMsgDate
			// 
			this.lblFltMsgDate.AutoSize = true;
			this.lblFltMsgDate.Location = new System.Drawing.Point(274, 123);
			this.lblFltMsgDate.Name = "lblFltMsgDate";
			this.lblFltMsgDate.Size = new System.Drawing.Size(76, 13);
			this.lblFltMsgDate.TabIndex = 7;
			this.lblFltMsgDate.Text = "Message Date";
			// 
			// dateTimePickerFltMsgDate1
			// 
			this.dateTimePickerFltMsgDate1.Location = new System.Drawing.Point(277, 175);
			this.dateTimePickerFltMsgDate1.Name = "dateTimePickerFltMsgDate1";
			this.dateTimePickerFltMsgDate1.Size = new System.Drawing.Size(121, 20);
			this.dateTimePickerFltMsgDate1.TabIndex = 8;
			// 
			// dateTimePickerFltMsgDate2
			// 
			this.dateTimePickerFltMsgDate2.Location = new System.Drawing.Point(277, 201);
			this.dateTimePickerFltMsgDate2.Name = "dateTimePickerFltMsgDate2";
			this.dateTimePickerFltMsgDate2.Size = new System.Drawing.Size(121, 20);
			this.dateTimePickerFltMsgDate2.TabIndex = 9;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(12, 299);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 10;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(323, 299);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 11;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.lblFltMsgParams);
			this.panel1.Location = new System.Drawing.Point(-2, 81);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(412, 212);
			this.panel1.TabIndex = 15;
			// 
			// lblFltMsgParams
			// 
			this.lblFltMsgParams.AutoSize = true;
			this.lblFltMsgParams.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblFltMsgParams.Location = new System.Drawing.Point(13, 8);
			this.lblFltMsgParams.Name = "lblFltMsgParams";
			this.lblFltMsgParams.Size = new System.Drawing.Size(166, 13);
			this.lblFltMsgParams.TabIndex = 0;
			this.lblFltMsgParams.Text = "Parameters to filter/find messages";
			// 
			// radBtnFilterMsgInCurrFld
			// 
			this.radBtnFilterMsgInCurrFld.AutoSize = true;
			this.radBtnFilterMsgInCurrFld.Location = new System.Drawing.Point(12, 12);
			this.radBtnFilterMsgInCurrFld.Name = "radBtnFilterMsgInCurrFld";
			this.radBtnFilterMsgInCurrFld.Size = new System.Drawing.Size(173, 17);
			this.radBtnFilterMsgInCurrFld.TabIndex = 16;
			this.radBtnFilterMsgInCurrFld.TabStop = true;
			this.radBtnFilterMsgInCurrFld.Text = "Filter messages in current folder";
			this.radBtnFilterMsgInCurrFld.UseVisualStyleBackColor = true;
			this.radBtnFilterMsgInCurrFld.CheckedChanged += new System.EventHandler(this.radBtnFilterMsgInCurrFld_CheckedChanged);
			// 
			// radBtnFindMsgInCurrFld
			// 
			this.radBtnFindMsgInCurrFld.AutoSize = true;
			this.radBtnFindMsgInCurrFld.Location = new System.Drawing.Point(12, 35);
			this.radBtnFindMsgInCurrFld.Name = "radBtnFindMsgInCurrFld";
			this.radBtnFindMsgInCurrFld.Size = new System.Drawing.Size(171, 17);
			this.radBtnFindMsgInCurrFld.TabIndex = 17;
			this.radBtnFindMsgInCurrFld.TabStop = true;
			this.radBtnFindMsgInCurrFld.Text = "Find messages in current folder";
			this.radBtnFindMsgInCurrFld.UseVisualStyleBackColor = true;
			this.radBtnFindMsgInCurrFld.CheckedChanged += new System.EventHandler(this.radBtnFindMsgInCurrFld_CheckedChanged);
			// 
			// radBtnFindMsgInAllFld
			// 
			this.radBtnFindMsgInAllFld.AutoSize = true;
			this.radBtnFindMsgInAllFld.Location = new System.Drawing.Point(12, 58);
			this.radBtnFindMsgInAllFld.Name = "radBtnFindMsgInAllFld";
			this.radBtnFindMsgInAllFld.Size = new System.Drawing.Size(153, 17);
			this.radBtnFindMsgInAllFld.TabIndex = 18;
			this.radBtnFindMsgInAllFld.TabStop = true;
			this.radBtnFindMsgInAllFld.Text = "Find messages in all folders";
			this.radBtnFindMsgInAllFld.UseVisualStyleBackColor = true;
			// 
			// chkBoxFingInSubfold
			// 
			this.chkBoxFingInSubfold.AutoSize = true;
			this.chkBoxFingInSubfold.Location = new System.Drawing.Point(252, 35);
			this.chkBoxFingInSubfold.Name = "chkBoxFingInSubfold";
			this.chkBoxFingInSubfold.Size = new System.Drawing.Size(120, 17);
			this.chkBoxFingInSubfold.TabIndex = 19;
			this.chkBoxFingInSubfold.Text = "Including subfolders";
			this.chkBoxFingInSubfold.UseVisualStyleBackColor = true;
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "find.ico");
			this.imageList1.Images.SetKeyName(1, "1348707956_filter_data.png");
			// 
			// Filter
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(409, 330);
			this.Controls.Add(this.chkBoxFingInSubfold);
			this.Controls.Add(this.radBtnFindMsgInAllFld);
			this.Controls.Add(this.radBtnFindMsgInCurrFld);
			this.Controls.Add(this.radBtnFilterMsgInCurrFld);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.dateTimePickerFltMsgDate2);
			this.Controls.Add(this.dateTimePickerFltMsgDate1);
			this.Controls.Add(this.lblFltMsgDate);
			this.Controls.Add(this.cmBoxFltMsgDateSelect);
			this.Controls.Add(this.chkBoxFltMsgHasAttach);
			this.Controls.Add(this.txtBoxFltSubject);
			this.Controls.Add(this.lblFltMsgSubj);
			this.Controls.Add(this.grBoxFltMsgDlgEmailAddr);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "Filter";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Filter messages";
			this.Load += new System.EventHandler(this.Filter_Load);
			this.grBoxFltMsgDlgEmailAddr.ResumeLayout(false);
			this.grBoxFltMsgDlgEmailAddr.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
