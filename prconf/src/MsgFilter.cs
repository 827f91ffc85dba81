/*
 * Implements a Windows Forms dialog that creates or edits one message filter and saves it under
 * HKEY_LOCAL_MACHINE. The caller sets nodes, Edit and, when editing, filter before showing the
 * form. On load, the folder tree is built from nodes and the saved values fill the controls.
 * Pressing OK validates the controls, copies them into filter, collects the checked folders, and
 * calls WriteToRegistry, which writes the filter key under subKeyFilters. Registry and validation
 * errors are shown through Mbox.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Configuration;
using Microsoft.Win32;

using Zaldebex;
using scutil;

namespace prconf
{
	public class MsgFilter : System.Windows.Forms.Form
	{
		/// <summary>
		/// Supplies ProgRootKey, from which MsgFilter_Load builds subKeyFilters.
		/// </summary>
		public MsgWork msgWork = new MsgWork();
		public string OldName = "";
		/// <summary>
		/// Set in MsgFilter_Load to ProgRootKey followed by \messagefilters, relative to
		/// HKEY_LOCAL_MACHINE.
		/// </summary>
		public string subKeyFilters = "";
		/// <summary>
		/// The cast selects the constructor overload that takes a Filter argument.
		/// </summary>
		public Filter filter = new Filter((Filter)null);

		public TextBox tbName;
		private CheckBox chkbEnabled;
		private CheckBox chkbFltBySender;
		public TextBox tbSenders;
		private CheckBox chkbFltBySubject;
		public TextBox tbSubjects;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabPageFilterBy;
		private System.Windows.Forms.TabPage tabPageWriteFolder;
		private Label lblSelectFolder;
		private Label lbFltlName;
		private Button btnCancel;
		public Button btnOK;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		public bool Edit;	//	If true - edit. False - new filter
		private FolderBrowserDialog fldBrowseDlg;
		private TreeView FldTreeView;
		private Label lblInfo;
		private TextBox tbInfo;
		/// <summary>
		/// Source tree for the folder list. It must be set before the form loads, or MsgFilter_Load
		/// skips everything.
		/// </summary>
		public TreeNodeCollection nodes;
		private CheckBox chkbUsrCopyInMailToFld;
		private CheckBox chkbUsrMoveInMailToFld;
		private CheckBox chkbFltByReportType;
	
		public MsgFilter()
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
			AppSettingsReader reader = new AppSettingsReader();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MsgFilter));
			this.lbFltlName = new System.Windows.Forms.Label();
			this.tbName = new System.Windows.Forms.TextBox();
			this.chkbEnabled = new System.Windows.Forms.CheckBox();
			this.chkbFltBySender = new System.Windows.Forms.CheckBox();
			this.tbSenders = new System.Windows.Forms.TextBox();
			this.tbSubjects = new System.Windows.Forms.TextBox();
			this.chkbFltBySubject = new System.Windows.Forms.CheckBox();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPageFilterBy = new System.Windows.Forms.TabPage();
			this.tabPageWriteFolder = new System.Windows.Forms.TabPage();
			this.chkbUsrCopyInMailToFld = new System.Windows.Forms.CheckBox();
			this.chkbUsrMoveInMailToFld = new System.Windows.Forms.CheckBox();
			this.lblSelectFolder = new System.Windows.Forms.Label();
			this.FldTreeView = new System.Windows.Forms.TreeView();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.fldBrowseDlg = new System.Windows.Forms.FolderBrowserDialog();
			this.lblInfo = new System.Windows.Forms.Label();
			this.tbInfo = new System.Windows.Forms.TextBox();
			this.chkbFltByReportType = new System.Windows.Forms.CheckBox();
			this.tabControl.SuspendLayout();
			this.tabPageFilterBy.SuspendLayout();
			this.tabPageWriteFolder.SuspendLayout();
			this.SuspendLayout();
			// 
			// lbFltlName
			// 
			this.lbFltlName.Location = new System.Drawing.Point(8, 32);
			this.lbFltlName.Name = "lbFltlName";
			this.lbFltlName.Size = new System.Drawing.Size(96, 24);
			this.lbFltlName.TabIndex = 1;
			this.lbFltlName.Text = ((string)(reader.GetValue("lblFilterName.Text", typeof(string))));
			this.lbFltlName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbName
			// 
			this.tbName.Location = new System.Drawing.Point(112, 32);
			this.tbName.Name = "tbName";
			this.tbName.Size = new System.Drawing.Size(216, 20);
			this.tbName.TabIndex = 1;
			// 
			// chkbEnabled
			// 
			this.chkbEnabled.Location = new System.Drawing.Point(8, 8);
			this.chkbEnabled.Name = "chkbEnabled";
			this.chkbEnabled.Size = new System.Drawing.Size(136, 16);
			this.chkbEnabled.TabIndex = 0;
			this.chkbEnabled.Text = ((string)(reader.GetValue("chkbFilterEnabled.Text", typeof(string))));
			// 
			// chkbFltBySender
			// 
			this.chkbFltBySender.Location = new System.Drawing.Point(8, 46);
			this.chkbFltBySender.Name = "chkbFltBySender";
			this.chkbFltBySender.Size = new System.Drawing.Size(288, 32);
			this.chkbFltBySender.TabIndex = 0;
			this.chkbFltBySender.Text = ((string)(reader.GetValue("chkbFltBySender.Text", typeof(string))));
			// 
			// tbSenders
			// 
			this.tbSenders.Location = new System.Drawing.Point(8, 81);
			this.tbSenders.Multiline = true;
			this.tbSenders.Name = "tbSenders";
			this.tbSenders.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbSenders.Size = new System.Drawing.Size(288, 82);
			this.tbSenders.TabIndex = 1;
			// 
			// tbSubjects
			// 
			this.tbSubjects.Location = new System.Drawing.Point(8, 204);
			this.tbSubjects.Multiline = true;
			this.tbSubjects.Name = "tbSubjects";
			this.tbSubjects.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbSubjects.Size = new System.Drawing.Size(288, 68);
			this.tbSubjects.TabIndex = 5;
			// 
			// chkbFltBySubject
			// 
			this.chkbFltBySubject.Location = new System.Drawing.Point(8, 171);
			this.chkbFltBySubject.Name = "chkbFltBySubject";
			this.chkbFltBySubject.Size = new System.Drawing.Size(280, 31);
			this.chkbFltBySubject.TabIndex = 4;
			this.chkbFltBySubject.Text = ((string)(reader.GetValue("chkbFltBySubject.Text", typeof(string))));
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPageFilterBy);
			this.tabControl.Controls.Add(this.tabPageWriteFolder);
			this.tabControl.Location = new System.Drawing.Point(8, 96);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(320, 304);
			this.tabControl.TabIndex = 4;
			// 
			// tabPageFilterBy
			// 
			this.tabPageFilterBy.Controls.Add(this.chkbFltByReportType);
			this.tabPageFilterBy.Controls.Add(this.tbSenders);
			this.tabPageFilterBy.Controls.Add(this.tbSubjects);
			this.tabPageFilterBy.Controls.Add(this.chkbFltBySubject);
			this.tabPageFilterBy.Controls.Add(this.chkbFltBySender);
			this.tabPageFilterBy.Location = new System.Drawing.Point(4, 22);
			this.tabPageFilterBy.Name = "tabPageFilterBy";
			this.tabPageFilterBy.Size = new System.Drawing.Size(312, 278);
			this.tabPageFilterBy.TabIndex = 0;
			this.tabPageFilterBy.Text = ((string)(reader.GetValue("tabPageFilterBy.Text", typeof(string))));
			// 
			// tabPageWriteFolder
			// 
			this.tabPageWriteFolder.Controls.Add(this.chkbUsrCopyInMailToFld);
			this.tabPageWriteFolder.Controls.Add(this.chkbUsrMoveInMailToFld);
			this.tabPageWriteFolder.Controls.Add(this.lblSelectFolder);
			this.tabPageWriteFolder.Controls.Add(this.FldTreeView);
			this.tabPageWriteFolder.Location = new System.Drawing.Point(4, 22);
			this.tabPageWriteFolder.Name = "tabPageWriteFolder";
			this.tabPageWriteFolder.Size = new System.Drawing.Size(312, 278);
			this.tabPageWriteFolder.TabIndex = 2;
			this.tabPageWriteFolder.Text = ((string)(reader.GetValue("tabPageWriteFolder.Text", typeof(string))));
			// 
			// chkbUsrCopyInMailToFld
			// 
			this.chkbUsrCopyInMailToFld.Location = new System.Drawing.Point(16, 32);
			this.chkbUsrCopyInMailToFld.Name = "chkbUsrCopyInMailToFld";
			this.chkbUsrCopyInMailToFld.Size = new System.Drawing.Size(288, 32);
			this.chkbUsrCopyInMailToFld.TabIndex = 11;
			this.chkbUsrCopyInMailToFld.Text = ((string)(reader.GetValue("chkbUsrCopyInMailToFld.Text", typeof(string))));
			this.chkbUsrCopyInMailToFld.CheckedChanged += new System.EventHandler(this.chkbUsrCopyInMailToFld_CheckedChanged);
			// 
			// chkbUsrMoveInMailToFld
			// 
			this.chkbUsrMoveInMailToFld.Location = new System.Drawing.Point(16, 8);
			this.chkbUsrMoveInMailToFld.Name = "chkbUsrMoveInMailToFld";
			this.chkbUsrMoveInMailToFld.Size = new System.Drawing.Size(288, 24);
			this.chkbUsrMoveInMailToFld.TabIndex = 10;
			this.chkbUsrMoveInMailToFld.Text = ((string)(reader.GetValue("chkbUsrMoveInMailToFld.Text", typeof(string))));
			this.chkbUsrMoveInMailToFld.CheckedChanged += new System.EventHandler(this.chkbUsrMoveInMailToFld_CheckedChanged);
			// 
			// lblSelectFolder
			// 
			this.lblSelectFolder.Location = new System.Drawing.Point(16, 72);
			this.lblSelectFolder.Name = "lblSelectFolder";
			this.lblSelectFolder.Size = new System.Drawing.Size(280, 32);
			this.lblSelectFolder.TabIndex = 3;
			this.lblSelectFolder.Text = ((string)(reader.GetValue("lblSelectFolder.Text", typeof(string))));
			// 
			// FldTreeView
			// 
			this.FldTreeView.CheckBoxes = true;
			this.FldTreeView.Location = new System.Drawing.Point(16, 104);
			this.FldTreeView.Name = "FldTreeView";
			this.FldTreeView.Size = new System.Drawing.Size(280, 168);
			this.FldTreeView.TabIndex = 2;
			this.FldTreeView.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.FldTreeView_BeforeCheck);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(256, 408);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = ((string)(reader.GetValue("btnCancel.Text", typeof(string))));
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(8, 408);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "OK";
			this.btnOK.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnOK_MouseDown);
			// 
			// lblInfo
			// 
			this.lblInfo.Location = new System.Drawing.Point(8, 64);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(96, 24);
			this.lblInfo.TabIndex = 26;
			this.lblInfo.Text = ((string)(reader.GetValue("lblFilterInfo.Text", typeof(string))));
			this.lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbInfo
			// 
			this.tbInfo.Location = new System.Drawing.Point(112, 64);
			this.tbInfo.Name = "tbInfo";
			this.tbInfo.Size = new System.Drawing.Size(216, 20);
			this.tbInfo.TabIndex = 2;
			// 
			// chkbFltByReportType
			// 
			this.chkbFltByReportType.Location = new System.Drawing.Point(8, 7);
			this.chkbFltByReportType.Name = "chkbFltByReportType";
			this.chkbFltByReportType.Size = new System.Drawing.Size(288, 37);
			this.chkbFltByReportType.TabIndex = 6;
			this.chkbFltByReportType.Text = ((string)(reader.GetValue("chkbFltByReportType.Text", typeof(string))));
			this.chkbFltByReportType.UseVisualStyleBackColor = true;
			// 
			// MsgFilter
			// 
			this.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(336, 439);
			this.Controls.Add(this.tbInfo);
			this.Controls.Add(this.tbName);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.chkbEnabled);
			this.Controls.Add(this.lbFltlName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "MsgFilter";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = ((string)(reader.GetValue("MsgFilterDlgName.Text", typeof(string))));
			this.Load += new System.EventHandler(this.MsgFilter_Load);
			this.tabControl.ResumeLayout(false);
			this.tabPageFilterBy.ResumeLayout(false);
			this.tabPageFilterBy.PerformLayout();
			this.tabPageWriteFolder.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		/// <summary>
		/// Shows a modal warning box with an OK button. It is used for every validation and
		/// registry error in this form.
		/// </summary>
		public static void Mbox(string buf)
		{
			MessageBox.Show(buf, "FleetMail", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return;
		}
		/// <summary>
		/// Returns 1 on success. -1 means the filter key was not reached, or its old subkeys could
		/// not be cleared. -2 means the key was opened or created and then only partly written.
		/// btnOK_MouseDown deletes the filter's key only on -2.
		/// </summary>
		public int WriteToRegistry()
		{
			RegistryKey rKey = null;

			// For example, a subKeyFilters of R\messagefilters and a name of Spam give
			// R\messagefilters\Spam.
			string FilterKeyPath = string.Format("{0}\\{1}", 
							subKeyFilters,filter.Name);
			/*
			*	If add new filter, make sure that filter with this name not exist
			*/
			if(Edit == false || string.Compare(OldName, filter.Name) != 0)
			{
				// A new filter or a renamed one must not collide with an existing key. This check
				// opens read-only. string.Compare here is case-sensitive, so a change in case
				// alone counts as a rename.
				rKey = Registry.LocalMachine.OpenSubKey(FilterKeyPath, false);
				if(rKey != null)
				{
					Mbox( string.Format(
							"Filter <{0}> already exist. Please select another name",
							filter.Name));
					return -1;
				}
				// The parent is reopened writable because CreateSubKey needs write access on it.
				rKey = Registry.LocalMachine.OpenSubKey(subKeyFilters, true);
				if(rKey == null)
				{
					Mbox( string.Format(
							"Failed open registry key {0}",subKeyFilters));
					return -1;
				}
				// From here on, rKey refers to the newly created filter key.
				rKey = rKey.CreateSubKey(filter.Name);
				if(rKey == null)
				{
					Mbox( string.Format(
							"Failed create registry key <{0}>",FilterKeyPath));
					return -1;
				}
			}
			else
			{
				// For an in-place edit, the key must already exist. A missing key fails and is not
				// recreated.
				rKey = Registry.LocalMachine.OpenSubKey(FilterKeyPath, true);
				if(rKey == null)
				{
					Mbox( string.Format(
							"Failed open registry key <{0}>",FilterKeyPath));
					return -1;
				}
			}

			int iVal = 0;
			string SubString = "";
			string StrVal = "";
			// Same path as FilterKeyPath. It is used only in error messages.
			string fld_sub_key_path = string.Format("{0}\\{1}", 
					subKeyFilters,filter.Name);

			/*
			*	Удалить все параметры key перед записью их заново
			*/
			string[] subkeys = new string[3];
			subkeys[0] = "FltSenders";
			subkeys[1] = "FltSubjects";
			subkeys[2] = "Folders";

			// The list subkeys are dropped before rewriting, so senders, subjects or folders
			// removed in the dialog do not remain.
			if(WorkRegistry.DeleteKeySubKeysArray(ref rKey, subkeys, ref SubString) == false)
			{
				Mbox(string.Format("Failed delete registry subkeys, error: <{0}>",SubString));
				return -1;
			}
			// Each sender becomes an empty subkey whose name is the sender text.
			RegistryKey FldKey = rKey.CreateSubKey("FltSenders");

			if(FldKey == null)
			{
				Mbox( string.Format(
						"Failed create registry key <{0}\\FltSenders>",
						fld_sub_key_path));
				return -1;
			}
			/*
			*	Записать все отправители
			*/
			for(int i = 0; i < filter.FltSenders.Count; i++)
			{
				StrVal = (string) filter.FltSenders[i];
				if(StrVal.Length < 1)continue;
				// A failure on one entry is only reported. The loop continues with the rest.
				RegistryKey SendKey = FldKey.CreateSubKey(StrVal);
				if(SendKey == null)
				{
					Mbox( string.Format(
							"Failed create registry key <{0}\\FltSenders\\{1}>",
							fld_sub_key_path, StrVal));
				}
				else 
				{
					SendKey.Close();
				}
			}
			FldKey.Close();
			/*
			*	Записать все предметы
			*/
			FldKey = rKey.CreateSubKey("FltSubjects");
			// From here on, failures return -2, because the filter key exists with partial
			// content.
			if(FldKey == null)
			{
				Mbox( string.Format(
						"Failed create registry key <{0}\\FltSubjects>",
						fld_sub_key_path));
				return -2;
			}

			for(int i = 0; i < filter.FltSubjects.Count; i++)
			{
				StrVal = (string) filter.FltSubjects[i];
				if(StrVal.Length < 1)continue;
				RegistryKey SubjKey = FldKey.CreateSubKey(StrVal);
				if(SubjKey == null)
				{
					Mbox( string.Format(
							"Failed create registry key <{0}\\FltSubjects\\{1}>",
							fld_sub_key_path,StrVal));
				}
				else SubjKey.Close();
			}
			FldKey.Close();
			/*
			*	Active
			*/
			if(filter.Enable == true)iVal = 1;
			else iVal = 0;

			// Flags are stored as DWORD 1 or 0.
			if(WorkRegistry.SetDwordVal(ref rKey,"Enabled",iVal,ref SubString) == false)
			{
				Mbox(string.Format("Failed set registry value, error: {0}",SubString));
				return -2;
			}
			/*
			*	Filter by sender 
			*/	
			if(filter.BySender == true) iVal = 1;
			else iVal = 0;

			// This DWORD shares the name FltSenders with the subkey created above. The registry
			// keeps values and subkeys apart, so both coexist.
			if(WorkRegistry.SetDwordVal(ref rKey,"FltSenders",iVal,ref SubString) == false)
			{
				Mbox(string.Format("Failed set registry value, error: {0}",SubString));
				return -2;
			}
			if(filter.BySubj == true) iVal = 1;
			else iVal = 0;

			// The value name is FltSubject, singular, while the list subkey is FltSubjects.
			// Readers must use these exact names.
			if(WorkRegistry.SetDwordVal(ref rKey,"FltSubject",iVal,ref SubString) == false)
			{
				Mbox(string.Format("Failed set registry value, error: {0}",SubString));
				return -2;
			}
            if (filter.ByReportType == true) iVal = 1;
            else iVal = 0;

            if (WorkRegistry.SetDwordVal(ref rKey, "FltReport", iVal, ref SubString) == false)
            {
                Mbox(string.Format("Failed set registry value, error: {0}", SubString));
                return -2;
            }
			// 0 means no folder action, 1 means move and 2 means copy, as set in btnOK_MouseDown.
			if(WorkRegistry.SetDwordVal(ref rKey,"PlaceToFolder",filter.FltCpyFolder,ref SubString) == false)
			{
				Mbox(string.Format("Failed set registry value, error: {0}",SubString));
				return -2;
			}
			if(WorkRegistry.SetStringVal(ref rKey,"Info",filter.Info,ref SubString) == false)
			{
				Mbox(string.Format("Failed set registry value, error: {0}",SubString));
				return -2;
			}

			// Entries are joined as name \x01 path, separated by \x02. For example, folders A at
			// p1 and B at p2 give "A\x01p1\x02B\x01p2". No folders give an empty string.
			StrVal = "";
			for(int i = 0; i < filter.FldInfArr.Count; i++)
			{
				FldInf fInf = (FldInf)filter.FldInfArr[i];
				// Only the first entry is written without a leading \x02 separator.
				if(StrVal.Length < 1)
					StrVal += string.Format("{0}\x01{1}",fInf.FldName,fInf.FldPath);
				else
					StrVal += string.Format("\x02{0}\x01{1}",fInf.FldName,fInf.FldPath);
			}
			if(WorkRegistry.SetStringVal(ref rKey,"Folders",StrVal,ref SubString) == false)
			{
				Mbox(string.Format("Failed set registry value, error: {0}",SubString));
				return -2;
			}

			rKey.Close();
			return 1;
		}
		/// <summary>
		/// Removes the whole key named OldName under subKeyFilters. A failed delete is only
		/// reported, and 1 is still returned.
		/// </summary>
		public int DeleteOldKey()
		{
			// The parent is opened writable so that the child key OldName can be removed with its
			// subkeys.
			RegistryKey Key = Registry.LocalMachine.OpenSubKey(subKeyFilters, true);
			if(Key == null)
			{
				Mbox( string.Format(
						"Failed open registry key {0}",subKeyFilters));
				return -1;
			}
			string SubString = "";
			if(WorkRegistry.DeleteKeySubKeys(ref Key, OldName,ref SubString) == false)
			{
				Mbox(string.Format("Failed delete registry key {0}\\{1}, error: <{2}>",
					subKeyFilters,OldName,SubString));
			}
			Key.Close();
			return 1;
		}
		/// <summary>
		/// OldName keeps the loaded name, so WriteToRegistry can tell a rename from an in-place
		/// edit.
		/// </summary>
		public void LoadParams()
		{
			OldName = filter.Name;
			tbName.Text = filter.Name;

			tbInfo.Text = filter.Info;
            chkbEnabled.Checked = filter.Enable;
            chkbFltBySender.Checked = filter.BySender;
            chkbFltByReportType.Checked = filter.ByReportType;
            chkbFltBySubject.Checked = filter.BySubj;

			// Any value other than 1 or 2 leaves both action boxes cleared.
			if(filter.FltCpyFolder == 2)
			{
				chkbUsrCopyInMailToFld.Checked = true;
				chkbUsrMoveInMailToFld.Checked = false;
			}
			else if(filter.FltCpyFolder == 1)
			{
				chkbUsrCopyInMailToFld.Checked = false;
				chkbUsrMoveInMailToFld.Checked = true;
			}
			else
			{
				chkbUsrCopyInMailToFld.Checked = false;
				chkbUsrMoveInMailToFld.Checked = false;
			}

			// Each entry is appended with CRLF, so the text box ends with a trailing newline.
			// btnOK_MouseDown drops the resulting empty line.
			int i = 0;
			string Str = "";
			for(i = 0; i < filter.FltSenders.Count; i++)
			{
				Str = (string) filter.FltSenders[i];
				if(Str.Length < 1) continue;
				Str += "\r\n";
				tbSenders.AppendText(Str);
			}
			for(i = 0; i < filter.FltSubjects.Count; i++)
			{
				Str = (string) filter.FltSubjects[i];
				if(Str.Length < 1) continue;
				Str += "\r\n";
				tbSubjects.AppendText(Str);
			}
			/*
			 *	Отметить только те папки, которые были сохранены в параметрах фильтра
			 */
			for(i = 0; i < filter.FldInfArr.Count; i++)
			{
				FldInf fInf = (FldInf)filter.FldInfArr[i];
				// The search starts below the first root node, so the root itself is never
				// matched. It needs the tree loaded with at least one root.
				SetNodesChecked(FldTreeView.Nodes[0].Nodes,fInf.FldPath);
			}
			return;
		}
		/// <summary>
		/// The comparison ignores case. Every matching node in the subtree is checked, not just the
		/// first one.
		/// </summary>
		public void SetNodesChecked(TreeNodeCollection nodes, string FldPath)
		{
			for(int i = 0; i < nodes.Count; i++)
			{
				// A Tag that is not a FldNodeSet makes the cast throw. A null Tag throws when
				// FldMboxPath is read.
				FldNodeSet FldInfo = (FldNodeSet) nodes[i].Tag;
				if(string.Compare(FldInfo.FldMboxPath, FldPath,true) == 0)
				{
					// Setting Checked raises BeforeCheck. Nodes whose Mode is cancelled there stay
					// unchecked even when their path matches.
					nodes[i].Checked = true;
				}
				if(nodes[i].Nodes.Count > 0)
					SetNodesChecked(nodes[i].Nodes,FldPath);
			}
		}

		/// <summary>
		/// Without nodes, the dialog shows no tree, no loaded values and no registry path.
		/// subKeyFilters then stays empty.
		/// </summary>
		private void MsgFilter_Load(object sender, System.EventArgs e)
		{
			if(nodes == null) return;
			// The tree is filled before LoadParams, which checks the saved folders in it.
			ConfWnd.LoadNodes(nodes,null,FldTreeView);
			if(Edit == true) LoadParams();
			else chkbEnabled.Checked = true;

			FldTreeView.ExpandAll();
			// Set last. It is read only by the registry methods, which run after OK.
			subKeyFilters = string.Format("{0}\\messagefilters",msgWork.ProgRootKey);
		}
		/// <summary>
		/// Appends to filter.FldInfArr without clearing it, so the caller clears it first. Every
		/// node's Tag must be a FldNodeSet.
		/// </summary>
		public void FindCheckedFolders(TreeNodeCollection nodes)
		{
			// Called on all root nodes, so a checked root is collected too.
			for(int i = 0; i < nodes.Count; i++)
			{
				FldNodeSet FldInfo = (FldNodeSet) nodes[i].Tag;
				if(nodes[i].Checked == true)
				{
					FldInf fInf = new FldInf();
					fInf.FldName = FldInfo.FldName;
					fInf.FldPath = FldInfo.FldMboxPath;
					filter.FldInfArr.Add(fInf);
				}
				if(nodes[i].Nodes.Count > 0)
					FindCheckedFolders(nodes[i].Nodes);
			}
		}

		/// <summary>
		/// The dialog closes only when every check and the save succeed. Each early return leaves
		/// DialogResult unset, so the form stays open.
		/// </summary>
		private void btnOK_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// This runs on mouse down. Pressing the button from the keyboard raises Click, not
			// MouseDown, so it does not reach this handler.
			if(tbName.Text.Length < 1)
			{
				Mbox("Please enter filter name");
				return;
			}
			// filter is updated step by step, so a check that fails later leaves the earlier
			// fields already changed.
			filter.Name = tbName.Text;
			filter.Info = tbInfo.Text;

            filter.Enable = chkbEnabled.Checked;

            // At least one match criterion or folder action must be on.
            if (!chkbFltByReportType.Checked && !chkbFltBySender.Checked && !chkbFltBySubject.Checked &&
                !chkbUsrMoveInMailToFld.Checked && !chkbUsrCopyInMailToFld.Checked)
			{
				Mbox("Please set filtering parameters and action for filtered messages");
				return;
			}
            filter.ByReportType = chkbFltByReportType.Checked;

			if(chkbFltBySender.Checked == true)
			{
				// Lines of an empty text box is an empty array, which triggers this message.
				if(tbSenders.Lines.Length < 1)
				{
					Mbox("Please enter sender addresses");
					return;
				}
				filter.BySender = true;
			}
			else
			{
				filter.BySender = false;
			}
			// The lists are rebuilt even when their filter is off, so entered text is kept. Empty
			// lines are dropped.
			filter.FltSenders.Clear();
			foreach(string s in tbSenders.Lines)
			{
				if(s.Length > 0)
				{
					filter.FltSenders.Add(s);
				}
			}

			if(chkbFltBySubject.Checked == true)
			{
				if(tbSubjects.Lines.Length < 1)
				{
					Mbox("Please enter subject");
					return;
				}
				filter.BySubj = true;
			}
			else
			{
				filter.BySubj = false;
			}
			filter.FltSubjects.Clear();
			foreach(string s in tbSubjects.Lines)
			{
				if(s.Length > 0)
				{
					filter.FltSubjects.Add(s);
				}
			}
			// Move takes precedence if both boxes are somehow checked.
			if(chkbUsrMoveInMailToFld.Checked == true)
			{
				// Codes 1 for move and 2 for copy are what LoadParams and the PlaceToFolder value
				// expect.
				filter.FltCpyFolder = 1;
			}
			else if(chkbUsrCopyInMailToFld.Checked == true)
			{
				filter.FltCpyFolder = 2;
			}
			else
			{
				filter.FltCpyFolder = 0;
			}

			// Cleared here because FindCheckedFolders only appends.
			filter.FldInfArr.Clear();
			FindCheckedFolders(FldTreeView.Nodes);
			// A folder action needs at least one checked folder. A filter with no action may have
			// none.
			if(filter.FltCpyFolder > 0 && filter.FldInfArr.Count < 1)
			{
				Mbox("Please select folders to place message");
				return;
			}
			/*
			 *	Save data
			 */
			int err = WriteToRegistry();
			if(err < 0)
			{
				if(err == -2)
				{
					// On -2, the key named filter.Name is removed. For an in-place edit, that is
					// the filter's existing key.
					RegistryKey Key = Registry.LocalMachine.OpenSubKey(subKeyFilters, true);
					if(Key == null)
					{
						Mbox( string.Format(
								"Failed open registry key {0}",subKeyFilters));
					}
					else
					{
						Key.DeleteSubKey(filter.Name);
						Key.Close();
					}
				}
				Mbox(string.Format("Failed create filter <{0}>",filter.Name));
				return;
			}
			/*
			 *	Нажатие кнопки OK для закрытия формы фильтра
			 */
			btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			// Setting DialogResult on a modal form closes it. The caller reads OK as success.
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Update();
		}


		/// <summary>
		/// Nodes with Mode 0, 2, 3, 4 or 5 cannot change their check state, so only nodes with
		/// other modes can be chosen as targets.
		/// </summary>
		private void FldTreeView_BeforeCheck(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			// Every node's Tag must be a FldNodeSet, as in the other tree walks here.
			FldNodeSet FldInfo = (FldNodeSet) e.Node.Tag;
			if(FldInfo.Mode == 0 
				|| FldInfo.Mode == 2
				|| FldInfo.Mode == 3
				|| FldInfo.Mode == 4
				|| FldInfo.Mode == 5)
			{
				/*
				 *	Cancel - to prevent select or unselect 
				 */
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Move and copy are kept mutually exclusive. Clearing the other box fires its handler,
		/// which then does nothing.
		/// </summary>
		private void chkbUsrMoveInMailToFld_CheckedChanged(object sender, System.EventArgs e)
		{
			// Only the box just checked clears the other one. Clearing a box leaves the other
			// unchanged.
			if(chkbUsrMoveInMailToFld.Checked == true && chkbUsrCopyInMailToFld.Checked == true)
			{
				chkbUsrCopyInMailToFld.Checked = false;
			}
		}

		private void chkbUsrCopyInMailToFld_CheckedChanged(object sender, System.EventArgs e)
		{
			if(chkbUsrCopyInMailToFld.Checked == true && chkbUsrMoveInMailToFld.Checked == true)
			{
				chkbUsrMoveInMailToFld.Checked = false;
			}
		}
	}
}
