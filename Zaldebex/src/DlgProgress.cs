/*
 * Shows uncompress progress in a fixed, topmost dialog with two read-only count boxes and a
 * progress bar. Callers step the bar with SetProgr, set it from received amounts with
 * SetRcvdProgr, and show the uncompressed count with SetUncompressed.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Configuration;

namespace Zaldebex
{
	public class DlgProgress : System.Windows.Forms.Form
	{
		private void ComprProgress_Move(object sender, System.EventArgs e)
		{
		}

		public DlgProgress()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Configuration.AppSettingsReader resources = new System.Configuration.AppSettingsReader();
			this.prgrBar = new System.Windows.Forms.ProgressBar();
			this.lblFilesToUncompr = new System.Windows.Forms.Label();
			this.tbFilesToUncompr = new System.Windows.Forms.TextBox();
			this.tbUncompressed = new System.Windows.Forms.TextBox();
			this.lblFilesUncompressed = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// prgrBar
			// 
			this.prgrBar.Location = new System.Drawing.Point(16, 72);
			this.prgrBar.Name = "prgrBar";
			this.prgrBar.Size = new System.Drawing.Size(248, 23);
			this.prgrBar.TabIndex = 0;
			// 
			// lblFilesToUncompr
			// 
			this.lblFilesToUncompr.Location = new System.Drawing.Point(16, 16);
			this.lblFilesToUncompr.Name = "lblFilesToUncompr";
			this.lblFilesToUncompr.Size = new System.Drawing.Size(136, 16);
			this.lblFilesToUncompr.TabIndex = 1;
			this.lblFilesToUncompr.Text = ((string)(resources.GetValue("lblFilesToUncompr.Text", typeof(string))));
			this.lblFilesToUncompr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbFilesToUncompr
			// 
			this.tbFilesToUncompr.Location = new System.Drawing.Point(216, 16);
			this.tbFilesToUncompr.Name = "tbFilesToUncompr";
			this.tbFilesToUncompr.ReadOnly = true;
			this.tbFilesToUncompr.Size = new System.Drawing.Size(48, 20);
			this.tbFilesToUncompr.TabIndex = 2;
			this.tbFilesToUncompr.Text = "";
			// 
			// tbUncompressed
			// 
			this.tbUncompressed.Location = new System.Drawing.Point(216, 40);
			this.tbUncompressed.Name = "tbUncompressed";
			this.tbUncompressed.ReadOnly = true;
			this.tbUncompressed.Size = new System.Drawing.Size(48, 20);
			this.tbUncompressed.TabIndex = 4;
			this.tbUncompressed.Text = "";
			// 
			// lblFilesUncompressed
			// 
			this.lblFilesUncompressed.Location = new System.Drawing.Point(16, 40);
			this.lblFilesUncompressed.Name = "lblFilesUncompressed";
			this.lblFilesUncompressed.Size = new System.Drawing.Size(136, 16);
			this.lblFilesUncompressed.TabIndex = 3;
			this.lblFilesUncompressed.Text = ((string)(resources.GetValue("lblFilesUncompressed.Text", typeof(string))));
			this.lblFilesUncompressed.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// DlgProgress
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(274, 111);
			this.Controls.Add(this.tbUncompressed);
			this.Controls.Add(this.lblFilesUncompressed);
			this.Controls.Add(this.tbFilesToUncompr);
			this.Controls.Add(this.lblFilesToUncompr);
			this.Controls.Add(this.prgrBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "DlgProgress";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ComprProgress";
			this.TopMost = true;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ComprProgress_Closing);
			this.Move += new System.EventHandler(this.ComprProgress_Move);
			this.ResumeLayout(false);

		}
#endregion

		private void ComprProgress_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		public void SetProgr(int cnt)
	 	{
			if (cnt > 0)
			{	 
				prgrBar.PerformStep();
				// Handles pending window messages so the dialog can repaint before returning to
				// the caller.
				Application.DoEvents();
			}
		}	
		
		public void SetRcvdProgr(int cnt)
	 	{
			if (cnt > 0)
			{	 
				// Amounts count from CutVal, the bar value saved by the last -1 call. For example,
				// CutVal 40 and cnt 25 give 65, capped at Maximum.
				int val = CutVal + cnt;
				
				if (val < prgrBar.Maximum)
				{	
					prgrBar.Value = val;
				}	
				else
				{
					prgrBar.Value = prgrBar.Maximum;
				}						
			}
			else if (cnt == -1)
			{
				// A -1 saves the current value as the new base; zero or other negatives change
				// nothing.
				CutVal = prgrBar.Value;
			}
		}	
		
		public void SetUncompressed(int cnt)
	 	{
			tbUncompressed.Text = cnt.ToString();
			Application.DoEvents();
		}	
		
		public System.Windows.Forms.ProgressBar prgrBar;
		public System.Windows.Forms.Label lblFilesToUncompr;
		public System.Windows.Forms.TextBox tbFilesToUncompr;
		public System.Windows.Forms.Label lblFilesUncompressed;
		public System.Windows.Forms.TextBox tbUncompressed;
        private System.ComponentModel.Container components = null;

		public bool comprdone;
		public int CutVal;
	}
}
