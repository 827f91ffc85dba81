/*
 * Dialog that edits the server's main settings through a remote administration command. On Load it
 * copies radmWork.SrvMainCfg into the controls, mapping numeric levels onto combo box entries.
 * Pressing OK validates the port and timeout and encodes all values into one request. It runs that
 * request inside a session opened by msgWork and writes the values the server echoes back into
 * SrvMainCfg. Load reads both public work objects, so their state must be ready before the form is
 * shown.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace prconf
{
	public class MainSrv : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Label lblSrvRadminTcpPort;
        private System.Windows.Forms.TextBox tbSrvRadminTcpPort;
        private System.Windows.Forms.Label lblSrvRadminTcpTimeOut;
        private System.Windows.Forms.TextBox tbSrvRadminTcpTimeOut;
        private System.Windows.Forms.Label lblSrvServerLogLevel;
        private System.Windows.Forms.ComboBox cmboxSrvLogLevel;
        private System.Windows.Forms.ComboBox cmboxRadminLogLevel;
        private System.Windows.Forms.Label lblSrvRadminLogLevel;
        private System.Windows.Forms.ComboBox cmboxTransportLogLevel;
        private System.Windows.Forms.Label lblSrvTrasportLogLevel;
        private System.Windows.Forms.Button btnCnacel;
        private System.Windows.Forms.Button btnOK;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.ComboBox cmbBoxComprLevel;
        private System.Windows.Forms.GroupBox grBoxTcpSet;
        private System.Windows.Forms.GroupBox grBoxLogLevel;
        private System.Windows.Forms.Label lblSrvComprLevel;

        /// <summary>
        /// radmWork.SrvMainCfg is the shared state: Load reads it, and a successful OK overwrites
        /// it from the server reply.
        /// </summary>
        public Zaldebex.MsgWork msgWork = new Zaldebex.MsgWork();
        public Zaldebex.RadmSockFn radmWork = new Zaldebex.RadmSockFn();

		public MainSrv()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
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

        private void InitializeComponent()
        {
            System.Configuration.AppSettingsReader resources = new System.Configuration.AppSettingsReader();
            System.Resources.ResourceManager resources1 = new System.Resources.ResourceManager(typeof(MainSrv));
            this.lblSrvRadminTcpPort = new System.Windows.Forms.Label();
            this.tbSrvRadminTcpPort = new System.Windows.Forms.TextBox();
            this.lblSrvRadminTcpTimeOut = new System.Windows.Forms.Label();
            this.tbSrvRadminTcpTimeOut = new System.Windows.Forms.TextBox();
            this.lblSrvServerLogLevel = new System.Windows.Forms.Label();
            this.cmboxSrvLogLevel = new System.Windows.Forms.ComboBox();
            this.cmboxRadminLogLevel = new System.Windows.Forms.ComboBox();
            this.lblSrvRadminLogLevel = new System.Windows.Forms.Label();
            this.cmboxTransportLogLevel = new System.Windows.Forms.ComboBox();
            this.lblSrvTrasportLogLevel = new System.Windows.Forms.Label();
            this.btnCnacel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.cmbBoxComprLevel = new System.Windows.Forms.ComboBox();
            this.lblSrvComprLevel = new System.Windows.Forms.Label();
            this.grBoxTcpSet = new System.Windows.Forms.GroupBox();
            this.grBoxLogLevel = new System.Windows.Forms.GroupBox();
            this.grBoxTcpSet.SuspendLayout();
            this.grBoxLogLevel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSrvRadminTcpPort
            // 
            this.lblSrvRadminTcpPort.Location = new System.Drawing.Point(8, 24);
            this.lblSrvRadminTcpPort.Name = "lblSrvRadminTcpPort";
            this.lblSrvRadminTcpPort.Size = new System.Drawing.Size(96, 16);
            this.lblSrvRadminTcpPort.TabIndex = 17;
            this.lblSrvRadminTcpPort.Text = ((string)(resources.GetValue("lblSrvRadminTcpPort.Text", typeof(string))));
            // 
            // tbSrvRadminTcpPort
            // 
            this.tbSrvRadminTcpPort.Location = new System.Drawing.Point(152, 24);
            this.tbSrvRadminTcpPort.Name = "tbSrvRadminTcpPort";
            this.tbSrvRadminTcpPort.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tbSrvRadminTcpPort.Size = new System.Drawing.Size(48, 20);
            this.tbSrvRadminTcpPort.TabIndex = 4;
            this.tbSrvRadminTcpPort.Text = "";
            // 
            // lblSrvRadminTcpTimeOut
            // 
            this.lblSrvRadminTcpTimeOut.Location = new System.Drawing.Point(8, 56);
            this.lblSrvRadminTcpTimeOut.Name = "lblSrvRadminTcpTimeOut";
            this.lblSrvRadminTcpTimeOut.Size = new System.Drawing.Size(88, 16);
            this.lblSrvRadminTcpTimeOut.TabIndex = 17;
            this.lblSrvRadminTcpTimeOut.Text = "TimeOut (sec)";
            // 
            // tbSrvRadminTcpTimeOut
            // 
            this.tbSrvRadminTcpTimeOut.Location = new System.Drawing.Point(152, 56);
            this.tbSrvRadminTcpTimeOut.Name = "tbSrvRadminTcpTimeOut";
            this.tbSrvRadminTcpTimeOut.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tbSrvRadminTcpTimeOut.Size = new System.Drawing.Size(48, 20);
            this.tbSrvRadminTcpTimeOut.TabIndex = 5;
            this.tbSrvRadminTcpTimeOut.Text = "";
            // 
            // lblSrvServerLogLevel
            // 
            this.lblSrvServerLogLevel.Location = new System.Drawing.Point(16, 24);
            this.lblSrvServerLogLevel.Name = "lblSrvServerLogLevel";
            this.lblSrvServerLogLevel.Size = new System.Drawing.Size(80, 24);
            this.lblSrvServerLogLevel.TabIndex = 18;
            this.lblSrvServerLogLevel.Text = ((string)(resources.GetValue("lblSrvServerLogLevel.Text", typeof(string))));
            // 
            // cmboxSrvLogLevel
            // 
            this.cmboxSrvLogLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboxSrvLogLevel.Items.AddRange(new object[] {
                                                                  "Normal",
                                                                  "Verbose"});
            this.cmboxSrvLogLevel.Location = new System.Drawing.Point(104, 24);
            this.cmboxSrvLogLevel.Name = "cmboxSrvLogLevel";
            this.cmboxSrvLogLevel.Size = new System.Drawing.Size(96, 21);
            this.cmboxSrvLogLevel.TabIndex = 6;
            // 
            // cmboxRadminLogLevel
            // 
            this.cmboxRadminLogLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboxRadminLogLevel.Items.AddRange(new object[] {
                                                                     "Normal",
                                                                     "Verbose"});
            this.cmboxRadminLogLevel.Location = new System.Drawing.Point(104, 48);
            this.cmboxRadminLogLevel.Name = "cmboxRadminLogLevel";
            this.cmboxRadminLogLevel.Size = new System.Drawing.Size(96, 21);
            this.cmboxRadminLogLevel.TabIndex = 7;
            // 
            // lblSrvRadminLogLevel
            // 
            this.lblSrvRadminLogLevel.Location = new System.Drawing.Point(16, 48);
            this.lblSrvRadminLogLevel.Name = "lblSrvRadminLogLevel";
            this.lblSrvRadminLogLevel.Size = new System.Drawing.Size(80, 24);
            this.lblSrvRadminLogLevel.TabIndex = 18;
            this.lblSrvRadminLogLevel.Text = ((string)(resources.GetValue("lblSrvRadminLogLevel.Text", typeof(string))));
            // 
            // cmboxTransportLogLevel
            // 
            this.cmboxTransportLogLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboxTransportLogLevel.Items.AddRange(new object[] {
                                                                        "Normal",
                                                                        "Verbose"});
            this.cmboxTransportLogLevel.Location = new System.Drawing.Point(104, 72);
            this.cmboxTransportLogLevel.Name = "cmboxTransportLogLevel";
            this.cmboxTransportLogLevel.Size = new System.Drawing.Size(96, 21);
            this.cmboxTransportLogLevel.TabIndex = 8;
            // 
            // lblSrvTrasportLogLevel
            // 
            this.lblSrvTrasportLogLevel.Location = new System.Drawing.Point(16, 72);
            this.lblSrvTrasportLogLevel.Name = "lblSrvTrasportLogLevel";
            this.lblSrvTrasportLogLevel.Size = new System.Drawing.Size(72, 24);
            this.lblSrvTrasportLogLevel.TabIndex = 18;
            this.lblSrvTrasportLogLevel.Text = ((string)(resources.GetValue("lblSrvTrasportLogLevel.Text", typeof(string))));
            // 
            // btnCnacel
            // 
            this.btnCnacel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCnacel.Location = new System.Drawing.Point(144, 264);
            this.btnCnacel.Name = "btnCnacel";
            this.btnCnacel.TabIndex = 9;
            this.btnCnacel.Text = ((string)(resources.GetValue("btnCancel.Text", typeof(string))));
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(8, 264);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "OK";
            this.btnOK.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnOK_MouseDown);
            // 
            // cmbBoxComprLevel
            // 
            this.cmbBoxComprLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBoxComprLevel.Items.AddRange(new object[] {
                                                                  "Maximum",
                                                                  "Normal",
                                                                  "Minimum"});
            this.cmbBoxComprLevel.Location = new System.Drawing.Point(120, 216);
            this.cmbBoxComprLevel.Name = "cmbBoxComprLevel";
            this.cmbBoxComprLevel.Size = new System.Drawing.Size(96, 21);
            this.cmbBoxComprLevel.TabIndex = 7;
            // 
            // lblSrvComprLevel
            // 
            this.lblSrvComprLevel.Location = new System.Drawing.Point(16, 216);
            this.lblSrvComprLevel.Name = "lblSrvComprLevel";
            this.lblSrvComprLevel.Size = new System.Drawing.Size(100, 32);
            this.lblSrvComprLevel.TabIndex = 19;
            this.lblSrvComprLevel.Text = ((string)(resources.GetValue("lblSrvComprLevel.Text", typeof(string))));
            // 
            // grBoxTcpSet
            // 
            this.grBoxTcpSet.Controls.Add(this.tbSrvRadminTcpPort);
            this.grBoxTcpSet.Controls.Add(this.lblSrvRadminTcpPort);
            this.grBoxTcpSet.Controls.Add(this.tbSrvRadminTcpTimeOut);
            this.grBoxTcpSet.Controls.Add(this.lblSrvRadminTcpTimeOut);
            this.grBoxTcpSet.Location = new System.Drawing.Point(8, 8);
            this.grBoxTcpSet.Name = "grBoxTcpSet";
            this.grBoxTcpSet.Size = new System.Drawing.Size(208, 80);
            this.grBoxTcpSet.TabIndex = 5;
            this.grBoxTcpSet.TabStop = false;
            this.grBoxTcpSet.Text = ((string)(resources.GetValue("grBoxSrvTcpSet.Text", typeof(string))));
            // 
            // grBoxLogLevel
            // 
            this.grBoxLogLevel.Controls.Add(this.lblSrvServerLogLevel);
            this.grBoxLogLevel.Controls.Add(this.cmboxSrvLogLevel);
            this.grBoxLogLevel.Controls.Add(this.lblSrvRadminLogLevel);
            this.grBoxLogLevel.Controls.Add(this.cmboxRadminLogLevel);
            this.grBoxLogLevel.Controls.Add(this.lblSrvTrasportLogLevel);
            this.grBoxLogLevel.Controls.Add(this.cmboxTransportLogLevel);
            this.grBoxLogLevel.Location = new System.Drawing.Point(8, 96);
            this.grBoxLogLevel.Name = "grBoxLogLevel";
            this.grBoxLogLevel.Size = new System.Drawing.Size(208, 104);
            this.grBoxLogLevel.TabIndex = 6;
            this.grBoxLogLevel.TabStop = false;
            this.grBoxLogLevel.Text = ((string)(resources.GetValue("grBoxSrvLogLevel.Text", typeof(string))));
            // 
            // MainSrv
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(226, 295);
            this.Controls.Add(this.grBoxLogLevel);
            this.Controls.Add(this.grBoxTcpSet);
            this.Controls.Add(this.cmbBoxComprLevel);
            this.Controls.Add(this.lblSrvComprLevel);
            this.Controls.Add(this.btnCnacel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources1.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainSrv";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = ((string)(resources.GetValue("dlgnameSrvLightMainSrv.Text", typeof(string))));
            this.Load += new System.EventHandler(this.MainSrv_Load);
            this.grBoxTcpSet.ResumeLayout(false);
            this.grBoxLogLevel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shows buf in a modal warning box with a fixed caption; every validation and failure path
        /// in this form reports through it.
        /// </summary>
        static public void Mbox(string buf)
        {
            MessageBox.Show(buf, "FleetMail",
                MessageBoxButtons.OK, 
                MessageBoxIcon.Exclamation); 

        }

        private void MainSrv_Load(object sender, System.EventArgs e)
        {
            tbSrvRadminTcpPort.Text = radmWork.SrvMainCfg.RadminTcpPort.ToString();
            tbSrvRadminTcpTimeOut.Text = radmWork.SrvMainCfg.RadminTcpTimeOut.ToString();

            // Levels below 2 show as Normal and any higher level as Verbose; OK sends
            // SelectedIndex+1, so a stored 0 comes back as 1 after saving.
            if( radmWork.SrvMainCfg.SrvLogLevel < 2 )
            {
                cmboxSrvLogLevel.SelectedIndex = 0;
            }
            else
            {
                cmboxSrvLogLevel.SelectedIndex = 1;
            }

            if( radmWork.SrvMainCfg.RadminLogLevel < 2 )
            {
                cmboxRadminLogLevel.SelectedIndex = 0;
            }
            else
            {
                cmboxRadminLogLevel.SelectedIndex = 1;
            }

            if( radmWork.SrvMainCfg.TransportLogLevel < 2 )
            {
                cmboxTransportLogLevel.SelectedIndex = 0;
            }
            else
            {
                cmboxTransportLogLevel.SelectedIndex = 1;
            }

            // Maps the numeric level onto three bands, mirrored in btnOK_MouseDown: below 4 is
            // Minimum, 4 or 5 is Normal, and 6 or more is Maximum. For example, 5 selects index 1,
            // which OK then sends back as 4.
            if( radmWork.SrvMainCfg.CompressLevel < 4 )
                cmbBoxComprLevel.SelectedIndex = 2;
            else
                if( radmWork.SrvMainCfg.CompressLevel < 6 )
                    cmbBoxComprLevel.SelectedIndex = 1;
                else
                    cmbBoxComprLevel.SelectedIndex = 0;
        }

        /// <summary>
        /// Runs on mouse press, not Click. DialogResult is set only at the end, so any early return
        /// keeps the dialog open, and after success the click that follows closes it.
        /// </summary>
        private void btnOK_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            int rc = 0;
            int comprLevel = 1;
            string retErr = "";
            // Holds the port and then the timeout; it is used only for validation, because the
            // request sends the raw text of both boxes.
            int IIvalue = 0;

            if( !scutil.DataString.ConvertStrToInt(
                tbSrvRadminTcpPort.Text, ref IIvalue, ref retErr) )
            {
                Mbox("Please enter correct TCP Port");
                return;
            }

            // Rejects zero and negative ports.
            if( IIvalue < 1 )
            {
                Mbox("Please enter correct TCP Port");
                return;
            }

            if( !scutil.DataString.ConvertStrToInt(
                tbSrvRadminTcpTimeOut.Text, ref IIvalue, ref retErr) )
            {
                Mbox("Please enter TCP correct TimeOut");
                return;
            }

            // Timeouts below 30 seconds are refused; exactly 30 passes.
            if( IIvalue < 30 )
            {
                Mbox("Please enter TCP TimeOut > 30 sec");
                return;
            }

            // Index 0 (Maximum) sends 6, index 1 (Normal) sends 4, and Minimum keeps the initial
            // 1.
            if( cmbBoxComprLevel.SelectedIndex == 0)
                comprLevel = 6;
            else
                if( cmbBoxComprLevel.SelectedIndex == 1)
                    comprLevel = 4;

            string rq = "018";

            string req = string.Format("{0}\u0005{1}\u0001{2}\u0001{3}\u0001{4}\u0001{5}\u0001{6}",
                rq,
                cmboxSrvLogLevel.SelectedIndex+1,
                cmboxRadminLogLevel.SelectedIndex+1,
                cmboxTransportLogLevel.SelectedIndex+1,
                tbSrvRadminTcpPort.Text,
                tbSrvRadminTcpTimeOut.Text,
                comprLevel);

            string repBuf = "";

            // If no session can be entered, the handler returns with the dialog still open.
            if( !msgWork.EnterRadmSess() )
                return;

            rc = radmWork.ProcessCmd(req, ref repBuf);
            // Clears the session flag straight after the command and before rc is checked, so a
            // failed command also ends the session.
            msgWork.IsRunSrvRadmSess = false;

            // A result of zero or less counts as failure, and radmWork.retErr supplies the message
            // text.
            if( rc <= 0 )
            {
                Mbox(string.Format("Failed edit Main Config at FleetMail Server Light, error: {0}",
                    radmWork.retErr));
                return;
            }

            scutil.SplitArrayList replyArrElem =
                new scutil.SplitArrayList(repBuf, "\u0001");
            int val = 0;

            // Each element updates its SrvMainCfg field only when GetReplyElementValInt returns
            // true. A failed element keeps the old value, a short reply updates only the fields it
            // has, and elements past index 5 are ignored.
            for(int i = 0; i < replyArrElem.GetCount(); i++)
            {
                if( i == 0 )
                {
                    if( radmWork.GetReplyElementValInt(
                        ref val,
                        replyArrElem.GetItem(i),
                        0,
                        "Server Log Level") )
                    {
                        radmWork.SrvMainCfg.SrvLogLevel = val;
                    }
                    continue;
                }

                if( i == 1 )
                {
                    if( radmWork.GetReplyElementValInt(
                        ref val,
                        replyArrElem.GetItem(i),
                        0,
                        "Server Radmin Log Level") )
                    {
                        radmWork.SrvMainCfg.RadminLogLevel = val;
                    }
                    continue;
                }

                if( i == 2 )
                {
                    if( radmWork.GetReplyElementValInt(
                        ref val,
                        replyArrElem.GetItem(i),
                        0,
                        "Server Trasport Log Level") )
                    {
                        radmWork.SrvMainCfg.TransportLogLevel = val;
                    }
                    continue;
                }

                if( i == 3 )
                {
                    if( radmWork.GetReplyElementValInt(
                        ref val,
                        replyArrElem.GetItem(i),
                        0,
                        "Server Radmin TCP Port") )
                    {
                        radmWork.SrvMainCfg.RadminTcpPort = val;
                    }
                    continue;
                }

                if( i == 4 )
                {
                    if( radmWork.GetReplyElementValInt(
                        ref val,
                        replyArrElem.GetItem(i),
                        0,
                        "Server Radmin TCP TimeOut") )
                    {
                        radmWork.SrvMainCfg.RadminTcpTimeOut = val;
                    }
                    continue;
                }

                if( i == 5 )
                {
                    if( radmWork.GetReplyElementValInt(
                        ref val,
                        replyArrElem.GetItem(i),
                        0,
                        "Compress Level") )
                    {
                        radmWork.SrvMainCfg.CompressLevel = val;
                    }
                    continue;
                }
            }

            // Reached only after the reply has been applied; the form then closes with OK when the
            // mouse click completes.
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Update();
        }
    }
}
