/*
 * Shows a form that previews and manages messages held on a remote server. The toolbar or a
 * profile menu item calls StartSessMenItem, which runs one of two session paths depending on
 * WorkMode. When WorkMode is 0, it runs a Session against a local connection profile. When
 * WorkMode is 2, it uses a direct socket exchange, and the reply is stored in MsgListBuf.
 * LoadMsgList then turns that reply into list rows. The mark buttons only record a pending change
 * in each row's MsgItemInf.changedMode, and an update session sends those changes. doAfterUpdate
 * then applies the results that the server confirms.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Forms;
using System.Configuration;   // for appsettingsreader

using Zaldebex;
using scutil;

namespace TrSess
{
	/// <summary>
	/// Dialog for remote preview of unread messages on server
	/// </summary>
	
	public class RemotePreview : System.Windows.Forms.Form
	{
		/// <summary>
		/// Win32 SendMessage, used here once to set extended list view styles on the message list's
		/// native handle.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Standard Win32 list view message ids and extended style flags; only the extended-style
		/// message and two of its flags are sent in this form.
		/// </summary>
		public const int LVM_FIRST = 0x1000;
		public const int LVM_GETITEM = (LVM_FIRST + 5);
		public const int LVM_SETITEM = (LVM_FIRST + 6);
		public const int LVIF_TEXT =0x0001;
		public const int LVIF_IMAGE =0x0002;
		public const int LVW_FIRST=0x1000;
		public const int LVM_SETEXTENDEDLISTVIEWSTYLE=(LVW_FIRST+54);
		public const int LVS_EX_GRIDLINES =0x00000001;
		public const int LVS_EX_SUBITEMIMAGES =0x00000002;
		public const int LVS_EX_CHECKBOXES =0x00000004;
		public const int LVS_EX_TRACKSELECT =0x00000008;
		public const int LVS_EX_HEADERDRAGDROP =0x00000010;
		public const int LVS_EX_FULLROWSELECT  =0x00000020;
		public const int LVS_EX_ONECLICKACTIVATE =0x00000040;
		public const uint SHGFI_DISPLAYNAME	=0x000000200;              // get display name
		public const uint SHGFI_TYPENAME			=0x000000400;              // get type name
		public const uint SHGFI_ICON			= 0x000000100;              // get icon
		public const uint SHGFI_LARGEICON		= 0x000000000;              // get large icon
		public const uint SHGFI_SMALLICON		= 0x000000001;              //get small icon

		private System.Windows.Forms.ListView listViewMsg;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ToolBarButton toolBarButtonRemoteLoadList;
		private System.Windows.Forms.ToolBarButton toolBarButtonRemoteMarkDelete;
		private System.Windows.Forms.ColumnHeader colHeadRemoteMsgImportance;
		private System.Windows.Forms.ColumnHeader colHeadRemoteMsgAttach;
		private System.Windows.Forms.ColumnHeader colHeadRemoteMsgFrom;
		private System.Windows.Forms.ColumnHeader colHeadRemoteMsgReceived;
		private System.Windows.Forms.ColumnHeader colHeadRemoteMsgSize;
		private System.Windows.Forms.ColumnHeader colHeadRemoteMsgID;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Chooses the session path in StartSessMenItem and the menu source in RemotePreview_Load:
		/// 0 uses dialProfilesArr and Session, 2 uses radmWork; any other value makes
		/// StartSessMenItem do nothing after the mode 3 check.
		/// </summary>
		public int WorkMode;
		public int Xpos;
		public int Ypos;

		public ArrayList remoteProfiles = new ArrayList();
		public string LogDir = "";
		public int LogLevel = 1;
		/// <summary>
		/// Carries data in both directions: before an update it holds the outgoing
		/// "id*mode:id*mode" change list, and after a server exchange it holds the reply that
		/// LoadMsgList or doAfterUpdate parses.
		/// </summary>
		public string MsgListBuf = "";

		public string Uid = "";

		public MsgWork msgWork = new MsgWork();
		public RadmSockFn radmWork = new RadmSockFn();

		public ConnProfArray dialProfilesArr = new ConnProfArray();
		public string defaultProfile = "";

		/// <summary>
		/// Static, so every RemotePreview instance shares this helper that draws images into list
		/// view subitems by native handle.
		/// </summary>
		static public LCColImg LVColumnSubItemSet = new LCColImg();

		private System.Windows.Forms.ToolBarButton toolBarButtonRemoteClearMark;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.Windows.Forms.ToolBarButton toolBarButtonRemoteUpdate;
		private System.Windows.Forms.ContextMenu ctxMenDialProfiles;
	
		private System.Windows.Forms.ImageList imgListMain;
		private System.Windows.Forms.ContextMenu ctxMenUpdateDialProf;
		private System.Windows.Forms.Label lblMsgList;
		private System.Windows.Forms.Label lblConnectStatus;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.ImageList imageList32;
		private System.Windows.Forms.ColumnHeader colHeadRemoteMsgSubj;
		private System.Windows.Forms.ColumnHeader colHeadRemoteMsgAttachNames;
		private System.Windows.Forms.ToolBarButton toolBarButtonRemoteMarkPostpone;
		private System.Windows.Forms.ToolBarButton toolBarButtonRemoteMarkDeliver;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TextBox textBoxStatus;
	
		public RemotePreview()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Columns 0 and 1 are cleared of text and given header images; the width is set again
			// after setColumnImg so that any width change made by that call is overridden.
			this.listViewMsg.Columns[0].Text = "";
			this.listViewMsg.Columns[0].Width = 23;
			ListViewColumnSorter.setColumnImg(this.listViewMsg, (int)0, (int)0, this.listViewMsg.SmallImageList);
			this.listViewMsg.Columns[0].Width = 23;
			this.listViewMsg.Columns[1].Text = "";
			this.listViewMsg.Columns[1].Width = 23;
			ListViewColumnSorter.setColumnImg(this.listViewMsg, (int)0, (int)1, this.listViewMsg.SmallImageList);
			this.listViewMsg.Columns[1].Width = 23;
			// Turning on subitem images is what lets SetSubItemImg show images in column 0 and
			// subitem 2; full-row select highlights whole rows. The handle is created here, after
			// InitializeComponent.
			SendMessage(listViewMsg.Handle, LVM_SETEXTENDEDLISTVIEWSTYLE,
				new IntPtr(0), 
				(IntPtr)(LVS_EX_FULLROWSELECT | LVS_EX_SUBITEMIMAGES));
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Configuration.AppSettingsReader settings = new System.Configuration.AppSettingsReader();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemotePreview));
			this.listViewMsg = new System.Windows.Forms.ListView();
			this.colHeadRemoteMsgImportance = new System.Windows.Forms.ColumnHeader();
			this.colHeadRemoteMsgAttach = new System.Windows.Forms.ColumnHeader();
			this.colHeadRemoteMsgFrom = new System.Windows.Forms.ColumnHeader();
			this.colHeadRemoteMsgSubj = new System.Windows.Forms.ColumnHeader();
			this.colHeadRemoteMsgReceived = new System.Windows.Forms.ColumnHeader();
			this.colHeadRemoteMsgSize = new System.Windows.Forms.ColumnHeader();
			this.colHeadRemoteMsgAttachNames = new System.Windows.Forms.ColumnHeader();
			this.colHeadRemoteMsgID = new System.Windows.Forms.ColumnHeader();
			this.imgListMain = new System.Windows.Forms.ImageList(this.components);
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.toolBarButtonRemoteLoadList = new System.Windows.Forms.ToolBarButton();
			this.ctxMenDialProfiles = new System.Windows.Forms.ContextMenu();
			this.toolBarButtonRemoteUpdate = new System.Windows.Forms.ToolBarButton();
			this.ctxMenUpdateDialProf = new System.Windows.Forms.ContextMenu();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonRemoteMarkDelete = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonRemoteMarkPostpone = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonRemoteMarkDeliver = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonRemoteClearMark = new System.Windows.Forms.ToolBarButton();
			this.imageList32 = new System.Windows.Forms.ImageList(this.components);
			this.lblMsgList = new System.Windows.Forms.Label();
			this.lblConnectStatus = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.textBoxStatus = new System.Windows.Forms.TextBox();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel5 = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			this.panel2.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel5.SuspendLayout();
			this.panel4.SuspendLayout();
			this.SuspendLayout();
			// 
			// listViewMsg
			// 
			this.listViewMsg.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   this.colHeadRemoteMsgImportance,
																						   this.colHeadRemoteMsgAttach,
																						   this.colHeadRemoteMsgFrom,
																						   this.colHeadRemoteMsgSubj,
																						   this.colHeadRemoteMsgReceived,
																						   this.colHeadRemoteMsgSize,
																						   this.colHeadRemoteMsgAttachNames,
																						   this.colHeadRemoteMsgID});
			this.listViewMsg.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewMsg.Location = new System.Drawing.Point(0, 0);
			this.listViewMsg.Name = "listViewMsg";
			this.listViewMsg.Size = new System.Drawing.Size(664, 216);
			this.listViewMsg.SmallImageList = this.imgListMain;
			this.listViewMsg.StateImageList = this.imgListMain;
			this.listViewMsg.TabIndex = 0;
			this.listViewMsg.UseCompatibleStateImageBehavior = false;
			this.listViewMsg.View = System.Windows.Forms.View.Details;
			// 
			// colHeadRemoteMsgImportance
			// 
			this.colHeadRemoteMsgImportance.Text = "!";
			this.colHeadRemoteMsgImportance.Width = 31;
			// 
			// colHeadRemoteMsgAttach
			// 
			this.colHeadRemoteMsgAttach.Text = "@";
			this.colHeadRemoteMsgAttach.Width = 31;
			// 
			// colHeadRemoteMsgFrom
			// 
			this.colHeadRemoteMsgFrom.Text = ((string)(settings.GetValue("colHeadRemoteMsgFrom.Text",typeof(string))));
			this.colHeadRemoteMsgFrom.Width = 139;
			// 
			// colHeadRemoteMsgSubj
			// 
			this.colHeadRemoteMsgSubj.Text = ((string)(settings.GetValue("colHeadRemoteMsgSubj.Text",typeof(string))));
			this.colHeadRemoteMsgSubj.Width = 210;
			// 
			// colHeadRemoteMsgReceived
			// 
			this.colHeadRemoteMsgReceived.Text = ((string)(settings.GetValue("colHeadRemoteMsgReceived.Text",typeof(string))));
			// 
			// colHeadRemoteMsgSize
			// 
			this.colHeadRemoteMsgSize.Text = ((string)(settings.GetValue("colHeadRemoteMsgSize.Text",typeof(string))));
			this.colHeadRemoteMsgSize.Width = 73;
			// 
			// colHeadRemoteMsgAttachNames
			// 
			this.colHeadRemoteMsgAttachNames.Text = ((string)(settings.GetValue("colHeadRemoteMsgAttachNames.Text",typeof(string))));
			this.colHeadRemoteMsgAttachNames.Width = 150;
			// 
			// colHeadRemoteMsgID
			// 
			this.colHeadRemoteMsgID.Text = ((string)(settings.GetValue("colHeadRemoteMsgID.Text",typeof(string))));
			this.colHeadRemoteMsgID.Width = 88;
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
			// 
			// toolBar1
			// 
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.toolBarButtonRemoteLoadList,
																						this.toolBarButtonRemoteUpdate,
																						this.toolBarButton2,
																						this.toolBarButtonRemoteMarkDelete,
																						this.toolBarButtonRemoteMarkPostpone,
																						this.toolBarButtonRemoteMarkDeliver,
																						this.toolBarButtonRemoteClearMark});
			this.toolBar1.ButtonSize = new System.Drawing.Size(70, 55);
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.ImageList = this.imageList32;
			this.toolBar1.Location = new System.Drawing.Point(0, 0);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(664, 66);
			this.toolBar1.TabIndex = 1;
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
			// toolBarButtonRemoteLoadList
			// 
			this.toolBarButtonRemoteLoadList.DropDownMenu = this.ctxMenDialProfiles;
			this.toolBarButtonRemoteLoadList.ImageIndex = 0;
			this.toolBarButtonRemoteLoadList.Name = "toolBarButtonRemoteLoadList";
			this.toolBarButtonRemoteLoadList.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.toolBarButtonRemoteLoadList.Text = ((string)(settings.GetValue("toolBarButtonRemoteLoadList.Text",typeof(string))));
			this.toolBarButtonRemoteLoadList.ToolTipText = ((string)(settings.GetValue("toolBarButtonRemoteLoadListTtip.Text",typeof(string))));
			// 
			// toolBarButtonRemoteUpdate
			// 
			this.toolBarButtonRemoteUpdate.DropDownMenu = this.ctxMenUpdateDialProf;
			this.toolBarButtonRemoteUpdate.ImageIndex = 1;
			this.toolBarButtonRemoteUpdate.Name = "toolBarButtonRemoteUpdate";
			this.toolBarButtonRemoteUpdate.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.toolBarButtonRemoteUpdate.Text = ((string)(settings.GetValue("toolBarButtonRemoteUpdate.Text",typeof(string))));
			this.toolBarButtonRemoteUpdate.ToolTipText = ((string)(settings.GetValue("toolBarButtonRemoteUpdateTtip.Text",typeof(string))));
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Name = "toolBarButton2";
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarButtonRemoteMarkDelete
			// 
			this.toolBarButtonRemoteMarkDelete.ImageIndex = 2;
			this.toolBarButtonRemoteMarkDelete.Name = "toolBarButtonRemoteMarkDelete";
			this.toolBarButtonRemoteMarkDelete.Text = ((string)(settings.GetValue("toolBarButtonRemoteMarkDelete.Text",typeof(string))));
			this.toolBarButtonRemoteMarkDelete.ToolTipText = ((string)(settings.GetValue("toolBarButtonRemoteMarkDeleteTtip.Text",typeof(string))));
			// 
			// toolBarButtonRemoteMarkPostpone
			// 
			this.toolBarButtonRemoteMarkPostpone.ImageIndex = 5;
			this.toolBarButtonRemoteMarkPostpone.Name = "toolBarButtonRemoteMarkPostpone";
			this.toolBarButtonRemoteMarkPostpone.Text = ((string)(settings.GetValue("toolBarButtonRemoteMarkPostpone.Text",typeof(string))));
			this.toolBarButtonRemoteMarkPostpone.ToolTipText = ((string)(settings.GetValue("toolBarButtonRemoteMarkPostponeTtip.Text",typeof(string))));
			// 
			// toolBarButtonRemoteMarkDeliver
			// 
			this.toolBarButtonRemoteMarkDeliver.ImageIndex = 4;
			this.toolBarButtonRemoteMarkDeliver.Name = "toolBarButtonRemoteMarkDeliver";
			this.toolBarButtonRemoteMarkDeliver.Text = ((string)(settings.GetValue("toolBarButtonRemoteMarkDeliver.Text",typeof(string))));
			this.toolBarButtonRemoteMarkDeliver.ToolTipText = ((string)(settings.GetValue("toolBarButtonRemoteMarkDeliverTtip.Text",typeof(string))));
			// 
			// toolBarButtonRemoteClearMark
			// 
			this.toolBarButtonRemoteClearMark.ImageIndex = 3;
			this.toolBarButtonRemoteClearMark.Name = "toolBarButtonRemoteClearMark";
			this.toolBarButtonRemoteClearMark.Text = ((string)(settings.GetValue("toolBarButtonRemoteClearMark.Text",typeof(string))));
			this.toolBarButtonRemoteClearMark.ToolTipText = ((string)(settings.GetValue("toolBarButtonRemoteClearMarkTtip.Text",typeof(string))));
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
			// 
			// lblMsgList
			// 
			this.lblMsgList.Location = new System.Drawing.Point(16, 8);
			this.lblMsgList.Name = "lblMsgList";
			this.lblMsgList.Size = new System.Drawing.Size(224, 16);
			this.lblMsgList.TabIndex = 2;
			this.lblMsgList.Text = ((string)(settings.GetValue("lblMsgList.Text",typeof(string))));
			// 
			// lblConnectStatus
			// 
			this.lblConnectStatus.Location = new System.Drawing.Point(8, 8);
			this.lblConnectStatus.Name = "lblConnectStatus";
			this.lblConnectStatus.Size = new System.Drawing.Size(80, 40);
			this.lblConnectStatus.TabIndex = 4;
			this.lblConnectStatus.Text = ((string)(settings.GetValue("lblConnectStatus.Text",typeof(string))));
			// 
			// panel2
			// 
			this.panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.panel1,
																				 this.panel3,
																				 this.panel5,
																				 this.panel4});
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 66);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(664, 331);
			this.panel2.TabIndex = 6;
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.textBoxStatus});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(112, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(552, 91);
			this.panel1.TabIndex = 9;
			// 
			// textBoxStatus
			// 
			this.textBoxStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxStatus.Location = new System.Drawing.Point(0, 0);
			this.textBoxStatus.Multiline = true;
			this.textBoxStatus.Name = "textBoxStatus";
			this.textBoxStatus.ReadOnly = true;
			this.textBoxStatus.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxStatus.Size = new System.Drawing.Size(552, 91);
			this.textBoxStatus.TabIndex = 10;
			// 
			// panel3
			// 
			this.panel3.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.lblConnectStatus});
			this.panel3.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel3.Location = new System.Drawing.Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(112, 91);
			this.panel3.TabIndex = 8;
			// 
			// panel5
			// 
			this.panel5.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.lblMsgList});
			this.panel5.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel5.Location = new System.Drawing.Point(0, 91);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(664, 24);
			this.panel5.TabIndex = 7;
			// 
			// panel4
			// 
			this.panel4.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.listViewMsg});
			this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel4.Location = new System.Drawing.Point(0, 115);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(664, 216);
			this.panel4.TabIndex = 6;
			// 
			// RemotePreview
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(664, 397);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel2,
																		  this.toolBar1});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(480, 350);
			this.Name = "RemotePreview";
			this.Text = ((string)(settings.GetValue("RemotePreviewDlgName.Text",typeof(string))));
			this.Load += new System.EventHandler(this.RemotePreview_Load);
			this.panel2.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Modal warning box; it blocks the caller until dismissed, including when it is called
		/// from inside the LoadMsgList loop.
		/// </summary>
		public static void Mbox(string buf)
		{
			System.Windows.Forms.MessageBox.Show(buf,
				"FleetMail",
				System.Windows.Forms.MessageBoxButtons.OK,
				System.Windows.Forms.MessageBoxIcon.Exclamation
				);
		}
	
		/// <summary>
		/// Runs a Session against a local connection profile; mode 2 lists headers and mode 3 sends
		/// the changes in MsgListBuf, which is handed over as ServerReplyCmdBuf.
		/// </summary>
		public void StartSession(int mode, ref ConnectProfile prof)
		{
			// A fresh id is taken for every session and copied into the session and its transport
			// once InitSession returns.
			this.Uid = scutil.UID.GetUID("");
			Session ses = new Session();
			ses.SessionMode = mode;
			ses.RemPrevWnd = this;
			ses.ServerReplyCmdBuf = MsgListBuf;
			ses.LogUtil = msgWork.ULog;
			ses.msgWork = msgWork;

			int res1 = ses.InitSession(ref prof);
			ses.Uid = this.Uid;
			ses.TranspWrk.Uid = this.Uid;
			// InitSession signals success only with 1; any other value is logged with the
			// session's error text, and headers are not requested.
			if(res1 != 1)
			{
				msgWork.ULog.PutLog(string.Format("Failed initialize transport, error: {0}", ses.retErr), 0, 1);
				return;
			}
			res1 = ses.DoRemoteMsgHeaders();
		}

		/// <summary>
		/// Start session with server light to get/update state of remote messages
		/// mode - get/update state of messages (2/3)
		/// profile - user connect profile name on server
		/// msgDelID - list of pair msgID*mode To be updated, symbol ':' delimits pairs
		/// </summary>
		/// <param name="mode"></param>
		/// <param name="profile"></param>
		/// <param name="msgDelID"></param>
		public void StartSrvLightRemoteSess(int mode, string profile, string msgDelID)
		{
			string cmdbuf = string.Format("025\u0005{0}\u0001{1}\u0001{2}", profile, mode, msgDelID);
			string rcmd = "";

			int res1 = this.radmWork.SendBuf(cmdbuf);
			this.msgWork.ULog.PutLog(string.Format("Send Buf=[{0}], result=[{1}]", cmdbuf, res1), 2);

			// SendBuf returns 1 on success; anything else shows the socket error and skips the
			// receive loop.
			if(res1 != 1)
			{
				Mbox(string.Format("Failed send command to FleetMail Server Light, error: {0}", this.radmWork.retErr));
				return;
			}

			msgWork.ULog.PutLog(string.Format("Try receive reply"), 0);
			// Reads replies until ReceiveCmd returns 0 or less, or until an "ENDSESS" line arrives
			// (compared without regard to case).
			while(true)
			{
				int res2 = radmWork.ReceiveCmd(ref rcmd);
				if(res2 <= 0) break;
				msgWork.ULog.PutLog(string.Format("Recvd Buf=[{0}]", rcmd), 2);
				if(0 == string.Compare(rcmd, "ENDSESS", true))
				{
					break;
				}
				// A header reply replaces MsgListBuf with everything after the first 13
				// characters. A reply of 13 characters or fewer leaves the buffer unchanged, so it
				// stays empty or keeps the outgoing change list.
				if(rcmd.IndexOf("OKRCVDMSGHDR") == 0)
				{
					if(rcmd.Length > (int)13)
					{
						MsgListBuf = rcmd.Substring(13);
						msgWork.ULog.PutLog(string.Format("Server reply [{0}]", MsgListBuf), 2);
					}
				}
				else if(rcmd.IndexOf("ERRRCVDMSGHDR") == 0)
				{
				}
				else
				{
					// Lines that carry neither header prefix go to the status box; the
					// error-prefixed lines are dropped silently.
					AddStatusTxt(rcmd);
				}
				// Pumps pending window messages between reads so the form keeps repainting while
				// this loop holds the UI thread.
				System.Windows.Forms.Application.DoEvents();
				rcmd = "";
			}
		}

		/// <summary>
		/// Buttons are told apart by their position in toolBar1.Buttons, so reordering the AddRange
		/// in InitializeComponent changes which action runs; index 2 is the separator.
		/// </summary>
		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button == this.toolBar1.Buttons[0]) // Load list of messages from server
			{
				// Both session buttons need defaultProfile; the drop-down menu items pass a
				// profile name themselves.
				if(defaultProfile.Length < 1)
				{
					Mbox("Not set default connection profile");
					return;
				}

				StartSessMenItem(defaultProfile, 2);

			}
			else if(e.Button == this.toolBar1.Buttons[1]) // Update remote state of messages
			{
				if(defaultProfile.Length < 1)
				{
					Mbox("Not set default connection profile");
					return;
				}
				StartSessMenItem(defaultProfile, 3);
			}
			else if(e.Button == this.toolBar1.Buttons[3]) // delete
			{
				MsgItemInf tst;
				if(listViewMsg.SelectedItems.Count > (int)0)
				{
					// Delete always sets changedMode to 1, even on rows already marked, and unlike
					// Postpone and Deliver it skips nothing.
					foreach(ListViewItem item in listViewMsg.SelectedItems)
					{
						RemotePreview.LVColumnSubItemSet.SetSubItemImg(this.listViewMsg.Handle, item.Index, 2, 8);
						tst = (MsgItemInf)this.listViewMsg.Items[item.Index].Tag;
						tst.changedMode = 1;
					}
				}
			}
			else if(e.Button == this.toolBar1.Buttons[4]) // Postpone
			{
				MsgItemInf tst;
				if(listViewMsg.SelectedItems.Count > (int)0)
				{
					foreach(ListViewItem item in listViewMsg.SelectedItems)
					{
						tst = (MsgItemInf)this.listViewMsg.Items[item.Index].Tag;
						// A row already in mode 2, or already marked with 2, is left unchanged, so
						// its image is not redrawn.
						if(tst.mode == 2 
							|| tst.changedMode == 2)
							continue;
						RemotePreview.LVColumnSubItemSet.SetSubItemImg(this.listViewMsg.Handle, item.Index, 2, 7);
						tst.changedMode = 2;
					}
				}
			}
			else if(e.Button == this.toolBar1.Buttons[5]) // Deliver
			{
				MsgItemInf tst;
				if(listViewMsg.SelectedItems.Count > (int)0)
				{
					foreach(ListViewItem item in listViewMsg.SelectedItems)
					{
						tst = (MsgItemInf)this.listViewMsg.Items[item.Index].Tag;
						// Deliver is the reverse of Postpone: rows already in mode 0, or already
						// marked 0, are skipped.
						if(tst.mode == 0 
							|| tst.changedMode == 0)
							continue;
						RemotePreview.LVColumnSubItemSet.SetSubItemImg(this.listViewMsg.Handle, item.Index, 2, 6);
						tst.changedMode = 0;
					}
				}
			}
			else if(e.Button == this.toolBar1.Buttons[6]) // Undo 
			{
				// Undo acts on every row, not only the selected ones. It restores the image that
				// matches the row's current mode and clears the pending change to -1.
				int count = this.listViewMsg.Items.Count;

				for(int i = 0; i < count; i++)
				{
					string startSub = this.listViewMsg.Items[i].SubItems[2].Text;
					MsgItemInf test = (MsgItemInf)this.listViewMsg.Items[i].Tag;
					if(test.mode == 2)
					{
						RemotePreview.LVColumnSubItemSet.SetSubItemImg(this.listViewMsg.Handle, i, 2, 5);
					}
					else
					{
						RemotePreview.LVColumnSubItemSet.SetSubItemImg(this.listViewMsg.Handle, i, 2, 2);
					}
					test.changedMode = -1;
				}
			}
		}

		/// <summary>
		/// Appends a line to the status box as "HH:mm:ss - text". With null or empty Buf, only the
		/// time is written, with no line break, so the next entry continues on the same line.
		/// </summary>
		public void AddStatusTxt(string Buf)
		{
			DateTime serverNow = System.DateTime.Now;
			string strServerDate1 = serverNow.ToString("T", DateTimeFormatInfo.InvariantInfo);

			string frmtxt = strServerDate1 + "";
			if(Buf != null && Buf.Length > 0)
				frmtxt = frmtxt + " - " + Buf + "\r\n";
			this.textBoxStatus.AppendText(frmtxt);
			// Forces an immediate repaint, since callers such as the receive loop may not return
			// to the message loop between entries.
			this.textBoxStatus.Update();
		}

		public void LoadMsgList()
		{
			this.listViewMsg.Items.Clear();

			// Even with an empty buffer the list has already been cleared, so a failed load leaves
			// an empty list.
			if(MsgListBuf != null && MsgListBuf.Length > 0)
			{
				scutil.SplitArrayList splitC = new scutil.SplitArrayList(MsgListBuf, "" + (char)(int)0x01);
				int countEl = splitC.GetCount();
				if(countEl <= 0)
				{
					this.msgWork.ULog.PutLog(string.Format("WARNING: In remote preview headers list <{0}> not found any items", MsgListBuf), 0);
				}
				else
				{
					for(int i = 0; i < countEl; i++)
					{
						string ln = splitC.GetItem(i);
						scutil.SplitArrayList splitEl = new scutil.SplitArrayList(ln, "" + (char)(int)0x02);
						if(splitEl.GetCount() < 7)
						{
							msgWork.ULog.PutLog(string.Format("WARNING: In remote preview headers list in line <{0}> found < 7 elements", ln), 0);
							continue;
						}
						int temprt = (int)0;
						string errConv = "";
						// An unparsable priority is logged and treated as 0, so the row is still
						// added but gets no priority image.
						if(!DataString.ConvertStrToInt(splitEl.GetItem(2), ref temprt, ref errConv))
						{
							msgWork.ULog.PutLog(string.Format("WARNING: In remote preview headers list in line <{0}>, element priority <{1}> not correct, error: <{2}>", 
								ln, splitEl.GetItem(2), errConv), 0);
							temprt = (int)0;
						}
						MsgItemInf mit = new MsgItemInf();
						mit.ID = splitEl.GetItem(0);
						if(splitEl.GetCount() > (int)7)
						{
							if(0 == string.Compare(splitEl.GetItem(7), "1"))
							{
								mit.mode = 2;
							}
						}

						ListViewItem tmpItem = new ListViewItem();
						tmpItem.Tag = mit;

						scutil.SplitArrayList splitEl2 = new scutil.SplitArrayList(splitEl.GetItem(3), ";");
						// Splitting an empty field 3 yields one empty element. It is cleared so
						// that the count column shows "" instead of "1". For example,
						// "a.txt;b.doc" gives "2".
						if((int)1 == splitEl2.GetCount() && splitEl2.GetItem(0).Length < 1)
						{
							splitEl2.Clear();
						}
						if(splitEl2.GetCount() > (int)0)
						{
							// Subitems go in column order after the default first subitem:
							// attachment count, fields 4, 5, 6, 1, 3, then field 0 as the last
							// column.
							tmpItem.SubItems.Add(string.Format("{0}", splitEl2.GetCount()));
						}
						else
						{ 
							tmpItem.SubItems.Add(string.Format(""));
						}
						tmpItem.SubItems.Add(splitEl.GetItem(4));
						tmpItem.SubItems.Add(splitEl.GetItem(5));
						tmpItem.SubItems.Add(splitEl.GetItem(6));
						tmpItem.SubItems.Add(splitEl.GetItem(1));
						tmpItem.SubItems.Add(splitEl.GetItem(3));
						tmpItem.SubItems.Add(splitEl.GetItem(0));
					
						this.listViewMsg.Items.Add(tmpItem);

						int cnt = this.listViewMsg.Items.Count;
						if(cnt > (int)0)
						{
							// The image on subitem 2 shows the stored mode (5 for mode 2, 2
							// otherwise), which matches what Undo and doAfterUpdate draw; a
							// priority of exactly 1 also puts image 4 in column 0.
							string startSub = this.listViewMsg.Items[cnt - 1].SubItems[2].Text;
							if(mit.mode == 2)
							{
								RemotePreview.LVColumnSubItemSet.SetSubItemImg(this.listViewMsg.Handle, cnt - 1, 2, 5);
							}
							else
							{
								RemotePreview.LVColumnSubItemSet.SetSubItemImg(this.listViewMsg.Handle, cnt - 1, 2, 2);
							}
							
							if(temprt == (int)1)
							{
								RemotePreview.LVColumnSubItemSet.SetSubItemImg(this.listViewMsg.Handle, cnt - 1, 0, 4);
							}
						}

						// A field 7 longer than one character is shown to the user in a blocking
						// message box, once per such row.
						if(splitEl.GetCount() > (int)7 && splitEl.GetItem(7).Length > 1)
						{
							Mbox(splitEl.GetItem(7));
						}
					}
				}

				int lastCnt = this.listViewMsg.Items.Count;
				if(lastCnt > (int)0)
				{
					// Scrolls so the last added row is visible.
					this.listViewMsg.EnsureVisible(lastCnt - 1);
				}
			}
			return ;
		}

		private void RemotePreview_Load(object sender, System.EventArgs e)
		{
			// Replaces the constructor's column widths and header images with ImageIndex based
			// ones once the form is loaded.
			this.listViewMsg.Columns[0].Text = "";
			this.listViewMsg.Columns[0].Width = 30;
			this.listViewMsg.Columns[0].ImageIndex = 1;
			this.listViewMsg.Columns[0].Width = 30;
			this.listViewMsg.Columns[1].Text = "";
			this.listViewMsg.Columns[1].Width = 23;
			this.listViewMsg.Columns[1].ImageIndex = 0;
			this.listViewMsg.Columns[1].Width = 23;
			// Each profile gets two menu items, one under the list button and one under the update
			// button. Both are checked when the profile is the default.
			if(this.WorkMode == 0)
			{
				for(int i = 0; i < this.dialProfilesArr.GetCount();i++)
				{
					ConnectProfile tmp = new ConnectProfile(this.dialProfilesArr.GetItem(i));
					System.Windows.Forms.MenuItem mnuP = new System.Windows.Forms.MenuItem(
						tmp.Name, new System.EventHandler(this.mnuProfile_Click));
					if(tmp.isDefault)
						mnuP.Checked = true;
					this.ctxMenDialProfiles.MenuItems.Add(mnuP);
					mnuP = new System.Windows.Forms.MenuItem(
						tmp.Name, new System.EventHandler(this.mnuProfileUpdate_Click));
					if(tmp.isDefault)
						mnuP.Checked = true;
					this.ctxMenUpdateDialProf.MenuItems.Add(mnuP);
				}
			}
			else
			{
				for(int i = 0; i < remoteProfiles.Count; i++)
				{
					// Entries must be strings; empty names are skipped, and the default is matched
					// without regard to case.
					string el = (string)remoteProfiles[i];
					if(el.Length < 1)
						continue;
					System.Windows.Forms.MenuItem mnuP = new System.Windows.Forms.MenuItem(
						el, new System.EventHandler(this.mnuProfile_Click));
					if(0 == string.Compare(defaultProfile, el, true))
						mnuP.Checked = true;
					this.ctxMenDialProfiles.MenuItems.Add(mnuP);
					mnuP = new System.Windows.Forms.MenuItem(
						el, new System.EventHandler(this.mnuProfileUpdate_Click));
					if(0 == string.Compare(defaultProfile, el, true))
						mnuP.Checked = true;
					this.ctxMenUpdateDialProf.MenuItems.Add(mnuP);
				}
			}
			// The saved position is used only when both coordinates are positive, and the form is
			// shifted 100 pixels down from it.
			if(this.Xpos > (int)0 & this.Ypos > (int)0)
			{
				this.Location = new Point(this.Xpos, this.Ypos + 100);
			}
		}

		/// <summary>
		/// Mode 2 asks for the message list and mode 3 sends pending changes. MsgListBuf is emptied
		/// first so that a stale reply is never sent or parsed.
		/// </summary>
		public void StartSessMenItem(string profName, int mode)
		{
			this.MsgListBuf = "";
			bool foundProf = false;
			if(mode == 3)
			{
				int count = this.listViewMsg.Items.Count;
				for(int i = 0; i < count; i++)
				{
					MsgItemInf test = (MsgItemInf)this.listViewMsg.Items[i].Tag;
					string tID = test.ID;
					// The last 4 characters of the stored ID are dropped before sending. An ID
					// shorter than 4 characters would make Substring throw.
					tID = tID.Substring(0, tID.Length - 4);
					if(test.changedMode != -1)
					{
						if(MsgListBuf.Length <= 0)
						{
							// Builds pairs such as "A1B2*1:C3D4*2", where each number is that
							// row's changedMode.
							MsgListBuf = string.Format("{0}*{1}", tID, test.changedMode);
						}
						else
						{
							MsgListBuf += string.Format(":{0}*{1}", tID, test.changedMode);
						}
					}
				}
				// With no pending changes, an update returns without contacting the server.
				if(MsgListBuf.Length < 1)
					return;
			}
			if(this.WorkMode == 0)
			{
				ConnectProfile prof = new ConnectProfile((ConnectProfile)null);

				for(int i = 0; i < this.dialProfilesArr.GetCount(); i++)
				{
					prof = new ConnectProfile(this.dialProfilesArr.GetItem(i));
					// Profiles are matched by name without regard to case; the first match wins.
					if(string.Compare(prof.Name, profName, true) == 0)
					{
						foundProf = true;
						break;
					}
				}
				if(!foundProf)
				{
					Mbox(string.Format("Not found connection profile <{0}>", profName));
					return;
				}
				this.StartSession(mode, ref prof);
			}
			else if(this.WorkMode == 2)
			{
				// EnterRadmSess acts as a gate, and IsRunSrvRadmSess is set back to false once the
				// exchange returns, so the next session can start.
				if (!msgWork.EnterRadmSess()) return;
				this.StartSrvLightRemoteSess(mode, profName, this.MsgListBuf);
				msgWork.IsRunSrvRadmSess = false;
				// After a list request the reply is loaded into rows; after an update, the reply
				// is matched against the pending rows.
				if(mode == 2)
				{
					this.LoadMsgList();
				}
				else
				{
					this.doAfterUpdate();
				}
			}
		}
		public void mnuProfile_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.MenuItem clk = (System.Windows.Forms.MenuItem)sender;
			StartSessMenItem(clk.Text, 2);
		}
		
		public void mnuProfileUpdate_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.MenuItem clk = (System.Windows.Forms.MenuItem)sender;
			this.StartSessMenItem(clk.Text, 3);
		}

		public void doAfterUpdate()
		{
			if(MsgListBuf != null && MsgListBuf.Length > 0)
			{
				scutil.SplitArrayList splitC = new scutil.SplitArrayList(MsgListBuf, "" + (char)(int)0x01);
				int countEl = splitC.GetCount();
				if(countEl <= 0)
				{
					this.msgWork.ULog.PutLog(string.Format("WARNING: In remote preview headers list <{0}> not found any items", MsgListBuf), 0);
				}
				else
				{
					int count = this.listViewMsg.Items.Count;
					for(int i = 0; i < countEl; i++)
					{
						string ln = splitC.GetItem(i);
						this.msgWork.ULog.PutLog(string.Format("Server reply item [{0}]", ln), 2);
						scutil.SplitArrayList splitEl = new scutil.SplitArrayList(ln, "" + (char)(int)0x02);
						if(splitEl.GetCount() < 2)
						{
							msgWork.ULog.PutLog(string.Format("WARNING: In remote preview headers list in line <{0}> found < 2 elements", ln), 0);
							continue;
						}
						this.msgWork.ULog.PutLog(string.Format("Server reply parsed [{0}], [{1}]", splitEl.GetItem(0), splitEl.GetItem(1)), 2);
						string tmpsID = splitEl.GetItem(0);
						bool isSuccess = true;
						if(0 != string.Compare(splitEl.GetItem(1), "1"))
						{
							isSuccess = false;
						}
						if(!isSuccess)
						{
							if(splitEl.GetCount() > 2)
							{
								msgWork.ULog.PutLog(string.Format("ERROR: Failed update remote message ID [{0}], err: {1}", tmpsID, splitEl.GetItem(2)), 1);
							}
							else
							{
								msgWork.ULog.PutLog(string.Format("ERROR: Failed update remote message ID [{0}]", tmpsID), 1);
							}
							continue;
						}
						// Finds the first row with a pending change whose truncated ID matches,
						// ignoring case. Deleted rows are removed and count is reduced so later
						// records stay in bounds; other rows take the new mode and image. The
						// break stops the search right after a removal, so shifted indexes are
						// never read.
						for(int j = 0; j < count; j++)
						{
							MsgItemInf test = (MsgItemInf)this.listViewMsg.Items[j].Tag;
							string tID = test.ID;
							tID = tID.Substring(0, tID.Length - 4);
							if(test.changedMode != -1 && 0 == string.Compare(tID, tmpsID, true))
							{
								if(test.changedMode == 1)
								{
									this.listViewMsg.Items.RemoveAt(j);
									count--;
								}
								else if(test.changedMode == 2)
								{
									string startSub = this.listViewMsg.Items[j].SubItems[2].Text;
									RemotePreview.LVColumnSubItemSet.SetSubItemImg(this.listViewMsg.Handle, j, 2, 5);
									test.mode = 2;
								}
								else if(test.changedMode == 0)
								{
									string startSub = this.listViewMsg.Items[j].SubItems[2].Text;
									RemotePreview.LVColumnSubItemSet.SetSubItemImg(this.listViewMsg.Handle, j, 2, 2);
									test.mode = 0;
								}
								test.changedMode = -1;
								break;
							}
						}
					}
				}
			}
		}
	}
}
