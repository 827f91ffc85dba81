/*
 * Implements a dialog for listing, checking, registering and removing e-mail addresses assigned to
 * the user. Each toolbar button carries a mode from 0 to 3 and takes one of three routes. If a
 * live session was connected at load, ProcessOnline hands a command to that session and polls for
 * its reply. In WorkMode 0 with offline access checked, CreatSysMsg queues a system message.
 * Otherwise a connection is opened, directly or through a remote server session. Every route that
 * gets a reply passes it to ProcessServerReply, and progress lines go to the trace tab through
 * UpdateConnStat.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Configuration;
using System.Globalization;

//----
using Zaldebex;
using sctransp;
using scutil;
using TrSess;
using msgwnd;

namespace prconf
{
	public class AssignAddr : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblUsrEmail;
		private System.Windows.Forms.TextBox tbEmail;
		public  System.Windows.Forms.ComboBox cmbProfiles;
		private System.Windows.Forms.Label lblProfiles;
		private System.Windows.Forms.CheckBox chkbAccessOffLine;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ToolBarButton tbBtnAssignAddrAdd;
		private System.Windows.Forms.ToolBarButton tbBtnAssignAddrList;
		private System.Windows.Forms.ToolBarButton tbBtnAssignAddrCheck;
		private System.Windows.Forms.ToolBarButton tbBtnAssignAddrDel;
		private System.Windows.Forms.ImageList imageList32;
		private System.Windows.Forms.TabControl tabControl2;
		private System.Windows.Forms.TabPage tabPageResult;
		private System.Windows.Forms.TextBox tbConnResult;
		private System.Windows.Forms.TabPage tabPageTrace;
		private System.Windows.Forms.TextBox tbConnStatus;
		private System.Windows.Forms.Button btnCnacel;
		private System.Windows.Forms.Button btnOK;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Set by the caller before showing the form; Load checks it only once to decide whether
		/// the dialog works through this live session.
		/// </summary>
		public OnlineSession onlinesess;
		public bool IsOnline;

		public	MsgWork msgWork = new MsgWork();
		public	RadmSockFn radmWork = new RadmSockFn();
		/// <summary>
		/// Only 0 and 2 are acted on: 0 uses connection profiles or offline system messages, and 2
		/// uses the remote server session; other values make requests do nothing.
		/// </summary>
		public	int WorkMode;
		public  string gDefaultProfile = "";

		public  static ModemsArray modemsArr = new ModemsArray();

		public delegate int SendAftMsg(MsgInfo msgInf, string UID, ref string err);
		public delegate void showComprWnd(int mode);

		/// <summary>
		/// Both delegates are called by CreatSysMsg without a null check, so the caller must assign
		/// them before offline mode can be used.
		/// </summary>
		public  SendAftMsg delegSendAftMsg;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;

		public  showComprWnd delegshowComprWnd;


		public AssignAddr()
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
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Configuration.AppSettingsReader resources = new System.Configuration.AppSettingsReader();
			System.ComponentModel.ComponentResourceManager resources1 = new System.ComponentModel.ComponentResourceManager(typeof(AssignAddr));
			this.lblUsrEmail = new System.Windows.Forms.Label();
			this.tbEmail = new System.Windows.Forms.TextBox();
			this.cmbProfiles = new System.Windows.Forms.ComboBox();
			this.lblProfiles = new System.Windows.Forms.Label();
			this.chkbAccessOffLine = new System.Windows.Forms.CheckBox();
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.tbBtnAssignAddrList = new System.Windows.Forms.ToolBarButton();
			this.tbBtnAssignAddrCheck = new System.Windows.Forms.ToolBarButton();
			this.tbBtnAssignAddrAdd = new System.Windows.Forms.ToolBarButton();
			this.tbBtnAssignAddrDel = new System.Windows.Forms.ToolBarButton();
			this.imageList32 = new System.Windows.Forms.ImageList(this.components);
			this.tabControl2 = new System.Windows.Forms.TabControl();
			this.tabPageResult = new System.Windows.Forms.TabPage();
			this.tbConnResult = new System.Windows.Forms.TextBox();
			this.tabPageTrace = new System.Windows.Forms.TabPage();
			this.tbConnStatus = new System.Windows.Forms.TextBox();
			this.btnCnacel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.tabControl2.SuspendLayout();
			this.tabPageResult.SuspendLayout();
			this.tabPageTrace.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblUsrEmail
			// 
			this.lblUsrEmail.Location = new System.Drawing.Point(8, 64);
			this.lblUsrEmail.Name = "lblUsrEmail";
			this.lblUsrEmail.Size = new System.Drawing.Size(240, 16);
			this.lblUsrEmail.TabIndex = 5;
			this.lblUsrEmail.Text = ((string)(resources.GetValue("lblUsrEmail.Text", typeof(string))));
			// 
			// tbEmail
			// 
			this.tbEmail.Location = new System.Drawing.Point(8, 80);
			this.tbEmail.Name = "tbEmail";
			this.tbEmail.Size = new System.Drawing.Size(280, 20);
			this.tbEmail.TabIndex = 4;
			// 
			// cmbProfiles
			// 
			this.cmbProfiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbProfiles.Location = new System.Drawing.Point(128, 32);
			this.cmbProfiles.Name = "cmbProfiles";
			this.cmbProfiles.Size = new System.Drawing.Size(232, 21);
			this.cmbProfiles.TabIndex = 89;
			// 
			// lblProfiles
			// 
			this.lblProfiles.Location = new System.Drawing.Point(8, 32);
			this.lblProfiles.Name = "lblProfiles";
			this.lblProfiles.Size = new System.Drawing.Size(104, 16);
			this.lblProfiles.TabIndex = 88;
			this.lblProfiles.Text = ((string)(resources.GetValue("lblProfiles.Text", typeof(string))));
			// 
			// chkbAccessOffLine
			// 
			this.chkbAccessOffLine.Location = new System.Drawing.Point(8, 8);
			this.chkbAccessOffLine.Name = "chkbAccessOffLine";
			this.chkbAccessOffLine.Size = new System.Drawing.Size(328, 16);
			this.chkbAccessOffLine.TabIndex = 87;
			this.chkbAccessOffLine.Text = ((string)(resources.GetValue("chkbAccessOffLine.Text", typeof(string))));
			this.chkbAccessOffLine.CheckedChanged += new System.EventHandler(this.chkbAccessOffLine_CheckedChanged);
			// 
			// toolBar1
			// 
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.tbBtnAssignAddrList,
																						this.tbBtnAssignAddrCheck,
																						this.tbBtnAssignAddrAdd,
																						this.tbBtnAssignAddrDel});
			this.toolBar1.ButtonSize = new System.Drawing.Size(70, 55);
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.ImageList = this.imageList32;
			this.toolBar1.Location = new System.Drawing.Point(0, 0);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(368, 58);
			this.toolBar1.TabIndex = 94;
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
			// tbBtnAssignAddrList
			// 
			this.tbBtnAssignAddrList.ImageIndex = 0;
			this.tbBtnAssignAddrList.Name = "tbBtnAssignAddrList";
			this.tbBtnAssignAddrList.Text = ((string)(resources.GetValue("btnListAllAddr.Text", typeof(string))));
			this.tbBtnAssignAddrList.ToolTipText = ((string)(resources.GetValue("btnListAllAddrTtip.Text", typeof(string))));
			// 
			// tbBtnAssignAddrCheck
			// 
			this.tbBtnAssignAddrCheck.ImageIndex = 3;
			this.tbBtnAssignAddrCheck.Name = "tbBtnAssignAddrCheck";
			this.tbBtnAssignAddrCheck.Text = ((string)(resources.GetValue("btnCheckAddr.Text", typeof(string))));
			this.tbBtnAssignAddrCheck.ToolTipText = ((string)(resources.GetValue("btnCheckAddrTtip.Text", typeof(string))));
			// 
			// tbBtnAssignAddrAdd
			// 
			this.tbBtnAssignAddrAdd.ImageIndex = 1;
			this.tbBtnAssignAddrAdd.Name = "tbBtnAssignAddrAdd";
			this.tbBtnAssignAddrAdd.Text = ((string)(resources.GetValue("btnRegAddr.Text", typeof(string))));
			this.tbBtnAssignAddrAdd.ToolTipText = ((string)(resources.GetValue("btnRegAddrTtip.Text", typeof(string))));
			// 
			// tbBtnAssignAddrDel
			// 
			this.tbBtnAssignAddrDel.ImageIndex = 2;
			this.tbBtnAssignAddrDel.Name = "tbBtnAssignAddrDel";
			this.tbBtnAssignAddrDel.Text = ((string)(resources.GetValue("btnRemAddr.Text", typeof(string))));
			this.tbBtnAssignAddrDel.ToolTipText = ((string)(resources.GetValue("btnRemAddrTtip.Text", typeof(string))));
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
			// tabControl2
			// 
			this.tabControl2.Controls.Add(this.tabPageResult);
			this.tabControl2.Controls.Add(this.tabPageTrace);
			this.tabControl2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl2.Location = new System.Drawing.Point(0, 165);
			this.tabControl2.Name = "tabControl2";
			this.tabControl2.SelectedIndex = 0;
			this.tabControl2.Size = new System.Drawing.Size(368, 272);
			this.tabControl2.TabIndex = 95;
			// 
			// tabPageResult
			// 
			this.tabPageResult.Controls.Add(this.tbConnResult);
			this.tabPageResult.Location = new System.Drawing.Point(4, 22);
			this.tabPageResult.Name = "tabPageResult";
			this.tabPageResult.Size = new System.Drawing.Size(360, 246);
			this.tabPageResult.TabIndex = 0;
			this.tabPageResult.Text = ((string)(resources.GetValue("tabAssignAddrPageResult.Text", typeof(string))));
			// 
			// tbConnResult
			// 
			this.tbConnResult.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbConnResult.Location = new System.Drawing.Point(0, 0);
			this.tbConnResult.Multiline = true;
			this.tbConnResult.Name = "tbConnResult";
			this.tbConnResult.ReadOnly = true;
			this.tbConnResult.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbConnResult.Size = new System.Drawing.Size(360, 246);
			this.tbConnResult.TabIndex = 88;
			// 
			// tabPageTrace
			// 
			this.tabPageTrace.Controls.Add(this.tbConnStatus);
			this.tabPageTrace.Location = new System.Drawing.Point(4, 22);
			this.tabPageTrace.Name = "tabPageTrace";
			this.tabPageTrace.Size = new System.Drawing.Size(360, 246);
			this.tabPageTrace.TabIndex = 1;
			this.tabPageTrace.Text = ((string)(resources.GetValue("tabAssignAddrPageTrace.Text", typeof(string))));
			this.tabPageTrace.Visible = false;
			// 
			// tbConnStatus
			// 
			this.tbConnStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbConnStatus.Location = new System.Drawing.Point(0, 0);
			this.tbConnStatus.Multiline = true;
			this.tbConnStatus.Name = "tbConnStatus";
			this.tbConnStatus.ReadOnly = true;
			this.tbConnStatus.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbConnStatus.Size = new System.Drawing.Size(360, 246);
			this.tbConnStatus.TabIndex = 87;
			// 
			// btnCnacel
			// 
			this.btnCnacel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCnacel.Location = new System.Drawing.Point(280, 8);
			this.btnCnacel.Name = "btnCnacel";
			this.btnCnacel.Size = new System.Drawing.Size(75, 23);
			this.btnCnacel.TabIndex = 97;
			this.btnCnacel.Text = "Cancel";
			this.btnCnacel.Click += new System.EventHandler(this.btnCnacel_Click);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnOK.Location = new System.Drawing.Point(8, 8);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 96;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.tbEmail);
			this.panel1.Controls.Add(this.lblUsrEmail);
			this.panel1.Controls.Add(this.cmbProfiles);
			this.panel1.Controls.Add(this.lblProfiles);
			this.panel1.Controls.Add(this.chkbAccessOffLine);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 58);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(368, 107);
			this.panel1.TabIndex = 98;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.btnOK);
			this.panel2.Controls.Add(this.btnCnacel);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 437);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(368, 40);
			this.panel2.TabIndex = 99;
			// 
			// AssignAddr
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(368, 477);
			this.Controls.Add(this.tabControl2);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.toolBar1);
			this.Icon = ((System.Drawing.Icon)(resources1.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(370, 400);
			this.Name = "AssignAddr";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = ((string)(resources.GetValue("dlgAssignAddrManage.Text", typeof(string))));
			this.Load += new System.EventHandler(this.AssignAddr_Load);
			this.tabControl2.ResumeLayout(false);
			this.tabPageResult.ResumeLayout(false);
			this.tabPageResult.PerformLayout();
			this.tabPageTrace.ResumeLayout(false);
			this.tabPageTrace.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

public  static void Mbox(string buf)
{
MessageBox.Show(buf, "FleetMail", MessageBoxButtons.OK, MessageBoxIcon.Warning);
return;
}

#endregion

private void AssignAddr_Load(object sender, System.EventArgs e)
{
ConnectProfile connprofile = new ConnectProfile(null);
int selind;

// With a connected session, profile selection is irrelevant, so those controls are hidden and
// IsOnline fixes the route for every toolbar click.
if (onlinesess != null && onlinesess.IsConnected)
    {
        IsOnline = true;
        chkbAccessOffLine.Visible = false;
        lblProfiles.Visible = false;
        cmbProfiles.Visible = false;
    }
else
{
// The list is only filled in WorkMode 0; in other modes it holds whatever items the caller added
// to the public combo box.
if (WorkMode == 0)
{
    for (int i=0;  i < msgWork.ConnProfArr.GetCount(); i++)
    {
        connprofile = msgWork.ConnProfArr.GetItem(i);
        cmbProfiles.Items.Add(connprofile.Name);
    }
}

// FindString does a case-insensitive prefix match, so a default of "Off" would select "Office" if
// no earlier item matches.
selind = cmbProfiles.FindString(gDefaultProfile);
if (selind >= 0)
    cmbProfiles.SelectedIndex = selind;
}
return;
}

public void ProcessOnline(int mode)
{
int i;
object onlinecmdmode = "";
string emailaddr = "";

// Modes map to command codes 0→11, 1→8, 2→9, 3→10, the same codes used by both connection-based
// paths.
if (!onlinesess.IsConnected)
    return;

if (mode == 0)
    onlinecmdmode = 11;
else
if (mode == 1)
    onlinecmdmode = 8;
else
if (mode == 2)
    onlinecmdmode = 9;
else
if (mode == 3)
    onlinecmdmode = 10;
else
    return;

if (mode > 0)
    emailaddr  = tbEmail.Text;

// Setting DoOnlineCmd last makes the command and the cleared reply ready before the session can
// act on the request.
onlinesess.OnlineCmd = string.Format("remcmd\x05{0}\x05{1}", onlinecmdmode, emailaddr);
onlinesess.ReplyOnlineCmd = "";
onlinesess.DoOnlineCmd = true;

// Waits about 100 ms per pass for up to MaxRcvTout+10 passes, pumping UI messages, and stops early
// when a reply arrives or the session clears DoOnlineCmd; an empty reply after timeout shows
// "Empty server reply".
for (i=0; i < onlinesess.TranspWrk.MaxRcvTout + 10; i++)
    {
    if (onlinesess.ReplyOnlineCmd.Length > 0 || !onlinesess.DoOnlineCmd)
        break;
    Thread.Sleep(100);
    Application.DoEvents();
    }

ProcessServerReply(onlinesess.ReplyOnlineCmd, mode);

tabControl2.SelectedIndex = 0;
return;
}




private void chkbAccessOffLine_CheckedChanged(object sender, System.EventArgs e)
{
if (chkbAccessOffLine.Checked)
    cmbProfiles.Enabled = false;
else
    cmbProfiles.Enabled = true;
return;
}

private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
{

if (e.Button == toolBar1.Buttons[0])
    {
	if (IsOnline)
	    ProcessOnline(0);
	else
	    DoRequest(0);
	return;
	}
else
if (e.Button == toolBar1.Buttons[1])
    {
	if (IsOnline)
	    ProcessOnline(1);
	else
	    DoRequest(1);
	return;
	}
else
if (e.Button == toolBar1.Buttons[2])
    {
	if (IsOnline)
	    ProcessOnline(2);
	else
	    DoRequest(2);
	return;
	}
else
if (e.Button == toolBar1.Buttons[3])
    {
	if (IsOnline)
	    ProcessOnline(3);
	else
	    DoRequest(3);
	return;
	}
}

public void DoRequest(int mode)
{
// Every mode except listing needs an address, so an empty box silently cancels the request.
if (mode > 0 && tbEmail.Text.Length < 1)
    return;
if (WorkMode == 0)
    {
    if (!chkbAccessOffLine.Checked)
	{
	tabControl2.SelectedIndex = 1;
        DoAccessOnLine(mode);
	}
   else
   CreatSysMsg(mode);
   }
else
if (WorkMode == 2)
    {
    if (!chkbAccessOffLine.Checked)
	{
	tabControl2.SelectedIndex = 1;
        DoAcceesOnLineUseSrvLight(mode);
	}
   else
   return;
    }
}

public  void DoAcceesOnLineUseSrvLight(int mode)
{
int fmsessmode;
string profname = (string)cmbProfiles.SelectedItem;
string emailaddr = "";

if (mode == 0)
    fmsessmode = 11;
else
if (mode == 1)
    fmsessmode = 8;
else
if (mode == 2)
    fmsessmode = 9;
else
if (mode == 3)
    fmsessmode = 10;
else
    return;

// The flag reset after sending is skipped if entering the session fails, since no session was
// started.
if (!msgWork.EnterRadmSess())
    return;

if (mode > 0)
    emailaddr = tbEmail.Text;

	// Fields are the request code, profile name, session mode code and address, joined by
	// control-character separators; a null selection formats as an empty name.
	string reqstr = string.Format("025\x05{0}\x01{1}\x01{2}", profname, fmsessmode, emailaddr);
	string rcvmsg = "";
	string rblck = "";
	int ier = radmWork.SendBuf(reqstr);
	if (ier != 1)
	    {
	    Mbox(string.Format("Failed send command to FleetMail Server Light, error: {0}", radmWork.retErr));
	    msgWork.IsRunSrvRadmSess = false;
	    return;
	    }


    bool  rvok = false;
    // Lines are read until ReceiveCmd returns 0 or less or ENDSESS arrives; the payload follows
    // the 12-character OKRCVDMSGHDR tag and one more character, and every other line is shown as
    // progress.
    while (radmWork.ReceiveCmd(ref rcvmsg) > 0)
	{
	if (string.Compare(rcvmsg, "ENDSESS", true) == 0)
	    break;
	if (rcvmsg.IndexOf("OKRCVDMSGHDR") == 0)
	    {
	    rvok = true;
	    if (rcvmsg.Length > 13)
		   rblck = rcvmsg.Substring(13);
	    }
	else
	    {
	    UpdateConnStat(rcvmsg);
	    }
	rcvmsg = "";
	Application.DoEvents();
	}

    // Cleared on every path after a successful send, so a later request can enter the session
    // again.
    msgWork.IsRunSrvRadmSess = false;
    if (rvok)
	{
	ProcessServerReply(rblck, mode);
	tabControl2.SelectedIndex = 0;
	}
}

public  void DoAccessOnLine(int mode)
{
    int ier;
    ConnectProfile connprofile = new ConnectProfile(null);
    Session  session = new Session();

    session.msgWork = msgWork;

    if (mode == 0)
        session.SessionMode = 11;
    else
    if (mode == 1)
        session.SessionMode = 8;
    else
    if (mode == 2)
        session.SessionMode = 9;
    else
    if (mode == 3)
        session.SessionMode = 10;
    else
        return;
    
    string profname = (string)cmbProfiles.SelectedItem;

    bool profok = false;
    // Names match case-insensitively; with nothing selected, profname is null, no name matches and
    // the not-found message is shown.
    for (int i=0;  i < msgWork.ConnProfArr.GetCount(); i++)
    {
        connprofile = msgWork.ConnProfArr.GetItem(i);
        if (string.Compare(profname, connprofile.Name, true) == 0)
                {
                    profok = true;
                    break;
                }
    }
    if (!profok)
    {
        Mbox("Not found connection profile");
        return;
    }

    session.Xpos = this.Location.X;
    session.Ypos = this.Location.Y;

    // ServerReplyCmdBuf carries the address into the session and afterwards holds the reply read
    // below.
    if (mode > 0)
	session.ServerReplyCmdBuf = tbEmail.Text;

    if (session.InitSession(ref connprofile) != 1)
    {
        Mbox("Failed initialize transport");
        return;
    }

    // Assigned after InitSession and before the session runs, so the session's progress lines
    // reach the trace tab.
    session.delegUpdateConnectionStatus = new Session.UpdateConnectionStatus(UpdateConnStat);

    ier = session.DoSpecialSysSession();
    if (ier == 1)
	{
	ProcessServerReply(session.ServerReplyCmdBuf, mode);
	tabControl2.SelectedIndex = 0;
	}

return;
}

public void ProcessServerReply(string Buf, int mode)
{
string ts;
// Reply items are separated by ';', and each begins with a status digit followed by an address.
// For example, "1abc;0xyz" in mode 2 prints one success line for abc and one failure line for xyz.
SplitArrayList strl = new SplitArrayList(Buf, ";");
if (strl.GetCount() < 1)
    {
    Mbox(string.Format("Empty server reply"));
    return;
    }	
for (int i = 0; i < strl.GetCount(); i++)
{
// Items shorter than two characters carry no address and are skipped.
if (strl.GetItem(i).Length >= 2)
	{
	string outs = "";
	string s2 = strl.GetItem(i);
	if (mode == 1)
	    {
	    if (s2.Substring(0, 1) == "1")
		outs = "Address [{0}] already registered";
	    else
		outs = "Address [{0}] NOT registered";
	    }
	else if (mode == 0)
	    {
	    if (s2.Substring(0, 1) == "1")
		outs = "Registered address [{0}] is enabled";
	    else
		outs = "Registered address [{0}] is disabled";
	    }
	else if (mode == 2)
	    {
	    // An ERR item prints "Failed" and stops processing of all remaining items.
	    if (s2 == "ERR")
		{
		tbConnResult.AppendText("Failed\r\n");
		return;
		}

	    if (s2.Substring(0, 1) == "1")
		outs = "Success registered address [{0}]";
	    else
		outs = "Failed register address [{0}]";
	    }
	else if (mode == 3)
	    {
	    if (s2 == "ERR")
		{
		tbConnResult.AppendText("Failed\r\n");
		return;
		}
	    if (s2.Substring(0, 1) == "1")
		outs = "Success removed address [{0}]";
	    else
		outs = "Failed remove address [{0}]";
	    }
	ts = string.Format(outs, s2.Substring(1));
	tbConnResult.AppendText(ts + "\r\n");
	}
}
return;
}

public void UpdateConnStat(string Buf)
{
DateTime ct = DateTime.Now;
// The invariant "T" pattern gives a fixed HH:mm:ss stamp; an empty Buf appends only the time with
// no line break.
string s1 = ct.ToString("T", DateTimeFormatInfo.InvariantInfo);
string s2 = s1;
if (Buf != null && Buf.Length > 0) s2 = s2 + " - " + Buf + "\r\n";
tbConnStatus.AppendText(s2);
// Forces a repaint because callers block the UI thread while a session runs.
tbConnStatus.Update();
}

public void CreatSysMsg(int mode)
{
int ier;
string errM;
MsgInfo msginfo = new MsgInfo(null);
msginfo.fromEmail = msgWork.iniSet.SenderMail;
msginfo.fromName = msgWork.iniSet.SenderName;
RcpInf rf1 = new RcpInf();
rf1.Email = "system@server.com";
rf1.Name = "SYSTEM-MAILER";
msginfo.rcpArr.Add(rf1);

// Each mode selects a subject and a header type; any other mode creates nothing.
if (mode == 0)
    {
    msginfo.Subject = "Check address registration";
    msginfo.MsgHdrType = 12;
    }
else if (mode == 1)
    {
    msginfo.Subject = "List registered email addresses";
    msginfo.MsgHdrType = 9;
    }
else if (mode == 2)
    {
    msginfo.Subject = "register assigned address";
    msginfo.MsgHdrType = 13;
    }
else if (mode == 3)
    {
    msginfo.Subject = "remove assigned address";
    msginfo.MsgHdrType = 14; 
    }
else
    return;

string uid = UID.GetID(8);

msginfo.ID = uid;
msginfo.BodyText += string.Format("{0}", tbEmail.Text);

msgWork.ULog.PutLog(string.Format("Creating system message [{0}]", msginfo.Subject), 1, 1);
errM = "";
// Shows the progress window with mode 5 around the send and then restores it with 0; the dialog
// closes only if the send returned 1.
delegshowComprWnd(5);
ier = delegSendAftMsg(msginfo, uid, ref errM);
if (ier != 1)
    msgWork.ULog.PutLog(string.Format("Failed create system message, err: {0}", errM), 1, 0);
delegshowComprWnd(0);
if (ier == 1)
    Close();
return;
}

private void btnOK_Click(object sender, System.EventArgs e)
{
Close();
}

private void btnCnacel_Click(object sender, System.EventArgs e)
{
Close();
}

}

}
