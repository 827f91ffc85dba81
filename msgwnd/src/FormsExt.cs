/*
 * Three Windows Forms dialogs sit here, and each reads its captions from application settings
 * through AppSettingsReader. WndFont lets the user pick an installed font family, a size and
 * whether the font applies to the current or all messages, handing the family name in and out
 * through FntName. It also carries a static message-box helper. SelAddr shows a multi-select
 * address list. ComprProgr is a topmost progress window that is stepped by the caller and will not
 * close until comprdone is set.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;

namespace msgwnd
{
    /// <summary>
    /// Callers exchange data with this dialog through its public fields: FntName, the two combo
    /// boxes and the two radio buttons.
    /// </summary>
    public class WndFont : Form
    {
        public ComboBox cmbFonts;
        private Label lblFontName;
        /// <summary>
        /// Unlike cmbFonts, this box keeps the default editable style, so the user may type a size
        /// that is not in the list. The listed sizes are stored as strings.
        /// </summary>
        public ComboBox cmbFontSize;
        private Label lblFontSize;
        private Button btnOK;
        private Button btnCancel;
        /// <summary>
        /// The current-message button starts checked, and both buttons share the form as container,
        /// so exactly one of them is checked.
        /// </summary>
        public RadioButton radBtnApplyFontCurrMsg;
        public RadioButton radBtnApplyFontAllMsg;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            AppSettingsReader resources = new AppSettingsReader();
            cmbFonts = new ComboBox();
            lblFontName = new Label();
            cmbFontSize = new ComboBox();
            lblFontSize = new Label();
            btnOK = new Button();
            btnCancel = new Button();
            radBtnApplyFontCurrMsg = new RadioButton();
            radBtnApplyFontAllMsg = new RadioButton();
            SuspendLayout();
            //
            //cmbFonts
            //
            cmbFonts.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbFonts.FormattingEnabled = true;
            cmbFonts.Location = new Point(5, 87);
            cmbFonts.Name = "cmbFonts";
            cmbFonts.Size = new Size(292, 21);
            cmbFonts.TabIndex = 0;
            //
            //lblFontName
            //
            lblFontName.AutoSize = true;
            lblFontName.Location = new Point(5, 66);
            lblFontName.Name = "lblFontName";
            lblFontName.Size = new Size(59, 13);
            lblFontName.TabIndex = 1;
            lblFontName.Text = (string) resources.GetValue("lblFontName.Text", typeof(string));
            //
            //cmbFontSize
            //
            cmbFontSize.FormattingEnabled = true;
            cmbFontSize.Items.AddRange(new object[]
            {
                "8",
                "9",
                "10",
                "11",
                "12",
                "14",
                "16",
                "18",
                "20"
            });
            cmbFontSize.Location = new Point(135, 122);
            cmbFontSize.Name = "cmbFontSize";
            cmbFontSize.Size = new Size(49, 21);
            cmbFontSize.TabIndex = 2;
            //
            //lblFontSize
            //
            lblFontSize.AutoSize = true;
            lblFontSize.Location = new Point(5, 125);
            lblFontSize.Name = "lblFontSize";
            lblFontSize.Size = new Size(48, 13);
            lblFontSize.TabIndex = 3;
            lblFontSize.Text = (string) resources.GetValue("lblFontSize.Text", typeof(string));
            //
            //btnOK
            //
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(5, 161);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 4;
            btnOK.Text = (string) resources.GetValue("btnOK.Text", typeof(string));
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            //
            //btnCancel
            //
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(222, 161);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 5;
            btnCancel.Text = (string) resources.GetValue("btnCancel.Text", typeof(string));
            btnCancel.UseVisualStyleBackColor = true;
            //
            //radBtnApplyFontCurrMsg
            //
            radBtnApplyFontCurrMsg.AutoSize = true;
            radBtnApplyFontCurrMsg.Checked = true;
            radBtnApplyFontCurrMsg.Location = new Point(15, 12);
            radBtnApplyFontCurrMsg.Name = "radBtnApplyFontCurrMsg";
            radBtnApplyFontCurrMsg.Size = new Size(169, 17);
            radBtnApplyFontCurrMsg.TabIndex = 6;
            radBtnApplyFontCurrMsg.TabStop = true;
            radBtnApplyFontCurrMsg.Text = (string) resources.GetValue("radBtnApplyFontCurrMsg.Text", typeof(string));
            radBtnApplyFontCurrMsg.UseVisualStyleBackColor = true;
            //
            //radBtnApplyFontAllMsg
            //
            radBtnApplyFontAllMsg.AutoSize = true;
            radBtnApplyFontAllMsg.Location = new Point(15, 35);
            radBtnApplyFontAllMsg.Name = "radBtnApplyFontAllMsg";
            radBtnApplyFontAllMsg.Size = new Size(177, 17);
            radBtnApplyFontAllMsg.TabIndex = 7;
            radBtnApplyFontAllMsg.Text = (string) resources.GetValue("radBtnApplyFontAllMsg.Text", typeof(string));
            radBtnApplyFontAllMsg.UseVisualStyleBackColor = true;
            //
            //WndFont
            //
            AutoScaleDimensions = new SizeF(6.0f, 13.0f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(309, 196);
            Controls.Add(radBtnApplyFontAllMsg);
            Controls.Add(radBtnApplyFontCurrMsg);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(lblFontSize);
            Controls.Add(cmbFontSize);
            Controls.Add(lblFontName);
            Controls.Add(cmbFonts);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "WndFont";
            Text = (string) resources.GetValue("WndFont.Text", typeof(string));
            Load += WndFont_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        private IContainer components = null;
        /// <summary>
        /// FntName is used both ways: it is read on Load to preselect a family and overwritten when
        /// OK is clicked.
        /// </summary>
        public string FntName = "";

        public WndFont()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Formatting is applied only for one to four arguments, and only if every placeholder from
        /// {0} up to the argument count appears in the format. For example, Mbox("File {0}
        /// missing", "a.txt") shows "File a.txt missing", while Mbox("File missing", "a.txt") shows
        /// "Not correct format for string [File missing]". The check only tests that each
        /// placeholder is present.
        /// </summary>
        public static void Mbox(string format, params object[] args)
        {
            if (args.Length >= 1)
            {
                if (args.Length == 1)
                {
                    if (format.IndexOf("{0}") >= 0)
                        MessageBox.Show(string.Format(format, args[0]), @"FleetMail", MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation);
                    else
                        MessageBox.Show(string.Format("Not correct format for string [{0}]", format), @"FleetMail",
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    if (args.Length == 2)
                    {
                        if (format.IndexOf("{0}") >= 0 && format.IndexOf("{1}") >= 0)
                            MessageBox.Show(string.Format(format, args[0], args[1]), @"FleetMail", MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);
                        else
                            MessageBox.Show(string.Format("Not correct format for string [{0}]", format), @"FleetMail",
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        if (args.Length == 3)
                        {
                            if (format.IndexOf("{0}") >= 0 && format.IndexOf("{1}") >= 0 && format.IndexOf("{2}") >= 0)
                                MessageBox.Show(string.Format(format, args[0], args[1], args[2]), @"FleetMail",
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            else
                                MessageBox.Show(string.Format("Not correct format for string [{0}]", format), @"FleetMail",
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        else
                        {
                            if (args.Length == 4)
                            {
                                if (format.IndexOf("{0}") >= 0 && format.IndexOf("{1}") >= 0 && format.IndexOf("{2}") >= 0 &&
                                    format.IndexOf("{3}") >= 0)
                                    MessageBox.Show(string.Format(format, args[0], args[1], args[2], args[3]), @"FleetMail",
                                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                else
                                    MessageBox.Show(string.Format("Not correct format for string [{0}]", format), @"FleetMail",
                                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                            else
                                MessageBox.Show(format, @"FleetMail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                }
            }
            else
                MessageBox.Show(format, @"FleetMail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }


        private void WndFont_Load(object sender, EventArgs e)
        {
            // The list is filled from the installed families each time the form loads.
            // FindStringExact matches the whole name without regard to case. An empty or missing
            // FntName leaves nothing selected.
            var fonts = FontFamily.Families;
            foreach (var fnt in fonts) cmbFonts.Items.Add(fnt.Name);
            var idx = cmbFonts.FindStringExact(FntName);
            if (idx >= 0) cmbFonts.SelectedIndex = idx;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Cancel has no handler, so FntName keeps its incoming value on Cancel. If nothing was
            // selected, OK stores an empty string, because a DropDownList with no selection has
            // empty Text.
            FntName = cmbFonts.Text;
        }
    }

    /// <summary>
    /// MultiExtended lets the user extend the selection with Shift and Ctrl. The list contents and
    /// the label text are public for the caller to set.
    /// </summary>
    public class SelAddr : Form
    {
        public ListBox lbAddrList;
        private Button btnOK;
        private Button btnCancel;
        public Label lblSelectAddresses;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private Container components = null;

        public SelAddr()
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            AppSettingsReader resources = new AppSettingsReader();
            lbAddrList = new ListBox();
            btnOK = new Button();
            btnCancel = new Button();
            lblSelectAddresses = new Label();
            SuspendLayout();
            //
            //lbAddrList
            //
            lbAddrList.Location = new Point(0, 40);
            lbAddrList.Name = "lbAddrList";
            lbAddrList.SelectionMode = SelectionMode.MultiExtended;
            lbAddrList.Size = new Size(280, 147);
            lbAddrList.TabIndex = 0;
            //
            //btnOK
            //
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(0, 200);
            btnOK.Name = "btnOK";
            btnOK.TabIndex = 1;
            btnOK.Text = (string) resources.GetValue("btnOK.Text", typeof(string));
            //
            //btnCancel
            //
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(200, 200);
            btnCancel.Name = "btnCancel";
            btnCancel.TabIndex = 2;
            btnCancel.Text = (string) resources.GetValue("btnCancel.Text", typeof(string));
            //
            //lblSelectAddresses
            //
            lblSelectAddresses.Location = new Point(8, 16);
            lblSelectAddresses.Name = "lblSelectAddresses";
            lblSelectAddresses.Size = new Size(192, 16);
            lblSelectAddresses.TabIndex = 3;
            lblSelectAddresses.Text = (string) resources.GetValue("lblSelectAddresses.Text", typeof(string));
            //
            //SelAddr
            //
            AutoScaleBaseSize = new Size(5, 14);
            ClientSize = new Size(280, 229);
            Controls.Add(lblSelectAddresses);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(lbAddrList);
            Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "SelAddr";
            StartPosition = FormStartPosition.CenterParent;
            Text = (string) resources.GetValue("SelAddrDlg.Text", typeof(string));
            ResumeLayout(false);
        }

        #endregion
    }

    /// <summary>
    /// The window starts at a manual position and stays on top.
    /// </summary>
    public class ComprProgr : Form
    {
        public ProgressBar prgrBar;
        private Label lblCompressInProgress;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private Container components = null;

        public bool comprdone = false;

        public ComprProgr()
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            prgrBar = new ProgressBar();
            lblCompressInProgress = new Label();
            SuspendLayout();
            //
            //prgrBar
            //
            prgrBar.Location = new Point(8, 40);
            prgrBar.Name = "prgrBar";
            prgrBar.Size = new Size(272, 24);
            prgrBar.TabIndex = 0;
            //
            //lblCompressInProgress
            //
            lblCompressInProgress.Location = new Point(8, 8);
            lblCompressInProgress.Name = "lblCompressInProgress";
            lblCompressInProgress.Size = new Size(160, 16);
            lblCompressInProgress.TabIndex = 1;
            lblCompressInProgress.Text = "Compression is in progress";
            //
            //ComprProgr
            //
            AutoScale = false;
            AutoScaleBaseSize = new Size(5, 13);
            ClientSize = new Size(292, 71);
            Controls.Add(lblCompressInProgress);
            Controls.Add(prgrBar);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ComprProgr";
            StartPosition = FormStartPosition.Manual;
            Text = "Progress";
            TopMost = true;
            Closing += ComprProgr_Closing;
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Only the sign of cnt matters: any positive value advances the bar by one Step. With the
        /// defaults (Step 10, Maximum 100), ten calls fill it. DoEvents pumps pending messages so
        /// the window repaints while the caller works on the same thread.
        /// </summary>
        public void SetProgr(int cnt)
        {
            if (cnt > 0)
            {
                prgrBar.PerformStep();
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Every close, including the user's, is cancelled while comprdone is false. Code must set
        /// comprdone to true before calling Close, or the call has no effect.
        /// </summary>
        private void ComprProgr_Closing(object sender, CancelEventArgs e)
        {
            if (!comprdone)
                e.Cancel = true;
        }
    }
}
