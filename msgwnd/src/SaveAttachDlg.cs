/*
 * A modal dialog lists a message's attachments, lets the user pick some of them and a folder, and
 * saves the picked ones. The caller fills MsgInf and calls DisplyMsgAttach before showing the
 * dialog. Save marks the chosen parts with doSave and passes MsgInf to msgWork.SaveAttaches.
 * Captions are read from application settings.
 */
namespace msgwnd
{
    using System;
    using System.ComponentModel;
    using System.Configuration;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Zaldebex;

    public class SaveAttachDlg : Form
    {
        private System.ComponentModel.Container components = null;
        private Button btnBrowse;
        private Button btnCancel;
        private Button btnSave;
        /// <summary>
        /// The caller must replace this before DisplyMsgAttach. Its bprtArr parts carry the doSave
        /// flags that SaveAttaches acts on.
        /// </summary>
        public Zaldebex.MsgInfo MsgInf = new Zaldebex.MsgInfo(null);
        public Zaldebex.MsgWork msgWork = new Zaldebex.MsgWork();
        public ListBox lbAttaches;
        private Label labAttachments;
        private Label lblSaveToFolder;
        private FolderBrowserDialog fldBrowseDlg;
        private TextBox tbPath;

        public SaveAttachDlg()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.Configuration.AppSettingsReader appSetting = new System.Configuration.AppSettingsReader();
            this.lbAttaches = new System.Windows.Forms.ListBox();
            this.labAttachments = new System.Windows.Forms.Label();
            this.tbPath = new System.Windows.Forms.TextBox();
            this.lblSaveToFolder = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.fldBrowseDlg = new System.Windows.Forms.FolderBrowserDialog();
            base.SuspendLayout();
            this.lbAttaches.Location = new System.Drawing.Point(8, 0x60);
            this.lbAttaches.Name = "lbAttaches";
            this.lbAttaches.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbAttaches.Size = new System.Drawing.Size(0xd8, 0xad);
            this.lbAttaches.TabIndex = 2;
            this.labAttachments.Location = new System.Drawing.Point(8, 0x48);
            this.labAttachments.Name = "labAttachments";
            this.labAttachments.Size = new System.Drawing.Size(0xd0, 0x10);
            this.labAttachments.TabIndex = 1;
            this.labAttachments.Text = ((string)appSetting.GetValue("labAttachments.Text", typeof(string)));
            this.tbPath.Location = new System.Drawing.Point(8, 40);
            this.tbPath.Name = "tbPath";
            this.tbPath.Size = new System.Drawing.Size(0xd8, 0x15);
            this.tbPath.TabIndex = 1;
            this.tbPath.Text = "";
            this.lblSaveToFolder.Location = new System.Drawing.Point(8, 0x10);
            this.lblSaveToFolder.Name = "lblSaveToFolder";
            this.lblSaveToFolder.Size = new System.Drawing.Size(0x88, 0x10);
            this.lblSaveToFolder.TabIndex = 3;
            this.lblSaveToFolder.Text = ((string)appSetting.GetValue("lblSaveToFolder.Text", typeof(string)));
            this.btnBrowse.Location = new System.Drawing.Point(160, 8);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(0x40, 0x17);
            this.btnBrowse.TabIndex = 0;
            this.btnBrowse.Text = ((string)appSetting.GetValue("btnBrowse.Text", typeof(string)));
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
            this.btnSave.Location = new System.Drawing.Point(8, 0x120);
            this.btnSave.Name = "btnSave";
            this.btnSave.TabIndex = 3;
            this.btnSave.Text = ((string)appSetting.GetValue("btnSave.Text", typeof(string)));
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(0x98, 0x120);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = ((string)appSetting.GetValue("btnCancel.Text", typeof(string)));
            base.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            base.ClientSize = new System.Drawing.Size(0xea, 0x145);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.btnSave);
            base.Controls.Add(this.btnBrowse);
            base.Controls.Add(this.lblSaveToFolder);
            base.Controls.Add(this.tbPath);
            base.Controls.Add(this.labAttachments);
            base.Controls.Add(this.lbAttaches);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.Name = "SaveAttachDlg";
            base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = ((string)appSetting.GetValue("SaveAttachDlg.Text", typeof(string)));
            base.Load += new EventHandler(this.SaveAttachDlg_Load);
            base.ResumeLayout(false);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The checks run in order: empty path, missing folder, no selection. Each one shows a
            // message and leaves the dialog open.
            if (this.tbPath.Text.Length < 1)
            {
                MsgWndWork.Mbox("Enter path to save to");
            }
            else if (!Directory.Exists(this.tbPath.Text))
            {
                MsgWndWork.Mbox("Path not exist");
            }
            else
            {
                int num = this.lbAttaches.SelectedIndices.Count;
                if (num < 1)
                {
                    MsgWndWork.Mbox("Not selected any attachment");
                }
                else
                {
                    int num2 = 0;
                    // A first part named "+++alt.html" (any case) is not listed, so list rows are
                    // shifted by one. With that part present, selecting rows 0 and 2 flags parts 1
                    // and 3.
                    if (string.Compare(this.MsgInf.bprtArr.GetItem(0).attachName, "+++alt.html", true) == 0)
                    {
                        num2 = 1;
                    }
                    for (int i = 0; i < num; i++)
                    {
                        int index = this.lbAttaches.SelectedIndices[i];
                        index += num2;
                        if (index <= this.MsgInf.bprtArr.GetCount())
                        {
                            this.MsgInf.bprtArr.GetItem(index).doSave = true;
                        }
                    }
                    this.msgWork.SaveAttaches(ref this.MsgInf, this.tbPath.Text, true, false);
                    // The dialog closes only after the flagged parts have been handed to
                    // SaveAttaches.
                    base.Close();
                }
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // The path box changes only when the folder picker returns OK.
            if (this.fldBrowseDlg.ShowDialog() == DialogResult.OK)
            {
                this.tbPath.Text = this.fldBrowseDlg.SelectedPath;
            }
        }

        public void DisplyMsgAttach()
        {
            int num2 = 0;
            for (int i = 0; i < this.MsgInf.bprtArr.GetCount(); i = i + 1)
            {
                // Only part 0 can be skipped here, which matches the offset used when saving. Each
                // listed part has its doSave cleared and is selected as it is added.
                if ((i != 0) || string.Compare(this.MsgInf.bprtArr.GetItem(i).attachName, "+++alt.html", true) != 0)
                {
                    this.MsgInf.bprtArr.GetItem(i).doSave = false;
                    this.lbAttaches.Items.Add(this.MsgInf.bprtArr.GetItem(i).attachName);
                    this.lbAttaches.SelectedIndex = num2++;
                }
            }
        }

        /// <summary>
        /// The list is not filled on load. It comes from DisplyMsgAttach.
        /// </summary>
        private void SaveAttachDlg_Load(object sender, EventArgs e)
        {
        }
    }
}
