/*
 * Edits one connection profile: user credentials, transfer settings, and either TCP/IP server
 * settings or modem dial settings. It saves the profile to subkeys under HKEY_LOCAL_MACHINE, or,
 * when doRadmConfig is set, reads it from and sends it to a remote server through radmWork.
 * DialProfile_Load fills defaults and the RAS and modem lists. When Edit is set, Load fills prof,
 * from a remote reply parsed by ParseRepyFromRemote_2 in remote mode, and copies it into the
 * controls through LoadParams. btnOK_MouseDown_1 validates the controls, copies them into prof and
 * builds a \x01-separated field string; it then calls WriteProfile locally or sends the string
 * remotely. Callers must set Edit, doRadmConfig and prof before showing the form, because Load
 * reads all three.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using scutil;
using Zaldebex;
using System.Security.Cryptography;
using Microsoft.Win32;

namespace prconf
{
	/// <summary>
	/// Summary description for DialProfile.
	/// </summary>
	public class DialProfile : System.Windows.Forms.Form
	{
        
		public System.Windows.Forms.GroupBox    ppropGrBoxAuth;
		public System.Windows.Forms.GroupBox    ppropGrBoxTcpConnectSet;
		public System.Windows.Forms.GroupBox    ppropGrBoxModemSet;
		private System.Windows.Forms.Button     btnOK;
		private System.Windows.Forms.Button     btnCancel;
		public System.Windows.Forms.Label       lblProfName;
		public System.Windows.Forms.TextBox     tbProfName;
		public System.Windows.Forms.Label       lblSelectModem;
		public System.Windows.Forms.Label       lblUserPassw;
		public System.Windows.Forms.TextBox     tbUsrPassw;
		public System.Windows.Forms.Label       lblUserName;
		public System.Windows.Forms.TextBox     tbUsrName;
		public System.Windows.Forms.Label       lblDialUpList;
		public System.Windows.Forms.CheckBox    chkbUseRas;
		public System.Windows.Forms.ComboBox    cbbRasNames;
		public System.Windows.Forms.Label       lblTransfTout;
		public System.Windows.Forms.TextBox     tbtout;
		public System.Windows.Forms.Label       lblSrvPort;
		public System.Windows.Forms.TextBox     tbIpPort;
		public System.Windows.Forms.Label       lblSrvIP;
		public System.Windows.Forms.TextBox     tbSrvIP;
		public System.Windows.Forms.Label       lblSrvName;
		public System.Windows.Forms.TextBox     tbSrvName;
		public System.Windows.Forms.TextBox     tbDialNum;
		public System.Windows.Forms.RadioButton radBtnDialPulse;
		public System.Windows.Forms.RadioButton radBtnDialTone;
		public System.Windows.Forms.Label       lblDialNum;
		public System.Windows.Forms.Label       lblComPort;
		public System.Windows.Forms.ComboBox    cbbComPortList;
		private System.Windows.Forms.RadioButton radBtnUseIP;
		private System.Windows.Forms.RadioButton radBtnUseModem;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.TextBox    tbBlockSize;
		private System.Windows.Forms.Label    lblBlockSize;
		private System.Windows.Forms.GroupBox    grBoxTransferParam;
		public System.Windows.Forms.ComboBox    cbbModemsList;
		private System.Windows.Forms.CheckBox    chkbDefaultProfile;
        /// <summary>
        /// When true, the RAS list and the profile come from and go to the remote server through
        /// radmWork instead of the local RAS entries and registry.
        /// </summary>
        public bool doRadmConfig = false;
        private CheckBox chkbDoAutoConnect;
        private TextBox tbAutoConnTout;
        private CheckBox chkbDoCRCcheck;
        public TextBox tbSndDelay;
        private Label lblDelaySendDataBlock;


        /// <summary>
        /// True when an existing profile held in prof is being edited: Load then calls LoadParams,
        /// the OK handler sends OldProfName as the first field, and WriteProfile may reopen the key
        /// under the same name.
        /// </summary>
        public bool Edit = false;

        public MsgWork msgWork = new MsgWork();

        /// <summary>
        /// Profile being edited; filled by the caller or by ParseRepyFromRemote_2, read by
        /// LoadParams and overwritten field by field in the OK handler.
        /// </summary>
        public ConnectProfile prof = new ConnectProfile(null);

        /// <summary>
        /// Name the profile had when loaded, recorded by LoadParams; WriteProfile compares it with
        /// prof.Name to detect a rename, and DeleteOldProfile removes the subkey with this name.
        /// </summary>
        public string OldProfName = "";

        public RadmSockFn radmWork = new RadmSockFn();

        /// <summary>
        /// Path, relative to HKEY_LOCAL_MACHINE, of the parent key of all profile subkeys; it is
        /// empty until DialProfile_Load builds it from msgWork.ProgRootKey, so every registry
        /// method here depends on Load having run.
        /// </summary>
        public string KeyNameProfiles = "";

		public DialProfile()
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
            System.Configuration.AppSettingsReader resources = new System.Configuration.AppSettingsReader();
            System.Resources.ResourceManager resources1 = new System.Resources.ResourceManager(typeof(DialProfile));
            this.lblProfName = new System.Windows.Forms.Label();
            this.tbProfName = new System.Windows.Forms.TextBox();
            this.lblSelectModem = new System.Windows.Forms.Label();
            this.cbbModemsList = new System.Windows.Forms.ComboBox();
            this.ppropGrBoxAuth = new System.Windows.Forms.GroupBox();
            this.lblUserPassw = new System.Windows.Forms.Label();
            this.tbUsrPassw = new System.Windows.Forms.TextBox();
            this.lblUserName = new System.Windows.Forms.Label();
            this.tbUsrName = new System.Windows.Forms.TextBox();
            this.ppropGrBoxTcpConnectSet = new System.Windows.Forms.GroupBox();
            this.lblDialUpList = new System.Windows.Forms.Label();
            this.chkbUseRas = new System.Windows.Forms.CheckBox();
            this.cbbRasNames = new System.Windows.Forms.ComboBox();
            this.lblSrvPort = new System.Windows.Forms.Label();
            this.tbIpPort = new System.Windows.Forms.TextBox();
            this.lblSrvIP = new System.Windows.Forms.Label();
            this.tbSrvIP = new System.Windows.Forms.TextBox();
            this.lblSrvName = new System.Windows.Forms.Label();
            this.tbSrvName = new System.Windows.Forms.TextBox();
            this.lblTransfTout = new System.Windows.Forms.Label();
            this.tbtout = new System.Windows.Forms.TextBox();
            this.tbDialNum = new System.Windows.Forms.TextBox();
            this.radBtnDialPulse = new System.Windows.Forms.RadioButton();
            this.radBtnDialTone = new System.Windows.Forms.RadioButton();
            this.lblDialNum = new System.Windows.Forms.Label();
            this.ppropGrBoxModemSet = new System.Windows.Forms.GroupBox();
            this.lblComPort = new System.Windows.Forms.Label();
            this.cbbComPortList = new System.Windows.Forms.ComboBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.radBtnUseIP = new System.Windows.Forms.RadioButton();
            this.radBtnUseModem = new System.Windows.Forms.RadioButton();
            this.tbBlockSize = new System.Windows.Forms.TextBox();
            this.lblBlockSize = new System.Windows.Forms.Label();
            this.grBoxTransferParam = new System.Windows.Forms.GroupBox();
            this.chkbDefaultProfile = new System.Windows.Forms.CheckBox();
            this.chkbDoAutoConnect = new System.Windows.Forms.CheckBox();
            this.tbAutoConnTout = new System.Windows.Forms.TextBox();
            this.chkbDoCRCcheck = new System.Windows.Forms.CheckBox();
            this.tbSndDelay = new System.Windows.Forms.TextBox();
            this.lblDelaySendDataBlock = new System.Windows.Forms.Label();
            this.ppropGrBoxAuth.SuspendLayout();
            this.ppropGrBoxTcpConnectSet.SuspendLayout();
            this.ppropGrBoxModemSet.SuspendLayout();
            this.grBoxTransferParam.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblProfName
            // 
            this.lblProfName.Location = new System.Drawing.Point(16, 8);
            this.lblProfName.Name = "lblProfName";
            this.lblProfName.Size = new System.Drawing.Size(168, 16);
            this.lblProfName.TabIndex = 20;
            this.lblProfName.Text = ((string)(resources.GetValue("lblProfName.Text", typeof(string))));
            // 
            // tbProfName
            // 
            this.tbProfName.AccessibleRole = System.Windows.Forms.AccessibleRole.Text;
            this.tbProfName.Location = new System.Drawing.Point(16, 24);
            this.tbProfName.Name = "tbProfName";
            this.tbProfName.Size = new System.Drawing.Size(160, 20);
            this.tbProfName.TabIndex = 0;
            this.tbProfName.Text = "";
            // 
            // lblSelectModem
            // 
            this.lblSelectModem.Location = new System.Drawing.Point(16, 64);
            this.lblSelectModem.Name = "lblSelectModem";
            this.lblSelectModem.Size = new System.Drawing.Size(96, 16);
            this.lblSelectModem.TabIndex = 10;
            this.lblSelectModem.Text = ((string)(resources.GetValue("lblSelectModem.Text", typeof(string))));
            // 
            // cbbModemsList
            // 
            this.cbbModemsList.AccessibleRole = System.Windows.Forms.AccessibleRole.ComboBox;
            this.cbbModemsList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbModemsList.Location = new System.Drawing.Point(16, 88);
            this.cbbModemsList.Name = "cbbModemsList";
            this.cbbModemsList.Size = new System.Drawing.Size(288, 21);
            this.cbbModemsList.TabIndex = 9;
            // 
            // ppropGrBoxAuth
            // 
            this.ppropGrBoxAuth.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.ppropGrBoxAuth.Controls.Add(this.lblUserPassw);
            this.ppropGrBoxAuth.Controls.Add(this.tbUsrPassw);
            this.ppropGrBoxAuth.Controls.Add(this.lblUserName);
            this.ppropGrBoxAuth.Controls.Add(this.tbUsrName);
            this.ppropGrBoxAuth.Location = new System.Drawing.Point(232, 16);
            this.ppropGrBoxAuth.Name = "ppropGrBoxAuth";
            this.ppropGrBoxAuth.Size = new System.Drawing.Size(152, 104);
            this.ppropGrBoxAuth.TabIndex = 1;
            this.ppropGrBoxAuth.TabStop = false;
            this.ppropGrBoxAuth.Text = ((string)(resources.GetValue("ppropGrBoxAuth.Text", typeof(string))));
            // 
            // lblUserPassw
            // 
            this.lblUserPassw.Location = new System.Drawing.Point(8, 64);
            this.lblUserPassw.Name = "lblUserPassw";
            this.lblUserPassw.Size = new System.Drawing.Size(112, 16);
            this.lblUserPassw.TabIndex = 3;
            this.lblUserPassw.Text = ((string)(resources.GetValue("lblUserPassw.Text", typeof(string))));
            // 
            // tbUsrPassw
            // 
            this.tbUsrPassw.AccessibleRole = System.Windows.Forms.AccessibleRole.Text;
            this.tbUsrPassw.Location = new System.Drawing.Point(8, 80);
            this.tbUsrPassw.Name = "tbUsrPassw";
            this.tbUsrPassw.Size = new System.Drawing.Size(136, 20);
            this.tbUsrPassw.TabIndex = 2;
            this.tbUsrPassw.Text = "";
            // 
            // lblUserName
            // 
            this.lblUserName.Location = new System.Drawing.Point(8, 16);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(136, 24);
            this.lblUserName.TabIndex = 1;
            this.lblUserName.Text = ((string)(resources.GetValue("lblUserName.Text", typeof(string))));
            // 
            // tbUsrName
            // 
            this.tbUsrName.AccessibleRole = System.Windows.Forms.AccessibleRole.Text;
            this.tbUsrName.Location = new System.Drawing.Point(8, 40);
            this.tbUsrName.Name = "tbUsrName";
            this.tbUsrName.Size = new System.Drawing.Size(136, 20);
            this.tbUsrName.TabIndex = 1;
            this.tbUsrName.Text = "";
            // 
            // ppropGrBoxTcpConnectSet
            // 
            this.ppropGrBoxTcpConnectSet.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.ppropGrBoxTcpConnectSet.Controls.Add(this.lblDialUpList);
            this.ppropGrBoxTcpConnectSet.Controls.Add(this.chkbUseRas);
            this.ppropGrBoxTcpConnectSet.Controls.Add(this.cbbRasNames);
            this.ppropGrBoxTcpConnectSet.Controls.Add(this.lblSrvPort);
            this.ppropGrBoxTcpConnectSet.Controls.Add(this.tbIpPort);
            this.ppropGrBoxTcpConnectSet.Controls.Add(this.lblSrvIP);
            this.ppropGrBoxTcpConnectSet.Controls.Add(this.tbSrvIP);
            this.ppropGrBoxTcpConnectSet.Controls.Add(this.lblSrvName);
            this.ppropGrBoxTcpConnectSet.Controls.Add(this.tbSrvName);
            this.ppropGrBoxTcpConnectSet.Location = new System.Drawing.Point(8, 256);
            this.ppropGrBoxTcpConnectSet.Name = "ppropGrBoxTcpConnectSet";
            this.ppropGrBoxTcpConnectSet.Size = new System.Drawing.Size(376, 128);
            this.ppropGrBoxTcpConnectSet.TabIndex = 6;
            this.ppropGrBoxTcpConnectSet.TabStop = false;
            this.ppropGrBoxTcpConnectSet.Text = ((string)(resources.GetValue("ppropGrBoxTcpConnectSet.Text", typeof(string))));
            // 
            // lblDialUpList
            // 
            this.lblDialUpList.Location = new System.Drawing.Point(8, 88);
            this.lblDialUpList.Name = "lblDialUpList";
            this.lblDialUpList.Size = new System.Drawing.Size(232, 16);
            this.lblDialUpList.TabIndex = 10;
            this.lblDialUpList.Text = ((string)(resources.GetValue("lblDialUpList.Text", typeof(string))));
            // 
            // chkbUseRas
            // 
            this.chkbUseRas.AccessibleRole = System.Windows.Forms.AccessibleRole.CheckButton;
            this.chkbUseRas.Location = new System.Drawing.Point(8, 56);
            this.chkbUseRas.Name = "chkbUseRas";
            this.chkbUseRas.Size = new System.Drawing.Size(352, 32);
            this.chkbUseRas.TabIndex = 11;
            this.chkbUseRas.Text = ((string)(resources.GetValue("chkbUseRas.Text", typeof(string))));
            this.chkbUseRas.CheckedChanged += new System.EventHandler(this.chkbUseRas_CheckedChanged);
            // 
            // cbbRasNames
            // 
            this.cbbRasNames.AccessibleRole = System.Windows.Forms.AccessibleRole.ComboBox;
            this.cbbRasNames.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbRasNames.Location = new System.Drawing.Point(8, 104);
            this.cbbRasNames.Name = "cbbRasNames";
            this.cbbRasNames.Size = new System.Drawing.Size(160, 21);
            this.cbbRasNames.TabIndex = 12;
            // 
            // lblSrvPort
            // 
            this.lblSrvPort.Location = new System.Drawing.Point(304, 16);
            this.lblSrvPort.Name = "lblSrvPort";
            this.lblSrvPort.Size = new System.Drawing.Size(48, 16);
            this.lblSrvPort.TabIndex = 5;
            this.lblSrvPort.Text = ((string)(resources.GetValue("lblSrvPort.Text", typeof(string))));
            // 
            // tbIpPort
            // 
            this.tbIpPort.AccessibleRole = System.Windows.Forms.AccessibleRole.Text;
            this.tbIpPort.Location = new System.Drawing.Point(304, 32);
            this.tbIpPort.Name = "tbIpPort";
            this.tbIpPort.Size = new System.Drawing.Size(56, 20);
            this.tbIpPort.TabIndex = 10;
            this.tbIpPort.Text = "";
            this.tbIpPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblSrvIP
            // 
            this.lblSrvIP.Location = new System.Drawing.Point(184, 16);
            this.lblSrvIP.Name = "lblSrvIP";
            this.lblSrvIP.Size = new System.Drawing.Size(100, 16);
            this.lblSrvIP.TabIndex = 3;
            this.lblSrvIP.Text = ((string)(resources.GetValue("lblSrvIP.Text", typeof(string))));
            // 
            // tbSrvIP
            // 
            this.tbSrvIP.AccessibleRole = System.Windows.Forms.AccessibleRole.Text;
            this.tbSrvIP.Location = new System.Drawing.Point(176, 32);
            this.tbSrvIP.Name = "tbSrvIP";
            this.tbSrvIP.Size = new System.Drawing.Size(120, 20);
            this.tbSrvIP.TabIndex = 9;
            this.tbSrvIP.Text = "";
            this.tbSrvIP.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblSrvName
            // 
            this.lblSrvName.Location = new System.Drawing.Point(8, 16);
            this.lblSrvName.Name = "lblSrvName";
            this.lblSrvName.Size = new System.Drawing.Size(100, 16);
            this.lblSrvName.TabIndex = 1;
            this.lblSrvName.Text = ((string)(resources.GetValue("lblSrvName.Text", typeof(string))));
            // 
            // tbSrvName
            // 
            this.tbSrvName.AccessibleRole = System.Windows.Forms.AccessibleRole.Text;
            this.tbSrvName.Location = new System.Drawing.Point(8, 32);
            this.tbSrvName.Name = "tbSrvName";
            this.tbSrvName.Size = new System.Drawing.Size(160, 20);
            this.tbSrvName.TabIndex = 9;
            this.tbSrvName.Text = "";
            // 
            // lblTransfTout
            // 
            this.lblTransfTout.Location = new System.Drawing.Point(16, 24);
            this.lblTransfTout.Name = "lblTransfTout";
            this.lblTransfTout.Size = new System.Drawing.Size(104, 24);
            this.lblTransfTout.TabIndex = 7;
            this.lblTransfTout.Text = ((string)(resources.GetValue("lblTransfTout.Text", typeof(string))));
            this.lblTransfTout.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbtout
            // 
            this.tbtout.AccessibleRole = System.Windows.Forms.AccessibleRole.Text;
            this.tbtout.Location = new System.Drawing.Point(128, 24);
            this.tbtout.Name = "tbtout";
            this.tbtout.Size = new System.Drawing.Size(32, 20);
            this.tbtout.TabIndex = 6;
            this.tbtout.Text = "60";
            this.tbtout.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbDialNum
            // 
            this.tbDialNum.AccessibleRole = System.Windows.Forms.AccessibleRole.Text;
            this.tbDialNum.Location = new System.Drawing.Point(160, 32);
            this.tbDialNum.Name = "tbDialNum";
            this.tbDialNum.Size = new System.Drawing.Size(144, 20);
            this.tbDialNum.TabIndex = 2;
            this.tbDialNum.Text = "";
            // 
            // radBtnDialPulse
            // 
            this.radBtnDialPulse.AccessibleRole = System.Windows.Forms.AccessibleRole.RadioButton;
            this.radBtnDialPulse.Location = new System.Drawing.Point(160, 56);
            this.radBtnDialPulse.Name = "radBtnDialPulse";
            this.radBtnDialPulse.Size = new System.Drawing.Size(64, 16);
            this.radBtnDialPulse.TabIndex = 4;
            this.radBtnDialPulse.Text = ((string)(resources.GetValue("radBtnDialPulse.Text", typeof(string))));
            // 
            // radBtnDialTone
            // 
            this.radBtnDialTone.AccessibleRole = System.Windows.Forms.AccessibleRole.RadioButton;
            this.radBtnDialTone.Location = new System.Drawing.Point(240, 56);
            this.radBtnDialTone.Name = "radBtnDialTone";
            this.radBtnDialTone.Size = new System.Drawing.Size(64, 16);
            this.radBtnDialTone.TabIndex = 5;
            this.radBtnDialTone.Text = ((string)(resources.GetValue("radBtnDialTone.Text", typeof(string))));
            // 
            // lblDialNum
            // 
            this.lblDialNum.Location = new System.Drawing.Point(168, 16);
            this.lblDialNum.Name = "lblDialNum";
            this.lblDialNum.Size = new System.Drawing.Size(100, 16);
            this.lblDialNum.TabIndex = 3;
            this.lblDialNum.Text = ((string)(resources.GetValue("lblDialNum.Text", typeof(string))));
            // 
            // ppropGrBoxModemSet
            // 
            this.ppropGrBoxModemSet.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.ppropGrBoxModemSet.Controls.Add(this.lblComPort);
            this.ppropGrBoxModemSet.Controls.Add(this.cbbComPortList);
            this.ppropGrBoxModemSet.Controls.Add(this.lblDialNum);
            this.ppropGrBoxModemSet.Controls.Add(this.tbDialNum);
            this.ppropGrBoxModemSet.Controls.Add(this.radBtnDialPulse);
            this.ppropGrBoxModemSet.Controls.Add(this.radBtnDialTone);
            this.ppropGrBoxModemSet.Controls.Add(this.cbbModemsList);
            this.ppropGrBoxModemSet.Controls.Add(this.lblSelectModem);
            this.ppropGrBoxModemSet.Location = new System.Drawing.Point(8, 440);
            this.ppropGrBoxModemSet.Name = "ppropGrBoxModemSet";
            this.ppropGrBoxModemSet.Size = new System.Drawing.Size(376, 128);
            this.ppropGrBoxModemSet.TabIndex = 13;
            this.ppropGrBoxModemSet.TabStop = false;
            this.ppropGrBoxModemSet.Text = ((string)(resources.GetValue("ppropGrBoxModemSet.Text", typeof(string))));
            // 
            // lblComPort
            // 
            this.lblComPort.Location = new System.Drawing.Point(16, 16);
            this.lblComPort.Name = "lblComPort";
            this.lblComPort.Size = new System.Drawing.Size(100, 16);
            this.lblComPort.TabIndex = 1;
            this.lblComPort.Text = ((string)(resources.GetValue("lblComPort.Text", typeof(string))));
            // 
            // cbbComPortList
            // 
            this.cbbComPortList.AccessibleRole = System.Windows.Forms.AccessibleRole.ComboBox;
            this.cbbComPortList.Items.AddRange(new object[] {
            "COM1",
            "COM2",
            "COM3",
            "COM4"});
            this.cbbComPortList.Location = new System.Drawing.Point(16, 32);
            this.cbbComPortList.Name = "cbbComPortList";
            this.cbbComPortList.Size = new System.Drawing.Size(120, 21);
            this.cbbComPortList.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(8, 392);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = ((string)(resources.GetValue("btnOK.Text", typeof(string))));
            this.btnOK.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnOK_MouseDown_1);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(312, 392);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = ((string)(resources.GetValue("btnCancel.Text", typeof(string))));
            // 
            // radBtnUseIP
            // 
            this.radBtnUseIP.Location = new System.Drawing.Point(16, 80);
            this.radBtnUseIP.Name = "radBtnUseIP";
            this.radBtnUseIP.Size = new System.Drawing.Size(208, 16);
            this.radBtnUseIP.TabIndex = 3;
            this.radBtnUseIP.Text = ((string)(resources.GetValue("radBtnUseIP.Text", typeof(string))));
            this.radBtnUseIP.CheckedChanged += new System.EventHandler(this.radBtnUseIP_CheckedChanged);
            // 
            // radBtnUseModem
            // 
            this.radBtnUseModem.Location = new System.Drawing.Point(16, 104);
            this.radBtnUseModem.Name = "radBtnUseModem";
            this.radBtnUseModem.Size = new System.Drawing.Size(208, 16);
            this.radBtnUseModem.TabIndex = 4;
            this.radBtnUseModem.Text = ((string)(resources.GetValue("radBtnUseModem.Text", typeof(string))));
            this.radBtnUseModem.CheckedChanged += new System.EventHandler(this.radBtnUseModem_CheckedChanged);
            // 
            // tbBlockSize
            // 
            this.tbBlockSize.Location = new System.Drawing.Point(304, 24);
            this.tbBlockSize.Name = "tbBlockSize";
            this.tbBlockSize.Size = new System.Drawing.Size(56, 20);
            this.tbBlockSize.TabIndex = 8;
            this.tbBlockSize.Text = "1000";
            this.tbBlockSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblBlockSize
            // 
            this.lblBlockSize.Location = new System.Drawing.Point(192, 24);
            this.lblBlockSize.Name = "lblBlockSize";
            this.lblBlockSize.Size = new System.Drawing.Size(104, 24);
            this.lblBlockSize.TabIndex = 27;
            this.lblBlockSize.Text = ((string)(resources.GetValue("lblBlockSize.Text", typeof(string))));
            this.lblBlockSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // grBoxTransferParam
            // 
            this.grBoxTransferParam.Controls.Add(this.lblDelaySendDataBlock);
            this.grBoxTransferParam.Controls.Add(this.tbSndDelay);
            this.grBoxTransferParam.Controls.Add(this.chkbDoCRCcheck);
            this.grBoxTransferParam.Controls.Add(this.tbtout);
            this.grBoxTransferParam.Controls.Add(this.lblTransfTout);
            this.grBoxTransferParam.Controls.Add(this.lblBlockSize);
            this.grBoxTransferParam.Controls.Add(this.tbBlockSize);
            this.grBoxTransferParam.Location = new System.Drawing.Point(8, 152);
            this.grBoxTransferParam.Name = "grBoxTransferParam";
            this.grBoxTransferParam.Size = new System.Drawing.Size(376, 96);
            this.grBoxTransferParam.TabIndex = 5;
            this.grBoxTransferParam.TabStop = false;
            this.grBoxTransferParam.Text = ((string)(resources.GetValue("grBoxTransferParam.Text", typeof(string))));
            // 
            // chkbDefaultProfile
            // 
            this.chkbDefaultProfile.Location = new System.Drawing.Point(16, 56);
            this.chkbDefaultProfile.Name = "chkbDefaultProfile";
            this.chkbDefaultProfile.Size = new System.Drawing.Size(200, 16);
            this.chkbDefaultProfile.TabIndex = 2;
            this.chkbDefaultProfile.Text = ((string)(resources.GetValue("chkbDefaultProfile.Text", typeof(string))));
            // 
            // chkbDoAutoConnect
            // 
            this.chkbDoAutoConnect.Location = new System.Drawing.Point(16, 128);
            this.chkbDoAutoConnect.Name = "chkbDoAutoConnect";
            this.chkbDoAutoConnect.Size = new System.Drawing.Size(264, 16);
            this.chkbDoAutoConnect.TabIndex = 21;
            this.chkbDoAutoConnect.Text = ((string)(resources.GetValue("chkbDoAutoConnect.Text", typeof(string))));
            // 
            // tbAutoConnTout
            // 
            this.tbAutoConnTout.Location = new System.Drawing.Point(288, 128);
            this.tbAutoConnTout.Name = "tbAutoConnTout";
            this.tbAutoConnTout.Size = new System.Drawing.Size(32, 20);
            this.tbAutoConnTout.TabIndex = 22;
            this.tbAutoConnTout.Text = "0";
            this.tbAutoConnTout.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // chkbDoCRCcheck
            // 
            this.chkbDoCRCcheck.Location = new System.Drawing.Point(16, 56);
            this.chkbDoCRCcheck.Name = "chkbDoCRCcheck";
            this.chkbDoCRCcheck.Size = new System.Drawing.Size(160, 32);
            this.chkbDoCRCcheck.TabIndex = 28;
            this.chkbDoCRCcheck.Text = ((string)(resources.GetValue("chkbDoCRCcheck.Text", typeof(string))));
            // 
            // tbSndDelay
            // 
            this.tbSndDelay.AccessibleRole = System.Windows.Forms.AccessibleRole.Text;
            this.tbSndDelay.Location = new System.Drawing.Point(328, 64);
            this.tbSndDelay.Name = "tbSndDelay";
            this.tbSndDelay.Size = new System.Drawing.Size(32, 20);
            this.tbSndDelay.TabIndex = 29;
            this.tbSndDelay.Text = "0";
            this.tbSndDelay.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblDelaySendDataBlock
            // 
            this.lblDelaySendDataBlock.Location = new System.Drawing.Point(192, 56);
            this.lblDelaySendDataBlock.Name = "lblDelaySendDataBlock";
            this.lblDelaySendDataBlock.Size = new System.Drawing.Size(128, 32);
            this.lblDelaySendDataBlock.TabIndex = 30;
            this.lblDelaySendDataBlock.Text = ((string)(resources.GetValue("lblDelaySendDataBlock.Text", typeof(string))));
            // 
            // DialProfile
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(394, 423);
            this.Controls.Add(this.chkbDefaultProfile);
            this.Controls.Add(this.grBoxTransferParam);
            this.Controls.Add(this.radBtnUseModem);
            this.Controls.Add(this.radBtnUseIP);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblProfName);
            this.Controls.Add(this.tbProfName);
            this.Controls.Add(this.ppropGrBoxModemSet);
            this.Controls.Add(this.ppropGrBoxAuth);
            this.Controls.Add(this.ppropGrBoxTcpConnectSet);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.chkbDoAutoConnect);
            this.Controls.Add(this.tbAutoConnTout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources1.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "DialProfile";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = ((string)(resources.GetValue("DialProfileDlgName.Text", typeof(string))));
            this.Load += new System.EventHandler(this.DialProfile_Load);
            this.ppropGrBoxAuth.ResumeLayout(false);
            this.ppropGrBoxTcpConnectSet.ResumeLayout(false);
            this.ppropGrBoxModemSet.ResumeLayout(false);
            this.grBoxTransferParam.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Shows buf in a modal box with an exclamation icon and a single OK button, blocking until
        /// it is dismissed.
        /// </summary>
        public static void Mbox(string buf)
        {
            System.Windows.Forms.MessageBox.Show(buf, "FleetMail",
                                                       MessageBoxButtons.OK,
                                                       MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Writes prof as the subkey prof.Name under KeyNameProfiles. Returns 1 on success and -1
        /// when no key was created or opened (name taken, parent not openable). Returns -2 once the
        /// profile key exists but a value could not be written; the OK handler deletes the subkey
        /// only for -2.
        /// </summary>
        public int WriteProfile()
        {
             string pname = string.Format("{0}\\{1}", KeyNameProfiles, prof.Name);

            RegistryKey key;

            // A new profile or a renamed one needs a fresh subkey; an edit that keeps its name
            // reopens the existing key. For example, Edit with OldProfName "A" and prof.Name "B"
            // takes this branch and refuses if "B" already exists.
            if (!Edit || string.Compare(OldProfName, prof.Name) != 0)
            {
                // Read-only probe: a non-null key means the name is already used.
                key = Registry.LocalMachine.OpenSubKey(pname, false);

                if (key != null)
                {
                    Mbox(string.Format("Connection profile <{0}> already exist. Please select another name",
                         prof.Name));

                    return -1;
                }

                // The parent is opened writable because CreateSubKey needs write access to it.
                key = Registry.LocalMachine.OpenSubKey(KeyNameProfiles, true);

                if (key == null)
                {
                    MsgWork.Mbox("Failed open registry key {0}", KeyNameProfiles);

                    return -1;
                }

                // The returned key is opened for writing, so the value setters below can use it
                // directly.
                key = key.CreateSubKey(prof.Name);

                if (key == null)
                {
                    Mbox(string.Format("Failed create registry key <{0}>", pname));
                    return -1;
                }
            } //if (!Edit || string.Compare(OldProfName, prof.Name) != 0)
            else
            {
                key = Registry.LocalMachine.OpenSubKey(pname, true);

                if (key == null)
                {
                    Mbox(string.Format("Failed open registry key <{0}>", pname));
                    return -1;
                }
            }

            // Receives the error text from a WorkRegistry setter when it reports failure.
            string val_ret = "";
            // Holds 1 or 0 for boolean fields that are stored as DWORD values.
            int val_setted = 0;

            // Values common to both device types are written first; the first failing write shows
            // its error and returns -2.
            if (!WorkRegistry.SetStringVal(ref key, "UserName", prof.UserName, ref val_ret))
            {
                Mbox(string.Format("Failed set registry value, error: {0}", val_ret));
                return -2;
            }

            if (!WorkRegistry.SetStringVal(ref key, "UserPassw", prof.UserPassw, ref val_ret))
            {
                Mbox(string.Format("Failed set registry value, error: {0}", val_ret));
                return -2;
            }

            if (!WorkRegistry.SetDwordVal(ref key, "DeviceType", prof.DeviceType, ref val_ret))
            {
                Mbox(string.Format("Failed set registry value, error: {0}", val_ret));
                return -2;
            }

            if (!WorkRegistry.SetDwordVal(ref key, "TransfTimeout", prof.TransfTimeout, ref val_ret))
            {
                Mbox(string.Format("Failed set registry value, error: {0}", val_ret));
                return -2;
            }

            if (!WorkRegistry.SetDwordVal(ref key, "TransfBlockSize", prof.TransfBlockSize, ref val_ret))
            {
                Mbox(string.Format("Failed set registry value, error: {0}", val_ret));
                return -2;
            }

            if (!WorkRegistry.SetDwordVal(ref key, "TransfSndBlockDelay", prof.TransfSndBlockDelay, ref val_ret))
            {
                Mbox(string.Format("Failed set registry value, error: {0}", val_ret));
                return -2;
            }

            if (!WorkRegistry.SetDwordVal(ref key, "TransfUseCRCcheck", prof.TransfUseCRCcheck, ref val_ret))
            {
                Mbox(string.Format("Failed set registry value, error: {0}", val_ret));
                return -2;
            }


            // Convert.ToInt32 on a bool yields 1 for true and 0 for false.
            if (!WorkRegistry.SetDwordVal(ref key, "DoAutoConnect", Convert.ToInt32(prof.DoAutoConnect), ref val_ret))
            {
                Mbox(string.Format("Failed set registry value, error: {0}", val_ret));
                return -2;
            }

            if (!WorkRegistry.SetDwordVal(ref key, "AutoConnTimeout", prof.AutoConnTout, ref val_ret))
            {
                Mbox(string.Format("Failed set registry value, error: {0}", val_ret));
                return -2;
            }

            // Only the value set for the chosen device type is written (0 modem, 1 TCP); values of
            // the other type already present in a reopened key are left untouched.
            if (prof.DeviceType == 0)
            {
                if (!WorkRegistry.SetStringVal(ref key, "ComPort", prof.ComPort, ref val_ret))
                {
                    Mbox(string.Format("Failed set registry value, error: {0}", val_ret));
                    return -2;
                }

                if (!WorkRegistry.SetStringVal(ref key, "Modem", prof.Modem, ref val_ret))
                {
                    Mbox(string.Format("Failed set registry value, error: {0}", val_ret));
                    return -2;
                }

                if (!WorkRegistry.SetStringVal(ref key, "DialNum", prof.DialNum, ref val_ret))
                {
                    Mbox(string.Format("Failed set registry value, error: {0}", val_ret));
                    return -2;
                }

                if (prof.DialTone)
                {
                    val_setted = 1;
                }
                else
                {
                    val_setted = 0;
                }

                if (!WorkRegistry.SetDwordVal(ref key, "DialTone", val_setted, ref val_ret))
                {
                    Mbox(string.Format("Failed set registry value, error: {0}", val_ret));
                    return -2;
                }
            } //if (prof.DeviceType == 0)
            else if (prof.DeviceType == 1)
            {
                if (!WorkRegistry.SetStringVal(ref key, "ServerIP", prof.ServerIP, ref val_ret))
                {
                    Mbox(string.Format("Failed set registry value, error: {0}", val_ret));
                    return -2;
                }

                if (!WorkRegistry.SetStringVal(ref key, "ServerName", prof.ServerName, ref val_ret))
                {
                    Mbox(string.Format("Failed set registry value, error: {0}", val_ret));
                    return -2;
                }

                if (!WorkRegistry.SetStringVal(ref key, "RasProfileName", prof.RasProfileName, ref val_ret))
                {
                    Mbox(string.Format("Failed set registry value, error: {0}", val_ret));
                    return -2;
                }

                if (!WorkRegistry.SetDwordVal(ref key, "TcpPort", prof.TcpPort, ref val_ret))
                {
                    Mbox(string.Format("Failed set registry value, error: {0}", val_ret));
                    return -2;
                }

                if (prof.UseRas)
                {
                    val_setted = 1;
                }
                else
                {
                    val_setted = 0;
                }

                if (!WorkRegistry.SetDwordVal(ref key, "UseRas", val_setted, ref val_ret))
                {
                    Mbox(string.Format("Failed set registry value, error: {0}", val_ret));
                    return -2;
                }
            } //if (prof.DeviceType == 1)
            else
            {
                // Any other device type also returns -2, so the caller deletes the subkey just
                // created.
                key.Close();
                Mbox(string.Format("Not correct device type <{0}>", prof.DeviceType));
                return -2;
            }

            // The default profile is recorded as a DefaultProfile value on the parent key; the
            // profile key is closed first because the key variable is reused.
            if (prof.isDefault)
            {
                key.Close();

                pname = KeyNameProfiles;

                key = Registry.LocalMachine.OpenSubKey(pname, true);

                if (key == null)
                {
                    Mbox(string.Format("Failed open registry key <{0}>", pname));
                    return -2;
                }

                if (!WorkRegistry.SetStringVal(ref key, "DefaultProfile", prof.Name, ref val_ret))
                {
                    Mbox(string.Format("Failed set registry value, error: {0}", val_ret));
                    return -2;
                }
            } //if (prof.isDefault)
            key.Close();

            return 1;
        }

        /// <summary>
        /// Deletes the subkey OldProfName under KeyNameProfiles; returns -1 if the parent cannot be
        /// opened for writing, otherwise 1. RegistryKey.DeleteSubKey(string) throws if that subkey
        /// does not exist.
        /// </summary>
        public int DeleteOldProfile()
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyNameProfiles, true);

            if (key == null)
            {
                MsgWork.Mbox("Failed open registry key {0}", KeyNameProfiles);

                return -1;
            }

            key.DeleteSubKey(OldProfName);

            key.Close();

            return 1;
        }

        /// <summary>
        /// Copies prof into the controls and records its current name in OldProfName for rename
        /// detection.
        /// </summary>
        public void LoadParams()
        {
            tbProfName.Text  = prof.Name;
            OldProfName = prof.Name;
            tbUsrName.Text   = prof.UserName;
            tbUsrPassw.Text  = prof.UserPassw;
            tbtout.Text      = prof.TransfTimeout.ToString();
            tbBlockSize.Text = prof.TransfBlockSize.ToString();
            tbSndDelay.Text  = prof.TransfSndBlockDelay.ToString();

            // Only the exact value 1 checks the box; any other number leaves it clear.
            if (prof.TransfUseCRCcheck == 1)
            {
                chkbDoCRCcheck.Checked = true;
            }
            else
            {
                chkbDoCRCcheck.Checked = false;
            }

            chkbDoAutoConnect.Checked = prof.DoAutoConnect;
            tbAutoConnTout.Text      = prof.AutoConnTout.ToString();

            // The default checkbox is forced on and locked when this profile is already the
            // default or no profiles exist yet, so the user cannot clear it.
            if (prof.isDefault || msgWork.ConnProfArr.GetCount() < 1)
            {
                chkbDefaultProfile.Checked = true;
                chkbDefaultProfile.Enabled = false;
            }

            // A DeviceType other than 0 or 1 leaves the device controls as DialProfile_Load set
            // them.
            if (prof.DeviceType == 0)
            {
                radBtnUseModem.Checked = true;
                radBtnUseIP.Checked    = false;

                ppropGrBoxTcpConnectSet.Visible = false;
                ppropGrBoxModemSet.Visible      = true;
                
                // The port is set as combo text, so a port not in the COM1 to COM4 list is still
                // shown.
                cbbComPortList.Text = prof.ComPort;

                tbDialNum.Text = prof.DialNum;

                if (prof.DialTone)
                {
                    radBtnDialPulse.Checked = false;
                    radBtnDialTone.Checked  = true;
                }
                else
                {
                    radBtnDialPulse.Checked = true;
                    radBtnDialTone.Checked  = false;
                }

                // FindString returns -1 when no item starts with prof.Modem; setting SelectedIndex
                // to -1 clears the selection, and the OK handler then asks for a modem.
                int j = cbbModemsList.FindString(prof.Modem);

                cbbModemsList.SelectedIndex = j;
            }
            else if (prof.DeviceType == 1)
            {
                radBtnUseIP.Checked    = true;
                radBtnUseModem.Checked = false;

                ppropGrBoxTcpConnectSet.Visible = true;
                ppropGrBoxModemSet.Visible      = false;
                
                tbSrvIP.Text    = prof.ServerIP;
                tbSrvName.Text  = prof.ServerName;
                tbIpPort.Text   = prof.TcpPort.ToString();

                // The RAS combo is enabled here directly as well as through
                // chkbUseRas_CheckedChanged, which runs when Checked changes.
                if (prof.UseRas)
                {
                    chkbUseRas.Checked     = true;
                    cbbRasNames.Enabled    = true;
                    int j                  = cbbRasNames.FindString(prof.RasProfileName);
                    cbbRasNames.SelectedIndex = j;
                }
                else
                {
                    cbbRasNames.Enabled = false;
                    chkbUseRas.Checked = false;
                }
            }
        }

        /// <summary>
        /// Splits a server reply on \x01 and reads fields by fixed position into prof. A field is
        /// read only if the reply is long enough, so a short reply leaves later fields as they
        /// were; items 0, 2 and 3 are not read. Positions 10 and up depend on the device type from
        /// item 1. Example: 13 items with item 1 "1" reads ServerIP, ServerName and TcpPort from
        /// items 10 to 12 and skips the RAS fields.
        /// </summary>
        public void ParseRepyFromRemote_2(string InBuf)
        {
            scutil.SplitArrayList arr = new scutil.SplitArrayList(InBuf, "\x01");

            int arrCount = arr.GetCount();

            if (arrCount < 1)
            {
                Mbox(string.Format("ERROR incorrect (empty) reply from server, check server log"));
                return;
            }

            string ret_val = "";

            // DeviceType is only raised to 1; when item 1 is "0" the existing value in prof is
            // kept.
            if (arrCount > 1)
            {
                radmWork.GetReplyElementValStr(ref ret_val, arr.GetItem(1), " ", "Device type");

                if (ret_val != "0")
                {
                    prof.DeviceType = 1;
                }
            }

            int int_val = 0;

            if (arrCount > 4)
                radmWork.GetReplyElementValInt(ref prof.TransfTimeout, arr.GetItem(4), 0, "Transferr timeout"); 

            if (arrCount > 5)
                radmWork.GetReplyElementValInt(ref prof.TransfBlockSize, arr.GetItem(5), 0, "Transferr block size");

            if (arrCount > 6)
                radmWork.GetReplyElementValInt(ref prof.TransfSndBlockDelay, arr.GetItem(6), 0, "Dleay sending DATA block");

            if (arrCount > 7)
            {
                int_val = 0;

                radmWork.GetReplyElementValInt(ref int_val, arr.GetItem(7), 0, "Initiate communication session");

                // Any positive number turns auto-connect on; zero or a negative value turns it
                // off.
                if (int_val > 0)
                {
                    prof.DoAutoConnect = true;
                }
                else
                {
                    prof.DoAutoConnect = false;
                }
            }

            if (arrCount > 8)
                radmWork.GetReplyElementValInt(ref prof.AutoConnTout, arr.GetItem(8), 0, "Initiate communication session timeout");

            if (arrCount > 9)
                radmWork.GetReplyElementValInt(ref prof.TransfUseCRCcheck, arr.GetItem(9), 0, "Use CRC check for DATA blocks");

            // A DeviceType above zero selects the TCP layout for items 10 to 14; zero selects the
            // modem layout for items 10 to 13.
            if (prof.DeviceType > 0)
            {
                if (arrCount > 10)
                    radmWork.GetReplyElementValStr(ref prof.ServerIP, arr.GetItem(10), " ", "Server IP");

                if (arrCount > 11)
                    radmWork.GetReplyElementValStr(ref prof.ServerName, arr.GetItem(11), " ", "Server name");

                if (arrCount > 12)
                    radmWork.GetReplyElementValInt(ref prof.TcpPort, arr.GetItem(12), 0, "Server TCP port");

                if (arrCount > 13)
                    radmWork.GetReplyElementValStr(ref prof.RasProfileName, arr.GetItem(13), " ", "RAS dial-up rpofile");

                if (arrCount > 14)
                {
                    ret_val = "";

                    radmWork.GetReplyElementValStr(ref ret_val, arr.GetItem(14), " ", "Use RAS");

                    // UseRas is only set true here; "0" leaves whatever prof already held.
                    if (ret_val != "0")
                        prof.UseRas = true;
                }
            }
            else
            {
                if (arrCount > 10)
                    radmWork.GetReplyElementValStr(ref prof.ComPort, arr.GetItem(10), " ", "COM port");

                if (arrCount > 11)
                    radmWork.GetReplyElementValStr(ref prof.DialNum, arr.GetItem(11), " ", "Dial number");

                if (arrCount > 12)
                    radmWork.GetReplyElementValStr(ref prof.Modem, arr.GetItem(12), " ", "Modem");

                if (arrCount > 13)
                {
                    ret_val = "";

                    radmWork.GetReplyElementValStr(ref ret_val, arr.GetItem(13), " ", "Tone/Pulse");

                    // DialTone is only cleared here; any value but "0" keeps the existing setting.
                    if (ret_val == "0")
                        prof.DialTone = false;
                }
            }
        }

        /// <summary>
        /// Prepares the form before display. It sets defaults, fills the RAS and modem lists, and
        /// for an edit loads the profile and copies it into the controls. LoadParams runs last so
        /// its values override the defaults set here.
        /// </summary>
        private void DialProfile_Load(object sender, System.EventArgs e)
        {
            KeyNameProfiles = string.Format("{0}\\transport\\profiles", msgWork.ProgRootKey); 

            // TCP/IP is the default connection type; checking it also fires
            // radBtnUseIP_CheckedChanged.
            radBtnUseIP.Checked = true;
            
            // Defaults come from msgWork.iniSet and are overwritten by LoadParams when editing.
            tbtout.Text       = msgWork.iniSet.TransfTimeout.ToString();
            tbBlockSize.Text  = msgWork.iniSet.TransfBlockSize.ToString();
            tbIpPort.Text     = msgWork.iniSet.TcpPort.ToString();
            
            ppropGrBoxTcpConnectSet.Visible = true;
            ppropGrBoxModemSet.Visible      = false;

            // The modem group is moved onto the TCP group's position, so the two share one area
            // and only the visible one is seen.
            var pnt  = new Point(ppropGrBoxTcpConnectSet.Location.X, ppropGrBoxTcpConnectSet.Location.Y);
            ppropGrBoxModemSet.Location = pnt;

            radBtnDialTone.Checked = true;

            int i = 0;
            if (!doRadmConfig)
            {
                if (!Edit && msgWork.ConnProfArr.GetCount() < 1)
                {
                    chkbDefaultProfile.Checked = true;
                    chkbDefaultProfile.Enabled = false;
                }

                // Local mode lists the RAS entries known on this machine.
                string[] str_arr = TrSess.RasWork.GetRasEntryNames();

                for (i = 0; i < str_arr.Length; i++)
                    cbbRasNames.Items.Add(str_arr[i]);
            }
            else
            {
                string buf = "";
                // ProcessCmd returns 1 with the reply in buf, whose items are separated by \x01;
                // each item becomes one RAS entry in the list.
                i = radmWork.ProcessCmd("003\x05", ref buf);

                if (i == 1)
                {
                    var list_buf = new scutil.SplitArrayList(buf, "\x01");

                    int ts1 = list_buf.GetCount();

                    for (i = 0; i < ts1; i++)
                        cbbRasNames.Items.Add(list_buf.GetItem(i));
                }
                else 
                {
                    // Only a result of zero or below is reported; other non-1 results leave the
                    // list empty without a message.
                    if (i <= 0)
                        Mbox(string.Format("Failed load RAS profiles from FleetMail Server Light, error: {0}", 
                                           radmWork.retErr)); 
                }
            }

            // The RAS list stays disabled until Use RAS is checked, or LoadParams enables it.
            cbbRasNames.Enabled = false;

            // The modem list comes from ConfWnd.modemsArr in both local and remote mode.
            for (i = 0; i < ConfWnd.modemsArr.GetCount(); i++)
                cbbModemsList.Items.Add(ConfWnd.modemsArr.GetItem(i).Name);

            if (Edit)
            {
                if (doRadmConfig)
                {
                    string buf1 = string.Format("006\x05{0}", prof.Name);
                    string recvBuf = "";

                    // If the session cannot be entered, Load returns early and LoadParams is
                    // skipped, so the form shows defaults only.
                    if (!msgWork.EnterRadmSess())
                        return;
                    i = radmWork.ProcessCmd(buf1, ref recvBuf);
                    // The session flag is cleared right after the command, whatever it returned.
                    msgWork.IsRunSrvRadmSess = false;

                    if (i == 1)
                        ParseRepyFromRemote_2(recvBuf);
                    else if (i <= 0)
                        Mbox(string.Format("Failed read connection profile at FleetMail Server Light, error: {0}",
                                           radmWork.retErr));
                }

                // In local mode prof is used exactly as the caller supplied it.
                LoadParams();
            }
        }
        
        /// <summary>
        /// Both radio buttons sit directly on the form, so checking Use Modem unchecks Use IP and
        /// fires this handler too; it alone swaps the visible group.
        /// </summary>
        private void radBtnUseIP_CheckedChanged(object sender, System.EventArgs e)
        {
            if (radBtnUseIP.Checked)
            {
                ppropGrBoxTcpConnectSet.Visible = true;
                ppropGrBoxModemSet.Visible      = false;
            }
            else
            {
                ppropGrBoxTcpConnectSet.Visible = false;
                ppropGrBoxModemSet.Visible      = true;
            }
        }

        private void radBtnUseModem_CheckedChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Validates the controls in order and stops at the first invalid one with a message,
        /// leaving the dialog open and prof partly updated. Alongside, it builds buf in this field
        /// order: old name, new name, user, password, device flag, timeout, block size, send delay,
        /// auto-connect, auto-connect timeout, CRC flag, five device fields, default flag.
        /// </summary>
        private void btnOK_MouseDown_1(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            string buf = "";

            if (tbProfName.Text.Length < 1)
            {
                Mbox("Please enter prfile name");
                return;
            }
            prof.Name = tbProfName.Text;

            // A new profile sends its name as both the old and the new name.
            if (Edit)
                buf += string.Format("{0}\x01{1}", OldProfName, prof.Name);
            else
                buf += string.Format("{0}\x01{1}", prof.Name, prof.Name);

            // isDefault is only ever set true here; an unchecked box keeps any value prof already
            // had.
            if (chkbDefaultProfile.Checked){
                prof.isDefault = true;
            }

            prof.DoAutoConnect = chkbDoAutoConnect.Checked;

            if (tbUsrName.Text.Length < 1) {
                Mbox("Please enter User Name");
                return;
            }
            prof.UserName = tbUsrName.Text;

            buf += string.Format("\x01{0}", prof.UserName);

            if (tbUsrPassw.Text.Length < 1) {
                Mbox("Please enter User Password");
                return;
            }
            prof.UserPassw = tbUsrPassw.Text;
            buf += string.Format("\x01{0}", prof.UserPassw);

            var ret_buf         = "";
            int ret_val         = 0;

            // The auto-connect timeout is parsed before the transfer timeout but appended to buf
            // later, after the send delay.
            if (!DataString.ConvertStrToInt(tbAutoConnTout.Text, ref ret_val, ref ret_buf)) {
                Mbox("Please enter correct initiate communication session timeout");
                return;
            }
            prof.AutoConnTout = ret_val;

            if (!DataString.ConvertStrToInt(tbtout.Text, ref ret_val, ref ret_buf)) {
                Mbox("Please enter correct timeout");
                return;
            }
            prof.TransfTimeout = ret_val;

            prof.TransfUseCRCcheck = Convert.ToInt32(chkbDoCRCcheck.Checked);

            // Device flag: 1 for TCP/IP, 0 for modem.
            if (radBtnUseIP.Checked)
                buf += string.Format("\x01{0}", 1);
            else
                buf += string.Format("\x01{0}", 0);
          
            buf += string.Format("\x01{0}", prof.TransfTimeout);

            if (!DataString.ConvertStrToInt(tbBlockSize.Text, ref ret_val, ref ret_buf)) {
                Mbox("Please enter correct data block size");
                return;
            }
            prof.TransfBlockSize = ret_val;

            buf += string.Format("\x01{0}", prof.TransfBlockSize);

            if (!DataString.ConvertStrToInt(tbSndDelay.Text, ref ret_val, ref ret_buf))
            {
                Mbox("Please enter correct value for send DATA block delay");
                return;
            }
            prof.TransfSndBlockDelay = ret_val;

            buf += string.Format("\x01{0}\x01{1}\x01{2}\x01{3}", prof.TransfSndBlockDelay, 
                                                                 Convert.ToInt32(prof.DoAutoConnect),
                                                                 prof.AutoConnTout,
                                                                 prof.TransfUseCRCcheck);

            if (radBtnUseIP.Checked)
            {
                prof.DeviceType = 1;

                // Passes when either the IP text has at least 5 characters or the name has at
                // least 2; for example an empty IP with name "ab" is accepted.
                if (tbSrvIP.Text.Length < 5 && tbSrvName.Text.Length < 2)
                {
                    Mbox("Please enter Server IP address or Server Name");
                    return;
                }
                prof.ServerIP = tbSrvIP.Text;
                buf += string.Format("\x01{0}", prof.ServerIP);

                prof.ServerName = tbSrvName.Text;
                buf += string.Format("\x01{0}", prof.ServerName);

                // Text under two characters is rejected before parsing, so a single-digit port
                // such as "8" is refused.
                if (tbIpPort.Text.Length < 2)
                {
                    Mbox("Please enter TCP port");
                    return;
                }
                if (!DataString.ConvertStrToInt(tbIpPort.Text, ref ret_val, ref ret_buf))
                {
                    Mbox("Please enter correct TCP port");
                    return;
                }
                prof.TcpPort = ret_val;
                buf += string.Format("\x01{0}", prof.TcpPort);

                if (chkbUseRas.Checked && cbbRasNames.SelectedIndex < 0)
                {
                    Mbox("Please select Dial-Up profile");
                    return;
                }

                if (chkbUseRas.Checked)
                {
                    prof.UseRas = true;
                    
                    // The saved RAS name is the text of the selected item; the check above
                    // guarantees an index when Use RAS is checked.
                    prof.RasProfileName = cbbRasNames.Items[cbbRasNames.SelectedIndex].ToString();
                    
                    // The TCP branch appends five fields (IP, name, port, RAS name, RAS flag), the
                    // same count as the modem branch.
                    buf += string.Format("\x01{0}\x01{1}", prof.RasProfileName, 1);
                }
                else 
                {
                    prof.UseRas         = false;
                    prof.RasProfileName = "";
                    buf += string.Format("\x01{0}\x01{1}", prof.RasProfileName, 0);
                }

            }
            else if (radBtnUseModem.Checked)
            {
                prof.DeviceType = 0;

                if (cbbComPortList.Text.Length < 1)
                {
                    Mbox("Please select COM port");
                    return;
                }
                prof.ComPort = cbbComPortList.Text;
                buf += string.Format("\x01{0}", prof.ComPort);

                if (tbDialNum.Text.Length < 1)
                {
                    Mbox("Please enter Server dial number");
                    return;
                }

                prof.DialNum = tbDialNum.Text;
                buf += string.Format("\x01{0}", prof.DialNum);

                if (cbbModemsList.SelectedIndex < 0)
                {
                    Mbox("Please select Modem");
                    return;
                }

                prof.Modem = cbbModemsList.Items[cbbModemsList.SelectedIndex].ToString();
                buf += string.Format("\x01{0}", prof.Modem);

                // Pulse dialing sends 0 and tone sends 1; the trailing 0 after it pads the modem
                // branch to five fields so the default flag keeps its position.
                if (radBtnDialPulse.Checked)
                {
                    prof.DialTone = false;
                    buf += string.Format("\x01{0}", 0);
                }
                else
                {
                    prof.DialTone = true;
                    buf += string.Format("\x01{0}", 1);
                }
                buf += string.Format("\x01{0}", 0);
            }

            if (prof.isDefault)
            {
                buf += string.Format("\x01{0}", 1);
            }
            else
            {
                buf += string.Format("\x01{0}", 0);
            }

            if (!doRadmConfig)
            {
                // The first local profile is always stored as default. This runs after buf is
                // built and affects only WriteProfile.
                if (msgWork.ConnProfArr.GetCount() < 1)
                    prof.isDefault = true;

                int res = WriteProfile();

                if (res < 0)
                {
                    // -2 means the profile subkey was created or opened, so the subkey named
                    // prof.Name is deleted; -1 means nothing was written.
                    if (res == -2)
                    { //delete created profile
                        RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyNameProfiles, true);

                        if (key == null)
                        {
                            MsgWork.Mbox("Failed open registry key {0}", KeyNameProfiles);
                        }
                        else
                        {
                            key.DeleteSubKey(prof.Name);
                            key.Close();
                        }
                    }

                    Mbox(string.Format("Failed create profile <{0}>", prof.Name));
                    return;
                }
            } //if (!doRadmConfig)
            else
            {
                // Command "004" is sent for a new profile and "005" for an edit, each followed by
                // \x05 and the field string.
                string cmd = "004";

                if (Edit)
                    cmd = "005";

                string sendStr = string.Format("{0}\x05{1}", cmd, buf);

                string recvBuf = "";

                if (!msgWork.EnterRadmSess())
                    return;

                int iRet = radmWork.ProcessCmd(sendStr, ref recvBuf);

                // The session flag is cleared right after the command, whatever it returned.
                msgWork.IsRunSrvRadmSess = false;

                if (iRet <= 0)
                {
                    Mbox(string.Format("Failed add connection profile at FleetMail Server Light, error: {0}", 
                                       radmWork.retErr));
                    return;
                }
            }

            // Setting the form's DialogResult closes the modal dialog with OK; it is reached only
            // after every check and the save or send succeed.
            btnOK.DialogResult = DialogResult.OK;
            this.DialogResult = DialogResult.OK;

            Update();
        }

        /// <summary>
        /// Keeps the RAS list enabled only while Use RAS is checked.
        /// </summary>
        private void chkbUseRas_CheckedChanged(object sender, EventArgs e)
        {
            if (chkbUseRas.Checked)
            {
                cbbRasNames.Enabled = true;
            }
            else
            {
                cbbRasNames.Enabled = false;
            }
        }
	}
}
