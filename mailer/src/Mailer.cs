/*
 * Builds the mail window and sets up its helpers at start. The constructor reads dialog captions
 * from application settings and start-up values from a registry key under HKEY_LOCAL_MACHINE. It
 * hands the folder tree and message list to fldWork, loads folders, filters, profiles and users
 * through msgWork, and wires delegates so msgWork and srvRadm can call back into the form. It
 * starts one thread per enabled DoAftTask and, when configured, a listening thread and a polling
 * timer. If the registry key cannot be opened, the rest of setup is skipped; a later failed read
 * falls back to a default. Dispose writes closing log lines before releasing components.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Threading;
using Zaldebex;
using scutil;
using RichTextExLib;
using TrSess;
using AddressBookDll;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


namespace mailer {
	public partial class Mailer : System.Windows.Forms.Form
	{
		/// <summary>
		/// Standard Win32 message identifiers, kept under their API names.
		/// </summary>
		private const int WM_ACTIVATEAPP = 0x001C;
		private const int WM_MOUSEMOVE = 0x0200;
		private const int WM_NCMOUSEMOVE = 0x00A0;
		private const int WM_NOTIFY = 0x004E;

		/// <summary>
		/// Working directory read from the WorkDir registry value in the constructor; it stays
		/// empty if the key cannot be opened, since the constructor returns before that read.
		/// </summary>
		public string WorkDir = ""; 

		/// <summary>
		/// Captions and labels loaded from application settings in the constructor and then copied
		/// into fldWork. Assigning new strings to these fields later does not change the copies
		/// fldWork holds.
		/// </summary>
		public string CreateFldrsDlgTxt = "";
		public string CopyFldrsDlgTxt   = "";
		public string RenameFldrsDlgTxt = "";
		public string FldrsDlgLblCreate = "";

		[DllImport("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
		/// <summary>
		/// Used in the constructor to hide the compression progress bar through its native handle.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int ShowWindow(IntPtr hWnd, int Msg );
		[DllImport("Kernel32.dll")]
		public static extern IntPtr CreateMutex(IntPtr dwDesiredAccess, [MarshalAs(UnmanagedType.Bool)] bool bInheritHandle, string lpName);
		[DllImport("shell32.dll")]
		public static extern void ShellExecute(int a,string b,string c,string d, string e,int f);
		/// <summary>
		/// StdCall is stated explicitly; it must match how exutil.dll exports the function, or the
		/// stack is left unbalanced after each call.
		/// </summary>
		[DllImport("exutil.dll", CallingConvention=CallingConvention.StdCall)]
		public static extern int CompressFromDirPaq(string src_dir, string fname_templ, string dstfname, int level, int getProgress);

		/// <summary>
		/// One instance, given to msgWork in the constructor, so the form and the message helper
		/// refer to the same object.
		/// </summary>
		public RadmSockFn radmFn = new RadmSockFn();

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menItHelp;
		private System.Windows.Forms.TreeView FldTreeView;
		public  System.Windows.Forms.ListView MsgListView;
		private System.Windows.Forms.Panel panelMsgHeader;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imgListMain;
		private System.Windows.Forms.Button btnAttachList;
		private System.Windows.Forms.ContextMenu ctxBtnAttach;
		private System.Windows.Forms.Label lblFrom;
		private System.Windows.Forms.Label lblTo;
		private System.Windows.Forms.Label lblCC;
		private System.Windows.Forms.Label lblSubject;
		private System.Windows.Forms.RichTextBox tbFrom;
		private System.Windows.Forms.RichTextBox tbTo;
		private System.Windows.Forms.RichTextBox tbCC;
		private System.Windows.Forms.RichTextBox tbSubject;
		private System.Windows.Forms.ContextMenu ctxMsgList;
		private System.Windows.Forms.MenuItem ctxMenItSetMsgRead;
		private System.Windows.Forms.MenuItem ctxMenItSetMsgUnread;
		private System.Windows.Forms.MenuItem ctxMenItOpenMsg;
		private System.Windows.Forms.MenuItem ctxMenItPrintMsg;
		private System.Windows.Forms.MenuItem ctxMenItReplyMsg;
		private System.Windows.Forms.MenuItem ctxMenItReplyAllMsg;
		private System.Windows.Forms.MenuItem ctxMenItForwardMsg;
		private System.Windows.Forms.MenuItem ctxMenItCopyMsgToFolder;
		private System.Windows.Forms.MenuItem ctxMenItMoveMsgToFolder;
		private System.Windows.Forms.MenuItem ctxMenItDeleteMsg;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.ContextMenu ctxFldList;
		private System.Windows.Forms.MenuItem ctxFldMenuItNew;
		private System.Windows.Forms.MenuItem ctxFldMenuItRename;
		private System.Windows.Forms.MenuItem ctxFldMenuItDelete;
		private System.Windows.Forms.ContextMenu ctxMenDialProfiles;
		private System.Windows.Forms.ImageList imageList32;
		private System.Windows.Forms.PrintDialog printDialog;
		private System.Drawing.Printing.PrintDocument printDocument;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.Panel panelStatus;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panelFolderStat;
		private System.Windows.Forms.Splitter splitter3;
		private System.Windows.Forms.Label lblFldStat;
		private System.Windows.Forms.Label lblCompressing;
		public System.Windows.Forms.ProgressBar progrBarCompress;
		private System.Windows.Forms.ContextMenu ctxmenEdit;
		private System.Windows.Forms.MenuItem menItCopyEdit;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menItSelAllEdit;
		private System.Windows.Forms.MenuItem ctxMenItAddToAddrBook;
		private System.Windows.Forms.MenuItem ctxmenItAddAddrBookSender;
		private System.Windows.Forms.MenuItem ctxmenItAddAddrBookFromList;
		private System.Windows.Forms.Label lblCompressStat;
		private System.Windows.Forms.Panel panelFldTree;
		private System.Windows.Forms.Panel panelMsgList;
		private System.Windows.Forms.MenuItem menItLanguage;
		private System.Windows.Forms.MenuItem menItLangEng;
		private System.Windows.Forms.MenuItem menItLangRus;
		private System.Windows.Forms.MenuItem menItLangKor;
		private System.Windows.Forms.MenuItem ctxFldMenuItMove;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.Timer timerAferMainLoadDo;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.Panel panelTransfStat;
		private System.Windows.Forms.Splitter splitter4;
		private System.Windows.Forms.Panel panelTransfStat1;
		private System.Windows.Forms.RichTextBox rtextBoxStatus;
		private System.Windows.Forms.Button btnTransfStatClose;
		public  System.Windows.Forms.TextBox tbBytesToUncompr;
		public  System.Windows.Forms.TextBox tbBytesUncomprd;
		public System.Windows.Forms.ProgressBar progressBarUncompr;
		public System.Windows.Forms.TextBox tbMsgToUncompr;
		public System.Windows.Forms.TextBox tbMsgUncomprd;
		public System.Windows.Forms.TabControl tabCtrlTransfStat;
		public System.Windows.Forms.TabPage tabPageTransfStatTransfer;
		public System.Windows.Forms.TabPage tabPageTransfStatUncompr;
		private System.Windows.Forms.GroupBox grBoxTransfStatBytesUncompr;
		private System.Windows.Forms.GroupBox grTransfStatBoxMsgUncompr;
		private System.Windows.Forms.Label labelTransfStatToUncompr;
		private System.Windows.Forms.Panel panelTransfStatRecv;
		private System.Windows.Forms.Panel panelTransfStatSend;
		private System.Windows.Forms.Label labelTransfStatReceiving;
		public System.Windows.Forms.ProgressBar progressBarRcv;
		private System.Windows.Forms.GroupBox grBoxTransfStatMessages;
		private System.Windows.Forms.Label labelTransfStatRecvd;
		private System.Windows.Forms.Label labelTransfStatToRecv;
		public System.Windows.Forms.TextBox textBoxMsgsToRcv;
		public System.Windows.Forms.TextBox textBoxMsgsRecvd;
		private System.Windows.Forms.GroupBox grBoxTransfStatBytes;
		public System.Windows.Forms.TextBox tbBytesRecvd;
		public System.Windows.Forms.TextBox tbBytesToRcv;
		private System.Windows.Forms.Label labelTransfStatSending;
		public System.Windows.Forms.ProgressBar progressBarSnd;
		private System.Windows.Forms.GroupBox grBoxTransfStatMessages1;
		private System.Windows.Forms.Label labelTransfStatSentConfirmed;
		private System.Windows.Forms.Label labelTransfStatSent;
		private System.Windows.Forms.Label labelTransfStatToSend;
		public System.Windows.Forms.TextBox tbMsgToSend;
		public System.Windows.Forms.TextBox tbMsgSent;
		public System.Windows.Forms.TextBox tbMsgConfirmed;
		private System.Windows.Forms.GroupBox grBoxTransfStatBytes1;
		public System.Windows.Forms.TextBox tbBytesSent;
		public System.Windows.Forms.TextBox tbBytesToSend;
		private System.Windows.Forms.Label lblTransfStatBytesUncompressed;
		private System.Windows.Forms.Label lblTransfStatBytesToUncompr;
		private System.Windows.Forms.Label labelTransfStatUncompresed;
		private System.Windows.Forms.Button btnBreakConn;
		private System.Windows.Forms.Timer timerSessStartRemoteRequest;
		private System.Windows.Forms.Label lblTranfStatWnd;
		private System.Windows.Forms.Timer timerCheckForAutoConnect;
		private System.Windows.Forms.Button btnViewConnLog;
		private System.Windows.Forms.MenuItem menItUserGuide;
        private AxSHDocVw.AxWebBrowser axWebBrowser;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
        private TabControl tabControlMenu;
        private TabPage tabPageMenuMain;
        private TabPage tabPageMenuService;
        private TabPage tabPageFolders;
        private ToolStrip toolStripFoldersMenu;
        private ToolStripButton toolStripBtnFolderCreate;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton toolStripBtnFolderRename;
        private ToolStripButton toolStripBtnFolderMove;
        private ToolStripButton toolStripBtnFolderDelete;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStrip toolStripMenuService;
        private ToolStripButton toolStripBtnPreview;
        private ToolStripButton toolStripBtnAccess;
        private ToolStripButton toolStripBtnAccountEmails;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSplitButton toolStripSplitBtnConfig;
        private ToolStripMenuItem toolStripMenItConfig;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton toolStripBtnProperties;
        private ToolStripDropDownButton toolStripDropDownBtnLang;
        private ToolStripMenuItem toolStripMenItLangEng;
        private ToolStripMenuItem toolStripMenItLangRus;
        private ToolStripMenuItem toolStripMenItLangKor;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripSplitButton toolStripSplitBtnEvents;
        private ToolStripComboBox toolStripCmboxLogLevel;
        private ToolStripMenuItem toolStripMenItLatestLog;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripMenuItem toolStripMenItLatestConnections;
        private ToolStrip toolStripMenuMain;
        private ToolStripButton toolStripBtnNewMessage;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton toolStripBtnReply;
        private ToolStripButton toolStripBtnReplyAll;
        private ToolStripButton toolStripBtnForward;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripButton toolStripBtnPrint;
        private ToolStripButton toolStripBtnDelete;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripButton toolStripBtnAddrBook;
        private ToolStripSplitButton toolStripSplitBtnDeliverHUB;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Button btnHelp1;
		private System.Windows.Forms.Button btnHelp2;
		private System.Windows.Forms.ToolStripComboBox toolStripCmboxComperssLevel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitBtnFilter;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenItCreateNewFilter;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenItAddSenderFilter;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenItAddSubjectFilter;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitBtnFilter1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenItCreateNewFilter1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenItAddSenderFilter1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenItAddSubjectFilter1;
        private System.Windows.Forms.MenuItem menuItem7;
        private System.Windows.Forms.MenuItem ctxMenItFilter;
        private System.Windows.Forms.MenuItem ctxMenItCreateIncomingFilter;
        private System.Windows.Forms.MenuItem ctxMenItAddSenderFilter;
        private System.Windows.Forms.MenuItem ctxMenItAddSubjectFilter;
        private System.Windows.Forms.MenuItem ctxMenItFilterInFolder;
        private System.Windows.Forms.MenuItem menuItem10;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenItCancelFilter1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.MenuItem ctxMenItCancelFilter;
        private System.Windows.Forms.MenuItem menuItem9;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenItCnacelFilter1;
        private ToolStripSeparator toolStripSeparator14;
		private System.Windows.Forms.Button btnViewOrigMsgForReport;
		private System.Windows.Forms.Button btnViewReportText;
		private System.Windows.Forms.ToolTip toolTipReportText;
        private ToolTip toolTipRelatedMessage;
        private MenuItem menItFile;
        private RichTextBoxEx rtbPrint;

        public TreeNode seldNodeRightClick = null;

        public AddressBook AddrBook;
		/// <summary>
		/// Starts as an empty array rather than null, so code that walks it still works when no
		/// tasks are configured. The constructor replaces it with one entry per configured task,
		/// enabled or not.
		/// </summary>
		public DoAftTask[] doAft = new DoAftTask[0];
		/// <summary>
		/// Counts every configured task, including disabled ones that never get a thread.
		/// </summary>
		public int AftTasksCnt = 0;
		public bool AskPrintDlg = true;
		public bool FolderDrag = false;
		public TreeNode beforeDrag;

		private int m_nFirstChar = 0;
		public string FldrsDlgLblMoveFolder = "";
		public ArrayList LoadedMsgViewColumnWidth = new ArrayList();
		public bool IsRunSession = false;
		public TrSess.Session sess = new TrSess.Session();
		private mshtml.IHTMLDocument2 htmlMsgBody;
		private object empty;
		public bool firstFolderLoad = true;

		/// <summary>
		/// Static, so these folder sets are shared by every Mailer instance in the process.
		/// </summary>
		public static FldNodeSet gfldSetInbox;
		public static FldNodeSet gfldSetOutbox;
		public static FldNodeSet gfldSetSent;
		public static FldNodeSet gfldSetDrafts;
		public static FldNodeSet gfldSetDeleted;
		public static FldNodeSet gfldSetSrvInbox;
		public static FldNodeSet gfldSetSrvOutbox;
		public FldNodeSet gCurrentFldSet;

		private int Cnttest = 0;
		public string toolTipDeliver = "";
		public FilterMsgParam FltParam = new FilterMsgParam();
		private CaseInsensitiveComparer ObjectCompare;


		public Mailer()
		{

			// Must run first, because the rest of the constructor uses designer-created controls
			// such as MsgListView, progrBarCompress and the toolstrip combo boxes.
			InitializeComponent();
			
			// Each caption is read as a string from application settings; all of them are copied
			// into fldWork further down.
			CreateFldrsDlgTxt = (string)configurationAppSettings.GetValue("CreateFldrsDlg.Text",typeof(System.String));
			CopyFldrsDlgTxt = (string)configurationAppSettings.GetValue("CopyFldrsDlg.Text",typeof(System.String));
			RenameFldrsDlgTxt = (string)configurationAppSettings.GetValue("RenameFldrsDlg.Text",typeof(System.String));
			FldrsDlgLblCreate = (string)configurationAppSettings.GetValue("FldrsDlgLblCreate.Text",typeof(System.String));
			FldrsDlgLblCopy = (string)configurationAppSettings.GetValue("FldrsDlgLblCopy.Text",typeof(System.String));
			FldrsDlgLblMove = (string)configurationAppSettings.GetValue("FldrsDlgLblMove.Text",typeof(System.String));

			CopyMsgFldrsDlgTxt = (string)configurationAppSettings.GetValue("CopyMsgFldrsDlg.Text",typeof(System.String));
			MoveMsgFldrsDlgTxt = (string)configurationAppSettings.GetValue("MoveMsgFldrsDlg.Text",typeof(System.String));
                     
			FldrsDlgLblMoveFolder = (string)configurationAppSettings.GetValue("FldrsDlgLblMoveFolder.Text",typeof(System.String));

			RegistryKey appRegKey = null;
			string emsg = "";
            string appRootKey = Mailer.appRootKey;

			// OpenSubKey with only a name opens the key read-only. If it throws or returns null,
			// the constructor returns early: the form still exists, but folders, filters,
			// delegates, tasks and the listener are never set up.
			try {
				appRegKey = Registry.LocalMachine.OpenSubKey(appRootKey);
			} catch (Exception exc) {
				string s = "Error open registry, err: {0}";
				Mbox(s, exc.Message);
				return;
			}

			if (appRegKey == null) {
				Mbox("Failed open key <{0}>.", appRootKey);
				return;
			}

			string val_str =  "";
			// On success the value is split on '*' into UnreadFldMsgInit. On failure
			// UnreadFldMsgInit is left as it was and only a message box is shown.
			if (WorkRegistry.GetStringVal(ref appRegKey, "UnreadFldMsg", ref val_str, ref emsg) != true) 
			{ 
				Mbox("Failed read registry value, error: {0}", emsg); 
			}
			else
			UnreadFldMsgInit = new SplitArrayList(val_str, "*");


			// A failed read forces LogLevel to 1, which later selects the normal log-level item.
			if (WorkRegistry.GetDwordVal(ref appRegKey, "LogLevel", ref LogLevel, ref emsg) != true) 
			{ 
                Mbox("Failed read registry value, error: {0}", emsg); LogLevel = 1;
			}

			// No fallback is applied here; on failure WorkDir keeps whatever value the call leaves
			// in it.
			if (WorkRegistry.GetStringVal(ref appRegKey, "WorkDir", ref WorkDir, ref emsg) != true) 
			{ 
				Mbox("Failed read registry value, error: {0}", emsg); 
			}




			WorkMode = 0; 

			msgWork.radmWork = radmFn;

			// The views, the list-view settings copier and the dialog texts are handed to fldWork
			// before LoadMainFolders and LoadFoldersList run, so the folder helper already holds
			// them when loading starts.
			fldWork.FldTreeView = FldTreeView; 
			fldWork.MsgListView = MsgListView; 
			fldWork.cpyLVsettings = CopyLVFromMain;

			fldWork.CreateFldrsDlgTxt = CreateFldrsDlgTxt;
			fldWork.CopyFldrsDlgTxt   = CopyFldrsDlgTxt;
			fldWork.RenameFldrsDlgTxt = RenameFldrsDlgTxt;

			fldWork.FldrsDlgLblCreate = FldrsDlgLblCreate;
			fldWork.FldrsDlgLblCopy   = FldrsDlgLblCopy;
			fldWork.FldrsDlgLblMove   = FldrsDlgLblMove;
			fldWork.FldrsDlgLblMoveFolder   = FldrsDlgLblMoveFolder;
	

			fldWork.LoadMainFolders();
			fldWork.LoadFoldersList("", null, null);


			// Writes an empty line at level 1 and then the start marker. Dispose writes the same
			// pair in reverse order, so each run is bracketed in the log.
			msgWork.ULog.PutLog("", 1, 0);
			msgWork.ULog.PutLog("Mailer started", 1, 0);

			msgWork.LoadFilters();

			// LoadAft must come before the task setup below, which reads msgWork.AftTasksArr.
			msgWork.LoadAft();

			msgWork.LoadProfiles();
			msgWork.LoadUsers();				


			// These delegates let msgWork call back into this form to report compression progress,
			// set up uncompression, add a new message to a folder and fetch a folder set.
			msgWork.delegComprProgressWnd = new MsgWork.ComprProgressWnd(this.UpdateComprProgress);
			msgWork.delegSetUnComprWnd = new MsgWork.SetUnComprWnd(this.SetUnComprProgressInit);
			msgWork.delegAddNewMsgToFolder= new MsgWork.AddNewMsgToFolder(this.CallBackAddNewMsgToFold);
			msgWork.delegGetFolderSet= new MsgWork.GetFolderSet(this.CallBackGetFolderSet);

			// Joins the two setting strings with a newline, so the tooltip text for the deliver
			// button has two lines.
			toolTipDeliver = String.Format("{0}\n{1}",(string) configurationAppSettings.GetValue("tbBtnDeliver.ToolTipText", typeof(string)), (string)configurationAppSettings.GetValue("tbBtnDeliver.ToolTipText2", typeof(string)));
			ReloadConnectProfiles();

			CheckOutboxTranspOutMsgs();
			// Reading MsgListView.Handle creates the native list-view window if it does not exist
			// yet, so the extended sub-item setting can be applied during construction.
			LVColumnSubItemSet.SetExtendedPropSubItemMsg(MsgListView.Handle);

			int i;

			// Each configured task gets a DoAftTask holding the compression progress bar handle,
			// the SendAftMsg callback and an AftInf built from the stored item. Only enabled tasks
			// are started, each on its own new thread.
			AftTasksCnt = msgWork.AftTasksArr.GetCount();
			if (AftTasksCnt > 0)
			{
				doAft = new DoAftTask[AftTasksCnt];
				for(i=0;i<AftTasksCnt;i++)
				{
					doAft[i] = new DoAftTask();
					doAft[i].hCtrl = progrBarCompress.Handle; 
					doAft[i].delegSendAftMsg = new DoAftTask.SendAftMsg(this.SendAftMsg);
					doAft[i].aftInf = new AftInf(msgWork.AftTasksArr.GetItem(i));
					if (doAft[i].aftInf.Enable == true) 
					{
						// Threads created this way are foreground threads by default, so an
						// enabled task that keeps running holds the process open after the form
						// closes.
						ThreadStart th_start = new ThreadStart(doAft[i].RunTask);
						Thread th = new Thread(th_start);
						th.Start();
					}
				}
			}


			// This read happens after the task threads have already started; on failure ComprLevel
			// falls back to 4.
			if (WorkRegistry.GetDwordVal(ref appRegKey, "CompressLevel", ref ComprLevel, ref emsg) != true) 
			{ 
				Mbox("Failed read registry value, error: {0}", emsg); ComprLevel = 4;
			}


			// Items are added in Max, Med, Min order, so their indexes 0, 1 and 2 line up with the
			// mapping below.
			toolStripCmboxComperssLevel.Items.Add((string) configurationAppSettings.GetValue("toolStripCmboxComperssLevel.MaxItemText", typeof(string)));
			toolStripCmboxComperssLevel.Items.Add((string) configurationAppSettings.GetValue("toolStripCmboxComperssLevel.MedItemText", typeof(string)));
			toolStripCmboxComperssLevel.Items.Add((string) configurationAppSettings.GetValue("toolStripCmboxComperssLevel.MinItemText", typeof(string)));
			// Above 4 selects index 0, 2 to 4 selects index 1, and 1 or less selects index 2. For
			// example, the fallback value 4 selects index 1.
			if (ComprLevel>4) toolStripCmboxComperssLevel.SelectedIndex = 0; 
			else if (ComprLevel>1) toolStripCmboxComperssLevel.SelectedIndex = 1; 
			else
			toolStripCmboxComperssLevel.SelectedIndex = 2; 


			// Two items, normal then verbose. A LogLevel above 1 selects verbose and anything else
			// selects normal, so the fallback value 1 selects index 0.
			toolStripCmboxLogLevel.Items.Add((string) configurationAppSettings.GetValue("toolStripCmboxLogLevel.NormItemText", typeof(string)));
			toolStripCmboxLogLevel.Items.Add((string) configurationAppSettings.GetValue("toolStripCmboxLogLevel.VerbItemText", typeof(string)));
			msgWork.ULog.InitLevel = LogLevel;
			if (LogLevel>1) toolStripCmboxLogLevel.SelectedIndex = 1; else toolStripCmboxLogLevel.SelectedIndex = 0;

			


			// i still holds the last loop index, so it is reset to 0 before the read. That way a
			// failed read falls through to the last image.
			i = 0;
			if (WorkRegistry.GetDwordVal(ref appRegKey, "Lang", ref i, ref emsg) != true) 
			{ 
				Mbox("Failed read registry value, error: {0}", emsg); 
			}

			// Picks one of three images from imageList32 by the stored value: 1 gives image 16, 2
			// gives image 17, and anything else gives image 18.
			if (i == 1) 
			{
				toolStripDropDownBtnLang.Image = imageList32.Images[16];
			} else if (i == 2) {
				toolStripDropDownBtnLang.Image = imageList32.Images[17];
			} else {                                           
				toolStripDropDownBtnLang.Image = imageList32.Images[18];
			}

			// Closed after the last registry read. Both early returns above happen while appRegKey
			// is still null, so no open key is left behind there.
			appRegKey.Close();

			ShowWindow(progrBarCompress.Handle, 0); //HIDE
            
			// A Windows Forms timer ticks through the message loop, so its handler cannot run
			// until construction has finished and the form is processing messages.
			timerAferMainLoadDo.Enabled = true;


			// msgWork and srvRadm both get a delegate to the same InitTransfSessFromSrv method,
			// and srvRadm also gets the shared msgWork instance.
			msgWork.delegDoTransferSession = new MsgWork.DoTransferSession(this.InitTransfSessFromSrv);
			srvRadm.msgWork = msgWork;
			srvRadm.delegDoTransferSession = new RadmSrv.DoTransferSession(this.InitTransfSessFromSrv);

			// The listener starts only when ListenRadm is positive and BindSocket returns 1. In
			// that case DoListen runs on a new foreground thread and timerSessStartRemoteRequest
			// is enabled. Any other result leaves both untouched and shows no message.
			if (msgWork.iniSet.ListenRadm > 0) 
				if (srvRadm.BindSocket() == 1) 
				{
					ThreadStart th_start = new ThreadStart(srvRadm.DoListen);
					Thread th = new Thread(th_start);
					th.Start();
					timerSessStartRemoteRequest.Enabled = true;
				}
		}


		/// <summary>
		/// Writes the stop line and an empty line on every call, including calls where disposing is
		/// false. Components are released only when disposing is true, and then the base form is
		/// disposed.
		/// </summary>
		protected override void Dispose( bool disposing ) {
            msgWork.ULog.PutLog("Mailer stopped", 1, 0);
            msgWork.ULog.PutLog("", 1, 0);
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}
