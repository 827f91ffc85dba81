using System;
using System.Drawing;
using System.Configuration;
using System.Windows.Forms;

namespace AddressBookDll
{
	/// <summary>
	/// New-group dialog; the caller reads NameGr after OK.
	/// </summary>
	public class AddGroup : System.Windows.Forms.Form
	{
		public string NameGr = "";
		public Label lblGroupName;
		public TextBox txtName;
		public Button btnOK;
		public Button btnCancel;

		public AddGroup()
		{
			AppSettingsReader configurationAppSettings = new AppSettingsReader();
			this.lblGroupName = new Label();
			this.txtName = new TextBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.lblGroupName.Location = new Point(8, 11);
			this.lblGroupName.Size = new Size(80, 16);
			this.lblGroupName.Text = ((string)(configurationAppSettings.GetValue("lblGroupName.Text", typeof(string))));
			this.txtName.Location = new Point(90, 8);
			this.txtName.Size = new Size(180, 20);
			this.btnOK.Location = new Point(114, 40);
			this.btnOK.Text = ((string)(configurationAppSettings.GetValue("btnOK.Text", typeof(string))));
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(195, 40);
			this.btnCancel.Text = ((string)(configurationAppSettings.GetValue("btnCancel.Text", typeof(string))));
			this.Controls.AddRange(new Control[] { this.lblGroupName, this.txtName, this.btnOK, this.btnCancel });
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(280, 72);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "AddGroup";
			this.Text = ((string)(configurationAppSettings.GetValue("AddGroup.Text", typeof(string))));
			this.ResumeLayout(false);
		}

		public void btnOK_Click(object sender, System.EventArgs e)
		{
			NameGr = txtName.Text.Trim();
			DialogResult = DialogResult.OK;
		}
	}
}
