/*
 * A read-only dialog shows one connection session from the ConnectDBInf record in inf. Its Load
 * handler copies dates, counters and the address into text boxes and turns numeric status and
 * session-mode codes into text. It also feeds the packed sent and received message strings to
 * ParseMsgInf, which splits them into MsgConnInfo records and passes each one to AddMsgItem for
 * the matching list view. inf is read only at Load, so the owner must fill it before showing the
 * form. With WorkMode 0, double-clicking a row hands that message's ID to the owner through
 * delegFindOpenMsg.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Configuration;

using Zaldebex;
using logcon;
using scutil;

namespace logcon {
  /// <summary>
  /// Summary description for ConnInfo.
  /// </summary>
  public class ConnInfo : System.Windows.Forms.Form {

    // delegates for notification from main form
    public delegate void FindOpenMsg(string ID);
    
    // === local data
    private System.Windows.Forms.TabControl tabControl1;
    private System.Windows.Forms.TabPage tabPageConnMsgRcvd;
    private System.Windows.Forms.TabPage tabPageConnMsgSent;
    private System.Windows.Forms.ListView lvConnMsgRcvd;
    private System.Windows.Forms.ColumnHeader clmHdrMsgID;
    private System.Windows.Forms.ColumnHeader clmHdrMsgTransfStatus;
    private System.Windows.Forms.ColumnHeader clmHdrStartTrsnfPos;
    private System.Windows.Forms.ColumnHeader clmHdrMsgSzTransfered;
    private System.Windows.Forms.ColumnHeader clmHdrMsgFsize;
    private System.Windows.Forms.Label lblConnStarted;
    private System.Windows.Forms.Label lblConnStopped;
    private System.Windows.Forms.Label lblConnDuration;
    private System.Windows.Forms.Label lblConnSessID;
    private System.Windows.Forms.Label lblConnProfile;
    private System.Windows.Forms.Label lblConnAddress;
    private System.Windows.Forms.Label lblConnMsgToRcv;
    private System.Windows.Forms.Label lblConnMsgRcvd;
    private System.Windows.Forms.Label lblConnMsgSent;
    private System.Windows.Forms.Label lblConnMsgToSend;
    private System.Windows.Forms.Label lblConnTotalSzRcvd;
    private System.Windows.Forms.Label lblConnMsgConfirmed;
    private System.Windows.Forms.Label lblConnTotalSzSent;
    private System.Windows.Forms.TextBox tbConnStarted;
    private System.Windows.Forms.TextBox tbConnStopped;
    private System.Windows.Forms.TextBox tbConnDuration;
    private System.Windows.Forms.TextBox tbConnSessID;
    private System.Windows.Forms.TextBox tbConnProfile;
    private System.Windows.Forms.TextBox tbConnAddrr;
    private System.Windows.Forms.TextBox tbConnMsgToRcv;
    private System.Windows.Forms.TextBox tbConnMsgRcvd;
    private System.Windows.Forms.TextBox tbConnMsgSent;
    private System.Windows.Forms.TextBox tbConnMsgToSend;
    private System.Windows.Forms.TextBox tbConnTotalSzRcvd;
    private System.Windows.Forms.TextBox tbConnMsgConfirmed;
    private System.Windows.Forms.TextBox tbConnTotalSzSent;
    private System.Windows.Forms.ListView lvConnMsgSent;
    private System.Windows.Forms.ColumnHeader clmHdrMsgID1;
    private System.Windows.Forms.ColumnHeader clmHdrMsgTransfStatus1;
    private System.Windows.Forms.ColumnHeader clmHdrStartTrsnfPos1;
    private System.Windows.Forms.ColumnHeader clmHdrMsgSzTransfered1;
    private System.Windows.Forms.ColumnHeader clmHdrMsgFsize1;
    private System.Windows.Forms.Label lblConnType;
    private System.Windows.Forms.Label lblConnStatus;
    private System.Windows.Forms.Label lblConnTotalSzTransf;
    private System.Windows.Forms.TextBox tbConnType;
    private System.Windows.Forms.TextBox tbConnStatus;
    private System.Windows.Forms.TextBox tbConnTotalSzTransf;

    // Local data
    public Zaldebex.ConnectDBInf    inf = new Zaldebex.ConnectDBInf();
   
    // form data
    public int  WorkMode; // 0 - from message list form, 1 - from log file
    
    // delegates for main form notification
    public FindOpenMsg delegFindOpenMsg;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// InitializeComponent reads most captions from the application's appSettings by key, so each
    /// key it names must exist there for construction to succeed.
    /// </summary>
    public ConnInfo() {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      // disposing is true only on an explicit Dispose call, so the designer container is released
      // only then and not during finalization.
      if( disposing ) {
        if (components != null) {
          components.Dispose();
        }
      }
      // The base Form releases the window handle and the child controls added in
      // InitializeComponent.
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      System.Configuration.AppSettingsReader configurationAppSettings = new System.Configuration.AppSettingsReader();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnInfo));
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tabPageConnMsgRcvd = new System.Windows.Forms.TabPage();
      this.lvConnMsgRcvd = new System.Windows.Forms.ListView();
      this.clmHdrMsgID = new System.Windows.Forms.ColumnHeader();
      this.clmHdrMsgTransfStatus = new System.Windows.Forms.ColumnHeader();
      this.clmHdrStartTrsnfPos = new System.Windows.Forms.ColumnHeader();
      this.clmHdrMsgSzTransfered = new System.Windows.Forms.ColumnHeader();
      this.clmHdrMsgFsize = new System.Windows.Forms.ColumnHeader();
      this.tabPageConnMsgSent = new System.Windows.Forms.TabPage();
      this.lvConnMsgSent = new System.Windows.Forms.ListView();
      this.clmHdrMsgID1 = new System.Windows.Forms.ColumnHeader();
      this.clmHdrMsgTransfStatus1 = new System.Windows.Forms.ColumnHeader();
      this.clmHdrStartTrsnfPos1 = new System.Windows.Forms.ColumnHeader();
      this.clmHdrMsgSzTransfered1 = new System.Windows.Forms.ColumnHeader();
      this.clmHdrMsgFsize1 = new System.Windows.Forms.ColumnHeader();
      this.lblConnStarted = new System.Windows.Forms.Label();
      this.lblConnStopped = new System.Windows.Forms.Label();
      this.tbConnStarted = new System.Windows.Forms.TextBox();
      this.tbConnStopped = new System.Windows.Forms.TextBox();
      this.lblConnDuration = new System.Windows.Forms.Label();
      this.tbConnDuration = new System.Windows.Forms.TextBox();
      this.lblConnSessID = new System.Windows.Forms.Label();
      this.tbConnSessID = new System.Windows.Forms.TextBox();
      this.lblConnProfile = new System.Windows.Forms.Label();
      this.tbConnProfile = new System.Windows.Forms.TextBox();
      this.lblConnAddress = new System.Windows.Forms.Label();
      this.tbConnAddrr = new System.Windows.Forms.TextBox();
      this.lblConnMsgToRcv = new System.Windows.Forms.Label();
      this.tbConnMsgToRcv = new System.Windows.Forms.TextBox();
      this.lblConnMsgRcvd = new System.Windows.Forms.Label();
      this.tbConnMsgRcvd = new System.Windows.Forms.TextBox();
      this.tbConnMsgSent = new System.Windows.Forms.TextBox();
      this.lblConnMsgSent = new System.Windows.Forms.Label();
      this.tbConnMsgToSend = new System.Windows.Forms.TextBox();
      this.lblConnMsgToSend = new System.Windows.Forms.Label();
      this.tbConnTotalSzRcvd = new System.Windows.Forms.TextBox();
      this.lblConnTotalSzRcvd = new System.Windows.Forms.Label();
      this.tbConnMsgConfirmed = new System.Windows.Forms.TextBox();
      this.lblConnMsgConfirmed = new System.Windows.Forms.Label();
      this.tbConnTotalSzSent = new System.Windows.Forms.TextBox();
      this.lblConnTotalSzSent = new System.Windows.Forms.Label();
      this.tbConnType = new System.Windows.Forms.TextBox();
      this.lblConnType = new System.Windows.Forms.Label();
      this.tbConnStatus = new System.Windows.Forms.TextBox();
      this.lblConnStatus = new System.Windows.Forms.Label();
      this.tbConnTotalSzTransf = new System.Windows.Forms.TextBox();
      this.lblConnTotalSzTransf = new System.Windows.Forms.Label();
      this.tabControl1.SuspendLayout();
      this.tabPageConnMsgRcvd.SuspendLayout();
      this.tabPageConnMsgSent.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabControl1
      // 
      this.tabControl1.Controls.Add(this.tabPageConnMsgRcvd);
      this.tabControl1.Controls.Add(this.tabPageConnMsgSent);
      this.tabControl1.Location = new System.Drawing.Point(0, 208);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new System.Drawing.Size(496, 208);
      this.tabControl1.TabIndex = 0;
      // 
      // tabPageConnMsgRcvd
      // 
      this.tabPageConnMsgRcvd.Controls.Add(this.lvConnMsgRcvd);
      this.tabPageConnMsgRcvd.Location = new System.Drawing.Point(4, 22);
      this.tabPageConnMsgRcvd.Name = "tabPageConnMsgRcvd";
      this.tabPageConnMsgRcvd.Size = new System.Drawing.Size(488, 182);
      this.tabPageConnMsgRcvd.TabIndex = 0;
      this.tabPageConnMsgRcvd.Text = ((string)(configurationAppSettings.GetValue("tabPageConnMsgRcvd.Text", typeof(string))));
      // 
      // lvConnMsgRcvd
      // 
      this.lvConnMsgRcvd.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                     this.clmHdrMsgID,
                                                                                     this.clmHdrMsgTransfStatus,
                                                                                     this.clmHdrStartTrsnfPos,
                                                                                     this.clmHdrMsgSzTransfered,
                                                                                     this.clmHdrMsgFsize});
      this.lvConnMsgRcvd.Location = new System.Drawing.Point(0, 8);
      this.lvConnMsgRcvd.Name = "lvConnMsgRcvd";
      this.lvConnMsgRcvd.Size = new System.Drawing.Size(488, 168);
      this.lvConnMsgRcvd.TabIndex = 0;
      this.lvConnMsgRcvd.UseCompatibleStateImageBehavior = false;
      this.lvConnMsgRcvd.View = System.Windows.Forms.View.Details;
      this.lvConnMsgRcvd.DoubleClick += new System.EventHandler(this.lvConnMsgRcvd_DoubleClick);
      // 
      // clmHdrMsgID
      // 
      this.clmHdrMsgID.Text = "ID";
      // 
      // clmHdrMsgTransfStatus
      // 
      this.clmHdrMsgTransfStatus.Text = ((string)(configurationAppSettings.GetValue("clmHdrMsgTransfStatus.Text", typeof(string))));
      this.clmHdrMsgTransfStatus.Width = 180;
      // 
      // clmHdrStartTrsnfPos
      // 
      this.clmHdrStartTrsnfPos.Text = ((string)(configurationAppSettings.GetValue("clmHdrStartTrsnfPos.Text", typeof(string))));
      this.clmHdrStartTrsnfPos.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.clmHdrStartTrsnfPos.Width = 80;
      // 
      // clmHdrMsgSzTransfered
      // 
      this.clmHdrMsgSzTransfered.Text = ((string)(configurationAppSettings.GetValue("clmHdrMsgSzTransfered.Text", typeof(string))));
      this.clmHdrMsgSzTransfered.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.clmHdrMsgSzTransfered.Width = 80;
      // 
      // clmHdrMsgFsize
      // 
      this.clmHdrMsgFsize.Text = ((string)(configurationAppSettings.GetValue("clmHdrMsgFsize.Text", typeof(string))));
      this.clmHdrMsgFsize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.clmHdrMsgFsize.Width = 80;
      // 
      // tabPageConnMsgSent
      // 
      this.tabPageConnMsgSent.Controls.Add(this.lvConnMsgSent);
      this.tabPageConnMsgSent.Location = new System.Drawing.Point(4, 22);
      this.tabPageConnMsgSent.Name = "tabPageConnMsgSent";
      this.tabPageConnMsgSent.Size = new System.Drawing.Size(488, 182);
      this.tabPageConnMsgSent.TabIndex = 1;
      this.tabPageConnMsgSent.Text = ((string)(configurationAppSettings.GetValue("tabPageConnMsgSent.Text", typeof(string))));
      // 
      // lvConnMsgSent
      // 
      this.lvConnMsgSent.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                    this.clmHdrMsgID1,
                                                                                    this.clmHdrMsgTransfStatus1,
                                                                                    this.clmHdrStartTrsnfPos1,
                                                                                    this.clmHdrMsgSzTransfered1,
                                                                                    this.clmHdrMsgFsize1});
      this.lvConnMsgSent.Location = new System.Drawing.Point(0, 8);
      this.lvConnMsgSent.Name = "lvConnMsgSent";
      this.lvConnMsgSent.Size = new System.Drawing.Size(488, 168);
      this.lvConnMsgSent.TabIndex = 1;
      this.lvConnMsgSent.UseCompatibleStateImageBehavior = false;
      this.lvConnMsgSent.View = System.Windows.Forms.View.Details;
      this.lvConnMsgSent.DoubleClick += new System.EventHandler(this.lvConnMsgSent_DoubleClick);
      // 
      // clmHdrMsgID1
      // 
      this.clmHdrMsgID1.Text = "ID";
      // 
      // clmHdrMsgTransfStatus1
      // 
      this.clmHdrMsgTransfStatus1.Text = ((string)(configurationAppSettings.GetValue("clmHdrMsgTransfStatus.Text", typeof(string))));
      this.clmHdrMsgTransfStatus1.Width = 183;
      // 
      // clmHdrStartTrsnfPos1
      // 
      this.clmHdrStartTrsnfPos1.Text = ((string)(configurationAppSettings.GetValue("clmHdrStartTrsnfPos.Text", typeof(string))));
      this.clmHdrStartTrsnfPos1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.clmHdrStartTrsnfPos1.Width = 80;
      // 
      // clmHdrMsgSzTransfered1
      // 
      this.clmHdrMsgSzTransfered1.Text = ((string)(configurationAppSettings.GetValue("clmHdrMsgSzTransfered.Text", typeof(string))));
      this.clmHdrMsgSzTransfered1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.clmHdrMsgSzTransfered1.Width = 80;
      // 
      // clmHdrMsgFsize1
      // 
      this.clmHdrMsgFsize1.Text = ((string)(configurationAppSettings.GetValue("clmHdrMsgFsize.Text", typeof(string))));
      this.clmHdrMsgFsize1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.clmHdrMsgFsize1.Width = 80;
      // 
      // lblConnStarted
      // 
      this.lblConnStarted.Location = new System.Drawing.Point(0, 56);
      this.lblConnStarted.Name = "lblConnStarted";
      this.lblConnStarted.Size = new System.Drawing.Size(144, 16);
      this.lblConnStarted.TabIndex = 1;
      this.lblConnStarted.Text = ((string)(configurationAppSettings.GetValue("lblConnStarted.Text", typeof(string))));
      // 
      // lblConnStopped
      // 
      this.lblConnStopped.Location = new System.Drawing.Point(0, 80);
      this.lblConnStopped.Name = "lblConnStopped";
      this.lblConnStopped.Size = new System.Drawing.Size(144, 16);
      this.lblConnStopped.TabIndex = 2;
      this.lblConnStopped.Text = ((string)(configurationAppSettings.GetValue("lblConnStopped.Text", typeof(string))));
      // 
      // tbConnStarted
      // 
      this.tbConnStarted.Location = new System.Drawing.Point(160, 56);
      this.tbConnStarted.Name = "tbConnStarted";
      this.tbConnStarted.ReadOnly = true;
      this.tbConnStarted.Size = new System.Drawing.Size(104, 20);
      this.tbConnStarted.TabIndex = 3;
      this.tbConnStarted.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // tbConnStopped
      // 
      this.tbConnStopped.Location = new System.Drawing.Point(160, 80);
      this.tbConnStopped.Name = "tbConnStopped";
      this.tbConnStopped.ReadOnly = true;
      this.tbConnStopped.Size = new System.Drawing.Size(104, 20);
      this.tbConnStopped.TabIndex = 4;
      this.tbConnStopped.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // lblConnDuration
      // 
      this.lblConnDuration.Location = new System.Drawing.Point(0, 104);
      this.lblConnDuration.Name = "lblConnDuration";
      this.lblConnDuration.Size = new System.Drawing.Size(184, 16);
      this.lblConnDuration.TabIndex = 5;
      this.lblConnDuration.Text = ((string)(configurationAppSettings.GetValue("lblConnDuration.Text", typeof(string))));
      // 
      // tbConnDuration
      // 
      this.tbConnDuration.Location = new System.Drawing.Point(208, 104);
      this.tbConnDuration.Name = "tbConnDuration";
      this.tbConnDuration.ReadOnly = true;
      this.tbConnDuration.Size = new System.Drawing.Size(56, 20);
      this.tbConnDuration.TabIndex = 6;
      this.tbConnDuration.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // lblConnSessID
      // 
      this.lblConnSessID.Location = new System.Drawing.Point(0, 128);
      this.lblConnSessID.Name = "lblConnSessID";
      this.lblConnSessID.Size = new System.Drawing.Size(144, 16);
      this.lblConnSessID.TabIndex = 7;
      this.lblConnSessID.Text = ((string)(configurationAppSettings.GetValue("lblConnSessID.Text", typeof(string))));
      // 
      // tbConnSessID
      // 
      this.tbConnSessID.Location = new System.Drawing.Point(164, 128);
      this.tbConnSessID.Name = "tbConnSessID";
      this.tbConnSessID.ReadOnly = true;
      this.tbConnSessID.Size = new System.Drawing.Size(100, 20);
      this.tbConnSessID.TabIndex = 8;
      this.tbConnSessID.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // lblConnProfile
      // 
      this.lblConnProfile.Location = new System.Drawing.Point(0, 8);
      this.lblConnProfile.Name = "lblConnProfile";
      this.lblConnProfile.Size = new System.Drawing.Size(128, 16);
      this.lblConnProfile.TabIndex = 9;
      this.lblConnProfile.Text = ((string)(configurationAppSettings.GetValue("lblConnProfile.Text", typeof(string))));
      // 
      // tbConnProfile
      // 
      this.tbConnProfile.Location = new System.Drawing.Point(128, 8);
      this.tbConnProfile.Name = "tbConnProfile";
      this.tbConnProfile.ReadOnly = true;
      this.tbConnProfile.Size = new System.Drawing.Size(136, 20);
      this.tbConnProfile.TabIndex = 10;
      // 
      // lblConnAddress
      // 
      this.lblConnAddress.Location = new System.Drawing.Point(0, 33);
      this.lblConnAddress.Name = "lblConnAddress";
      this.lblConnAddress.Size = new System.Drawing.Size(144, 16);
      this.lblConnAddress.TabIndex = 11;
      this.lblConnAddress.Text = ((string)(configurationAppSettings.GetValue("lblConnAddress.Text", typeof(string))));
      // 
      // tbConnAddrr
      // 
      this.tbConnAddrr.Location = new System.Drawing.Point(152, 32);
      this.tbConnAddrr.Name = "tbConnAddrr";
      this.tbConnAddrr.ReadOnly = true;
      this.tbConnAddrr.Size = new System.Drawing.Size(112, 20);
      this.tbConnAddrr.TabIndex = 12;
      this.tbConnAddrr.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // lblConnMsgToRcv
      // 
      this.lblConnMsgToRcv.Location = new System.Drawing.Point(288, 8);
      this.lblConnMsgToRcv.Name = "lblConnMsgToRcv";
      this.lblConnMsgToRcv.Size = new System.Drawing.Size(160, 16);
      this.lblConnMsgToRcv.TabIndex = 13;
      this.lblConnMsgToRcv.Text = ((string)(configurationAppSettings.GetValue("lblConnMsgToRcv.Text", typeof(string))));
      // 
      // tbConnMsgToRcv
      // 
      this.tbConnMsgToRcv.Location = new System.Drawing.Point(456, 8);
      this.tbConnMsgToRcv.Name = "tbConnMsgToRcv";
      this.tbConnMsgToRcv.ReadOnly = true;
      this.tbConnMsgToRcv.Size = new System.Drawing.Size(40, 20);
      this.tbConnMsgToRcv.TabIndex = 14;
      this.tbConnMsgToRcv.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // lblConnMsgRcvd
      // 
      this.lblConnMsgRcvd.Location = new System.Drawing.Point(288, 32);
      this.lblConnMsgRcvd.Name = "lblConnMsgRcvd";
      this.lblConnMsgRcvd.Size = new System.Drawing.Size(152, 16);
      this.lblConnMsgRcvd.TabIndex = 15;
      this.lblConnMsgRcvd.Text = ((string)(configurationAppSettings.GetValue("lblConnMsgRcvd.Text", typeof(string))));
      // 
      // tbConnMsgRcvd
      // 
      this.tbConnMsgRcvd.Location = new System.Drawing.Point(456, 32);
      this.tbConnMsgRcvd.Name = "tbConnMsgRcvd";
      this.tbConnMsgRcvd.ReadOnly = true;
      this.tbConnMsgRcvd.Size = new System.Drawing.Size(40, 20);
      this.tbConnMsgRcvd.TabIndex = 16;
      this.tbConnMsgRcvd.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // tbConnMsgSent
      // 
      this.tbConnMsgSent.Location = new System.Drawing.Point(456, 80);
      this.tbConnMsgSent.Name = "tbConnMsgSent";
      this.tbConnMsgSent.ReadOnly = true;
      this.tbConnMsgSent.Size = new System.Drawing.Size(40, 20);
      this.tbConnMsgSent.TabIndex = 20;
      this.tbConnMsgSent.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // lblConnMsgSent
      // 
      this.lblConnMsgSent.Location = new System.Drawing.Point(288, 80);
      this.lblConnMsgSent.Name = "lblConnMsgSent";
      this.lblConnMsgSent.Size = new System.Drawing.Size(152, 16);
      this.lblConnMsgSent.TabIndex = 19;
      this.lblConnMsgSent.Text = ((string)(configurationAppSettings.GetValue("lblConnMsgSent.Text", typeof(string))));
      // 
      // tbConnMsgToSend
      // 
      this.tbConnMsgToSend.Location = new System.Drawing.Point(456, 56);
      this.tbConnMsgToSend.Name = "tbConnMsgToSend";
      this.tbConnMsgToSend.ReadOnly = true;
      this.tbConnMsgToSend.Size = new System.Drawing.Size(40, 20);
      this.tbConnMsgToSend.TabIndex = 18;
      this.tbConnMsgToSend.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // lblConnMsgToSend
      // 
      this.lblConnMsgToSend.Location = new System.Drawing.Point(288, 56);
      this.lblConnMsgToSend.Name = "lblConnMsgToSend";
      this.lblConnMsgToSend.Size = new System.Drawing.Size(160, 16);
      this.lblConnMsgToSend.TabIndex = 17;
      this.lblConnMsgToSend.Text = ((string)(configurationAppSettings.GetValue("lblConnMsgToSend.Text", typeof(string))));
      // 
      // tbConnTotalSzRcvd
      // 
      this.tbConnTotalSzRcvd.Location = new System.Drawing.Point(416, 128);
      this.tbConnTotalSzRcvd.Name = "tbConnTotalSzRcvd";
      this.tbConnTotalSzRcvd.ReadOnly = true;
      this.tbConnTotalSzRcvd.Size = new System.Drawing.Size(80, 20);
      this.tbConnTotalSzRcvd.TabIndex = 24;
      this.tbConnTotalSzRcvd.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // lblConnTotalSzRcvd
      // 
      this.lblConnTotalSzRcvd.Location = new System.Drawing.Point(288, 128);
      this.lblConnTotalSzRcvd.Name = "lblConnTotalSzRcvd";
      this.lblConnTotalSzRcvd.Size = new System.Drawing.Size(120, 16);
      this.lblConnTotalSzRcvd.TabIndex = 23;
      this.lblConnTotalSzRcvd.Text = ((string)(configurationAppSettings.GetValue("lblConnTotalSzRcvd.Text", typeof(string))));
      // 
      // tbConnMsgConfirmed
      // 
      this.tbConnMsgConfirmed.Location = new System.Drawing.Point(456, 104);
      this.tbConnMsgConfirmed.Name = "tbConnMsgConfirmed";
      this.tbConnMsgConfirmed.ReadOnly = true;
      this.tbConnMsgConfirmed.Size = new System.Drawing.Size(40, 20);
      this.tbConnMsgConfirmed.TabIndex = 22;
      this.tbConnMsgConfirmed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // lblConnMsgConfirmed
      // 
      this.lblConnMsgConfirmed.Location = new System.Drawing.Point(288, 104);
      this.lblConnMsgConfirmed.Name = "lblConnMsgConfirmed";
      this.lblConnMsgConfirmed.Size = new System.Drawing.Size(152, 16);
      this.lblConnMsgConfirmed.TabIndex = 21;
      this.lblConnMsgConfirmed.Text = ((string)(configurationAppSettings.GetValue("lblConnMsgConfirmed.Text", typeof(string))));
      // 
      // tbConnTotalSzSent
      // 
      this.tbConnTotalSzSent.Location = new System.Drawing.Point(416, 152);
      this.tbConnTotalSzSent.Name = "tbConnTotalSzSent";
      this.tbConnTotalSzSent.ReadOnly = true;
      this.tbConnTotalSzSent.Size = new System.Drawing.Size(80, 20);
      this.tbConnTotalSzSent.TabIndex = 26;
      this.tbConnTotalSzSent.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // lblConnTotalSzSent
      // 
      this.lblConnTotalSzSent.Location = new System.Drawing.Point(288, 152);
      this.lblConnTotalSzSent.Name = "lblConnTotalSzSent";
      this.lblConnTotalSzSent.Size = new System.Drawing.Size(120, 16);
      this.lblConnTotalSzSent.TabIndex = 25;
      this.lblConnTotalSzSent.Text = ((string)(configurationAppSettings.GetValue("lblConnTotalSzSent.Text", typeof(string))));
      // 
      // tbConnType
      // 
      this.tbConnType.Location = new System.Drawing.Point(72, 152);
      this.tbConnType.Name = "tbConnType";
      this.tbConnType.ReadOnly = true;
      this.tbConnType.Size = new System.Drawing.Size(192, 20);
      this.tbConnType.TabIndex = 28;
      this.tbConnType.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // lblConnType
      // 
      this.lblConnType.Location = new System.Drawing.Point(0, 152);
      this.lblConnType.Name = "lblConnType";
      this.lblConnType.Size = new System.Drawing.Size(64, 16);
      this.lblConnType.TabIndex = 27;
      this.lblConnType.Text = ((string)(configurationAppSettings.GetValue("lblConnType.Text", typeof(string))));
      // 
      // tbConnStatus
      // 
      this.tbConnStatus.Location = new System.Drawing.Point(72, 176);
      this.tbConnStatus.Name = "tbConnStatus";
      this.tbConnStatus.ReadOnly = true;
      this.tbConnStatus.Size = new System.Drawing.Size(192, 20);
      this.tbConnStatus.TabIndex = 30;
      this.tbConnStatus.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // lblConnStatus
      // 
      this.lblConnStatus.Location = new System.Drawing.Point(0, 176);
      this.lblConnStatus.Name = "lblConnStatus";
      this.lblConnStatus.Size = new System.Drawing.Size(64, 16);
      this.lblConnStatus.TabIndex = 29;
      this.lblConnStatus.Text = ((string)(configurationAppSettings.GetValue("lblConnStatus.Text", typeof(string))));
      // 
      // tbConnTotalSzTransf
      // 
      this.tbConnTotalSzTransf.Location = new System.Drawing.Point(416, 176);
      this.tbConnTotalSzTransf.Name = "tbConnTotalSzTransf";
      this.tbConnTotalSzTransf.ReadOnly = true;
      this.tbConnTotalSzTransf.Size = new System.Drawing.Size(80, 20);
      this.tbConnTotalSzTransf.TabIndex = 32;
      this.tbConnTotalSzTransf.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // lblConnTotalSzTransf
      // 
      this.lblConnTotalSzTransf.Location = new System.Drawing.Point(288, 176);
      this.lblConnTotalSzTransf.Name = "lblConnTotalSzTransf";
      this.lblConnTotalSzTransf.Size = new System.Drawing.Size(120, 16);
      this.lblConnTotalSzTransf.TabIndex = 31;
      this.lblConnTotalSzTransf.Text = ((string)(configurationAppSettings.GetValue("lblConnTotalSzTransf.Text", typeof(string))));
      // 
      // ConnInfo
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(496, 421);
      this.Controls.Add(this.tbConnTotalSzTransf);
      this.Controls.Add(this.lblConnTotalSzTransf);
      this.Controls.Add(this.tbConnStatus);
      this.Controls.Add(this.lblConnStatus);
      this.Controls.Add(this.tbConnType);
      this.Controls.Add(this.lblConnType);
      this.Controls.Add(this.tbConnTotalSzSent);
      this.Controls.Add(this.lblConnTotalSzSent);
      this.Controls.Add(this.tbConnTotalSzRcvd);
      this.Controls.Add(this.lblConnTotalSzRcvd);
      this.Controls.Add(this.tbConnMsgConfirmed);
      this.Controls.Add(this.lblConnMsgConfirmed);
      this.Controls.Add(this.tbConnMsgSent);
      this.Controls.Add(this.lblConnMsgSent);
      this.Controls.Add(this.tbConnMsgToSend);
      this.Controls.Add(this.lblConnMsgToSend);
      this.Controls.Add(this.tbConnMsgRcvd);
      this.Controls.Add(this.lblConnMsgRcvd);
      this.Controls.Add(this.tbConnMsgToRcv);
      this.Controls.Add(this.lblConnMsgToRcv);
      this.Controls.Add(this.tbConnAddrr);
      this.Controls.Add(this.lblConnAddress);
      this.Controls.Add(this.tbConnProfile);
      this.Controls.Add(this.lblConnProfile);
      this.Controls.Add(this.tbConnSessID);
      this.Controls.Add(this.lblConnSessID);
      this.Controls.Add(this.tbConnDuration);
      this.Controls.Add(this.lblConnDuration);
      this.Controls.Add(this.tbConnStopped);
      this.Controls.Add(this.tbConnStarted);
      this.Controls.Add(this.lblConnStopped);
      this.Controls.Add(this.lblConnStarted);
      this.Controls.Add(this.tabControl1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "ConnInfo";
      this.Load += new System.EventHandler(this.ConnInfo_Load);
      this.tabControl1.ResumeLayout(false);
      this.tabPageConnMsgRcvd.ResumeLayout(false);
      this.tabPageConnMsgSent.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    // === sub function
    /// <summary>
    /// Add message item to the sent or received list
    /// </summary>
    /// <param name="msginf">message transfer info to add</param>
    /// <param name="mode">0 - sent, 1 - received</param>
    public void AddMsgItem(MsgConnInfo msginf, int mode){
      // Builds one row whose cells follow the column order set up in InitializeComponent: ID,
      // transfer status, start position, size transferred and file size.
      ListViewItem lvi;
      // add to list
      // mode = 0(send), 1(rcvd)
      lvi = new ListViewItem(msginf.msgID);
      // The record is kept on the row so the double-click handlers can get back its msgID without
      // reparsing the text.
      lvi.Tag = msginf;

      // Sent rows know SyncMode 0, 1, 2, 5 and 6; received rows know 0, 2, 3 and 4, so the same
      // code can read differently in each list.
      if(mode == 0){
        if(msginf.SyncMode == 0){
          lvi.SubItems.Add("for sending");
        } else if(msginf.SyncMode == 1){
          lvi.SubItems.Add("full sent prev. session");
        } else if(msginf.SyncMode == 2){
          lvi.SubItems.Add("partly sent");
        } else if(msginf.SyncMode == 5){
          lvi.SubItems.Add("full sent comm. device");
        } else if(msginf.SyncMode == 6){
          lvi.SubItems.Add("full sent, confirmed");
        } else {
          // Unknown codes still get a row, for example SyncMode 3 in the sent list shows
          // "undefined=3".
          lvi.SubItems.Add(string.Format("undefined={0}", msginf.SyncMode));
        }
      } else {
        if(msginf.SyncMode == 0){
          lvi.SubItems.Add("for receiving");
        } else if(msginf.SyncMode == 3){
          lvi.SubItems.Add("full received prev. session");
        } else if(msginf.SyncMode == 2){
          lvi.SubItems.Add("partly received");
        } else if(msginf.SyncMode == 4){
          lvi.SubItems.Add("full received");
        } else {
          lvi.SubItems.Add(string.Format("undefined={0}", msginf.SyncMode));
        }
      }
      // The three numeric cells are plain decimal text, with no unit or grouping.
      lvi.SubItems.Add(string.Format("{0}", msginf.SzStart));
      lvi.SubItems.Add(string.Format("{0}", msginf.SzTransfd));
      lvi.SubItems.Add(string.Format("{0}", msginf.Fsize));

      // Any mode other than 0 goes to the received list, matching how the Load handler passes 1.
      if(mode == 0){
        lvConnMsgSent.Items.Add(lvi);
      } else {
        lvConnMsgRcvd.Items.Add(lvi);
      }
    }

    /// <summary>
    /// Turns one packed string into list rows: top-level items are separated by "|" and fields by
    /// ":", and each item with at least one field becomes one MsgConnInfo passed to AddMsgItem.
    /// </summary>
    public void ParseMsgInf(string Buf, int mode){
      scutil.SplitArrayList arr;
      scutil.SplitArrayList ar2;

      int i;
      int n;
      // Scratch out-value required by each ConvertStrToInt call.
      string nres = "";
      
      // buf format: msgID:Mode:szStart:szCurrent:fsize
      arr = new scutil.SplitArrayList(Buf, "|");
      for(i = 0; i < arr.GetCount(); i++){
        // Items shorter than two characters are skipped, so an empty piece or a one-character ID
        // such as "X" adds no row.
        if(arr.GetItem(i).Length >= 2){
          ar2 = new scutil.SplitArrayList(arr.GetItem(i), ":");
          n = ar2.GetCount();
          if(n >= 1){
            // create item
            MsgConnInfo msginf = new MsgConnInfo();
            msginf.msgID = ar2.GetItem(0);
            // Fields are filled only as far as the item reaches. For "A1:2:100:50:300", five parts
            // give SyncMode 2, SzStart 100, SzTransfd 50 and Fsize 300. For "B2" alone, only msgID
            // is set, and the other fields keep the values MsgConnInfo starts with.
            if(n > 1){
              scutil.DataString.ConvertStrToInt(ar2.GetItem(1), ref msginf.SyncMode, ref nres);
            }
            if(n > 2){
              scutil.DataString.ConvertStrToInt(ar2.GetItem(2), ref msginf.SzStart, ref nres);
            }
            if(n > 3){
              scutil.DataString.ConvertStrToInt(ar2.GetItem(3), ref msginf.SzTransfd, ref nres);
            }
            if(n > 4){
              scutil.DataString.ConvertStrToInt(ar2.GetItem(4), ref msginf.Fsize, ref nres);
            }
            // add item
            AddMsgItem(msginf, mode);
          }
        }
      }
    }

    // === event
    private void ConnInfo_Load(object sender, System.EventArgs e) {
      // form data
      tbConnSessID.Text = inf.SessID;
      tbConnProfile.Text = inf.profile;
      tbConnStarted.Text = inf.dateStart;
      tbConnStopped.Text = inf.dateStop;
      // duration is shown as its plain ToString text, with no formatting.
      tbConnDuration.Text = inf.duration.ToString();
      tbConnAddrr.Text = inf.srvAddress;
      // transfer data
      tbConnMsgToRcv.Text = inf.MsgToRcv.ToString();
      tbConnMsgRcvd.Text = inf.recvdMsg.ToString();
      tbConnMsgSent.Text = inf.sentMsg.ToString();
      tbConnMsgToSend.Text = inf.MsgToSend.ToString();
      tbConnTotalSzRcvd.Text = inf.recvdSize.ToString();
      tbConnMsgConfirmed.Text = inf.MsgConfirmed.ToString();
      tbConnTotalSzSent.Text = inf.sentSize.ToString();
      // The total is the sum of the two byte counts, for example 1200 sent plus 800 received shows
      // 2000.
      tbConnTotalSzTransf.Text = (inf.sentSize + inf.recvdSize).ToString();

      // Codes 1 to 6 name the step that failed and 10 means success. Any other code, including 0,
      // shows as "Undefined=N".
      if(inf.Status == 1){
        tbConnStatus.Text = "Failed connect";
      } else if(inf.Status == 2){
        tbConnStatus.Text = "Failed login";
      } else if(inf.Status == 3){
        tbConnStatus.Text = "Messages transfer failed";
      } else if(inf.Status == 4){
        tbConnStatus.Text = "Failed close (INF exchange)";
      } else if(inf.Status == 5){
        tbConnStatus.Text = "Failed complete repair";
      } else if(inf.Status == 6){
        tbConnStatus.Text = "Failed close";
      } else if(inf.Status == 10){
        tbConnStatus.Text = "Success";
      } else {
        tbConnStatus.Text = string.Format("Undefined={0}", inf.Status);
      }


      // SessionMode values 0 to 7 are named. Others show as "Undefined=N", the same way as status.
      if(inf.SessionMode == 0){
        tbConnType.Text = "Test connection";
      } else if(inf.SessionMode == 1){
        tbConnType.Text = "Messages transfer";
      } else if(inf.SessionMode == 2){
        tbConnType.Text = "Remote preview (load)";
      } else if(inf.SessionMode == 3){
        tbConnType.Text = "Remote preview (update)";
      } else if(inf.SessionMode == 4){
        tbConnType.Text = "Load access rules";
      } else if(inf.SessionMode == 5){
        tbConnType.Text = "Load access rule members";
      } else if(inf.SessionMode == 6){
        tbConnType.Text = "Add access rule members";
      } else if(inf.SessionMode == 7){
        tbConnType.Text = "Delete access rule members";
      } else {
        tbConnType.Text = string.Format("Undefined={0}", inf.SessionMode);
      }

      // Empty strings are not parsed, so a session with no messages leaves both lists empty. The
      // sent string is parsed in mode 0 and the received string in mode 1.
      if(inf.sndMsgID.Length > 0){ ParseMsgInf(inf.sndMsgID, 0); }
      if(inf.rcvMsgID.Length > 0){ ParseMsgInf(inf.rcvMsgID, 1); }
    }


    /// <summary>
    /// Opens the double-clicked received message through the owner's callback.
    /// </summary>
    private void lvConnMsgRcvd_DoubleClick(object sender, System.EventArgs e) {
      MsgConnInfo msginf;

      // Only WorkMode 0 opens messages. Any other mode makes the lists view-only.
      if(WorkMode != 0) { return; }
      // Stops the Tag cast when no row is selected.
      if(lvConnMsgRcvd.SelectedItems.Count < 1) { return; }

      // take msg info
      msginf = (MsgConnInfo)lvConnMsgRcvd.SelectedItems[0].Tag;
    
      // start load msg
      OpenMsg(msginf.msgID);
    }

    /// <summary>
    /// Same as the received-list handler, but reads the row from the sent list.
    /// </summary>
    private void lvConnMsgSent_DoubleClick(object sender, System.EventArgs e) {
      MsgConnInfo msginf;

      if(WorkMode != 0) { return; }
      if(lvConnMsgSent.SelectedItems.Count < 1) { return; }

      // take msg info
      msginf = (MsgConnInfo)lvConnMsgSent.SelectedItems[0].Tag;
    
      // start load msg
      OpenMsg(msginf.msgID);

    }

    private void OpenMsg(string ID){
      // The delegate is called directly, so the owner must assign delegFindOpenMsg before a row
      // can be double-clicked in WorkMode 0.
      delegFindOpenMsg(ID);
    }
    
  }
}
