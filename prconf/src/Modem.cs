/*
 * A dialog for adding or editing a modem: its name, connect timeout, init string and serial port
 * settings. Modem_Load builds KeyNameModems and fills default values; when Edit is set, LoadParams
 * then copies modInf into the controls. Pressing OK validates the controls into modInf and builds
 * the \x1-separated pars string along the way. When doRadmConfig is false, WriteToRegistry stores
 * modInf as values under a LocalMachine subkey; otherwise pars is sent as a command through
 * radmWork inside a session that msgWork opens. DialogResult becomes OK only after the save or
 * send succeeds, so callers must set Edit, modInf and doRadmConfig before the form loads.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Configuration;
using System.Windows.Forms;

using Microsoft.Win32;

using Zaldebex;
using scutil;

namespace prconf
{
	/// <summary>
	/// Dialog for adding or editing a modem.
	/// </summary>
	public class Modem : Form
	{
		/// <summary>
		/// Public, unlike the other controls, so code outside the form can reach it.
		/// </summary>
		public TextBox tbName;
		Label lblName;
		TextBox tbInitString;
		Label lblModenInitString;
		Label lblBaudRate;
		GroupBox grboxCOMportParam;
		Label lblComPortBytes;
		Label lblComPortParity;
		Label lblComPortStopBits;
		Label lblComPortFlowControl;
		ComboBox cbbSpeed;
		ComboBox cbbDataBits;
		ComboBox cbbParity;
		ComboBox cbbStopBits;
		ComboBox cbbFlowControl;
		TextBox tbConnectTimeOut;
		Label lblModemConnectTout;
		Button btnCancel;
		Button btnOK;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private Container components = null;

		/// <summary>
		/// Chooses in btnOK_MouseDown whether the result goes to the registry (false) or is sent as
		/// a command (true).
		/// </summary>
		public bool doRadmConfig;
		CheckBox chkbDSR;
		CheckBox chkbCTS;
		/// <summary>
		/// True when modInf holds an existing modem: Modem_Load then calls LoadParams, a sent
		/// command uses "037", and renames are detected against OldName.
		/// </summary>
		public bool Edit;
		public Zaldebex.MsgWork msgWork = new Zaldebex.MsgWork();
		/// <summary>
		/// Shared between methods: LoadParams reads it into the controls, btnOK_MouseDown fills it
		/// from them, and WriteToRegistry stores it.
		/// </summary>
		public ModemInf modInf = new ModemInf(null);
		public RadmSockFn radmWork = new RadmSockFn();
		/// <summary>
		/// Set only by LoadParams, so it stays empty when adding.
		/// </summary>
		public string OldName = "";
		/// <summary>
		/// Path relative to Registry.LocalMachine, and empty until Modem_Load fills it.
		/// </summary>
		public string KeyNameModems = "";

		public Modem()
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
			// When disposing is false (the finalizer path), the managed components are not
			// touched.
			if( disposing )
			{
				if (components != null) 
				{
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Modem));
			this.tbName = new System.Windows.Forms.TextBox();
			this.lblName = new System.Windows.Forms.Label();
			this.tbInitString = new System.Windows.Forms.TextBox();
			this.lblModenInitString = new System.Windows.Forms.Label();
			this.lblBaudRate = new System.Windows.Forms.Label();
			this.grboxCOMportParam = new System.Windows.Forms.GroupBox();
			this.cbbFlowControl = new System.Windows.Forms.ComboBox();
			this.cbbStopBits = new System.Windows.Forms.ComboBox();
			this.cbbParity = new System.Windows.Forms.ComboBox();
			this.cbbDataBits = new System.Windows.Forms.ComboBox();
			this.cbbSpeed = new System.Windows.Forms.ComboBox();
			this.lblComPortFlowControl = new System.Windows.Forms.Label();
			this.lblComPortStopBits = new System.Windows.Forms.Label();
			this.lblComPortParity = new System.Windows.Forms.Label();
			this.lblComPortBytes = new System.Windows.Forms.Label();
			this.tbConnectTimeOut = new System.Windows.Forms.TextBox();
			this.lblModemConnectTout = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.chkbDSR = new System.Windows.Forms.CheckBox();
			this.chkbCTS = new System.Windows.Forms.CheckBox();
			this.grboxCOMportParam.SuspendLayout();
			this.SuspendLayout();
			// 
			// tbName
			// 
			this.tbName.Location = new System.Drawing.Point(16, 32);
			this.tbName.Name = "tbName";
			this.tbName.Size = new System.Drawing.Size(128, 20);
			this.tbName.TabIndex = 0;
			this.tbName.Text = "";
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(16, 8);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(100, 16);
			this.lblName.TabIndex = 1;
			this.lblName.Text = ((string)(configurationAppSettings.GetValue("lblModemName.Text", typeof(string))));
			this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbInitString
			// 
			this.tbInitString.Location = new System.Drawing.Point(16, 80);
			this.tbInitString.Name = "tbInitString";
			this.tbInitString.Size = new System.Drawing.Size(264, 20);
			this.tbInitString.TabIndex = 2;
			this.tbInitString.Text = "";
			// 
			// lblModenInitString
			// 
			this.lblModenInitString.Location = new System.Drawing.Point(16, 56);
			this.lblModenInitString.Name = "lblModenInitString";
			this.lblModenInitString.Size = new System.Drawing.Size(264, 24);
			this.lblModenInitString.TabIndex = 3;
			this.lblModenInitString.Text = ((string)(configurationAppSettings.GetValue("lblModenInitString.Text", typeof(string))));
			this.lblModenInitString.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblBaudRate
			// 
			this.lblBaudRate.Location = new System.Drawing.Point(16, 24);
			this.lblBaudRate.Name = "lblBaudRate";
			this.lblBaudRate.Size = new System.Drawing.Size(120, 16);
			this.lblBaudRate.TabIndex = 5;
			this.lblBaudRate.Text = ((string)(configurationAppSettings.GetValue("lblBaudRate.Text", typeof(string))));
			this.lblBaudRate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// grboxCOMportParam
			// 
			this.grboxCOMportParam.Controls.Add(this.chkbCTS);
			this.grboxCOMportParam.Controls.Add(this.chkbDSR);
			this.grboxCOMportParam.Controls.Add(this.cbbFlowControl);
			this.grboxCOMportParam.Controls.Add(this.cbbStopBits);
			this.grboxCOMportParam.Controls.Add(this.cbbParity);
			this.grboxCOMportParam.Controls.Add(this.cbbDataBits);
			this.grboxCOMportParam.Controls.Add(this.cbbSpeed);
			this.grboxCOMportParam.Controls.Add(this.lblComPortFlowControl);
			this.grboxCOMportParam.Controls.Add(this.lblComPortStopBits);
			this.grboxCOMportParam.Controls.Add(this.lblComPortParity);
			this.grboxCOMportParam.Controls.Add(this.lblComPortBytes);
			this.grboxCOMportParam.Controls.Add(this.lblBaudRate);
			this.grboxCOMportParam.Location = new System.Drawing.Point(16, 104);
			this.grboxCOMportParam.Name = "grboxCOMportParam";
			this.grboxCOMportParam.Size = new System.Drawing.Size(264, 232);
			this.grboxCOMportParam.TabIndex = 3;
			this.grboxCOMportParam.TabStop = false;
			this.grboxCOMportParam.Text = ((string)(configurationAppSettings.GetValue("grboxCOMportParam.Text", typeof(string))));
			// 
			// cbbFlowControl
			// 
			this.cbbFlowControl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbbFlowControl.Items.AddRange(new object[] {
															"None",
															"Hardware (RTS/CTS)"});
			this.cbbFlowControl.Location = new System.Drawing.Point(152, 136);
			this.cbbFlowControl.Name = "cbbFlowControl";
			this.cbbFlowControl.Size = new System.Drawing.Size(104, 21);
			this.cbbFlowControl.TabIndex = 15;
			// 
			// cbbStopBits
			// 
			this.cbbStopBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbbStopBits.Items.AddRange(new object[] {
															 "1",
															 "1,5",
															 "2"});
			this.cbbStopBits.Location = new System.Drawing.Point(152, 108);
			this.cbbStopBits.Name = "cbbStopBits";
			this.cbbStopBits.Size = new System.Drawing.Size(104, 21);
			this.cbbStopBits.TabIndex = 14;
			// 
			// cbbParity
			// 
			this.cbbParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbbParity.Items.AddRange(new object[] {
														   "None",
														   "Even",
														   "Odd"});
			this.cbbParity.Location = new System.Drawing.Point(152, 80);
			this.cbbParity.Name = "cbbParity";
			this.cbbParity.Size = new System.Drawing.Size(104, 21);
			this.cbbParity.TabIndex = 13;
			// 
			// cbbDataBits
			// 
			this.cbbDataBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbbDataBits.Items.AddRange(new object[] {
															 "4",
															 "5",
															 "6",
															 "7",
															 "8"});
			this.cbbDataBits.Location = new System.Drawing.Point(152, 52);
			this.cbbDataBits.Name = "cbbDataBits";
			this.cbbDataBits.Size = new System.Drawing.Size(104, 21);
			this.cbbDataBits.TabIndex = 12;
			// 
			// cbbSpeed
			// 
			this.cbbSpeed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbbSpeed.Items.AddRange(new object[] {
														  "1200",
														  "1800",
														  "2400",
														  "4800",
														  "7200",
														  "9600",
														  "14400",
														  "19200",
														  "38400",
														  "57600",
														  "115200",
														  "128000"});
			this.cbbSpeed.Location = new System.Drawing.Point(152, 24);
			this.cbbSpeed.Name = "cbbSpeed";
			this.cbbSpeed.Size = new System.Drawing.Size(104, 21);
			this.cbbSpeed.TabIndex = 11;
			// 
			// lblComPortFlowControl
			// 
			this.lblComPortFlowControl.Location = new System.Drawing.Point(16, 136);
			this.lblComPortFlowControl.Name = "lblComPortFlowControl";
			this.lblComPortFlowControl.Size = new System.Drawing.Size(120, 16);
			this.lblComPortFlowControl.TabIndex = 10;
			this.lblComPortFlowControl.Text = ((string)(configurationAppSettings.GetValue("lblComPortFlowControl.Text", typeof(string))));
			this.lblComPortFlowControl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblComPortStopBits
			// 
			this.lblComPortStopBits.Location = new System.Drawing.Point(16, 108);
			this.lblComPortStopBits.Name = "lblComPortStopBits";
			this.lblComPortStopBits.Size = new System.Drawing.Size(120, 16);
			this.lblComPortStopBits.TabIndex = 9;
			this.lblComPortStopBits.Text = ((string)(configurationAppSettings.GetValue("lblComPortStopBits.Text", typeof(string))));
			this.lblComPortStopBits.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblComPortParity
			// 
			this.lblComPortParity.Location = new System.Drawing.Point(16, 80);
			this.lblComPortParity.Name = "lblComPortParity";
			this.lblComPortParity.Size = new System.Drawing.Size(120, 16);
			this.lblComPortParity.TabIndex = 8;
			this.lblComPortParity.Text = ((string)(configurationAppSettings.GetValue("lblComPortParity.Text", typeof(string))));
			this.lblComPortParity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblComPortBytes
			// 
			this.lblComPortBytes.Location = new System.Drawing.Point(16, 52);
			this.lblComPortBytes.Name = "lblComPortBytes";
			this.lblComPortBytes.Size = new System.Drawing.Size(112, 16);
			this.lblComPortBytes.TabIndex = 7;
			this.lblComPortBytes.Text = ((string)(configurationAppSettings.GetValue("lblComPortBytes.Text", typeof(string))));
			this.lblComPortBytes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbConnectTimeOut
			// 
			this.tbConnectTimeOut.Location = new System.Drawing.Point(192, 32);
			this.tbConnectTimeOut.Name = "tbConnectTimeOut";
			this.tbConnectTimeOut.Size = new System.Drawing.Size(80, 20);
			this.tbConnectTimeOut.TabIndex = 1;
			this.tbConnectTimeOut.Text = "";
			// 
			// lblModemConnectTout
			// 
			this.lblModemConnectTout.Location = new System.Drawing.Point(184, 0);
			this.lblModemConnectTout.Name = "lblModemConnectTout";
			this.lblModemConnectTout.Size = new System.Drawing.Size(104, 32);
			this.lblModemConnectTout.TabIndex = 9;
			this.lblModemConnectTout.Text = ((string)(configurationAppSettings.GetValue("lblModemConnectTout.Text", typeof(string))));
			this.lblModemConnectTout.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(216, 344);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = ((string)(configurationAppSettings.GetValue("btnCancel.Text", typeof(string))));
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(8, 344);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = ((string)(configurationAppSettings.GetValue("btnOK.Text", typeof(string))));
			this.btnOK.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnOK_MouseDown);
			// 
			// chkbDSR
			// 
			this.chkbDSR.Checked = true;
			this.chkbDSR.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkbDSR.Location = new System.Drawing.Point(16, 160);
			this.chkbDSR.Name = "chkbDSR";
			this.chkbDSR.Size = new System.Drawing.Size(240, 32);
			this.chkbDSR.TabIndex = 16;
			this.chkbDSR.Text = ((string)(configurationAppSettings.GetValue("chkbDSR.Text", typeof(string))));
			// 
			// chkbCTS
			// 
			this.chkbCTS.Checked = true;
			this.chkbCTS.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkbCTS.Location = new System.Drawing.Point(16, 192);
			this.chkbCTS.Name = "chkbCTS";
			this.chkbCTS.Size = new System.Drawing.Size(232, 32);
			this.chkbCTS.TabIndex = 17;
			this.chkbCTS.Text = ((string)(configurationAppSettings.GetValue("chkbCTS.Text", typeof(string))));
			// 
			// Modem
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(296, 375);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblModemConnectTout);
			this.Controls.Add(this.tbConnectTimeOut);
			this.Controls.Add(this.tbInitString);
			this.Controls.Add(this.tbName);
			this.Controls.Add(this.grboxCOMportParam);
			this.Controls.Add(this.lblModenInitString);
			this.Controls.Add(this.lblName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "Modem";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Modem";
			this.Load += new System.EventHandler(this.Modem_Load);
			this.grboxCOMportParam.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public static void Mbox(string buf)
		{
			// Shows buf with an exclamation icon and blocks until the user closes the box.
			MessageBox.Show(buf, "FleetMail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		/// <summary>
		/// Returns 1 on success, -1 before any key is created, and -2 after a value write failed.
		/// </summary>
		public int WriteToRegistry()
		{
			// Full path of this modem's subkey, for example "<KeyNameModems>\m1" for the name
			// "m1".
			string keyName = string.Format("{0}\\{1}", KeyNameModems, modInf.Name);

			RegistryKey key;
			string retErr;

			// When adding or renaming, the target name must not already exist under KeyNameModems.
			// Only then is a new subkey created.
			if((!Edit)  ||  (string.Compare(OldName, modInf.Name) != 0))
			{
				// Opened read-only just to test whether the name is already taken.
				key = Registry.LocalMachine.OpenSubKey(keyName, false);
				if(key != null)
				{
					Mbox(string.Format("Modem <{0}> already exist. Please select another name", modInf.Name));
					return -1;
				}

				key = Registry.LocalMachine.OpenSubKey(KeyNameModems, true);
				if(key == null)
				{
					Zaldebex.MsgWork.Mbox("Failed open registry key {0}", KeyNameModems);
					return -1;
				}
	
				key = key.CreateSubKey(modInf.Name);
				if(key == null)
				{
					Mbox(string.Format("Failed create registry key <{0}>", keyName));
					return -1;
				}
			}
			else
			{
				// Same name while editing: the existing key is opened writable and its values are
				// overwritten in place.
				key = Registry.LocalMachine.OpenSubKey(keyName, true);
				if(key == null)
				{
					Mbox(string.Format("Failed open registry key <{0}>", keyName));
					return -1;
				}

			}

			// Values are written one by one, and the first failure stops the sequence, so values
			// written before it stay in the key.
			retErr = "";

			if(!WorkRegistry.SetDwordVal(ref key, "ConnectTimeout", modInf.ConnectTimeout, ref retErr))
			{
				Mbox(string.Format("Failed set registry value, error: {0}", retErr));
				return -2;
			}
			if(!WorkRegistry.SetStringVal(ref key, "InitString", modInf.InitStr, ref retErr))
			{
				Mbox(string.Format("Failed set registry value, error: {0}", retErr));
				return -2;
			}
			if(!WorkRegistry.SetDwordVal(ref key, "BaudRate", modInf.Speed, ref retErr))
			{
				Mbox(string.Format("Failed set registry value, error: {0}", retErr));
				return -2;
			}
			if(!WorkRegistry.SetDwordVal(ref key, "ByteSize", modInf.DataBits, ref retErr))
			{
				Mbox(string.Format("Failed set registry value, error: {0}", retErr));
				return -2;
			}
			if(!WorkRegistry.SetDwordVal(ref key, "Parity", modInf.Parity, ref retErr))
			{
				Mbox(string.Format("Failed set registry value, error: {0}", retErr));
				return -2;
			}
			if(!WorkRegistry.SetDwordVal(ref key, "StopBits", modInf.StopBits, ref retErr))
			{
				Mbox(string.Format("Failed set registry value, error: {0}", retErr));
				return -2;
			}
			if(!WorkRegistry.SetDwordVal(ref key, "FlowControl", modInf.FlowControl, ref retErr))
			{
				Mbox(string.Format("Failed set registry value, error: {0}", retErr));
				return -2;
			}
			// Convert.ToInt32 stores the flags as 1 or 0.
			if(!WorkRegistry.SetDwordVal(ref key, "checkCTS", Convert.ToInt32(modInf.checkCTS), ref retErr))
			{
				Mbox(string.Format("Failed set registry value, error: {0}", retErr));
				return -2;
			}
			if(!WorkRegistry.SetDwordVal(ref key, "checkDSR", Convert.ToInt32(modInf.checkDSR), ref retErr))
			{
				Mbox(string.Format("Failed set registry value, error: {0}", retErr));
				return -2;
			}

			key.Close();
		
			return 1;
		}

		/// <summary>
		/// DeleteSubKey throws if OldName has no subkey or the subkey has children.
		/// </summary>
		public int DeleteOldKey()
		{
			RegistryKey key;

			// Write access is needed for DeleteSubKey.
			key = Registry.LocalMachine.OpenSubKey(KeyNameModems, true);
			if(key == null)
			{
				Zaldebex.MsgWork.Mbox("Failed open registry key {0}", KeyNameModems);
				return -1;
			}

			key.DeleteSubKey(OldName);
			key.Close();

			return 1;
		}

		/// <summary>
		/// OldName records the loaded name, so a rename can be detected and sent as the first
		/// field.
		/// </summary>
		public void LoadParams()
		{
			int indx;

			OldName = modInf.Name;
			tbName.Text = modInf.Name;
			// Shown as decimal text; btnOK_MouseDown parses it back.
			tbConnectTimeOut.Text = modInf.ConnectTimeout.ToString();
			tbInitString.Text = modInf.InitStr;

			// FindString matches the first item starting with the text. A value not in the list
			// gives -1, which clears the selection.
			indx = cbbSpeed.FindString(modInf.Speed.ToString());
			// For example, a stored speed of 115 selects "115200", the first item starting with
			// "115".
			cbbSpeed.SelectedIndex = indx;

			indx = cbbDataBits.FindString(modInf.DataBits.ToString());
			cbbDataBits.SelectedIndex = indx;

			// Maps the stored index straight onto the items "1", "1,5" and "2"; a value below -1
			// or past the last item makes the SelectedIndex setter throw
			// ArgumentOutOfRangeException.
			cbbStopBits.SelectedIndex = modInf.StopBits;

			cbbFlowControl.SelectedIndex = modInf.FlowControl;

			cbbParity.SelectedIndex = modInf.Parity;

			chkbDSR.Checked = modInf.checkDSR;
			chkbCTS.Checked = modInf.checkCTS;
		}

		/// <summary>
		/// Runs on mouse down, so OK only closes the dialog once this handler sets
		/// btnOK.DialogResult at the end. Any early return leaves the dialog open for correction.
		/// </summary>
		private void btnOK_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			string pars = "";
			int valInt = 0;
			string retErr = "";
			string strSpeed;
			string cmd;
			int ret;
			RegistryKey key;

			// Only an empty name is rejected; a name made only of spaces passes.
			if(tbName.Text.Length < 1)
			{
				Modem.Mbox("Please enter modem name");
				return;
			}
			modInf.Name = tbName.Text;
			// pars is a \x1-separated list in fixed order: old name, new name, timeout, init
			// string, speed, data bits, parity, stop bits, flow control. Adding "m1" with defaults
			// and a timeout of 60 gives "m1\x1m1\x160\x1ATZ\x19600\x18\x10\x10\x11". When adding,
			// the new name fills both name fields.
			if(Edit)
				pars += string.Format("{0}\x1{1}", OldName, modInf.Name);
			else
				pars += string.Format("{0}\x1{1}", modInf.Name, modInf.Name);
			
			// On a failed conversion the handler returns and nothing is saved; valInt is reused
			// for each later conversion.
			if(!DataString.ConvertStrToInt(tbConnectTimeOut.Text, ref valInt, ref retErr))
			{
				Modem.Mbox("Please enter correct connect timeout");
				return;
			}
			modInf.ConnectTimeout = valInt;
			pars += string.Format("\x1{0}", modInf.ConnectTimeout);

			modInf.InitStr = tbInitString.Text;
			pars += string.Format("\x1{0}", modInf.InitStr);

			// The speed box is a DropDownList, so its Text is the selected item, or empty when
			// nothing is selected.
			strSpeed = cbbSpeed.Text;

			if(!DataString.ConvertStrToInt(strSpeed, ref valInt, ref retErr))
			{
				Modem.Mbox("Please enter correct speed");
				return;
			}
			modInf.Speed = valInt;
			pars += string.Format("\x1{0}", modInf.Speed);

			if(!DataString.ConvertStrToInt(cbbDataBits.Text, ref valInt, ref retErr))
			{
				Modem.Mbox("Please enter correct data bits");
				return;
			}
			modInf.DataBits = valInt;
			pars += string.Format("\x1{0}", modInf.DataBits);

			// Parity, stop bits and flow control are stored as list indexes, not values.
			// LoadParams maps them straight back, so the item order in InitializeComponent must
			// not change.
			modInf.Parity = cbbParity.SelectedIndex;
			pars += string.Format("\x1{0}", modInf.Parity);

			modInf.StopBits = cbbStopBits.SelectedIndex;
			pars += string.Format("\x1{0}", modInf.StopBits);

			modInf.FlowControl = cbbFlowControl.SelectedIndex;
			pars += string.Format("\x1{0}", modInf.FlowControl);

			// The DSR and CTS flags go only to modInf and the registry; they are not added to
			// pars.
			modInf.checkDSR = chkbDSR.Checked;
			modInf.checkCTS = chkbCTS.Checked;

			if(!doRadmConfig)
			{
				ret = WriteToRegistry();
				// -1 means no key was created. -2 means the key exists but a value write failed,
				// so a key newly created there is removed again.
				if(ret < 0)
				{
					// ret == -2 delete key created in WriteToRegistry()
					if((ret == -2) && ((!Edit) || (string.Compare(OldName, modInf.Name) != 0)))
					{
						// Opened writable to remove the subkey that WriteToRegistry has just
						// created under the new name.
						key = Registry.LocalMachine.OpenSubKey(KeyNameModems, true);
						if(key == null)
						{
							Zaldebex.MsgWork.Mbox("Failed open registry key {0}", KeyNameModems);
						}

						key.DeleteSubKey(modInf.Name);
						key.Close();
					}
					Modem.Mbox(string.Format("Failed create modem <{0}>", modInf.Name));

					return;
				}
			}
			else
			{
				// "036" when adding, "037" when editing. The command and pars are joined by \x5.
				cmd = "036";
				if(Edit)
					cmd = "037";

				// Adding "m1" gives "036\x5m1\x1m1\x1…", the command followed by pars.
				string reqStr = string.Format("{0}\x5{1}", cmd, pars);

				string answStr = "";

				// Without a session nothing is sent or saved, and the dialog stays open.
				if(!msgWork.EnterRadmSess())
					return;

				ret = radmWork.ProcessCmd(reqStr, ref answStr);

				// Clears the session flag set for this call; this must run before the error check
				// so a failed command does not leave it set.
				msgWork.IsRunSrvRadmSess = false;

				// A result of zero or below counts as failure, and radmWork.retErr supplies the
				// message.
				if(ret <= 0)
				{
					Modem.Mbox(string.Format("Failed add modem at FleetMail Server Light, error: {0}", radmWork.retErr));
					return;
				}
			}

			// Setting the form's DialogResult closes it when it is shown modally; the button's
			// value makes the click that follows the mouse down return OK as well.
			btnOK.DialogResult = DialogResult.OK;
			this.DialogResult = DialogResult.OK;
			this.Update();
		}

		private void Modem_Load(object sender, System.EventArgs e)
		{
			// KeyNameModems must be set here, before any registry write.
			KeyNameModems = string.Format("{0}\\transport\\modems", msgWork.ProgRootKey);

			tbInitString.Text = "ATZ";
			// The default timeout comes from msgWork.iniSet.TransfTimeout, not from a fixed value.
			tbConnectTimeOut.Text = msgWork.iniSet.TransfTimeout.ToString();

			int indx;

			indx = cbbSpeed.FindString("9600");
			cbbSpeed.SelectedIndex = indx;

			indx = cbbDataBits.FindString("8");
			cbbDataBits.SelectedIndex = indx;

			indx = cbbParity.FindString("None");
			cbbParity.SelectedIndex = indx;

 			// Index 0 is the "1" stop bit item.
 			cbbStopBits.SelectedIndex = 0;

			indx = cbbFlowControl.FindString("Hardware (RTS/CTS)");
			// Hardware flow control is the default for a new modem.
			cbbFlowControl.SelectedIndex = indx;
			// The defaults above apply only when adding. When editing, modInf must be filled
			// before the form loads, because LoadParams overwrites every field from it.
			if(Edit)
				LoadParams();
		}
	}
}
