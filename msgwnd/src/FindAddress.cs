/*
 * Shows a recipient picker that loads an address book XML into a group combo box and a contact
 * list, and keeps a To list box and a Cc list box in step with the rcpArr recipient array.
 * LoadAddrBook must run before the dialog is used, because it sets AdrBook and rcpArr, which every
 * handler reads. Every add goes through AddRcpArr, which writes to both a list box and rcpArr, and
 * the Delete key removes from both through RemRcpArr. Mode 0 means the To list and mode 1 the Cc
 * list throughout.
 */
using Zaldebex;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AddressBookDll;
using System.Configuration;
using System.Resources;

namespace msgwnd
{
	public class FindAddress : System.Windows.Forms.Form
	{
		public System.Windows.Forms.Button btnOK;
		public System.Windows.Forms.Button btnTo;
		public System.Windows.Forms.ListBox lbTo;
		public System.Windows.Forms.ListView lstAddresses;
		public System.Windows.Forms.ColumnHeader clmnName;
		public System.Windows.Forms.ColumnHeader clmnAddress;
		public System.Windows.Forms.ComboBox cmbGroups;
		public System.Windows.Forms.TextBox txtSearchAddress;
		public System.Windows.Forms.ListBox lbCc;
		public System.Windows.Forms.Button btnCc;
		public System.Windows.Forms.Button btnCancel;
		public System.Collections.ArrayList to_arr;
		public System.Collections.ArrayList cc_arr;
		public AddressBookDll.Groups AdrBook;
		public System.Windows.Forms.Label lblSellAddrMsgRecipients;
		public System.Windows.Forms.Label lblSelAddrName;
		/// <summary>
		/// Holds the last sort direction for each column; elements start as SortOrder.None, so the
		/// first click on a column sorts ascending.
		/// </summary>
		public SortOrder[] OrderColumn;
        public static string AddrBookFile = "";
        public RcpInfArray    rcpArr;
        public MsgWork        msgWork = new MsgWork();
        public string         RcpRtf = "";
        private System.Windows.Forms.TextBox tbNewAddr;
        private System.Windows.Forms.GroupBox groupBox;
        private System.Windows.Forms.Button btnNewTo;
		private System.Windows.Forms.Button btnNewCC;
		private System.ComponentModel.Container components = null;
		
		public FindAddress()
		{
			InitializeComponent();
			// Runs after InitializeComponent because the two columns are only added to
			// lstAddresses there.
			this.OrderColumn = new SortOrder[this.lstAddresses.Columns.Count];
		}

        public void LoadAddrBook(ref RcpInfArray rcpArr1)
        {
            FindAddress.AddrBookFile = string.Format("{0}\\addrbook.xml", msgWork.iniSet.WorkDir);
            AddressBookWorker adrWorker = new AddressBookWorker();
            AdrBook = adrWorker.GetAddressBookXML(AddrBookFile);
            // AdrBook is assigned before any group is added, because selecting index 0 below fires
            // cmbGroups_SelectedIndexChanged, which reads AdrBook to fill lstAddresses.
            foreach (AddrGroup group in AdrBook)
            {
                cmbGroups.Items.Add(group.Name);
            }
            if (cmbGroups.Items.Count > 0)
            {
                cmbGroups.SelectedIndex = 0;
            }
            lbTo.Items.Clear();
            lbCc.Items.Clear();
            rcpArr = rcpArr1;
            int i = 0;
            int count = 0;
            count = rcpArr.GetCount();
            // Existing recipients are shown by Name; entries whose mode is neither 0 nor 1 appear
            // in neither list.
            for (i = 0; i < count; i++)
            {
                if (rcpArr.GetItem(i).mode == 0) lbTo.Items.Add(rcpArr.GetItem(i).Name);
                else if (rcpArr.GetItem(i).mode == 1) lbCc.Items.Add(rcpArr.GetItem(i).Name);
            }
        }

		protected override void Dispose( bool disposing )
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

