using System;
using System.Drawing;
using System.Configuration;
using System.Windows.Forms;

namespace AddressBookDll
{
	/// <summary>
	/// Contact dialog: name, phone, fax, company and the list of addresses. The caller reads the
	/// public fields and lstemail after OK; FIO is neither shown nor returned.
	/// </summary>
	public class ContactForm : System.Windows.Forms.Form
	{
		public string name = "";
		public string phone = "";
		public string fax = "";
		public string company = "";
		public ListView lstemail;
		public TextBox txtName;
		public TextBox txtPhone;
		public TextBox txtFax;
		public TextBox txtCompany;
		public TextBox txtEmail;
		public Button btnAddEmail;
		public Button btnDelEmail;
		public Button btnOK;
		public Button btnCancel;

		public ContactForm()
		{
			InitializeComponent();
		}

		public ContactForm(AddrContact contact) : this()
		{
			txtName.Text = contact.Name;
			txtPhone.Text = contact.Phone;
			txtFax.Text = contact.Fax;
			txtCompany.Text = contact.Company;
			if (contact.Emails != null)
			{
				foreach (string email in contact.Emails) lstemail.Items.Add(email);
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			AppSettingsReader configurationAppSettings = new AppSettingsReader();
			this.SuspendLayout();
			this.txtName = AddField(configurationAppSettings, "lblContName.Text", 8);
			this.txtPhone = AddField(configurationAppSettings, "lblContPhone.Text", 34);
			this.txtFax = AddField(configurationAppSettings, "lblContFax.Text", 60);
			this.txtCompany = AddField(configurationAppSettings, "lblContCompany.Text", 86);
			this.txtEmail = AddField(configurationAppSettings, "lblContEmail.Text", 112);
			this.txtEmail.Width = 150;
			this.btnAddEmail = AddButton(configurationAppSettings, "btnContAddEmail.Text", 254, 110);
			this.btnAddEmail.Click += new System.EventHandler(this.btnAddEmail_Click);
			this.btnDelEmail = AddButton(configurationAppSettings, "btnContDelEmail.Text", 254, 140);
			this.btnDelEmail.Click += new System.EventHandler(this.btnDelEmail_Click);
			// 
			// lstemail
			// 
			this.lstemail = new ListView();
			this.lstemail.Location = new Point(96, 140);
			this.lstemail.Size = new Size(150, 90);
			this.lstemail.View = View.List;
			this.lstemail.Name = "lstemail";
			this.Controls.Add(this.lstemail);
			this.btnOK = AddButton(configurationAppSettings, "btnOK.Text", 96, 240);
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnCancel = AddButton(configurationAppSettings, "btnCancel.Text", 176, 240);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			// 
			// ContactForm
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(340, 272);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "ContactForm";
			this.Text = ((string)(configurationAppSettings.GetValue("ContactForm.Text", typeof(string))));
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Adds a caption label and a text box on one row at y.
		/// </summary>
		private TextBox AddField(AppSettingsReader cfg, string key, int y)
		{
			Label lbl = new Label();
			lbl.Location = new Point(8, y + 3);
			lbl.Size = new Size(86, 16);
			lbl.Text = ((string)(cfg.GetValue(key, typeof(string))));
			TextBox txt = new TextBox();
			txt.Location = new Point(96, y);
			txt.Size = new Size(236, 20);
			this.Controls.Add(lbl);
			this.Controls.Add(txt);
			return txt;
		}

		private Button AddButton(AppSettingsReader cfg, string key, int x, int y)
		{
			Button btn = new Button();
			btn.Location = new Point(x, y);
			btn.Size = new Size(76, 23);
			btn.Text = ((string)(cfg.GetValue(key, typeof(string))));
			this.Controls.Add(btn);
			return btn;
		}

		private void btnAddEmail_Click(object sender, System.EventArgs e)
		{
			if (txtEmail.Text.Trim().Length > 0)
			{
				lstemail.Items.Add(txtEmail.Text.Trim());
				txtEmail.Text = "";
			}
		}

		private void btnDelEmail_Click(object sender, System.EventArgs e)
		{
			while (lstemail.SelectedItems.Count > 0) lstemail.Items.Remove(lstemail.SelectedItems[0]);
		}

		/// <summary>
		/// An address still in the box is added first. The lists read Emails[0], so a contact
		/// without an address is not accepted.
		/// </summary>
		public void btnOK_Click(object sender, System.EventArgs e)
		{
			btnAddEmail_Click(sender, e);
			if (lstemail.Items.Count == 0) return;
			name = txtName.Text;
			phone = txtPhone.Text;
			fax = txtFax.Text;
			company = txtCompany.Text;
			DialogResult = DialogResult.OK;
		}
	}
}
