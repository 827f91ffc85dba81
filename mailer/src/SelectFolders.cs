/*
 * A modal dialog for choosing a mail folder from a tree, with checks that change with the numeric
 * mode. Callers fill the tree with LoadNodes and preselect a folder with SetSelected before
 * showing it. The OK button's MouseDown handler runs the checks and sets the button's DialogResult
 * only when they pass, so the Click that follows closes the dialog. The chosen node, its name and
 * its mailbox path come back through public fields. Mode 3 compares against the folder stored by
 * SetSelected.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace mailer
{
	/// <summary>
	/// Summary description for SelectFolders.
	/// </summary>
	public class SelectFolders : System.Windows.Forms.Form
	{
		public System.Windows.Forms.Label lblFolders;
		public System.Windows.Forms.TreeView FldTreeView;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		public System.Windows.Forms.TextBox tbFolderName;
		/// <summary>
		/// Text of the node picked on OK.
		/// </summary>
		public string sldFolder = "";
		/// <summary>
		/// Folder name that mode 4 refuses as a target, compared case-insensitively.
		/// </summary>
		public string OrigSldFolder = "";
		/// <summary>
		/// FldMboxPath of the picked node's FldNodeSet tag.
		/// </summary>
		public string sldFolderFullPath = "";
		public System.Windows.Forms.Label lblFolderName;
		public int mode = 0;
		public enum FldrDlgModes { FLDRS_COPY_MOVE_MSG = 4 }	// values of mode: 0 select, 1 create, 2 rename, 3 move folder
		public System.Windows.Forms.TreeNode seldNode = null;
		/// <summary>
		/// Names that create and rename compare against to detect duplicates; null skips that
		/// check.
		/// </summary>
		public System.Windows.Forms.TreeNodeCollection nodes = null;
		public Zaldebex.FldNodeSet fldSeldSet = null;
		/// <summary>
		/// Folder preselected by SetSelected, used by mode 3 as the folder being moved.
		/// </summary>
		public Zaldebex.FldNodeSet fldFirstSeld = null;
		private System.ComponentModel.Container components = null;

		public SelectFolders()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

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
            System.Configuration.AppSettingsReader resources = new System.Configuration.AppSettingsReader();
            this.FldTreeView = new System.Windows.Forms.TreeView();
            this.lblFolders = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tbFolderName = new System.Windows.Forms.TextBox();
            this.lblFolderName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // FldTreeView
            // 
            this.FldTreeView.HideSelection = false;
            this.FldTreeView.Location = new System.Drawing.Point(8, 80);
            this.FldTreeView.Name = "FldTreeView";
            this.FldTreeView.Size = new System.Drawing.Size(318, 245);
            this.FldTreeView.TabIndex = 1;
            // 
            // lblFolders
            // 
            this.lblFolders.Location = new System.Drawing.Point(9, 48);
            this.lblFolders.Name = "lblFolders";
            this.lblFolders.Size = new System.Drawing.Size(317, 29);
            this.lblFolders.TabIndex = 1;
            this.lblFolders.Text = ((string)(resources.GetValue("fldRoot.Text", typeof(string))));
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(8, 331);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = ((string)(resources.GetValue("btnOK.Text", typeof(string))));
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnOK.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnOK_MouseDown);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(251, 331);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = ((string)(resources.GetValue("btnCancel.Text", typeof(string))));
            // 
            // tbFolderName
            // 
            this.tbFolderName.Location = new System.Drawing.Point(8, 24);
            this.tbFolderName.Name = "tbFolderName";
            this.tbFolderName.Size = new System.Drawing.Size(318, 21);
            this.tbFolderName.TabIndex = 0;
            // 
            // lblFolderName
            // 
            this.lblFolderName.Location = new System.Drawing.Point(8, 8);
            this.lblFolderName.Name = "lblFolderName";
            this.lblFolderName.Size = new System.Drawing.Size(176, 16);
            this.lblFolderName.TabIndex = 5;
            this.lblFolderName.Text = ((string)(resources.GetValue("lblFolderName.Text", typeof(string))));
            // 
            // SelectFolders
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(338, 366);
            this.Controls.Add(this.lblFolderName);
            this.Controls.Add(this.tbFolderName);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblFolders);
            this.Controls.Add(this.FldTreeView);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "SelectFolders";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = ((string)(resources.GetValue("SelectFoldersDlg.Text", typeof(string))));
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

		/// <summary>
		/// Copies the tree recursively, keeping only Text and Tag, so both trees share the same
		/// FldNodeSet objects. A null parentNode adds at the top level; existing nodes are kept.
		/// </summary>
		public  void LoadNodes( System.Windows.Forms.TreeNodeCollection nodes, System.Windows.Forms.TreeNode parentNode)
		{
			for(int i = 0; i < nodes.Count; i++)
			{
				System.Windows.Forms.TreeNode childNode = new System.Windows.Forms.TreeNode(nodes[i].Text);
				childNode.Tag = nodes[i].Tag;
				if(parentNode == null)
				{
					FldTreeView.Nodes.Add(childNode);
				}else{
					parentNode.Nodes.Add(childNode);
				}		
				if( nodes[i].Nodes.Count > 0 )
					LoadNodes( nodes[i].Nodes, childNode);
				
			}
		}

		/// <summary>
		/// Runs after MouseDown and records the selection a second time. In mode 0 with a root
		/// node, or mode 1 with an empty name, it returns before writing any fields.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if( FldTreeView.SelectedNode != null )
			{
				Zaldebex.FldNodeSet fd;
				if( (mode == 0) && (FldTreeView.SelectedNode.Parent == null))
					return;
				if((mode == 1) && ( tbFolderName.Text.Length < 1 ) )
					return;
			
				seldNode = FldTreeView.SelectedNode;
				sldFolder = FldTreeView.SelectedNode.Text;
				fd = (Zaldebex.FldNodeSet)FldTreeView.SelectedNode.Tag;
				sldFolderFullPath = fd.FldMboxPath;
			}
		}

		/// <summary>
		/// Depth-first pre-order search with a case-insensitive match on FldMboxPath. It returns
		/// the first match or null. Every node's Tag must be a FldNodeSet.
		/// </summary>
		public System.Windows.Forms.TreeNode FindFolder( System.Windows.Forms.TreeNodeCollection nodes, string path)
		{
			System.Windows.Forms.TreeNode retNode = null;

			for(int i = 0; i < nodes.Count; i++)
			{
				Zaldebex.FldNodeSet fld = (Zaldebex.FldNodeSet)nodes[i].Tag;
				if( string.Compare(fld.FldMboxPath, path, true) == 0)
					return nodes[i];
				if( nodes[i].Nodes.Count > 0 )
					retNode = FindFolder( nodes[i].Nodes, path);
				if( retNode != null)
					return retNode;
			}
			return retNode;
		}

		/// <summary>
		/// When no node matches, the selection and fldFirstSeld stay unchanged.
		/// </summary>
		public void SetSelected( string path )
		{
			System.Windows.Forms.TreeNode fNode = FindFolder( FldTreeView.Nodes, path);
			if( fNode != null ) 
			{	FldTreeView.SelectedNode = fNode;
				fldFirstSeld = (Zaldebex.FldNodeSet)fNode.Tag;
			}
			
		}

		/// <summary>
		/// True when the node or one of its ancestors is the folder in fldFirstSeld.
		/// </summary>
		private bool IsSelfOrDescendant( System.Windows.Forms.TreeNode node )
		{
			// Walks up the Parent chain until it passes the top-level node.
			for( ; node != null; node = node.Parent )
				if( ((Zaldebex.FldNodeSet)node.Tag).FldFullName == fldFirstSeld.FldFullName )
					return true;
			return false;
		}

		/// <summary>
		/// MouseDown fires before Click, so this handler decides whether the Click closes the
		/// dialog.
		/// </summary>
		private void btnOK_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			bool bExists = false;
			// Create and rename need a non-empty name that differs from every entry in nodes. For
			// example, "Inbox" clashes with "inbox".
			if(( mode == 2 ) || (mode == 1))
			{
				if(tbFolderName.Text.Length < 1)
				{
					Mailer.Mbox("Please enter folder name");
					return;
				}
				if( nodes != null )
				{
					for( int i = 0; i < nodes.Count; i++)
					{
						if( string.Compare(nodes[i].Text, tbFolderName.Text, true ) == 0)
						{ 
							bExists = true;
							break;
						}
					}
				}
				if(bExists)
				{
					Mailer.Mbox(string.Format("Name \"{0}\" already exist, Please enter another name",tbFolderName.Text));
					return;
				}
				// Rename closes here and needs no tree selection.
				if( mode == 2 )
				{
					btnOK.DialogResult = DialogResult.OK;
					this.Update();
					return;
				}
			}
			if( FldTreeView.SelectedNode == null )
			{
				Mailer.Mbox("Not selected any folder");
				return;
			}
			// Top-level nodes are refused as targets for select, move folder and mode 4.
			if( ( mode == 0 || mode == 3 || mode == 4 ) && (FldTreeView.SelectedNode.Parent == null))
			{
				Mailer.Mbox("Please select not root folder");
				return;
			}
			seldNode = FldTreeView.SelectedNode;
			sldFolder = FldTreeView.SelectedNode.Text;
			fldSeldSet = (Zaldebex.FldNodeSet)FldTreeView.SelectedNode.Tag; 
			sldFolderFullPath = fldSeldSet.FldMboxPath;
			if( mode == 3 )
			{
				// Folders whose FldNodeSet Mode is 2 are refused as targets.
				if( fldSeldSet.Mode == 2)
				{
					Mailer.Mbox(string.Format("You can not move to folder \"{0}\", Please select another folder", fldSeldSet.FldName));
					return;
				}

				if(seldNode.Nodes != null)
				{
					// The move is refused when the target has the same name as the moved folder,
					// or already has a child with that name. Both checks ignore case.
					if(string.Compare(seldNode.Text, fldFirstSeld.FldName, true ) == 0)
					{
						Mailer.Mbox(string.Format("Name \"{0}\" already exist, Please select another folder", fldFirstSeld.FldName));
						return;
					}
					for(int i = 0; i < seldNode.Nodes.Count; i++)
					{
						if(string.Compare(seldNode.Nodes[i].Text, fldFirstSeld.FldName, true ) == 0)
						{ 
							bExists = true;
							break;
						}
					}
				}
				if(bExists)
				{
					Mailer.Mbox(string.Format("Name \"{0}\" already exist, Please select another folder", fldFirstSeld.FldName));
					return;
				}
				
				Zaldebex.FldNodeSet fldNodeSet = (Zaldebex.FldNodeSet)seldNode.Tag;
				// The target is refused when it or any of its ancestors has the moved folder's
				// FldFullName. Example: moving "A" onto "A/B" is refused. The compare is
				// case-sensitive, unlike the name checks.
				if( IsSelfOrDescendant(seldNode) )
				{
					Mailer.Mbox(string.Format("You can not move into the child folder \"{0}\", Please select another folder", fldNodeSet.FldName));
					return;
				}
			}
			if(( mode == 1 ) && ( fldSeldSet.Mode == 2 ))
			{
				Mailer.Mbox(string.Format("You can not create under {0} folder", sldFolder));
				return;
			}
			if(( mode == 4 ) && ( fldSeldSet.Mode == 2 ))
			{
				Mailer.Mbox(string.Format("You can not move or copy to folder \"{0}\", Please select another folder", fldSeldSet.FldName));
				return;
			}
			// This compares names, not paths, so a folder with the same name elsewhere is refused
			// too.
			if(( mode == 4 ) && ( string.Compare(fldSeldSet.FldName, OrigSldFolder, true ) == 0 ))
			{
				Mailer.Mbox(string.Format("You can not move or copy to the same folder \"{0}\", Please select another folder", fldSeldSet.FldName));
				return;
			}
			// With DialogResult set on the button, the Click that follows closes the form with OK.
			btnOK.DialogResult = DialogResult.OK;
			this.Update();
		}
	}
}
