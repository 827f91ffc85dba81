/*
 * Shows a table of connection-session records and lets the user filter, sort and open them.
 * ConnView_Load gets tab-separated text from the file named by Fname or, through a remote session,
 * from a server. It parses each line into a record, keeps the record in connArr and shows it
 * through AddConnItem. Both filter buttons clear the list and rebuild it from connArr, which they
 * never change. Column clicks install a comparer, and a double-click opens a detail form whose
 * message lookups are routed back through delegFindOpenMsg1.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Configuration;
using System.Resources;
using System.Windows.Forms;

namespace logcon
{
	public class ConnView : System.Windows.Forms.Form
	{
    private System.Windows.Forms.Panel panel1;
    public System.Windows.Forms.ListView listView;
    private System.Windows.Forms.ComboBox cmbStatus;
    private System.Windows.Forms.Label lblConnStatus;
    private System.Windows.Forms.ComboBox cmbType;
    private System.Windows.Forms.Label lblConnType;
    private System.Windows.Forms.ComboBox cmbPeriodType;
    private System.Windows.Forms.DateTimePicker dtDate2;
    private System.Windows.Forms.Label lblPeriod;
    private System.Windows.Forms.DateTimePicker dtDate1;
    private System.Windows.Forms.Button btnFilter;
    private System.Windows.Forms.ColumnHeader clmHdrProfile;
    private System.Windows.Forms.ColumnHeader clmHdrAddress;
    private System.Windows.Forms.ColumnHeader clmHdrStart;
    private System.Windows.Forms.ColumnHeader clmHdrStop;
    private System.Windows.Forms.ColumnHeader clmHdrDuration;
    private System.Windows.Forms.ColumnHeader clmHdrSizeSent;
    private System.Windows.Forms.ColumnHeader clmHdrSizeRcvd;
    private System.Windows.Forms.ColumnHeader clmHdrMsgSent;
    private System.Windows.Forms.ColumnHeader clmHdrMsgRcvd;
    private System.Windows.Forms.ColumnHeader clmHdrStatus;
    private System.Windows.Forms.ColumnHeader clmHdrType;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
		public int Xpos;
		public int Ypos;
    private System.Windows.Forms.Button btnNoFilter;

    /// <summary>
    /// In mode 0 this is the path of the file to read; in mode 2 it goes into the request sent to
    /// the server. In both modes it sets the window title.
    /// </summary>
    public string Fname = "";
		/// <summary>
		/// ConnView_Load has branches only for 0 and 2, so any other value leaves the text buffer
		/// empty and no rows are loaded.
		/// </summary>
		public int WorkMode = 0;   // 0 - from file; 1 - from db; 2 - from server
    public Zaldebex.MsgWork msgWork = new Zaldebex.MsgWork();
    public delegate void FindOpenMsg1(string ID);
		/// <summary>
		/// Called by doFindOpenMsg. The owner must assign it before a detail form calls back,
		/// because invoking a null delegate throws NullReferenceException.
		/// </summary>
		public FindOpenMsg1 delegFindOpenMsg1;
    /// <summary>
    /// Holds every parsed record, unfiltered. The list view is always rebuilt from here, so a
    /// filter never loses data.
    /// </summary>
    public Zaldebex.ConnectDBInfArray connArr = new Zaldebex.ConnectDBInfArray();
    public int Status = 0;
    public int SessionMode = 0;
    /// <summary>
    /// Holds one sort direction per column, indexed by the clicked column number. There are 20
    /// slots for the 11 columns. Slots start as SortOrder.None, so the first click on any column
    /// sorts it ascending.
    /// </summary>
    public SortOrder[] OrderColumn = new SortOrder[20];
    /// <summary>
    /// Socket helper used only by the server branch of ConnView_Load.
    /// </summary>
    public Zaldebex.RadmSockFn radmWork = new Zaldebex.RadmSockFn();

    public ConnView()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            System.Configuration.AppSettingsReader configurationAppSettings = new System.Configuration.AppSettingsReader();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ConnView));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnNoFilter = new System.Windows.Forms.Button();
            this.btnFilter = new System.Windows.Forms.Button();
            this.cmbPeriodType = new System.Windows.Forms.ComboBox();
            this.dtDate2 = new System.Windows.Forms.DateTimePicker();
            this.lblPeriod = new System.Windows.Forms.Label();
            this.dtDate1 = new System.Windows.Forms.DateTimePicker();
            this.lblConnType = new System.Windows.Forms.Label();
            this.cmbType = new System.Windows.Forms.ComboBox();
            this.lblConnStatus = new System.Windows.Forms.Label();
            this.cmbStatus = new System.Windows.Forms.ComboBox();
            this.listView = new System.Windows.Forms.ListView();
            this.clmHdrProfile = new System.Windows.Forms.ColumnHeader();
            this.clmHdrAddress = new System.Windows.Forms.ColumnHeader();
            this.clmHdrStart = new System.Windows.Forms.ColumnHeader();
            this.clmHdrStop = new System.Windows.Forms.ColumnHeader();
            this.clmHdrDuration = new System.Windows.Forms.ColumnHeader();
            this.clmHdrSizeSent = new System.Windows.Forms.ColumnHeader();
            this.clmHdrSizeRcvd = new System.Windows.Forms.ColumnHeader();
            this.clmHdrMsgSent = new System.Windows.Forms.ColumnHeader();
            this.clmHdrMsgRcvd = new System.Windows.Forms.ColumnHeader();
            this.clmHdrStatus = new System.Windows.Forms.ColumnHeader();
            this.clmHdrType = new System.Windows.Forms.ColumnHeader();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnNoFilter);
            this.panel1.Controls.Add(this.btnFilter);
            this.panel1.Controls.Add(this.cmbPeriodType);
            this.panel1.Controls.Add(this.dtDate2);
            this.panel1.Controls.Add(this.lblPeriod);
            this.panel1.Controls.Add(this.dtDate1);
            this.panel1.Controls.Add(this.lblConnType);
            this.panel1.Controls.Add(this.cmbType);
            this.panel1.Controls.Add(this.lblConnStatus);
            this.panel1.Controls.Add(this.cmbStatus);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(880, 88);
            this.panel1.TabIndex = 0;
            // 
            // btnNoFilter
            // 
            this.btnNoFilter.Location = new System.Drawing.Point(96, 56);
            this.btnNoFilter.Name = "btnNoFilter";
            this.btnNoFilter.TabIndex = 29;
            this.btnNoFilter.Text = ((string)(configurationAppSettings.GetValue("btnNoFilter.Text", typeof(string))));
            this.btnNoFilter.Click += new System.EventHandler(this.btnNoFilter_Click);
            // 
            // btnFilter
            // 
            this.btnFilter.Location = new System.Drawing.Point(8, 56);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.TabIndex = 28;
            this.btnFilter.Text = ((string)(configurationAppSettings.GetValue("btnFilter.Text", typeof(string))));
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // cmbPeriodType
            // 
            this.cmbPeriodType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPeriodType.Items.AddRange(new object[] {
            "ALL",
            "Equal",
            "After",
            "Before",
            "Between"});
            this.cmbPeriodType.Location = new System.Drawing.Point(288, 24);
            this.cmbPeriodType.Name = "cmbPeriodType";
            this.cmbPeriodType.Size = new System.Drawing.Size(88, 21);
            this.cmbPeriodType.TabIndex = 27;
            this.cmbPeriodType.SelectedIndexChanged += new System.EventHandler(this.cmbPeriodType_SelectedIndexChanged);
            // 
            // dtDate2
            // 
            this.dtDate2.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtDate2.Location = new System.Drawing.Point(488, 24);
            this.dtDate2.Name = "dtDate2";
            this.dtDate2.Size = new System.Drawing.Size(80, 21);
            this.dtDate2.TabIndex = 26;
            this.dtDate2.Value = new System.DateTime(2010, 2, 3, 0, 0, 0, 0);
            this.dtDate2.Visible = false;
            // 
            // lblPeriod
            // 
            this.lblPeriod.Location = new System.Drawing.Point(288, 8);
            this.lblPeriod.Name = "lblPeriod";
            this.lblPeriod.Size = new System.Drawing.Size(136, 16);
            this.lblPeriod.TabIndex = 25;
            this.lblPeriod.Text = ((string)(configurationAppSettings.GetValue("lblPeriod.Text", typeof(string))));
            // 
            // dtDate1
            // 
            this.dtDate1.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtDate1.Location = new System.Drawing.Point(392, 24);
            this.dtDate1.Name = "dtDate1";
            this.dtDate1.Size = new System.Drawing.Size(80, 21);
            this.dtDate1.TabIndex = 24;
            this.dtDate1.Value = new System.DateTime(2010, 2, 6, 0, 0, 0, 0);
            this.dtDate1.Visible = false;
            // 
            // lblConnType
            // 
            this.lblConnType.Location = new System.Drawing.Point(152, 8);
            this.lblConnType.Name = "lblConnType";
            this.lblConnType.Size = new System.Drawing.Size(100, 16);
            this.lblConnType.TabIndex = 3;
            this.lblConnType.Text = ((string)(configurationAppSettings.GetValue("lblConnType.Text", typeof(string))));
            // 
            // cmbType
            // 
            this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType.Items.AddRange(new object[] {
            "ALL",
            "Message transfer",
            "Remote preview",
            "Internet access",
            "Test connection"});
            this.cmbType.Location = new System.Drawing.Point(152, 24);
            this.cmbType.Name = "cmbType";
            this.cmbType.TabIndex = 2;
            // 
            // lblConnStatus
            // 
            this.lblConnStatus.Location = new System.Drawing.Point(8, 8);
            this.lblConnStatus.Name = "lblConnStatus";
            this.lblConnStatus.Size = new System.Drawing.Size(100, 16);
            this.lblConnStatus.TabIndex = 1;
            this.lblConnStatus.Text = ((string)(configurationAppSettings.GetValue("lblConnStatus.Text", typeof(string))));
            // 
            // cmbStatus
            // 
            this.cmbStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbStatus.Items.AddRange(new object[] {
            "ALL",
            "Success",
            "Failed"});
            this.cmbStatus.Location = new System.Drawing.Point(8, 24);
            this.cmbStatus.Name = "cmbStatus";
            this.cmbStatus.TabIndex = 0;
            // 
            // listView
            // 
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clmHdrProfile,
            this.clmHdrAddress,
            this.clmHdrStart,
            this.clmHdrStop,
            this.clmHdrDuration,
            this.clmHdrSizeSent,
            this.clmHdrSizeRcvd,
            this.clmHdrMsgSent,
            this.clmHdrMsgRcvd,
            this.clmHdrStatus,
            this.clmHdrType});
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.FullRowSelect = true;
            this.listView.HideSelection = false;
            this.listView.Location = new System.Drawing.Point(0, 88);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(880, 293);
            this.listView.TabIndex = 1;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            this.listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_ColumnClick);
            // 
            // clmHdrProfile
            // 
            this.clmHdrProfile.Text = ((string)(configurationAppSettings.GetValue("clmHdrProfile.Text", typeof(string))));
            this.clmHdrProfile.Width = 87;
            // 
            // clmHdrAddress
            // 
            this.clmHdrAddress.Text = ((string)(configurationAppSettings.GetValue("clmHdrAddress.Text", typeof(string))));
            this.clmHdrAddress.Width = 120;
            // 
            // clmHdrStart
            // 
            this.clmHdrStart.Text = ((string)(configurationAppSettings.GetValue("clmHdrStart.Text", typeof(string))));
            this.clmHdrStart.Width = 84;
            // 
            // clmHdrStop
            // 
            this.clmHdrStop.Text = ((string)(configurationAppSettings.GetValue("clmHdrStop.Text", typeof(string))));
            this.clmHdrStop.Width = 86;
            // 
            // clmHdrDuration
            // 
            this.clmHdrDuration.Text = ((string)(configurationAppSettings.GetValue("clmHdrDuration.Text", typeof(string))));
            this.clmHdrDuration.Width = 63;
            // 
            // clmHdrSizeSent
            // 
            this.clmHdrSizeSent.Text = ((string)(configurationAppSettings.GetValue("clmHdrSizeSent.Text", typeof(string))));
            this.clmHdrSizeSent.Width = 65;
            // 
            // clmHdrSizeRcvd
            // 
            this.clmHdrSizeRcvd.Text = ((string)(configurationAppSettings.GetValue("clmHdrSizeRcvd.Text", typeof(string))));
            this.clmHdrSizeRcvd.Width = 69;
            // 
            // clmHdrMsgSent
            // 
            this.clmHdrMsgSent.Text = ((string)(configurationAppSettings.GetValue("clmHdrMsgSent.Text", typeof(string))));
            this.clmHdrMsgSent.Width = 63;
            // 
            // clmHdrMsgRcvd
            // 
            this.clmHdrMsgRcvd.Text = ((string)(configurationAppSettings.GetValue("clmHdrMsgRcvd.Text", typeof(string))));
            // 
            // clmHdrStatus
            // 
            this.clmHdrStatus.Text = ((string)(configurationAppSettings.GetValue("clmHdrStatus.Text", typeof(string))));
            this.clmHdrStatus.Width = 93;
            // 
            // clmHdrType
            // 
            this.clmHdrType.Text = ((string)(configurationAppSettings.GetValue("clmHdrType.Text", typeof(string))));
            this.clmHdrType.Width = 87;
            // 
            // ConnView
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(880, 381);
            this.Controls.Add(this.listView);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ConnView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ConnView";
            this.Load += new System.EventHandler(this.ConnView_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

    }

		/// <summary>
		/// Shows a modal warning box with a fixed caption and an OK button. Every error message in
		/// this form goes through here.
		/// </summary>
		public void  Mbox(string buf) {
			MessageBox.Show(buf, "FleetMail" , MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		
		/// <summary>
		/// Builds one list row from a record. The text and sub-items are added in the same order as
		/// the 11 column headers, so the two must be changed together. The filter buttons call this
		/// again for each row they keep.
		/// </summary>
		public void AddConnItem(Zaldebex.ConnectDBInf inf) {
			ListViewItem item;

			item = new ListViewItem(inf.profile);
			// Keeps the record on the row so listView_DoubleClick can hand the full record to the
			// detail form.
			item.Tag = (Zaldebex.ConnectDBInf)inf;
			item.SubItems.Add(inf.srvAddress);
			item.SubItems.Add(inf.dateStart);
			item.SubItems.Add(inf.dateStop);

			item.SubItems.Add(inf.duration.ToString());
			item.SubItems.Add(inf.sentSize.ToString());
			item.SubItems.Add(inf.recvdSize.ToString());

			// Joins the messages-to-send count, the sent count and the confirmed count; for
			// example 5, 4 and 3 give "5 / 4 / 3".
			item.SubItems.Add(String.Format("{0} / {1} / {2}", inf.MsgToSend, inf.sentMsg, inf.MsgConfirmed));
			item.SubItems.Add(String.Format("{0} / {1}", inf.MsgToRcv, inf.recvdMsg));

			// Turns the numeric status code into text. Any code not listed here is shown as "NA",
			// but the status filter still counts it as failed.
			if (inf.Status == (int)Zaldebex.ConnCont.STAT_FAILED_CONTACT) {
				item.SubItems.Add("Failed connect");
			} else if (inf.Status == (int)Zaldebex.ConnCont.STAT_FAILED_LOGIN) {
				item.SubItems.Add("Failed login");
			} else if (inf.Status == (int)Zaldebex.ConnCont.STAT_FAILED_CONN) {
				item.SubItems.Add("Messages transfer failed");
			} else if (inf.Status == (int)Zaldebex.ConnCont.STAT_FAILED_INF_CLOS) {
				item.SubItems.Add("Failed close (INF exchange)");
			} else if (inf.Status == (int)Zaldebex.ConnCont.STAT_FAILED_FINISH) {
				item.SubItems.Add("Failed complete repair");
			} else if (inf.Status == (int)Zaldebex.ConnCont.STAT_FAILED_CLOSE) {
				item.SubItems.Add("Failed close");
			} else if (inf.Status == (int)Zaldebex.ConnCont.STAT_SUCCESS) {
				item.SubItems.Add("Success");
			} else {
				item.SubItems.Add("NA");
			}
			// Turns the session mode into text. The four access-rule modes get their own labels
			// here, while the type filter groups them under one combo entry.
			if (inf.SessionMode == (int)Zaldebex.ConnCont.CONN_MODE_TEST_CONNECTION) {
				item.SubItems.Add("Test connection");
			} else if (inf.SessionMode == (int)Zaldebex.ConnCont.CONN_MODE_MSG_TRANSFER) {
				item.SubItems.Add("Messages transfer");
			} else if (inf.SessionMode == (int)Zaldebex.ConnCont.CONN_MODE_RADM_LOAD_MSG) {
				item.SubItems.Add("Remote preview (load)");
			} else if (inf.SessionMode == (int)Zaldebex.ConnCont.CONN_MODE_RADM_GET_NEW_COUNT) {
				item.SubItems.Add("Remote preview (update)");
			} else if (inf.SessionMode == (int)Zaldebex.ConnCont.CONN_MODE_RADM_LOAD_RULES) {
				item.SubItems.Add("Load access rules");
			} else if (inf.SessionMode == (int)Zaldebex.ConnCont.CONN_MODE_RADM_LOAD_MBRS) {
				item.SubItems.Add("Load access rule members");
			} else if (inf.SessionMode == (int)Zaldebex.ConnCont.CONN_MODE_RADM_ADD_MBRS) {
				item.SubItems.Add("Add access rule members");
			} else if (inf.SessionMode == (int)Zaldebex.ConnCont.CONN_MODE_RADM_DEL_MBRS) {
				item.SubItems.Add("Delete access rule members");
			} else {
				item.SubItems.Add("NA");
			}

			listView.Items.Add(item);
		}


    /// <summary>
    /// Fills the list when the form opens. It sets the filter controls first, then loads text from
    /// the source chosen by WorkMode, then parses it.
    /// </summary>
    private void ConnView_Load(object sender, System.EventArgs e) {
      string fileBuf = "";
      string errL;
      // Index 0 of every combo means no restriction. Setting the period combo also fires its
      // change handler, which hides both date pickers.
      cmbStatus.SelectedIndex = 0;  // All
      cmbType.SelectedIndex = 0;    // All

      cmbPeriodType.SelectedIndex = 0;  // All
      // DateTime.Today has no time part, so the "Equal" filter can match dates that are parsed
      // without a time.
      dtDate1.Value = DateTime.Today;
      dtDate2.Value = DateTime.Today;

      errL = "";

      if (WorkMode == 0) {   // 0 - from file; 1 - from db; 2 - from server
        // From file
        string fname = scutil.DataString.GetFnameFromPath(Fname);
        this.Text = fname;
        FileStream fs;
        byte[] buf;

        try {
          // FileShare.None blocks other opens of the file while it is read. If the open fails, a
          // message is shown and the list stays empty.
          fs = File.Open(Fname, FileMode.Open, FileAccess.Read, FileShare.None);
        } catch (Exception exp) {
          Mbox(String.Format("Failed read file <{0}>, error: <{1}>", Fname, exp.Message));
          return;
        }
        // The buffer is sized to the whole file, which is read in one call and then decoded as
        // UTF-8.
        buf = new byte[fs.Length];
        fs.Read(buf, 0, (int)fs.Length);
        fs.Close();
        fileBuf = new String(System.Text.Encoding.UTF8.GetChars(buf));
      } else if (WorkMode == 2) {   // 0 - from file; 1 - from db; 2 - from server
        // From server
        this.Text = Fname;
        int rid = 0;
        // Builds the request from a fixed command prefix, Fname and a zero, joined by control
        // characters.
        string sbuf = String.Format("027\u0005{0}\u0001{1}", Fname, 0);
        string rsbuf = "";

        // If the remote session cannot be entered, the form stays empty. Every later return in
        // this branch clears IsRunSrvRadmSess before it leaves.
        if (msgWork.EnterRadmSess() == false) {
          return;
        }

        // A negative result is shown to the user as an error. A result of 0 or 2 ends the branch
        // without a message, and any other result goes on to read the reply.
        int rc1 = radmWork.ProcessCmd(sbuf, ref rsbuf);
        if (rc1 < 0) {
          errL = String.Format("Failed get correct reply from FleetMail Server Light, error: {0}", radmWork.retErr);
          Mbox(errL);
          msgWork.IsRunSrvRadmSess = false;
          return;
        }
        if (rc1 == 0 || rc1 == 2) {
          msgWork.IsRunSrvRadmSess = false;
          return;
        }
        scutil.SplitArrayList sapr = new scutil.SplitArrayList(rsbuf, "\u0001");
        rid = sapr.GetCount();
        if (rid < 2) {
          errL += String.Format("Failed recive from FleetMail Server Light, error: Incorrect reply, elements [{0}] < 2", rid);
          sbuf = String.Format("ERR\u0005 Incorrect reply, elements {0} < 2", rid);
          // On a malformed reply, an error string is sent back to the server before the session
          // flag is cleared.
          radmWork.SendBuf(sbuf);
          msgWork.IsRunSrvRadmSess = false;
          return;
        }
        string ridS = sapr.GetItem(0);
        int ridI = 0;
        if (scutil.DataString.ConvertStrToInt(sapr.GetItem(1), ref ridI, ref errL) == false) {
          errL += String.Format("Failed recive ID [{0}] from FleetMail Server Light, error: Failed convert [{1}] to int", ridS, sapr.GetItem(1));
          sbuf = String.Format("ERR\u0005 Failed convert {0} to int, erro: {1}", sapr.GetItem(1), errL);
          radmWork.SendBuf(sbuf);
          msgWork.IsRunSrvRadmSess = false;
          return;
        }
        // A count below 1 ends the branch without loading anything. For example, a reply whose
        // second part is "0" leaves the list empty.
        if (ridI < 1) {
          msgWork.IsRunSrvRadmSess = false;
          return;
        }

        // Sends an acknowledgment before asking for the payload length. If the send does not
        // return 1, the branch stops.
        sbuf = "OK\u0005";
        rc1 = radmWork.SendBuf(sbuf);
        if (rc1 != 1) {
          msgWork.IsRunSrvRadmSess = false;
          return;
        }

        // The server reports the payload size before sending it. A size of zero or less is
        // answered with an error string.
        int lenp = radmWork.GetBufLenToRcv();
        if (lenp <= 0) {
          errL += String.Format("Failed recive ID [{0}] from FleetMail Server Light, error: Size to load < 0", ridS);
          sbuf = "ERR\u0005 Size to load < 0";
          radmWork.SendBuf(sbuf);
          msgWork.IsRunSrvRadmSess = false;
          return;
        }
        byte [] points = new byte[lenp];
        // The progress display is switched on only while the bytes are received, and switched off
        // whether the receive works or not.
        radmWork.showProgr = true;
        int rc2 = radmWork.ReceiveBytes(ref points, lenp);
        if (rc2 != 1) {
          radmWork.showProgr = false;
          msgWork.IsRunSrvRadmSess = false;
          return;
        }
        radmWork.showProgr = false;
        sbuf = "OK\u0005";
        radmWork.SendBuf(sbuf);
        // Replaces each zero byte with the value 20, so the decoded text has no NUL characters.
        for (int i = 0; i < points.Length; i++) {
          if (points[i] == 0) {
            points[i] = 20;
          }
        }
        msgWork.IsRunSrvRadmSess = false;
        fileBuf = System.Text.Encoding.UTF8.GetString(points, 0, lenp);
      }

      // The split into records is the same for both sources: one record per CRLF-separated line,
      // and empty lines are skipped.
      scutil.SplitArrayList sa = new scutil.SplitArrayList(fileBuf, "\r\n");
      string lineS = "";
      for (int j = 0; j < sa.GetCount(); j++) {
        lineS = sa.GetItem(j);
        if (lineS.Length > 0) {
          scutil.SplitArrayList ikeys = new scutil.SplitArrayList(lineS, "\t");
          Zaldebex.ConnectDBInf inf = new Zaldebex.ConnectDBInf();
          // Fields are matched by position, 0 to 16. A short line leaves the missing fields at
          // their defaults, fields past 16 are ignored, and a numeric field that does not parse is
          // reported only into errL.
          for (int i = 0; i < ikeys.GetCount(); i++) {
            if (i == 0) {
              inf.SessID = ikeys.GetItem(0);
            } else if (i == 1) {
              inf.profile = ikeys.GetItem(1);
            } else if (i == 2) {
              inf.srvAddress = ikeys.GetItem(2);
            } else if (i == 3) {
              inf.dateStart = ikeys.GetItem(3);
            } else if (i == 4) {
              inf.dateStop = ikeys.GetItem(4);
            } else if (i == 5) {
              scutil.DataString.ConvertStrToInt(ikeys.GetItem(5), ref inf.duration, ref errL);
            } else if (i == 6) {
              scutil.DataString.ConvertStrToInt(ikeys.GetItem(6), ref inf.sentSize, ref errL);
            } else if (i == 7) {
              scutil.DataString.ConvertStrToInt(ikeys.GetItem(7), ref inf.recvdSize, ref errL);
            } else if (i == 8) {
              scutil.DataString.ConvertStrToInt(ikeys.GetItem(8), ref inf.sentMsg, ref errL);
            } else if (i == 9) {
              scutil.DataString.ConvertStrToInt(ikeys.GetItem(9), ref inf.recvdMsg, ref errL);
            } else if (i == 10) {
              scutil.DataString.ConvertStrToInt(ikeys.GetItem(10), ref inf.MsgToSend, ref errL);
            } else if (i == 11) {
              scutil.DataString.ConvertStrToInt(ikeys.GetItem(11), ref inf.MsgToRcv, ref errL);
            } else if (i == 12) {
              inf.sndMsgID = ikeys.GetItem(12);
            } else if (i == 13) {
              inf.rcvMsgID = ikeys.GetItem(13);
            } else if (i == 14) {
              scutil.DataString.ConvertStrToInt(ikeys.GetItem(14), ref inf.Status, ref errL);
            } else if (i == 15) {
              scutil.DataString.ConvertStrToInt(ikeys.GetItem(15), ref inf.SessionMode, ref errL);
            } else if (i == 16) {
              scutil.DataString.ConvertStrToInt(ikeys.GetItem(16), ref inf.MsgConfirmed, ref errL);
            }
          }
          // The record is stored before it is shown, so the filters can rebuild the list from
          // connArr later.
          connArr.Add(inf);
          AddConnItem(inf);
        }
      }
    }

    /// <summary>
    /// Rebuilds the list from connArr using the status, type and date filters together. A record is
    /// shown only if it passes every active filter.
    /// </summary>
    private void btnFilter_Click(object sender, System.EventArgs e) {
      int cStatus = cmbStatus.SelectedIndex;
      int cType = cmbType.SelectedIndex;
      int cDate = cmbPeriodType.SelectedIndex;
      // When all three combos are on "ALL", the method returns and the list is not rebuilt;
      // btnNoFilter_Click is what restores every row.
      if (cStatus == 0 && cType == 0 && cDate == 0) {
        return;
      }
      listView.Items.Clear();
      for (int i = 0; i < connArr.GetCount(); i++) {
        Zaldebex.ConnectDBInf inf = connArr.GetItem(i);
        if (cStatus > 0) {  // "All", "Success", "Failed"
          // "Success" keeps only the success code. "Failed" keeps every other code, including
          // codes that AddConnItem shows as "NA".
          if (!(cStatus == 1 && inf.Status == (int)Zaldebex.ConnCont.STAT_SUCCESS || cStatus == 2 && inf.Status != (int)Zaldebex.ConnCont.STAT_SUCCESS)) {
            continue;
          }
        }
        if (cType > 0) {    // "All", "Message transfer", "Remote preview", "Internet access", "Test connection"
          // Index 1 keeps message transfer, 2 keeps the two remote-preview modes, 3 keeps the four
          // access-rule modes and 4 keeps test connection.
          if (!(cType == 1 && inf.SessionMode == (int)Zaldebex.ConnCont.CONN_MODE_MSG_TRANSFER
            || cType == 2 && (inf.SessionMode == (int)Zaldebex.ConnCont.CONN_MODE_RADM_LOAD_MSG || inf.SessionMode == (int)Zaldebex.ConnCont.CONN_MODE_RADM_GET_NEW_COUNT)
            || cType == 3 && (inf.SessionMode == (int)Zaldebex.ConnCont.CONN_MODE_RADM_LOAD_RULES || inf.SessionMode == (int)Zaldebex.ConnCont.CONN_MODE_RADM_LOAD_MBRS
              || inf.SessionMode == (int)Zaldebex.ConnCont.CONN_MODE_RADM_ADD_MBRS || inf.SessionMode == (int)Zaldebex.ConnCont.CONN_MODE_RADM_DEL_MBRS)
            || cType == 4 && inf.SessionMode == (int)Zaldebex.ConnCont.CONN_MODE_TEST_CONNECTION)) {
            continue;
          }
        }
        if (cDate > 0) {    // "All", "Equal", "After", "Before", "Between"
          bool flDt = true;
          DateTime dt = new DateTime();
          string errL = "";
          // Only the start date is compared. "After" and "Before" include the chosen day, and
          // "Between" needs dtDate1 <= start <= dtDate2.
          if (scutil.DataString.ConvFromStrDDMMYYYY(ref dt, inf.dateStart, ref errL)) {
            if (cDate == 1) {
              flDt = (dt == dtDate1.Value);
            } else if (cDate == 2) {
              flDt = (dt >= dtDate1.Value);
            } else if (cDate == 3) {
              flDt = (dt <= dtDate1.Value);
            } else if (cDate == 4) {
              bool fl2 = (dt <= dtDate2.Value);
              bool fl1 = (dt >= dtDate1.Value);
              if (!(fl2 && fl1)) {
                flDt = false;
              }
            }
          } else {
            // If a start date cannot be parsed, an error box is shown for that record. flDt stays
            // true, so the record is still listed.
            Mbox(errL);
          }
          if (!flDt) {
            continue;
          }
        }
        AddConnItem(inf);
      }
    }

    /// <summary>
    /// Shows every stored record again, with no filter.
    /// </summary>
    private void btnNoFilter_Click(object sender, System.EventArgs e) {
      listView.Items.Clear();
      for (int i = 0; i < connArr.GetCount(); i++) {
        Zaldebex.ConnectDBInf inf = connArr.GetItem(i);
        AddConnItem(inf);
      }
    }

    /// <summary>
    /// Columns 2 and 3 are compared as dates and columns 4 to 6 as integers. All other columns,
    /// including the "a / b / c" message counts, are compared as strings.
    /// </summary>
    private void listView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e) {
      int DataTypeOfSort = 0; //0 - string; 1 - int; 2 - date
      if (e.Column == 2 || e.Column == 3) {
        DataTypeOfSort = 2;
      } else if (e.Column >= 4 && e.Column <= 6) {
        DataTypeOfSort = 1;
      }
      // Each click on the same column switches it between ascending and descending. Other columns
      // keep the direction they had.
      if (OrderColumn[e.Column] != SortOrder.Ascending) {
        OrderColumn[e.Column] = SortOrder.Ascending;
      } else {
        OrderColumn[e.Column] = SortOrder.Descending;
      }
      // Assigning a new ListViewItemSorter makes the ListView sort its items right away.
      this.listView.ListViewItemSorter = new Zaldebex.ListViewItemComparer(e.Column, OrderColumn[e.Column], DataTypeOfSort);
    }

    /// <summary>
    /// Index 4 ("Between") shows both pickers, indexes 1 to 3 show only dtDate1, and index 0 hides
    /// both.
    /// </summary>
    private void cmbPeriodType_SelectedIndexChanged(object sender, System.EventArgs e) {
      if (cmbPeriodType.SelectedIndex == 0) {
        dtDate1.Visible = false;
        dtDate2.Visible = false;
      } else if (cmbPeriodType.SelectedIndex == 1) {
        dtDate1.Visible = true;
        dtDate2.Visible = false;
      } else if (cmbPeriodType.SelectedIndex == 2) {
        dtDate1.Visible = true;
        dtDate2.Visible = false;
      } else if (cmbPeriodType.SelectedIndex == 3) {
        dtDate1.Visible = true;
        dtDate2.Visible = false;
      } else if (cmbPeriodType.SelectedIndex == 4) {
        dtDate1.Visible = true;
        dtDate2.Visible = true;
      }
    }

    /// <summary>
    /// Passes a message ID from the detail form on to this form's owner through delegFindOpenMsg1.
    /// </summary>
    public void doFindOpenMsg(string ID) {
      this.delegFindOpenMsg1(ID);
    }

    /// <summary>
    /// Opens a detail form, which is not modal, for the first selected row. Nothing happens when no
    /// row is selected.
    /// </summary>
    private void listView_DoubleClick(object sender, System.EventArgs e) {
      if (listView.SelectedItems.Count < 1) {
        return;
      }
      ConnInfo f1 = new ConnInfo();
      f1.delegFindOpenMsg = new ConnInfo.FindOpenMsg(this.doFindOpenMsg);
      // Takes the record back from the row Tag that AddConnItem set.
      f1.inf = (Zaldebex.ConnectDBInf)listView.SelectedItems[0].Tag;
      // Passes on the data source, so the detail form knows whether the record came from a file or
      // a server.
      f1.WorkMode = WorkMode;
      f1.Show();
    }
	}
}
