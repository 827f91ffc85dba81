/*
 * Lets the user edit the connection settings (server IP, port, user name and password) kept as
 * values under Mailer.appRootKey in HKEY_LOCAL_MACHINE. On load the form reads the stored values
 * into the text boxes. OK checks the input, writes all four values back and closes the form.
 * Cancel closes it through its DialogResult.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using scutil;

namespace mailer
{
	public class ConnectSrvLightParam : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox tbSrvIP;
		private System.Windows.Forms.TextBox tbSrvPort;
		private System.Windows.Forms.Label lblSrvLightIPaddr;
		private System.Windows.Forms.Label lblSrvLightIPPort;
		private System.Windows.Forms.TextBox tbUserName;
		private System.Windows.Forms.TextBox tbPassw;
		private System.Windows.Forms.Label lblSrvLightUserName;
		private System.Windows.Forms.Label lblSrvLightPassword;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.CheckBox chkbConnectSrvOnStartUp;
		private System.ComponentModel.Container components = null;

		public ConnectSrvLightParam()
		{
			InitializeComponent();
		}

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


		#region Windows Form Designer generated code
		/// <summary>
		/// Captions and the form title come from application settings through AppSettingsReader,
		/// whose GetValue throws when a key is absent, so building the form fails if any caption
		/// key is missing.
		/// </summary>
		private void InitializeComponent()
		{
			AppSettingsReader appSettingsReader1 = new AppSettingsReader();
			System.Resources.ResourceManager resources =
				new System.Resources.ResourceManager(typeof(ConnectSrvLightParam));
			this.tbSrvIP = new System.Windows.Forms.TextBox();
			this.tbSrvPort = new System.Windows.Forms.TextBox();
			this.lblSrvLightIPaddr = new System.Windows.Forms.Label();
			this.lblSrvLightIPPort = new System.Windows.Forms.Label();
			this.tbUserName = new System.Windows.Forms.TextBox();
			this.tbPassw = new System.Windows.Forms.TextBox();
			this.lblSrvLightUserName = new System.Windows.Forms.Label();
			this.lblSrvLightPassword = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.chkbConnectSrvOnStartUp = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// tbSrvIP
			// 
			this.tbSrvIP.Location = new System.Drawing.Point(8, 64);
			this.tbSrvIP.Name = "tbSrvIP";
			this.tbSrvIP.Size = new System.Drawing.Size(184, 20);
			this.tbSrvIP.TabIndex = 1;
			this.tbSrvIP.Text = "";
			// 
			// tbSrvPort
			// 
			this.tbSrvPort.Location = new System.Drawing.Point(224, 64);
			this.tbSrvPort.Name = "tbSrvPort";
			this.tbSrvPort.Size = new System.Drawing.Size(64, 20);
			this.tbSrvPort.TabIndex = 2;
			this.tbSrvPort.Text = "";
			// 
			// lblSrvLightIPaddr
			// 
			this.lblSrvLightIPaddr.Location = new System.Drawing.Point(8, 48);
			this.lblSrvLightIPaddr.Name = "lblSrvLightIPaddr";
			this.lblSrvLightIPaddr.Size = new System.Drawing.Size(152, 16);
			this.lblSrvLightIPaddr.TabIndex = 2;
			this.lblSrvLightIPaddr.Text = ((string)(appSettingsReader1.GetValue("lblSrvLightIPaddr.Text", typeof(string))));
			// 
			// lblSrvLightIPPort
			// 
			this.lblSrvLightIPPort.Location = new System.Drawing.Point(224, 48);
			this.lblSrvLightIPPort.Name = "lblSrvLightIPPort";
			this.lblSrvLightIPPort.Size = new System.Drawing.Size(100, 16);
			this.lblSrvLightIPPort.TabIndex = 3;
			this.lblSrvLightIPPort.Text = ((string)(appSettingsReader1.GetValue("lblSrvLightIPPort.Text", typeof(string))));
			// 
			// tbUserName
			// 
			this.tbUserName.Location = new System.Drawing.Point(8, 104);
			this.tbUserName.Name = "tbUserName";
			this.tbUserName.Size = new System.Drawing.Size(128, 20);
			this.tbUserName.TabIndex = 3;
			this.tbUserName.Text = "";
			// 
			// tbPassw
			// 
			this.tbPassw.Location = new System.Drawing.Point(168, 104);
			this.tbPassw.Name = "tbPassw";
			this.tbPassw.Size = new System.Drawing.Size(120, 20);
			this.tbPassw.TabIndex = 4;
			this.tbPassw.Text = "";
			// 
			// lblSrvLightUserName
			// 
			this.lblSrvLightUserName.Location = new System.Drawing.Point(8, 88);
			this.lblSrvLightUserName.Name = "lblSrvLightUserName";
			this.lblSrvLightUserName.Size = new System.Drawing.Size(128, 16);
			this.lblSrvLightUserName.TabIndex = 6;
			this.lblSrvLightUserName.Text = ((string)(appSettingsReader1.GetValue("lblSrvLightUserName.Text", typeof(string))));
			// 
			// lblSrvLightPassword
			// 
			this.lblSrvLightPassword.Location = new System.Drawing.Point(168, 88);
			this.lblSrvLightPassword.Name = "lblSrvLightPassword";
			this.lblSrvLightPassword.Size = new System.Drawing.Size(96, 16);
			this.lblSrvLightPassword.TabIndex = 7;
			this.lblSrvLightPassword.Text = ((string)(appSettingsReader1.GetValue("lblSrvLightPassword.Text", typeof(string))));
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(208, 144);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = ((string)(appSettingsReader1.GetValue("btnCancel.Text", typeof(string))));
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(8, 144);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = ((string)(appSettingsReader1.GetValue("btnOK.Text", typeof(string))));
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// chkbConnectSrvOnStartUp
			// 
			this.chkbConnectSrvOnStartUp.Location = new System.Drawing.Point(8, 8);
			this.chkbConnectSrvOnStartUp.Name = "chkbConnectSrvOnStartUp";
			this.chkbConnectSrvOnStartUp.Size = new System.Drawing.Size(264, 32);
			this.chkbConnectSrvOnStartUp.TabIndex = 0;
			this.chkbConnectSrvOnStartUp.Text = ((string)(appSettingsReader1.GetValue("chkbConnectSrvOnStartUp.Text", typeof(string))));
			// 
			// ConnectSrvLightParam
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(296, 175);
			this.Controls.Add(this.chkbConnectSrvOnStartUp);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblSrvLightPassword);
			this.Controls.Add(this.lblSrvLightUserName);
			this.Controls.Add(this.tbPassw);
			this.Controls.Add(this.tbUserName);
			this.Controls.Add(this.lblSrvLightIPPort);
			this.Controls.Add(this.lblSrvLightIPaddr);
			this.Controls.Add(this.tbSrvPort);
			this.Controls.Add(this.tbSrvIP);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "ConnectSrvLightParam";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = ((string)(appSettingsReader1.GetValue("ConnectSrvLightParam.Text", typeof(string))));
			this.Load += new System.EventHandler(this.ConnectSrvLightParam_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The key is opened writable, and every early return closes it first, which is why the
		/// input checks come after the open and each one calls Close.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			string appRootKey =Mailer.appRootKey;
			Microsoft.Win32.RegistryKey currVersionKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(appRootKey, true);
   			// OpenSubKey returns null when the key does not exist, so nothing can be saved.
   			if( currVersionKey == null )
			{
				Mailer.Mbox( string.Format("Failed open key <{0}>.", appRootKey) );
				return;
			}

			if( tbSrvIP.Text.Length < 1 )
			{
				currVersionKey.Close();
				Mailer.Mbox("Please enter IP address");
				return;
			}
			if( tbUserName.Text.Length < 1 )
			{
				currVersionKey.Close();
				Mailer.Mbox("Please enter username");
				return;
			}

			int intValue = 0;
			string errStr = "";
			if( !DataString.ConvertStrToInt(tbSrvPort.Text, ref intValue, ref errStr) )
			{
				currVersionKey.Close();
				Mailer.Mbox( string.Format("ERROR: <{0}>", errStr) );
				return;
			}

			// Values are written one by one in the order port, IP, user name, password. A failure
			// part way leaves the earlier values already stored.
			if( !WorkRegistry.SetDwordVal( ref currVersionKey,
									"SrvLightPort", 
									intValue, 
									ref errStr) )
			{
				currVersionKey.Close();
				Mailer.Mbox( string.Format("ERROR: failed write registry value, error: <{0}>",
									errStr));
				return;
			}

			// Always true here, since an empty IP or user name has already returned above.
			if( tbSrvIP.Text.Length > 0 )
			{
				if( !WorkRegistry.SetStringVal( ref currVersionKey,
									 "SrvLightIP", 
									 tbSrvIP.Text,
									 ref errStr) )
				{
					currVersionKey.Close();
					Mailer.Mbox( string.Format("ERROR: failed write registry value, error: <{0}>",
						errStr));
					return;
				}
			}

			if( tbUserName.Text.Length > 0 )
			{
				if( !WorkRegistry.SetStringVal( ref currVersionKey,
						 "SrvLightUserName", 
						 tbUserName.Text,
						 ref errStr) )
				{
					currVersionKey.Close();
					Mailer.Mbox( string.Format("ERROR: failed write registry value, error: <{0}>",
						errStr));
					return;
				}
			}

			// The password is written even when empty, so clearing the box clears the stored
			// value.
			if( !WorkRegistry.SetStringVal( ref currVersionKey,
									 "SrvLightPassword", 
									 tbPassw.Text, 
									 ref errStr) )
			{
				currVersionKey.Close();
				Mailer.Mbox( string.Format("ERROR: failed write registry value, error: <{0}>",
										errStr));
				return;
			}

			currVersionKey.Close();
			// The form closes only after every write succeeds. On any error it stays open for
			// correction.
			Close();
		}

		private void ConnectSrvLightParam_Load(object sender, System.EventArgs e)
		{
			string appRootKey =Mailer.appRootKey;
			// Opened read-only, because loading only reads.
			Microsoft.Win32.RegistryKey currVersionKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(appRootKey);
   			if( currVersionKey == null )
			{
				Mailer.Mbox( string.Format("Failed open key <{0}>.", appRootKey) );
				return;
			}

			int intV = 0;
			string s = "", errorStr = "";
			// The port box is filled only when the DWORD read succeeds; otherwise it stays empty.
			if( WorkRegistry.GetDwordVal( ref currVersionKey, 
								"SrvLightPort", 
								ref intV, ref errorStr ) )
			{
				tbSrvPort.Text = intV.ToString();
			}

			// Return values are ignored, and s is reused across the three reads. A box gets
			// whatever s holds after its call.
			WorkRegistry.GetStringVal(ref currVersionKey, "SrvLightIP", ref s, ref errorStr);
			tbSrvIP.Text = s;

			WorkRegistry.GetStringVal(ref currVersionKey, "SrvLightUserName", ref s, ref errorStr);
			tbUserName.Text = s;

			WorkRegistry.GetStringVal(ref currVersionKey, "SrvLightPassword", ref s, ref errorStr);
			tbPassw.Text = s;

			currVersionKey.Close();
		}
	}
}
