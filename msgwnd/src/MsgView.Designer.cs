namespace msgwnd
{
    partial class MsgView
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MsgView));
            System.Configuration.AppSettingsReader configurationAppSettings = new System.Configuration.AppSettingsReader();
            this.imgListFiles = new System.Windows.Forms.ImageList(this.components);
            this.imgListToolBar = new System.Windows.Forms.ImageList(this.components);
            this.ctxMenuSelectedAddr = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToAddressBookToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyAddrToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxMenuAttach = new System.Windows.Forms.ContextMenu();
            this.menItctxOpenAttach = new System.Windows.Forms.MenuItem();
            this.menItctxSaveAttach = new System.Windows.Forms.MenuItem();
            this.menItctxSaveAllAttach = new System.Windows.Forms.MenuItem();
            this.ctxMenuCopy = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printDocument = new System.Drawing.Printing.PrintDocument();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.printDialog = new System.Windows.Forms.PrintDialog();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
            this.mItemFile = new System.Windows.Forms.MenuItem();
            this.menItSend = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menItSaveDraft = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menItClose = new System.Windows.Forms.MenuItem();
            this.mItemEdit = new System.Windows.Forms.MenuItem();
            this.menItEditUndo = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.menItEditCut = new System.Windows.Forms.MenuItem();
            this.menItEditCopy = new System.Windows.Forms.MenuItem();
            this.menItEditPast = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menItEditSelAll = new System.Windows.Forms.MenuItem();
            this.mItemService = new System.Windows.Forms.MenuItem();
            this.menItAddAttach = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menItSetHighPrior = new System.Windows.Forms.MenuItem();
            this.menItRequestRead = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.menItSelRcps = new System.Windows.Forms.MenuItem();
            this.menuItemSelectFont = new System.Windows.Forms.MenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripBtnDrafts = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripBtnSend = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripBtnCut = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnCopy = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnPast = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnUndo = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripBtnAttach = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripBtnHighImportance = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnRequestRead = new System.Windows.Forms.ToolStripButton();
            this.panelFrom = new System.Windows.Forms.Panel();
            this.lblRequesRead = new System.Windows.Forms.Label();
            this.lblImportHigh = new System.Windows.Forms.Label();
            this.cboxFrom = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblFrom = new System.Windows.Forms.Label();
            this.panelTo = new System.Windows.Forms.Panel();
            this.rtbTo = new System.Windows.Forms.RichTextBox();
            this.panelToLeft2 = new System.Windows.Forms.Panel();
            this.panelToLeft1 = new System.Windows.Forms.Panel();
            this.panelLeftTo = new System.Windows.Forms.Panel();
            this.btnTo = new System.Windows.Forms.Button();
            this.panelCC = new System.Windows.Forms.Panel();
            this.rtbCC = new System.Windows.Forms.RichTextBox();
            this.panelCCLeft2 = new System.Windows.Forms.Panel();
            this.panelCCLeft1 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.btnCC = new System.Windows.Forms.Button();
            this.panelSubject = new System.Windows.Forms.Panel();
            this.tbSubject = new System.Windows.Forms.TextBox();
            this.panelSubjLeft2 = new System.Windows.Forms.Panel();
            this.panelSubjLeft1 = new System.Windows.Forms.Panel();
            this.panelSubjLeft = new System.Windows.Forms.Panel();
            this.lblSubject = new System.Windows.Forms.Label();
            this.panelAttach = new System.Windows.Forms.Panel();
            this.lvAttach = new System.Windows.Forms.ListView();
            this.panelLeftAttach = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.rtbMsgBody = new RichTextExLib.RichTextBoxEx();
            this.ctxMenuSelectedAddr.SuspendLayout();
            this.ctxMenuCopy.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.panelFrom.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panelTo.SuspendLayout();
            this.panelLeftTo.SuspendLayout();
            this.panelCC.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panelSubject.SuspendLayout();
            this.panelSubjLeft.SuspendLayout();
            this.panelAttach.SuspendLayout();
            this.panelLeftAttach.SuspendLayout();
            this.SuspendLayout();
            // 
            // imgListFiles
            // 
            this.imgListFiles.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListFiles.ImageStream")));
            this.imgListFiles.TransparentColor = System.Drawing.Color.Transparent;
            this.imgListFiles.Images.SetKeyName(0, "msg_read_forwarded_deliv.bmp");
            // 
            // imgListToolBar
            // 
            this.imgListToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListToolBar.ImageStream")));
            this.imgListToolBar.TransparentColor = System.Drawing.Color.Transparent;
            this.imgListToolBar.Images.SetKeyName(0, "");
            this.imgListToolBar.Images.SetKeyName(1, "");
            this.imgListToolBar.Images.SetKeyName(2, "");
            this.imgListToolBar.Images.SetKeyName(3, "");
            this.imgListToolBar.Images.SetKeyName(4, "");
            this.imgListToolBar.Images.SetKeyName(5, "");
            this.imgListToolBar.Images.SetKeyName(6, "");
            this.imgListToolBar.Images.SetKeyName(7, "events.ico");
            this.imgListToolBar.Images.SetKeyName(8, "open.ico");
            // 
            // ctxMenuSelectedAddr
            // 
            this.ctxMenuSelectedAddr.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToAddressBookToolStripMenuItem,
            this.copyAddrToolStripMenuItem});
            this.ctxMenuSelectedAddr.Name = "ctxMenuSelectedAddr";
            this.ctxMenuSelectedAddr.Size = new System.Drawing.Size(186, 48);
            // 
            // addToAddressBookToolStripMenuItem
            // 
            this.addToAddressBookToolStripMenuItem.Name = "addToAddressBookToolStripMenuItem";
            this.addToAddressBookToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.addToAddressBookToolStripMenuItem.Text = ((string)(configurationAppSettings.GetValue("addToAddressBookToolStripMenuItem.Text", typeof(string))));
            // 
            // copyAddrToolStripMenuItem
            // 
            this.copyAddrToolStripMenuItem.Name = "copyAddrToolStripMenuItem";
            this.copyAddrToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.copyAddrToolStripMenuItem.Text = ((string)(configurationAppSettings.GetValue("copyAddrToolStripMenuItem.Text", typeof(string))));
            // 
            // ctxMenuAttach
            // 
            this.ctxMenuAttach.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menItctxOpenAttach,
            this.menItctxSaveAttach,
            this.menItctxSaveAllAttach});
            // 
            // menItctxOpenAttach
            // 
            this.menItctxOpenAttach.Index = 0;
            this.menItctxOpenAttach.Text = ((string)(configurationAppSettings.GetValue("ctxItOpenAttach.Text", typeof(string))));
            // 
            // menItctxSaveAttach
            // 
            this.menItctxSaveAttach.Index = 1;
            this.menItctxSaveAttach.Text = ((string)(configurationAppSettings.GetValue("menItctxSaveAttach.Text", typeof(string))));
            // 
            // menItctxSaveAllAttach
            // 
            this.menItctxSaveAllAttach.Index = 2;
            this.menItctxSaveAllAttach.Text = ((string)(configurationAppSettings.GetValue("menItctxSaveAllAttach.Text", typeof(string))));
            // 
            // ctxMenuCopy
            // 
            this.ctxMenuCopy.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.selectAllToolStripMenuItem});
            this.ctxMenuCopy.Name = "ctxMenuCopy";
            this.ctxMenuCopy.Size = new System.Drawing.Size(123, 48);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
            this.copyToolStripMenuItem.Text = ((string)(configurationAppSettings.GetValue("copyAddrToolStripMenuItem.Text", typeof(string))));
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
            this.selectAllToolStripMenuItem.Text = ((string)(configurationAppSettings.GetValue("selectAllToolStripMenuItem.Text", typeof(string))));
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "txt";
            // 
            // printDialog
            // 
            this.printDialog.Document = this.printDocument;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "msg_delivOK.bmp");
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mItemFile,
            this.mItemEdit,
            this.mItemService});
            // 
            // mItemFile
            // 
            this.mItemFile.Index = 0;
            this.mItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menItSend,
            this.menuItem2,
            this.menItSaveDraft,
            this.menuItem7,
            this.menItClose});
            this.mItemFile.Text = ((string)(configurationAppSettings.GetValue("mItemFile.Text", typeof(string))));
            // 
            // menItSend
            // 
            this.menItSend.Index = 0;
            this.menItSend.Text = ((string)(configurationAppSettings.GetValue("tbBtnSend.Text", typeof(string))));
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 1;
            this.menuItem2.Text = "-";
            // 
            // menItSaveDraft
            // 
            this.menItSaveDraft.Index = 2;
            this.menItSaveDraft.Text = ((string)(configurationAppSettings.GetValue("menItSaveDraft.Text", typeof(string))));
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 3;
            this.menuItem7.Text = "-";
            // 
            // menItClose
            // 
            this.menItClose.Index = 4;
            this.menItClose.Text = ((string)(configurationAppSettings.GetValue("menItClose.Text", typeof(string))));
            // 
            // mItemEdit
            // 
            this.mItemEdit.Index = 1;
            this.mItemEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menItEditUndo,
            this.menuItem8,
            this.menItEditCut,
            this.menItEditCopy,
            this.menItEditPast,
            this.menuItem5,
            this.menItEditSelAll});
            this.mItemEdit.Text = ((string)(configurationAppSettings.GetValue("mItemEdit.Text", typeof(string))));
            // 
            // menItEditUndo
            // 
            this.menItEditUndo.Index = 0;
            this.menItEditUndo.Text = ((string)(configurationAppSettings.GetValue("menItEditUndo.Text", typeof(string))));
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 1;
            this.menuItem8.Text = "-";
            // 
            // menItEditCut
            // 
            this.menItEditCut.Index = 2;
            this.menItEditCut.Text = ((string)(configurationAppSettings.GetValue("menItCutEdit.Text", typeof(string))));
            // 
            // menItEditCopy
            // 
            this.menItEditCopy.Index = 3;
            this.menItEditCopy.Text = ((string)(configurationAppSettings.GetValue("menItCopyEdit.Text", typeof(string))));
            // 
            // menItEditPast
            // 
            this.menItEditPast.Index = 4;
            this.menItEditPast.Text = ((string)(configurationAppSettings.GetValue("menItPastEdit.Text", typeof(string))));
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 5;
            this.menuItem5.Text = "-";
            // 
            // menItEditSelAll
            // 
            this.menItEditSelAll.Index = 6;
            this.menItEditSelAll.Text = ((string)(configurationAppSettings.GetValue("menItSelAllEdit.Text", typeof(string))));
            // 
            // mItemService
            // 
            this.mItemService.Index = 2;
            this.mItemService.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menItAddAttach,
            this.menuItem3,
            this.menItSetHighPrior,
            this.menItRequestRead,
            this.menuItem10,
            this.menItSelRcps,
            this.menuItemSelectFont});
            this.mItemService.Text = ((string)(configurationAppSettings.GetValue("mItemService.Text", typeof(string))));
            // 
            // menItAddAttach
            // 
            this.menItAddAttach.Index = 0;
            this.menItAddAttach.Text = ((string)(configurationAppSettings.GetValue("menItAddAttach.Text", typeof(string))));
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 1;
            this.menuItem3.Text = "-";
            // 
            // menItSetHighPrior
            // 
            this.menItSetHighPrior.Index = 2;
            this.menItSetHighPrior.Text = ((string)(configurationAppSettings.GetValue("menItSetHighPrior.Text", typeof(string))));
            // 
            // menItRequestRead
            // 
            this.menItRequestRead.Index = 3;
            this.menItRequestRead.Text = ((string)(configurationAppSettings.GetValue("menItRequestRead.Text", typeof(string))));
            // 
            // menuItem10
            // 
            this.menuItem10.Index = 4;
            this.menuItem10.Text = "-";
            // 
            // menItSelRcps
            // 
            this.menItSelRcps.Index = 5;
            this.menItSelRcps.Text = ((string)(configurationAppSettings.GetValue("menItSelRcps.Text", typeof(string))));
            // 
            // menuItemSelectFont
            // 
            this.menuItemSelectFont.Index = 6;
            this.menuItemSelectFont.Text = ((string)(configurationAppSettings.GetValue("menuItemSelectFont.Text", typeof(string))));
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripBtnDrafts,
            this.toolStripSeparator1,
            this.toolStripBtnSend,
            this.toolStripSeparator2,
            this.toolStripBtnCut,
            this.toolStripBtnCopy,
            this.toolStripBtnPast,
            this.toolStripBtnUndo,
            this.toolStripSeparator3,
            this.toolStripBtnAttach,
            this.toolStripSeparator4,
            this.toolStripBtnHighImportance,
            this.toolStripBtnRequestRead});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1021, 54);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripBtnDrafts
            // 
            this.toolStripBtnDrafts.Image = global::msgwnd.Properties.Resources.save_drafts1;
            this.toolStripBtnDrafts.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolStripBtnDrafts.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnDrafts.Name = "toolStripBtnDrafts";
            this.toolStripBtnDrafts.Size = new System.Drawing.Size(42, 51);
            this.toolStripBtnDrafts.Text = "Drafts";
            this.toolStripBtnDrafts.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripBtnDrafts.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 54);
            // 
            // toolStripBtnSend
            // 
            this.toolStripBtnSend.Image = global::msgwnd.Properties.Resources.outbox;
            this.toolStripBtnSend.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolStripBtnSend.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnSend.Name = "toolStripBtnSend";
            this.toolStripBtnSend.Size = new System.Drawing.Size(37, 51);
            this.toolStripBtnSend.Text = "Send";
            this.toolStripBtnSend.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripBtnSend.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 54);
            // 
            // toolStripBtnCut
            // 
            this.toolStripBtnCut.Image = global::msgwnd.Properties.Resources.cut;
            this.toolStripBtnCut.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolStripBtnCut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnCut.Name = "toolStripBtnCut";
            this.toolStripBtnCut.Size = new System.Drawing.Size(36, 51);
            this.toolStripBtnCut.Text = "Cut";
            this.toolStripBtnCut.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripBtnCut.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // toolStripBtnCopy
            // 
            this.toolStripBtnCopy.Image = global::msgwnd.Properties.Resources.copy;
            this.toolStripBtnCopy.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolStripBtnCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnCopy.Name = "toolStripBtnCopy";
            this.toolStripBtnCopy.Size = new System.Drawing.Size(39, 51);
            this.toolStripBtnCopy.Text = "Copy";
            this.toolStripBtnCopy.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripBtnCopy.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // toolStripBtnPast
            // 
            this.toolStripBtnPast.Image = global::msgwnd.Properties.Resources.past;
            this.toolStripBtnPast.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolStripBtnPast.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnPast.Name = "toolStripBtnPast";
            this.toolStripBtnPast.Size = new System.Drawing.Size(36, 51);
            this.toolStripBtnPast.Text = "Past";
            this.toolStripBtnPast.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripBtnPast.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // toolStripBtnUndo
            // 
            this.toolStripBtnUndo.Image = global::msgwnd.Properties.Resources.undo;
            this.toolStripBtnUndo.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolStripBtnUndo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnUndo.Name = "toolStripBtnUndo";
            this.toolStripBtnUndo.Size = new System.Drawing.Size(40, 51);
            this.toolStripBtnUndo.Text = "Undo";
            this.toolStripBtnUndo.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripBtnUndo.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 54);
            // 
            // toolStripBtnAttach
            // 
            this.toolStripBtnAttach.Image = global::msgwnd.Properties.Resources.attach;
            this.toolStripBtnAttach.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolStripBtnAttach.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnAttach.Name = "toolStripBtnAttach";
            this.toolStripBtnAttach.Size = new System.Drawing.Size(46, 51);
            this.toolStripBtnAttach.Text = "Attach";
            this.toolStripBtnAttach.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripBtnAttach.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 54);
            // 
            // toolStripBtnHighImportance
            // 
            this.toolStripBtnHighImportance.Image = global::msgwnd.Properties.Resources.importance_high;
            this.toolStripBtnHighImportance.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolStripBtnHighImportance.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnHighImportance.Name = "toolStripBtnHighImportance";
            this.toolStripBtnHighImportance.Size = new System.Drawing.Size(72, 51);
            this.toolStripBtnHighImportance.Text = "Importance";
            this.toolStripBtnHighImportance.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripBtnHighImportance.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // toolStripBtnRequestRead
            // 
            this.toolStripBtnRequestRead.Image = global::msgwnd.Properties.Resources.request_read1;
            this.toolStripBtnRequestRead.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolStripBtnRequestRead.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnRequestRead.Name = "toolStripBtnRequestRead";
            this.toolStripBtnRequestRead.Size = new System.Drawing.Size(37, 51);
            this.toolStripBtnRequestRead.Text = "Read";
            this.toolStripBtnRequestRead.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripBtnRequestRead.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // panelFrom
            // 
            this.panelFrom.Controls.Add(this.lblRequesRead);
            this.panelFrom.Controls.Add(this.lblImportHigh);
            this.panelFrom.Controls.Add(this.cboxFrom);
            this.panelFrom.Controls.Add(this.panel1);
            this.panelFrom.Controls.Add(this.panel3);
            this.panelFrom.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelFrom.Location = new System.Drawing.Point(0, 54);
            this.panelFrom.Name = "panelFrom";
            this.panelFrom.Size = new System.Drawing.Size(1021, 26);
            this.panelFrom.TabIndex = 15;
            // 
            // lblRequesRead
            // 
            this.lblRequesRead.AutoSize = true;
            this.lblRequesRead.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblRequesRead.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblRequesRead.ForeColor = System.Drawing.Color.Blue;
            this.lblRequesRead.Location = new System.Drawing.Point(559, 0);
            this.lblRequesRead.Name = "lblRequesRead";
            this.lblRequesRead.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblRequesRead.Size = new System.Drawing.Size(98, 13);
            this.lblRequesRead.TabIndex = 7;
            this.lblRequesRead.Text = ((string)(configurationAppSettings.GetValue("lblRequesRead.Text", typeof(string))));
            this.lblRequesRead.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblRequesRead.Visible = false;
            // 
            // lblImportHigh
            // 
            this.lblImportHigh.AutoSize = true;
            this.lblImportHigh.BackColor = System.Drawing.SystemColors.Control;
            this.lblImportHigh.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblImportHigh.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblImportHigh.ForeColor = System.Drawing.Color.Red;
            this.lblImportHigh.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblImportHigh.Location = new System.Drawing.Point(449, 0);
            this.lblImportHigh.Name = "lblImportHigh";
            this.lblImportHigh.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblImportHigh.Size = new System.Drawing.Size(110, 13);
            this.lblImportHigh.TabIndex = 6;
            this.lblImportHigh.Text = ((string)(configurationAppSettings.GetValue("lblImportHigh.Text", typeof(string))));
            this.lblImportHigh.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblImportHigh.Visible = false;
            // 
            // cboxFrom
            // 
            this.cboxFrom.Dock = System.Windows.Forms.DockStyle.Left;
            this.cboxFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboxFrom.Location = new System.Drawing.Point(97, 0);
            this.cboxFrom.Name = "cboxFrom";
            this.cboxFrom.Size = new System.Drawing.Size(352, 21);
            this.cboxFrom.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(74, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(23, 26);
            this.panel1.TabIndex = 12;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.lblFrom);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(74, 26);
            this.panel3.TabIndex = 11;
            // 
            // lblFrom
            // 
            this.lblFrom.AutoSize = true;
            this.lblFrom.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblFrom.Location = new System.Drawing.Point(0, 0);
            this.lblFrom.Name = "lblFrom";
            this.lblFrom.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblFrom.Size = new System.Drawing.Size(43, 13);
            this.lblFrom.TabIndex = 12;
            this.lblFrom.Text = ((string)(configurationAppSettings.GetValue("lblFrom.Text", typeof(string))));
            this.lblFrom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelTo
            // 
            this.panelTo.Controls.Add(this.rtbTo);
            this.panelTo.Controls.Add(this.panelToLeft2);
            this.panelTo.Controls.Add(this.panelToLeft1);
            this.panelTo.Controls.Add(this.panelLeftTo);
            this.panelTo.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTo.Location = new System.Drawing.Point(0, 80);
            this.panelTo.Name = "panelTo";
            this.panelTo.Size = new System.Drawing.Size(1021, 25);
            this.panelTo.TabIndex = 16;
            // 
            // rtbTo
            // 
            this.rtbTo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rtbTo.Dock = System.Windows.Forms.DockStyle.Top;
            this.rtbTo.Location = new System.Drawing.Point(97, 0);
            this.rtbTo.Name = "rtbTo";
            this.rtbTo.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.rtbTo.Size = new System.Drawing.Size(901, 22);
            this.rtbTo.TabIndex = 2;
            this.rtbTo.Text = "";
            this.rtbTo.WordWrap = false;
            // 
            // panelToLeft2
            // 
            this.panelToLeft2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelToLeft2.Location = new System.Drawing.Point(998, 0);
            this.panelToLeft2.Name = "panelToLeft2";
            this.panelToLeft2.Size = new System.Drawing.Size(23, 25);
            this.panelToLeft2.TabIndex = 4;
            // 
            // panelToLeft1
            // 
            this.panelToLeft1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelToLeft1.Location = new System.Drawing.Point(74, 0);
            this.panelToLeft1.Name = "panelToLeft1";
            this.panelToLeft1.Size = new System.Drawing.Size(23, 25);
            this.panelToLeft1.TabIndex = 3;
            // 
            // panelLeftTo
            // 
            this.panelLeftTo.Controls.Add(this.btnTo);
            this.panelLeftTo.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLeftTo.Location = new System.Drawing.Point(0, 0);
            this.panelLeftTo.Name = "panelLeftTo";
            this.panelLeftTo.Size = new System.Drawing.Size(74, 25);
            this.panelLeftTo.TabIndex = 0;
            // 
            // btnTo
            // 
            this.btnTo.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnTo.Image = global::msgwnd.Properties.Resources.addr_to;
            this.btnTo.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTo.Location = new System.Drawing.Point(0, 0);
            this.btnTo.Name = "btnTo";
            this.btnTo.Size = new System.Drawing.Size(74, 23);
            this.btnTo.TabIndex = 1;
            this.btnTo.Text = ((string)(configurationAppSettings.GetValue("btnTo.Text", typeof(string))));
            // 
            // panelCC
            // 
            this.panelCC.Controls.Add(this.rtbCC);
            this.panelCC.Controls.Add(this.panelCCLeft2);
            this.panelCC.Controls.Add(this.panelCCLeft1);
            this.panelCC.Controls.Add(this.panel4);
            this.panelCC.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelCC.Location = new System.Drawing.Point(0, 105);
            this.panelCC.Name = "panelCC";
            this.panelCC.Size = new System.Drawing.Size(1021, 25);
            this.panelCC.TabIndex = 17;
            // 
            // rtbCC
            // 
            this.rtbCC.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rtbCC.Dock = System.Windows.Forms.DockStyle.Top;
            this.rtbCC.Location = new System.Drawing.Point(97, 0);
            this.rtbCC.Name = "rtbCC";
            this.rtbCC.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.rtbCC.Size = new System.Drawing.Size(901, 22);
            this.rtbCC.TabIndex = 4;
            this.rtbCC.Text = "";
            this.rtbCC.WordWrap = false;
            // 
            // panelCCLeft2
            // 
            this.panelCCLeft2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelCCLeft2.Location = new System.Drawing.Point(998, 0);
            this.panelCCLeft2.Name = "panelCCLeft2";
            this.panelCCLeft2.Size = new System.Drawing.Size(23, 25);
            this.panelCCLeft2.TabIndex = 5;
            // 
            // panelCCLeft1
            // 
            this.panelCCLeft1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelCCLeft1.Location = new System.Drawing.Point(74, 0);
            this.panelCCLeft1.Name = "panelCCLeft1";
            this.panelCCLeft1.Size = new System.Drawing.Size(23, 25);
            this.panelCCLeft1.TabIndex = 4;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.btnCC);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(74, 25);
            this.panel4.TabIndex = 1;
            // 
            // btnCC
            // 
            this.btnCC.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnCC.Image = global::msgwnd.Properties.Resources.addr_to;
            this.btnCC.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCC.Location = new System.Drawing.Point(0, 0);
            this.btnCC.Name = "btnCC";
            this.btnCC.Size = new System.Drawing.Size(74, 23);
            this.btnCC.TabIndex = 3;
            this.btnCC.Text = ((string)(configurationAppSettings.GetValue("btnCC.Text", typeof(string))));
            // 
            // panelSubject
            // 
            this.panelSubject.Controls.Add(this.tbSubject);
            this.panelSubject.Controls.Add(this.panelSubjLeft2);
            this.panelSubject.Controls.Add(this.panelSubjLeft1);
            this.panelSubject.Controls.Add(this.panelSubjLeft);
            this.panelSubject.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelSubject.Location = new System.Drawing.Point(0, 130);
            this.panelSubject.Name = "panelSubject";
            this.panelSubject.Size = new System.Drawing.Size(1021, 21);
            this.panelSubject.TabIndex = 18;
            // 
            // tbSubject
            // 
            this.tbSubject.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbSubject.Dock = System.Windows.Forms.DockStyle.Top;
            this.tbSubject.Location = new System.Drawing.Point(97, 0);
            this.tbSubject.Name = "tbSubject";
            this.tbSubject.Size = new System.Drawing.Size(901, 20);
            this.tbSubject.TabIndex = 5;
            this.tbSubject.WordWrap = false;
            // 
            // panelSubjLeft2
            // 
            this.panelSubjLeft2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelSubjLeft2.Location = new System.Drawing.Point(998, 0);
            this.panelSubjLeft2.Name = "panelSubjLeft2";
            this.panelSubjLeft2.Size = new System.Drawing.Size(23, 21);
            this.panelSubjLeft2.TabIndex = 16;
            // 
            // panelSubjLeft1
            // 
            this.panelSubjLeft1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelSubjLeft1.Location = new System.Drawing.Point(74, 0);
            this.panelSubjLeft1.Name = "panelSubjLeft1";
            this.panelSubjLeft1.Size = new System.Drawing.Size(23, 21);
            this.panelSubjLeft1.TabIndex = 15;
            // 
            // panelSubjLeft
            // 
            this.panelSubjLeft.Controls.Add(this.lblSubject);
            this.panelSubjLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelSubjLeft.Location = new System.Drawing.Point(0, 0);
            this.panelSubjLeft.Name = "panelSubjLeft";
            this.panelSubjLeft.Size = new System.Drawing.Size(74, 21);
            this.panelSubjLeft.TabIndex = 14;
            // 
            // lblSubject
            // 
            this.lblSubject.AutoSize = true;
            this.lblSubject.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSubject.Location = new System.Drawing.Point(0, 0);
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblSubject.Size = new System.Drawing.Size(56, 13);
            this.lblSubject.TabIndex = 9;
            this.lblSubject.Text = ((string)(configurationAppSettings.GetValue("lblSubject.Text", typeof(string))));
            // 
            // panelAttach
            // 
            this.panelAttach.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelAttach.Controls.Add(this.lvAttach);
            this.panelAttach.Controls.Add(this.panelLeftAttach);
            this.panelAttach.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelAttach.Location = new System.Drawing.Point(0, 151);
            this.panelAttach.Name = "panelAttach";
            this.panelAttach.Size = new System.Drawing.Size(1021, 24);
            this.panelAttach.TabIndex = 36;
            // 
            // lvAttach
            // 
            this.lvAttach.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvAttach.Location = new System.Drawing.Point(25, 0);
            this.lvAttach.Name = "lvAttach";
            this.lvAttach.Size = new System.Drawing.Size(994, 22);
            this.lvAttach.SmallImageList = this.imgListFiles;
            this.lvAttach.StateImageList = this.imgListFiles;
            this.lvAttach.TabIndex = 3;
            this.lvAttach.UseCompatibleStateImageBehavior = false;
            this.lvAttach.View = System.Windows.Forms.View.SmallIcon;
            // 
            // panelLeftAttach
            // 
            this.panelLeftAttach.Controls.Add(this.label2);
            this.panelLeftAttach.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLeftAttach.Location = new System.Drawing.Point(0, 0);
            this.panelLeftAttach.Name = "panelLeftAttach";
            this.panelLeftAttach.Size = new System.Drawing.Size(25, 22);
            this.panelLeftAttach.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Image = ((System.Drawing.Image)(resources.GetObject("label2.Image")));
            this.label2.Location = new System.Drawing.Point(3, 2);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(19, 18);
            this.label2.TabIndex = 0;
            // 
            // rtbMsgBody
            // 
            this.rtbMsgBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbMsgBody.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.rtbMsgBody.Location = new System.Drawing.Point(0, 175);
            this.rtbMsgBody.Name = "rtbMsgBody";
            this.rtbMsgBody.Size = new System.Drawing.Size(1021, 435);
            this.rtbMsgBody.TabIndex = 37;
            this.rtbMsgBody.Text = "";
            // 
            // MsgView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1021, 610);
            this.Controls.Add(this.rtbMsgBody);
            this.Controls.Add(this.panelAttach);
            this.Controls.Add(this.panelSubject);
            this.Controls.Add(this.panelCC);
            this.Controls.Add(this.panelTo);
            this.Controls.Add(this.panelFrom);
            this.Controls.Add(this.toolStrip1);
            this.Menu = this.mainMenu;
            this.Name = "MsgView";
            this.Text = "MsgView";
            this.Load += new System.EventHandler(this.MsgView_Load);
            this.ctxMenuSelectedAddr.ResumeLayout(false);
            this.ctxMenuCopy.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panelFrom.ResumeLayout(false);
            this.panelFrom.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panelTo.ResumeLayout(false);
            this.panelLeftTo.ResumeLayout(false);
            this.panelCC.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panelSubject.ResumeLayout(false);
            this.panelSubject.PerformLayout();
            this.panelSubjLeft.ResumeLayout(false);
            this.panelSubjLeft.PerformLayout();
            this.panelAttach.ResumeLayout(false);
            this.panelLeftAttach.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.ImageList imgListToolBar;
        private System.Windows.Forms.ContextMenuStrip ctxMenuSelectedAddr;
        private System.Windows.Forms.ToolStripMenuItem addToAddressBookToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyAddrToolStripMenuItem;
        private System.Windows.Forms.ContextMenu ctxMenuAttach;
        private System.Windows.Forms.MenuItem menItctxOpenAttach;
        private System.Windows.Forms.MenuItem menItctxSaveAttach;
        private System.Windows.Forms.MenuItem menItctxSaveAllAttach;
        private System.Windows.Forms.ContextMenuStrip ctxMenuCopy;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private System.Drawing.Printing.PrintDocument printDocument;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.PrintDialog printDialog;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem mItemFile;
        private System.Windows.Forms.MenuItem menItSend;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menItSaveDraft;
        private System.Windows.Forms.MenuItem menuItem7;
        private System.Windows.Forms.MenuItem menItClose;
        private System.Windows.Forms.MenuItem mItemEdit;
        private System.Windows.Forms.MenuItem menItEditUndo;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.MenuItem menItEditCut;
        private System.Windows.Forms.MenuItem menItEditCopy;
        private System.Windows.Forms.MenuItem menItEditPast;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menItEditSelAll;
        private System.Windows.Forms.MenuItem mItemService;
        private System.Windows.Forms.MenuItem menItAddAttach;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menItSetHighPrior;
        private System.Windows.Forms.MenuItem menItRequestRead;
        private System.Windows.Forms.MenuItem menuItem10;
        private System.Windows.Forms.MenuItem menItSelRcps;
        private System.Windows.Forms.MenuItem menuItemSelectFont;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripBtnDrafts;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripBtnSend;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolStripBtnCut;
        private System.Windows.Forms.ToolStripButton toolStripBtnCopy;
        private System.Windows.Forms.ToolStripButton toolStripBtnPast;
        private System.Windows.Forms.ToolStripButton toolStripBtnUndo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton toolStripBtnAttach;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton toolStripBtnHighImportance;
        private System.Windows.Forms.ToolStripButton toolStripBtnRequestRead;
        private System.Windows.Forms.Panel panelFrom;
        private System.Windows.Forms.Label lblRequesRead;
        private System.Windows.Forms.Label lblImportHigh;
        private System.Windows.Forms.ComboBox cboxFrom;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label lblFrom;
        private System.Windows.Forms.Panel panelTo;
        private System.Windows.Forms.RichTextBox rtbTo;
        private System.Windows.Forms.Panel panelToLeft2;
        private System.Windows.Forms.Panel panelToLeft1;
        private System.Windows.Forms.Panel panelLeftTo;
        private System.Windows.Forms.Button btnTo;
        private System.Windows.Forms.Panel panelCC;
        private System.Windows.Forms.RichTextBox rtbCC;
        private System.Windows.Forms.Panel panelCCLeft2;
        private System.Windows.Forms.Panel panelCCLeft1;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Button btnCC;
        private System.Windows.Forms.Panel panelSubject;
        private System.Windows.Forms.TextBox tbSubject;
        private System.Windows.Forms.Panel panelSubjLeft2;
        private System.Windows.Forms.Panel panelSubjLeft1;
        private System.Windows.Forms.Panel panelSubjLeft;
        private System.Windows.Forms.Label lblSubject;
        private System.Windows.Forms.Panel panelAttach;
        private System.Windows.Forms.ListView lvAttach;
        private System.Windows.Forms.Panel panelLeftAttach;
        private System.Windows.Forms.Label label2;
        public RichTextExLib.RichTextBoxEx rtbMsgBody;
        private System.Windows.Forms.ImageList imgListFiles;
    }
}
