/*
 * A top-most window that shows transfer progress and a status log. It has message and byte
 * counters and progress bars for sending, receiving and uncompressing, split across two tabs.
 * Beside them is a timestamped, colour-coded log. Other code writes the public text boxes and
 * progress bars directly and calls AddStatusTxt to add log lines. The Break button only sets the
 * public Break flag, so the running work has to poll that flag to stop. Captions are read from
 * application settings through AppSettingsReader, and the icon comes from the form's resources.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Configuration;
using System.Resources;
using System.Globalization;

namespace TrSess
{
    public class Stat : System.Windows.Forms.Form
    {
        public TextBox textBoxMsgsRecvd;
        public TextBox textBoxMsgsToRcv;
        public ProgressBar progressBarRcv;
        public ProgressBar progressBarSnd;
        public Button buttonBreak;
        /// <summary>
        /// Only the Break button sets this flag, and nothing in this class ever clears it.
        /// </summary>
        public bool Break = false;
        public TextBox tbMsgToSend;
        public TextBox tbMsgSent;
        public TextBox tbMsgConfirmed;
        public TextBox tbBytesToSend;
        public TextBox tbBytesSent;
        private Label label4;
        public TextBox tbBytesRecvd;
        public TextBox tbBytesToRcv;
        private Panel panel1;
        public System.Windows.Forms.RichTextBox rtextBoxStatus;
        public ProgressBar progressBarUncompr;
        public TextBox tbMsgUncomprd;
        public TextBox tbMsgToUncompr;
        public TextBox tbBytesUncomprd;
        public TextBox tbBytesToUncompr;
        public TabControl tabControl1;
        public TabPage tabPageTransfer;
        public TabPage tabPageUncompr;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Label label6;
        private Label label7;
        private GroupBox groupBox3;
        private GroupBox groupBox4;
        private Label label11;
        private Label label12;
        private GroupBox groupBox5;
        private Label label1;
        private Label label8;
        private GroupBox groupBox6;
        private Label labelRecvd;
        private Label labelToRecv;
        private Label labelSent;
        private Label labelToSend;
        private Label labelUncompresed;
        private Label labelToUncompr;
        private Label labelSentConfirmed;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
    

        public Stat()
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
            if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose (disposing);
		}
		public void AddStatusTxt(string Buf)
		{
			DateTime dt =DateTime.Now;
			String strDate = dt.ToString("T", DateTimeFormatInfo.InvariantInfo);

			String sForm = strDate;

            // The colour code is 0 for the default colour, 1 for red, 2 for green and 3 for blue.
            // A phrase counts only at index 0, so "Failed to connect" gives 1 but "Connect Failed"
            // stays at 0.
            int nState = 0;

            if (Buf == null)
                nState = 0;
            else if (Buf.IndexOf("ERROR") == 0)
                nState = 1;
            else if (Buf.IndexOf("Start new session") == 0)
                nState = 3;
            else if (Buf.IndexOf("Server authentication failed") == 0)
                nState = 1;
            else if (Buf.IndexOf("Success connected") == 0)
                nState = 2;
            else if (Buf.IndexOf("Server authentication success") == 0)
                nState = 2;
            else if (Buf.IndexOf("Session succesfully completed") == 0)
                nState = 2;
            else if (Buf.IndexOf("Failed") == 0)
                nState = 1;


            // A null or empty Buf still adds a line that holds only the timestamp, such as
            // "14:05:09".
            if (Buf != null && Buf.Length > 0)
                sForm += " - " + Buf;


			sForm += "\r\n";

            // Lengths are taken before and after the append so that only the new line is selected
            // and coloured.
            int nBefore =  rtextBoxStatus.Text.Length;
			rtextBoxStatus.AppendText(sForm);
			
			int nAfter	=  rtextBoxStatus.Text.Length;

            if (nState == 1)
            {
                rtextBoxStatus.Select(nBefore, nAfter - nBefore); 
                rtextBoxStatus.SelectionColor = System.Drawing.Color.Red;
            }
            else if (nState == 2)
            {
                rtextBoxStatus.Select(nBefore, nAfter - nBefore);
                rtextBoxStatus.SelectionColor = System.Drawing.Color.Green;

            }
            else if (nState == 3)
            {
                rtextBoxStatus.Select(nBefore, nAfter - nBefore);
                rtextBoxStatus.SelectionColor = System.Drawing.Color.Blue;
            }
            else if (nState == 4)
            {
                rtextBoxStatus.Select(nBefore, nAfter - nBefore);
                rtextBoxStatus.SelectionColor = System.Drawing.Color.Yellow;
            }

            // Collapsing the selection at the end stops the coloured line from staying highlighted
            // and moves the caret to the newest entry.
            rtextBoxStatus.Select(rtextBoxStatus.Text.Length, 1);

            this.Focus();
            rtextBoxStatus.Focus();

            // This lets the log and counters repaint, and lets a Break click be handled, while the
            // caller keeps the UI thread busy.
            System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>
		/// The status log fills the left side. A 208-pixel panel docked on the right holds the
		/// Break button and the tab control below it.
		/// </summary>
		private void InitializeComponent()
		{
            System.Configuration.AppSettingsReader resources = new System.Configuration.AppSettingsReader();
            System.Resources.ResourceManager resources_1 = new System.Resources.ResourceManager(typeof(Stat));
            this.textBoxMsgsRecvd = new System.Windows.Forms.TextBox();
            this.textBoxMsgsToRcv = new System.Windows.Forms.TextBox();
            this.progressBarRcv = new System.Windows.Forms.ProgressBar();
            this.progressBarSnd = new System.Windows.Forms.ProgressBar();
            this.buttonBreak = new System.Windows.Forms.Button();
            this.tbBytesSent = new System.Windows.Forms.TextBox();
            this.tbBytesToSend = new System.Windows.Forms.TextBox();
            this.tbMsgConfirmed = new System.Windows.Forms.TextBox();
            this.tbMsgSent = new System.Windows.Forms.TextBox();
            this.tbMsgToSend = new System.Windows.Forms.TextBox();
            this.tbBytesRecvd = new System.Windows.Forms.TextBox();
            this.tbBytesToRcv = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageTransfer = new System.Windows.Forms.TabPage();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.labelRecvd = new System.Windows.Forms.Label();
            this.labelToRecv = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelSentConfirmed = new System.Windows.Forms.Label();
            this.labelSent = new System.Windows.Forms.Label();
            this.labelToSend = new System.Windows.Forms.Label();
            this.tabPageUncompr = new System.Windows.Forms.TabPage();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.tbBytesToUncompr = new System.Windows.Forms.TextBox();
            this.tbBytesUncomprd = new System.Windows.Forms.TextBox();
            this.progressBarUncompr = new System.Windows.Forms.ProgressBar();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.labelUncompresed = new System.Windows.Forms.Label();
            this.labelToUncompr = new System.Windows.Forms.Label();
            this.tbMsgToUncompr = new System.Windows.Forms.TextBox();
            this.tbMsgUncomprd = new System.Windows.Forms.TextBox();
            this.rtextBoxStatus = new System.Windows.Forms.RichTextBox();
            this.panel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPageTransfer.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPageUncompr.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxMsgsRecvd
            // 
            this.textBoxMsgsRecvd.Location = new System.Drawing.Point(152, 40);
            this.textBoxMsgsRecvd.Name = "textBoxMsgsRecvd";
            this.textBoxMsgsRecvd.ReadOnly = true;
            this.textBoxMsgsRecvd.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textBoxMsgsRecvd.Size = new System.Drawing.Size(24, 21);
            this.textBoxMsgsRecvd.TabIndex = 40;
            this.textBoxMsgsRecvd.Text = "";
            // 
            // textBoxMsgsToRcv
            // 
            this.textBoxMsgsToRcv.Location = new System.Drawing.Point(152, 16);
            this.textBoxMsgsToRcv.Name = "textBoxMsgsToRcv";
            this.textBoxMsgsToRcv.ReadOnly = true;
            this.textBoxMsgsToRcv.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textBoxMsgsToRcv.Size = new System.Drawing.Size(24, 21);
            this.textBoxMsgsToRcv.TabIndex = 38;
            this.textBoxMsgsToRcv.Text = "";
            // 
            // progressBarRcv
            // 
            this.progressBarRcv.Location = new System.Drawing.Point(8, 64);
            this.progressBarRcv.Name = "progressBarRcv";
            this.progressBarRcv.Size = new System.Drawing.Size(168, 16);
            this.progressBarRcv.TabIndex = 25;
            // 
            // progressBarSnd
            // 
            this.progressBarSnd.Location = new System.Drawing.Point(8, 64);
            this.progressBarSnd.Name = "progressBarSnd";
            this.progressBarSnd.Size = new System.Drawing.Size(168, 16);
            this.progressBarSnd.TabIndex = 24;
            // 
            // buttonBreak
            // 
            this.buttonBreak.Enabled = false;
            this.buttonBreak.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.buttonBreak.Location = new System.Drawing.Point(128, 0);
            this.buttonBreak.Name = "buttonBreak";
            this.buttonBreak.TabIndex = 42;
            this.buttonBreak.Text = "Break";
            this.buttonBreak.Click += new System.EventHandler(this.buttonBreak_Click);
            // 
            // tbBytesSent
            // 
            this.tbBytesSent.Location = new System.Drawing.Point(112, 40);
            this.tbBytesSent.Name = "tbBytesSent";
            this.tbBytesSent.ReadOnly = true;
            this.tbBytesSent.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tbBytesSent.Size = new System.Drawing.Size(64, 21);
            this.tbBytesSent.TabIndex = 46;
            this.tbBytesSent.Text = "";
            // 
            // tbBytesToSend
            // 
            this.tbBytesToSend.Location = new System.Drawing.Point(112, 16);
            this.tbBytesToSend.Name = "tbBytesToSend";
            this.tbBytesToSend.ReadOnly = true;
            this.tbBytesToSend.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tbBytesToSend.Size = new System.Drawing.Size(64, 21);
            this.tbBytesToSend.TabIndex = 45;
            this.tbBytesToSend.Text = "";
            // 
            // tbMsgConfirmed
            // 
            this.tbMsgConfirmed.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.tbMsgConfirmed.Location = new System.Drawing.Point(152, 64);
            this.tbMsgConfirmed.Name = "tbMsgConfirmed";
            this.tbMsgConfirmed.ReadOnly = true;
            this.tbMsgConfirmed.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tbMsgConfirmed.Size = new System.Drawing.Size(24, 21);
            this.tbMsgConfirmed.TabIndex = 44;
            this.tbMsgConfirmed.Text = "";
            // 
            // tbMsgSent
            // 
            this.tbMsgSent.Location = new System.Drawing.Point(152, 40);
            this.tbMsgSent.Name = "tbMsgSent";
            this.tbMsgSent.ReadOnly = true;
            this.tbMsgSent.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tbMsgSent.Size = new System.Drawing.Size(24, 21);
            this.tbMsgSent.TabIndex = 43;
            this.tbMsgSent.Text = "";
            // 
            // tbMsgToSend
            // 
            this.tbMsgToSend.Location = new System.Drawing.Point(152, 16);
            this.tbMsgToSend.Name = "tbMsgToSend";
            this.tbMsgToSend.ReadOnly = true;
            this.tbMsgToSend.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tbMsgToSend.Size = new System.Drawing.Size(24, 21);
            this.tbMsgToSend.TabIndex = 42;
            this.tbMsgToSend.Text = "";
            // 
            // tbBytesRecvd
            // 
            this.tbBytesRecvd.Location = new System.Drawing.Point(112, 40);
            this.tbBytesRecvd.Name = "tbBytesRecvd";
            this.tbBytesRecvd.ReadOnly = true;
            this.tbBytesRecvd.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tbBytesRecvd.Size = new System.Drawing.Size(64, 21);
            this.tbBytesRecvd.TabIndex = 48;
            this.tbBytesRecvd.Text = "";
            // 
            // tbBytesToRcv
            // 
            this.tbBytesToRcv.Location = new System.Drawing.Point(112, 16);
            this.tbBytesToRcv.Name = "tbBytesToRcv";
            this.tbBytesToRcv.ReadOnly = true;
            this.tbBytesToRcv.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tbBytesToRcv.Size = new System.Drawing.Size(64, 21);
            this.tbBytesToRcv.TabIndex = 47;
            this.tbBytesToRcv.Text = "";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(0, 0);
            this.label4.Name = "label4";
            this.label4.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tabControl1);
            this.panel1.Controls.Add(this.buttonBreak);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(258, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(208, 383);
            this.panel1.TabIndex = 54;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageTransfer);
            this.tabControl1.Controls.Add(this.tabPageUncompr);
            this.tabControl1.Location = new System.Drawing.Point(0, 24);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(208, 360);
            this.tabControl1.TabIndex = 55;
            // 
            // tabPageTransfer
            // 
            this.tabPageTransfer.Controls.Add(this.groupBox4);
            this.tabPageTransfer.Controls.Add(this.groupBox3);
            this.tabPageTransfer.Controls.Add(this.groupBox2);
            this.tabPageTransfer.Controls.Add(this.groupBox1);
            this.tabPageTransfer.Location = new System.Drawing.Point(4, 22);
            this.tabPageTransfer.Name = "tabPageTransfer";
            this.tabPageTransfer.Size = new System.Drawing.Size(200, 334);
            this.tabPageTransfer.TabIndex = 0;
            this.tabPageTransfer.Text = ((string)(resources.GetValue("tabPageTransfer.Text", typeof(string))));
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label12);
            this.groupBox4.Controls.Add(this.label11);
            this.groupBox4.Controls.Add(this.tbBytesRecvd);
            this.groupBox4.Controls.Add(this.tbBytesToRcv);
            this.groupBox4.Controls.Add(this.progressBarRcv);
            this.groupBox4.Location = new System.Drawing.Point(8, 240);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(184, 88);
            this.groupBox4.TabIndex = 53;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = ((string)(resources.GetValue("groupBoxBytes.Text", typeof(string))));
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(8, 40);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(88, 16);
            this.label12.TabIndex = 50;
            this.label12.Text = ((string)(resources.GetValue("labelRecvd.Text", typeof(string))));
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(8, 16);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(88, 16);
            this.label11.TabIndex = 49;
            this.label11.Text = ((string)(resources.GetValue("labelToRecv.Text", typeof(string))));
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.labelRecvd);
            this.groupBox3.Controls.Add(this.labelToRecv);
            this.groupBox3.Controls.Add(this.textBoxMsgsToRcv);
            this.groupBox3.Controls.Add(this.textBoxMsgsRecvd);
            this.groupBox3.Location = new System.Drawing.Point(8, 176);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(184, 64);
            this.groupBox3.TabIndex = 52;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = ((string)(resources.GetValue("groupBoxMessages.Text", typeof(string))));
            // 
            // labelRecvd
            // 
            this.labelRecvd.Location = new System.Drawing.Point(8, 40);
            this.labelRecvd.Name = "labelRecvd";
            this.labelRecvd.Size = new System.Drawing.Size(100, 16);
            this.labelRecvd.TabIndex = 42;
            this.labelRecvd.Text = ((string)(resources.GetValue("labelRecvd.Text", typeof(string))));
            // 
            // labelToRecv
            // 
            this.labelToRecv.Location = new System.Drawing.Point(8, 16);
            this.labelToRecv.Name = "labelToRecv";
            this.labelToRecv.Size = new System.Drawing.Size(100, 16);
            this.labelToRecv.TabIndex = 41;
            this.labelToRecv.Text = ((string)(resources.GetValue("labelToRecv.Text", typeof(string))));
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.tbBytesToSend);
            this.groupBox2.Controls.Add(this.tbBytesSent);
            this.groupBox2.Controls.Add(this.progressBarSnd);
            this.groupBox2.Location = new System.Drawing.Point(8, 88);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(184, 88);
            this.groupBox2.TabIndex = 50;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = ((string)(resources.GetValue("groupBoxBytes.Text", typeof(string))));
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(8, 40);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(100, 16);
            this.label7.TabIndex = 48;
            this.label7.Text = ((string)(resources.GetValue("labelSent.Text", typeof(string))));
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 16);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(72, 16);
            this.label6.TabIndex = 47;
            this.label6.Text = ((string)(resources.GetValue("labelToSend.Text", typeof(string))));
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelSentConfirmed);
            this.groupBox1.Controls.Add(this.labelSent);
            this.groupBox1.Controls.Add(this.labelToSend);
            this.groupBox1.Controls.Add(this.tbMsgToSend);
            this.groupBox1.Controls.Add(this.tbMsgSent);
            this.groupBox1.Controls.Add(this.tbMsgConfirmed);
            this.groupBox1.Location = new System.Drawing.Point(8, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(184, 88);
            this.groupBox1.TabIndex = 49;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = ((string)(resources.GetValue("groupBoxMessages.Text", typeof(string))));
            // 
            // labelSentConfirmed
            // 
            this.labelSentConfirmed.Location = new System.Drawing.Point(8, 64);
            this.labelSentConfirmed.Name = "labelSentConfirmed";
            this.labelSentConfirmed.Size = new System.Drawing.Size(100, 16);
            this.labelSentConfirmed.TabIndex = 47;
            this.labelSentConfirmed.Text = ((string)(resources.GetValue("labelSentConfirmed.Text", typeof(string))));
            // 
            // labelSent
            // 
            this.labelSent.Location = new System.Drawing.Point(8, 40);
            this.labelSent.Name = "labelSent";
            this.labelSent.Size = new System.Drawing.Size(100, 16);
            this.labelSent.TabIndex = 46;
            this.labelSent.Text = ((string)(resources.GetValue("labelSent.Text", typeof(string))));
            // 
            // labelToSend
            // 
            this.labelToSend.Location = new System.Drawing.Point(8, 16);
            this.labelToSend.Name = "labelToSend";
            this.labelToSend.Size = new System.Drawing.Size(120, 16);
            this.labelToSend.TabIndex = 45;
            this.labelToSend.Text = ((string)(resources.GetValue("labelToSend.Text", typeof(string))));
            // 
            // tabPageUncompr
            // 
            this.tabPageUncompr.Controls.Add(this.groupBox5);
            this.tabPageUncompr.Controls.Add(this.groupBox6);
            this.tabPageUncompr.Location = new System.Drawing.Point(4, 22);
            this.tabPageUncompr.Name = "tabPageUncompr";
            this.tabPageUncompr.Size = new System.Drawing.Size(200, 334);
            this.tabPageUncompr.TabIndex = 1;
            this.tabPageUncompr.Text = ((string)(resources.GetValue("tabPageUncompr.Text", typeof(string))));
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.label1);
            this.groupBox5.Controls.Add(this.label8);
            this.groupBox5.Controls.Add(this.tbBytesToUncompr);
            this.groupBox5.Controls.Add(this.tbBytesUncomprd);
            this.groupBox5.Controls.Add(this.progressBarUncompr);
            this.groupBox5.Location = new System.Drawing.Point(8, 80);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(184, 88);
            this.groupBox5.TabIndex = 55;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = ((string)(resources.GetValue("groupBoxBytes.Text", typeof(string))));
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 16);
            this.label1.TabIndex = 50;
            this.label1.Text = ((string)(resources.GetValue("labelUncompresed.Text", typeof(string))));
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(8, 16);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(88, 16);
            this.label8.TabIndex = 49;
            this.label8.Text = ((string)(resources.GetValue("labelToUncompr.Text", typeof(string))));
            // 
            // tbBytesToUncompr
            // 
            this.tbBytesToUncompr.Location = new System.Drawing.Point(112, 16);
            this.tbBytesToUncompr.Name = "tbBytesToUncompr";
            this.tbBytesToUncompr.ReadOnly = true;
            this.tbBytesToUncompr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tbBytesToUncompr.Size = new System.Drawing.Size(64, 21);
            this.tbBytesToUncompr.TabIndex = 50;
            this.tbBytesToUncompr.Text = "";
            // 
            // tbBytesUncomprd
            // 
            this.tbBytesUncomprd.Location = new System.Drawing.Point(112, 40);
            this.tbBytesUncomprd.Name = "tbBytesUncomprd";
            this.tbBytesUncomprd.ReadOnly = true;
            this.tbBytesUncomprd.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tbBytesUncomprd.Size = new System.Drawing.Size(64, 21);
            this.tbBytesUncomprd.TabIndex = 51;
            this.tbBytesUncomprd.Text = "";
            // 
            // progressBarUncompr
            // 
            this.progressBarUncompr.Location = new System.Drawing.Point(8, 64);
            this.progressBarUncompr.Name = "progressBarUncompr";
            this.progressBarUncompr.Size = new System.Drawing.Size(168, 16);
            this.progressBarUncompr.TabIndex = 26;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.labelUncompresed);
            this.groupBox6.Controls.Add(this.labelToUncompr);
            this.groupBox6.Controls.Add(this.tbMsgToUncompr);
            this.groupBox6.Controls.Add(this.tbMsgUncomprd);
            this.groupBox6.Location = new System.Drawing.Point(8, 8);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(184, 64);
            this.groupBox6.TabIndex = 54;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = ((string)(resources.GetValue("groupBoxMessages.Text", typeof(string))));
            // 
            // labelUncompresed
            // 
            this.labelUncompresed.Location = new System.Drawing.Point(8, 40);
            this.labelUncompresed.Name = "labelUncompresed";
            this.labelUncompresed.Size = new System.Drawing.Size(100, 16);
            this.labelUncompresed.TabIndex = 42;
            this.labelUncompresed.Text = ((string)(resources.GetValue("labelUncompresed.Text", typeof(string))));
            // 
            // labelToUncompr
            // 
            this.labelToUncompr.Location = new System.Drawing.Point(8, 16);
            this.labelToUncompr.Name = "labelToUncompr";
            this.labelToUncompr.Size = new System.Drawing.Size(100, 16);
            this.labelToUncompr.TabIndex = 41;
            this.labelToUncompr.Text = ((string)(resources.GetValue("labelToUncompr.Text", typeof(string))));
            // 
            // tbMsgToUncompr
            // 
            this.tbMsgToUncompr.Location = new System.Drawing.Point(152, 16);
            this.tbMsgToUncompr.Name = "tbMsgToUncompr";
            this.tbMsgToUncompr.ReadOnly = true;
            this.tbMsgToUncompr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tbMsgToUncompr.Size = new System.Drawing.Size(24, 21);
            this.tbMsgToUncompr.TabIndex = 45;
            this.tbMsgToUncompr.Text = "";
            // 
            // tbMsgUncomprd
            // 
            this.tbMsgUncomprd.Location = new System.Drawing.Point(152, 40);
            this.tbMsgUncomprd.Name = "tbMsgUncomprd";
            this.tbMsgUncomprd.ReadOnly = true;
            this.tbMsgUncomprd.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tbMsgUncomprd.Size = new System.Drawing.Size(24, 21);
            this.tbMsgUncomprd.TabIndex = 46;
            this.tbMsgUncomprd.Text = "";
            // 
            // rtextBoxStatus
            // 
            this.rtextBoxStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtextBoxStatus.Location = new System.Drawing.Point(0, 0);
            this.rtextBoxStatus.Name = "rtextBoxStatus";
            this.rtextBoxStatus.Size = new System.Drawing.Size(258, 383);
            this.rtextBoxStatus.TabIndex = 57;
            this.rtextBoxStatus.Text = "";
            // 
            // Stat
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(466, 383);
            this.Controls.Add(this.rtextBoxStatus);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources_1.GetObject("$this.Icon")));
            this.Name = "Stat";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = ((string)(resources.GetValue("dlgStat.Text", typeof(string))));
            this.TopMost = true;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Stat_Closing);
            this.Load += new System.EventHandler(this.Stat_Load);
            this.panel1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPageTransfer.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.tabPageUncompr.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void buttonBreak_Click(object sender, System.EventArgs e)
		{
			Break = true;
		}
		/// <summary>
		/// This shows a modal OK box with an exclamation icon and a fixed caption, and needs no
		/// Stat instance.
		/// </summary>
		public static void Mbox( string buf)
		{
			MessageBox.Show( buf, "FleetMail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
		}

		private void Stat_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			
		}

        private void Stat_Load(object sender, EventArgs e)
        {
             // With a 1920 by 1040 working area and a 480 by 420 form, the window is placed at
             // (1440, 620), the bottom-right corner.
             SetDesktopLocation(Screen.PrimaryScreen.WorkingArea.Width - this.Width, Screen.PrimaryScreen.WorkingArea.Height - this.Height);
        }
    }

	/// <summary>
	/// This is a plain holder with public fields. changedMode starts at -1, unlike mode and size,
	/// which default to 0.
	/// </summary>
	public class MsgItemInf
	{
		public String ID = "";

		public int     changedMode = -1;
		public int     mode;
		public int     size;
		
		public MsgItemInf()
		{
		}
	}
}
