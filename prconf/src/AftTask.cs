/*
 * Provides the dialog for creating or editing an automatic task. The Export tab holds the file
 * masks, the search folder, the sender, the To and CC recipients and the subject, and the Import
 * tab holds the sender, recipient and subject filters and the folders for saving incoming messages
 * as text or as attachments. The caller sets Edit, and for editing fills aftInf, before the form
 * loads. AftTask_Load builds subKeyTasks and, in edit mode, copies aftInf into the controls.
 * Pressing OK validates the controls, copies them back into aftInf, and WriteToRegistry stores the
 * task as a key named after it under HKEY_LOCAL_MACHINE, with each list kept as a subkey. A rename
 * creates a new key, and DeleteOldKey is the method that removes the key stored under OldName.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Configuration;


namespace prconf {
	public partial class AftTask : System.Windows.Forms.Form {
		private System.Windows.Forms.TextBox tbInfo;
		private System.Windows.Forms.TextBox tbName;
		private System.Windows.Forms.CheckBox chkbEnabled;
		private System.Windows.Forms.Label lblAftName;
		private System.Windows.Forms.Label lbAftlFilesTempl;
		/// <summary>
		/// Its click handler writes the chosen folder into tbFindPath.
		/// </summary>
		private System.Windows.Forms.Button btnBrowseSaveAttach;
		private System.Windows.Forms.Label lblAftPathFindFiles;
		private System.Windows.Forms.TextBox tbSubj;
		private System.Windows.Forms.Label lblSubject;
		private System.Windows.Forms.CheckBox chkbAftInsAttachNameIntoSubj;
		private System.Windows.Forms.RichTextBox rtbTo;
		private System.Windows.Forms.Button btnTo;
		private System.Windows.Forms.RichTextBox rtbCC;
		private System.Windows.Forms.Button btnCC;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.FolderBrowserDialog fldBrowseDlg;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Set by the caller before the form loads. True puts Load into edit mode, where fields are
		/// filled from aftInf and the address boxes are read-only, and it lets WriteToRegistry
		/// reopen the existing key when the name is unchanged.
		/// </summary>
		public bool Edit = false;
		private System.Windows.Forms.TextBox tbFindPath;
		private System.Windows.Forms.TextBox tbAttachNames;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPageAftExport;
		private System.Windows.Forms.TabPage tabPageAftImport;
		private System.Windows.Forms.TextBox tbSenders;
		private System.Windows.Forms.TextBox tbSubjects;
		private System.Windows.Forms.CheckBox chkbFltBySubject;
		private System.Windows.Forms.CheckBox chkbFltBySender;
		private System.Windows.Forms.CheckBox chkbSaveMsgAsText;
		private System.Windows.Forms.Button btnBrowseSaveAsText;
		/// <summary>
		/// Its click handler writes the chosen folder into tbSaveAttaches.
		/// </summary>
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.TextBox tbSaveAttaches;
		private System.Windows.Forms.CheckBox chkbSaveAttaches;
		private System.Windows.Forms.TextBox tbPathSaveMsgAsTxt;
		private System.Windows.Forms.Label lblAttachNamesToSave;
		private System.Windows.Forms.CheckBox chkbSaveAllAttach;
		private System.Windows.Forms.TextBox tbAttachNamesToSave;
		private System.Windows.Forms.TextBox tbRunMin;
		private System.Windows.Forms.GroupBox grBoxAftMsgParam;
		private System.Windows.Forms.Label lblAftScanEvery;
		private System.Windows.Forms.GroupBox grBoxAftImportMsgParam;
		private System.Windows.Forms.Label lbAftTaskInfo;
		private System.Windows.Forms.CheckBox chkbFltByRcp;
		private System.Windows.Forms.Label lblAftFltEmailList;
		private System.Windows.Forms.Label lblAftSender;
		private System.Windows.Forms.ComboBox cmbAftSender;
		private System.Windows.Forms.CheckBox chkbStartSess;

		/// <summary>
		/// Becomes true only after the OK handler has written the task to the registry without
		/// error. It stays false on cancel or on any failed check.
		/// </summary>
		public bool doneOK = false;
		/// <summary>
		/// Supplies the registry root (ProgRootKey), the default sender address and the user list
		/// for the sender combo, and it also does the email validation.
		/// </summary>
		public Zaldebex.MsgWork msgWork = new Zaldebex.MsgWork();
		/// <summary>
		/// Captured from aftInf.Name in LoadParams. WriteToRegistry compares it with the current
		/// name to choose between creating a key and reopening one, and DeleteOldKey deletes the
		/// key of this name.
		/// </summary>
		public string OldName = ""; // старое имя(при редактировании)
		/// <summary>
		/// Empty until AftTask_Load sets it to ProgRootKey plus \AftTasks, so every registry method
		/// here relies on the form having loaded.
		/// </summary>
		public string subKeyTasks = ""; // раздел реестра, описывающий работы

		/// <summary>
		/// The working recipient list edited by the form. btnOK_MouseDown copies its entries into
		/// aftInf.rcpArr as new RcpInf objects, so aftInf's recipients change only on OK.
		/// </summary>
		public Zaldebex.RcpInfArray rcpArr = new Zaldebex.RcpInfArray(); // массив получателей
		/// <summary>
		/// While true, the To and CC boxes are free text that AddAddrFirstFromFields parses on OK,
		/// and Delete-key removal is ignored. Load clears it in edit mode, where the lists come
		/// from LoadParams instead.
		/// </summary>
		public bool FirstAddAddr = true; // первый раз делаем адреса корректными
		/// <summary>
		/// Holds the task's settings. The caller fills it for editing, LoadParams reads it,
		/// btnOK_MouseDown overwrites it from the controls, and WriteToRegistry saves it.
		/// </summary>
		public Zaldebex.AftInf aftInf = new Zaldebex.AftInf(null);
		/// <summary>
		/// Reset at the start of each AddAddrFirstFromFields run. The OK handler stops when it is
		/// set.
		/// </summary>
		private bool addrInvalid = false; // в полях адресов найден неверный адрес

		public AftTask() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Designer components are disposed only on an explicit Dispose call, not from the
			// finalizer path.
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
		private void InitializeComponent() {
			System.Configuration.AppSettingsReader resources = new System.Configuration.AppSettingsReader();
			System.ComponentModel.ComponentResourceManager resources1 = new System.ComponentModel.ComponentResourceManager( typeof( AftTask ) );
			this.tbInfo = new System.Windows.Forms.TextBox();
			this.tbName = new System.Windows.Forms.TextBox();
			this.lbAftTaskInfo = new System.Windows.Forms.Label();
			this.chkbEnabled = new System.Windows.Forms.CheckBox();
			this.lblAftName = new System.Windows.Forms.Label();
			this.tbAttachNames = new System.Windows.Forms.TextBox();
			this.lbAftlFilesTempl = new System.Windows.Forms.Label();
			this.btnBrowseSaveAttach = new System.Windows.Forms.Button();
			this.tbFindPath = new System.Windows.Forms.TextBox();
			this.lblAftPathFindFiles = new System.Windows.Forms.Label();
			this.grBoxAftMsgParam = new System.Windows.Forms.GroupBox();
			this.cmbAftSender = new System.Windows.Forms.ComboBox();
			this.lblAftSender = new System.Windows.Forms.Label();
			this.rtbCC = new System.Windows.Forms.RichTextBox();
			this.btnCC = new System.Windows.Forms.Button();
			this.rtbTo = new System.Windows.Forms.RichTextBox();
			this.btnTo = new System.Windows.Forms.Button();
			this.chkbAftInsAttachNameIntoSubj = new System.Windows.Forms.CheckBox();
			this.lblSubject = new System.Windows.Forms.Label();
			this.tbSubj = new System.Windows.Forms.TextBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.fldBrowseDlg = new System.Windows.Forms.FolderBrowserDialog();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPageAftExport = new System.Windows.Forms.TabPage();
			this.chkbStartSess = new System.Windows.Forms.CheckBox();
			this.tbRunMin = new System.Windows.Forms.TextBox();
			this.lblAftScanEvery = new System.Windows.Forms.Label();
			this.tabPageAftImport = new System.Windows.Forms.TabPage();
			this.lblAttachNamesToSave = new System.Windows.Forms.Label();
			this.chkbSaveAllAttach = new System.Windows.Forms.CheckBox();
			this.tbAttachNamesToSave = new System.Windows.Forms.TextBox();
			this.chkbSaveMsgAsText = new System.Windows.Forms.CheckBox();
			this.btnBrowseSaveAsText = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.tbSaveAttaches = new System.Windows.Forms.TextBox();
			this.chkbSaveAttaches = new System.Windows.Forms.CheckBox();
			this.tbPathSaveMsgAsTxt = new System.Windows.Forms.TextBox();
			this.grBoxAftImportMsgParam = new System.Windows.Forms.GroupBox();
			this.lblAftFltEmailList = new System.Windows.Forms.Label();
			this.chkbFltByRcp = new System.Windows.Forms.CheckBox();
			this.tbSenders = new System.Windows.Forms.TextBox();
			this.tbSubjects = new System.Windows.Forms.TextBox();
			this.chkbFltBySubject = new System.Windows.Forms.CheckBox();
			this.chkbFltBySender = new System.Windows.Forms.CheckBox();
			this.grBoxAftMsgParam.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPageAftExport.SuspendLayout();
			this.tabPageAftImport.SuspendLayout();
			this.grBoxAftImportMsgParam.SuspendLayout();
			this.SuspendLayout();
			// 
			// tbInfo
			// 
			this.tbInfo.Location = new System.Drawing.Point(8, 56);
			this.tbInfo.Name = "tbInfo";
			this.tbInfo.Size = new System.Drawing.Size(232, 20);
			this.tbInfo.TabIndex = 1;
			this.tbInfo.Text = "";
			// 
			// tbName
			// 
			this.tbName.Location = new System.Drawing.Point(8, 16);
			this.tbName.Name = "tbName";
			this.tbName.Size = new System.Drawing.Size(232, 20);
			this.tbName.TabIndex = 0;
			this.tbName.Text = "";
			// 
			// lbAftTaskInfo
			// 
			this.lbAftTaskInfo.Location = new System.Drawing.Point(8, 40);
			this.lbAftTaskInfo.Name = "lbAftTaskInfo";
			this.lbAftTaskInfo.Size = new System.Drawing.Size(224, 16);
			this.lbAftTaskInfo.TabIndex = 31;
			this.lbAftTaskInfo.Text = ((string)(resources.GetValue( "lbAftTaskInfo.Text", typeof( string ) )));
			this.lbAftTaskInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// chkbEnabled
			// 
			this.chkbEnabled.Location = new System.Drawing.Point(264, 16);
			this.chkbEnabled.Name = "chkbEnabled";
			this.chkbEnabled.Size = new System.Drawing.Size(80, 16);
			this.chkbEnabled.TabIndex = 30;
			this.chkbEnabled.Text = ((string)(resources.GetValue( "chkbEnabled.Text", typeof( string ) )));
			// 
			// lblAftName
			// 
			this.lblAftName.Location = new System.Drawing.Point(8, 0);
			this.lblAftName.Name = "lblAftName";
			this.lblAftName.Size = new System.Drawing.Size(216, 16);
			this.lblAftName.TabIndex = 28;
			this.lblAftName.Text = ((string)(resources.GetValue( "lblAftName.Text", typeof( string ) )));
			this.lblAftName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbAttachNames
			// 
			this.tbAttachNames.Location = new System.Drawing.Point(8, 136);
			this.tbAttachNames.Multiline = true;
			this.tbAttachNames.Name = "tbAttachNames";
			this.tbAttachNames.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbAttachNames.Size = new System.Drawing.Size(232, 96);
			this.tbAttachNames.TabIndex = 3;
			this.tbAttachNames.Text = "";
			// 
			// lbAftlFilesTempl
			// 
			this.lbAftlFilesTempl.Location = new System.Drawing.Point(8, 104);
			this.lbAftlFilesTempl.Name = "lbAftlFilesTempl";
			this.lbAftlFilesTempl.Size = new System.Drawing.Size(224, 24);
			this.lbAftlFilesTempl.TabIndex = 35;
			this.lbAftlFilesTempl.Text = ((string)(resources.GetValue( "lbAftlFilesTempl.Text", typeof( string ) )));
			// 
			// btnBrowseSaveAttach
			// 
			this.btnBrowseSaveAttach.Location = new System.Drawing.Point(208, 48);
			this.btnBrowseSaveAttach.Name = "btnBrowseSaveAttach";
			this.btnBrowseSaveAttach.Size = new System.Drawing.Size(32, 23);
			this.btnBrowseSaveAttach.TabIndex = 38;
			this.btnBrowseSaveAttach.Text = "...";
			this.btnBrowseSaveAttach.Click += new System.EventHandler(this.btnBrowseSaveAttach_Click);
			// 
			// tbFindPath
			// 
			this.tbFindPath.Location = new System.Drawing.Point(8, 72);
			this.tbFindPath.Name = "tbFindPath";
			this.tbFindPath.Size = new System.Drawing.Size(232, 20);
			this.tbFindPath.TabIndex = 4;
			this.tbFindPath.Text = "";
			// 
			// lblAftPathFindFiles
			// 
			this.lblAftPathFindFiles.Location = new System.Drawing.Point(8, 48);
			this.lblAftPathFindFiles.Name = "lblAftPathFindFiles";
			this.lblAftPathFindFiles.Size = new System.Drawing.Size(192, 16);
			this.lblAftPathFindFiles.TabIndex = 39;
			this.lblAftPathFindFiles.Text = ((string)(resources.GetValue( "lblAftPathFindFiles.Text", typeof( string ) )));
			// 
			// grBoxAftMsgParam
			// 
			this.grBoxAftMsgParam.Controls.AddRange( new System.Windows.Forms.Control[] {
																							this.cmbAftSender,
																							this.lblAftSender,
																							this.rtbCC,
																							this.btnCC,
																							this.rtbTo,
																							this.btnTo,
																							this.chkbAftInsAttachNameIntoSubj,
																							this.lblSubject,
																							this.tbSubj});
			this.grBoxAftMsgParam.Location = new System.Drawing.Point(248, 0);
			this.grBoxAftMsgParam.Name = "grBoxAftMsgParam";
			this.grBoxAftMsgParam.Size = new System.Drawing.Size(272, 304);
			this.grBoxAftMsgParam.TabIndex = 5;
			this.grBoxAftMsgParam.TabStop = false;
			this.grBoxAftMsgParam.Text = ((string)(resources.GetValue( "grBoxAftMsgParam.Text", typeof( string ) )));
			// 
			// cmbAftSender
			// 
			this.cmbAftSender.Location = new System.Drawing.Point(8, 40);
			this.cmbAftSender.Name = "cmbAftSender";
			this.cmbAftSender.Size = new System.Drawing.Size(256, 21);
			this.cmbAftSender.TabIndex = 14;
			// 
			// lblAftSender
			// 
			this.lblAftSender.Location = new System.Drawing.Point(8, 24);
			this.lblAftSender.Name = "lblAftSender";
			this.lblAftSender.Size = new System.Drawing.Size(144, 16);
			this.lblAftSender.TabIndex = 13;
			this.lblAftSender.Text = ((string)(resources.GetValue( "lblAftSender.Text", typeof( string ) )));
			// 
			// rtbCC
			// 
			this.rtbCC.Location = new System.Drawing.Point(8, 160);
			this.rtbCC.Name = "rtbCC";
			this.rtbCC.Size = new System.Drawing.Size(256, 48);
			this.rtbCC.TabIndex = 12;
			this.rtbCC.Text = "";
			this.rtbCC.KeyUp += new System.Windows.Forms.KeyEventHandler(this.rtbCC_KeyUp);
			this.rtbCC.MouseUp += new System.Windows.Forms.MouseEventHandler(this.rtbCC_MouseUp);
			this.rtbCC.MouseDown += new System.Windows.Forms.MouseEventHandler(this.rtbCC_MouseDown);
			// 
			// btnCC
			// 
			this.btnCC.Location = new System.Drawing.Point(8, 136);
			this.btnCC.Name = "btnCC";
			this.btnCC.Size = new System.Drawing.Size(64, 23);
			this.btnCC.TabIndex = 11;
			this.btnCC.Text = "CC:->";
			this.btnCC.Click += new System.EventHandler(this.btnCC_Click);
			// 
			// rtbTo
			// 
			this.rtbTo.Location = new System.Drawing.Point(8, 88);
			this.rtbTo.Name = "rtbTo";
			this.rtbTo.Size = new System.Drawing.Size(256, 48);
			this.rtbTo.TabIndex = 10;
			this.rtbTo.Text = "";
			this.rtbTo.KeyUp += new System.Windows.Forms.KeyEventHandler(this.rtbTo_KeyUp);
			this.rtbTo.MouseUp += new System.Windows.Forms.MouseEventHandler(this.rtbTo_MouseUp);
			this.rtbTo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.rtbTo_MouseDown);
			// 
			// btnTo
			// 
			this.btnTo.Location = new System.Drawing.Point(8, 64);
			this.btnTo.Name = "btnTo";
			this.btnTo.Size = new System.Drawing.Size(64, 23);
			this.btnTo.TabIndex = 9;
			this.btnTo.Text = "To:->";
			this.btnTo.Click += new System.EventHandler(this.btnTo_Click);
			// 
			// chkbAftInsAttachNameIntoSubj
			// 
			this.chkbAftInsAttachNameIntoSubj.Location = new System.Drawing.Point(8, 256);
			this.chkbAftInsAttachNameIntoSubj.Name = "chkbAftInsAttachNameIntoSubj";
			this.chkbAftInsAttachNameIntoSubj.Size = new System.Drawing.Size(216, 32);
			this.chkbAftInsAttachNameIntoSubj.TabIndex = 2;
			this.chkbAftInsAttachNameIntoSubj.Text = ((string)(resources.GetValue( "chkbAftInsAttachNameIntoSubj.Text", typeof( string ) )));
			// 
			// lblSubject
			// 
			this.lblSubject.Location = new System.Drawing.Point(8, 216);
			this.lblSubject.Name = "lblSubject";
			this.lblSubject.Size = new System.Drawing.Size(200, 16);
			this.lblSubject.TabIndex = 1;
			this.lblSubject.Text = ((string)(resources.GetValue( "lblSubject.Text", typeof( string ) )));
			// 
			// tbSubj
			// 
			this.tbSubj.Location = new System.Drawing.Point(8, 232);
			this.tbSubj.Name = "tbSubj";
			this.tbSubj.Size = new System.Drawing.Size(256, 20);
			this.tbSubj.TabIndex = 0;
			this.tbSubj.Text = "";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(464, 440);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(8, 440);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 6;
			this.btnOK.Text = "OK";
			this.btnOK.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnOK_MouseDown);
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.AddRange( new System.Windows.Forms.Control[] {
																					   this.tabPageAftExport,
																					   this.tabPageAftImport});
			this.tabControl1.Location = new System.Drawing.Point(8, 80);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(536, 344);
			this.tabControl1.TabIndex = 40;
			// 
			// tabPageAftExport
			// 
			this.tabPageAftExport.Controls.AddRange( new System.Windows.Forms.Control[] {
																							this.chkbStartSess,
																							this.tbRunMin,
																							this.lblAftScanEvery,
																							this.lblAftPathFindFiles,
																							this.tbFindPath,
																							this.btnBrowseSaveAttach,
																							this.tbAttachNames,
																							this.lbAftlFilesTempl,
																							this.grBoxAftMsgParam});
			this.tabPageAftExport.Location = new System.Drawing.Point(4, 22);
			this.tabPageAftExport.Name = "tabPageAftExport";
			this.tabPageAftExport.Size = new System.Drawing.Size(528, 318);
			this.tabPageAftExport.TabIndex = 0;
			this.tabPageAftExport.Text = ((string)(resources.GetValue( "tabPageAftExport.Text", typeof( string ) )));
			// 
			// chkbStartSess
			// 
			this.chkbStartSess.Location = new System.Drawing.Point(16, 240);
			this.chkbStartSess.Name = "chkbStartSess";
			this.chkbStartSess.Size = new System.Drawing.Size(216, 32);
			this.chkbStartSess.TabIndex = 41;
			this.chkbStartSess.Text = ((string)(resources.GetValue( "chkbStartSess.Text", typeof( string ) )));
			// 
			// tbRunMin
			// 
			this.tbRunMin.Location = new System.Drawing.Point(184, 16);
			this.tbRunMin.Name = "tbRunMin";
			this.tbRunMin.Size = new System.Drawing.Size(56, 20);
			this.tbRunMin.TabIndex = 40;
			this.tbRunMin.Text = "0";
			this.tbRunMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// lblAftScanEvery
			// 
			this.lblAftScanEvery.Location = new System.Drawing.Point(8, 8);
			this.lblAftScanEvery.Name = "lblAftScanEvery";
			this.lblAftScanEvery.Size = new System.Drawing.Size(168, 32);
			this.lblAftScanEvery.TabIndex = 0;
			this.lblAftScanEvery.Text = ((string)(resources.GetValue( "lblAftScanEvery.Text", typeof( string ) )));
			// 
			// tabPageAftImport
			// 
			this.tabPageAftImport.Controls.AddRange( new System.Windows.Forms.Control[] {
																							this.lblAttachNamesToSave,
																							this.chkbSaveAllAttach,
																							this.tbAttachNamesToSave,
																							this.chkbSaveMsgAsText,
																							this.btnBrowseSaveAsText,
																							this.button1,
																							this.tbSaveAttaches,
																							this.chkbSaveAttaches,
																							this.tbPathSaveMsgAsTxt,
																							this.grBoxAftImportMsgParam});
			this.tabPageAftImport.Location = new System.Drawing.Point(4, 22);
			this.tabPageAftImport.Name = "tabPageAftImport";
			this.tabPageAftImport.Size = new System.Drawing.Size(528, 318);
			this.tabPageAftImport.TabIndex = 1;
			this.tabPageAftImport.Text = ((string)(resources.GetValue( "tabPageAftImport.Text", typeof( string ) )));
			// 
			// lblAttachNamesToSave
			// 
			this.lblAttachNamesToSave.Location = new System.Drawing.Point(312, 176);
			this.lblAttachNamesToSave.Name = "lblAttachNamesToSave";
			this.lblAttachNamesToSave.Size = new System.Drawing.Size(208, 24);
			this.lblAttachNamesToSave.TabIndex = 18;
			this.lblAttachNamesToSave.Text = ((string)(resources.GetValue( "lblAftAttachNamesToSave.Text", typeof( string ) )));
			this.lblAttachNamesToSave.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// chkbSaveAllAttach
			// 
			this.chkbSaveAllAttach.Location = new System.Drawing.Point(8, 288);
			this.chkbSaveAllAttach.Name = "chkbSaveAllAttach";
			this.chkbSaveAllAttach.Size = new System.Drawing.Size(288, 16);
			this.chkbSaveAllAttach.TabIndex = 17;
			this.chkbSaveAllAttach.Text = ((string)(resources.GetValue( "chkbAftSaveAllAttach.Text", typeof( string ) )));
			// 
			// tbAttachNamesToSave
			// 
			this.tbAttachNamesToSave.Location = new System.Drawing.Point(312, 208);
			this.tbAttachNamesToSave.Multiline = true;
			this.tbAttachNamesToSave.Name = "tbAttachNamesToSave";
			this.tbAttachNamesToSave.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbAttachNamesToSave.Size = new System.Drawing.Size(200, 80);
			this.tbAttachNamesToSave.TabIndex = 16;
			this.tbAttachNamesToSave.Text = "";
			// 
			// chkbSaveMsgAsText
			// 
			this.chkbSaveMsgAsText.Location = new System.Drawing.Point(8, 176);
			this.chkbSaveMsgAsText.Name = "chkbSaveMsgAsText";
			this.chkbSaveMsgAsText.Size = new System.Drawing.Size(288, 16);
			this.chkbSaveMsgAsText.TabIndex = 10;
			this.chkbSaveMsgAsText.Text = ((string)(resources.GetValue( "chkbAftSaveMsgAsText.Text", typeof( string ) )));
			// 
			// btnBrowseSaveAsText
			// 
			this.btnBrowseSaveAsText.Location = new System.Drawing.Point(264, 200);
			this.btnBrowseSaveAsText.Name = "btnBrowseSaveAsText";
			this.btnBrowseSaveAsText.Size = new System.Drawing.Size(32, 23);
			this.btnBrowseSaveAsText.TabIndex = 12;
			this.btnBrowseSaveAsText.Text = "...";
			this.btnBrowseSaveAsText.Click += new System.EventHandler(this.btnBrowseSaveAsText_Click);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(264, 256);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(32, 23);
			this.button1.TabIndex = 15;
			this.button1.Text = "...";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// tbSaveAttaches
			// 
			this.tbSaveAttaches.Location = new System.Drawing.Point(8, 256);
			this.tbSaveAttaches.Name = "tbSaveAttaches";
			this.tbSaveAttaches.Size = new System.Drawing.Size(248, 20);
			this.tbSaveAttaches.TabIndex = 14;
			this.tbSaveAttaches.Text = "";
			// 
			// chkbSaveAttaches
			// 
			this.chkbSaveAttaches.Location = new System.Drawing.Point(8, 232);
			this.chkbSaveAttaches.Name = "chkbSaveAttaches";
			this.chkbSaveAttaches.Size = new System.Drawing.Size(288, 16);
			this.chkbSaveAttaches.TabIndex = 13;
			this.chkbSaveAttaches.Text = ((string)(resources.GetValue( "chkbAftSaveAttaches.Text", typeof( string ) )));
			// 
			// tbPathSaveMsgAsTxt
			// 
			this.tbPathSaveMsgAsTxt.Location = new System.Drawing.Point(8, 200);
			this.tbPathSaveMsgAsTxt.Name = "tbPathSaveMsgAsTxt";
			this.tbPathSaveMsgAsTxt.Size = new System.Drawing.Size(248, 20);
			this.tbPathSaveMsgAsTxt.TabIndex = 11;
			this.tbPathSaveMsgAsTxt.Text = "";
			// 
			// grBoxAftImportMsgParam
			// 
			this.grBoxAftImportMsgParam.Controls.AddRange( new System.Windows.Forms.Control[] {
																								  this.lblAftFltEmailList,
																								  this.chkbFltByRcp,
																								  this.tbSenders,
																								  this.tbSubjects,
																								  this.chkbFltBySubject,
																								  this.chkbFltBySender});
			this.grBoxAftImportMsgParam.Location = new System.Drawing.Point(8, 0);
			this.grBoxAftImportMsgParam.Name = "grBoxAftImportMsgParam";
			this.grBoxAftImportMsgParam.Size = new System.Drawing.Size(512, 168);
			this.grBoxAftImportMsgParam.TabIndex = 0;
			this.grBoxAftImportMsgParam.TabStop = false;
			this.grBoxAftImportMsgParam.Text = ((string)(resources.GetValue( "grBoxAftImportMsgParam.Text", typeof( string ) )));
			// 
			// lblAftFltEmailList
			// 
			this.lblAftFltEmailList.Location = new System.Drawing.Point(8, 64);
			this.lblAftFltEmailList.Name = "lblAftFltEmailList";
			this.lblAftFltEmailList.Size = new System.Drawing.Size(248, 24);
			this.lblAftFltEmailList.TabIndex = 11;
			this.lblAftFltEmailList.Text = ((string)(resources.GetValue( "lblAftFltEmailList.Text", typeof( string ) )));
			// 
			// chkbFltByRcp
			// 
			this.chkbFltByRcp.Location = new System.Drawing.Point(8, 40);
			this.chkbFltByRcp.Name = "chkbFltByRcp";
			this.chkbFltByRcp.Size = new System.Drawing.Size(240, 16);
			this.chkbFltByRcp.TabIndex = 10;
			this.chkbFltByRcp.Text = ((string)(resources.GetValue( "chkbAftFltByRcp.Text", typeof( string ) )));
			// 
			// tbSenders
			// 
			this.tbSenders.Location = new System.Drawing.Point(8, 88);
			this.tbSenders.Multiline = true;
			this.tbSenders.Name = "tbSenders";
			this.tbSenders.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbSenders.Size = new System.Drawing.Size(232, 72);
			this.tbSenders.TabIndex = 7;
			this.tbSenders.Text = "";
			// 
			// tbSubjects
			// 
			this.tbSubjects.Location = new System.Drawing.Point(264, 64);
			this.tbSubjects.Multiline = true;
			this.tbSubjects.Name = "tbSubjects";
			this.tbSubjects.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbSubjects.Size = new System.Drawing.Size(240, 96);
			this.tbSubjects.TabIndex = 9;
			this.tbSubjects.Text = "";
			// 
			// chkbFltBySubject
			// 
			this.chkbFltBySubject.Location = new System.Drawing.Point(264, 16);
			this.chkbFltBySubject.Name = "chkbFltBySubject";
			this.chkbFltBySubject.Size = new System.Drawing.Size(232, 32);
			this.chkbFltBySubject.TabIndex = 8;
			this.chkbFltBySubject.Text = ((string)(resources.GetValue( "chkbAftFltBySubject.Text", typeof( string ) )));
			// 
			// chkbFltBySender
			// 
			this.chkbFltBySender.Location = new System.Drawing.Point(8, 16);
			this.chkbFltBySender.Name = "chkbFltBySender";
			this.chkbFltBySender.Size = new System.Drawing.Size(240, 16);
			this.chkbFltBySender.TabIndex = 6;
			this.chkbFltBySender.Text = ((string)(resources.GetValue( "chkbAftFltBySender.Text", typeof( string ) )));
			// 
			// AftTask
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(546, 471);
			this.Controls.AddRange( new System.Windows.Forms.Control[] {
																		   this.tabControl1,
																		   this.btnCancel,
																		   this.btnOK,
																		   this.tbInfo,
																		   this.tbName,
																		   this.lbAftTaskInfo,
																		   this.chkbEnabled,
																		   this.lblAftName});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources1.GetObject( "$this.Icon" )));
			this.MaximizeBox = false;
			this.Name = "AftTask";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = ((string)(resources.GetValue( "AftTask.Text", typeof( string ) )));
			this.Load += new System.EventHandler(this.AftTask_Load);
			this.grBoxAftMsgParam.ResumeLayout(false);
			this.grBoxAftMsgParam.PerformLayout();
			this.tabControl1.ResumeLayout(false);
			this.tabPageAftExport.ResumeLayout(false);
			this.tabPageAftExport.PerformLayout();
			this.tabPageAftImport.ResumeLayout(false);
			this.tabPageAftImport.PerformLayout();
			this.grBoxAftImportMsgParam.ResumeLayout(false);
			this.grBoxAftImportMsgParam.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		// вывод сообщения об ошибке
		public static void Mbox(string buf) {
			// Every error in this dialog is shown as a modal exclamation box with an OK button,
			// and the calling code continues after the user closes it.
			MessageBox.Show(buf, "FleetMail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		// Загружаем параметры задачи из структуры в форму
		public void LoadParams() {
			// Remembers the name the task was loaded with, so that a rename can be detected when
			// saving.
			OldName = aftInf.Name;
			tbName.Text = aftInf.Name;
			tbInfo.Text = aftInf.Info;
			chkbEnabled.Checked = aftInf.Enable;
			chkbAftInsAttachNameIntoSubj.Checked = aftInf.AttachNameToSubj;
			tbSubj.Text = aftInf.Subject;
			tbFindPath.Text = aftInf.FindPath;
			cmbAftSender.Text = aftInf.Originator;

			chkbFltBySender.Checked = aftInf.BySender;
			chkbFltByRcp.Checked = aftInf.ByRcp;
			chkbFltBySubject.Checked = aftInf.BySubj;

			chkbSaveMsgAsText.Checked = aftInf.SaveTxt;
			tbPathSaveMsgAsTxt.Text = aftInf.PathSaveTxt;
			chkbSaveAttaches.Checked = aftInf.SaveAttach;
			chkbSaveAllAttach.Checked = aftInf.SaveAllAttach;
			tbSaveAttaches.Text = aftInf.PathSaveAttach;
			chkbStartSess.Checked = aftInf.StartSess;

			int i = 0;
			string buf = "";
			// загружаем маски выходных файлов
			for (i = 0; i < aftInf.AttachNames.Count; i++) {
				buf = (string)aftInf.AttachNames[i];
				if (buf.Length > 0) {
					// Joins the non-empty masks with CRLF and adds no trailing break. For example,
					// masks "*.txt", "" and "a.doc" give "*.txt\r\na.doc".
					if (tbAttachNames.Text.Length < 1) {
						tbAttachNames.Text += buf;
					} else {		
						tbAttachNames.Text += "\r\n" + buf;
					}
				}
			}
			// заполняем таблицу получателей
			for (i = 0; i < aftInf.rcpArr.GetCount(); i++) {
				Zaldebex.RcpInf rcpInf = aftInf.rcpArr.GetItem(i);
				// Each recipient goes into the working rcpArr and also into a box as a line of the
				// form "Name"  Email, with two spaces. Mode 0 goes to the To box and any other
				// mode to CC. The Delete-key handlers parse exactly this format.
				AddRcpArr(rcpInf.Email, rcpInf.Name, rcpInf.mode);
				if (rcpInf.mode == 0) 
					rtbTo.AppendText(String.Format("\"{0}\"  {1}\n", rcpInf.Name, rcpInf.Email));
				else rtbCC.AppendText(String.Format("\"{0}\"  {1}\n", rcpInf.Name, rcpInf.Email));
			}
			// заполняем отправителей по фильтру
			for (i = 0; i < aftInf.FltSenders.Count; i++) {
				buf = (string)aftInf.FltSenders[i];
				// Empty entries are skipped. Each kept entry ends with CRLF, so the box ends with
				// a line break. The subject and saved-attachment lists below follow the same
				// pattern.
				if (buf.Length < 1) continue;
				buf += "\r\n";
				tbSenders.AppendText(buf);
			}
			// заполняем темы писем
			for (i = 0; i < aftInf.FltSubjects.Count; i++) {
				buf = (string)aftInf.FltSubjects[i];
				if (buf.Length < 1) continue;
				buf += "\r\n";
				tbSubjects.AppendText(buf);
			}
			// имена attaches which must saved 
			for (i = 0; i < aftInf.InAttachNames.Count; i++) {
				buf = (string)aftInf.InAttachNames[i];
				if (buf.Length < 1) continue;
				buf += "\r\n";
				tbAttachNamesToSave.AppendText(buf);
			}
			tbRunMin.Text = aftInf.RunMin.ToString();
		}
		// запись автоматической работы в реестр
		public int WriteToRegistry() {
			// Returns 1 on success and a negative value after showing a message. btnOK_MouseDown
			// deletes the task key only when the result is -2. The key path is subKeyTasks\Name,
			// so a task Daily under root R is stored at R\AftTasks\Daily.
			string subKeyAft = String.Format("{0}\\{1}", subKeyTasks, aftInf.Name);
			RegistryKey rkRoot;
			// A new task, or an edited one whose name changed (compared case-sensitively), needs a
			// fresh key. Saving under a name that already exists is refused before anything is
			// written. An edit that keeps its name reopens the current key for writing instead.
			if (Edit == false || String.Compare(OldName, aftInf.Name) != 0) {
				// создаем раздел реестра, описывающий работу
				rkRoot = Registry.LocalMachine.OpenSubKey(subKeyAft, false);
				if (rkRoot != null) {
					// Задача с именем уже есть в реестре
					Mbox(String.Format("Aft task <{0}> already exist. Please select another name", aftInf.Name));
					return -1;
				}
				// The parent key must already exist, because it is not created here.
				rkRoot = Registry.LocalMachine.OpenSubKey(subKeyTasks, true);
				if (rkRoot == null) {
					Zaldebex.MsgWork.Mbox("Failed open registry key {0}", subKeyTasks);
					return -1;
				}
				rkRoot = rkRoot.CreateSubKey(aftInf.Name);
				if (rkRoot == null) {
					Mbox(String.Format("Failed create registry key <{0}>", subKeyAft));
					return -1;
				}
			}  else {
				rkRoot = Registry.LocalMachine.OpenSubKey(subKeyAft, true);
				if (rkRoot == null) {
					Mbox(String.Format("Failed open registry key <{0}>", subKeyAft));
					return -1;
				}
			}

			string strRegVal = "";
			string strPath = "";

			int dw = 0;
			int i;
			string subKeyName = String.Format("{0}\\{1}", subKeyTasks, aftInf.Name);
			RegistryKey rkSub;
			// The five list subkeys are deleted and rebuilt on every save, so entries removed in
			// the dialog do not remain from an earlier save. Scalar values further down are simply
			// overwritten.
			string[] subkeys = new string[5] { "Recipients", "AttachNames", "InAttachNames", "FltSenders", "FltSubjects" };
			// удаляем все параметры работы из реестра

			if (scutil.WorkRegistry.DeleteKeySubKeysArray(ref rkRoot, subkeys, ref strRegVal) == false) {
				Mbox(String.Format("Failed delete registry subkeys, error: <{0}>", strRegVal));
				return -1;
			}

			// создаем новый набор

			// список получателей
			rkSub = rkRoot.CreateSubKey("Recipients");
			if (rkSub == null) {
				Mbox(String.Format("Failed create registry key <{0}\\Recipients>", subKeyName));
				return -1;
			} 
			// Each recipient becomes one subkey named by its email, holding a DWORD Mode and a
			// string Name. Two entries with the same email land in the same subkey.
			for (i = 0; i < aftInf.rcpArr.GetCount(); i++) {
				strPath = aftInf.rcpArr.GetItem(i).Email;
				if (strPath.Length < 1) continue;
				RegistryKey rkOut = rkSub.CreateSubKey(strPath);
				// A subkey that cannot be created is reported and skipped, while a failed value
				// write aborts the whole save with -2.
				if (rkOut == null) {
					Mbox(String.Format("Failed create registry key <{0}\\Recipients\\{1}>", subKeyName, strPath));
					continue;
				}
				if (scutil.WorkRegistry.SetDwordVal(ref rkOut, "Mode", (int)(aftInf.rcpArr.GetItem(i).mode), ref strRegVal) == false) {
					Mbox(String.Format("Failed set registry value, error: {0}", strRegVal));
					return -2;
				}
				if (scutil.WorkRegistry.SetStringVal(ref rkOut, "Name", aftInf.rcpArr.GetItem(i).Name, ref strRegVal) == false) {
					Mbox(String.Format("Failed set registry value, error: {0}", strRegVal));
					return -2;
				}
				rkOut.Close();
			} 
			rkSub.Close();
			// Имена файлов выходных сообщений
			rkSub = rkRoot.CreateSubKey("AttachNames");
			if (rkSub == null) {
				Mbox(String.Format("Failed create registry key <{0}\\AttachNames>", subKeyName));
				return -2;
			} 
			// This list and the three lists after it store each non-empty entry only as a subkey
			// named after the entry, with no values inside.
			for (i = 0; i < aftInf.AttachNames.Count; i++) {
				strPath = (string)aftInf.AttachNames[i];
				if (strPath.Length < 1) continue;
				RegistryKey rkOut = rkSub.CreateSubKey(strPath);
				if (rkOut == null) {
					Mbox(String.Format("Failed create registry key <{0}\\AttachNames\\{1}>", subKeyName, strPath));
					continue;
				}
				rkOut.Close();
			} 
			rkSub.Close();
			// Имена файлов которые сохраняем во входных сообщениях
			rkSub = rkRoot.CreateSubKey("InAttachNames");
			if (rkSub == null) {
				Mbox(String.Format("Failed create registry key <{0}\\InAttachNames>", subKeyName));
				return -2;
			} 
			for (i = 0; i < aftInf.InAttachNames.Count; i++) {
				strPath = (string)aftInf.InAttachNames[i];
				if (strPath.Length < 1) continue;
				RegistryKey rkOut = rkSub.CreateSubKey(strPath);
				if (rkOut == null) {
					Mbox(String.Format("Failed create registry key <{0}\\InAttachNames\\{1}>", subKeyName, strPath));
					continue;
				}
				rkOut.Close();
			} 
			rkSub.Close();
			// список отправитей
			rkSub = rkRoot.CreateSubKey("FltSenders");
			if (rkSub == null) {
				Mbox(String.Format("Failed create registry key <{0}\\FltSenders>", subKeyName));
				return -1;
			} 
			for (i = 0; i < aftInf.FltSenders.Count; i++) {
				strPath = (string)aftInf.FltSenders[i];
				if (strPath.Length < 1) continue;
				RegistryKey rkOut = rkSub.CreateSubKey(strPath);
				if (rkOut == null) {
					Mbox(String.Format("Failed create registry key <{0}\\FltSenders\\{1}>", subKeyName, strPath));
					continue;
				}
				rkOut.Close();
			} 
			rkSub.Close();
			// Темы фильтра
			rkSub = rkRoot.CreateSubKey("FltSubjects");
			if (rkSub == null) {
				Mbox(String.Format("Failed create registry key <{0}\\FltSubjects>", subKeyName));
				return -2;
			} 
			for (i = 0; i < aftInf.FltSubjects.Count; i++) {
				strPath = (string)aftInf.FltSubjects[i];
				if (strPath.Length < 1) continue;
				RegistryKey rkOut = rkSub.CreateSubKey(strPath);
				if (rkOut == null) {
					Mbox(String.Format("Failed create registry key <{0}\\FltSubjects\\{1}>", subKeyName, strPath));
					continue;
				}
				rkOut.Close();
			} 
			rkSub.Close();
			// основные параметры
			if (aftInf.Enable == true) dw = 1; 
			else dw = 0;
			// Booleans are written as DWORD 1 or 0. StartSess uses Convert.ToInt32, which gives
			// the same 1 or 0.
			if (scutil.WorkRegistry.SetDwordVal(ref rkRoot, "Enabled", dw, ref strRegVal) == false) {
				Mbox(String.Format("Failed set registry value, error: {0}", strRegVal));
				return -2;
			}
			if (scutil.WorkRegistry.SetStringVal(ref rkRoot, "Info", aftInf.Info, ref strRegVal) == false) {
				Mbox(String.Format("Failed set registry value, error: {0}", strRegVal));
				return -2;
			}
			if (scutil.WorkRegistry.SetStringVal(ref rkRoot, "Subject", aftInf.Subject, ref strRegVal) == false) {
				Mbox(String.Format("Failed set registry value, error: {0}", strRegVal));
				return -2;
			}
			if (scutil.WorkRegistry.SetStringVal(ref rkRoot, "Originator", aftInf.Originator, ref strRegVal) == false) {
				Mbox(String.Format("Failed set registry value, error: {0}", strRegVal));
				return -2;
			}
			if (scutil.WorkRegistry.SetStringVal(ref rkRoot, "FindPath", aftInf.FindPath, ref strRegVal) == false) {
				Mbox(String.Format("Failed set registry value, error: {0}", strRegVal));
				return -2;
			}
			if (aftInf.AttachNameToSubj == true) dw = 1; 
			else dw = 0;
			if (scutil.WorkRegistry.SetDwordVal(ref rkRoot, "AttachNameToSubj", dw, ref strRegVal) == false) {
				Mbox(String.Format("Failed set registry value, error: {0}", strRegVal));
				return -2;
			}
			if (scutil.WorkRegistry.SetDwordVal(ref rkRoot, "StartSess", Convert.ToInt32(aftInf.StartSess), ref strRegVal) == false) {
				Mbox(String.Format("Failed set registry value, error: {0}", strRegVal));
				return -2;
			}
			// Stores the integer parsed from tbRunMin on OK.
			if (scutil.WorkRegistry.SetDwordVal(ref rkRoot, "RunMin", aftInf.RunMin, ref strRegVal) == false) {
				Mbox(String.Format("Failed set registry value, error: {0}", strRegVal));
				return -2;
			}
			//////////////////
			// Фильтры
			//////////////////
			if (aftInf.BySender == true) dw = 1; 
			else dw = 0;
			// The filter flags use the value names FltSenders, FltRcps and FltSubject. FltSenders
			// is also the name of a list subkey, which the registry allows because values and
			// subkeys are kept apart.
			if (scutil.WorkRegistry.SetDwordVal(ref rkRoot, "FltSenders", dw, ref strRegVal) == false) {
				Mbox(String.Format("Failed set registry value, error: {0}", strRegVal));
				return -2;
			}
			if (aftInf.ByRcp == true) dw = 1;
			else dw = 0;
			if (scutil.WorkRegistry.SetDwordVal(ref rkRoot, "FltRcps", dw, ref strRegVal) == false) {
				Mbox(String.Format("Failed set registry value, error: {0}", strRegVal));
				return -2;
			}
			if (aftInf.BySubj == true) dw = 1;
			else dw = 0;
			if (scutil.WorkRegistry.SetDwordVal(ref rkRoot, "FltSubject", dw, ref strRegVal) == false) {
				Mbox(String.Format("Failed set registry value, error: {0}", strRegVal));
				return -2;
			}
			//////////////////
			// сохранение
			//////////////////
			if (aftInf.SaveAllAttach == true) dw = 1;
			else dw = 0;
			// записываем параметр сохранять все attaches
			if (scutil.WorkRegistry.SetDwordVal(ref rkRoot, "SaveAllAttaches", dw, ref strRegVal) == false) {
				Mbox(String.Format("Failed set registry value, error: {0}", strRegVal));
				return -2;
			}
			// записываем параметр сохранять attaches to dir
			if (aftInf.SaveAttach == true) dw = 1;
			else dw = 0;
			if (scutil.WorkRegistry.SetDwordVal(ref rkRoot, "SaveAttachesToDir", dw, ref strRegVal) == false) {
				Mbox(String.Format("Failed set registry value, error: {0}", strRegVal));
				return -2;
			}
			// записываем параметр сохранять as text to dir
			if (aftInf.SaveTxt == true) dw = 1;
			else dw = 0;
			if (scutil.WorkRegistry.SetDwordVal(ref rkRoot, "SaveAsTxtToDir", dw, ref strRegVal) == false) {
				Mbox(String.Format("Failed set registry value, error: {0}", strRegVal));
				return -2;
			}
			// директория для сохранение сообщения в текстовом формате
			if (scutil.WorkRegistry.SetStringVal(ref rkRoot, "DirSaveAsTxt", aftInf.PathSaveTxt, ref strRegVal) == false) {
				Mbox(String.Format("Failed set registry value, error: {0}", strRegVal));
				return -2;
			}
			// директория для сохранение attaches
			if (scutil.WorkRegistry.SetStringVal(ref rkRoot, "DirSaveAttaches", aftInf.PathSaveAttach, ref strRegVal) == false) {
				Mbox(String.Format("Failed set registry value, error: {0}", strRegVal));
				return -2;
			}
			rkRoot.Close();
			return 1;
		}
		// Удаляем старый ключ
		public int DeleteOldKey() {
			// Removes the key stored under OldName together with its subkeys through
			// scutil.WorkRegistry.DeleteKeySubKeys. A failed delete is only reported and still
			// returns 1, so -1 comes only from a missing parent key.
			RegistryKey rkRoot = Registry.LocalMachine.OpenSubKey(subKeyTasks, true);
			if (rkRoot == null) {
				Zaldebex.MsgWork.Mbox("Failed open registry key {0}", subKeyTasks);
				return -1;
			}
			string strReg = "";
			if (scutil.WorkRegistry.DeleteKeySubKeys(ref rkRoot, OldName, ref strReg) == false) {
				Mbox(String.Format("Failed delete registry key {0}\\{1}, error: <{2}>", subKeyTasks, OldName, strReg));
			}
			rkRoot.Close();
			return 1;
		}
		private void btnBrowseSaveAttach_Click(object sender, System.EventArgs e) {
			// The same folder dialog serves all three browse buttons. Cancel leaves the text box
			// unchanged.
			if (fldBrowseDlg.ShowDialog() == DialogResult.OK) {
				tbFindPath.Text = fldBrowseDlg.SelectedPath;
			}
		}
		// удаляем по имени строку из массива получателей
		public void RemRcpArr(string name, int mode) {
			// Runs backwards so that DelAt does not shift unvisited items. Every recipient with
			// this name and mode (0 To, 1 CC) is removed, compared case-insensitively.
			for (int i = rcpArr.GetCount(); i > 0; i--) {
				// Matching is on Name, not on Email, which agrees with how AddRcpArr decides what
				// counts as a duplicate.
				if (rcpArr.GetItem(i - 1).mode == mode && String.Compare(name, rcpArr.GetItem(i - 1).Name, true) == 0) {
					rcpArr.DelAt(i - 1);
				}
			}
		}
		// Добавить адрес в массив получателя
		public void AddRcpArr(string email, string name, int mode) {
			// An empty email adds nothing. Duplicates are judged by display name and mode,
			// ignoring case, so one address can appear once in To and once in CC. For example,
			// ("a@x", "", 0) stores Name "a@x", and a later ("b@y", "A@X", 0) is then dropped.
			if (email.Length < 1) return;
			int i = 0;
			int count = 0;
			// выходим, если получатель с таким именем и режимом уже есть
			count = rcpArr.GetCount();
			for (i = 0; i < count; i++) {
				if (rcpArr.GetItem(i).mode == mode && 0 == String.Compare(name, rcpArr.GetItem(i).Name, true)) 
					return;
			}  
			Zaldebex.RcpInf rcpInf = new Zaldebex.RcpInf();
			rcpInf.mode = mode;
			rcpInf.Email = email;
			// Without a display name the email doubles as the name, so matching and removal by
			// Name still work.
			if (name.Length > 0)
				rcpInf.Name = name;
			else rcpInf.Name = email;
			rcpArr.Add(rcpInf);	
		}
		// Запись получателей из полей
		public void AddAddrFirstFromFields() {
			int i = 0;
			// Called from the OK handler while FirstAddAddr is true. Each line of the To box
			// becomes a mode 0 recipient and each line of the CC box a mode 1 recipient, with the
			// whole line used as both email and name.
			addrInvalid = false;
			// заполняем таблицу получателей
			string[] Lines = rtbTo.Lines;
			for (i = 0; i < Lines.Length; i++) {
				// Lines shorter than three characters, such as blank ones, are skipped without
				// validation.
				if (Lines[i].Length < 3) continue;
				// The first invalid line stops parsing, and recipients from earlier lines stay in
				// rcpArr. The duplicate check in AddRcpArr keeps a second OK press from adding
				// them twice.
				if (msgWork.IsValidEmail(Lines[i]) == false) {
					msgwnd.MsgWndWork.Mbox(String.Format("Address <{0}> not valid email", Lines[i]));
					addrInvalid = true;
					return;
				}
				// Добавляем нового получателя
				AddRcpArr(Lines[i], Lines[i], 0);
			}
			Lines = rtbCC.Lines;
			for (i = 0; i < Lines.Length; i++) {
				if (Lines[i].Length < 3) continue;
				if (msgWork.IsValidEmail(Lines[i]) == false) {
					msgwnd.MsgWndWork.Mbox(String.Format("Address <{0}> not valid email", Lines[i]));
					addrInvalid = true;
					return;
				}
				// Добавляем нового получателя
				AddRcpArr(Lines[i], Lines[i], 1);
			}
		}
		// Добавить получателя в контролы
		private void btnTo_Click(object sender, System.EventArgs e) {
			// The To and CC buttons both call AddAddr.
			AddAddr();
		}
		// Добавить получателя в контролы
		private void btnCC_Click(object sender, System.EventArgs e) {
			AddAddr();
		}

		// выделяем строку поочередно по нажатию
		private void rtbTo_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			// Selects the whole line under the pointer so that a recipient can then be removed
			// with Delete. The start offset adds each earlier line's length plus one for the
			// newline. With lines "ab" and "cde", clicking the second line selects 3 characters
			// from offset 3.
			if (rtbTo.Text.Length < 1) return;
			System.Drawing.Point pnt = new System.Drawing.Point(e.X, e.Y);
			int i = rtbTo.GetCharIndexFromPosition(pnt);
			int j = rtbTo.GetLineFromCharIndex(i);
			int start = 0;

			string[] Lines = rtbTo.Lines;
			for (i = 0; i < Lines.Length; i++) {
				if (i == j) {
					rtbTo.Select(start, Lines[i].Length);
					return;
				}
				start += Lines[i].Length + 1;
			}
		}
		/// <summary>
		/// The same line selection as rtbTo_MouseDown, applied to the CC box.
		/// </summary>
		private void rtbCC_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			if(rtbCC.Text.Length < 1) return;
			System.Drawing.Point pnt = new System.Drawing.Point(e.X, e.Y);
			int i = rtbCC.GetCharIndexFromPosition(pnt);
			int j = rtbCC.GetLineFromCharIndex(i);
			int start = 0;

			string[] Lines = rtbCC.Lines;
			for (i = 0; i < Lines.Length; i++) {
				if (i == j) {
					rtbCC.Select(start, Lines[i].Length);
					return;
				}
				start += Lines[i].Length + 1;
			}
		}
		// удаляем строку
		private void rtbTo_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
			// Ignored while FirstAddAddr is true. In edit mode Load clears it and makes the box
			// read-only, so Delete does not change the text itself and this handler rebuilds the
			// box.
			if (FirstAddAddr == true) return;
			// нажата клавиша Delete
			if (e.KeyCode == System.Windows.Forms.Keys.Delete) {
				string str = rtbTo.SelectedText;
				if (str.Length < 1) return;
				int i = str.LastIndexOf(" ");
				if (i < 1) return;
				// Extracts the display name from a line of the form "Name"  Email. For "Bob"  b@x
				// the last space is at index 6, so Substring(1, 3) gives Bob, and RemRcpArr then
				// drops the mode 0 entries with that name.
				str = str.Substring(1, i - 3);
				RemRcpArr(str, 0);
				// переписываем текст без имени
				string[] Lines = rtbTo.Lines;
				string buf = "";
				// Rewrites the box without every line equal to the selected text, ignoring case,
				// and ends each kept line with a newline.
				for (i = 0; i < Lines.Length; i++) {
					if (String.Compare(Lines[i], rtbTo.SelectedText, true) != 0) 
						buf += String.Format("{0}\n", Lines[i]); 
				}
				rtbTo.Text = buf;
			}
		}
		// удаляем строку
		private void rtbCC_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
			// Mirrors rtbTo_KeyUp for the CC box, removing mode 1 recipients.
			if (FirstAddAddr == true) return;
			// нажата клавиша Delete
			if (e.KeyCode == System.Windows.Forms.Keys.Delete) {
				string str = rtbCC.SelectedText;
				if (str.Length < 1) return;
				int i = str.LastIndexOf(" ");
				if (i < 1) return;
				str = str.Substring(1, i - 3);
				RemRcpArr(str, 1);
				// переписываем текст без имени
				string[] Lines = rtbCC.Lines;
				string buf = "";
				for (i = 0; i < Lines.Length; i++) {
					if (String.Compare(Lines[i], rtbCC.SelectedText, true) != 0) 
						buf += String.Format("{0}\n", Lines[i]); 
				}
				rtbCC.Text = buf;
			}
		}
		// выделяем строку поочередно по отпусканию
		private void rtbTo_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			// Repeats the MouseDown selection on release, so the full line is still selected once
			// the click completes.
			if(rtbTo.Text.Length < 1) return;
			System.Drawing.Point pnt = new System.Drawing.Point(e.X, e.Y);
			int i = rtbTo.GetCharIndexFromPosition(pnt);
			int j = rtbTo.GetLineFromCharIndex(i);
			int start = 0;

			string[] Lines = rtbTo.Lines;
			for (i = 0; i < Lines.Length; i++) {
				if (i == j) {
					rtbTo.Select(start, Lines[i].Length);
					return;
				}
				start += Lines[i].Length + 1;
			}
		}
		/// <summary>
		/// The same as rtbTo_MouseUp, for the CC box.
		/// </summary>
		private void rtbCC_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			if (rtbCC.Text.Length < 1) return;
			System.Drawing.Point pnt = new System.Drawing.Point(e.X, e.Y);
			int i = rtbCC.GetCharIndexFromPosition(pnt);
			int j = rtbCC.GetLineFromCharIndex(i);
			int start = 0;

			string[] Lines = rtbCC.Lines;
			for (i = 0; i < Lines.Length; i++) {
				if (i == j) {
					rtbCC.Select(start, Lines[i].Length);
					return;
				}
				start += Lines[i].Length + 1;
			}
		}
		// Пытаемся добавить задачу
		private void btnOK_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			// Only a left press runs the save, and any early return leaves the dialog open. Fields
			// are copied into aftInf as the checks pass, so a later failed check leaves aftInf
			// partly updated even though nothing is written.
			if (e.Button != System.Windows.Forms.MouseButtons.Left) return;
			// проверяем актуальные данные в контролах
			if (tbName.Text.Length < 1) {
				Mbox("Please enter AFT task name");
				return;
			}
			string strErr = "";
			int iTemp = 0;

			// tbRunMin must parse as an integer through scutil.DataString.ConvertStrToInt;
			// otherwise the save stops.
			if (scutil.DataString.ConvertStrToInt(tbRunMin.Text, ref iTemp, ref strErr) == true) 
				aftInf.RunMin = iTemp;
			else {
				Mbox("Please enter correct value Run Min");
				return;
			}
			// забираем данные из контролов окна в структуру
			aftInf.Name = tbName.Text;
			aftInf.Info = tbInfo.Text;
			aftInf.Enable = chkbEnabled.Checked;
			aftInf.AttachNameToSubj = chkbAftInsAttachNameIntoSubj.Checked;
			aftInf.Subject = tbSubj.Text;
			aftInf.Originator = cmbAftSender.Text;
			aftInf.StartSess = chkbStartSess.Checked;
			
			// Typed addresses are parsed into rcpArr before the RunMin check, so the recipient
			// count below includes them.
			if (FirstAddAddr == true) {
				AddAddrFirstFromFields();
				if (addrInvalid == true) return;
			}

			// A RunMin above zero makes the export fields mandatory: a search folder, at least one
			// recipient and a sender. At zero or below they may be left empty.
			if (aftInf.RunMin > 0) {
				if (tbFindPath.Text.Length < 1) {
					Mbox("Please enter path where to find files");
					return;
				}
				if (rcpArr.GetCount() < 1) {
					Mbox("Please enter recipients");
					return;
				}
				if (aftInf.Originator.Length < 1) {
					Mbox("Please enter sender address");
					return;
				}			
			}

			aftInf.FindPath = tbFindPath.Text;
			// aftInf.rcpArr is rebuilt from the working list with newly created RcpInf objects.
			aftInf.rcpArr.Clear();
			// переписываем массив получателей
			for (int i = 0; i < rcpArr.GetCount(); i++) {
				Zaldebex.RcpInf rcpInf = new Zaldebex.RcpInf();
				rcpInf.Email = rcpArr.GetItem(i).Email;
				rcpInf.Name = rcpArr.GetItem(i).Name;
				rcpInf.mode = rcpArr.GetItem(i).mode;
				aftInf.rcpArr.Add(rcpInf);
			}
			aftInf.AttachNames.Clear();
			// переписываем имена выходных фалов
			string[] arrStr = tbAttachNames.Lines;
			// Blank lines are dropped from every list box copied into aftInf.
			foreach (string str in arrStr) {
				if (str.Length > 0) aftInf.AttachNames.Add(str);
			}
			// check filters for sender
			if (chkbFltBySender.Checked == true || chkbFltByRcp.Checked == true) {
				// The sender and recipient filters share the tbSenders list, which must have at
				// least one line when either filter is on.
				if (tbSenders.Lines.Length < 1) {
					Mbox("Please enter addresses in TAB section \"Import\"");
					return;
				}

			}
			// переписываем массив отправителей только не пустыми строками
			aftInf.BySender = chkbFltBySender.Checked;
			aftInf.ByRcp = chkbFltByRcp.Checked;
			aftInf.FltSenders.Clear();
			arrStr = tbSenders.Lines;
			foreach (string str in arrStr) {
				if (str.Length > 0) aftInf.FltSenders.Add(str);
			}
			// проверяем filter subject
			if (chkbFltBySubject.Checked == true && tbSubjects.Lines.Length < 1) {
				Mbox("Please enter subject in TAB section \"Import\"");
				return;
			}
			// переписываем массив тем только не пустыми строками
			aftInf.BySubj = chkbFltBySubject.Checked;
			aftInf.FltSubjects.Clear();
			arrStr = tbSubjects.Lines;
			foreach (string str in arrStr) {
				if (str.Length > 0) aftInf.FltSubjects.Add(str);
			}
			// Save folders are required only when at least one import filter is on and the
			// matching save option is checked.
			if (chkbFltBySender.Checked == true || chkbFltBySubject.Checked == true || chkbFltByRcp.Checked == true) {
				if (chkbSaveMsgAsText.Checked == true && tbPathSaveMsgAsTxt.Text.Length < 1) {
					Mbox("Please enter path to save message in TAB section \"Import\"");
					return;
				}
				if (chkbSaveAttaches.Checked == true && tbSaveAttaches.Text.Length < 1) {
					Mbox("Please enter path to save message in TAB section \"Import\"");
					return;
				}
			}
			// save to txt file
			aftInf.SaveTxt = chkbSaveMsgAsText.Checked;
			aftInf.PathSaveTxt = tbPathSaveMsgAsTxt.Text;
			aftInf.SaveAttach = chkbSaveAttaches.Checked;
			aftInf.SaveAllAttach = chkbSaveAllAttach.Checked;
			aftInf.PathSaveAttach = tbSaveAttaches.Text;
			// переписываем массив attaches which must saved
			aftInf.InAttachNames.Clear();
			arrStr = tbAttachNamesToSave.Lines;
			foreach (string str in arrStr) {
				if (str.Length > 0) aftInf.InAttachNames.Add(str);
			}
			int ires = 0;
			ires = WriteToRegistry();
			if (ires < 0) {
				// On -2 the key named after the task is deleted with its whole tree, and passing
				// false means no exception if it is already gone. In edit mode without a rename
				// this also removes the previously stored task.
				if (ires == -2) { // если ошибка после записи то лучше удалять
					// удаляем ключ
					RegistryKey rkRoot = Registry.LocalMachine.OpenSubKey(subKeyTasks, true);
					if (rkRoot == null) {
						Zaldebex.MsgWork.Mbox("Failed open registry key {0}", subKeyTasks);
					} else {
						rkRoot.DeleteSubKeyTree(aftInf.Name, false);
						rkRoot.Close();
					}
				}
				Mbox(String.Format("Failed create Aft Task <{0}>", aftInf.Name));
				return;
			}
			doneOK = true;

			// The result is set on the button and on the form from inside MouseDown, so the form
			// closes with OK even if the mouse is released elsewhere. Because only MouseDown is
			// handled, pressing the button from the keyboard does not run this validation.
			Button but = (Button)sender;
			but.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		private void AftTask_Load(object sender, System.EventArgs e) {
			subKeyTasks = String.Format("{0}\\AftTasks", msgWork.ProgRootKey);
			// The configured sender address is item 0, followed by each user's email. A new task
			// preselects item 0.
			cmbAftSender.Items.Add(msgWork.iniSet.SenderMail);
			// добавляем в выпадающий список 
			for (int i = 0; i < msgWork.UsrsArr.GetCount(); i++) {
				cmbAftSender.Items.Add(msgWork.UsrsArr.GetItem(i).Email);
			}
			
			// загружаем в окно
			if (Edit == true) {
				// In edit mode the addresses come from LoadParams and typed addresses are not
				// parsed on OK, so the boxes are made read-only.
				FirstAddAddr = false;
				rtbTo.ReadOnly = true;
				rtbCC.ReadOnly = true;
				LoadParams();
			} else {
				// A new task starts enabled, with the configured sender selected.
				chkbEnabled.Checked = true;
				cmbAftSender.SelectedIndex = 0;
			}
		}

		private void btnBrowseSaveAsText_Click(object sender, System.EventArgs e) {
			if (fldBrowseDlg.ShowDialog() == DialogResult.OK) {
				tbPathSaveMsgAsTxt.Text = fldBrowseDlg.SelectedPath;
			}
		}

		private void button1_Click(object sender, System.EventArgs e) {
			// Fills tbSaveAttaches on the Import tab, the folder for saved attachments.
			if (fldBrowseDlg.ShowDialog() == DialogResult.OK) {
				tbSaveAttaches.Text = fldBrowseDlg.SelectedPath;
			}
		}
	}
}
