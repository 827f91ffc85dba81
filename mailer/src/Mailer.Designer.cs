using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using RichTextExLib;
using System.Security.Principal;


namespace mailer
{
	public partial class Mailer : System.Windows.Forms.Form
	{

		/// <summary>
		/// Designer-generated layout; menu and label texts come from app settings keys, so missing
		/// keys yield null text.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Mailer));
			System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Folders");
			System.Configuration.AppSettingsReader configurationAppSettings = new System.Configuration.AppSettingsReader();
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.menItFile = new System.Windows.Forms.MenuItem();
			this.menItLanguage = new System.Windows.Forms.MenuItem();
			this.menItLangEng = new System.Windows.Forms.MenuItem();
			this.menItLangRus = new System.Windows.Forms.MenuItem();
			this.menItLangKor = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menItHelp = new System.Windows.Forms.MenuItem();
			this.menItUserGuide = new System.Windows.Forms.MenuItem();
			this.ctxMenDialProfiles = new System.Windows.Forms.ContextMenu();
			this.imageList32 = new System.Windows.Forms.ImageList(this.components);
			this.FldTreeView = new System.Windows.Forms.TreeView();
			this.imgListMain = new System.Windows.Forms.ImageList(this.components);
			this.MsgListView = new System.Windows.Forms.ListView();
			this.ctxMsgList = new System.Windows.Forms.ContextMenu();
			this.ctxMenItOpenMsg = new System.Windows.Forms.MenuItem();
			this.ctxMenItPrintMsg = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.ctxMenItReplyMsg = new System.Windows.Forms.MenuItem();
			this.ctxMenItReplyAllMsg = new System.Windows.Forms.MenuItem();
			this.ctxMenItForwardMsg = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.ctxMenItCopyMsgToFolder = new System.Windows.Forms.MenuItem();
			this.ctxMenItMoveMsgToFolder = new System.Windows.Forms.MenuItem();
			this.ctxMenItDeleteMsg = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.ctxMenItSetMsgRead = new System.Windows.Forms.MenuItem();
			this.ctxMenItSetMsgUnread = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.ctxMenItAddToAddrBook = new System.Windows.Forms.MenuItem();
			this.ctxmenItAddAddrBookSender = new System.Windows.Forms.MenuItem();
			this.ctxmenItAddAddrBookFromList = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.ctxMenItFilter = new System.Windows.Forms.MenuItem();
			this.ctxMenItFilterInFolder = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.ctxMenItCancelFilter = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.ctxMenItCreateIncomingFilter = new System.Windows.Forms.MenuItem();
			this.ctxMenItAddSenderFilter = new System.Windows.Forms.MenuItem();
			this.ctxMenItAddSubjectFilter = new System.Windows.Forms.MenuItem();
			this.panelMsgHeader = new System.Windows.Forms.Panel();
			this.btnViewReportText = new System.Windows.Forms.Button();
			this.btnViewOrigMsgForReport = new System.Windows.Forms.Button();
			this.btnAttachList = new System.Windows.Forms.Button();
			this.ctxBtnAttach = new System.Windows.Forms.ContextMenu();
			this.tbSubject = new System.Windows.Forms.RichTextBox();
			this.tbCC = new System.Windows.Forms.RichTextBox();
			this.tbTo = new System.Windows.Forms.RichTextBox();
			this.tbFrom = new System.Windows.Forms.RichTextBox();
			this.lblSubject = new System.Windows.Forms.Label();
			this.lblCC = new System.Windows.Forms.Label();
			this.lblTo = new System.Windows.Forms.Label();
			this.lblFrom = new System.Windows.Forms.Label();
			this.ctxFldList = new System.Windows.Forms.ContextMenu();
			this.ctxFldMenuItNew = new System.Windows.Forms.MenuItem();
			this.ctxFldMenuItRename = new System.Windows.Forms.MenuItem();
			this.ctxFldMenuItMove = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.ctxFldMenuItDelete = new System.Windows.Forms.MenuItem();
			this.printDialog = new System.Windows.Forms.PrintDialog();
			this.printDocument = new System.Drawing.Printing.PrintDocument();
			this.rtbPrint = new RichTextExLib.RichTextBoxEx();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.panelStatus = new System.Windows.Forms.Panel();
			this.lblCompressStat = new System.Windows.Forms.Label();
			this.splitter3 = new System.Windows.Forms.Splitter();
			this.panelFolderStat = new System.Windows.Forms.Panel();
			this.lblFldStat = new System.Windows.Forms.Label();
			this.lblCompressing = new System.Windows.Forms.Label();
			this.progrBarCompress = new System.Windows.Forms.ProgressBar();
			this.panelFldTree = new System.Windows.Forms.Panel();
			this.splitter4 = new System.Windows.Forms.Splitter();
			this.panelTransfStat = new System.Windows.Forms.Panel();
			this.tabCtrlTransfStat = new System.Windows.Forms.TabControl();
			this.tabPageTransfStatTransfer = new System.Windows.Forms.TabPage();
			this.panelTransfStatSend = new System.Windows.Forms.Panel();
			this.grBoxTransfStatBytes1 = new System.Windows.Forms.GroupBox();
			this.tbBytesSent = new System.Windows.Forms.TextBox();
			this.tbBytesToSend = new System.Windows.Forms.TextBox();
			this.grBoxTransfStatMessages1 = new System.Windows.Forms.GroupBox();
			this.labelTransfStatSentConfirmed = new System.Windows.Forms.Label();
			this.labelTransfStatSent = new System.Windows.Forms.Label();
			this.labelTransfStatToSend = new System.Windows.Forms.Label();
			this.tbMsgToSend = new System.Windows.Forms.TextBox();
			this.tbMsgSent = new System.Windows.Forms.TextBox();
			this.tbMsgConfirmed = new System.Windows.Forms.TextBox();
			this.progressBarSnd = new System.Windows.Forms.ProgressBar();
			this.labelTransfStatSending = new System.Windows.Forms.Label();
			this.panelTransfStatRecv = new System.Windows.Forms.Panel();
			this.grBoxTransfStatBytes = new System.Windows.Forms.GroupBox();
			this.tbBytesRecvd = new System.Windows.Forms.TextBox();
			this.tbBytesToRcv = new System.Windows.Forms.TextBox();
			this.grBoxTransfStatMessages = new System.Windows.Forms.GroupBox();
			this.labelTransfStatRecvd = new System.Windows.Forms.Label();
			this.labelTransfStatToRecv = new System.Windows.Forms.Label();
			this.textBoxMsgsToRcv = new System.Windows.Forms.TextBox();
			this.textBoxMsgsRecvd = new System.Windows.Forms.TextBox();
			this.progressBarRcv = new System.Windows.Forms.ProgressBar();
			this.labelTransfStatReceiving = new System.Windows.Forms.Label();
			this.tabPageTransfStatUncompr = new System.Windows.Forms.TabPage();
			this.grBoxTransfStatBytesUncompr = new System.Windows.Forms.GroupBox();
			this.lblTransfStatBytesUncompressed = new System.Windows.Forms.Label();
			this.lblTransfStatBytesToUncompr = new System.Windows.Forms.Label();
			this.tbBytesToUncompr = new System.Windows.Forms.TextBox();
			this.tbBytesUncomprd = new System.Windows.Forms.TextBox();
			this.progressBarUncompr = new System.Windows.Forms.ProgressBar();
			this.grTransfStatBoxMsgUncompr = new System.Windows.Forms.GroupBox();
			this.labelTransfStatUncompresed = new System.Windows.Forms.Label();
			this.labelTransfStatToUncompr = new System.Windows.Forms.Label();
			this.tbMsgToUncompr = new System.Windows.Forms.TextBox();
			this.tbMsgUncomprd = new System.Windows.Forms.TextBox();
			this.rtextBoxStatus = new System.Windows.Forms.RichTextBox();
			this.panelTransfStat1 = new System.Windows.Forms.Panel();
			this.btnViewConnLog = new System.Windows.Forms.Button();
			this.lblTranfStatWnd = new System.Windows.Forms.Label();
			this.btnTransfStatClose = new System.Windows.Forms.Button();
			this.btnBreakConn = new System.Windows.Forms.Button();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panelMsgList = new System.Windows.Forms.Panel();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.panel3 = new System.Windows.Forms.Panel();
			this.axWebBrowser = new AxSHDocVw.AxWebBrowser();
			this.ctxmenEdit = new System.Windows.Forms.ContextMenu();
			this.menItCopyEdit = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menItSelAllEdit = new System.Windows.Forms.MenuItem();
			this.timerAferMainLoadDo = new System.Windows.Forms.Timer(this.components);
			this.timerSessStartRemoteRequest = new System.Windows.Forms.Timer(this.components);
			this.timerCheckForAutoConnect = new System.Windows.Forms.Timer(this.components);
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.tabControlMenu = new System.Windows.Forms.TabControl();
			this.tabPageMenuMain = new System.Windows.Forms.TabPage();
			this.btnHelp = new System.Windows.Forms.Button();
			this.toolStripMenuMain = new System.Windows.Forms.ToolStrip();
			this.toolStripBtnNewMessage = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripBtnReply = new System.Windows.Forms.ToolStripButton();
			this.toolStripBtnReplyAll = new System.Windows.Forms.ToolStripButton();
			this.toolStripBtnForward = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripBtnPrint = new System.Windows.Forms.ToolStripButton();
			this.toolStripBtnDelete = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripSplitBtnDeliverHUB = new System.Windows.Forms.ToolStripSplitButton();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripBtnAddrBook = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripSplitBtnFilter = new System.Windows.Forms.ToolStripSplitButton();
			this.toolStripMenItCancelFilter1 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenItCreateNewFilter = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenItAddSenderFilter = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenItAddSubjectFilter = new System.Windows.Forms.ToolStripMenuItem();
			this.tabPageMenuService = new System.Windows.Forms.TabPage();
			this.btnHelp1 = new System.Windows.Forms.Button();
			this.toolStripMenuService = new System.Windows.Forms.ToolStrip();
			this.toolStripBtnPreview = new System.Windows.Forms.ToolStripButton();
			this.toolStripBtnAccess = new System.Windows.Forms.ToolStripButton();
			this.toolStripBtnAccountEmails = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripSplitBtnConfig = new System.Windows.Forms.ToolStripSplitButton();
			this.toolStripMenItConfig = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripCmboxComperssLevel = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripBtnProperties = new System.Windows.Forms.ToolStripButton();
			this.toolStripDropDownBtnLang = new System.Windows.Forms.ToolStripDropDownButton();
			this.toolStripMenItLangEng = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenItLangRus = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenItLangKor = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripSplitBtnEvents = new System.Windows.Forms.ToolStripSplitButton();
			this.toolStripCmboxLogLevel = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripMenItLatestLog = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenItLatestConnections = new System.Windows.Forms.ToolStripMenuItem();
			this.tabPageFolders = new System.Windows.Forms.TabPage();
			this.btnHelp2 = new System.Windows.Forms.Button();
			this.toolStripFoldersMenu = new System.Windows.Forms.ToolStrip();
			this.toolStripBtnFolderCreate = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripBtnFolderRename = new System.Windows.Forms.ToolStripButton();
			this.toolStripBtnFolderMove = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripBtnFolderDelete = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripSplitBtnFilter1 = new System.Windows.Forms.ToolStripSplitButton();
			this.toolStripMenItCnacelFilter1 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenItCreateNewFilter1 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenItAddSenderFilter1 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenItAddSubjectFilter1 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolTipReportText = new System.Windows.Forms.ToolTip(this.components);
			this.toolTipRelatedMessage = new System.Windows.Forms.ToolTip(this.components);
			this.panelMsgHeader.SuspendLayout();
			this.panelStatus.SuspendLayout();
			this.panelFolderStat.SuspendLayout();
			this.panelFldTree.SuspendLayout();
			this.panelTransfStat.SuspendLayout();
			this.tabCtrlTransfStat.SuspendLayout();
			this.tabPageTransfStatTransfer.SuspendLayout();
			this.panelTransfStatSend.SuspendLayout();
			this.grBoxTransfStatBytes1.SuspendLayout();
			this.grBoxTransfStatMessages1.SuspendLayout();
			this.panelTransfStatRecv.SuspendLayout();
			this.grBoxTransfStatBytes.SuspendLayout();
			this.grBoxTransfStatMessages.SuspendLayout();
			this.tabPageTransfStatUncompr.SuspendLayout();
			this.grBoxTransfStatBytesUncompr.SuspendLayout();
			this.grTransfStatBoxMsgUncompr.SuspendLayout();
			this.panelTransfStat1.SuspendLayout();
			this.panelMsgList.SuspendLayout();
			this.panel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.axWebBrowser)).BeginInit();
			this.tabControlMenu.SuspendLayout();
			this.tabPageMenuMain.SuspendLayout();
			this.toolStripMenuMain.SuspendLayout();
			this.tabPageMenuService.SuspendLayout();
			this.toolStripMenuService.SuspendLayout();
			this.tabPageFolders.SuspendLayout();
			this.toolStripFoldersMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// menItFile
			// 
			this.menItFile.Index = -1;
			this.menItFile.Text = "";
			// 
			// menItLanguage
			// 
			this.menItLanguage.Index = -1;
			this.menItLanguage.Text = "";
			// 
			// menItLangEng
			// 
			this.menItLangEng.Index = -1;
			this.menItLangEng.Text = "";
			// 
			// menItLangRus
			// 
			this.menItLangRus.Index = -1;
			this.menItLangRus.Text = "";
			// 
			// menItLangKor
			// 
			this.menItLangKor.Index = -1;
			this.menItLangKor.Text = "";
			// 
			// menuItem6
			// 
			this.menuItem6.Index = -1;
			this.menuItem6.Text = "";
			// 
			// menItHelp
			// 
			this.menItHelp.Index = -1;
			this.menItHelp.Text = "";
			// 
			// menItUserGuide
			// 
			this.menItUserGuide.Index = -1;
			this.menItUserGuide.Text = "";
			// 
			// imageList32
			// 
			this.imageList32.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList32.ImageStream")));
			this.imageList32.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList32.Images.SetKeyName(0, "");
			this.imageList32.Images.SetKeyName(1, "");
			this.imageList32.Images.SetKeyName(2, "");
			this.imageList32.Images.SetKeyName(3, "");
			this.imageList32.Images.SetKeyName(4, "");
			this.imageList32.Images.SetKeyName(5, "");
			this.imageList32.Images.SetKeyName(6, "");
			this.imageList32.Images.SetKeyName(7, "");
			this.imageList32.Images.SetKeyName(8, "");
			this.imageList32.Images.SetKeyName(9, "");
			this.imageList32.Images.SetKeyName(10, "");
			this.imageList32.Images.SetKeyName(11, "");
			this.imageList32.Images.SetKeyName(12, "");
			this.imageList32.Images.SetKeyName(13, "");
			this.imageList32.Images.SetKeyName(14, "");
			this.imageList32.Images.SetKeyName(15, "");
			this.imageList32.Images.SetKeyName(16, "1347610581_Russian Federation.png");
			this.imageList32.Images.SetKeyName(17, "1347610636_South Korea.png");
			this.imageList32.Images.SetKeyName(18, "1347610659_United Kingdom(Great Britain).png");
			// 
			// FldTreeView
			// 
			this.FldTreeView.AllowDrop = true;
			this.FldTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.FldTreeView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.FldTreeView.FullRowSelect = true;
			this.FldTreeView.HideSelection = false;
			this.FldTreeView.ImageIndex = 0;
			this.FldTreeView.ImageList = this.imgListMain;
			this.FldTreeView.Location = new System.Drawing.Point(0, 0);
			this.FldTreeView.Name = "FldTreeView";
			treeNode1.Name = "";
			treeNode1.Text = "Folders";
			this.FldTreeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
			treeNode1});
			this.FldTreeView.SelectedImageIndex = 0;
			this.FldTreeView.Size = new System.Drawing.Size(256, 417);
			this.FldTreeView.TabIndex = 2;
			this.FldTreeView.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.FldTreeView_AfterCollapse);
			this.FldTreeView.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.FldTreeView_AfterExpand);
			this.FldTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.FldTreeView_AfterSelect);
			this.FldTreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.FldTreeView_DragDrop);
			this.FldTreeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.FldTreeView_DragEnter);
			this.FldTreeView.DragOver += new System.Windows.Forms.DragEventHandler(this.FldTreeView_DragOver);
			this.FldTreeView.DragLeave += new System.EventHandler(this.FldTreeView_DragLeave);
			this.FldTreeView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FldTreeView_MouseUp);
			// 
			// imgListMain
			// 
			this.imgListMain.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListMain.ImageStream")));
			this.imgListMain.TransparentColor = System.Drawing.Color.Transparent;
			this.imgListMain.Images.SetKeyName(0, "");
			this.imgListMain.Images.SetKeyName(1, "");
			this.imgListMain.Images.SetKeyName(2, "");
			this.imgListMain.Images.SetKeyName(3, "");
			this.imgListMain.Images.SetKeyName(4, "");
			this.imgListMain.Images.SetKeyName(5, "");
			this.imgListMain.Images.SetKeyName(6, "");
			this.imgListMain.Images.SetKeyName(7, "");
			this.imgListMain.Images.SetKeyName(8, "");
			this.imgListMain.Images.SetKeyName(9, "");
			this.imgListMain.Images.SetKeyName(10, "");
			this.imgListMain.Images.SetKeyName(11, "");
			this.imgListMain.Images.SetKeyName(12, "");
			this.imgListMain.Images.SetKeyName(13, "");
			this.imgListMain.Images.SetKeyName(14, "");
			this.imgListMain.Images.SetKeyName(15, "");
			this.imgListMain.Images.SetKeyName(16, "");
			this.imgListMain.Images.SetKeyName(17, "");
			this.imgListMain.Images.SetKeyName(18, "");
			this.imgListMain.Images.SetKeyName(19, "");
			this.imgListMain.Images.SetKeyName(20, "");
			this.imgListMain.Images.SetKeyName(21, "");
			this.imgListMain.Images.SetKeyName(22, "");
			this.imgListMain.Images.SetKeyName(23, "");
			this.imgListMain.Images.SetKeyName(24, "");
			this.imgListMain.Images.SetKeyName(25, "");
			this.imgListMain.Images.SetKeyName(26, "");
			this.imgListMain.Images.SetKeyName(27, "");
			this.imgListMain.Images.SetKeyName(28, "");
			this.imgListMain.Images.SetKeyName(29, "");
			this.imgListMain.Images.SetKeyName(30, "");
			this.imgListMain.Images.SetKeyName(31, "");
			this.imgListMain.Images.SetKeyName(32, "");
			this.imgListMain.Images.SetKeyName(33, "");
			this.imgListMain.Images.SetKeyName(34, "");
			this.imgListMain.Images.SetKeyName(35, "msg_outgoing_notread.bmp");
			this.imgListMain.Images.SetKeyName(36, "disable_msgfilter.ico");
			this.imgListMain.Images.SetKeyName(37, "msgfilter.ico");
			this.imgListMain.Images.SetKeyName(38, "mark.ico");
			this.imgListMain.Images.SetKeyName(39, "is_report.ico");
			this.imgListMain.Images.SetKeyName(40, "has_report.ico");
			this.imgListMain.Images.SetKeyName(41, "is_delivnotify_report.ico");
			this.imgListMain.Images.SetKeyName(42, "is_readnotify_report.ico");
			this.imgListMain.Images.SetKeyName(43, "has_delivnotify_report.ico");
			this.imgListMain.Images.SetKeyName(44, "has_readnotify_report.ico");
			// 
			// MsgListView
			// 
			this.MsgListView.CausesValidation = false;
			this.MsgListView.ContextMenu = this.ctxMsgList;
			this.MsgListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.MsgListView.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.MsgListView.FullRowSelect = true;
			this.MsgListView.HideSelection = false;
			this.MsgListView.LargeImageList = this.imgListMain;
			this.MsgListView.Location = new System.Drawing.Point(0, 0);
			this.MsgListView.Name = "MsgListView";
			this.MsgListView.Size = new System.Drawing.Size(560, 200);
			this.MsgListView.SmallImageList = this.imgListMain;
			this.MsgListView.StateImageList = this.imgListMain;
			this.MsgListView.TabIndex = 3;
			this.MsgListView.UseCompatibleStateImageBehavior = false;
			this.MsgListView.View = System.Windows.Forms.View.Details;
			this.MsgListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.MsgListView_ColumnClick);
			this.MsgListView.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.MsgListView_ColumnWidthChanged);
			this.MsgListView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.MsgListView_ItemDrag);
			this.MsgListView.DoubleClick += new System.EventHandler(this.MsgListView_DoubleClick);
			this.MsgListView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MsgListView_KeyUp);
			this.MsgListView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MsgListView_MouseDown);
			this.MsgListView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MsgListView_MouseUp);
			// 
			// ctxMsgList
			// 
			this.ctxMsgList.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.ctxMenItOpenMsg,
			this.ctxMenItPrintMsg,
			this.menuItem2,
			this.ctxMenItReplyMsg,
			this.ctxMenItReplyAllMsg,
			this.ctxMenItForwardMsg,
			this.menuItem3,
			this.ctxMenItCopyMsgToFolder,
			this.ctxMenItMoveMsgToFolder,
			this.ctxMenItDeleteMsg,
			this.menuItem4,
			this.ctxMenItSetMsgRead,
			this.ctxMenItSetMsgUnread,
			this.menuItem5,
			this.ctxMenItAddToAddrBook,
			this.menuItem7,
			this.ctxMenItFilter});
			this.ctxMsgList.Popup += new System.EventHandler(this.ctxMsgList_Popup);
			// 
			// ctxMenItOpenMsg
			// 
			this.ctxMenItOpenMsg.Index = 0;
			this.ctxMenItOpenMsg.Text = ((string)(configurationAppSettings.GetValue("ctxMenItOpenMsg.Text", typeof(string))));
			this.ctxMenItOpenMsg.Click += new System.EventHandler(this.ctxMenItOpenMsg_Click);
			// 
			// ctxMenItPrintMsg
			// 
			this.ctxMenItPrintMsg.Index = 1;
			this.ctxMenItPrintMsg.Text = ((string)(configurationAppSettings.GetValue("ctxMenItPrintMsg.Text", typeof(string))));
			this.ctxMenItPrintMsg.Click += new System.EventHandler(this.ctxMenItPrintMsg_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 2;
			this.menuItem2.Text = "-";
			// 
			// ctxMenItReplyMsg
			// 
			this.ctxMenItReplyMsg.Index = 3;
			this.ctxMenItReplyMsg.Text = ((string)(configurationAppSettings.GetValue("ctxMenItReplyMsg.Text", typeof(string))));
			this.ctxMenItReplyMsg.Click += new System.EventHandler(this.ctxMenItReplyMsg_Click);
			// 
			// ctxMenItReplyAllMsg
			// 
			this.ctxMenItReplyAllMsg.Index = 4;
			this.ctxMenItReplyAllMsg.Text = ((string)(configurationAppSettings.GetValue("ctxMenItReplyAllMsg.Text", typeof(string))));
			this.ctxMenItReplyAllMsg.Click += new System.EventHandler(this.ctxMenItReplyAllMsg_Click);
			// 
			// ctxMenItForwardMsg
			// 
			this.ctxMenItForwardMsg.Index = 5;
			this.ctxMenItForwardMsg.Text = ((string)(configurationAppSettings.GetValue("ctxMenItForwardMsg.Text", typeof(string))));
			this.ctxMenItForwardMsg.Click += new System.EventHandler(this.ctxMenItForwardMsg_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 6;
			this.menuItem3.Text = "-";
			// 
			// ctxMenItCopyMsgToFolder
			// 
			this.ctxMenItCopyMsgToFolder.Index = 7;
			this.ctxMenItCopyMsgToFolder.Text = ((string)(configurationAppSettings.GetValue("ctxMenItCopyMsgToFolder.Text", typeof(string))));
			this.ctxMenItCopyMsgToFolder.Click += new System.EventHandler(this.ctxMenItCopyMsgToFolder_Click);
			// 
			// ctxMenItMoveMsgToFolder
			// 
			this.ctxMenItMoveMsgToFolder.Index = 8;
			this.ctxMenItMoveMsgToFolder.Text = ((string)(configurationAppSettings.GetValue("ctxMenItMoveMsgToFolder.Text", typeof(string))));
			this.ctxMenItMoveMsgToFolder.Click += new System.EventHandler(this.ctxMenItMoveMsgToFolder_Click);
			// 
			// ctxMenItDeleteMsg
			// 
			this.ctxMenItDeleteMsg.Index = 9;
			this.ctxMenItDeleteMsg.Text = ((string)(configurationAppSettings.GetValue("ctxMenItDeleteMsg.Text", typeof(string))));
			this.ctxMenItDeleteMsg.Click += new System.EventHandler(this.ctxMenItDeleteMsg_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 10;
			this.menuItem4.Text = "-";
			// 
			// ctxMenItSetMsgRead
			// 
			this.ctxMenItSetMsgRead.Index = 11;
			this.ctxMenItSetMsgRead.Text = ((string)(configurationAppSettings.GetValue("ctxMenItSetMsgRead.Text", typeof(string))));
			this.ctxMenItSetMsgRead.Click += new System.EventHandler(this.ctxMenItSetMsgRead_Click);
			// 
			// ctxMenItSetMsgUnread
			// 
			this.ctxMenItSetMsgUnread.Index = 12;
			this.ctxMenItSetMsgUnread.Text = ((string)(configurationAppSettings.GetValue("ctxMenItSetMsgUnread.Text", typeof(string))));
			this.ctxMenItSetMsgUnread.Click += new System.EventHandler(this.ctxMenItSetMsgUnread_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 13;
			this.menuItem5.Text = "-";
			// 
			// ctxMenItAddToAddrBook
			// 
			this.ctxMenItAddToAddrBook.Index = 14;
			this.ctxMenItAddToAddrBook.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.ctxmenItAddAddrBookSender,
			this.ctxmenItAddAddrBookFromList});
			this.ctxMenItAddToAddrBook.Text = ((string)(configurationAppSettings.GetValue("ctxMenItAddToAddrBook.Text", typeof(string))));
			// 
			// ctxmenItAddAddrBookSender
			// 
			this.ctxmenItAddAddrBookSender.Index = 0;
			this.ctxmenItAddAddrBookSender.Text = ((string)(configurationAppSettings.GetValue("ctxmenItAddAddrBookSender.Text", typeof(string))));
			this.ctxmenItAddAddrBookSender.Click += new System.EventHandler(this.ctxmenItAddAddrBookSender_Click);
			// 
			// ctxmenItAddAddrBookFromList
			// 
			this.ctxmenItAddAddrBookFromList.Index = 1;
			this.ctxmenItAddAddrBookFromList.Text = ((string)(configurationAppSettings.GetValue("ctxmenItAddAddrBookFromList.Text", typeof(string))));
			this.ctxmenItAddAddrBookFromList.Click += new System.EventHandler(this.ctxmenItAddAddrBookFromList_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 15;
			this.menuItem7.Text = "-";
			// 
			// ctxMenItFilter
			// 
			this.ctxMenItFilter.Index = 16;
			this.ctxMenItFilter.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.ctxMenItFilterInFolder,
			this.menuItem10,
			this.ctxMenItCancelFilter,
			this.menuItem9,
			this.ctxMenItCreateIncomingFilter,
			this.ctxMenItAddSenderFilter,
			this.ctxMenItAddSubjectFilter});
			this.ctxMenItFilter.Text = ((string)(configurationAppSettings.GetValue("toolStripSplitBtnFilter.Text", typeof(string))));
			this.ctxMenItFilter.Click += new System.EventHandler(this.ctxMenItFilter_Click);
			// 
			// ctxMenItFilterInFolder
			// 
			this.ctxMenItFilterInFolder.Index = 0;
			this.ctxMenItFilterInFolder.Text = ((string)(configurationAppSettings.GetValue("ctxMenItnFilterInFolder.Text", typeof(string))));
			this.ctxMenItFilterInFolder.Click += new System.EventHandler(this.ctxMenItFilterInFolder_Click);
			// 
			// menuItem10
			// 
			this.menuItem10.Index = 1;
			this.menuItem10.Text = "-";
			// 
			// ctxMenItCancelFilter
			// 
			this.ctxMenItCancelFilter.Index = 2;
			this.ctxMenItCancelFilter.Text = ((string)(configurationAppSettings.GetValue("toolStripMenItCancelFilter.Text", typeof(string))));
			this.ctxMenItCancelFilter.Click += new System.EventHandler(this.ctxMenItCancelFilter_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 3;
			this.menuItem9.Text = "-";
			// 
			// ctxMenItCreateIncomingFilter
			// 
			this.ctxMenItCreateIncomingFilter.Index = 4;
			this.ctxMenItCreateIncomingFilter.Text = ((string)(configurationAppSettings.GetValue("toolStripMenItCreateNewFilter.Text", typeof(string))));
			this.ctxMenItCreateIncomingFilter.Click += new System.EventHandler(this.ctxMenItCreateIncomingFilter_Click);
			// 
			// ctxMenItAddSenderFilter
			// 
			this.ctxMenItAddSenderFilter.Index = 5;
			this.ctxMenItAddSenderFilter.Text = ((string)(configurationAppSettings.GetValue("toolStripMenItAddSenderFilter.Text", typeof(string))));
			this.ctxMenItAddSenderFilter.Click += new System.EventHandler(this.ctxMenItAddSenderFilter_Click);
			// 
			// ctxMenItAddSubjectFilter
			// 
			this.ctxMenItAddSubjectFilter.Index = 6;
			this.ctxMenItAddSubjectFilter.Text = ((string)(configurationAppSettings.GetValue("toolStripMenItAddSubjectFilter.Text", typeof(string))));
			this.ctxMenItAddSubjectFilter.Click += new System.EventHandler(this.ctxMenItAddSubjectFilter_Click);
			// 
			// panelMsgHeader
			// 
			this.panelMsgHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelMsgHeader.Controls.Add(this.btnViewReportText);
			this.panelMsgHeader.Controls.Add(this.btnViewOrigMsgForReport);
			this.panelMsgHeader.Controls.Add(this.btnAttachList);
			this.panelMsgHeader.Controls.Add(this.tbSubject);
			this.panelMsgHeader.Controls.Add(this.tbCC);
			this.panelMsgHeader.Controls.Add(this.tbTo);
			this.panelMsgHeader.Controls.Add(this.tbFrom);
			this.panelMsgHeader.Controls.Add(this.lblSubject);
			this.panelMsgHeader.Controls.Add(this.lblCC);
			this.panelMsgHeader.Controls.Add(this.lblTo);
			this.panelMsgHeader.Controls.Add(this.lblFrom);
			this.panelMsgHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelMsgHeader.Location = new System.Drawing.Point(0, 0);
			this.panelMsgHeader.Name = "panelMsgHeader";
			this.panelMsgHeader.Size = new System.Drawing.Size(560, 64);
			this.panelMsgHeader.TabIndex = 6;
			// 
			// btnViewReportText
			// 
			this.btnViewReportText.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnViewReportText.Image = global::mailer.Properties.Resources.events;
			this.btnViewReportText.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnViewReportText.Location = new System.Drawing.Point(360, 0);
			this.btnViewReportText.Name = "btnViewReportText";
			this.btnViewReportText.Size = new System.Drawing.Size(67, 62);
			this.btnViewReportText.TabIndex = 14;
			this.btnViewReportText.Text = "Report Text";
			this.btnViewReportText.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnViewReportText.UseVisualStyleBackColor = true;
			this.btnViewReportText.Visible = false;
			this.btnViewReportText.Click += new System.EventHandler(this.btnViewReportText_Click);
			// 
			// btnViewOrigMsgForReport
			// 
			this.btnViewOrigMsgForReport.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnViewOrigMsgForReport.Image = global::mailer.Properties.Resources.open;
			this.btnViewOrigMsgForReport.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnViewOrigMsgForReport.Location = new System.Drawing.Point(427, 0);
			this.btnViewOrigMsgForReport.Name = "btnViewOrigMsgForReport";
			this.btnViewOrigMsgForReport.Size = new System.Drawing.Size(67, 62);
			this.btnViewOrigMsgForReport.TabIndex = 13;
			this.btnViewOrigMsgForReport.Text = "View Original";
			this.btnViewOrigMsgForReport.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnViewOrigMsgForReport.UseVisualStyleBackColor = true;
			this.btnViewOrigMsgForReport.Visible = false;
			this.btnViewOrigMsgForReport.Click += new System.EventHandler(this.btnViewOrigMsgForReport_Click);
			// 
			// btnAttachList
			// 
			this.btnAttachList.ContextMenu = this.ctxBtnAttach;
			this.btnAttachList.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnAttachList.ImageIndex = 15;
			this.btnAttachList.ImageList = this.imageList32;
			this.btnAttachList.Location = new System.Drawing.Point(494, 0);
			this.btnAttachList.Name = "btnAttachList";
			this.btnAttachList.Size = new System.Drawing.Size(64, 62);
			this.btnAttachList.TabIndex = 0;
			this.btnAttachList.Visible = false;
			this.btnAttachList.Click += new System.EventHandler(this.btnAttachList_Click);
			// 
			// tbSubject
			// 
			this.tbSubject.BackColor = System.Drawing.SystemColors.Control;
			this.tbSubject.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tbSubject.Location = new System.Drawing.Point(64, 40);
			this.tbSubject.Name = "tbSubject";
			this.tbSubject.ReadOnly = true;
			this.tbSubject.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			this.tbSubject.Size = new System.Drawing.Size(632, 16);
			this.tbSubject.TabIndex = 12;
			this.tbSubject.Text = "";
			// 
			// tbCC
			// 
			this.tbCC.BackColor = System.Drawing.SystemColors.Control;
			this.tbCC.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tbCC.Location = new System.Drawing.Point(336, 24);
			this.tbCC.Name = "tbCC";
			this.tbCC.ReadOnly = true;
			this.tbCC.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			this.tbCC.Size = new System.Drawing.Size(232, 16);
			this.tbCC.TabIndex = 11;
			this.tbCC.Text = "";
			this.tbCC.Visible = false;
			// 
			// tbTo
			// 
			this.tbTo.BackColor = System.Drawing.SystemColors.Control;
			this.tbTo.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tbTo.Location = new System.Drawing.Point(336, 0);
			this.tbTo.Name = "tbTo";
			this.tbTo.ReadOnly = true;
			this.tbTo.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			this.tbTo.Size = new System.Drawing.Size(232, 16);
			this.tbTo.TabIndex = 10;
			this.tbTo.Text = "";
			// 
			// tbFrom
			// 
			this.tbFrom.BackColor = System.Drawing.SystemColors.Control;
			this.tbFrom.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tbFrom.Location = new System.Drawing.Point(64, 0);
			this.tbFrom.Name = "tbFrom";
			this.tbFrom.ReadOnly = true;
			this.tbFrom.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			this.tbFrom.Size = new System.Drawing.Size(184, 16);
			this.tbFrom.TabIndex = 9;
			this.tbFrom.Text = "";
			// 
			// lblSubject
			// 
			this.lblSubject.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblSubject.Location = new System.Drawing.Point(8, 40);
			this.lblSubject.Name = "lblSubject";
			this.lblSubject.Size = new System.Drawing.Size(56, 16);
			this.lblSubject.TabIndex = 4;
			this.lblSubject.Text = ((string)(configurationAppSettings.GetValue("lblSubject.Text", typeof(string))));
			this.lblSubject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblCC
			// 
			this.lblCC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblCC.Location = new System.Drawing.Point(256, 24);
			this.lblCC.Name = "lblCC";
			this.lblCC.Size = new System.Drawing.Size(56, 16);
			this.lblCC.TabIndex = 3;
			this.lblCC.Text = ((string)(configurationAppSettings.GetValue("lblCC.Text", typeof(string))));
			this.lblCC.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.lblCC.Visible = false;
			// 
			// lblTo
			// 
			this.lblTo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblTo.Location = new System.Drawing.Point(256, 0);
			this.lblTo.Name = "lblTo";
			this.lblTo.Size = new System.Drawing.Size(56, 16);
			this.lblTo.TabIndex = 2;
			this.lblTo.Text = ((string)(configurationAppSettings.GetValue("lblTo.Text", typeof(string))));
			this.lblTo.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// lblFrom
			// 
			this.lblFrom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblFrom.Location = new System.Drawing.Point(8, 0);
			this.lblFrom.Name = "lblFrom";
			this.lblFrom.Size = new System.Drawing.Size(40, 16);
			this.lblFrom.TabIndex = 1;
			this.lblFrom.Text = ((string)(configurationAppSettings.GetValue("lblFrom.Text", typeof(string))));
			this.lblFrom.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// ctxFldList
			// 
			this.ctxFldList.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.ctxFldMenuItNew,
			this.ctxFldMenuItRename,
			this.ctxFldMenuItMove,
			this.menuItem8,
			this.ctxFldMenuItDelete});
			// 
			// ctxFldMenuItNew
			// 
			this.ctxFldMenuItNew.Index = 0;
			this.ctxFldMenuItNew.Text = ((string)(configurationAppSettings.GetValue("ctxFldMenuItNew.Text", typeof(string))));
			this.ctxFldMenuItNew.Click += new System.EventHandler(this.ctxFldMenuItNew_Click);
			// 
			// ctxFldMenuItRename
			// 
			this.ctxFldMenuItRename.Index = 1;
			this.ctxFldMenuItRename.Text = ((string)(configurationAppSettings.GetValue("ctxFldMenuItRename.Text", typeof(string))));
			this.ctxFldMenuItRename.Click += new System.EventHandler(this.ctxFldMenuItRename_Click);
			// 
			// ctxFldMenuItMove
			// 
			this.ctxFldMenuItMove.Index = 2;
			this.ctxFldMenuItMove.Text = ((string)(configurationAppSettings.GetValue("ctxFldMenuItMove.Text", typeof(string))));
			this.ctxFldMenuItMove.Click += new System.EventHandler(this.ctxFldMenuItMove_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 3;
			this.menuItem8.Text = "-";
			// 
			// ctxFldMenuItDelete
			// 
			this.ctxFldMenuItDelete.Index = 4;
			this.ctxFldMenuItDelete.Text = ((string)(configurationAppSettings.GetValue("ctxFldMenuItDelete.Text", typeof(string))));
			this.ctxFldMenuItDelete.Click += new System.EventHandler(this.ctxFldMenuItDelete_Click);
			// 
			// printDialog
			// 
			this.printDialog.Document = this.printDocument;
			// 
			// printDocument
			// 
			this.printDocument.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument_BeginPrint);
			this.printDocument.EndPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument_EndPrint);
			this.printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument_PrintPage);
			// 
			// rtbPrint
			// 
			this.rtbPrint.Location = new System.Drawing.Point(768, 432);
			this.rtbPrint.Name = "rtbPrint";
			this.rtbPrint.Size = new System.Drawing.Size(100, 96);
			this.rtbPrint.TabIndex = 13;
			this.rtbPrint.Text = "";
			this.rtbPrint.Visible = false;
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.DefaultExt = "txt";
			// 
			// panelStatus
			// 
			this.panelStatus.Controls.Add(this.lblCompressStat);
			this.panelStatus.Controls.Add(this.splitter3);
			this.panelStatus.Controls.Add(this.panelFolderStat);
			this.panelStatus.Controls.Add(this.lblCompressing);
			this.panelStatus.Controls.Add(this.progrBarCompress);
			this.panelStatus.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelStatus.Location = new System.Drawing.Point(0, 98);
			this.panelStatus.Name = "panelStatus";
			this.panelStatus.Size = new System.Drawing.Size(819, 27);
			this.panelStatus.TabIndex = 1;
			// 
			// lblCompressStat
			// 
			this.lblCompressStat.Location = new System.Drawing.Point(400, 8);
			this.lblCompressStat.Name = "lblCompressStat";
			this.lblCompressStat.Size = new System.Drawing.Size(64, 16);
			this.lblCompressStat.TabIndex = 2;
			this.lblCompressStat.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// splitter3
			// 
			this.splitter3.Location = new System.Drawing.Point(176, 0);
			this.splitter3.Name = "splitter3";
			this.splitter3.Size = new System.Drawing.Size(3, 27);
			this.splitter3.TabIndex = 1;
			this.splitter3.TabStop = false;
			// 
			// panelFolderStat
			// 
			this.panelFolderStat.Controls.Add(this.lblFldStat);
			this.panelFolderStat.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelFolderStat.Location = new System.Drawing.Point(0, 0);
			this.panelFolderStat.Name = "panelFolderStat";
			this.panelFolderStat.Size = new System.Drawing.Size(176, 27);
			this.panelFolderStat.TabIndex = 0;
			// 
			// lblFldStat
			// 
			this.lblFldStat.Location = new System.Drawing.Point(8, 8);
			this.lblFldStat.Name = "lblFldStat";
			this.lblFldStat.Size = new System.Drawing.Size(160, 16);
			this.lblFldStat.TabIndex = 0;
			// 
			// lblCompressing
			// 
			this.lblCompressing.Location = new System.Drawing.Point(184, 8);
			this.lblCompressing.Name = "lblCompressing";
			this.lblCompressing.Size = new System.Drawing.Size(200, 16);
			this.lblCompressing.TabIndex = 1;
			this.lblCompressing.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// progrBarCompress
			// 
			this.progrBarCompress.Location = new System.Drawing.Point(472, 8);
			this.progrBarCompress.Name = "progrBarCompress";
			this.progrBarCompress.Size = new System.Drawing.Size(192, 16);
			this.progrBarCompress.Step = 1;
			this.progrBarCompress.TabIndex = 0;
			// 
			// panelFldTree
			// 
			this.panelFldTree.Controls.Add(this.splitter4);
			this.panelFldTree.Controls.Add(this.panelTransfStat);
			this.panelFldTree.Controls.Add(this.FldTreeView);
			this.panelFldTree.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelFldTree.Location = new System.Drawing.Point(0, 125);
			this.panelFldTree.Name = "panelFldTree";
			this.panelFldTree.Size = new System.Drawing.Size(256, 417);
			this.panelFldTree.TabIndex = 14;
			// 
			// splitter4
			// 
			this.splitter4.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter4.Location = new System.Drawing.Point(0, 89);
			this.splitter4.Name = "splitter4";
			this.splitter4.Size = new System.Drawing.Size(256, 8);
			this.splitter4.TabIndex = 4;
			this.splitter4.TabStop = false;
			// 
			// panelTransfStat
			// 
			this.panelTransfStat.Controls.Add(this.tabCtrlTransfStat);
			this.panelTransfStat.Controls.Add(this.rtextBoxStatus);
			this.panelTransfStat.Controls.Add(this.panelTransfStat1);
			this.panelTransfStat.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelTransfStat.Location = new System.Drawing.Point(0, 97);
			this.panelTransfStat.Name = "panelTransfStat";
			this.panelTransfStat.Size = new System.Drawing.Size(256, 320);
			this.panelTransfStat.TabIndex = 3;
			this.panelTransfStat.Visible = false;
			// 
			// tabCtrlTransfStat
			// 
			this.tabCtrlTransfStat.Controls.Add(this.tabPageTransfStatTransfer);
			this.tabCtrlTransfStat.Controls.Add(this.tabPageTransfStatUncompr);
			this.tabCtrlTransfStat.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabCtrlTransfStat.Location = new System.Drawing.Point(0, 88);
			this.tabCtrlTransfStat.Name = "tabCtrlTransfStat";
			this.tabCtrlTransfStat.SelectedIndex = 0;
			this.tabCtrlTransfStat.Size = new System.Drawing.Size(256, 232);
			this.tabCtrlTransfStat.TabIndex = 56;
			// 
			// tabPageTransfStatTransfer
			// 
			this.tabPageTransfStatTransfer.Controls.Add(this.panelTransfStatSend);
			this.tabPageTransfStatTransfer.Controls.Add(this.panelTransfStatRecv);
			this.tabPageTransfStatTransfer.Location = new System.Drawing.Point(4, 22);
			this.tabPageTransfStatTransfer.Name = "tabPageTransfStatTransfer";
			this.tabPageTransfStatTransfer.Size = new System.Drawing.Size(248, 206);
			this.tabPageTransfStatTransfer.TabIndex = 0;
			this.tabPageTransfStatTransfer.Text = ((string)(configurationAppSettings.GetValue("tabPageTransfStatTransfer.Text", typeof(string))));
			// 
			// panelTransfStatSend
			// 
			this.panelTransfStatSend.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelTransfStatSend.Controls.Add(this.grBoxTransfStatBytes1);
			this.panelTransfStatSend.Controls.Add(this.grBoxTransfStatMessages1);
			this.panelTransfStatSend.Controls.Add(this.progressBarSnd);
			this.panelTransfStatSend.Controls.Add(this.labelTransfStatSending);
			this.panelTransfStatSend.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTransfStatSend.Location = new System.Drawing.Point(0, 96);
			this.panelTransfStatSend.Name = "panelTransfStatSend";
			this.panelTransfStatSend.Size = new System.Drawing.Size(248, 120);
			this.panelTransfStatSend.TabIndex = 1;
			// 
			// grBoxTransfStatBytes1
			// 
			this.grBoxTransfStatBytes1.Controls.Add(this.tbBytesSent);
			this.grBoxTransfStatBytes1.Controls.Add(this.tbBytesToSend);
			this.grBoxTransfStatBytes1.Location = new System.Drawing.Point(152, 24);
			this.grBoxTransfStatBytes1.Name = "grBoxTransfStatBytes1";
			this.grBoxTransfStatBytes1.Size = new System.Drawing.Size(88, 64);
			this.grBoxTransfStatBytes1.TabIndex = 55;
			this.grBoxTransfStatBytes1.TabStop = false;
			this.grBoxTransfStatBytes1.Text = ((string)(configurationAppSettings.GetValue("grBoxTransfStatBytes.Text", typeof(string))));
			// 
			// tbBytesSent
			// 
			this.tbBytesSent.Location = new System.Drawing.Point(16, 40);
			this.tbBytesSent.Name = "tbBytesSent";
			this.tbBytesSent.ReadOnly = true;
			this.tbBytesSent.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.tbBytesSent.Size = new System.Drawing.Size(64, 21);
			this.tbBytesSent.TabIndex = 48;
			// 
			// tbBytesToSend
			// 
			this.tbBytesToSend.Location = new System.Drawing.Point(16, 16);
			this.tbBytesToSend.Name = "tbBytesToSend";
			this.tbBytesToSend.ReadOnly = true;
			this.tbBytesToSend.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.tbBytesToSend.Size = new System.Drawing.Size(64, 21);
			this.tbBytesToSend.TabIndex = 47;
			// 
			// grBoxTransfStatMessages1
			// 
			this.grBoxTransfStatMessages1.Controls.Add(this.labelTransfStatSentConfirmed);
			this.grBoxTransfStatMessages1.Controls.Add(this.labelTransfStatSent);
			this.grBoxTransfStatMessages1.Controls.Add(this.labelTransfStatToSend);
			this.grBoxTransfStatMessages1.Controls.Add(this.tbMsgToSend);
			this.grBoxTransfStatMessages1.Controls.Add(this.tbMsgSent);
			this.grBoxTransfStatMessages1.Controls.Add(this.tbMsgConfirmed);
			this.grBoxTransfStatMessages1.Location = new System.Drawing.Point(0, 24);
			this.grBoxTransfStatMessages1.Name = "grBoxTransfStatMessages1";
			this.grBoxTransfStatMessages1.Size = new System.Drawing.Size(152, 88);
			this.grBoxTransfStatMessages1.TabIndex = 50;
			this.grBoxTransfStatMessages1.TabStop = false;
			this.grBoxTransfStatMessages1.Text = ((string)(configurationAppSettings.GetValue("grBoxTransfStatMessages.Text", typeof(string))));
			// 
			// labelTransfStatSentConfirmed
			// 
			this.labelTransfStatSentConfirmed.Location = new System.Drawing.Point(0, 64);
			this.labelTransfStatSentConfirmed.Name = "labelTransfStatSentConfirmed";
			this.labelTransfStatSentConfirmed.Size = new System.Drawing.Size(80, 16);
			this.labelTransfStatSentConfirmed.TabIndex = 47;
			this.labelTransfStatSentConfirmed.Text = ((string)(configurationAppSettings.GetValue("labelTransfStatSentConfirmed.Text", typeof(string))));
			// 
			// labelTransfStatSent
			// 
			this.labelTransfStatSent.Location = new System.Drawing.Point(0, 40);
			this.labelTransfStatSent.Name = "labelTransfStatSent";
			this.labelTransfStatSent.Size = new System.Drawing.Size(88, 16);
			this.labelTransfStatSent.TabIndex = 46;
			this.labelTransfStatSent.Text = ((string)(configurationAppSettings.GetValue("labelTransfStatSent.Text", typeof(string))));
			// 
			// labelTransfStatToSend
			// 
			this.labelTransfStatToSend.Location = new System.Drawing.Point(0, 16);
			this.labelTransfStatToSend.Name = "labelTransfStatToSend";
			this.labelTransfStatToSend.Size = new System.Drawing.Size(88, 16);
			this.labelTransfStatToSend.TabIndex = 45;
			this.labelTransfStatToSend.Text = ((string)(configurationAppSettings.GetValue("labelTransfStatToSend.Text", typeof(string))));
			// 
			// tbMsgToSend
			// 
			this.tbMsgToSend.Location = new System.Drawing.Point(120, 16);
			this.tbMsgToSend.Name = "tbMsgToSend";
			this.tbMsgToSend.ReadOnly = true;
			this.tbMsgToSend.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.tbMsgToSend.Size = new System.Drawing.Size(24, 21);
			this.tbMsgToSend.TabIndex = 42;
			// 
			// tbMsgSent
			// 
			this.tbMsgSent.Location = new System.Drawing.Point(120, 40);
			this.tbMsgSent.Name = "tbMsgSent";
			this.tbMsgSent.ReadOnly = true;
			this.tbMsgSent.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.tbMsgSent.Size = new System.Drawing.Size(24, 21);
			this.tbMsgSent.TabIndex = 43;
			// 
			// tbMsgConfirmed
			// 
			this.tbMsgConfirmed.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.tbMsgConfirmed.Location = new System.Drawing.Point(120, 64);
			this.tbMsgConfirmed.Name = "tbMsgConfirmed";
			this.tbMsgConfirmed.ReadOnly = true;
			this.tbMsgConfirmed.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.tbMsgConfirmed.Size = new System.Drawing.Size(24, 21);
			this.tbMsgConfirmed.TabIndex = 44;
			// 
			// progressBarSnd
			// 
			this.progressBarSnd.Location = new System.Drawing.Point(88, 8);
			this.progressBarSnd.Name = "progressBarSnd";
			this.progressBarSnd.Size = new System.Drawing.Size(152, 16);
			this.progressBarSnd.TabIndex = 25;
			// 
			// labelTransfStatSending
			// 
			this.labelTransfStatSending.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.labelTransfStatSending.Location = new System.Drawing.Point(0, 8);
			this.labelTransfStatSending.Name = "labelTransfStatSending";
			this.labelTransfStatSending.Size = new System.Drawing.Size(80, 16);
			this.labelTransfStatSending.TabIndex = 1;
			this.labelTransfStatSending.Text = ((string)(configurationAppSettings.GetValue("labelTransfStatSending.Text", typeof(string))));
			// 
			// panelTransfStatRecv
			// 
			this.panelTransfStatRecv.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelTransfStatRecv.Controls.Add(this.grBoxTransfStatBytes);
			this.panelTransfStatRecv.Controls.Add(this.grBoxTransfStatMessages);
			this.panelTransfStatRecv.Controls.Add(this.progressBarRcv);
			this.panelTransfStatRecv.Controls.Add(this.labelTransfStatReceiving);
			this.panelTransfStatRecv.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTransfStatRecv.Location = new System.Drawing.Point(0, 0);
			this.panelTransfStatRecv.Name = "panelTransfStatRecv";
			this.panelTransfStatRecv.Size = new System.Drawing.Size(248, 96);
			this.panelTransfStatRecv.TabIndex = 0;
			// 
			// grBoxTransfStatBytes
			// 
			this.grBoxTransfStatBytes.Controls.Add(this.tbBytesRecvd);
			this.grBoxTransfStatBytes.Controls.Add(this.tbBytesToRcv);
			this.grBoxTransfStatBytes.Location = new System.Drawing.Point(152, 24);
			this.grBoxTransfStatBytes.Name = "grBoxTransfStatBytes";
			this.grBoxTransfStatBytes.Size = new System.Drawing.Size(88, 64);
			this.grBoxTransfStatBytes.TabIndex = 54;
			this.grBoxTransfStatBytes.TabStop = false;
			this.grBoxTransfStatBytes.Text = ((string)(configurationAppSettings.GetValue("grBoxTransfStatBytes.Text", typeof(string))));
			// 
			// tbBytesRecvd
			// 
			this.tbBytesRecvd.Location = new System.Drawing.Point(16, 40);
			this.tbBytesRecvd.Name = "tbBytesRecvd";
			this.tbBytesRecvd.ReadOnly = true;
			this.tbBytesRecvd.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.tbBytesRecvd.Size = new System.Drawing.Size(64, 21);
			this.tbBytesRecvd.TabIndex = 48;
			// 
			// tbBytesToRcv
			// 
			this.tbBytesToRcv.Location = new System.Drawing.Point(16, 16);
			this.tbBytesToRcv.Name = "tbBytesToRcv";
			this.tbBytesToRcv.ReadOnly = true;
			this.tbBytesToRcv.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.tbBytesToRcv.Size = new System.Drawing.Size(64, 21);
			this.tbBytesToRcv.TabIndex = 47;
			// 
			// grBoxTransfStatMessages
			// 
			this.grBoxTransfStatMessages.Controls.Add(this.labelTransfStatRecvd);
			this.grBoxTransfStatMessages.Controls.Add(this.labelTransfStatToRecv);
			this.grBoxTransfStatMessages.Controls.Add(this.textBoxMsgsToRcv);
			this.grBoxTransfStatMessages.Controls.Add(this.textBoxMsgsRecvd);
			this.grBoxTransfStatMessages.Location = new System.Drawing.Point(0, 24);
			this.grBoxTransfStatMessages.Name = "grBoxTransfStatMessages";
			this.grBoxTransfStatMessages.Size = new System.Drawing.Size(152, 64);
			this.grBoxTransfStatMessages.TabIndex = 53;
			this.grBoxTransfStatMessages.TabStop = false;
			this.grBoxTransfStatMessages.Text = ((string)(configurationAppSettings.GetValue("grBoxTransfStatMessages.Text", typeof(string))));
			// 
			// labelTransfStatRecvd
			// 
			this.labelTransfStatRecvd.Location = new System.Drawing.Point(0, 40);
			this.labelTransfStatRecvd.Name = "labelTransfStatRecvd";
			this.labelTransfStatRecvd.Size = new System.Drawing.Size(80, 16);
			this.labelTransfStatRecvd.TabIndex = 42;
			this.labelTransfStatRecvd.Text = ((string)(configurationAppSettings.GetValue("labelTransfStatRecvd.Text", typeof(string))));
			// 
			// labelTransfStatToRecv
			// 
			this.labelTransfStatToRecv.Location = new System.Drawing.Point(0, 16);
			this.labelTransfStatToRecv.Name = "labelTransfStatToRecv";
			this.labelTransfStatToRecv.Size = new System.Drawing.Size(80, 16);
			this.labelTransfStatToRecv.TabIndex = 41;
			this.labelTransfStatToRecv.Text = ((string)(configurationAppSettings.GetValue("labelTransfStatToRecv.Text", typeof(string))));
			// 
			// textBoxMsgsToRcv
			// 
			this.textBoxMsgsToRcv.Location = new System.Drawing.Point(120, 16);
			this.textBoxMsgsToRcv.Name = "textBoxMsgsToRcv";
			this.textBoxMsgsToRcv.ReadOnly = true;
			this.textBoxMsgsToRcv.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.textBoxMsgsToRcv.Size = new System.Drawing.Size(24, 21);
			this.textBoxMsgsToRcv.TabIndex = 38;
			// 
			// textBoxMsgsRecvd
			// 
			this.textBoxMsgsRecvd.Location = new System.Drawing.Point(120, 40);
			this.textBoxMsgsRecvd.Name = "textBoxMsgsRecvd";
			this.textBoxMsgsRecvd.ReadOnly = true;
			this.textBoxMsgsRecvd.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.textBoxMsgsRecvd.Size = new System.Drawing.Size(24, 21);
			this.textBoxMsgsRecvd.TabIndex = 40;
			// 
			// progressBarRcv
			// 
			this.progressBarRcv.Location = new System.Drawing.Point(88, 8);
			this.progressBarRcv.Name = "progressBarRcv";
			this.progressBarRcv.Size = new System.Drawing.Size(152, 16);
			this.progressBarRcv.TabIndex = 26;
			// 
			// labelTransfStatReceiving
			// 
			this.labelTransfStatReceiving.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.labelTransfStatReceiving.Location = new System.Drawing.Point(0, 8);
			this.labelTransfStatReceiving.Name = "labelTransfStatReceiving";
			this.labelTransfStatReceiving.Size = new System.Drawing.Size(80, 16);
			this.labelTransfStatReceiving.TabIndex = 0;
			this.labelTransfStatReceiving.Text = ((string)(configurationAppSettings.GetValue("labelTransfStatReceiving.Text", typeof(string))));
			// 
			// tabPageTransfStatUncompr
			// 
			this.tabPageTransfStatUncompr.Controls.Add(this.grBoxTransfStatBytesUncompr);
			this.tabPageTransfStatUncompr.Controls.Add(this.grTransfStatBoxMsgUncompr);
			this.tabPageTransfStatUncompr.Location = new System.Drawing.Point(4, 22);
			this.tabPageTransfStatUncompr.Name = "tabPageTransfStatUncompr";
			this.tabPageTransfStatUncompr.Size = new System.Drawing.Size(248, 206);
			this.tabPageTransfStatUncompr.TabIndex = 1;
			this.tabPageTransfStatUncompr.Text = ((string)(configurationAppSettings.GetValue("tabPageTransfStatUncompr.Text", typeof(string))));
			this.tabPageTransfStatUncompr.Visible = false;
			// 
			// grBoxTransfStatBytesUncompr
			// 
			this.grBoxTransfStatBytesUncompr.Controls.Add(this.lblTransfStatBytesUncompressed);
			this.grBoxTransfStatBytesUncompr.Controls.Add(this.lblTransfStatBytesToUncompr);
			this.grBoxTransfStatBytesUncompr.Controls.Add(this.tbBytesToUncompr);
			this.grBoxTransfStatBytesUncompr.Controls.Add(this.tbBytesUncomprd);
			this.grBoxTransfStatBytesUncompr.Controls.Add(this.progressBarUncompr);
			this.grBoxTransfStatBytesUncompr.Location = new System.Drawing.Point(8, 80);
			this.grBoxTransfStatBytesUncompr.Name = "grBoxTransfStatBytesUncompr";
			this.grBoxTransfStatBytesUncompr.Size = new System.Drawing.Size(184, 88);
			this.grBoxTransfStatBytesUncompr.TabIndex = 55;
			this.grBoxTransfStatBytesUncompr.TabStop = false;
			this.grBoxTransfStatBytesUncompr.Text = ((string)(configurationAppSettings.GetValue("grBoxTransfStatBytesUncompr.Text", typeof(string))));
			// 
			// lblTransfStatBytesUncompressed
			// 
			this.lblTransfStatBytesUncompressed.Location = new System.Drawing.Point(8, 40);
			this.lblTransfStatBytesUncompressed.Name = "lblTransfStatBytesUncompressed";
			this.lblTransfStatBytesUncompressed.Size = new System.Drawing.Size(88, 16);
			this.lblTransfStatBytesUncompressed.TabIndex = 50;
			this.lblTransfStatBytesUncompressed.Text = ((string)(configurationAppSettings.GetValue("lblTransfStatBytesUncompressed.Text", typeof(string))));
			// 
			// lblTransfStatBytesToUncompr
			// 
			this.lblTransfStatBytesToUncompr.Location = new System.Drawing.Point(8, 16);
			this.lblTransfStatBytesToUncompr.Name = "lblTransfStatBytesToUncompr";
			this.lblTransfStatBytesToUncompr.Size = new System.Drawing.Size(88, 16);
			this.lblTransfStatBytesToUncompr.TabIndex = 49;
			this.lblTransfStatBytesToUncompr.Text = ((string)(configurationAppSettings.GetValue("lblTransfStatBytesToUncompr.Text", typeof(string))));
			// 
			// tbBytesToUncompr
			// 
			this.tbBytesToUncompr.Location = new System.Drawing.Point(112, 16);
			this.tbBytesToUncompr.Name = "tbBytesToUncompr";
			this.tbBytesToUncompr.ReadOnly = true;
			this.tbBytesToUncompr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.tbBytesToUncompr.Size = new System.Drawing.Size(64, 21);
			this.tbBytesToUncompr.TabIndex = 50;
			// 
			// tbBytesUncomprd
			// 
			this.tbBytesUncomprd.Location = new System.Drawing.Point(112, 40);
			this.tbBytesUncomprd.Name = "tbBytesUncomprd";
			this.tbBytesUncomprd.ReadOnly = true;
			this.tbBytesUncomprd.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.tbBytesUncomprd.Size = new System.Drawing.Size(64, 21);
			this.tbBytesUncomprd.TabIndex = 51;
			// 
			// progressBarUncompr
			// 
			this.progressBarUncompr.Location = new System.Drawing.Point(8, 64);
			this.progressBarUncompr.Name = "progressBarUncompr";
			this.progressBarUncompr.Size = new System.Drawing.Size(168, 16);
			this.progressBarUncompr.TabIndex = 26;
			// 
			// grTransfStatBoxMsgUncompr
			// 
			this.grTransfStatBoxMsgUncompr.Controls.Add(this.labelTransfStatUncompresed);
			this.grTransfStatBoxMsgUncompr.Controls.Add(this.labelTransfStatToUncompr);
			this.grTransfStatBoxMsgUncompr.Controls.Add(this.tbMsgToUncompr);
			this.grTransfStatBoxMsgUncompr.Controls.Add(this.tbMsgUncomprd);
			this.grTransfStatBoxMsgUncompr.Location = new System.Drawing.Point(8, 8);
			this.grTransfStatBoxMsgUncompr.Name = "grTransfStatBoxMsgUncompr";
			this.grTransfStatBoxMsgUncompr.Size = new System.Drawing.Size(184, 64);
			this.grTransfStatBoxMsgUncompr.TabIndex = 54;
			this.grTransfStatBoxMsgUncompr.TabStop = false;
			this.grTransfStatBoxMsgUncompr.Text = ((string)(configurationAppSettings.GetValue("grTransfStatBoxMsgUncompr.Text", typeof(string))));
			// 
			// labelTransfStatUncompresed
			// 
			this.labelTransfStatUncompresed.Location = new System.Drawing.Point(8, 40);
			this.labelTransfStatUncompresed.Name = "labelTransfStatUncompresed";
			this.labelTransfStatUncompresed.Size = new System.Drawing.Size(100, 16);
			this.labelTransfStatUncompresed.TabIndex = 42;
			this.labelTransfStatUncompresed.Text = ((string)(configurationAppSettings.GetValue("labelTransfStatUncompresed.Text", typeof(string))));
			// 
			// labelTransfStatToUncompr
			// 
			this.labelTransfStatToUncompr.Location = new System.Drawing.Point(8, 16);
			this.labelTransfStatToUncompr.Name = "labelTransfStatToUncompr";
			this.labelTransfStatToUncompr.Size = new System.Drawing.Size(100, 16);
			this.labelTransfStatToUncompr.TabIndex = 41;
			this.labelTransfStatToUncompr.Text = ((string)(configurationAppSettings.GetValue("labelTransfStatToUncompr.Text", typeof(string))));
			// 
			// tbMsgToUncompr
			// 
			this.tbMsgToUncompr.Location = new System.Drawing.Point(152, 16);
			this.tbMsgToUncompr.Name = "tbMsgToUncompr";
			this.tbMsgToUncompr.ReadOnly = true;
			this.tbMsgToUncompr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.tbMsgToUncompr.Size = new System.Drawing.Size(24, 21);
			this.tbMsgToUncompr.TabIndex = 45;
			// 
			// tbMsgUncomprd
			// 
			this.tbMsgUncomprd.Location = new System.Drawing.Point(152, 40);
			this.tbMsgUncomprd.Name = "tbMsgUncomprd";
			this.tbMsgUncomprd.ReadOnly = true;
			this.tbMsgUncomprd.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.tbMsgUncomprd.Size = new System.Drawing.Size(24, 21);
			this.tbMsgUncomprd.TabIndex = 46;
			// 
			// rtextBoxStatus
			// 
			this.rtextBoxStatus.Dock = System.Windows.Forms.DockStyle.Top;
			this.rtextBoxStatus.Location = new System.Drawing.Point(0, 24);
			this.rtextBoxStatus.Name = "rtextBoxStatus";
			this.rtextBoxStatus.Size = new System.Drawing.Size(256, 64);
			this.rtextBoxStatus.TabIndex = 2;
			this.rtextBoxStatus.Text = "";
			// 
			// panelTransfStat1
			// 
			this.panelTransfStat1.Controls.Add(this.btnViewConnLog);
			this.panelTransfStat1.Controls.Add(this.lblTranfStatWnd);
			this.panelTransfStat1.Controls.Add(this.btnTransfStatClose);
			this.panelTransfStat1.Controls.Add(this.btnBreakConn);
			this.panelTransfStat1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTransfStat1.Location = new System.Drawing.Point(0, 0);
			this.panelTransfStat1.Name = "panelTransfStat1";
			this.panelTransfStat1.Size = new System.Drawing.Size(256, 24);
			this.panelTransfStat1.TabIndex = 1;
			// 
			// btnViewConnLog
			// 
			this.btnViewConnLog.Location = new System.Drawing.Point(176, 0);
			this.btnViewConnLog.Name = "btnViewConnLog";
			this.btnViewConnLog.Size = new System.Drawing.Size(48, 23);
			this.btnViewConnLog.TabIndex = 5;
			this.btnViewConnLog.Text = ((string)(configurationAppSettings.GetValue("btnViewConnLog.Text", typeof(string))));
			this.btnViewConnLog.Click += new System.EventHandler(this.btnViewConnLog_Click);
			// 
			// lblTranfStatWnd
			// 
			this.lblTranfStatWnd.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblTranfStatWnd.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblTranfStatWnd.Location = new System.Drawing.Point(0, 0);
			this.lblTranfStatWnd.Name = "lblTranfStatWnd";
			this.lblTranfStatWnd.Size = new System.Drawing.Size(112, 24);
			this.lblTranfStatWnd.TabIndex = 0;
			this.lblTranfStatWnd.Text = ((string)(configurationAppSettings.GetValue("lblTranfStatWnd.Text", typeof(string))));
			// 
			// btnTransfStatClose
			// 
			this.btnTransfStatClose.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnTransfStatClose.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.btnTransfStatClose.Image = ((System.Drawing.Image)(resources.GetObject("btnTransfStatClose.Image")));
			this.btnTransfStatClose.Location = new System.Drawing.Point(232, 0);
			this.btnTransfStatClose.Name = "btnTransfStatClose";
			this.btnTransfStatClose.Size = new System.Drawing.Size(24, 24);
			this.btnTransfStatClose.TabIndex = 3;
			this.btnTransfStatClose.Click += new System.EventHandler(this.btnTransfStatClose_Click);
			// 
			// btnBreakConn
			// 
			this.btnBreakConn.Enabled = false;
			this.btnBreakConn.Location = new System.Drawing.Point(120, 0);
			this.btnBreakConn.Name = "btnBreakConn";
			this.btnBreakConn.Size = new System.Drawing.Size(48, 23);
			this.btnBreakConn.TabIndex = 4;
			this.btnBreakConn.Text = ((string)(configurationAppSettings.GetValue("btnBreakConn.Text", typeof(string))));
			this.btnBreakConn.Click += new System.EventHandler(this.btnBreakConn_Click);
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(256, 125);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 417);
			this.splitter1.TabIndex = 15;
			this.splitter1.TabStop = false;
			// 
			// panelMsgList
			// 
			this.panelMsgList.Controls.Add(this.MsgListView);
			this.panelMsgList.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelMsgList.Location = new System.Drawing.Point(259, 125);
			this.panelMsgList.Name = "panelMsgList";
			this.panelMsgList.Size = new System.Drawing.Size(560, 200);
			this.panelMsgList.TabIndex = 16;
			// 
			// splitter2
			// 
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter2.Location = new System.Drawing.Point(259, 325);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(560, 3);
			this.splitter2.TabIndex = 17;
			this.splitter2.TabStop = false;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.axWebBrowser);
			this.panel3.Controls.Add(this.panelMsgHeader);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(259, 328);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(560, 214);
			this.panel3.TabIndex = 18;
			// 
			// axWebBrowser
			// 
			this.axWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.axWebBrowser.Enabled = true;
			this.axWebBrowser.Location = new System.Drawing.Point(0, 64);
			this.axWebBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWebBrowser.OcxState")));
			this.axWebBrowser.Size = new System.Drawing.Size(560, 150);
			this.axWebBrowser.TabIndex = 9;
			// 
			// ctxmenEdit
			// 
			this.ctxmenEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menItCopyEdit,
			this.menuItem1,
			this.menItSelAllEdit});
			// 
			// menItCopyEdit
			// 
			this.menItCopyEdit.Index = 0;
			this.menItCopyEdit.Text = "";
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.Text = "-";
			// 
			// menItSelAllEdit
			// 
			this.menItSelAllEdit.Index = 2;
			this.menItSelAllEdit.Text = "";
			// 
			// timerAferMainLoadDo
			// 
			this.timerAferMainLoadDo.Tick += new System.EventHandler(this.timerAferMainLoadDo_Tick);
			// 
			// timerSessStartRemoteRequest
			// 
			this.timerSessStartRemoteRequest.Interval = 1000;
			this.timerSessStartRemoteRequest.Tick += new System.EventHandler(this.timerSessStartRemoteRequest_Tick);
			// 
			// timerCheckForAutoConnect
			// 
			this.timerCheckForAutoConnect.Enabled = true;
			this.timerCheckForAutoConnect.Interval = 1000;
			this.timerCheckForAutoConnect.Tick += new System.EventHandler(this.timerCheckForAutoConnect_Tick);
			// 
			// openFileDialog
			// 
			this.openFileDialog.RestoreDirectory = true;
			// 
			// tabControlMenu
			// 
			this.tabControlMenu.Controls.Add(this.tabPageMenuMain);
			this.tabControlMenu.Controls.Add(this.tabPageMenuService);
			this.tabControlMenu.Controls.Add(this.tabPageFolders);
			this.tabControlMenu.Dock = System.Windows.Forms.DockStyle.Top;
			this.tabControlMenu.Location = new System.Drawing.Point(0, 0);
			this.tabControlMenu.Name = "tabControlMenu";
			this.tabControlMenu.SelectedIndex = 0;
			this.tabControlMenu.Size = new System.Drawing.Size(819, 98);
			this.tabControlMenu.TabIndex = 19;
			// 
			// tabPageMenuMain
			// 
			this.tabPageMenuMain.Controls.Add(this.btnHelp);
			this.tabPageMenuMain.Controls.Add(this.toolStripMenuMain);
			this.tabPageMenuMain.Location = new System.Drawing.Point(4, 22);
			this.tabPageMenuMain.Name = "tabPageMenuMain";
			this.tabPageMenuMain.Size = new System.Drawing.Size(811, 72);
			this.tabPageMenuMain.TabIndex = 0;
			this.tabPageMenuMain.Text = "Main";
			this.tabPageMenuMain.UseVisualStyleBackColor = true;
			// 
			// btnHelp
			// 
			this.btnHelp.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnHelp.FlatAppearance.BorderSize = 0;
			this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnHelp.Image = global::mailer.Properties.Resources._1347610681_Help;
			this.btnHelp.Location = new System.Drawing.Point(771, 0);
			this.btnHelp.MaximumSize = new System.Drawing.Size(40, 40);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(40, 40);
			this.btnHelp.TabIndex = 3;
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click_1);
			// 
			// toolStripMenuMain
			// 
			this.toolStripMenuMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStripMenuMain.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.toolStripMenuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripBtnNewMessage,
			this.toolStripSeparator5,
			this.toolStripBtnReply,
			this.toolStripBtnReplyAll,
			this.toolStripBtnForward,
			this.toolStripSeparator6,
			this.toolStripBtnPrint,
			this.toolStripBtnDelete,
			this.toolStripSeparator7,
			this.toolStripSplitBtnDeliverHUB,
			this.toolStripSeparator8,
			this.toolStripBtnAddrBook,
			this.toolStripSeparator11,
			this.toolStripSplitBtnFilter});
			this.toolStripMenuMain.Location = new System.Drawing.Point(0, 0);
			this.toolStripMenuMain.Name = "toolStripMenuMain";
			this.toolStripMenuMain.Size = new System.Drawing.Size(811, 72);
			this.toolStripMenuMain.TabIndex = 2;
			this.toolStripMenuMain.Text = "toolStrip1";
			// 
			// toolStripBtnNewMessage
			// 
			this.toolStripBtnNewMessage.Image = global::mailer.Properties.Resources.newmsg;
			this.toolStripBtnNewMessage.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripBtnNewMessage.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripBtnNewMessage.Name = "toolStripBtnNewMessage";
			this.toolStripBtnNewMessage.Size = new System.Drawing.Size(36, 69);
			this.toolStripBtnNewMessage.Text = "New";
			this.toolStripBtnNewMessage.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripBtnNewMessage.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripBtnNewMessage.Click += new System.EventHandler(this.toolStripBtnNewMessage_Click_1);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(6, 72);
			// 
			// toolStripBtnReply
			// 
			this.toolStripBtnReply.Image = global::mailer.Properties.Resources.reply1;
			this.toolStripBtnReply.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripBtnReply.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripBtnReply.Name = "toolStripBtnReply";
			this.toolStripBtnReply.Size = new System.Drawing.Size(40, 69);
			this.toolStripBtnReply.Text = "Reply";
			this.toolStripBtnReply.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripBtnReply.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripBtnReply.Click += new System.EventHandler(this.toolStripBtnReply_Click_1);
			// 
			// toolStripBtnReplyAll
			// 
			this.toolStripBtnReplyAll.Image = global::mailer.Properties.Resources.replyall;
			this.toolStripBtnReplyAll.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripBtnReplyAll.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripBtnReplyAll.Name = "toolStripBtnReplyAll";
			this.toolStripBtnReplyAll.Size = new System.Drawing.Size(57, 69);
			this.toolStripBtnReplyAll.Text = "Reply All";
			this.toolStripBtnReplyAll.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripBtnReplyAll.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripBtnReplyAll.Click += new System.EventHandler(this.toolStripBtnReplyAll_Click_1);
			// 
			// toolStripBtnForward
			// 
			this.toolStripBtnForward.Image = global::mailer.Properties.Resources.forward;
			this.toolStripBtnForward.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripBtnForward.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripBtnForward.Name = "toolStripBtnForward";
			this.toolStripBtnForward.Size = new System.Drawing.Size(54, 69);
			this.toolStripBtnForward.Text = "Forward";
			this.toolStripBtnForward.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripBtnForward.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripBtnForward.Click += new System.EventHandler(this.toolStripBtnForward_Click_1);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			this.toolStripSeparator6.Size = new System.Drawing.Size(6, 72);
			// 
			// toolStripBtnPrint
			// 
			this.toolStripBtnPrint.Image = global::mailer.Properties.Resources.print1;
			this.toolStripBtnPrint.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripBtnPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripBtnPrint.Name = "toolStripBtnPrint";
			this.toolStripBtnPrint.Size = new System.Drawing.Size(36, 69);
			this.toolStripBtnPrint.Text = "Print";
			this.toolStripBtnPrint.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripBtnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripBtnPrint.Click += new System.EventHandler(this.toolStripBtnPrint_Click_1);
			// 
			// toolStripBtnDelete
			// 
			this.toolStripBtnDelete.Image = global::mailer.Properties.Resources.delete;
			this.toolStripBtnDelete.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripBtnDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripBtnDelete.Name = "toolStripBtnDelete";
			this.toolStripBtnDelete.Size = new System.Drawing.Size(44, 69);
			this.toolStripBtnDelete.Text = "Delete";
			this.toolStripBtnDelete.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripBtnDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripBtnDelete.Click += new System.EventHandler(this.toolStripBtnDelete_Click_1);
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			this.toolStripSeparator7.Size = new System.Drawing.Size(6, 72);
			// 
			// toolStripSplitBtnDeliverHUB
			// 
			this.toolStripSplitBtnDeliverHUB.Image = global::mailer.Properties.Resources.deliver;
			this.toolStripSplitBtnDeliverHUB.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripSplitBtnDeliverHUB.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripSplitBtnDeliverHUB.Name = "toolStripSplitBtnDeliverHUB";
			this.toolStripSplitBtnDeliverHUB.Size = new System.Drawing.Size(59, 69);
			this.toolStripSplitBtnDeliverHUB.Text = "Deliver";
			this.toolStripSplitBtnDeliverHUB.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripSplitBtnDeliverHUB.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripSplitBtnDeliverHUB.ButtonClick += new System.EventHandler(this.toolStripSplitBtnDeliverHUB_ButtonClick_1);
			this.toolStripSplitBtnDeliverHUB.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripSplitBtnDeliverHUB_DropDownItemClicked_1);
			// 
			// toolStripSeparator8
			// 
			this.toolStripSeparator8.Name = "toolStripSeparator8";
			this.toolStripSeparator8.Size = new System.Drawing.Size(6, 72);
			// 
			// toolStripBtnAddrBook
			// 
			this.toolStripBtnAddrBook.Image = global::mailer.Properties.Resources.adrbok;
			this.toolStripBtnAddrBook.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripBtnAddrBook.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripBtnAddrBook.Name = "toolStripBtnAddrBook";
			this.toolStripBtnAddrBook.Size = new System.Drawing.Size(58, 69);
			this.toolStripBtnAddrBook.Text = "Contacts";
			this.toolStripBtnAddrBook.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripBtnAddrBook.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripBtnAddrBook.Click += new System.EventHandler(this.toolStripBtnAddrBook_Click_1);
			// 
			// toolStripSeparator11
			// 
			this.toolStripSeparator11.Name = "toolStripSeparator11";
			this.toolStripSeparator11.Size = new System.Drawing.Size(6, 72);
			// 
			// toolStripSplitBtnFilter
			// 
			this.toolStripSplitBtnFilter.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripMenItCancelFilter1,
			this.toolStripSeparator13,
			this.toolStripMenItCreateNewFilter,
			this.toolStripMenItAddSenderFilter,
			this.toolStripMenItAddSubjectFilter});
			this.toolStripSplitBtnFilter.Image = global::mailer.Properties.Resources._1348639545_filter_data;
			this.toolStripSplitBtnFilter.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripSplitBtnFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripSplitBtnFilter.Name = "toolStripSplitBtnFilter";
			this.toolStripSplitBtnFilter.Size = new System.Drawing.Size(49, 69);
			this.toolStripSplitBtnFilter.Text = "Filter";
			this.toolStripSplitBtnFilter.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripSplitBtnFilter.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripSplitBtnFilter.ButtonClick += new System.EventHandler(this.toolStripSplitBtnFilter_ButtonClick);
			this.toolStripSplitBtnFilter.DropDownOpening += new System.EventHandler(this.toolStripSplitBtnFilter_DropDownOpening);
			// 
			// toolStripMenItCancelFilter1
			// 
			this.toolStripMenItCancelFilter1.Name = "toolStripMenItCancelFilter1";
			this.toolStripMenItCancelFilter1.Size = new System.Drawing.Size(236, 22);
			this.toolStripMenItCancelFilter1.Text = "Cancel filter";
			this.toolStripMenItCancelFilter1.Click += new System.EventHandler(this.toolStripMenItCnacelFilter1_Click);
			// 
			// toolStripSeparator13
			// 
			this.toolStripSeparator13.Name = "toolStripSeparator13";
			this.toolStripSeparator13.Size = new System.Drawing.Size(233, 6);
			// 
			// toolStripMenItCreateNewFilter
			// 
			this.toolStripMenItCreateNewFilter.Name = "toolStripMenItCreateNewFilter";
			this.toolStripMenItCreateNewFilter.Size = new System.Drawing.Size(236, 22);
			this.toolStripMenItCreateNewFilter.Text = "Create incoming filter";
			this.toolStripMenItCreateNewFilter.Click += new System.EventHandler(this.toolStripMenItCreateNewFilter_Click);
			// 
			// toolStripMenItAddSenderFilter
			// 
			this.toolStripMenItAddSenderFilter.Name = "toolStripMenItAddSenderFilter";
			this.toolStripMenItAddSenderFilter.Size = new System.Drawing.Size(236, 22);
			this.toolStripMenItAddSenderFilter.Text = "Add sender(s) to existing Filter";
			this.toolStripMenItAddSenderFilter.Click += new System.EventHandler(this.toolStripMenItAddSenderFilter_Click);
			// 
			// toolStripMenItAddSubjectFilter
			// 
			this.toolStripMenItAddSubjectFilter.Name = "toolStripMenItAddSubjectFilter";
			this.toolStripMenItAddSubjectFilter.Size = new System.Drawing.Size(236, 22);
			this.toolStripMenItAddSubjectFilter.Text = "Add subject(s) to existing Filter";
			this.toolStripMenItAddSubjectFilter.Click += new System.EventHandler(this.toolStripMenItAddSubjectFilter_Click);
			// 
			// tabPageMenuService
			// 
			this.tabPageMenuService.Controls.Add(this.btnHelp1);
			this.tabPageMenuService.Controls.Add(this.toolStripMenuService);
			this.tabPageMenuService.Location = new System.Drawing.Point(4, 22);
			this.tabPageMenuService.Name = "tabPageMenuService";
			this.tabPageMenuService.Size = new System.Drawing.Size(811, 72);
			this.tabPageMenuService.TabIndex = 1;
			this.tabPageMenuService.Text = "Service";
			this.tabPageMenuService.UseVisualStyleBackColor = true;
			// 
			// btnHelp1
			// 
			this.btnHelp1.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnHelp1.FlatAppearance.BorderSize = 0;
			this.btnHelp1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnHelp1.Image = global::mailer.Properties.Resources._1347610681_Help;
			this.btnHelp1.Location = new System.Drawing.Point(771, 0);
			this.btnHelp1.MaximumSize = new System.Drawing.Size(40, 40);
			this.btnHelp1.Name = "btnHelp1";
			this.btnHelp1.Size = new System.Drawing.Size(40, 40);
			this.btnHelp1.TabIndex = 4;
			this.btnHelp1.UseVisualStyleBackColor = true;
			this.btnHelp1.Click += new System.EventHandler(this.btnHelp1_Click);
			// 
			// toolStripMenuService
			// 
			this.toolStripMenuService.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStripMenuService.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.toolStripMenuService.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripBtnPreview,
			this.toolStripBtnAccess,
			this.toolStripBtnAccountEmails,
			this.toolStripSeparator2,
			this.toolStripSplitBtnConfig,
			this.toolStripBtnProperties,
			this.toolStripDropDownBtnLang,
			this.toolStripSeparator9,
			this.toolStripSplitBtnEvents});
			this.toolStripMenuService.Location = new System.Drawing.Point(0, 0);
			this.toolStripMenuService.Name = "toolStripMenuService";
			this.toolStripMenuService.Padding = new System.Windows.Forms.Padding(0);
			this.toolStripMenuService.Size = new System.Drawing.Size(811, 72);
			this.toolStripMenuService.TabIndex = 0;
			this.toolStripMenuService.Text = "toolStrip1";
			// 
			// toolStripBtnPreview
			// 
			this.toolStripBtnPreview.Image = global::mailer.Properties.Resources.preview;
			this.toolStripBtnPreview.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripBtnPreview.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripBtnPreview.Name = "toolStripBtnPreview";
			this.toolStripBtnPreview.Size = new System.Drawing.Size(106, 69);
			this.toolStripBtnPreview.Text = "Messages preview";
			this.toolStripBtnPreview.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripBtnPreview.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripBtnPreview.Click += new System.EventHandler(this.toolStripBtnPreview_Click);
			// 
			// toolStripBtnAccess
			// 
			this.toolStripBtnAccess.Image = global::mailer.Properties.Resources.emailaccess;
			this.toolStripBtnAccess.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripBtnAccess.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripBtnAccess.Name = "toolStripBtnAccess";
			this.toolStripBtnAccess.Size = new System.Drawing.Size(89, 69);
			this.toolStripBtnAccess.Text = "Internet access";
			this.toolStripBtnAccess.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripBtnAccess.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripBtnAccess.Click += new System.EventHandler(this.toolStripBtnAccess_Click);
			// 
			// toolStripBtnAccountEmails
			// 
			this.toolStripBtnAccountEmails.Image = global::mailer.Properties.Resources.account_emails1;
			this.toolStripBtnAccountEmails.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripBtnAccountEmails.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripBtnAccountEmails.Name = "toolStripBtnAccountEmails";
			this.toolStripBtnAccountEmails.Size = new System.Drawing.Size(93, 69);
			this.toolStripBtnAccountEmails.Text = "Account Emails";
			this.toolStripBtnAccountEmails.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripBtnAccountEmails.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripBtnAccountEmails.Click += new System.EventHandler(this.toolStripBtnAccountEmails_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 72);
			// 
			// toolStripSplitBtnConfig
			// 
			this.toolStripSplitBtnConfig.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripMenItConfig,
			this.toolStripSeparator3,
			this.toolStripCmboxComperssLevel});
			this.toolStripSplitBtnConfig.Image = global::mailer.Properties.Resources.config;
			this.toolStripSplitBtnConfig.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripSplitBtnConfig.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripSplitBtnConfig.Name = "toolStripSplitBtnConfig";
			this.toolStripSplitBtnConfig.Size = new System.Drawing.Size(97, 69);
			this.toolStripSplitBtnConfig.Text = "Configuration";
			this.toolStripSplitBtnConfig.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripSplitBtnConfig.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripSplitBtnConfig.ButtonClick += new System.EventHandler(this.toolStripSplitBtnConfig_ButtonClick);
			// 
			// toolStripMenItConfig
			// 
			this.toolStripMenItConfig.Name = "toolStripMenItConfig";
			this.toolStripMenItConfig.Size = new System.Drawing.Size(181, 22);
			this.toolStripMenItConfig.Text = "Load from text file";
			this.toolStripMenItConfig.Click += new System.EventHandler(this.toolStripMenItConfig_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(178, 6);
			// 
			// toolStripCmboxComperssLevel
			// 
			this.toolStripCmboxComperssLevel.AutoToolTip = true;
			this.toolStripCmboxComperssLevel.Name = "toolStripCmboxComperssLevel";
			this.toolStripCmboxComperssLevel.Size = new System.Drawing.Size(121, 23);
			this.toolStripCmboxComperssLevel.SelectedIndexChanged += new System.EventHandler(this.toolStripCmboxComperssLevel_SelectedIndexChanged);
			// 
			// toolStripBtnProperties
			// 
			this.toolStripBtnProperties.Image = global::mailer.Properties.Resources.properties;
			this.toolStripBtnProperties.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripBtnProperties.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripBtnProperties.Name = "toolStripBtnProperties";
			this.toolStripBtnProperties.Size = new System.Drawing.Size(64, 69);
			this.toolStripBtnProperties.Text = "Properties";
			this.toolStripBtnProperties.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripBtnProperties.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripBtnProperties.Click += new System.EventHandler(this.toolStripBtnProperties_Click);
			// 
			// toolStripDropDownBtnLang
			// 
			this.toolStripDropDownBtnLang.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripMenItLangEng,
			this.toolStripMenItLangRus,
			this.toolStripMenItLangKor});
			this.toolStripDropDownBtnLang.Image = global::mailer.Properties.Resources._1347610581_Russian_Federation;
			this.toolStripDropDownBtnLang.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripDropDownBtnLang.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripDropDownBtnLang.Name = "toolStripDropDownBtnLang";
			this.toolStripDropDownBtnLang.Size = new System.Drawing.Size(72, 69);
			this.toolStripDropDownBtnLang.Text = "Language";
			this.toolStripDropDownBtnLang.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripDropDownBtnLang.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripDropDownBtnLang.ToolTipText = "language";
			this.toolStripDropDownBtnLang.Click += new System.EventHandler(this.toolStripDropDownBtnLang_Click);
			// 
			// toolStripMenItLangEng
			// 
			this.toolStripMenItLangEng.Name = "toolStripMenItLangEng";
			this.toolStripMenItLangEng.Size = new System.Drawing.Size(114, 22);
			this.toolStripMenItLangEng.Text = "English";
			this.toolStripMenItLangEng.Click += new System.EventHandler(this.toolStripMenItLangEng_Click);
			// 
			// toolStripMenItLangRus
			// 
			this.toolStripMenItLangRus.Name = "toolStripMenItLangRus";
			this.toolStripMenItLangRus.Size = new System.Drawing.Size(114, 22);
			this.toolStripMenItLangRus.Text = "Russian";
			this.toolStripMenItLangRus.Click += new System.EventHandler(this.toolStripMenItLangRus_Click);
			// 
			// toolStripMenItLangKor
			// 
			this.toolStripMenItLangKor.Name = "toolStripMenItLangKor";
			this.toolStripMenItLangKor.Size = new System.Drawing.Size(114, 22);
			this.toolStripMenItLangKor.Text = "Korean";
			this.toolStripMenItLangKor.Click += new System.EventHandler(this.toolStripMenItLangKor_Click);
			// 
			// toolStripSeparator9
			// 
			this.toolStripSeparator9.Name = "toolStripSeparator9";
			this.toolStripSeparator9.Size = new System.Drawing.Size(6, 72);
			// 
			// toolStripSplitBtnEvents
			// 
			this.toolStripSplitBtnEvents.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripCmboxLogLevel,
			this.toolStripMenItLatestLog,
			this.toolStripSeparator10,
			this.toolStripMenItLatestConnections});
			this.toolStripSplitBtnEvents.Image = global::mailer.Properties.Resources.events_new;
			this.toolStripSplitBtnEvents.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripSplitBtnEvents.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripSplitBtnEvents.Name = "toolStripSplitBtnEvents";
			this.toolStripSplitBtnEvents.Size = new System.Drawing.Size(121, 69);
			this.toolStripSplitBtnEvents.Text = "Application Events";
			this.toolStripSplitBtnEvents.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripSplitBtnEvents.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripSplitBtnEvents.ButtonClick += new System.EventHandler(this.toolStripSplitBtnEvents_ButtonClick);
			// 
			// toolStripCmboxLogLevel
			// 
			this.toolStripCmboxLogLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.toolStripCmboxLogLevel.Name = "toolStripCmboxLogLevel";
			this.toolStripCmboxLogLevel.Size = new System.Drawing.Size(121, 23);
			this.toolStripCmboxLogLevel.SelectedIndexChanged += new System.EventHandler(this.toolStripCmboxLogLevel_SelectedIndexChanged);
			// 
			// toolStripMenItLatestLog
			// 
			this.toolStripMenItLatestLog.Name = "toolStripMenItLatestLog";
			this.toolStripMenItLatestLog.Size = new System.Drawing.Size(181, 22);
			this.toolStripMenItLatestLog.Text = "Latest Log";
			this.toolStripMenItLatestLog.Click += new System.EventHandler(this.toolStripMenItLatestLog_Click);
			// 
			// toolStripSeparator10
			// 
			this.toolStripSeparator10.Name = "toolStripSeparator10";
			this.toolStripSeparator10.Size = new System.Drawing.Size(178, 6);
			// 
			// toolStripMenItLatestConnections
			// 
			this.toolStripMenItLatestConnections.Name = "toolStripMenItLatestConnections";
			this.toolStripMenItLatestConnections.Size = new System.Drawing.Size(181, 22);
			this.toolStripMenItLatestConnections.Text = "Latest Connections";
			this.toolStripMenItLatestConnections.Click += new System.EventHandler(this.toolStripMenItLatestConnections_Click);
			// 
			// tabPageFolders
			// 
			this.tabPageFolders.Controls.Add(this.btnHelp2);
			this.tabPageFolders.Controls.Add(this.toolStripFoldersMenu);
			this.tabPageFolders.Location = new System.Drawing.Point(4, 22);
			this.tabPageFolders.Name = "tabPageFolders";
			this.tabPageFolders.Size = new System.Drawing.Size(811, 72);
			this.tabPageFolders.TabIndex = 2;
			this.tabPageFolders.Text = "Folders";
			this.tabPageFolders.UseVisualStyleBackColor = true;
			// 
			// btnHelp2
			// 
			this.btnHelp2.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnHelp2.FlatAppearance.BorderSize = 0;
			this.btnHelp2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnHelp2.Image = global::mailer.Properties.Resources._1347610681_Help;
			this.btnHelp2.Location = new System.Drawing.Point(771, 0);
			this.btnHelp2.MaximumSize = new System.Drawing.Size(40, 40);
			this.btnHelp2.Name = "btnHelp2";
			this.btnHelp2.Size = new System.Drawing.Size(40, 40);
			this.btnHelp2.TabIndex = 4;
			this.btnHelp2.UseVisualStyleBackColor = true;
			this.btnHelp2.Click += new System.EventHandler(this.btnHelp2_Click);
			// 
			// toolStripFoldersMenu
			// 
			this.toolStripFoldersMenu.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStripFoldersMenu.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.toolStripFoldersMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripBtnFolderCreate,
			this.toolStripSeparator1,
			this.toolStripBtnFolderRename,
			this.toolStripBtnFolderMove,
			this.toolStripSeparator4,
			this.toolStripBtnFolderDelete,
			this.toolStripSeparator12,
			this.toolStripSplitBtnFilter1});
			this.toolStripFoldersMenu.Location = new System.Drawing.Point(0, 0);
			this.toolStripFoldersMenu.Name = "toolStripFoldersMenu";
			this.toolStripFoldersMenu.Padding = new System.Windows.Forms.Padding(0);
			this.toolStripFoldersMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			this.toolStripFoldersMenu.Size = new System.Drawing.Size(811, 72);
			this.toolStripFoldersMenu.TabIndex = 0;
			this.toolStripFoldersMenu.Text = "toolStrip1";
			// 
			// toolStripBtnFolderCreate
			// 
			this.toolStripBtnFolderCreate.Image = global::mailer.Properties.Resources.folder_create;
			this.toolStripBtnFolderCreate.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripBtnFolderCreate.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripBtnFolderCreate.Name = "toolStripBtnFolderCreate";
			this.toolStripBtnFolderCreate.Size = new System.Drawing.Size(81, 69);
			this.toolStripBtnFolderCreate.Text = "Create Folder";
			this.toolStripBtnFolderCreate.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripBtnFolderCreate.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripBtnFolderCreate.Click += new System.EventHandler(this.toolStripBtnFolderCreate_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 72);
			// 
			// toolStripBtnFolderRename
			// 
			this.toolStripBtnFolderRename.Image = global::mailer.Properties.Resources.folder_rename;
			this.toolStripBtnFolderRename.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripBtnFolderRename.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripBtnFolderRename.Name = "toolStripBtnFolderRename";
			this.toolStripBtnFolderRename.Size = new System.Drawing.Size(90, 69);
			this.toolStripBtnFolderRename.Text = "Rename Folder";
			this.toolStripBtnFolderRename.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripBtnFolderRename.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripBtnFolderRename.Click += new System.EventHandler(this.toolStripBtnFolderRename_Click);
			// 
			// toolStripBtnFolderMove
			// 
			this.toolStripBtnFolderMove.Image = global::mailer.Properties.Resources.folder_move;
			this.toolStripBtnFolderMove.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripBtnFolderMove.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripBtnFolderMove.Name = "toolStripBtnFolderMove";
			this.toolStripBtnFolderMove.Size = new System.Drawing.Size(77, 69);
			this.toolStripBtnFolderMove.Text = "Move Folder";
			this.toolStripBtnFolderMove.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripBtnFolderMove.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripBtnFolderMove.Click += new System.EventHandler(this.toolStripBtnFolderMove_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(6, 72);
			// 
			// toolStripBtnFolderDelete
			// 
			this.toolStripBtnFolderDelete.Image = global::mailer.Properties.Resources.delete;
			this.toolStripBtnFolderDelete.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripBtnFolderDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripBtnFolderDelete.Name = "toolStripBtnFolderDelete";
			this.toolStripBtnFolderDelete.Size = new System.Drawing.Size(80, 69);
			this.toolStripBtnFolderDelete.Text = "Delete Folder";
			this.toolStripBtnFolderDelete.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripBtnFolderDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripBtnFolderDelete.Click += new System.EventHandler(this.toolStripBtnFolderDelete_Click);
			// 
			// toolStripSeparator12
			// 
			this.toolStripSeparator12.Name = "toolStripSeparator12";
			this.toolStripSeparator12.Size = new System.Drawing.Size(6, 72);
			// 
			// toolStripSplitBtnFilter1
			// 
			this.toolStripSplitBtnFilter1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripMenItCnacelFilter1,
			this.toolStripSeparator14,
			this.toolStripMenItCreateNewFilter1,
			this.toolStripMenItAddSenderFilter1,
			this.toolStripMenItAddSubjectFilter1});
			this.toolStripSplitBtnFilter1.Image = global::mailer.Properties.Resources._1348639545_filter_data;
			this.toolStripSplitBtnFilter1.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toolStripSplitBtnFilter1.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripSplitBtnFilter1.Name = "toolStripSplitBtnFilter1";
			this.toolStripSplitBtnFilter1.Size = new System.Drawing.Size(49, 69);
			this.toolStripSplitBtnFilter1.Text = "Filter";
			this.toolStripSplitBtnFilter1.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolStripSplitBtnFilter1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripSplitBtnFilter1.ButtonClick += new System.EventHandler(this.toolStripSplitBtnFilter1_ButtonClick);
			this.toolStripSplitBtnFilter1.DropDownOpening += new System.EventHandler(this.ToolStripSplitButton_DropDownOpening);
			// 
			// toolStripMenItCnacelFilter1
			// 
			this.toolStripMenItCnacelFilter1.Name = "toolStripMenItCnacelFilter1";
			this.toolStripMenItCnacelFilter1.Size = new System.Drawing.Size(236, 22);
			this.toolStripMenItCnacelFilter1.Text = "Cancel Filter";
			this.toolStripMenItCnacelFilter1.Click += new System.EventHandler(this.toolStripMenItCnacelFilter1_Click);
			// 
			// toolStripSeparator14
			// 
			this.toolStripSeparator14.Name = "toolStripSeparator14";
			this.toolStripSeparator14.Size = new System.Drawing.Size(233, 6);
			// 
			// toolStripMenItCreateNewFilter1
			// 
			this.toolStripMenItCreateNewFilter1.Name = "toolStripMenItCreateNewFilter1";
			this.toolStripMenItCreateNewFilter1.Size = new System.Drawing.Size(236, 22);
			this.toolStripMenItCreateNewFilter1.Text = "Create incoming filter";
			this.toolStripMenItCreateNewFilter1.Click += new System.EventHandler(this.toolStripMenItCreateNewFilter1_Click);
			// 
			// toolStripMenItAddSenderFilter1
			// 
			this.toolStripMenItAddSenderFilter1.Name = "toolStripMenItAddSenderFilter1";
			this.toolStripMenItAddSenderFilter1.Size = new System.Drawing.Size(236, 22);
			this.toolStripMenItAddSenderFilter1.Text = "Add sender(s) to existing Filter";
			this.toolStripMenItAddSenderFilter1.Click += new System.EventHandler(this.toolStripMenItAddSenderFilter1_Click);
			// 
			// toolStripMenItAddSubjectFilter1
			// 
			this.toolStripMenItAddSubjectFilter1.Name = "toolStripMenItAddSubjectFilter1";
			this.toolStripMenItAddSubjectFilter1.Size = new System.Drawing.Size(236, 22);
			this.toolStripMenItAddSubjectFilter1.Text = "Add subject(s) to existing Filter";
			this.toolStripMenItAddSubjectFilter1.Click += new System.EventHandler(this.toolStripMenItAddSubjectFilter1_Click);
			// 
			// toolTipReportText
			// 
			this.toolTipReportText.AutomaticDelay = 200;
			// 
			// toolTipRelatedMessage
			// 
			this.toolTipRelatedMessage.AutomaticDelay = 200;
			// 
			// Mailer
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(819, 542);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.splitter2);
			this.Controls.Add(this.panelMsgList);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.panelFldTree);
			this.Controls.Add(this.panelStatus);
			this.Controls.Add(this.rtbPrint);
			this.Controls.Add(this.tabControlMenu);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.MinimumSize = new System.Drawing.Size(712, 580);
			this.Name = "Mailer";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "FleetMail";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Mailer_Closing);
			this.Load += new System.EventHandler(this.Mailer_Load);
			this.LocationChanged += new System.EventHandler(this.Mailer_LocationChanged);
			this.panelMsgHeader.ResumeLayout(false);
			this.panelStatus.ResumeLayout(false);
			this.panelFolderStat.ResumeLayout(false);
			this.panelFldTree.ResumeLayout(false);
			this.panelTransfStat.ResumeLayout(false);
			this.tabCtrlTransfStat.ResumeLayout(false);
			this.tabPageTransfStatTransfer.ResumeLayout(false);
			this.panelTransfStatSend.ResumeLayout(false);
			this.grBoxTransfStatBytes1.ResumeLayout(false);
			this.grBoxTransfStatBytes1.PerformLayout();
			this.grBoxTransfStatMessages1.ResumeLayout(false);
			this.grBoxTransfStatMessages1.PerformLayout();
			this.panelTransfStatRecv.ResumeLayout(false);
			this.grBoxTransfStatBytes.ResumeLayout(false);
			this.grBoxTransfStatBytes.PerformLayout();
			this.grBoxTransfStatMessages.ResumeLayout(false);
			this.grBoxTransfStatMessages.PerformLayout();
			this.tabPageTransfStatUncompr.ResumeLayout(false);
			this.grBoxTransfStatBytesUncompr.ResumeLayout(false);
			this.grBoxTransfStatBytesUncompr.PerformLayout();
			this.grTransfStatBoxMsgUncompr.ResumeLayout(false);
			this.grTransfStatBoxMsgUncompr.PerformLayout();
			this.panelTransfStat1.ResumeLayout(false);
			this.panelMsgList.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.axWebBrowser)).EndInit();
			this.tabControlMenu.ResumeLayout(false);
			this.tabPageMenuMain.ResumeLayout(false);
			this.tabPageMenuMain.PerformLayout();
			this.toolStripMenuMain.ResumeLayout(false);
			this.toolStripMenuMain.PerformLayout();
			this.tabPageMenuService.ResumeLayout(false);
			this.tabPageMenuService.PerformLayout();
			this.toolStripMenuService.ResumeLayout(false);
			this.toolStripMenuService.PerformLayout();
			this.tabPageFolders.ResumeLayout(false);
			this.tabPageFolders.PerformLayout();
			this.toolStripFoldersMenu.ResumeLayout(false);
			this.toolStripFoldersMenu.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
