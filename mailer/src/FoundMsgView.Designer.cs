namespace mailer
{
    partial class FoundMsgView
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FoundMsgView));
            this.panelFoundMsgListMenu = new System.Windows.Forms.Panel();
            this.toolStripMenuMain = new System.Windows.Forms.ToolStrip();
            this.toolStripBtnOpen = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripBtnReply = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnReplyAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnForward = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripBtnCopyMsg = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnMove = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripBtnPrint = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnDelete = new System.Windows.Forms.ToolStripButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLblFoundMsg = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLblMsgCnt = new System.Windows.Forms.ToolStripStatusLabel();
            this.lvFoundMsgs = new System.Windows.Forms.ListView();
            this.imgListMain = new System.Windows.Forms.ImageList(this.components);
            this.rtbPrint = new RichTextExLib.RichTextBoxEx();
            this.printDialog = new System.Windows.Forms.PrintDialog();
            this.printDocument = new System.Drawing.Printing.PrintDocument();
            this.panelFoundMsgListMenu.SuspendLayout();
            this.toolStripMenuMain.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelFoundMsgListMenu
            // 
            this.panelFoundMsgListMenu.Controls.Add(this.toolStripMenuMain);
            this.panelFoundMsgListMenu.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelFoundMsgListMenu.Location = new System.Drawing.Point(0, 0);
            this.panelFoundMsgListMenu.Name = "panelFoundMsgListMenu";
            this.panelFoundMsgListMenu.Size = new System.Drawing.Size(1102, 74);
            this.panelFoundMsgListMenu.TabIndex = 0;
            // 
            // toolStripMenuMain
            // 
            this.toolStripMenuMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripMenuMain.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStripMenuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripBtnOpen,
            this.toolStripSeparator1,
            this.toolStripBtnReply,
            this.toolStripBtnReplyAll,
            this.toolStripBtnForward,
            this.toolStripSeparator6,
            this.toolStripBtnCopyMsg,
            this.toolStripBtnMove,
            this.toolStripSeparator2,
            this.toolStripBtnPrint,
            this.toolStripBtnDelete});
            this.toolStripMenuMain.Location = new System.Drawing.Point(0, 0);
            this.toolStripMenuMain.Name = "toolStripMenuMain";
            this.toolStripMenuMain.Size = new System.Drawing.Size(1102, 74);
            this.toolStripMenuMain.TabIndex = 3;
            this.toolStripMenuMain.Text = "toolStrip1";
            // 
            // toolStripBtnOpen
            // 
            this.toolStripBtnOpen.Image = global::mailer.Properties.Resources.open;
            this.toolStripBtnOpen.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolStripBtnOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnOpen.Name = "toolStripBtnOpen";
            this.toolStripBtnOpen.Size = new System.Drawing.Size(40, 71);
            this.toolStripBtnOpen.Text = "Open";
            this.toolStripBtnOpen.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripBtnOpen.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripBtnOpen.Click += new System.EventHandler(this.toolStripBtnOpen_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 74);
            // 
            // toolStripBtnReply
            // 
            this.toolStripBtnReply.Image = global::mailer.Properties.Resources.reply1;
            this.toolStripBtnReply.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolStripBtnReply.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnReply.Name = "toolStripBtnReply";
            this.toolStripBtnReply.Size = new System.Drawing.Size(40, 71);
            this.toolStripBtnReply.Text = "Reply";
            this.toolStripBtnReply.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripBtnReply.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripBtnReply.Click += new System.EventHandler(this.toolStripBtnReply_Click);
            // 
            // toolStripBtnReplyAll
            // 
            this.toolStripBtnReplyAll.Image = global::mailer.Properties.Resources.replyall;
            this.toolStripBtnReplyAll.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolStripBtnReplyAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnReplyAll.Name = "toolStripBtnReplyAll";
            this.toolStripBtnReplyAll.Size = new System.Drawing.Size(57, 71);
            this.toolStripBtnReplyAll.Text = "Reply All";
            this.toolStripBtnReplyAll.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripBtnReplyAll.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripBtnReplyAll.Click += new System.EventHandler(this.toolStripBtnReplyAll_Click);
            // 
            // toolStripBtnForward
            // 
            this.toolStripBtnForward.Image = global::mailer.Properties.Resources.forward;
            this.toolStripBtnForward.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolStripBtnForward.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnForward.Name = "toolStripBtnForward";
            this.toolStripBtnForward.Size = new System.Drawing.Size(54, 71);
            this.toolStripBtnForward.Text = "Forward";
            this.toolStripBtnForward.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripBtnForward.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripBtnForward.Click += new System.EventHandler(this.toolStripBtnForward_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 74);
            // 
            // toolStripBtnCopyMsg
            // 
            this.toolStripBtnCopyMsg.Image = global::mailer.Properties.Resources.copy_to;
            this.toolStripBtnCopyMsg.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolStripBtnCopyMsg.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnCopyMsg.Name = "toolStripBtnCopyMsg";
            this.toolStripBtnCopyMsg.Size = new System.Drawing.Size(89, 71);
            this.toolStripBtnCopyMsg.Text = "Copy to Folder";
            this.toolStripBtnCopyMsg.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripBtnCopyMsg.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripBtnCopyMsg.Click += new System.EventHandler(this.toolStripBtnCopyMsg_Click);
            // 
            // toolStripBtnMove
            // 
            this.toolStripBtnMove.Image = global::mailer.Properties.Resources.move_to;
            this.toolStripBtnMove.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolStripBtnMove.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnMove.Name = "toolStripBtnMove";
            this.toolStripBtnMove.Size = new System.Drawing.Size(91, 71);
            this.toolStripBtnMove.Text = "Move to Folder";
            this.toolStripBtnMove.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripBtnMove.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripBtnMove.Click += new System.EventHandler(this.toolStripBtnMove_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 74);
            // 
            // toolStripBtnPrint
            // 
            this.toolStripBtnPrint.Image = global::mailer.Properties.Resources.print1;
            this.toolStripBtnPrint.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolStripBtnPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnPrint.Name = "toolStripBtnPrint";
            this.toolStripBtnPrint.Size = new System.Drawing.Size(36, 71);
            this.toolStripBtnPrint.Text = "Print";
            this.toolStripBtnPrint.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripBtnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripBtnPrint.Click += new System.EventHandler(this.toolStripBtnPrint_Click);
            // 
            // toolStripBtnDelete
            // 
            this.toolStripBtnDelete.Image = global::mailer.Properties.Resources.delete;
            this.toolStripBtnDelete.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolStripBtnDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnDelete.Name = "toolStripBtnDelete";
            this.toolStripBtnDelete.Size = new System.Drawing.Size(44, 71);
            this.toolStripBtnDelete.Text = "Delete";
            this.toolStripBtnDelete.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripBtnDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripBtnDelete.Click += new System.EventHandler(this.toolStripBtnDelete_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLblFoundMsg,
            this.toolStripStatusLblMsgCnt});
            this.statusStrip1.Location = new System.Drawing.Point(0, 475);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1102, 22);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLblFoundMsg
            // 
            this.toolStripStatusLblFoundMsg.Name = "toolStripStatusLblFoundMsg";
            this.toolStripStatusLblFoundMsg.Size = new System.Drawing.Size(61, 17);
            this.toolStripStatusLblFoundMsg.Text = "Messages:";
            // 
            // toolStripStatusLblMsgCnt
            // 
            this.toolStripStatusLblMsgCnt.Name = "toolStripStatusLblMsgCnt";
            this.toolStripStatusLblMsgCnt.Size = new System.Drawing.Size(0, 17);
            // 
            // lvFoundMsgs
            // 
            this.lvFoundMsgs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvFoundMsgs.FullRowSelect = true;
            this.lvFoundMsgs.HideSelection = false;
            this.lvFoundMsgs.Location = new System.Drawing.Point(0, 74);
            this.lvFoundMsgs.Name = "lvFoundMsgs";
            this.lvFoundMsgs.Size = new System.Drawing.Size(1102, 401);
            this.lvFoundMsgs.SmallImageList = this.imgListMain;
            this.lvFoundMsgs.StateImageList = this.imgListMain;
            this.lvFoundMsgs.TabIndex = 2;
            this.lvFoundMsgs.UseCompatibleStateImageBehavior = false;
            this.lvFoundMsgs.View = System.Windows.Forms.View.Details;
            this.lvFoundMsgs.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvFoundMsgs_ColumnClick);
            this.lvFoundMsgs.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.lvFoundMsgs_ColumnWidthChanged);
            this.lvFoundMsgs.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvFoundMsgs_MouseDoubleClick);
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
            // 
            // rtbPrint
            // 
            this.rtbPrint.Location = new System.Drawing.Point(970, 401);
            this.rtbPrint.Name = "rtbPrint";
            this.rtbPrint.Size = new System.Drawing.Size(100, 96);
            this.rtbPrint.TabIndex = 14;
            this.rtbPrint.Text = "";
            this.rtbPrint.Visible = false;
            // 
            // printDialog
            // 
            this.printDialog.Document = this.printDocument;
            this.printDialog.UseEXDialog = true;
            // 
            // printDocument
            // 
            this.printDocument.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument_BeginPrint_1);
            this.printDocument.EndPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument_EndPrint_1);
            this.printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument_PrintPage_1);
            // 
            // FoundMsgView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1102, 497);
            this.Controls.Add(this.rtbPrint);
            this.Controls.Add(this.lvFoundMsgs);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.panelFoundMsgListMenu);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FoundMsgView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FoundMsgView";
            this.Load += new System.EventHandler(this.FoundMsgView_Load);
            this.panelFoundMsgListMenu.ResumeLayout(false);
            this.panelFoundMsgListMenu.PerformLayout();
            this.toolStripMenuMain.ResumeLayout(false);
            this.toolStripMenuMain.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Panel panelFoundMsgListMenu;
        private System.Windows.Forms.ToolStrip toolStripMenuMain;
        private System.Windows.Forms.ToolStripButton toolStripBtnReply;
        private System.Windows.Forms.ToolStripButton toolStripBtnReplyAll;
        private System.Windows.Forms.ToolStripButton toolStripBtnForward;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripButton toolStripBtnPrint;
        private System.Windows.Forms.ToolStripButton toolStripBtnDelete;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLblFoundMsg;
        public System.Windows.Forms.ToolStripStatusLabel toolStripStatusLblMsgCnt;
        private System.Windows.Forms.ListView lvFoundMsgs;
        private System.Windows.Forms.ToolStripButton toolStripBtnOpen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripBtnCopyMsg;
        private System.Windows.Forms.ToolStripButton toolStripBtnMove;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        public RichTextExLib.RichTextBoxEx rtbPrint;
        private System.Windows.Forms.PrintDialog printDialog;
        private System.Drawing.Printing.PrintDocument printDocument;
        private System.Windows.Forms.ImageList imgListMain;
    }
}