		/// <summary>
		/// Captions come from app settings through AppSettingsReader; only the icon comes from the
		/// resource file. btnNewTo and btnNewCC reuse the btnTo.Text and btnCC.Text keys. The
		/// DialogResult values on btnOK and btnCancel make ShowDialog close with OK or Cancel.
		/// </summary>
		private void InitializeComponent()
		{			
			ResourceManager resources = new System.Resources.ResourceManager(typeof(FindAddress));
            AppSettingsReader resAppReader = new System.Configuration.AppSettingsReader();
            
            this.btnOK = new System.Windows.Forms.Button();
			this.btnTo = new System.Windows.Forms.Button();
			this.lbTo = new System.Windows.Forms.ListBox();
			this.lblSellAddrMsgRecipients = new System.Windows.Forms.Label();
			this.lstAddresses = new System.Windows.Forms.ListView();
			this.clmnName = new System.Windows.Forms.ColumnHeader();
			this.clmnAddress = new System.Windows.Forms.ColumnHeader();
			this.cmbGroups = new System.Windows.Forms.ComboBox();
			this.lblSelAddrName = new System.Windows.Forms.Label();
			this.txtSearchAddress = new System.Windows.Forms.TextBox();
			this.lbCc = new System.Windows.Forms.ListBox();
			this.btnCc = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
            this.tbNewAddr = new System.Windows.Forms.TextBox();
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.btnNewCC = new System.Windows.Forms.Button();
            this.btnNewTo = new System.Windows.Forms.Button();
            this.groupBox.SuspendLayout();
            this.SuspendLayout();
			
            btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			btnOK.Location = new System.Drawing.Point(8, 328);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(96, 24);
			btnOK.TabIndex = 8;
            btnOK.Text = (string)resAppReader.GetValue("btnOK.Text", typeof(string));
			btnOK.Click += new System.EventHandler(this.btnOK_Click);

            btnTo.Location = new System.Drawing.Point(368, 120);
            btnTo.Name = "btnTo";
            btnTo.Size = new System.Drawing.Size(72, 24);
            btnTo.TabIndex = 3;
            btnTo.Text = (string)resAppReader.GetValue("btnTo.Text", typeof(string));
            btnTo.Click += new System.EventHandler(this.btnTo_Click);

            lbTo.HorizontalScrollbar = true;
			lbTo.Location = new System.Drawing.Point(456, 112);
			lbTo.Name = "lbTo";
			lbTo.Size = new System.Drawing.Size(168, 95);
			lbTo.TabIndex = 6;
			lbTo.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lbTo_KeyUp);

            lblSellAddrMsgRecipients.Location = new System.Drawing.Point(456, 88);
            lblSellAddrMsgRecipients.Name = "lblSellAddrMsgRecipients";
            lblSellAddrMsgRecipients.Size = new System.Drawing.Size(120, 16);
            lblSellAddrMsgRecipients.TabIndex = 24;
            lblSellAddrMsgRecipients.Text = (string)resAppReader.GetValue("lblSellAddrMsgRecipients.Text", typeof(string));

