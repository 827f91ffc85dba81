/*
 * Dialog that appends each line of a text box to the sender list or the subject list of every
 * filter picked in the list view. Each changed filter is then written back to the registry. The
 * caller fills listViewFilters with items whose Tag holds a Zaldebex.Filter, and sets addSender
 * and nodes before showing the dialog. addSender decides which list is changed and which wording
 * the labels get. Double-clicking an item opens that filter in the filter editor instead.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace mailer
{
    public class FiltersList : System.Windows.Forms.Form
    {
        public System.Windows.Forms.ListView listViewFilters;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Label lblFiltersListAdd;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ImageList imageList1;
        /// <summary>
        /// Picks which list of the filter gets the new entries, senders when true and subjects when
        /// false, and which label text FiltersList_Load shows.
        /// </summary>
        public bool addSender = true;
        /// <summary>
        /// Handed to the filter editor opened on double-click.
        /// </summary>
        public System.Windows.Forms.TreeNodeCollection nodes = null;
        public TextBox txtBoxParams;
        private Label lblFiltersParamsAdd;
        private System.ComponentModel.IContainer components = null;

        public FiltersList()
        {
            InitializeComponent();
        }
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
        
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FiltersList));
            this.listViewFilters = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.lblFiltersListAdd = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.txtBoxParams = new System.Windows.Forms.TextBox();
            this.lblFiltersParamsAdd = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // listViewFilters
            // 
            this.listViewFilters.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listViewFilters.FullRowSelect = true;
            this.listViewFilters.HideSelection = false;
            this.listViewFilters.Location = new System.Drawing.Point(3, 185);
            this.listViewFilters.Name = "listViewFilters";
            this.listViewFilters.Size = new System.Drawing.Size(427, 181);
            this.listViewFilters.SmallImageList = this.imageList1;
            this.listViewFilters.StateImageList = this.imageList1;
            this.listViewFilters.TabIndex = 0;
            this.listViewFilters.UseCompatibleStateImageBehavior = false;
            this.listViewFilters.View = System.Windows.Forms.View.Details;
            this.listViewFilters.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listViewFilters_MouseDoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width = 173;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Information";
            this.columnHeader2.Width = 246;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "disable_msgfilter.ico");
            this.imageList1.Images.SetKeyName(1, "msgfilter.ico");
            // 
            // lblFiltersListAdd
            // 
            this.lblFiltersListAdd.AutoSize = true;
            this.lblFiltersListAdd.Location = new System.Drawing.Point(1, 169);
            this.lblFiltersListAdd.Name = "lblFiltersListAdd";
            this.lblFiltersListAdd.Size = new System.Drawing.Size(184, 13);
            this.lblFiltersListAdd.TabIndex = 1;
            this.lblFiltersListAdd.Text = "Select filters where to add parameters";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(355, 372);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(4, 372);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 12;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // txtBoxParams
            // 
            this.txtBoxParams.Location = new System.Drawing.Point(4, 27);
            this.txtBoxParams.Multiline = true;
            this.txtBoxParams.Name = "txtBoxParams";
            this.txtBoxParams.Size = new System.Drawing.Size(417, 121);
            this.txtBoxParams.TabIndex = 14;
            // 
            // lblFiltersParamsAdd
            // 
            this.lblFiltersParamsAdd.AutoSize = true;
            this.lblFiltersParamsAdd.Location = new System.Drawing.Point(1, 9);
            this.lblFiltersParamsAdd.Name = "lblFiltersParamsAdd";
            this.lblFiltersParamsAdd.Size = new System.Drawing.Size(181, 13);
            this.lblFiltersParamsAdd.TabIndex = 15;
            this.lblFiltersParamsAdd.Text = "Parameters to add to selected Filters:";
            // 
            // FiltersList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(433, 404);
            this.Controls.Add(this.lblFiltersParamsAdd);
            this.Controls.Add(this.txtBoxParams);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblFiltersListAdd);
            this.Controls.Add(this.listViewFilters);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FiltersList";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Filters Edit";
            this.Load += new System.EventHandler(this.FiltersList_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Adds addTxt to the chosen list unless an equal entry already exists. The comparison
        /// ignores case, so adding report when Report is present changes nothing.
        /// </summary>
        private void AddToFilter(String addTxt, ref Zaldebex.Filter inf)
        {
            Boolean foundExists = false;
            if (addSender == true)
            {
                for (int i = 0; i < inf.FltSenders.Count; i++)
                    if (String.Compare((String)inf.FltSenders[i], addTxt, true) == 0)
                    {
                        foundExists = true;
                        break;
                    }

                if (foundExists == false)
                    inf.FltSenders.Add(addTxt);
            }
            else
            {
                for (int i = 0; i < inf.FltSubjects.Count; i++)
                    if (String.Compare((String)inf.FltSubjects[i], addTxt, true) == 0)
                    {
                        foundExists = true;
                        break;
                    }

                if (foundExists == false)
                    inf.FltSubjects.Add(addTxt);
            }
        }

        /// <summary>
        /// Each list item's Tag must hold an Zaldebex.Filter; entries are added to that object
        /// directly.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // With nothing selected the loop below runs zero times, so the dialog just closes.
            if (listViewFilters.SelectedItems.Count < 1)
            { 
                this.Close();
            }

            for (int i = 0; i < listViewFilters.SelectedItems.Count; i++)
            {
                Zaldebex.Filter tv = (Zaldebex.Filter)listViewFilters.SelectedItems[i].Tag;
                // Each line of the text box becomes one entry, added to every selected filter.
                String[] paramStr = txtBoxParams.Lines;
                foreach (String addTxt in paramStr)
                    AddToFilter(addTxt, ref tv);
                // Kept in the registry as the filter dialog keeps an edited filter
                prconf.MsgFilter flt = new prconf.MsgFilter();
                flt.msgWork = Mailer.msgWork;
                flt.filter = tv;
                flt.Edit = true;
                // OldName is the filter's current name, since nothing here renames it.
                flt.OldName = tv.Name;
                // The key is the program's root key with messagefilters appended.
                flt.subKeyFilters = String.Format("{0}\\messagefilters", Mailer.msgWork.ProgRootKey);
                flt.WriteToRegistry();
            }

            this.Close();

        }

        /// <summary>
        /// Opens the first selected filter in the filter editor with its OK button hidden.
        /// </summary>
        private void listViewFilters_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (listViewFilters.SelectedItems.Count < 1)
                return;

            Zaldebex.Filter tv = (Zaldebex.Filter)listViewFilters.SelectedItems[0].Tag;
            prconf.MsgFilter msgFlt = new prconf.MsgFilter();
            msgFlt.msgWork = Mailer.msgWork;
            msgFlt.filter = tv;
            msgFlt.nodes = nodes;
            msgFlt.Edit = true;
            msgFlt.btnOK.Visible = false;
             msgFlt.ShowDialog();

        }

        /// <summary>
        /// Label and title texts come from the application settings and replace the designer's
        /// text; addSender picks the address wording or the subject wording.
        /// </summary>
        private void FiltersList_Load(object sender, EventArgs e)
        {
            if (addSender == true)
                this.lblFiltersParamsAdd.Text =  (String)Mailer.configurationAppSettings.GetValue("lblFiltersParamsAddAddr.Text", typeof(System.String));
            else
                this.lblFiltersParamsAdd.Text = (String)Mailer.configurationAppSettings.GetValue("lblFiltersParamsAddSubj.Text", typeof(System.String));
            this.lblFiltersListAdd.Text = (String)Mailer.configurationAppSettings.GetValue("lblFiltersListAdd.Text", typeof(System.String));
            this.Text = (String)Mailer.configurationAppSettings.GetValue("FiltersList.Text", typeof(System.String));
        }
    }
}
