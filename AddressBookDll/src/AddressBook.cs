/*
 * Shows an address book as a tree of groups beside a list of the selected group's contacts. It
 * loads the book from AddrBookPath when the form loads and writes the whole book back when it
 * closes. Every edit changes the model first (AdrBook and each group's AddrContacts), and then
 * LoadTree or FillContactView rebuilds the controls from it, so tree node Tags hold AddrGroup
 * objects and list item Tags hold AddrContact objects. Menu items and toolbar buttons call the
 * same Addr* methods, and dragging contacts onto the tree moves them between groups, with
 * FolderDrag and beforeDrag carrying state across the drag events. In return mode, activating a
 * contact fills SelectedMail and closes the form with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Configuration;
using System.Windows.Forms;

namespace AddressBookDll
{

	/// <summary>
	/// Address book window that edits groups and contacts and can hand a picked contact's addresses
	/// back to the caller.
	/// </summary>
	public class AddressBook : System.Windows.Forms.Form
	{
		/// <summary>
		/// Toolbar icons, picked by each button's ImageIndex (0 to 4).
		/// </summary>
		public System.Windows.Forms.ImageList imageList1;
		/// <summary>
		/// Small row icon for contacts; FillContactView always uses its image 0.
		/// </summary>
		public System.Windows.Forms.ImageList imageList2;
		/// <summary>
		/// One top-level menu whose items call the same Addr* methods as the toolbar buttons.
		/// </summary>
		public System.Windows.Forms.MainMenu mainMenu1;
		public System.Windows.Forms.MenuItem menuItem1;
		public System.Windows.Forms.MenuItem menuItem3;
		public System.Windows.Forms.MenuItem menuItem5;
		public System.Windows.Forms.MenuItem menuItem9;
		public System.Windows.Forms.MenuItem menuItem4;
		public System.Windows.Forms.MenuItem menuItem6;
		public System.Windows.Forms.MenuItem menuItem7;
		public System.Windows.Forms.MenuItem menuItem8;
		public System.Windows.Forms.MenuItem menuItem2;
		public System.Windows.Forms.MenuItem menuItem10;
		/// <summary>
		/// File picker for the CSV import in menuItem2_Click.
		/// </summary>
		public System.Windows.Forms.OpenFileDialog opencsv;
		/// <summary>
		/// Target file picker for both export choices in menuItem10_Click.
		/// </summary>
		public System.Windows.Forms.SaveFileDialog savecsv;
        /// <summary>
        /// AddressTool_ButtonClick and the constructor address its buttons by index, so their order
        /// in InitializeComponent matters.
        /// </summary>
        public ToolBar AddressTool;
        public ToolBarButton AddGroup;
        public ToolBarButton AddContact;
        public ToolBarButton toolBarButton2;
        public ToolBarButton DeleteGroup;
        public ToolBarButton DeleteContact;
        public ToolBarButton toolBarButton4;
        public ToolBarButton Properties;

        /// <summary>
        /// Each node's Tag is the AddrGroup it shows; handlers cast it back without checking the
        /// type.
        /// </summary>
        public TreeView GroupView;
        /// <summary>
        /// Each item's Tag is its AddrContact; the columns are name, first address and company.
        /// </summary>
        public ListView ContactView;
        public ColumnHeader colName;
        public ColumnHeader colEmail;
        public ColumnHeader colCompany;

        private IContainer components;


        /// <summary>
        /// When true, activating a contact returns its addresses and closes the form.
        /// </summary>
        public bool IsReturnAddress = false;

        /// <summary>
        /// Null until AddressBook_Load or AddressBookInit assigns it, so methods that enumerate it
        /// need the form loaded first.
        /// </summary>
        public Groups AdrBook;
        /// <summary>
        /// The same path is read on load and written on close.
        /// </summary>
        public string AddrBookPath = "";
        /// <summary>
        /// Checked for existence before a CSV import and passed to the CSV reader together with the
        /// chosen file.
        /// </summary>
        public string ConfigAddrLangPath = "";

        #region
        /// <summary>
        /// Null until ReturnAddress has run.
        /// </summary>
        public string[] ContactAcc {
            get {
                // Returns the array itself, not a copy.
                return SelectedMail;
            }
        }
        #endregion

		/// <summary>
		/// Edit mode: activating a contact does not return it.
		/// </summary>
		public AddressBook()
		{

			InitializeComponent();
            // This must follow InitializeComponent so the array holds one sort order per column;
            // columns added later would overflow it in ContactView_ColumnClick.
            OrderColumn = new SortOrder[ContactView.Columns.Count];
            IsReturnAddress = false;
            // Indices 2 and 5 are separators, so only the real buttons get tooltips.
            AddressTool.Buttons[0].ToolTipText = AddressTool.Buttons[0].Text;
            AddressTool.Buttons[1].ToolTipText = AddressTool.Buttons[1].Text;
            AddressTool.Buttons[3].ToolTipText = AddressTool.Buttons[3].Text;
            AddressTool.Buttons[4].ToolTipText = AddressTool.Buttons[4].Text;
            AddressTool.Buttons[6].ToolTipText = AddressTool.Buttons[6].Text;
		}

		/// <summary>
		/// Unlike the parameterless constructor, this one sets no button tooltips.
		/// </summary>
		public AddressBook(bool returnaddress)
		{
			InitializeComponent();
			// As in the other constructor, this must come after InitializeComponent so the array
			// has one entry per column.
			OrderColumn=new SortOrder[ContactView.Columns.Count];
            IsReturnAddress = returnaddress;
		}


        /// <summary>
        /// True while a contact drag is over the tree.
        /// </summary>
        public bool FolderDrag = false;
        /// <summary>
        /// Tree node selected when a drag entered the tree; it is the source group on drop and the
        /// node restored afterwards.
        /// </summary>
        public TreeNode beforeDrag = null;

		/// <summary>
		/// The image lists and the main menu were created with components, so disposing it frees
		/// them; the base call disposes the controls.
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddressBook));
            System.Configuration.AppSettingsReader configurationAppSettings = new System.Configuration.AppSettingsReader();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.opencsv = new System.Windows.Forms.OpenFileDialog();
            this.savecsv = new System.Windows.Forms.SaveFileDialog();
            this.AddressTool = new System.Windows.Forms.ToolBar();
            this.AddGroup = new System.Windows.Forms.ToolBarButton();
            this.AddContact = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.DeleteGroup = new System.Windows.Forms.ToolBarButton();
            this.DeleteContact = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
            this.Properties = new System.Windows.Forms.ToolBarButton();
            this.GroupView = new System.Windows.Forms.TreeView();
            this.ContactView = new System.Windows.Forms.ListView();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colEmail = new System.Windows.Forms.ColumnHeader();
            this.colCompany = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            this.imageList1.Images.SetKeyName(5, "");
            this.imageList1.Images.SetKeyName(6, "");
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "");
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem3,
            this.menuItem5,
            this.menuItem9,
            this.menuItem4,
            this.menuItem6,
            this.menuItem7,
            this.menuItem8,
            this.menuItem2,
            this.menuItem10});
            this.menuItem1.Text = ((string)(configurationAppSettings.GetValue("menuItem5.Text", typeof(string))));
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 0;
            this.menuItem3.Text = ((string)(configurationAppSettings.GetValue("AdrBook.AddGroup.Text", typeof(string))));
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 1;
            this.menuItem5.Text = ((string)(configurationAppSettings.GetValue("AdrBook.DeleteGroup.Text", typeof(string))));
            this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 2;
            this.menuItem9.Text = "-";
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 3;
            this.menuItem4.Text = ((string)(configurationAppSettings.GetValue("AdrBook.AddContact.Text", typeof(string))));
            this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 4;
            this.menuItem6.Text = ((string)(configurationAppSettings.GetValue("AdrBook.DeleteContact.Text", typeof(string))));
            this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 5;
            this.menuItem7.Text = ((string)(configurationAppSettings.GetValue("AdrBook.EditContact.Text", typeof(string))));
            this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 6;
            this.menuItem8.Text = "-";
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 7;
            this.menuItem2.Text = ((string)(configurationAppSettings.GetValue("AdrBook.Import.Text", typeof(string))));
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem10
            // 
            this.menuItem10.Index = 8;
            this.menuItem10.Text = ((string)(configurationAppSettings.GetValue("AdrBook.Export.Text", typeof(string))));
            this.menuItem10.Click += new System.EventHandler(this.menuItem10_Click);
            // 
            // opencsv
            // 
            this.opencsv.Filter = "CSV files (*.csv)|*.csv";
            // 
            // savecsv
            // 
            this.savecsv.DefaultExt = "csv";
            this.savecsv.FileName = "default";
            this.savecsv.Filter = "CSV files|*csv";
            // 
            // AddressTool
            // 
            this.AddressTool.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.AddGroup,
            this.AddContact,
            this.toolBarButton2,
            this.DeleteGroup,
            this.DeleteContact,
            this.toolBarButton4,
            this.Properties});
            this.AddressTool.ButtonSize = new System.Drawing.Size(80, 55);
            this.AddressTool.DropDownArrows = true;
            this.AddressTool.ImageList = this.imageList1;
            this.AddressTool.Location = new System.Drawing.Point(0, 0);
            this.AddressTool.Name = "AddressTool";
            this.AddressTool.ShowToolTips = true;
            this.AddressTool.Size = new System.Drawing.Size(632, 58);
            this.AddressTool.TabIndex = 1;
            this.AddressTool.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.AddressTool_ButtonClick);
            // 
            // AddGroup
            // 
            this.AddGroup.ImageIndex = 0;
            this.AddGroup.Name = "AddGroup";
            this.AddGroup.Text = ((string)(configurationAppSettings.GetValue("adrbokAddGroup.Text", typeof(string))));
            // 
            // AddContact
            // 
            this.AddContact.ImageIndex = 2;
            this.AddContact.Name = "AddContact";
            this.AddContact.Text = ((string)(configurationAppSettings.GetValue("adrbokAddContact.Text", typeof(string))));
            // 
            // toolBarButton2
            // 
            this.toolBarButton2.Name = "toolBarButton2";
            this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // DeleteGroup
            // 
            this.DeleteGroup.ImageIndex = 1;
            this.DeleteGroup.Name = "DeleteGroup";
            this.DeleteGroup.Text = ((string)(configurationAppSettings.GetValue("adrbokDeleteGroup.Text", typeof(string))));
            // 
            // DeleteContact
            // 
            this.DeleteContact.ImageIndex = 3;
            this.DeleteContact.Name = "DeleteContact";
            this.DeleteContact.Text = ((string)(configurationAppSettings.GetValue("adrbokDeleteContact.Text", typeof(string))));
            // 
            // toolBarButton4
            // 
            this.toolBarButton4.Name = "toolBarButton4";
            this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // Properties
            // 
            this.Properties.ImageIndex = 4;
            this.Properties.Name = "Properties";
            this.Properties.Text = ((string)(configurationAppSettings.GetValue("adrbokProperties.Text", typeof(string))));
            // 
            // GroupView
            // 
            this.GroupView.AllowDrop = true;
            this.GroupView.Dock = System.Windows.Forms.DockStyle.Left;
            this.GroupView.HideSelection = false;
            this.GroupView.LabelEdit = true;
            this.GroupView.Location = new System.Drawing.Point(0, 58);
            this.GroupView.Name = "GroupView";
            this.GroupView.Size = new System.Drawing.Size(121, 423);
            this.GroupView.TabIndex = 2;
            this.GroupView.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.GroupView_BeforeLabelEdit);
            this.GroupView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.GroupView_AfterLabelEdit);
            this.GroupView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.GroupView_AfterSelect);
            this.GroupView.DragDrop += new System.Windows.Forms.DragEventHandler(this.GroupView_DragDrop);
            this.GroupView.DragEnter += new System.Windows.Forms.DragEventHandler(this.Groups_DragEnter);
            this.GroupView.DragOver += new System.Windows.Forms.DragEventHandler(this.GroupView_DragOver);
            this.GroupView.DragLeave += new System.EventHandler(this.GroupView_DragLeave);
            // 
            // ContactView
            // 
            this.ContactView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName,
            this.colEmail,
            this.colCompany});
            this.ContactView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ContactView.FullRowSelect = true;
            this.ContactView.HideSelection = false;
            this.ContactView.Location = new System.Drawing.Point(121, 58);
            this.ContactView.Name = "ContactView";
            this.ContactView.Size = new System.Drawing.Size(511, 423);
            this.ContactView.SmallImageList = this.imageList2;
            this.ContactView.TabIndex = 3;
            this.ContactView.UseCompatibleStateImageBehavior = false;
            this.ContactView.View = System.Windows.Forms.View.Details;
            this.ContactView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ContactView_ColumnClick);
            this.ContactView.ItemActivate += new System.EventHandler(this.ContactView_ItemActivate);
            this.ContactView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.ContactView_ItemDrag);
            this.ContactView.SelectedIndexChanged += new System.EventHandler(this.ContactView_SelectedIndexChanged);
            this.ContactView.DoubleClick += new System.EventHandler(this.ContactView_DblClick);
            this.ContactView.Enter += new System.EventHandler(this.ContactView_Enter);
            // 
            // colName
            // 
            this.colName.Text = ((string)(configurationAppSettings.GetValue("AdrBook.colName.Text", typeof(string))));
            this.colName.Width = 123;
            // 
            // colEmail
            // 
            this.colEmail.Text = ((string)(configurationAppSettings.GetValue("AdrBook.colEmail.Text", typeof(string))));
            this.colEmail.Width = 182;
            // 
            // colCompany
            // 
            this.colCompany.Text = ((string)(configurationAppSettings.GetValue("AdrBook.colCompany.Text", typeof(string))));
            this.colCompany.Width = 196;
            // 
            // AddressBook
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(632, 481);
            this.Controls.Add(this.ContactView);
            this.Controls.Add(this.GroupView);
            this.Controls.Add(this.AddressTool);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "AddressBook";
            this.Text = ((string)(configurationAppSettings.GetValue("adrbokAddressBook.Text", typeof(string))));
            this.Closing += new System.ComponentModel.CancelEventHandler(this.AddressBook_Closing);
            this.Load += new System.EventHandler(this.AddressBook_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        #endregion


        /// <summary>
        /// Reloads the book from AddrBookPath and rebuilds the tree.
        /// </summary>
        public void AddressBookInit() {
            // Same steps as AddressBook_Load, so a caller can reload after changing AddrBookPath;
            // AdrBook is replaced, and any unsaved in-memory edits are lost.
            AddressBookWorker worker = new AddressBookWorker();
            AdrBook = worker.GetAddressBookXML(AddrBookPath);
            LoadTree();
        }

		/// <summary>
		/// AddrBookPath must be set before the form is shown.
		/// </summary>
		public void AddressBook_Load(object sender, System.EventArgs e)
		{
			AddressBookWorker worker=new AddressBookWorker();			
			AdrBook=worker.GetAddressBookXML(AddrBookPath);
			LoadTree();
		}

        /// <summary>
        /// Warning box with a single OK button.
        /// </summary>
        public void Mbox(string buf) {
            System.Windows.Forms.MessageBox.Show(buf, "FleetMail", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
        }
		/// <summary>
		/// The contact list is cleared because its items belong to groups that are being replaced.
		/// </summary>
		public void LoadTree()
		{
			// The old list items point into groups that are about to be dropped, so the list is
			// emptied first.
			ContactView.BeginUpdate();
			ContactView.Items.Clear();
			ContactView.EndUpdate();
			GroupView.BeginUpdate();
			GroupView.Nodes.Clear();
			// Every group becomes a top-level node; the Parent value is not read here.
			foreach(AddrGroup addrgr in AdrBook)
			{
				TreeNode node= new TreeNode(addrgr.Name);
				// Handlers cast Tag back to AddrGroup.
				node.Tag=addrgr;
				GroupView.Nodes.Add(node);
			}
			GroupView.EndUpdate();
		}
		/// <summary>
		/// A null Tag leaves the list empty.
		/// </summary>
		public void FillContactView(object Tag)
		{
			// BeginUpdate and EndUpdate stop the list from redrawing once for each added item.
			ContactView.BeginUpdate();
			ContactView.Items.Clear();
			if(Tag!=null)
			{
				AddrGroup addrgr=(AddrGroup)Tag;
				foreach(AddrContact contact in addrgr.AddrContacts)
				{
					ListViewItem listitem=new ListViewItem();
					listitem.Text=contact.Name;
					// Only the first address is shown; a contact without one gets an empty cell.
					listitem.SubItems.Add(contact.Emails.Length > 0 ? contact.Emails[0] : "");
					listitem.SubItems.Add(contact.Company);
					listitem.Tag=contact;
					// Image 0 of imageList2.
					listitem.ImageIndex=0;
					ContactView.Items.Add(listitem);
				}
			}
			ContactView.EndUpdate();
		}
		/// <summary>
		/// Linear scan over all groups.
		/// </summary>
		public uint MaxGroupUID()
		{
			// Returns 0 when the book has no groups.
			uint u=0;
			foreach(AddrGroup ag in AdrBook)
			{
				if(ag.UID>u)
					u=ag.UID;
			}
			return u;
		}
        /// <summary>
        /// Asks for confirmation, then removes the group from the model. LoadTree also empties the
        /// contact list, because the selection is gone.
        /// </summary>
        public void AddrDeleteGroup() {
            if (GroupView.SelectedNode != null && GroupView.SelectedNode.Tag != null)
            {
                if (System.Windows.Forms.MessageBox.Show("Do you really want delete the group " + GroupView.SelectedNode.Text + "?", "FleetMail", System.Windows.Forms.MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    AdrBook.RemoveGroup((AddrGroup)GroupView.SelectedNode.Tag);
                    LoadTree();
                }
            }

            else {
                System.Windows.Forms.MessageBox.Show(this, "No group selected. Please, select group first.", "FleetMail", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Returns silently when nothing is selected or the user answers anything other than Yes.
        /// </summary>
        public void AddrDeleteContact() {
            if (ContactView.SelectedItems.Count <= 0)
            {
                return;
            }
            if (System.Windows.Forms.MessageBox.Show("Do you really want delete selected contacts ?", "FleetMail", System.Windows.Forms.MessageBoxButtons.YesNo) != DialogResult.Yes) {
                return;
            }
            // Selected contacts always belong to the group selected in the tree.
            AddrGroup addrgr = (AddrGroup)GroupView.SelectedNode.Tag;

            // Only the model changes here, so enumerating SelectedItems stays valid; the list is
            // rebuilt afterwards.
            foreach (ListViewItem item in ContactView.SelectedItems) {
               addrgr.AddrContacts.RemoveContact((AddrContact)item.Tag);
            }           
            FillContactView(addrgr);
        }

        /// <summary>
        /// One entry per address of the returned contact, formatted as "address,name", or just the
        /// address when the name is empty.
        /// </summary>
        public string[] SelectedMail;
		
		/// <summary>
		/// Does nothing in edit mode, so there a double-click only opens the properties dialog
		/// through ContactView_DblClick.
		/// </summary>
		public void ReturnAddress()
		{
			if(IsReturnAddress)
			{
				// Activation implies a selection; only the first selected contact is returned.
				AddrContact contact=(AddrContact)ContactView.SelectedItems[0].Tag;
				// A contact with no addresses gives an empty array, but the form still closes with
				// OK.
				SelectedMail=new string[contact.Emails.Length];
				for(int email_index=0;email_index<contact.Emails.Length;email_index++)
				{
					// Each address is paired with the name, e.g. Name "Ann" with {"a@x","b@x"}
					// gives {"a@x,Ann","b@x,Ann"}. With no name only the address is kept.
					if(contact.Name.Length>0)
                        SelectedMail[email_index] = contact.Emails[email_index] + "," + contact.Name;
                    else
                        SelectedMail[email_index] = contact.Emails[email_index];
				}
				// The caller reads ContactAcc after ShowDialog returns OK.
				DialogResult=DialogResult.OK;
				// Closing raises AddressBook_Closing, which saves the book, so picking a contact
				// also persists any edits.
				Close();
			}
		}



        /// <summary>
        /// Builds a new contact from the dialog's fields and adds it to the selected group's model,
        /// then refills the list from that group.
        /// </summary>
        public void AddrAddContact() {
            if (GroupView.SelectedNode != null && GroupView.SelectedNode.Tag != null)
            {
                ContactForm cont_frm = new ContactForm();
                if (cont_frm.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    AddrContact contact = new AddrContact();
                    contact.Name = cont_frm.name;
                    contact.Phone = cont_frm.phone;
                    contact.Fax = cont_frm.fax;
                    contact.Company = cont_frm.company;
                    // Addresses are copied in the dialog's list order, so its first entry becomes
                    // the one shown in the Email column.
                    contact.Emails = new string[cont_frm.lstemail.Items.Count];
                    for (int i = 0; i < cont_frm.lstemail.Items.Count; i++)
                    {
                        contact.Emails[i] = cont_frm.lstemail.Items[i].Text;
                    }
                    AddrGroup g = (AddrGroup)GroupView.SelectedNode.Tag;
                    g.AddrContacts.AddContact(contact);
                    FillContactView(GroupView.SelectedNode.Tag);
                }
            }
            else
            {
                Mbox("Please, select any group.");
            }
        }


        /// <summary>
        /// Needs exactly one selected contact; with none or several it shows a message and edits
        /// nothing.
        /// </summary>
        public void AddrContactProperties() {
            if (ContactView.SelectedItems.Count == 1)
            {
                AddrContact contactold= (AddrContact)ContactView.SelectedItems[0].Tag;
                ContactForm cont_frm = new ContactForm(contactold);
                if (cont_frm.ShowDialog(this) == DialogResult.OK)
                {
                    // The contact is edited in place, so the group and the list item tag see the
                    // change without re-adding it.
                    AddrContact contact = contactold;
                    contact.Name =cont_frm.name;
                    contact.Phone =cont_frm.phone;
                    contact.Fax =cont_frm.fax;
                    contact.Company =cont_frm.company;
                    // The address array is replaced, not merged, so addresses removed in the
                    // dialog are gone.
                    contact.Emails = new string[cont_frm.lstemail.Items.Count];
                    for (int i = 0; i < cont_frm.lstemail.Items.Count; i++)
                    {
                        contact.Emails[i] = cont_frm.lstemail.Items[i].Text;
                    }
                    FillContactView(GroupView.SelectedNode.Tag);
                }
            }
            else
            {
                Mbox("You didn't select contact. Please, select contact first.");
            }
        }



        /// <summary>
        /// Adds one node directly instead of calling LoadTree, so the current selection and contact
        /// list stay as they are.
        /// </summary>
        public void AddrAddGroup() {
            AddGroup add = new AddGroup();
            if (add.ShowDialog(this) == DialogResult.OK)
            {
                // An empty name adds nothing.
                if (add.NameGr.Length > 0)
                {
                    AddrGroup newgroup = new AddrGroup();
                    newgroup.Name = add.NameGr;
                    // New groups are always created at the top level.
                    newgroup.Parent = 0;
                    // UIDs go one above the current maximum. With groups 1 and 4 the new one gets
                    // 5, and an empty book gives 1.
                    newgroup.UID = MaxGroupUID() + 1;
                    // Gives the group an empty collection so later AddContact calls and
                    // FillContactView have something to work on.
                    newgroup.AddrContacts = new Contacts();

                    AdrBook.AddGroup(newgroup);


                    GroupView.BeginUpdate();
                    TreeNode node = new TreeNode(newgroup.Name);
                    node.Tag = newgroup;
                    GroupView.Nodes.Add(node);
                    GroupView.EndUpdate();
                }
            }
        }

		/// <summary>
		/// Menu handlers map items to actions: 3 add group, 5 delete group, 4 add contact, 6 delete
		/// contact, 7 edit contact, 2 import, 10 export.
		/// </summary>
		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			AddrAddGroup();			
		}

		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			AddrDeleteGroup();
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			AddrAddContact();
		}

		private void menuItem6_Click(object sender, System.EventArgs e)
		{
            AddrDeleteContact();
		}

		private void menuItem7_Click(object sender, System.EventArgs e)
		{
			AddrContactProperties();
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			// Import goes into the selected group, so a group is required before any dialog opens.
			if(GroupView.SelectedNode!=null && GroupView.SelectedNode.Tag!=null)
			{
				if(opencsv.ShowDialog()==DialogResult.OK)
				{
					AddressBookWorker worker= new AddressBookWorker();
                    // The import needs this config file as well as the CSV file.
                    if (!System.IO.File.Exists(ConfigAddrLangPath))
                    {
                        Mbox(@"Failed load contacts. Not exist config. file """ + ConfigAddrLangPath + @"""");
                        return;
                    }
                    Contacts importscontact = worker.GetContactsFromCSV(opencsv.FileName,ConfigAddrLangPath);
					// A null result means nothing is imported.
					if(importscontact!=null)
					{
						if(GroupView.SelectedNode.Tag!=null)
						{
							AddrGroup grp = (AddrGroup)GroupView.SelectedNode.Tag;
							// Each imported contact is added to the selected group, and the list
							// is rebuilt once after the loop.
							foreach(AddrContact addrcont in importscontact)
							{
                                grp.AddrContacts.AddContact(addrcont);
							}
							FillContactView(grp);
						}
					}
				}
			}
			else
			{
				Mbox("You didn't select group. Please, select one.");
			}
		}
			

		private void menuItem10_Click(object sender, System.EventArgs e)
		{
			// Yes exports every group, No only the selected group, Cancel does nothing.
			DialogResult res=System.Windows.Forms.MessageBox.Show("Do you want to export all contacts in all groups? (If no, only contacts from the selected group will be exported)","FleetMail",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Question);
			if(res==DialogResult.No)
			{
				// With No, the file is chosen before the group check, so a missing selection is
				// reported only after the save dialog.
				if(savecsv.ShowDialog()==DialogResult.OK)
				{
					if(GroupView.SelectedNode!=null && GroupView.SelectedNode.Tag!=null)
					{	
						AddrGroup grp=(AddrGroup)GroupView.SelectedNode.Tag;						
						AddressBookWorker worker= new AddressBookWorker();
						worker.SaveContactsToCSV(grp.AddrContacts,savecsv.FileName);
					}
					else
                        Mbox("No group are selected. Please, select the group");
                }
			}
			else if(res==DialogResult.Yes)
			{
				if(savecsv.ShowDialog()==DialogResult.OK)
				{
					// Contacts from all groups are gathered into one collection for a single file.
					Contacts cont= new Contacts();
					// Groups are walked in book order and contacts in group order, which sets the
					// row order in the file.
					foreach(AddrGroup grp in AdrBook)
					{
						foreach(AddrContact contact in grp.AddrContacts)
						{
							cont.AddContact(contact);
						}
					}
					AddressBookWorker worker= new AddressBookWorker();
					worker.SaveContactsToCSV(cont,savecsv.FileName);
				}
			}
		}


		/// <summary>
		/// On a double-click both this event and DoubleClick fire. In return mode
		/// ContactView_DblClick does nothing, so only ReturnAddress acts.
		/// </summary>
		public void ContactView_ItemActivate(object sender, System.EventArgs e)
		{
			ReturnAddress();
		}

		/// <summary>
		/// Last sort direction per column, indexed by column number.
		/// </summary>
		public SortOrder[] OrderColumn;
		public void ContactView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{			
			// Every column starts as SortOrder.None, so the first click sorts ascending and later
			// clicks toggle between ascending and descending.
			if(OrderColumn[e.Column]!=SortOrder.Ascending)
			{
				OrderColumn[e.Column]=SortOrder.Ascending;
			}
			else
			{
				OrderColumn[e.Column]=SortOrder.Descending;
			}
			// Assigning the sorter makes the ListView sort right away, and a new comparer is made
			// on every click.
			ContactView.ListViewItemSorter=new ListViewItemComparer(e.Column,OrderColumn[e.Column]);
		}

		/// <summary>
		/// Indices 4 and 6 are the delete contact and properties buttons.
		/// </summary>
		public void ContactView_Enter(object sender, System.EventArgs e)
		{
            // Enables delete contact (4) and properties (6) once the contact list gets focus.
            AddressTool.Buttons[4].Enabled = true;
            AddressTool.Buttons[6].Enabled = true;
		}

		/// <summary>
		/// Tree nodes are only added at the top level in this form, so this check decides whether
		/// any rename can start.
		/// </summary>
		public void GroupView_BeforeLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			// Renaming is refused for top-level nodes.
			if(e.Node.Parent==null)
				e.CancelEdit=true;
		}

		/// <summary>
		/// The whole book is written back on every close, including after returning an address.
		/// </summary>
		public void AddressBook_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// e.Cancel is never set, so the form always closes, and the book is saved even if
			// nothing changed.
			AddressBookWorker worker=new AddressBookWorker();
			worker.SaveAddressBookToXML(AdrBook,AddrBookPath);	
		}

		public void GroupView_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
            // Label is null when the edit is cancelled or unchanged, and empty names are refused,
            // so the group keeps its name.
            if (e.Label != null && e.Label.Length > 0)
            {
                // Only the model is updated here; the tree control applies the new label to the
                // node itself.
                AddrGroup grp = (AddrGroup)e.Node.Tag;
                grp.Name = e.Label;
            }
            else {
                // Cancelling puts the node's old label back, which keeps it in step with the
                // unchanged group name.
                e.CancelEdit = true;
            }
		}

		public void GroupView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
            // While dragging, DragOver moves the selection across nodes; this flag stops the list
            // from refilling, so it keeps showing the source group.
            if (!FolderDrag) {
                ContactView.BeginUpdate();
			    ContactView.Items.Clear();
			    ContactView.EndUpdate();
                // A node without a Tag leaves the list empty.
                if (e.Node.Tag != null) {
                    FillContactView(e.Node.Tag);
                }
            }
		}

        /// <summary>
        /// Separators at 2 and 5 match no branch, so clicks on them do nothing.
        /// </summary>
        private void AddressTool_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // The dispatch relies on button order: 0 add group, 1 add contact, 3 delete group, 4
            // delete contact, 6 properties. Reordering the buttons breaks it.
            if (AddressTool.Buttons.IndexOf(e.Button) == 0)
            {
                AddrAddGroup();
            }
            else if (AddressTool.Buttons.IndexOf(e.Button) == 1)
            {
                AddrAddContact();
            }
            else if (AddressTool.Buttons.IndexOf(e.Button) == 6)
            {
                AddrContactProperties();
            }
            else if (AddressTool.Buttons.IndexOf(e.Button) == 3)
            {
                AddrDeleteGroup();
            }
            else if (AddressTool.Buttons.IndexOf(e.Button) == 4) {
                AddrDeleteContact();
            }
        }

        /// <summary>
        /// In edit mode a double-click opens the properties dialog for the single selected contact.
        /// </summary>
        void ContactView_DblClick(object sender, EventArgs e)
        {
            if (!IsReturnAddress)
                AddrContactProperties();
        }

        #region other code
        /// <summary>
        /// The effect is set to Move whatever the data is; GroupView_DragDrop checks the data type.
        /// </summary>
        private void Groups_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Remember the source group so it can be restored when the drag leaves or drops.
            beforeDrag = GroupView.SelectedNode;
            e.Effect = DragDropEffects.Move;
            GroupView.Focus();
            FolderDrag = true;
        }

        private void GroupView_DragLeave(object sender, EventArgs e)
        {
            // The flag is cleared before the source node is reselected, so AfterSelect shows the
            // source group's contacts again.
            FolderDrag = false;
            if (beforeDrag != null)
            {
                GroupView.SelectedNode = beforeDrag;
            }
        }

        private void GroupView_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Drag coordinates are in screen space and must be converted to tree coordinates.
            TreeNode node = GroupView.GetNodeAt(GroupView.PointToClient(new System.Drawing.Point(e.X, e.Y)));
            if (node != null) {
                // Expanding the node under the pointer reveals any child nodes as the drag passes
                // over them.
                node.Expand();
                // The selection follows the pointer, so on drop SelectedNode is the target group.
                GroupView.SelectedNode = node;
            }
        }

        /// <summary>
        /// SelectedNode is the target group and beforeDrag the source. For example, dragging two
        /// contacts from A to B adds each to B, removes it from A, and refills the list from A.
        /// </summary>
        private void GroupView_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // The data object is the ListView control itself, so the moved items are read from its
            // selection at drop time.
            if (GroupView.SelectedNode!=null && e.Data.GetDataPresent("System.Windows.Forms.ListView", false)&&e.Data.GetDataPresent("System.Windows.Forms.ListView", false))
            {
                ListView obj = (ListView)e.Data.GetData("System.Windows.Forms.ListView");
                // The model changes, but the dragged ListView's own items are only rebuilt by
                // FillContactView, which runs inside this loop.
                foreach (ListViewItem item in obj.SelectedItems)
                {
                    AddrContact contact = (AddrContact)item.Tag;
                    AddrGroup grp = (AddrGroup)GroupView.SelectedNode.Tag;
                    grp.AddrContacts.AddContact(contact);
                    // Each contact is added to the target before it is removed from the source
                    // group.
                    AddrGroup grpbefore = (AddrGroup)beforeDrag.Tag;                    
                    grpbefore.AddrContacts.RemoveContact(contact);
                    FillContactView(beforeDrag.Tag);
                }
            }
            // The flag is cleared before the selection is restored, so AfterSelect refills the
            // list for the source group.
            FolderDrag = false;
            GroupView.SelectedNode = beforeDrag;
        }

        /// <summary>
        /// Starts a move only when something is selected; the drop handler reads the selection
        /// itself.
        /// </summary>
        private void ContactView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (ContactView.SelectedItems.Count > 0) {
                // The whole control is the payload; GroupView_DragDrop looks it up by its type
                // name.
                ContactView.DoDragDrop(ContactView, DragDropEffects.Move);
            }
        }
        #endregion

        /// <summary>
        /// No action on selection change; the list selection is read only when a command runs.
        /// </summary>
        private void ContactView_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Compares the text of one column, in the given order.
        /// </summary>
        private class ListViewItemComparer : IComparer
        {
            /// <summary>
            /// Index into each item's SubItems; 0 is the name column.
            /// </summary>
            public int col;
            /// <summary>
            /// Any value other than Ascending, including the default None left by the parameterless
            /// constructor, sorts descending.
            /// </summary>
            public SortOrder order;
            public ListViewItemComparer()
            {
                col = 0;
            }

            public ListViewItemComparer(int column, System.Windows.Forms.SortOrder sorder)
            {
                col = column;
                order = sorder;
            }

            /// <summary>
            /// Both arguments are cast to ListViewItem. For example, "Ann" against "Bob" in
            /// ascending order gives a negative result, so Ann comes first.
            /// </summary>
            public int Compare(object x, object y)
            {
                // For descending order the arguments are swapped. The comparison uses the current
                // culture.
                if (order == SortOrder.Ascending)
                    return String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);
                else
                    return String.Compare(((ListViewItem)y).SubItems[col].Text, ((ListViewItem)x).SubItems[col].Text);
            }
        }
    }

	



}
