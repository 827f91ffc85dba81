    /*
     * A Windows Forms dialog that creates or edits one mail user and keeps that user's settings in
     * the registry under HKLM. It also checks, lists, registers and removes the user's address on
     * a server. The owner sets nodes, Edit, user, WorkMode and the two delegates, then shows the
     * form. User_Load builds the registry path, fills both folder trees, loads the profile list
     * and, when editing, copies user into the controls. Pressing OK copies the controls back into
     * user, and WriteToRegistry stores them as values under a subkey named after the user. The
     * registration buttons run a direct session when WorkMode is 0, a command exchange through
     * radmWork when it is 2, or, when the offline box is ticked, queue a system message through
     * the delegates.
     */
    using System; 
    using System.Drawing; 
    using System.ComponentModel; 
    using System.Windows.Forms; 
    using Microsoft.Win32; 
    using scutil; 
    using Zaldebex; 
    
    
    namespace prconf 
    { 
        /// <summary> 
        /// Summary description for User. 
        /// </summary> 
        public class User : System.Windows.Forms.Form 
        { 
            /// <summary>
            /// Its text becomes user.Name on OK, and so also the name of the user's registry
            /// subkey.
            /// </summary>
            private System.Windows.Forms.TextBox tbName; 
            private System.Windows.Forms.Label lblUsrName; 
            private System.Windows.Forms.Label lblUsrEmail; 
            /// <summary>
            /// One address serves two purposes: on OK it becomes user.Email, and each registration
            /// action sends it to the server or puts it in the queued message body.
            /// </summary>
            private System.Windows.Forms.TextBox tbEmail; 
            private System.Windows.Forms.Button btnOK; 
            /// <summary>
            /// Its DialogResult is Cancel, so clicking it closes the dialog without running any
            /// save code. The user object may still hold values copied by an earlier OK press that
            /// stopped at the folder check or the registry write.
            /// </summary>
            private System.Windows.Forms.Button btnCnacel; 
            /// <summary>
            /// Together with chkbUsrCopyInMailToFld, this box gives a three-way choice that
            /// btnOK_MouseDown encodes into user.FltInMsg.
            /// </summary>
            private System.Windows.Forms.CheckBox chkbUsrMoveInMailToFld; 
            private System.Windows.Forms.CheckBox chkbUsrCopyInMailToFld; 
            private System.Windows.Forms.Label lblFolders; 
            /// <summary>
            /// Holds imageList32, the one component created with this container, so Dispose
            /// releases it here.
            /// </summary>
            private System.ComponentModel.IContainer components; 
    
            /// <summary>
            /// True when editing an existing user. LoadParams runs on load, and an unchanged name
            /// reuses the existing registry key.
            /// </summary>
            public bool Edit; 
    
            /// <summary>
            /// Folder tree source. Every node Tag must be a FldNodeSet. If null, the form loads
            /// nothing.
            /// </summary>
            public System.Windows.Forms.TreeNodeCollection nodes; 
            /// <summary>
            /// Filled from nodes in User_Load. Its checked nodes below the first root become
            /// user.FldInfArr when OK is pressed.
            /// </summary>
            private System.Windows.Forms.TreeView FldTreeView; 
    
            /// <summary>
            /// The form reads ProgRootKey, ConnProfArr, iniSet, ULog and the address validator from
            /// this object.
            /// </summary>
            public MsgWork msgWork = new MsgWork(); 
            private System.Windows.Forms.TabControl tabControl1; 
            private System.Windows.Forms.TabPage tabPageUsrIncoming; 
            private System.Windows.Forms.TabPage tabPageUsrSent; 
            private System.Windows.Forms.CheckBox chkbUsrMoveSentMailToFld; 
            private System.Windows.Forms.CheckBox chkbUsrCopySentMailToFld; 
            private System.Windows.Forms.Label label1; 
            /// <summary>
            /// The sent-mail counterpart of FldTreeView. Its checks become user.FldSentInfArr.
            /// </summary>
            private System.Windows.Forms.TreeView FldTreeViewSent; 
    
            /// <summary>
            /// Empty for a new user. LoadParams sets it when editing, and the rename checks and
            /// DeleteOldKey read it.
            /// </summary>
            public string OldName = ""; 
            private System.Windows.Forms.TabPage tabPageUsrRegister; 
            
    
            /// <summary>
            /// 0 = local connection profiles with direct sessions, 2 = profiles and commands
            /// through radmWork, 3 = registration tab removed.
            /// </summary>
            public int WorkMode; 
            
            /// <summary>
            /// User_Load selects the matching cmbProfiles entry. The WorkMode 2 profile load may
            /// overwrite it with the server's default profile.
            /// </summary>
            public string gDefaultProfile = ""; 
            /// <summary>
            /// The same object is input and output. LoadParams reads it into the controls when
            /// editing, and btnOK_MouseDown overwrites its fields before WriteToRegistry saves
            /// them.
            /// </summary>
            public UserInf user = new UserInf(null); 
            private System.Windows.Forms.CheckBox chkbAccessOffLine; 
            private System.Windows.Forms.Label lblProfiles; 
            /// <summary>
            /// DropDownList style, so only listed names can be chosen. Its SelectedItem supplies
            /// the profile name for both online paths and is null when nothing is selected.
            /// </summary>
            public System.Windows.Forms.ComboBox cmbProfiles; 
            /// <summary>
            /// The trace tab's text. UpdateConnStat appends time-stamped lines to it during online
            /// actions.
            /// </summary>
            private System.Windows.Forms.TextBox tbConnStatus; 
    
            
            
            private System.Windows.Forms.Button btnCheckAddr; 
            private System.Windows.Forms.Button btnRegAddr; 
            private System.Windows.Forms.Button btnRemAddr; 
            /// <summary>
            /// Supplied by the owner to queue a system message. CreatSysMsg treats a return of 1 as
            /// success.
            /// </summary>
            public delegate int SendAftMsg1(MsgInfo msgInf, string UID, ref string err); 
            /// <summary>
            /// Called by CreatSysMsg with the built message and its generated ID. It must be
            /// assigned before any offline action runs.
            /// </summary>
            public SendAftMsg1 delegSendAftMsg1; 
            private System.Windows.Forms.Button btnListAllAddr; 
            private System.Windows.Forms.TabControl tabControl2; 
            private System.Windows.Forms.TabPage tabPageResult; 
            private System.Windows.Forms.TabPage tabPageTrace; 
            /// <summary>
            /// The result tab's text. Reply lines are appended and never cleared by this form, so
            /// results from successive actions accumulate.
            /// </summary>
            private System.Windows.Forms.TextBox tbConnResult; 
    
            /// <summary>
            /// The command channel for WorkMode 2. User_Load uses it to fetch profiles, and
            /// DoAcceesOnLineUseSrvLight uses it for the address commands.
            /// </summary>
            public RadmSockFn radmWork = new RadmSockFn(); 
            public delegate void showComprWnd1(int mode); 
            /// <summary>
            /// CreatSysMsg calls it with 5 before the send and 0 after it.
            /// </summary>
            public showComprWnd1 delegshowComprWnd1; 
            /// <summary>
            /// Path under HKLM. It is built in User_Load and is empty until then.
            /// </summary>
            public string KeyNameUsers = ""; 
            /// <summary>
            /// Four images; indexes 0 to 3 go to the list, remove, register and check buttons in
            /// that order.
            /// </summary>
            private System.Windows.Forms.ImageList imageList32; 
    
     		//============================================================================================== 
            public User() 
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
                // Only the managed path disposes components. The base call still runs in both
                // cases and disposes the child controls.
                if( disposing ) 
                { 
                    if ( components != null ) 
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
                this.components = new System.ComponentModel.Container();
                System.Configuration.AppSettingsReader resources =
                new System.Configuration.AppSettingsReader( ); 
                System.ComponentModel.ComponentResourceManager resources1 = new 
                    System.ComponentModel.ComponentResourceManager(typeof(User));
                this.tbName = new System.Windows.Forms.TextBox();
				this.lblUsrName = new System.Windows.Forms.Label();
				this.lblUsrEmail = new System.Windows.Forms.Label();
				this.tbEmail = new System.Windows.Forms.TextBox();
				this.FldTreeView = new System.Windows.Forms.TreeView();
				this.btnOK = new System.Windows.Forms.Button();
				this.btnCnacel = new System.Windows.Forms.Button();
				this.chkbUsrMoveInMailToFld = new System.Windows.Forms.CheckBox();
				this.chkbUsrCopyInMailToFld = new System.Windows.Forms.CheckBox();
				this.lblFolders = new System.Windows.Forms.Label();
				this.tabControl1 = new System.Windows.Forms.TabControl();
				this.tabPageUsrIncoming = new System.Windows.Forms.TabPage();
				this.tabPageUsrSent = new System.Windows.Forms.TabPage();
				this.chkbUsrMoveSentMailToFld = new System.Windows.Forms.CheckBox();
				this.chkbUsrCopySentMailToFld = new System.Windows.Forms.CheckBox();
				this.label1 = new System.Windows.Forms.Label();
				this.FldTreeViewSent = new System.Windows.Forms.TreeView();
				this.tabPageUsrRegister = new System.Windows.Forms.TabPage();
				this.chkbAccessOffLine = new System.Windows.Forms.CheckBox();
				this.lblProfiles = new System.Windows.Forms.Label();
				this.cmbProfiles = new System.Windows.Forms.ComboBox();
				this.tbConnStatus = new System.Windows.Forms.TextBox();
				this.btnCheckAddr = new System.Windows.Forms.Button();
				this.btnRegAddr = new System.Windows.Forms.Button();
				this.btnRemAddr = new System.Windows.Forms.Button();
				this.btnListAllAddr = new System.Windows.Forms.Button();
				this.tabControl2 = new System.Windows.Forms.TabControl();
				this.tabPageResult = new System.Windows.Forms.TabPage();
				this.tbConnResult = new System.Windows.Forms.TextBox();
				this.tabPageTrace = new System.Windows.Forms.TabPage();
				this.imageList32 = new System.Windows.Forms.ImageList(this.components);
				this.tabControl1.SuspendLayout();
				this.tabPageUsrIncoming.SuspendLayout();
				this.tabPageUsrSent.SuspendLayout();
				this.tabPageUsrRegister.SuspendLayout();
				this.tabControl2.SuspendLayout();
				this.tabPageResult.SuspendLayout();
				this.tabPageTrace.SuspendLayout();
				this.SuspendLayout();
				// 
				// tbName
				// 
				this.tbName.Location = new System.Drawing.Point(8, 24);
				this.tbName.Name = "tbName";
				this.tbName.Size = new System.Drawing.Size(280, 20);
				this.tbName.TabIndex = 0;
				this.tbName.Text = "";
				// 
				// lblUsrName
				// 
				this.lblUsrName.Location = new System.Drawing.Point(8, 8);
				this.lblUsrName.Name = "lblUsrName";
				this.lblUsrName.Size = new System.Drawing.Size(232, 16);
				this.lblUsrName.TabIndex = 1;
				this.lblUsrName.Text = ((string)(resources.GetValue("lblUsrName.Text", typeof(string)))
					);
				// 
				// lblUsrEmail
				// 
				this.lblUsrEmail.Location = new System.Drawing.Point(8, 48);
				this.lblUsrEmail.Name = "lblUsrEmail";
				this.lblUsrEmail.Size = new System.Drawing.Size(240, 16);
				this.lblUsrEmail.TabIndex = 3;
				this.lblUsrEmail.Text = ((string)(resources.GetValue("lblUsrEmail.Text", typeof(string)))
					);
				// 
				// tbEmail
				// 
				this.tbEmail.Location = new System.Drawing.Point(8, 64);
				this.tbEmail.Name = "tbEmail";
				this.tbEmail.Size = new System.Drawing.Size(280, 20);
				this.tbEmail.TabIndex = 1;
				this.tbEmail.Text = "";
				// 
				// FldTreeView
				// 
				this.FldTreeView.CheckBoxes = true;
				this.FldTreeView.Location = new System.Drawing.Point(8, 85);
				this.FldTreeView.Name = "FldTreeView";
				this.FldTreeView.Size = new System.Drawing.Size(280, 243);
				this.FldTreeView.TabIndex = 4;
				this.FldTreeView.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.FldTreeView_BeforeCheck);
				// 
				// btnOK
				// 
				this.btnOK.Location = new System.Drawing.Point(8, 464);
				this.btnOK.Name = "btnOK";
				this.btnOK.Size = new System.Drawing.Size(75, 23);
				this.btnOK.TabIndex = 5;
				this.btnOK.Text = "OK";
				this.btnOK.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnOK_MouseDown);
				// 
				// btnCnacel
				// 
				this.btnCnacel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				this.btnCnacel.Location = new System.Drawing.Point(248, 464);
				this.btnCnacel.Name = "btnCnacel";
				this.btnCnacel.Size = new System.Drawing.Size(75, 23);
				this.btnCnacel.TabIndex = 6;
				this.btnCnacel.Text = "Cancel";
				// 
				// chkbUsrMoveInMailToFld
				// 
				this.chkbUsrMoveInMailToFld.Location = new System.Drawing.Point(0, 8);
				this.chkbUsrMoveInMailToFld.Name = "chkbUsrMoveInMailToFld";
				this.chkbUsrMoveInMailToFld.Size = new System.Drawing.Size(301, 27);
				this.chkbUsrMoveInMailToFld.TabIndex = 2;
				this.chkbUsrMoveInMailToFld.Text = ((string)(resources.GetValue("chkbUsrMoveInMailToFld.Text", typeof(string)))
					);
				this.chkbUsrMoveInMailToFld.CheckedChanged += new System.EventHandler(this.chkbUsrMoveInMailToFld_CheckedChanged);
				// 
				// chkbUsrCopyInMailToFld
				// 
				this.chkbUsrCopyInMailToFld.Location = new System.Drawing.Point(0, 34);
				this.chkbUsrCopyInMailToFld.Name = "chkbUsrCopyInMailToFld";
				this.chkbUsrCopyInMailToFld.Size = new System.Drawing.Size(301, 31);
				this.chkbUsrCopyInMailToFld.TabIndex = 3;
				this.chkbUsrCopyInMailToFld.Text = ((string)(resources.GetValue("chkbUsrCopyInMailToFld.Text", typeof(string)))
					);
				this.chkbUsrCopyInMailToFld.CheckedChanged += new System.EventHandler(this.chkbUsrCopyInMailToFld_CheckedChanged);
				// 
				// lblFolders
				// 
				this.lblFolders.Location = new System.Drawing.Point(8, 68);
				this.lblFolders.Name = "lblFolders";
				this.lblFolders.Size = new System.Drawing.Size(280, 16);
				this.lblFolders.TabIndex = 10;
				this.lblFolders.Text = ((string)(resources.GetValue("lblFolders.Text", typeof(string)))
					);
				// 
				// tabControl1
				// 
				this.tabControl1.Controls.Add(this.tabPageUsrIncoming);
				this.tabControl1.Controls.Add(this.tabPageUsrSent);
				this.tabControl1.Controls.Add(this.tabPageUsrRegister);
				this.tabControl1.Location = new System.Drawing.Point(8, 88);
				this.tabControl1.Name = "tabControl1";
				this.tabControl1.SelectedIndex = 0;
				this.tabControl1.Size = new System.Drawing.Size(312, 368);
				this.tabControl1.TabIndex = 11;
				// 
				// tabPageUsrIncoming
				// 
				this.tabPageUsrIncoming.Controls.Add(this.chkbUsrMoveInMailToFld);
				this.tabPageUsrIncoming.Controls.Add(this.chkbUsrCopyInMailToFld);
				this.tabPageUsrIncoming.Controls.Add(this.lblFolders);
				this.tabPageUsrIncoming.Controls.Add(this.FldTreeView);
				this.tabPageUsrIncoming.Location = new System.Drawing.Point(4, 22);
				this.tabPageUsrIncoming.Name = "tabPageUsrIncoming";
				this.tabPageUsrIncoming.Size = new System.Drawing.Size(304, 342);
				this.tabPageUsrIncoming.TabIndex = 0;
				this.tabPageUsrIncoming.Text = ((string)(resources.GetValue("tabPageUsrIncoming.Text", typeof(string)))
					);
				// 
				// tabPageUsrSent
				// 
				this.tabPageUsrSent.Controls.Add(this.chkbUsrMoveSentMailToFld);
				this.tabPageUsrSent.Controls.Add(this.chkbUsrCopySentMailToFld);
				this.tabPageUsrSent.Controls.Add(this.label1);
				this.tabPageUsrSent.Controls.Add(this.FldTreeViewSent);
				this.tabPageUsrSent.Location = new System.Drawing.Point(4, 22);
				this.tabPageUsrSent.Name = "tabPageUsrSent";
				this.tabPageUsrSent.Size = new System.Drawing.Size(304, 342);
				this.tabPageUsrSent.TabIndex = 1;
				this.tabPageUsrSent.Text = ((string)(resources.GetValue("tabPageUsrSent.Text", typeof(string)))
					);
				// 
				// chkbUsrMoveSentMailToFld
				// 
				this.chkbUsrMoveSentMailToFld.Location = new System.Drawing.Point(0, 7);
				this.chkbUsrMoveSentMailToFld.Name = "chkbUsrMoveSentMailToFld";
				this.chkbUsrMoveSentMailToFld.Size = new System.Drawing.Size(301, 26);
				this.chkbUsrMoveSentMailToFld.TabIndex = 11;
				this.chkbUsrMoveSentMailToFld.Text = ((string)(resources.GetValue("chkbUsrMoveSentMailToFld.Text", typeof(string)))
					);
				this.chkbUsrMoveSentMailToFld.CheckedChanged += new System.EventHandler(this.chkbUsrMoveSentMailToFld_CheckedChanged);
				// 
				// chkbUsrCopySentMailToFld
				// 
				this.chkbUsrCopySentMailToFld.Location = new System.Drawing.Point(0, 33);
				this.chkbUsrCopySentMailToFld.Name = "chkbUsrCopySentMailToFld";
				this.chkbUsrCopySentMailToFld.Size = new System.Drawing.Size(301, 30);
				this.chkbUsrCopySentMailToFld.TabIndex = 12;
				this.chkbUsrCopySentMailToFld.Text = ((string)(resources.GetValue("chkbUsrCopySentMailToFld.Text", typeof(string)))
					);
				this.chkbUsrCopySentMailToFld.CheckedChanged += new System.EventHandler(this.chkbUsrCopySentMailToFld_CheckedChanged);
				// 
				// label1
				// 
				this.label1.Location = new System.Drawing.Point(9, 66);
				this.label1.Name = "label1";
				this.label1.Size = new System.Drawing.Size(280, 16);
				this.label1.TabIndex = 14;
				this.label1.Text = ((string)(resources.GetValue("lblFolders.Text", typeof(string)))
					);
				// 
				// FldTreeViewSent
				// 
				this.FldTreeViewSent.CheckBoxes = true;
				this.FldTreeViewSent.Location = new System.Drawing.Point(8, 85);
				this.FldTreeViewSent.Name = "FldTreeViewSent";
				this.FldTreeViewSent.Size = new System.Drawing.Size(280, 243);
				this.FldTreeViewSent.TabIndex = 13;
				this.FldTreeViewSent.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.FldTreeViewSent_BeforeCheck);
				// 
				// tabPageUsrRegister
				// 
				this.tabPageUsrRegister.Controls.Add(this.tabControl2);
				this.tabPageUsrRegister.Controls.Add(this.btnListAllAddr);
				this.tabPageUsrRegister.Controls.Add(this.btnRemAddr);
				this.tabPageUsrRegister.Controls.Add(this.btnRegAddr);
				this.tabPageUsrRegister.Controls.Add(this.btnCheckAddr);
				this.tabPageUsrRegister.Controls.Add(this.cmbProfiles);
				this.tabPageUsrRegister.Controls.Add(this.lblProfiles);
				this.tabPageUsrRegister.Controls.Add(this.chkbAccessOffLine);
				this.tabPageUsrRegister.Location = new System.Drawing.Point(4, 22);
				this.tabPageUsrRegister.Name = "tabPageUsrRegister";
				this.tabPageUsrRegister.Size = new System.Drawing.Size(304, 342);
				this.tabPageUsrRegister.TabIndex = 2;
				this.tabPageUsrRegister.Text = ((string)(resources.GetValue("tabPageUsrRegister.Text", typeof(string)))
					);
				// 
				// chkbAccessOffLine
				// 
				this.chkbAccessOffLine.Location = new System.Drawing.Point(8, 72);
				this.chkbAccessOffLine.Name = "chkbAccessOffLine";
				this.chkbAccessOffLine.Size = new System.Drawing.Size(280, 32);
				this.chkbAccessOffLine.TabIndex = 80;
				this.chkbAccessOffLine.Text = ((string)(resources.GetValue("chkbAccessOffLine.Text", typeof(string)))
					);
				this.chkbAccessOffLine.CheckedChanged += new System.EventHandler(this.chkbAccessOffLine_CheckedChanged);
				// 
				// lblProfiles
				// 
				this.lblProfiles.Location = new System.Drawing.Point(8, 106);
				this.lblProfiles.Name = "lblProfiles";
				this.lblProfiles.Size = new System.Drawing.Size(114, 32);
				this.lblProfiles.TabIndex = 81;
				this.lblProfiles.Text = ((string)(resources.GetValue("lblProfiles.Text", typeof(string)))
					);
				// 
				// cmbProfiles
				// 
				this.cmbProfiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
				this.cmbProfiles.Location = new System.Drawing.Point(128, 104);
				this.cmbProfiles.Name = "cmbProfiles";
				this.cmbProfiles.Size = new System.Drawing.Size(168, 21);
				this.cmbProfiles.TabIndex = 82;
				// 
				// tbConnStatus
				// 
				this.tbConnStatus.Dock = System.Windows.Forms.DockStyle.Fill;
				this.tbConnStatus.Location = new System.Drawing.Point(0, 0);
				this.tbConnStatus.Multiline = true;
				this.tbConnStatus.Name = "tbConnStatus";
				this.tbConnStatus.ReadOnly = true;
				this.tbConnStatus.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
				this.tbConnStatus.Size = new System.Drawing.Size(296, 175);
				this.tbConnStatus.TabIndex = 87;
				this.tbConnStatus.Text = "";
				// 
				// btnCheckAddr
				// 
				this.btnCheckAddr.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
				this.btnCheckAddr.ImageIndex = 3;
				this.btnCheckAddr.ImageList = this.imageList32;
				this.btnCheckAddr.Location = new System.Drawing.Point(72, 8);
				this.btnCheckAddr.Name = "btnCheckAddr";
				this.btnCheckAddr.Size = new System.Drawing.Size(72, 59);
				this.btnCheckAddr.TabIndex = 88;
				this.btnCheckAddr.Text = ((string)(resources.GetValue("btnCheckAddr.Text", typeof(string)))
					);
				this.btnCheckAddr.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
				this.btnCheckAddr.Click += new System.EventHandler(this.btnCheckAddr_Click);
				// 
				// btnRegAddr
				// 
				this.btnRegAddr.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
				this.btnRegAddr.ImageIndex = 2;
				this.btnRegAddr.ImageList = this.imageList32;
				this.btnRegAddr.Location = new System.Drawing.Point(144, 8);
				this.btnRegAddr.Name = "btnRegAddr";
				this.btnRegAddr.Size = new System.Drawing.Size(72, 59);
				this.btnRegAddr.TabIndex = 89;
				this.btnRegAddr.Text = ((string)(resources.GetValue("btnRegAddr.Text", typeof(string)))
					);
				this.btnRegAddr.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
				this.btnRegAddr.Click += new System.EventHandler(this.btnRegAddr_Click);
				// 
				// btnRemAddr
				// 
				this.btnRemAddr.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
				this.btnRemAddr.ImageIndex = 1;
				this.btnRemAddr.ImageList = this.imageList32;
				this.btnRemAddr.Location = new System.Drawing.Point(216, 8);
				this.btnRemAddr.Name = "btnRemAddr";
				this.btnRemAddr.Size = new System.Drawing.Size(72, 59);
				this.btnRemAddr.TabIndex = 90;
				this.btnRemAddr.Text = ((string)(resources.GetValue("btnRemAddr.Text", typeof(string)))
					);
				this.btnRemAddr.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
				this.btnRemAddr.Click += new System.EventHandler(this.btnRemAddr_Click);
				// 
				// btnListAllAddr
				// 
				this.btnListAllAddr.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
				this.btnListAllAddr.ImageIndex = 0;
				this.btnListAllAddr.ImageList = this.imageList32;
				this.btnListAllAddr.Location = new System.Drawing.Point(8, 8);
				this.btnListAllAddr.Name = "btnListAllAddr";
				this.btnListAllAddr.Size = new System.Drawing.Size(64, 59);
				this.btnListAllAddr.TabIndex = 91;
				this.btnListAllAddr.Text = ((string)(resources.GetValue("btnListAllAddr.Text", typeof(string)))
					);
				this.btnListAllAddr.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
				this.btnListAllAddr.Click += new System.EventHandler(this.btnListAllAddr_Click);
				// 
				// tabControl2
				// 
				this.tabControl2.Controls.Add(this.tabPageResult);
				this.tabControl2.Controls.Add(this.tabPageTrace);
				this.tabControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
				this.tabControl2.Location = new System.Drawing.Point(0, 141);
				this.tabControl2.Name = "tabControl2";
				this.tabControl2.SelectedIndex = 0;
				this.tabControl2.Size = new System.Drawing.Size(304, 201);
				this.tabControl2.TabIndex = 92;
				// 
				// tabPageResult
				// 
				this.tabPageResult.Controls.Add(this.tbConnResult);
				this.tabPageResult.Location = new System.Drawing.Point(4, 22);
				this.tabPageResult.Name = "tabPageResult";
				this.tabPageResult.Size = new System.Drawing.Size(296, 175);
				this.tabPageResult.TabIndex = 0;
				this.tabPageResult.Text = ((string)(resources.GetValue("tabAssignAddrPageResult.Text", typeof(string)))
					);
				// 
				// tbConnResult
				// 
				this.tbConnResult.Dock = System.Windows.Forms.DockStyle.Fill;
				this.tbConnResult.Location = new System.Drawing.Point(0, 0);
				this.tbConnResult.Multiline = true;
				this.tbConnResult.Name = "tbConnResult";
				this.tbConnResult.ReadOnly = true;
				this.tbConnResult.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
				this.tbConnResult.Size = new System.Drawing.Size(296, 175);
				this.tbConnResult.TabIndex = 88;
				this.tbConnResult.Text = "";
				// 
				// tabPageTrace
				// 
				this.tabPageTrace.Controls.Add(this.tbConnStatus);
				this.tabPageTrace.Location = new System.Drawing.Point(4, 22);
				this.tabPageTrace.Name = "tabPageTrace";
				this.tabPageTrace.Size = new System.Drawing.Size(296, 175);
				this.tabPageTrace.TabIndex = 1;
				this.tabPageTrace.Text = ((string)(resources.GetValue("tabAssignAddrPageTrace.Text", typeof(string)))
					);
				// 
				// imageList32
				// 
				this.imageList32.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources1.GetObject("imageList32.ImageStream")));
				this.imageList32.TransparentColor = System.Drawing.Color.Transparent;
				this.imageList32.Images.SetKeyName(0, "");
				this.imageList32.Images.SetKeyName(1, "");
				this.imageList32.Images.SetKeyName(2, "");
				this.imageList32.Images.SetKeyName(3, "");
				// 
				// User
				// 
				this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
				this.ClientSize = new System.Drawing.Size(330, 495);
				this.Controls.Add(this.tabControl1);
				this.Controls.Add(this.btnCnacel);
				this.Controls.Add(this.btnOK);
				this.Controls.Add(this.lblUsrEmail);
				this.Controls.Add(this.tbEmail);
				this.Controls.Add(this.tbName);
				this.Controls.Add(this.lblUsrName);
				this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
				this.Icon = ((System.Drawing.Icon)(resources1.GetObject("$this.Icon")));
				this.MaximizeBox = false;
				this.Name = "User";
				this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
				this.Text = "User";
				this.Load += new System.EventHandler(this.User_Load);
				this.tabControl1.ResumeLayout(false);
				this.tabPageUsrIncoming.ResumeLayout(false);
				this.tabPageUsrSent.ResumeLayout(false);
				this.tabPageUsrRegister.ResumeLayout(false);
				this.tabControl2.ResumeLayout(false);
				this.tabPageResult.ResumeLayout(false);
				this.tabPageResult.PerformLayout();
				this.tabPageTrace.ResumeLayout(false);
				this.tabPageTrace.PerformLayout();
				this.ResumeLayout(false);
				this.PerformLayout();

            } 
            #endregion 
    
     		//============================================================================================== 
            public static void Mbox(string buf) 
            { 
                // Static so other code can show a warning without a form instance.
                MessageBox.Show(buf, "FleetMail", 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Exclamation); 
            } 
            
     		//============================================================================================== 
            public int WriteToRegistry() 
            { 
                // The full per-user path: for KeyNameUsers K and name N it is K\N. It is used to
                // probe for the key and to open it, while creation goes through the parent key.
                string rkey = String.Format("{0}\\{1}",KeyNameUsers, user.Name); 
                RegistryKey wkey; 
    
                // A new user, or an edited user whose name changed, must not collide with an
                // existing key. Only an unchanged edit opens the existing key for writing.
                if (!Edit || String.Compare(OldName, user.Name) != 0) 
                { 
                    // Opened read-only, since here it only tests whether the key exists.
                    wkey = Registry.LocalMachine.OpenSubKey(rkey, false); 
                    if (wkey != null) 
                    { 
                        Mbox(String.Format("User <{0}> already exist. Please select another name", user.Name)); 
                        return -1; 
                    } 
                    // The parent must be opened writable, because CreateSubKey adds the new user
                    // key beneath it.
                    wkey = Registry.LocalMachine.OpenSubKey(KeyNameUsers, true); 
                    if (wkey == null) 
                    { 
                        MsgWork.Mbox("Failed open registry key {0}", KeyNameUsers); 
                        return -1; 
                    } 
                    // CreateSubKey returns the new key opened for writing, so the value writes
                    // below go straight into it.
                    wkey = wkey.CreateSubKey(user.Name); 
                    if (wkey == null) 
                    { 
                        Mbox(String.Format("Failed create registry key <{0}>", rkey)); 
                        return -1; 
                    } 
                } 
                else 
                { 
                    // For an unchanged edit, the existing key is opened writable and each value
                    // below is overwritten in place.
                    wkey = Registry.LocalMachine.OpenSubKey(rkey, true); 
                    if (wkey == null) 
                    { 
                        Mbox(String.Format("Failed open registry key <{0}>", rkey)); 
                        return -1; 
                    } 
                } 
                // Return codes: -1 means nothing was written; -2 means a value write failed after
                // the key was opened or created. btnOK_MouseDown deletes a newly created key under
                // user.Name on -2.
                string errs = ""; 
                string buf1 = ""; 
                int i; 
                // Values are written in a fixed order, and the first failure returns -2. Values
                // written before it stay in the key.
                if (!scutil.WorkRegistry.SetDwordVal(ref wkey, "FltIncomingMsg", user.FltInMsg, ref errs)) 
                { 
                    Mbox(String.Format("Failed set registry value, error: {0}", errs)); 
                    return -2; 
                } 
                // The sent-mail filter is stored the same way as the incoming one, as 0, 1 or 2.
                if (!scutil.WorkRegistry.SetDwordVal(ref wkey, "FltSentMsg", user.FltSentMsg, ref errs)) 
                { 
                    Mbox(String.Format("Failed set registry value, error: {0}", errs)); 
                    return -2; 
                } 
                // Email is stored as a string, after btnOK_MouseDown has checked it with
                // IsValidEmail.
                if (!scutil.WorkRegistry.SetStringVal(ref wkey, "Email", user.Email, ref errs)) 
                { 
                    Mbox(String.Format("Failed set registry value, error: {0}", errs)); 
                    return -2; 
                } 
                buf1 = ""; 
                // The list order is the tree's depth-first order from LoadNodesCheckedToUser, so
                // the stored string follows the tree, not the order in which boxes were checked.
                for (i = 0; i < user.FldInfArr.Count; i++) 
                { 
                    FldInf v = (FldInf)user.FldInfArr[i]; 
                    if (buf1.Length < 1) 
                    { 
                        // Folders are stored as one string: name and path joined by char 1,
                        // entries joined by char 2. Two folders A (path p1) and B (path p2) become
                        // "A" 1 "p1" 2 "B" 1 "p2". An empty list stores an empty string. The
                        // loaders must split on the same two characters.
                        buf1 += String.Format("{0}{1}{2}", v.FldName, (char)1, v.FldPath); 
                    } 
                    else 
                    { 
                        buf1 += String.Format("{0}{1}{2}{3}", (char)2, v.FldName, (char)1, v.FldPath); 
                    } 
                } 
                // The whole incoming list goes into one value, named Folders, even when it is
                // empty.
                if (!scutil.WorkRegistry.SetStringVal(ref wkey, "Folders", buf1, ref errs)) 
                { 
                    Mbox(String.Format("Failed set registry value, error: {0}", errs)); 
                    return -2; 
                } 
    
                buf1 = ""; 
                // Same encoding as the incoming list, built from the sent-mail list.
                for (i = 0; i < user.FldSentInfArr.Count; i++) 
                { 
                    FldInf v = (FldInf)user.FldSentInfArr[i]; 
                    if (buf1.Length < 1) 
                    { 
                        buf1 += String.Format("{0}{1}{2}", v.FldName, (char)1, v.FldPath); 
                    } 
                    else 
                    { 
                        buf1 += String.Format("{0}{1}{2}{3}", (char)2, v.FldName, (char)1, v.FldPath); 
                    } 
                } 
                // Stored under FoldersSent, kept separate from the incoming list.
                if (!scutil.WorkRegistry.SetStringVal(ref wkey, "FoldersSent", buf1, ref errs)) 
                { 
                    Mbox(String.Format("Failed set registry value, error: {0}", errs)); 
                    return -2; 
                } 
    
                wkey.Close(); 
                // btnOK_MouseDown tests only for a negative result, so 1 is the one success value.
                return 1; 
            } 
            //============================================================================================== 
            public int DeleteOldKey() 
            { 
                // Removes the whole subtree under OldName. A failed delete is reported but still
                // returns 1, so callers cannot tell it failed.
                RegistryKey wkey = Registry.LocalMachine.OpenSubKey(KeyNameUsers, true); 
                // The parent key is opened writable, because deleting a subkey needs write access
                // to its parent.
                if (wkey == null) 
                { 
                    MsgWork.Mbox("Failed open registry key {0}", KeyNameUsers); 
                    return -1; 
                } 
                string errs = ""; 
                // DeleteKeySubKeys is given the parent key and OldName, so the name as loaded is
                // removed, not the name now in the text box.
                if (!scutil.WorkRegistry.DeleteKeySubKeys(ref wkey, OldName, ref errs)) 
                { 
                    User.Mbox(String.Format("Failed delete registry key {0}{1}{2}, error: <{3}>", 
                        KeyNameUsers, "\\", OldName, errs)); 
                } 
                wkey.Close(); 
                return 1; 
            } 
    
            //============================================================================================== 
            public void SetNodesChecked(TreeNodeCollection nodes, string FldPath) 
            { 
                // Recurses once per tree level, so the depth of the call stack equals the depth of
                // the folder tree.
                for (int i = 0; i < nodes.Count; i++) 
                { 
                    // A Tag that is not a FldNodeSet makes this cast throw. A null Tag makes v
                    // null, and the access to v.FldMboxPath below throws.
                    FldNodeSet v = (FldNodeSet)nodes[i].Tag; 
    
                    // The ignore-case compare uses the current culture. For example, a saved path
                    // "INBOX/Work" checks a node whose path is "inbox/work".
                    if (String.Compare(v.FldMboxPath, FldPath, true) == 0) 
                    { 
                        // Only sets checks and never clears them, so the tree must start
                        // unchecked. Paths compare case-insensitively, and every node with a
                        // matching path at any depth is checked. Setting Checked raises
                        // BeforeCheck, so a saved folder on a blocked node stays unchecked.
                        nodes[i].Checked = true; 
                    } 
                    // The search descends whether or not the parent matched, so nested folders are
                    // found at any depth.
                    if (nodes[i].Nodes.Count > 0) 
                    { 
                        SetNodesChecked(nodes[i].Nodes, FldPath); 
                    } 
                } 
            } 
            //============================================================================================== 
            public void LoadNodesCheckedToUser(TreeNodeCollection nodes, int mode) 
            { 
                // Appends to the user's lists without clearing them. The caller must clear them
                // first.
                for (int i = 0; i < nodes.Count; i++) 
                { 
                    FldNodeSet v = (FldNodeSet)nodes[i].Tag; 
                    if (nodes[i].Checked) 
                    { 
                        // A fresh FldInf is created per checked node, carrying the node's display
                        // name and its mailbox path.
                        FldInf fi = new FldInf(); 
                        fi.FldName = v.FldName; 
                        fi.FldPath = v.FldMboxPath; 
                        // Mode 0 fills the incoming list; any other value fills the sent list.
                        // Nodes are visited depth-first, parent before children, which fixes the
                        // stored order.
                        if (mode == 0) 
                        { 
                            user.FldInfArr.Add(fi); 
                        } 
                        else 
                        { 
                            user.FldSentInfArr.Add(fi); 
                        } 
                    } 
                    // Children are visited even when their parent is unchecked. For example, an
                    // unchecked A with a checked child A/B adds only A/B.
                    if (nodes[i].Nodes.Count > 0) 
                    { 
                        LoadNodesCheckedToUser(nodes[i].Nodes, mode); 
                    } 
                } 
            } 
            //============================================================================================== 
            public void LoadParams() 
            { 
                // OldName records the name as loaded. WriteToRegistry compares against it to
                // detect a rename.
                OldName = user.Name; 
                // Name and address are copied as stored, with no validation, which happens only on
                // OK.
                tbName.Text = user.Name; 
                tbEmail.Text = user.Email; 
                // FltInMsg and FltSentMsg encode 1 = move, 2 = copy, anything else = neither.
                // btnOK_MouseDown writes them back with the same values.
                if (user.FltInMsg == 1) 
                { 
                    chkbUsrMoveInMailToFld.Checked = true; 
                    chkbUsrCopyInMailToFld.Checked = false; 
                } 
                else if (user.FltInMsg == 2) 
                { 
                    chkbUsrMoveInMailToFld.Checked = false; 
                    chkbUsrCopyInMailToFld.Checked = true; 
                } 
                else 
                { 
                    chkbUsrMoveInMailToFld.Checked = false; 
                    chkbUsrCopyInMailToFld.Checked = false; 
                } 
                // One tree search runs per saved folder, so each saved path checks every node with
                // an equal path.
                for (int i = 0; i < user.FldInfArr.Count; i++) 
                { 
                    FldInf v = (FldInf)user.FldInfArr[i]; 
                    // Starts below Nodes[0], so the first root node itself is never matched. At
                    // least one root node must exist.
                    SetNodesChecked(FldTreeView.Nodes[0].Nodes, v.FldPath); 
                } 
                // The sent pair is decoded with the same mapping as the incoming pair.
                if (user.FltSentMsg == 1) 
                { 
                    chkbUsrMoveSentMailToFld.Checked = true; 
                    chkbUsrCopySentMailToFld.Checked = false; 
                } 
                else if (user.FltSentMsg == 2) 
                { 
                    chkbUsrMoveSentMailToFld.Checked = false; 
                    chkbUsrCopySentMailToFld.Checked = true; 
                } 
                else 
                { 
                    chkbUsrMoveSentMailToFld.Checked = false; 
                    chkbUsrCopySentMailToFld.Checked = false; 
                } 
                // Saved sent folders are matched in FldTreeViewSent only, so the two trees keep
                // independent checks.
                for (int i = 0; i < user.FldSentInfArr.Count; i++) 
                { 
                    FldInf v = (FldInf)user.FldSentInfArr[i]; 
                    SetNodesChecked(FldTreeViewSent.Nodes[0].Nodes, v.FldPath); 
                } 
    
            } 
            //============================================================================================== 
            private void User_Load(object sender, System.EventArgs e) 
            { 
                int i; 
    
    
                // Must be set before any registry call. WriteToRegistry, DeleteOldKey and the OK
                // handler all build paths under HKLM from it.
                KeyNameUsers = String.Format("{0}{1}", msgWork.ProgRootKey, "\\Users"); 
    
                // Without a node collection, the form shows empty trees, no profiles and no loaded
                // user values.
                if (nodes == null) 
                { 
                    return; 
                } 
                // Trees are filled before LoadParams, because LoadParams marks saved folders by
                // checking nodes that must already exist.
                ConfWnd.LoadNodes(nodes, null, FldTreeView); 
                ConfWnd.LoadNodes(nodes, null, FldTreeViewSent); 
                // WorkMode 3 removes the third tab (address registration). It must run after the
                // tab pages exist and is position-based, so tab order matters.
                if (WorkMode == 3) 
                { 
                     // Index 2 is tabPageUsrRegister, because InitializeComponent adds the
                     // incoming, sent and register pages in that order.
                     tabControl1.TabPages.RemoveAt(2); 
                } 
    
                if (Edit) 
                { 
                    // LoadParams sets OldName only when editing. For a new user OldName stays
                    // empty and the controls stay blank.
                    LoadParams(); 
                } 
    
                // Trees are expanded after LoadParams, so the checks it set on nested folders are
                // visible when the form opens.
                FldTreeView.ExpandAll(); 
                FldTreeViewSent.ExpandAll(); 
    
                int k = 0; 
                // WorkMode 0 lists the locally stored profiles by name, in the order ConnProfArr
                // holds them.
                if (WorkMode == 0) 
                { 
                    // This initial instance is replaced by each GetItem result inside the loop.
                    ConnectProfile v = new ConnectProfile(null); 
                    for (i = 0; i < msgWork.ConnProfArr.GetCount(); i++) 
                    { 
                        v = msgWork.ConnProfArr.GetItem(i); 
                        cmbProfiles.Items.Add(v.Name); 
                    } 
                } 
                else if (WorkMode == 2) 
                { 
                    string buf1 = ""; 
                    int relt; 
                    // Server reply: records separated by char 2, fields by char 1. Field 0
                    // starting with "ERR" marks an error, with the text in field 1 if present.
                    // Otherwise field 1 is the profile name and field 6 holds an "Is default"
                    // element. Records shorter than 2 characters are ignored.
                    relt = radmWork.ProcessCmd("002\u0005", ref buf1); 
                    if (relt == 1) 
                    { 
                        // For example, a reply with two records separated by char 2 yields two
                        // items. Each item is split again by char 1 below.
                        SplitArrayList v1 = new SplitArrayList(buf1, "\u0002"); 
                        relt = v1.GetCount(); 
    
                        for (i = 0; i < relt; i++) 
                        { 
                            if (v1.GetItem(i).Length >= 2) 
                            { 
                                SplitArrayList v2 = new SplitArrayList(v1.GetItem(i), "\u0001"); 
                                // k is reused here as the field count. It is overwritten by
                                // FindString after the profile load.
                                k = v2.GetCount(); 
                                if (k >= 1) 
                                { 
                                    string str10 = v2.GetItem(0); 
                                    if (str10.IndexOf("ERR", 0) == 0) 
                                    { 
                                        if (k > 1) 
                                        { 
                                            Mbox(string.Format("ERROR when read from server, error: {0}", 
                                                v2.GetItem(1))); 
                                        } 
                                        else 
                                        { 
                                            Mbox(string.Format("ERROR when read from server, check server log")); 
                                        } 
                                    } 
                                    else 
                                    { 
                                        if (k > 1) 
                                        { 
                                            // Field 1 is added whenever it exists, even if field 6
                                            // is missing.
                                            cmbProfiles.Items.Add(v2.GetItem(1)); 
                                        } 
                                        if (k > 6) 
                                        { 
                                            str10 = ""; 
                                            radmWork.GetReplyElementValStr(ref str10, v2.GetItem(6), 
                                                " ", "Is default"); 
                                            // Only a value of exactly "1" marks the default
                                            // profile. If several records do, the last one wins.
                                            if (str10 == "1") 
                                            { 
                                                // The default name is taken from field 1, so it
                                                // matches the entry added to cmbProfiles just above.
                                                gDefaultProfile = v2.GetItem(1); 
                                            } 
                                        } 
                                    } 
                                } 
                            } 
                        } 
                    } 
                    else 
                    { 
                        Mbox(String.Format("Failed load connection profiles from FleetMail Server Light, error: {0}", 
                            radmWork.retErr)); 
                    } 
                } 
    
                // FindString is a case-insensitive prefix match, so the first profile whose name
                // starts with gDefaultProfile is selected.
                k = cmbProfiles.FindString(gDefaultProfile); 
                // With no match, FindString returns -1 and no profile is selected, so SelectedItem
                // stays null for the online actions.
                if (k >= 0) 
                { 
                    cmbProfiles.SelectedIndex = k; 
                } 
    
                string rkey = String.Format("{0}{1}", msgWork.ProgRootKey, @"\AccessRules"); 
                // The AccessRules key is opened writable. If it is absent, loading ends here, and
                // since this is the last step nothing else is skipped.
                RegistryKey wkey = Registry.LocalMachine.OpenSubKey(rkey, true); 
                if (wkey == null) 
                { 
                    return; 
                } 
                string[] subkeyNames; 
                // Subkey names are read and the key is closed at once. Only the count is kept, in
                // k.
                subkeyNames = wkey.GetSubKeyNames(); 
                wkey.Close(); 
                k = subkeyNames.Length; 
            } 
    
            private void chkbUsrMoveInMailToFld_CheckedChanged(object sender, System.EventArgs e) 
            { 
                // Move and copy are mutually exclusive. Unchecking the other box raises its
                // handler, which then sees itself unchecked and stops, so there is no loop.
                if (chkbUsrMoveInMailToFld.Checked && chkbUsrCopyInMailToFld.Checked) 
                { 
                    chkbUsrCopyInMailToFld.Checked = false; 
                } 
            } 
    
            /// <summary>
            /// Mirror of the move handler: checking copy clears move, and the re-entrant call stops
            /// because its own box is then unchecked.
            /// </summary>
            private void chkbUsrCopyInMailToFld_CheckedChanged(object sender, System.EventArgs e) 
            { 
                if (chkbUsrCopyInMailToFld.Checked && chkbUsrMoveInMailToFld.Checked) 
                { 
                    chkbUsrMoveInMailToFld.Checked = false; 
                } 
    
            } 
    
            /// <summary>
            /// Runs on MouseDown rather than Click, so it fires for any mouse button, and
            /// activating the button from the keyboard does not raise it.
            /// </summary>
            private void btnOK_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) 
            { 
                // Validation order: name, then presence of the address, then its format. Nothing
                // is copied into user until all three pass.
                if (tbName.Text.Length < 1) 
                { 
                    Mbox("Please enter user name"); 
                    return; 
                } 
                if (tbEmail.Text.Length < 1) 
                { 
                    Mbox("Please enter user email"); 
                    return; 
                } 
    
                // The save path uses msgWork.IsValidEmail, while the registration buttons use
                // DataString.CheckEmailAddrFmt, so the two checks can accept different addresses.
                if (!msgWork.IsValidEmail(tbEmail.Text)) 
                { 
                    Mbox("Please enter correct user email"); 
                    return; 
                } 
    
                // user is changed from here on, before the folder checks. If a later check fails,
                // user keeps the new name and address.
                user.Name = tbName.Text; 
                user.Email = tbEmail.Text; 
    
                // If both boxes were checked, move would win. The CheckedChanged handlers keep
                // them exclusive, so this order is a fallback.
                if (chkbUsrMoveInMailToFld.Checked) 
                { 
                    user.FltInMsg = 1; 
                } 
                else if (chkbUsrCopyInMailToFld.Checked) 
                { 
                    user.FltInMsg = 2; 
                } 
                else 
                { 
                    user.FltInMsg = 0; 
                } 
    
                // Sent-mail filter: 1 move, 2 copy, 0 neither, matching the decoding in
                // LoadParams.
                if (chkbUsrMoveSentMailToFld.Checked) 
                { 
                    user.FltSentMsg = 1; 
                } 
                else if (chkbUsrCopySentMailToFld.Checked) 
                { 
                    user.FltSentMsg = 2; 
                } 
                else 
                { 
                    user.FltSentMsg = 0; 
                } 
                // Both lists are rebuilt from the trees on every press, because
                // LoadNodesCheckedToUser only appends. Without the clear, a second press after a
                // failed check would duplicate entries.
                user.FldInfArr.Clear(); 
                user.FldSentInfArr.Clear(); 
                // Both trees need a root node here, or Nodes[0] throws. Mode 0 fills the incoming
                // list and 1 the sent list.
                LoadNodesCheckedToUser(FldTreeView.Nodes[0].Nodes, 0); 
                LoadNodesCheckedToUser(FldTreeViewSent.Nodes[0].Nodes, 1); 
                // Moving or copying needs at least one target folder. With neither selected, an
                // empty list is allowed and saved.
                if (user.FltInMsg > 0 && user.FldInfArr.Count < 1) 
                { 
                    Mbox("Please select at least one folder for Incoming messages"); 
                    return; 
                } 
                if (user.FltSentMsg > 0 && user.FldSentInfArr.Count < 1) 
                { 
                    Mbox("Please select at least one folder for Sent messages"); 
                    return; 
                } 
    
                int relt; 
                // Called only after all checks have passed, so an invalid entry never reaches the
                // registry.
                relt = WriteToRegistry(); 
                if (relt < 0) 
                { 
                    // Only -2 on a newly created key leaves it behind, so only that case triggers
                    // the delete. The name given to DeleteSubKey is the one just written, not OldName.
                    if (relt == -2 && (!Edit || String.Compare(OldName, user.Name) != 0)) 
                    { 
                        // The cleanup opens the parent writable and removes the half-written user
                        // key, leaving no partial entry that would block a retry under the same
                        // name.
                        RegistryKey wkey = Registry.LocalMachine.OpenSubKey(KeyNameUsers, true); 
                        if (wkey == null) 
                        { 
                            MsgWork.Mbox("Failed open registry key {0}", KeyNameUsers); 
                        } 
                        else 
                        { 
                            wkey.DeleteSubKey(user.Name); 
                            wkey.Close(); 
                        } 
                    } 
                    // Every negative result ends here. The dialog stays open, so the user can
                    // correct the entry and press OK again.
                    Mbox(String.Format("Failed create user <{0}>", user.Name)); 
                    return; 
                } 
                // The button and the form get OK here, on mouse-down, so the form closes with OK
                // even if the mouse is released elsewhere. Every early return above leaves the
                // dialog open with the message shown.
                btnOK.DialogResult = DialogResult.OK; 
                this.DialogResult = DialogResult.OK; 
                // Repaints the form at once, before the modal loop acts on the new DialogResult.
                this.Update(); 
    
            } 
    
            /// <summary>
            /// BeforeCheck is raised for clicks and for Checked assignments in code, so this rule
            /// also filters LoadParams and SetNodesChecked.
            /// </summary>
            private void FldTreeView_BeforeCheck(object sender, System.Windows.Forms.TreeViewCancelEventArgs e) 
            { 
                FldNodeSet v = (FldNodeSet)e.Node.Tag; 
                // Nodes with Mode 0, 2, 3, 4 or 5 cannot change check state either way. Only other
                // modes are selectable as target folders. The cast throws if a node's Tag is not a
                // FldNodeSet.
                if (v.Mode == 0 || v.Mode == 2 || v.Mode == 3 || v.Mode == 4 || v.Mode == 5) 
                { 
                    // Cancelling leaves the node's current state unchanged, so a blocked node can
                    // be neither checked nor unchecked.
                    e.Cancel = true; 
                } 
            } 
    
            /// <summary>
            /// Same exclusion rule as the incoming pair.
            /// </summary>
            private void chkbUsrMoveSentMailToFld_CheckedChanged(object sender, System.EventArgs e) 
            { 
                if (chkbUsrMoveSentMailToFld.Checked && chkbUsrCopySentMailToFld.Checked) 
                { 
                    chkbUsrCopySentMailToFld.Checked = false; 
                } 
    
            } 
    
            private void chkbUsrCopySentMailToFld_CheckedChanged(object sender, System.EventArgs e) 
            { 
                if (chkbUsrCopySentMailToFld.Checked && chkbUsrMoveSentMailToFld.Checked) 
                { 
                    chkbUsrMoveSentMailToFld.Checked = false; 
                } 
    
            } 
    
            /// <summary>
            /// Same rule as FldTreeView_BeforeCheck, so both trees accept the same kinds of target
            /// folders.
            /// </summary>
            private void FldTreeViewSent_BeforeCheck(object sender, System.Windows.Forms.TreeViewCancelEventArgs e) 
            { 
                FldNodeSet v = (FldNodeSet)e.Node.Tag; 
                if (v.Mode == 0 || v.Mode == 2 || v.Mode == 3 || v.Mode == 4 || v.Mode == 5) 
                { 
                    e.Cancel = true; 
                } 
            } 
    
            /// <summary>
            /// Only the profile combo follows this box. The choice between offline and online is
            /// made by each button handler as it runs.
            /// </summary>
            private void chkbAccessOffLine_CheckedChanged(object sender, System.EventArgs e) 
            { 
                // Offline requests go out as a queued message with no connection, so the profile
                // choice does not apply.
                if (chkbAccessOffLine.Checked) 
                { 
                    cmbProfiles.Enabled = false; 
                } 
                else 
                { 
                    cmbProfiles.Enabled = true; 
                } 
            } 
            //========================================================================= 
            public void DoAcceesOnLineUseSrvLight(int mode) 
            { 
                // Read at call time, so changing the selection between actions affects the next
                // command.
                string profName = (string)cmbProfiles.SelectedItem; 
                string buf1 = ""; 
                string cs = ""; 
    
                // Maps this method's mode (0 list, 1 check, 2 register, 3 remove) to the command
                // codes 11, 8, 9, 10, which DoAccessOnLine also uses. Any other mode sends
                // nothing.
                int smode = 0; 
                if (mode == 0) 
                { 
                    smode = 11; 
                } 
                else if (mode == 1) 
                { 
                    smode = 8; 
                } 
                else if (mode == 2) 
                { 
                    smode = 9; 
                } 
                else if (mode == 3) 
                { 
                    smode = 10; 
                } 
                else return; 
    
                // The address is sent only for check, register and remove. Listing sends an empty
                // third field.
                if (mode > 0) 
                { 
                    cs = tbEmail.Text; 
                } 
    
                // Command layout: "025", char 5, then profile name, smode and address separated by
                // char 1. If no profile is selected, profName is null and formats as nothing.
                buf1 = string.Format("025\u0005{0}\u0001{1}\u0001{2}", profName, smode, cs); 
                string rcvbuf1, rcvbuf2; 
                rcvbuf1 = ""; 
                rcvbuf2 = ""; 
    
                int reltx; 
                // SendBuf returns 1 on success. On any other value the command is reported as not
                // sent, and nothing is read.
                reltx = radmWork.SendBuf(buf1); 
                if (reltx != 1) 
                { 
                    Mbox(string.Format("Failed send command to FleetMail Server Light, error: {0}", radmWork.retErr)); 
                    return; 
                } 
                bool okfrend = false; 
                // Reads lines until ENDSESS or until ReceiveCmd returns 0 or less. Only a line
                // starting with OKRCVDMSGHDR counts as a reply. A later one overwrites an earlier
                // one. All other lines go to the trace tab.
                while (radmWork.ReceiveCmd(ref rcvbuf1) > 0) 
                { 
                    // The session end marker is compared case-insensitively. It ends the loop
                    // without being traced.
                    if (String.Compare(rcvbuf1, "ENDSESS", true) == 0) 
                    { 
                        break; 
                    } 
                    else if (rcvbuf1.IndexOf("OKRCVDMSGHDR") == 0) 
                    { 
                        okfrend = true; 
                        if (rcvbuf1.Length > 13) 
                        { 
                            rcvbuf2 = rcvbuf1.Substring(13); 
                        } 
                    } 
                    else 
                    { 
                        UpdateConnStat(rcvbuf1); 
                    } 
                    // DoEvents keeps the dialog painting during the blocking receive. It also lets
                    // other clicks on this form run before the loop ends.
                    Application.DoEvents(); 
                    // Cleared so a short or failed read cannot leave the previous line in the
                    // buffer for the next test.
                    rcvbuf1 = ""; 
                } 
                // Without a reply header, only the trace tab shows what happened, and the result
                // tab is left unchanged.
                if (okfrend) 
                { 
                    ProcessServerReply(rcvbuf2, mode); 
                    tabControl2.SelectedIndex = 0; 
                } 
                return; 
            } 
    
            //===================================================================================================== 
            public void ProcessServerReply(string Buf, int mode) 
            { 
                SplitArrayList v = new SplitArrayList(Buf, ";"); 
                if (v.GetCount() < 1) 
                { 
                    Mbox(string.Format("Empty server reply")); 
                    return; 
                } 
    
                for (int i = 0; i < v.GetCount(); i++) 
                { 
                    // Items shorter than 2 are skipped, which also guarantees that Substring(1)
                    // below has at least one character.
                    if (v.GetItem(i).Length < 2) 
                    { 
                        continue; 
                    } 
                    string str1 = ""; 
                    string str2 = v.GetItem(i); 
                    if (mode == 1) 
                    { 
                        if (str2.Substring(0, 1) == "1") 
                        { 
                            str1 = string.Format("Address [{0}] already registered", str2.Substring(1)); 
                        } 
                        else 
                        { 
                            str1 = string.Format("Address [{0}] NOT registered", str2.Substring(1)); 
                        } 
                    } 
                    else if (mode == 0) 
                    { 
                        if (str2.Substring(0, 1) == "1") 
                        { 
                            str1 = string.Format("Registered address [{0}] is enabled", str2.Substring(1)); 
                        } 
                        else 
                        { 
                            str1 = string.Format("Registered address [{0}] is disabled", str2.Substring(1)); 
                        } 
                    } 
                    else if (mode == 2) 
                    { 
                        // For register and remove, an item that is exactly "ERR" stops processing
                        // at once. Items after it are not reported.
                        if (str2 == "ERR") 
                        { 
                            tbConnResult.AppendText("Failed\r\n"); 
                            return; 
                        } 
                        if (str2.Substring(0, 1) == "1") 
                        { 
                            str1 = string.Format("Success registered address [{0}]", str2.Substring(1)); 
                        } 
                        else 
                        { 
                            str1 = string.Format("Failed register address [{0}]", str2.Substring(1)); 
                        } 
                    } 
                    else if (mode == 3) 
                    { 
                        if (str2 == "ERR") 
                        { 
                            tbConnResult.AppendText("Failed\r\n"); 
                            return; 
                        } 
                        if (str2.Substring(0, 1) == "1") 
                        { 
                            str1 = string.Format("Success removed address [{0}]", str2.Substring(1)); 
                        } 
                        else 
                        { 
                            str1 = string.Format("Failed remove address [{0}]", str2.Substring(1)); 
                        } 
                    } 
                    // For a mode outside 0 to 3, str1 stays empty and a blank line is appended for
                    // each item.
                    tbConnResult.AppendText(string.Format("{0}\r\n", str1)); 
                } 
            } 
    
            //===================================================================================================== 
    
            public void DoAccessOnLine(int mode) 
            { 
                // WorkMode 0 path: a transport session run directly with a locally stored
                // connection profile, looked up by name case-insensitively.
                TrSess.Session ses = new TrSess.Session(); 
                ses.msgWork = msgWork; 
                // SessionMode carries the command code, 8 to 11, that DoSpecialSysSession acts on.
                ses.SessionMode = mode; 
                ConnectProfile cprof = new ConnectProfile(null); 
                // Null when no profile is selected. Comparing null with a profile name is never
                // equal, so that case ends with "Not found connection profile".
                string profName = (string)cmbProfiles.SelectedItem; 
                int i;
                bool okfrait = false;
                for (i = 0; i < msgWork.ConnProfArr.GetCount(); i++) 
                { 
                    // cprof is left at the matching profile by the break, and is then passed by
                    // reference to InitSession.
                    cprof = msgWork.ConnProfArr.GetItem(i); 
                    if (String.Compare(profName, cprof.Name, true) == 0) 
                    { 
                        okfrait = true;
                        break; 
                    } 
                } 
                if (!okfrait)
                { 
                    Mbox("Not found connection profile"); 
                    return; 
                }
    
                // The form's screen position is handed to the session as Xpos and Ypos.
                ses.Xpos = Location.X; 
                ses.Ypos = Location.Y; 
                // For check, register and remove (8 to 10), ServerReplyCmdBuf carries the address
                // out. After DoSpecialSysSession returns 1, it holds the reply.
                if (mode >= 8 && mode <= 10) 
                { 
                    ses.ServerReplyCmdBuf = tbEmail.Text; 
                } 
                // The status delegate is assigned only after InitSession, so nothing from
                // initialization reaches the trace tab.
                if (ses.InitSession(ref cprof) != 1) 
                { 
                    Mbox("Failed initialize transport"); 
                    return; 
                } 
                ses.delegUpdateConnectionStatus = new TrSess.Session.UpdateConnectionStatus(this.UpdateConnStat); 
                string serv = cprof.ServerIP; 
                int serlen = cprof.ServerIP.Length; 
                // The trace tab is shown while the session runs. The result tab is shown only on
                // success. On any other result no message is shown here, and the trace holds the
                // details.
                tabControl2.SelectedIndex = 1; 
                int reltx; 
                // Only a result of 1 goes on to parse ServerReplyCmdBuf. Any other value leaves
                // the trace tab selected.
                reltx = ses.DoSpecialSysSession(); 
                if (reltx == 1) 
                { 
                    // Same reply format as ProcessServerReply, but keyed by session modes 8, 11,
                    // 9, 10 instead of 1, 0, 2, 3.
                    SplitArrayList v = new SplitArrayList(ses.ServerReplyCmdBuf, ";"); 
                    // An empty reply returns before the result tab is selected, so the trace tab
                    // stays visible behind the message.
                    if (v.GetCount() < 1) 
                    { 
                        Mbox(string.Format("Empty server reply")); 
                        return; 
                    } 
    
                    for (i = 0; i < v.GetCount(); i++) 
                    { 
                        if (v.GetItem(i).Length < 2) 
                        { 
                            continue; 
                        } 
                        string str1 = ""; 
                        string str2 = v.GetItem(i); 
                        if (mode == 8) // Check email addres 
                        { 
                            if (str2.Substring(0, 1) == "1") 
                            { 
                                str1 = string.Format("Address [{0}] already registered", str2.Substring(1)); 
                            } 
                            else 
                            { 
                                str1 = string.Format("Address [{0}] NOT registered", str2.Substring(1)); 
                            } 
                        } 
                        else if (mode == 11) // get all registered addresses 
                        { 
                            if (str2.Substring(0, 1) == "1") 
                            { 
                                str1 = string.Format("Registered address [{0}] is enabled", str2.Substring(1)); 
                            } 
                            else 
                            { 
                                str1 = string.Format("Registered address [{0}] is disabled", str2.Substring(1)); 
                            } 
                        } 
                        else if (mode == 9) 
                        { 
                            // As in ProcessServerReply, an exact "ERR" item writes "Failed" and
                            // stops without selecting the result tab.
                            if (str2 == "ERR") 
                            { 
                                tbConnResult.AppendText("Failed\r\n"); 
                                return; 
                            } 
                            if (str2.Substring(0, 1) == "1") 
                            { 
                                str1 = string.Format("Success registered address [{0}]", str2.Substring(1)); 
                            } 
                            else 
                            { 
                                str1 = string.Format("Failed register address [{0}]", str2.Substring(1)); 
                            } 
                        } 
                        else if (mode == 10) 
                        { 
                            if (str2 == "ERR") 
                            { 
                                tbConnResult.AppendText("Failed\r\n"); 
                                return; 
                            } 
                            if (str2.Substring(0, 1) == "1") 
                            { 
                                str1 = string.Format("Success removed address [{0}]", str2.Substring(1)); 
                            } 
                            else 
                            { 
                                str1 = string.Format("Failed remove address [{0}]", str2.Substring(1)); 
                            } 
                        } 
                        tbConnResult.AppendText(string.Format("{0}\r\n", str1)); 
                    }
                    // Reached only after all items are handled, so any early return leaves the
                    // trace tab in front.
                    tabControl2.SelectedIndex = 0; 
                } 
            } 
            //============================================================================================== 
            public void UpdateConnStat(string Buf) 
            { 
                // The stamp uses local time from DateTime.Now.
                DateTime x; 
                x = DateTime.Now; 
                string buf1; 
                // "T" with invariant info gives a 24-hour HH:mm:ss stamp. For a null or empty Buf,
                // only the stamp is appended with no line break, so the next entry continues on
                // the same line.
                buf1 = x.ToString("T", System.Globalization.DateTimeFormatInfo.InvariantInfo); 
                string buf2 = buf1; 
                // The stamp is appended even for null or empty Buf, so a call with no text still
                // leaves a trace entry.
                if (Buf != null) 
                { 
                    if (Buf.Length > 0) 
                    { 
                        buf2 += " - " + Buf + "\r\n"; 
                    } 
                } 
                // AppendText adds to the end and scrolls there, so the latest trace line stays in
                // view.
                tbConnStatus.AppendText(buf2); 
                // Forces a repaint, since this is called from loops that block the message pump
                // between reads.
                tbConnStatus.Update(); 
            } 
            //========================================================================= 
            private void btnListAllAddr_Click(object sender, System.EventArgs e) 
            { 
                // Offline mode takes precedence: a queued system message is created instead of
                // contacting a server. Online, WorkMode 0 uses a direct session and WorkMode 2 the
                // command channel. Any other WorkMode does nothing.
                if (chkbAccessOffLine.Checked) 
                { 
                    // Listing maps to offline mode 1, session code 11 and command mode 0. It is
                    // the only action that needs no address.
                    CreatSysMsg(1); 
                    return; 
                } 
                if (WorkMode == 0) 
                { 
                    DoAccessOnLine(11); 
                } 
                else if (WorkMode == 2) 
                { 
                    DoAcceesOnLineUseSrvLight(0); 
                } 
            } 
            //========================================================================= 
            private void btnCheckAddr_Click(object sender, System.EventArgs e) 
            { 
                // An empty address returns silently. A malformed one is reported. Listing all
                // addresses needs neither check.
                if (tbEmail.Text.Length < 1) 
                { 
                    return; 
                } 
                // Registration actions check the address with CheckEmailAddrFmt, not with the
                // IsValidEmail check that OK uses.
                if (!DataString.CheckEmailAddrFmt(tbEmail.Text)) 
                { 
                    Mbox("Please enter correct email address"); 
                    return; 
                } 
                if (chkbAccessOffLine.Checked) 
                { 
                    // Check maps to offline mode 0, session code 8 and command mode 1.
                    CreatSysMsg(0); 
                    return; 
                } 
                if (WorkMode == 0) 
                { 
                    DoAccessOnLine(8); 
                } 
                else if (WorkMode == 2) 
                { 
                    DoAcceesOnLineUseSrvLight(1); 
                } 
            } 
            //========================================================================= 
    
            private void btnRegAddr_Click(object sender, System.EventArgs e) 
            { 
                if (tbEmail.Text.Length < 1) 
                { 
                    return; 
                } 
                if (!DataString.CheckEmailAddrFmt(tbEmail.Text)) 
                { 
                    Mbox("Please enter correct email address"); 
                    return; 
                } 
                if (chkbAccessOffLine.Checked) 
                { 
                    // Register maps to offline mode 2, session code 9 and command mode 2.
                    CreatSysMsg(2); 
                    return; 
                } 
                if (WorkMode == 0) 
                { 
                    DoAccessOnLine(9); 
                } 
                else if (WorkMode == 2) 
                { 
                    DoAcceesOnLineUseSrvLight(2); 
                } 
            } 
            //========================================================================= 
            private void btnRemAddr_Click(object sender, System.EventArgs e) 
            { 
                // An empty address returns silently, the same as for check and register.
                if (tbEmail.Text.Length < 1) 
                { 
                    return; 
                } 
                if (!DataString.CheckEmailAddrFmt(tbEmail.Text)) 
                { 
                    Mbox("Please enter correct email address"); 
                    return; 
                } 
                if (chkbAccessOffLine.Checked) 
                { 
                    // Remove maps to offline mode 3, session code 10 and command mode 3.
                    CreatSysMsg(3); 
                    return; 
                } 
                if (WorkMode == 0) 
                { 
                    DoAccessOnLine(10); 
                } 
                else if (WorkMode == 2) 
                { 
                    DoAcceesOnLineUseSrvLight(3); 
                } 
            } 
            //============================================================================================== 
            public void CreatSysMsg(int mode) 
            { 
                MsgInfo msgInf = new MsgInfo(null); 
                // The sender address and name come from msgWork.iniSet, not from this form's
                // fields.
                msgInf.fromEmail = msgWork.iniSet.SenderMail; 
                msgInf.fromName = msgWork.iniSet.SenderName; 
                // The message has exactly one recipient, a fixed system address with a fixed
                // display name.
                RcpInf ri = new RcpInf(); 
                ri.Email = "system@server.com"; 
                ri.Name = "SYSTEM-MAILER"; 
                msgInf.rcpArr.Add(ri); 
                string errstr; 
    
                // Mode 0 check, 1 list, 2 register, 3 remove, with header types 9, 12, 13, 14. Any
                // other mode leaves Subject and MsgHdrType at their defaults.
                if (mode == 0) 
                { 
                    msgInf.Subject = "Check address registration"; 
                    msgInf.MsgHdrType = 9; 
                } 
                else if (mode == 1) 
                { 
                    msgInf.Subject = "List registered email addresses"; 
                    msgInf.MsgHdrType = 12; 
                } 
                else if (mode == 2) 
                { 
                    msgInf.Subject = "register assigned address"; 
                    msgInf.MsgHdrType = 13; 
                } 
                else if (mode == 3) 
                { 
                    msgInf.Subject = "remove assigned address"; 
                    msgInf.MsgHdrType = 14; 
                } 
    
                // One generated ID is both stored on the message and passed to the delegate as
                // UID, so both refer to the same message.
                string sUID = scutil.UID.GetID(8); 
                msgInf.ID = sUID; 
                // The address travels in the body, including for listing, where the server may not
                // use it.
                msgInf.BodyText += string.Format("{0}", tbEmail.Text); 
                msgWork.ULog.PutLog(string.Format("Creating system message [{0}]", msgInf.Subject), 1, 1); 
                errstr = ""; 
                // Both delegates must be assigned by the owner before any offline action, or the
                // call throws. The window is shown with 5 before sending and reset with 0
                // afterwards, whether or not the send succeeded.
                delegshowComprWnd1(5); 
                int reltx; 
                // Only a return of 1 counts as queued. On failure, errstr is written to the log
                // and no message box is shown.
                reltx = delegSendAftMsg1(msgInf, sUID, ref errstr); 
                if (reltx != 1) 
                { 
                    msgWork.ULog.PutLog(string.Format("Failed create system message, err: {0}", errstr), 1, 0); 
                } 
                delegshowComprWnd1(0); 
                // The dialog closes only when the message was queued. On failure it stays open and
                // the error goes only to the log.
                if (reltx == 1) 
                { 
                    // Closing here skips the OK path, so queuing a system message never writes the
                    // user's registry entry.
                    Close(); 
                } 
            } 
    
    
        } 
    } 
