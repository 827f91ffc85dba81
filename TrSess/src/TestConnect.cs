using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace TrSess
{
	/// <summary>
	/// Trace window of a test connection: one time-stamped line per step.
	/// </summary>
	public class TestConnect : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBoxStatus;

		public TestConnect()
		{
			this.textBoxStatus = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			this.textBoxStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxStatus.Multiline = true;
			this.textBoxStatus.ReadOnly = true;
			this.textBoxStatus.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBoxStatus.Name = "textBoxStatus";
			this.ClientSize = new System.Drawing.Size(560, 360);
			this.Controls.Add(this.textBoxStatus);
			this.Name = "TestConnect";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.ResumeLayout(false);
		}

		public void AddStatusTxt(string Buf)
		{
			string strDate = DateTime.Now.ToString("T", DateTimeFormatInfo.InvariantInfo);
			this.textBoxStatus.AppendText(strDate + " - " + Buf + "\r\n");
			// Repaints now, because the session runs on this thread.
			this.textBoxStatus.Update();
		}
	}
}
