/*
 * Shows a window with a read-only multiline text box filling the client area under a top panel
 * that holds a caption label and a read-only rule text box. Callers fill the two public text boxes
 * themselves.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace mailer
{
	public  class AccessRuleEmails : System.Windows.Forms.Form
	{
		public static System.Configuration.AppSettingsReader configurationAppSettings = new System.Configuration.AppSettingsReader();
		public System.Windows.Forms.TextBox tbEmails;
		private System.ComponentModel.Container components = null;
	    
		private System.Windows.Forms.Label lblEmailsSelectedRule;
		public System.Windows.Forms.TextBox tbAccessRule;
		private System.Windows.Forms.Panel panel1;
		
		public AccessRuleEmails()
		{
			InitializeComponent();
			 //applying localisation


			lblEmailsSelectedRule.Text = (string)configurationAppSettings.GetValue("lblEmailsSelectedRule.Text", typeof(string));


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

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AccessRuleEmails));
			this.tbEmails = new System.Windows.Forms.TextBox();
			this.lblEmailsSelectedRule = new System.Windows.Forms.Label();
			this.tbAccessRule = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tbEmails
			// 
			this.tbEmails.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbEmails.Location = new System.Drawing.Point(0, 40);
			this.tbEmails.Multiline = true;
			this.tbEmails.Name = "tbEmails";
			this.tbEmails.ReadOnly = true;
			this.tbEmails.Size = new System.Drawing.Size(328, 301);
			this.tbEmails.TabIndex = 0;
			this.tbEmails.Text = "";
			// 
			// lblEmailsSelectedRule
			// 
			this.lblEmailsSelectedRule.Location = new System.Drawing.Point(8, 8);
			this.lblEmailsSelectedRule.Name = "lblEmailsSelectedRule";
			this.lblEmailsSelectedRule.Size = new System.Drawing.Size(160, 24);
			this.lblEmailsSelectedRule.TabIndex = 1;
			this.lblEmailsSelectedRule.Text = "Emails";
			// 
			// tbAccessRule
			// 
			this.tbAccessRule.Location = new System.Drawing.Point(184, 8);
			this.tbAccessRule.Name = "tbAccessRule";
			this.tbAccessRule.ReadOnly = true;
			this.tbAccessRule.Size = new System.Drawing.Size(128, 20);
			this.tbAccessRule.TabIndex = 2;
			this.tbAccessRule.Text = "";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.tbAccessRule);
			this.panel1.Controls.Add(this.lblEmailsSelectedRule);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(328, 40);
			this.panel1.TabIndex = 3;
			// 
			// AccessRuleEmails
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(328, 341);
			this.Controls.Add(this.tbEmails);
			this.Controls.Add(this.panel1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "AccessRuleEmails";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "AccessRule Emails";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
