using System.Windows.Forms;
using System.Drawing;

namespace mailer
{
	/// <summary>
	/// Summary description for ConnLog.
	/// </summary>
	public class ConnLog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Public so the owner can write log text into it; lines are not wrapped and both scroll
		/// bars are shown.
		/// </summary>
		public System.Windows.Forms.TextBox tbLogText;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ConnLog()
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
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ConnLog));
            this.tbLogText = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // tbLogText
            // 
            this.tbLogText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbLogText.Location = new System.Drawing.Point(0, 0);
            this.tbLogText.Multiline = true;
            this.tbLogText.Name = "tbLogText";
            this.tbLogText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbLogText.Size = new System.Drawing.Size(576, 573);
            this.tbLogText.TabIndex = 0;
            this.tbLogText.Text = "";
            this.tbLogText.WordWrap = false;
            // 
            // ConnLog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(576, 573);
            this.Controls.Add(this.tbLogText);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ConnLog";
            this.ResumeLayout(false);

		}
		#endregion
	}
}