            lstAddresses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clmnName,
            this.clmnAddress});
			lstAddresses.FullRowSelect = true;
			lstAddresses.HideSelection = false;
			lstAddresses.Location = new System.Drawing.Point(8, 112);
			lstAddresses.Name = "lstAddresses";
			lstAddresses.Size = new System.Drawing.Size(352, 200);
			lstAddresses.Sorting = System.Windows.Forms.SortOrder.Ascending;
			lstAddresses.TabIndex = 2;
            lstAddresses.View = System.Windows.Forms.View.Details;
			lstAddresses.DoubleClick += new System.EventHandler(this.lstAddress_dblclick);
			lstAddresses.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lstAddresses_ColumnClick);

			clmnName.Text = (string)resAppReader.GetValue("clmnName.Text", typeof(string));
			clmnName.Width = 170;
			clmnAddress.Text = (string)resAppReader.GetValue("clmnAddress.Text", typeof(string));
			clmnAddress.Width = 178;

			cmbGroups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cmbGroups.Location = new System.Drawing.Point(8, 80);
			cmbGroups.Name = "cmbGroups";
			cmbGroups.Size = new System.Drawing.Size(200, 21);
			cmbGroups.TabIndex = 1;
			cmbGroups.SelectedIndexChanged += new System.EventHandler(this.cmbGroups_SelectedIndexChanged);

			lblSelAddrName.Location = new System.Drawing.Point(8, 24);
			lblSelAddrName.Name = "lblSelAddrName";
			lblSelAddrName.Size = new System.Drawing.Size(256, 16);
			lblSelAddrName.TabIndex = 25;
            lblSelAddrName.Text = (string)resAppReader.GetValue("lblSelAddrName.Text", typeof(string));

			txtSearchAddress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			txtSearchAddress.Location = new System.Drawing.Point(8, 48);
			txtSearchAddress.Name = "txtSearchAddress";
			txtSearchAddress.Size = new System.Drawing.Size(200, 21);
			txtSearchAddress.TabIndex = 0;
			txtSearchAddress.Text = "";
			txtSearchAddress.TextChanged += new System.EventHandler(this.txtSearchAddress_TextChanged);
			
			lbCc.HorizontalScrollbar = true;
			lbCc.Location = new System.Drawing.Point(456, 224);
			lbCc.Name = "lbCc";
			lbCc.Size = new System.Drawing.Size(168, 95);
			lbCc.TabIndex = 7;
			lbCc.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lbCc_KeyUp);
			
			btnCc.Location = new System.Drawing.Point(368, 232);
			btnCc.Name = "btnCc";
			btnCc.Size = new System.Drawing.Size(72, 24);
			btnCc.TabIndex = 4;
            btnCc.Text = (string)resAppReader.GetValue("btnCC.Text", typeof(string));
			btnCc.Click += new System.EventHandler(this.btnCc_Click);
			
			btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(264, 328);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(96, 24);
			btnCancel.TabIndex = 9;
            btnCancel.Text = (string)resAppReader.GetValue("btnCancel.Text", typeof(string));
            btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			
            tbNewAddr.Location = new System.Drawing.Point(8, 40);
            tbNewAddr.Name = "tbNewAddr";
            tbNewAddr.Size = new System.Drawing.Size(240, 21);
            tbNewAddr.TabIndex = 27;
            tbNewAddr.Text = "";
			
            groupBox.Controls.AddRange(new System.Windows.Forms.Control[] { this.btnNewCC, this.btnNewTo, this.tbNewAddr});
            groupBox.Location = new System.Drawing.Point(288, 8);
            groupBox.Name = "groupBox";
            groupBox.Size = new System.Drawing.Size(336, 72);
            groupBox.TabIndex = 5;
            groupBox.TabStop = false;
            groupBox.Text = (string)resAppReader.GetValue("lblFindAddrNewEmail.Text", typeof(string));
			
            btnNewCC.Location = new System.Drawing.Point(256, 40);
            btnNewCC.Name = "btnNewCC";
            btnNewCC.Size = new System.Drawing.Size(72, 23);
            btnNewCC.TabIndex = 29;
            btnNewCC.Text = (string)resAppReader.GetValue("btnCC.Text", typeof(string));
            btnNewCC.Click += new System.EventHandler(this.btnNewCC_Click);
			
            btnNewTo.Location = new System.Drawing.Point(256, 16);
            btnNewTo.Name = "btnNewTo";
            btnNewTo.Size = new System.Drawing.Size(72, 23);
            btnNewTo.TabIndex = 28;
            btnNewTo.Text = (string)resAppReader.GetValue("btnTo.Text", typeof(string));
            btnNewTo.Click += new System.EventHandler(this.btnNewTo_Click);
			
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(626, 359);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
															  this.groupBox,
															  btnOK,
															  btnTo,
															  lbTo,
															  this.lblSellAddrMsgRecipients,
															  lstAddresses,
															  this.cmbGroups,
															  this.lblSelAddrName,
															  this.txtSearchAddress,
															  this.lbCc,
															  this.btnCc,
															  this.btnCancel});
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FindAddress";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = (string)resAppReader.GetValue("dlgFindAddressInAbk.Text", typeof(string));          
            this.groupBox.ResumeLayout(false);
            this.ResumeLayout(false);
		}

		/// <summary>
		/// Rebuilds the contact list from every group whose name equals the selected item, showing
		/// the first email only. Each item's Tag keeps its contact for the add handlers.
		/// </summary>
		public void cmbGroups_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			lstAddresses.Items.Clear();
			foreach ( AddrGroup ag in AdrBook )
			{
				if( cmbGroups.SelectedItem.ToString() == ag.Name )
				{
					foreach ( AddrContact ac in ag.AddrContacts )
					{
						ListViewItem lvi = new ListViewItem( ac.Name );
						lvi.SubItems.Add(ac.Emails[0]);
						lvi.Tag = ac;
						lstAddresses.Items.Add( lvi );						
					}
				}
			}
		}

		/// <summary>
		/// Silently ignores an empty email. The duplicate check compares names case-insensitively
		/// only within the target list, so one contact can be in both To and Cc. Any mode other
		/// than 0 is treated as Cc.
		/// </summary>
		public void AddRcpArr( string email, string name, int mode )
		{
            int i = 0;

            if (email.Length < 1) return;

            i = 0;
            if (mode == 0)
            {
                for (i = 0; i < lbTo.Items.Count; i++)
                {
                    if (string.Compare(name, lbTo.GetItemText(lbTo.Items[i]), true) == 0)
                    {
                        MsgWndWork.Mbox(string.Format("Recipient <{0}> already exist", name));
                        return;
                    }
                }
                lbTo.Items.Add(name);
            }
            else
            {
                for (i = 0; i < lbCc.Items.Count; i++)
                {
                    if (string.Compare(name, lbCc.GetItemText(lbCc.Items[i]), true) == 0)
                    {
                        MsgWndWork.Mbox(string.Format("Recipient <{0}> already exist", name));
                        return;
                    }
                }
                lbCc.Items.Add(name);
            }

			RcpInf rcp = new RcpInf();

            rcp.xmode = 1;
            rcp.mode = mode;
            rcp.Email = email;
            // When no display name is given, the recipient's Name falls back to the email.
            if (name.Length > 0) rcp.Name = name;
            else rcp.Name = email;
			
			rcpArr.Add( rcp );
		}

		/// <summary>
		/// Removes every entry that matches both the mode and the name case-insensitively. After
		/// DelAt, max and i step back so that the item shifted into slot i is still checked. For
		/// example, with [A, A, B] and name A, both A entries go and B stays.
		/// </summary>
		public void RemRcpArr( string name, int mode )
		{
			int max = rcpArr.GetCount();
			
			for( int i = 0; i < max; i++ )
			{
				if ( rcpArr.GetItem(i).mode == mode && string.Compare( name, rcpArr.GetItem(i).Name, true ) == 0 )
				{
					rcpArr.DelAt(i);
					max--;
					i--;
				}
			}
		}

		/// <summary>
		/// Joins all non-empty emails of each selected contact with ';', so "a@x", "", "b@y" gives
		/// "a@x;b@y". A contact with no non-empty email yields an empty string, which AddRcpArr
		/// ignores.
		/// </summary>
		public void btnTo_Click(object sender, System.EventArgs e)
		{
			if ( lstAddresses.SelectedItems.Count > 0 )
			{
				foreach ( System.Windows.Forms.ListViewItem selected_item in lstAddresses.SelectedItems )
				{
					AddrContact ac = (AddrContact)selected_item.Tag;
					String s_rcp = "", s_name = "";
					for( int i = 0; i < ac.Emails.Length; i++ )
					{
						if ( ac.Emails[i].Length > 0 )
						{
							if ( s_rcp.Length > 0 ) s_rcp += String.Format( ";{0}", ac.Emails[i] );
							else s_rcp += String.Format( "{0}", ac.Emails[i] );
						}
					}

					if ( ac.Name.Length > 0 ) s_name = ac.Name;
					else s_name = s_rcp;
						
					AddRcpArr( s_rcp, s_name, 0 );
				}
			}
		}

		/// <summary>
		/// Works the same way as btnTo_Click but adds to the Cc list (mode 1).
		/// </summary>
		public void btnCc_Click(object sender, System.EventArgs e)
		{
			if ( lstAddresses.SelectedItems.Count > 0 )
			{
				foreach ( System.Windows.Forms.ListViewItem selected_item in lstAddresses.SelectedItems )
				{
					AddrContact ac = (AddrContact)selected_item.Tag;
					String s_rcp = "", s_name = "";
					for( int i = 0; i < ac.Emails.Length; i++ )
					{
						if ( ac.Emails[i].Length > 0 )
						{
							if ( s_rcp.Length > 0 ) s_rcp += String.Format( ";{0}", ac.Emails[i] );
							else s_rcp += String.Format( "{0}", ac.Emails[i] );
						}
					}

					if ( ac.Name.Length > 0 ) s_name = ac.Name;
					else s_name = s_rcp;
						
					AddRcpArr( s_rcp, s_name , 1);
				}
			}
		}

		/// <summary>
		/// The dialog closes with OK because of btnOK.DialogResult, not because of anything in this
		/// handler.
		/// </summary>
		public void btnOK_Click(object sender, System.EventArgs e)
		{
			int count = 0;
			int i = 0;

			count = rcpArr.GetCount();
			for (i = 0; i < count; i++)
			{
			}
		}
		
		/// <summary>
		/// Selects only the first contact whose name starts with the typed text, ignoring case.
		/// </summary>
		public void txtSearchAddress_TextChanged(object sender, System.EventArgs e)
		{
			// Clears the earlier match first, so at most one item stays highlighted.
			lstAddresses.SelectedItems.Clear();
			int max = lstAddresses.Items.Count;
			
			if ( lstAddresses.Items.Count > 0 &&  txtSearchAddress.Text.Length > 0 )
			{
				int n = 0;
				foreach( System.Windows.Forms.ListViewItem item in lstAddresses.Items )
				{
					if ( item.Text.ToUpper().IndexOf( txtSearchAddress.Text.ToUpper() ) == 0 )
					{
						item.Selected = true;
						lstAddresses.Refresh();
						// Scrolls up to three rows past the match, capped at the last index. With
						// 10 items, a match at n=8 gives delta 1 and shows index 9. A match at n=2
						// caps delta at 3 and shows index 5.
						int delta = max - n - 1;
						if ( delta > 3 ) delta = 3;
						lstAddresses.EnsureVisible(n + delta);
						break;
					}
					n++;
				}
			}
			
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Double-clicking adds the selected contacts to To, joining their emails just as
		/// btnTo_Click does.
		/// </summary>
		private void lstAddress_dblclick(object sender, System.EventArgs e)
		{
			if ( lstAddresses.SelectedItems.Count > 0 )
			{
				foreach ( System.Windows.Forms.ListViewItem selected_item in lstAddresses.SelectedItems )
				{
					AddrContact ac = (AddrContact)selected_item.Tag;
					string s_rcp = "", s_name = "";
					for( int i = 0; i < ac.Emails.Length; i++ )
					{
						if ( ac.Emails[i].Length > 0 )
						{
							if ( s_rcp.Length > 0 ) s_rcp += String.Format( ";{0}", ac.Emails[i] );
							else s_rcp += String.Format( "{0}", ac.Emails[i] );
						}
					}

					if ( ac.Name.Length > 0 ) s_name = ac.Name;
					else s_name = s_rcp;
						
					AddRcpArr( s_rcp, s_name , 0);
				}
			}
		}

		private void lstAddresses_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			if ( OrderColumn[e.Column] == SortOrder.Ascending ) OrderColumn[e.Column] = SortOrder.Descending;
			else OrderColumn[e.Column] = SortOrder.Ascending;
			// Assigning a new comparer makes the ListView re-sort with the toggled direction.
			lstAddresses.ListViewItemSorter = new ListViewItemComparer(e.Column, OrderColumn[e.Column] );
		}

		private void lbTo_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// For each selected index, removes the matching mode-0 entries from rcpArr by the
			// item's text, then removes the list item itself.
			if(e.KeyCode == Keys.Delete)
			{
				foreach( int sel_index in lbTo.SelectedIndices )
				{
					RemRcpArr( lbTo.GetItemText(lbTo.Items[sel_index]), 0 );
					lbTo.Items.RemoveAt(sel_index);
				}
			}
		}

		private void lbCc_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Does the same for Cc, matching entries with mode 1.
			if(e.KeyCode == Keys.Delete)
			{
				foreach( int sel_index in lbCc.SelectedIndices )
				{
					RemRcpArr( lbCc.GetItemText(lbCc.Items[sel_index]), 1 );
					lbCc.Items.RemoveAt(sel_index);
				}
			}
		}

        /// <summary>
        /// Ignores empty input and shows a message for an address that fails msgWork.IsValidEmail.
        /// The address is also used as the name, so the duplicate check compares the address text.
        /// </summary>
        private void btnNewTo_Click(object sender, System.EventArgs e)
        {
            if (tbNewAddr.Text.Length < 1) return;
            if (!msgWork.IsValidEmail(tbNewAddr.Text))
            {
                MsgWndWork.Mbox(string.Format("Address <{0}> not valid email", tbNewAddr.Text));
                return;
            }
            AddRcpArr(tbNewAddr.Text, tbNewAddr.Text, 0);
        }

        /// <summary>
        /// Works the same way as btnNewTo_Click but adds the typed address to Cc.
        /// </summary>
        private void btnNewCC_Click(object sender, System.EventArgs e)
        {
            if (tbNewAddr.Text.Length < 1) return;
            if (!msgWork.IsValidEmail(tbNewAddr.Text))
            {
                MsgWndWork.Mbox(string.Format("Address <{0}> not valid email", tbNewAddr.Text));
                return;
            }
            AddRcpArr(tbNewAddr.Text, tbNewAddr.Text, 1);
        }
	}
}
