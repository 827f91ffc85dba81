/*
 * Handles the main mail window's toolbar and menu commands, and filters and searches messages.
 * Most click handlers call a form method or open a configuration, log, preview or address-book
 * window, passing it the shared msgWork, radmFn and gDefaultProfile state and delegates that call
 * back into this form. Filtering has a set order: FilterMsgInFolder first stores the dialog
 * choices in FltParam and sets ObjectCompare, and only then does FilterCheckMsg test messages
 * against them. The matches either refill the current folder's list view or fill a separate
 * results window, and FindSubFolders walks nested folders recursively. CancelFilter rebuilds the
 * list from the folder's loaded messages, which filtering leaves untouched, and the language
 * handlers swap the application config file, store a registry value that RunHelp later reads, and
 * close the form.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Zaldebex;
using scutil;
using mailer;

namespace mailer
{
	public partial class Mailer : System.Windows.Forms.Form
	{		
		private void toolStripBtnPrint_Click_1(object sender, System.EventArgs e)
		{
			PrintMessage();
		}

		private void toolStripBtnDelete_Click_1(object sender, System.EventArgs e)
		{
			MsgDeleteFromFolder();
		}

		/// <summary>
		/// Starts a transfer session with the default profile; the drop-down items handled below
		/// choose another profile.
		/// </summary>
		private void toolStripSplitBtnDeliverHUB_ButtonClick_1(object sender, System.EventArgs e)
		{
			DoTransfSession(gDefaultProfile, true);
		}

		/// <summary>
		/// Each click creates a new address book window and shows it modally, pointed at the
		/// message store's address book file and at addrlang.ini in the start-up folder.
		/// </summary>
		private void toolStripBtnAddrBook_Click_1(object sender, System.EventArgs e)
		{
			AddrBook = new AddressBookDll.AddressBook();

			AddrBook.AddrBookPath = msgWork.AddrBookFile;
			AddrBook.ConfigAddrLangPath = string.Format("{0}\\addrlang.ini", Application.StartupPath);
			AddrBook.ShowDialog();
		}

		/// <summary>
		/// Takes the profile name from the clicked item's text by dropping its first 20 characters
		/// and its last one: a 30-character text yields the 9 characters at positions 20 to 28.
		/// Texts shorter than 22 characters are ignored, so the extracted name has at least one
		/// character.
		/// </summary>
		private void toolStripSplitBtnDeliverHUB_DropDownItemClicked_1(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
		{
			if (e.ClickedItem.Text.Length < 22) return;
			string doProf = e.ClickedItem.Text.Substring(20, e.ClickedItem.Text.Length-21);
			DoTransfSession(doProf, true);
		}
		private void toolStripSplitBtnFilter_ButtonClick(object sender, System.EventArgs e)
		{		
			FilterMsgInFolder();
		}

		private void toolStripMenItCreateNewFilter_Click(object sender, System.EventArgs e)
		{
			AddNewInFilter();
		}

		private void toolStripMenItAddSenderFilter_Click(object sender, System.EventArgs e)
		{
			AddSenderSubjToFilter(true);
		}

		private void toolStripMenItAddSubjectFilter_Click(object sender, System.EventArgs e)
		{
			AddSenderSubjToFilter(false);
		}

		/// <summary>
		/// Runs each time the menu opens. With no message selected, all three items are disabled.
		/// With a selection, creating a filter is allowed, but adding a sender or subject to a
		/// filter is allowed only when at least one filter already exists.
		/// </summary>
		private void toolStripSplitBtnFilter_DropDownOpening(object sender, System.EventArgs e)
		{
			int cur = gCurrentFldSet.msgLV.SelectedItems.Count;
			if (cur < 1) 
			{
				toolStripMenItCreateNewFilter.Enabled = false;
				toolStripMenItAddSenderFilter.Enabled = false;
				toolStripMenItAddSubjectFilter.Enabled = false;
			}
			else 
			{
				toolStripMenItCreateNewFilter.Enabled = true;

				if (msgWork.MsgFltArr.GetCount() > 0) 
				{
					toolStripMenItAddSenderFilter.Enabled = true;
					toolStripMenItAddSubjectFilter.Enabled = true;
				}
				else 
				{
					toolStripMenItAddSenderFilter.Enabled = false;
					toolStripMenItAddSubjectFilter.Enabled = false;
				}
			}
		}

		private void toolStripMenItCancelFilter_Click(object sender, System.EventArgs e)
		{
			CancelFilter();			
		}

		/// <summary>
		/// Maps the combo position to a compression level: index 0 sets 6, index 1 sets 4, and any
		/// other index sets 1.
		/// </summary>
		private void toolStripCmboxComperssLevel_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ToolStripComboBox cbox = (System.Windows.Forms.ToolStripComboBox)sender;
			if (cbox.SelectedIndex == 0) SetComprLevel(6);
			else if (cbox.SelectedIndex == 1) SetComprLevel(4);
			else SetComprLevel(1);
		}

		/// <summary>
		/// Opens the configuration window modelessly with the shared state, the tree's folder
		/// nodes, and delegates for sending messages, showing compression progress and reloading
		/// profiles and tasks on this form. The window is placed 50 pixels left of and 100 pixels
		/// below this form's corner, and the corner itself is passed as Xpos and Ypos.
		/// </summary>
		private void toolStripSplitBtnConfig_ButtonClick(object sender, System.EventArgs e)
		{
			prconf.ConfWnd wndCfg = new prconf.ConfWnd();
			wndCfg.msgWork = msgWork;
			wndCfg.radmWork = radmFn;
			wndCfg.gDefaultProfile = gDefaultProfile;

			wndCfg.delegSendAftMsg = new prconf.ConfWnd.SendAftMsg(SendAftMsg);
			wndCfg.delegshowComprWnd = new prconf.ConfWnd.showComprWnd(showComprWnd);
			wndCfg.WorkMode = 0;
			wndCfg.nodes = this.FldTreeView.Nodes;

			wndCfg.delegReloadProfles = new prconf.ConfWnd.ReloadProfilesDeleg(ReloadConnectProfiles);
			wndCfg.delegReloadAft = new prconf.ConfWnd.ReloadAftDeleg(ReloadAftTasks);
			wndCfg.Xpos = this.Location.X;
			wndCfg.Ypos = this.Location.Y;
			wndCfg.Location = new Point(Location.X-50, Location.Y+100);
			wndCfg.Show();
		}

		/// <summary>
		/// Loads a client configuration from the chosen .cfg file and then reloads the connection
		/// profiles so they match the new file. Nothing changes if the dialog is cancelled.
		/// </summary>
		private void toolStripMenItConfig_Click(object sender, System.EventArgs e)
		{
			openFileDialog.InitialDirectory = Directory.GetCurrentDirectory();
			openFileDialog.Filter = "Config files (*.cfg)|*.cfg|All files (*.*)|*.*";
			openFileDialog.FilterIndex = 1;
			openFileDialog.RestoreDirectory = true;

			if(openFileDialog.ShowDialog() == DialogResult.OK)
			{
				msgWork.LoadClientConfigFromFile(openFileDialog.FileName);
				this.ReloadConnectProfiles();
			}
		}

		/// <summary>
		/// Opens the address assignment window with the same shared state as the configuration
		/// window, but passes this form's WorkMode instead of 0.
		/// </summary>
		private void toolStripBtnAccountEmails_Click(object sender, System.EventArgs e)
		{
			prconf.AssignAddr wndAcc = new prconf.AssignAddr();
			wndAcc.msgWork = msgWork;
			wndAcc.radmWork = radmFn;
			wndAcc.gDefaultProfile = gDefaultProfile;

			wndAcc.delegSendAftMsg = new prconf.AssignAddr.SendAftMsg(SendAftMsg);
			wndAcc.delegshowComprWnd = new prconf.AssignAddr.showComprWnd(showComprWnd);
			wndAcc.WorkMode = WorkMode;		
			wndAcc.Show();
		}

		/// <summary>
		/// Opens the e-mail access window 50 pixels below this form's corner and hands it the
		/// compression progress bar's window handle.
		/// </summary>
		private void toolStripBtnAccess_Click(object sender, System.EventArgs e)
		{
			EmailAccess wnd = new EmailAccess();
		
			wnd.Xpos = this.Location.X;
			wnd.Ypos = this.Location.Y;
			wnd.Location = new System.Drawing.Point(wnd.Xpos, wnd.Ypos+50);
			wnd.hCtrl = this.progrBarCompress.Handle;
			wnd.delegSendAftMsg = new EmailAccess.SendAftMsg(SendAftMsg);
			wnd.radmWork = radmFn;

			// In WorkMode 2 the profile combo is filled from the dial profile menu, copying item
			// texts up to the first "-" item, so entries after it are not offered.
			if (WorkMode == 2) 
			{
				for (int i = 0; i < ctxMenDialProfiles.MenuItems.Count; i++) 
				{
					if (ctxMenDialProfiles.MenuItems[i].Text == "-") break;
					wnd.cmbProfiles.Items.Add(ctxMenDialProfiles.MenuItems[i].Text);
				}
			}

			wnd.Show();
		}

		/// <summary>
		/// Opens the remote preview window modelessly with the connection profiles array and the
		/// default profile.
		/// </summary>
		private void toolStripBtnPreview_Click(object sender, System.EventArgs e)
		{
			TrSess.RemotePreview rem = new TrSess.RemotePreview();
			rem.msgWork = msgWork;

			rem.WorkMode = WorkMode;

			rem.radmWork = radmFn;
			rem.dialProfilesArr = msgWork.ConnProfArr;
			rem.Xpos = this.Location.X;
			rem.Ypos = this.Location.Y;
			rem.defaultProfile = gDefaultProfile;
			rem.Show();
		}

		private void toolStripBtnProperties_Click(object sender, System.EventArgs e)
		{
			PropertiesDlg wnd = new PropertiesDlg();
			wnd.ShowDialog();
		}

		/// <summary>
		/// Opens the event log window 50 pixels below this form's corner; its delegates let it
		/// start a predefined new message and open a message by ID through this form.
		/// </summary>
		private void toolStripSplitBtnEvents_ButtonClick(object sender, System.EventArgs e)
		{
			logcon.logconWnd wndLog = new logcon.logconWnd();
			
			wndLog.Xpos = this.Location.X;
			wndLog.Ypos = this.Location.Y;			
			wndLog.Location = new System.Drawing.Point(wndLog.Xpos, wndLog.Ypos+50);
			wndLog.msgWork = msgWork;

			wndLog.delegSndNewMsg = new logcon.logconWnd.SndNewMsg(OpenPredefNewMsg);
			wndLog.delegFindOpenMsg = new logcon.logconWnd.FindOpenMsg(FindOpenMsgByID);
			wndLog.Show();
		}

		/// <summary>
		/// Index 0 sets log level 1; any other index sets 3.
		/// </summary>
		private void toolStripCmboxLogLevel_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ToolStripComboBox cbox = (System.Windows.Forms.ToolStripComboBox)sender;
			if (cbox.SelectedIndex == 0) SetLogLevel(1);
			else SetLogLevel(3);
		}

		/// <summary>
		/// Lists the files in the log folder whose names start with the current day's eight-digit
		/// yyyyMMdd stamp and opens the last entry of that array in a viewer. The invariant culture
		/// keeps the digits independent of the user's calendar settings. If no file matches,
		/// nothing opens.
		/// </summary>
		private void toolStripMenItLatestLog_Click(object sender, System.EventArgs e)
		{
			DateTime d = DateTime.Now;
			string filter = d.ToString("yyyyMMdd", 
											System.Globalization.DateTimeFormatInfo.InvariantInfo);

			DirectoryInfo dirLog = new DirectoryInfo(msgWork.iniSet.LogDir);			
			FileInfo[] arrFileH = dirLog.GetFiles(String.Format("{0}*.log", filter));

			if (arrFileH.Length < 1) return;

			FileInfo iiTemp = arrFileH[arrFileH.Length-1];
			logcon.LogView wndView = new logcon.LogView();
			wndView.Fpath = iiTemp.FullName;
			wndView.WorkMode = 0;
			wndView.radmWork = this.radmFn;
			wndView.FirstSzLoaded = wndView.LoadFile();
			wndView.Show();
		}

		/// <summary>
		/// Builds the connection log name from the current yyyyMM stamp with a .con extension in
		/// the log folder, so one file covers a whole month, and hands that name to the viewer.
		/// </summary>
		private void toolStripMenItLatestConnections_Click(object sender, System.EventArgs e)
		{
			DateTime d = DateTime.Now;
			string filter = d.ToString("yyyyMM", 
										System.Globalization.DateTimeFormatInfo.InvariantInfo);
			string logFname = String.Format("{0}\\{1}.con", msgWork.iniSet.LogDir, filter);

			logcon.ConnView wndCon = new logcon.ConnView();
			wndCon.delegFindOpenMsg1 = new logcon.ConnView.FindOpenMsg1(FindOpenMsgByID);
			wndCon.msgWork = msgWork;
			wndCon.Fname = logFname;
			wndCon.Show();
		}

		private void toolStripButton1_Click(object sender, System.EventArgs e)
		{
		
		}

		private void toolStripDropDownBtnLang_Click(object sender, System.EventArgs e)
		{
		}
		
		/// <summary>
		/// Copies the .eng config over the main config file, stores 0 as the Lang registry value
		/// and closes the form. The working directory is set to WorkDir first because every file
		/// name here is relative.
		/// </summary>
		private void toolStripMenItLangEng_Click(object sender, System.EventArgs e)
		{
			Directory.SetCurrentDirectory(msgWork.iniSet.WorkDir);
			if (File.Exists("FleetMail.exe.eng.config")) 
			{
				// File.Copy does not overwrite an existing file by default, so the old config must
				// be deleted first.
				if (File.Exists("FleetMail.exe.config")) File.Delete("FleetMail.exe.config");
				File.Copy("FleetMail.exe.eng.config", "FleetMail.exe.config");

				RegistryKey regkey = Registry.LocalMachine.OpenSubKey(appRootKey, true); 
				// If the application's registry key can't be opened, the method returns after the
				// copy without storing Lang or closing the form.
				if (regkey == null) return;
				regkey.SetValue("Lang", 0);
				this.Close();
			}
			else
			{
				if (!File.Exists("FleetMail.exe.eng.config")) MessageBox.Show("Language file \"FleetMail.exe.eng.config\" not exist", 
					"FleetMail", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
				return;
			}
			toolStripDropDownBtnLang.Image = this.imageList32.Images[18];
		}

		/// <summary>
		/// Same steps as the .eng handler, using the .rus config and storing 1 as Lang; RunHelp
		/// treats 1 as the value that selects fmclientr.chm.
		/// </summary>
		private void toolStripMenItLangRus_Click(object sender, System.EventArgs e)
		{
			Directory.SetCurrentDirectory(msgWork.iniSet.WorkDir);
			if (File.Exists("FleetMail.exe.rus.config")) 
			{
				if (File.Exists("FleetMail.exe.config")) File.Delete("FleetMail.exe.config");
				File.Copy("FleetMail.exe.rus.config", "FleetMail.exe.config");

				RegistryKey regkey = Registry.LocalMachine.OpenSubKey(appRootKey, true); 
				if (regkey == null) return;
				regkey.SetValue("Lang", 1);
				this.Close();
			}
			else
			{
				if (!File.Exists("FleetMail.exe.rus.config")) MessageBox.Show("Language file \"FleetMail.exe.rus.config\" not exist", 
					"FleetMail", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
				return;
			}

			this.toolStripDropDownBtnLang.Image = this.imageList32.Images[16];
		}

		/// <summary>
		/// Same steps using the .kor config and storing 2 as Lang; RunHelp has no case for 2, so
		/// help falls back to fmcliente.chm.
		/// </summary>
		private void toolStripMenItLangKor_Click(object sender, System.EventArgs e)
		{
			Directory.SetCurrentDirectory(msgWork.iniSet.WorkDir);
			if (File.Exists("FleetMail.exe.kor.config")) 
			{
				if (File.Exists("FleetMail.exe.config")) File.Delete("FleetMail.exe.config");
				File.Copy("FleetMail.exe.kor.config", "FleetMail.exe.config");

				RegistryKey regkey = Registry.LocalMachine.OpenSubKey(appRootKey, true); 
				if (regkey == null) return;
				regkey.SetValue("Lang", 2);
				this.Close();
			}
			else
			{
				if (!File.Exists("FleetMail.exe.kor.config")) MessageBox.Show("Language file \"FleetMail.exe.kor.config\" not exist", 
																			"FleetMail", 
																			MessageBoxButtons.OK, 
																			MessageBoxIcon.Exclamation);
				return;
			}
			this.toolStripDropDownBtnLang.Image = this.imageList32.Images[17];
		}
		/// <summary>
		/// These four folder commands act on the selected tree node and do nothing when no node is
		/// selected.
		/// </summary>
		private void toolStripBtnFolderCreate_Click(object sender, System.EventArgs e)
		{
			if (FldTreeView.SelectedNode == null) return;

			fldWork.CreateFolder(FldTreeView.SelectedNode);
		}

		private void toolStripBtnFolderRename_Click(object sender, System.EventArgs e)
		{
			if (FldTreeView.SelectedNode == null) return;

			fldWork.RenameFolder(FldTreeView.SelectedNode);
		}

		private void toolStripBtnFolderMove_Click(object sender, System.EventArgs e)
		{
			if (FldTreeView.SelectedNode == null) return;

			fldWork.MoveFolder(FldTreeView.SelectedNode);
		}

		private void toolStripBtnFolderDelete_Click(object sender, System.EventArgs e)
		{
			if (FldTreeView.SelectedNode == null) return;

			fldWork.DeleteFolder(FldTreeView.SelectedNode);
		}

		/// <summary>
		/// The handlers from here on repeat the filter commands above for a second filter button
		/// and its own menu items.
		/// </summary>
		private void toolStripSplitBtnFilter1_ButtonClick(object sender, System.EventArgs e)
		{
			FilterMsgInFolder();
		}

		private void toolStripMenItCreateNewFilter1_Click(object sender, System.EventArgs e)
		{
			AddNewInFilter();
		}

		private void toolStripMenItAddSenderFilter1_Click(object sender, System.EventArgs e)
		{
			AddSenderSubjToFilter(true);
		}

		private void toolStripMenItAddSubjectFilter1_Click(object sender, System.EventArgs e)
		{
			AddSenderSubjToFilter(false);
		}

		/// <summary>
		/// Same enabling rules as the first filter drop-down, applied to the second set of menu
		/// items.
		/// </summary>
		private void ToolStripSplitButton_DropDownOpening(object sender, System.EventArgs e)
		{
			int cur = gCurrentFldSet.msgLV.SelectedItems.Count;
			if (cur < 1) 
			{
				toolStripMenItCreateNewFilter1.Enabled = false;
				toolStripMenItAddSenderFilter1.Enabled = false;
				toolStripMenItAddSubjectFilter1.Enabled = false;
			}
			else 
			{
				toolStripMenItCreateNewFilter1.Enabled = true;

				if (msgWork.MsgFltArr.GetCount() > 0) 
				{
					toolStripMenItAddSenderFilter1.Enabled = true;
					toolStripMenItAddSubjectFilter1.Enabled = true;
				}
				else 
				{
					toolStripMenItAddSenderFilter1.Enabled = false;
					toolStripMenItAddSubjectFilter1.Enabled = false;
				}
			}
		}

		private void toolStripMenItCnacelFilter1_Click(object sender, System.EventArgs e)
		{
			CancelFilter();			
		}

		public void TextDo()
		{
			Mbox("do");
		}

		/// <summary>
		/// Opens a help file through the shell, maximized. A Lang value of 1 selects fmclientr.chm.
		/// Any other value, a missing registry key or a failed read selects fmcliente.chm, and a
		/// failed read also shows its error text.
		/// </summary>
		private void RunHelp()
		{
			RegistryKey regkey = Registry.LocalMachine.OpenSubKey(appRootKey, true); 
			if (regkey == null) 
			{
				ShellExecute(0, "open", String.Format("{0}\\fmcliente.chm", msgWork.iniSet.WorkDir), null, null, (int)ShowWindowStyles.SW_SHOWMAXIMIZED);
				return;
			}

			int iLang = 0;
			string error = "";
			if (!WorkRegistry.GetDwordVal(ref regkey, "Lang", ref iLang, ref error))
			{
				Mbox(String.Format("Failed read registry value, error: {0}", error));
				regkey.Close();
				ShellExecute(0, "open", String.Format("{0}\\fmcliente.chm", msgWork.iniSet.WorkDir), null, null, (int)ShowWindowStyles.SW_SHOWMAXIMIZED);
				return;
			}

			regkey.Close();

			if (iLang == 1) ShellExecute(0, "open", String.Format("{0}\\fmclientr.chm", msgWork.iniSet.WorkDir), null, null, (int)ShowWindowStyles.SW_SHOWMAXIMIZED);
			else ShellExecute(0, "open", String.Format("{0}\\fmcliente.chm", msgWork.iniSet.WorkDir), null, null, (int)ShowWindowStyles.SW_SHOWMAXIMIZED);
		}

		private void btnHelp_Click_1(object sender, System.EventArgs e)
		{		
			RunHelp();
		}

		private void btnHelp1_Click(object sender, System.EventArgs e)
		{
			RunHelp();
		}

		private void btnHelp2_Click(object sender, System.EventArgs e)
		{
			RunHelp();
		}

		/// <summary>
		/// Returns true only when the message passes four checks in order: date, address, subject
		/// and attachment. It stops at the first failure. FltParam and ObjectCompare must already
		/// be set; FilterMsgInFolder sets them before any of the calls made in this code.
		/// </summary>
		public bool FilterCheckMsg(ref MsgInfo inf)
		{
			bool FoundSender = false, FoundSubject = false, FoundAttach = false, FoundDate = false;
			string error = "";
			DateTime dtSent;
			dtSent = new System.DateTime();
			bool flag = false;

			// selDate values 1 to 3 turn on the date check, and any other value skips it. Folders
			// in Mode 3 or 7 are tested on the sent date, others on the received date.
			if (FltParam.selDate > 0 && FltParam.selDate < 4) 
			{
				if (gCurrentFldSet.Mode == 3 || gCurrentFldSet.Mode == 7) flag = DataString.ConvFromStrDDMMYYYY_HHMM(ref dtSent, inf.mailerSent, ref error);
				else flag = DataString.ConvFromStrDDMMYYYY_HHMM(ref dtSent, inf.mailerReceived, ref error);

				// A date string that fails to parse lets the message pass the date check instead
				// of excluding it.
				if (flag)
				{
					// Times are cut to midnight so only the calendar day counts. With dt1 on the
					// 10th, selDate 1 keeps messages from the 10th onward and 2 keeps those up to
					// and including the 10th. With dt2 on the 12th, 3 keeps the 10th through the
					// 12th, both ends included.
					DateTime dtSrcMsg = new DateTime(dtSent.Year, dtSent.Month, dtSent.Day, 0, 0, 0, 0);
					DateTime filtDate1 = new DateTime(FltParam.dt1.Year, FltParam.dt1.Month, FltParam.dt1.Day, 0, 0, 0, 0);
					
					if (FltParam.selDate == 1) 
					{
						if (ObjectCompare.Compare(dtSrcMsg, filtDate1) >= 0) FoundDate = true;
					}
					else if (FltParam.selDate == 2) 
					{
						if (ObjectCompare.Compare(filtDate1, dtSrcMsg) >= 0) FoundDate = true;
					}
					else if (FltParam.selDate == 3) 
					{							
						DateTime filtDate2 = new DateTime(FltParam.dt2.Year, FltParam.dt2.Month, FltParam.dt2.Day, 0, 0, 0, 0);
						if (ObjectCompare.Compare(dtSrcMsg, filtDate1) >= 0 && ObjectCompare.Compare(filtDate2, dtSrcMsg) >= 0) FoundDate = true;
					}
				}
				else FoundDate = true;
			}
			else FoundDate = true;

			if (!FoundDate) return false;

			// An empty address passes every message. Otherwise the address must be a
			// case-sensitive substring of the sender when chkSender is on, or of any recipient
			// when chkRcp is on. With both boxes off, no message passes.
			if (FltParam.addr.Length > 0)
			{
				if (FltParam.chkSender && (inf.fromEmail.IndexOf(FltParam.addr) >= 0))
				{
					FoundSender = true;
				}
				
				if (!FoundSender && FltParam.chkRcp)
				{
					for (int i = 0; i < inf.rcpArr.GetCount(); i++)
					{
						if (inf.rcpArr.GetItem(i).Email.IndexOf(FltParam.addr) >= 0)
						{
							FoundSender = true;
							break;
						}
					}
				}
			}
			else FoundSender = true;

			if (!FoundSender) return false;

			// The subject test ignores case because the subject is lowered here and FltParam.subj
			// was lowered when it was stored; an empty filter subject passes every message.
			if (FltParam.subj.Length > 0 && (inf.Subject.ToLower().IndexOf(FltParam.subj) >= 0)) FoundSubject = true;
			else if (FltParam.subj.Length < 1) FoundSubject = true;

			if (!FoundSubject) return false;

			// With the attachment option on, a message needs at least one body part besides a
			// leading part named "+++alt.html", compared case-insensitively. A single part with
			// that name counts as none, while two parts count as one attachment. With the option
			// off, every message passes.
			if (FltParam.attach)
			{
				if (inf.bprtArr.GetCount() > 0)
				{
					int idx = 0;
					if (String.Compare(inf.bprtArr.GetItem(0).attachName, "+++alt.html", true) == 0) idx = 1;
					if (inf.bprtArr.GetCount()- idx > 0)
					{
						FoundAttach = true;
					}	
				}
			}
			else 
			{
				if (!FltParam.attach) FoundAttach = true;
			}

			if (!FoundAttach) return false;
			
			return true;
		}


		/// <summary>
		/// Depth-first walk of a folder and all its descendants: each matching message is added to
		/// the results window with its folder names, and cnt is incremented. A folder with no
		/// loaded messages triggers ReadFldMessagesList_1 before the scan, on every visit.
		/// </summary>
		private void FindSubFolders(TreeNode node, ref FoundMsgView dlgFind, ref int cnt)
		{
			FldNodeSet ns = (FldNodeSet)node.Tag;
			if (ns.msgArrLoaded.GetCount() < 1) msgWork.ReadFldMessagesList_1(ref ns);

			for (int i = 0; i < ns.msgArrLoaded.GetCount(); i++)
			{
				// FldName and FldFullName are assigned on this new MsgInfo, not on the loaded list
				// item.
				MsgInfo inf = new MsgInfo(ns.msgArrLoaded.GetItem(i));

				if (FilterCheckMsg(ref inf))
				{
					inf.FldName = ns.FldName;
					inf.FldFullName = ns.FldFullName;
					dlgFind.AddDisplayMsgToFolder(ref inf);
					cnt++;
				}
			}

			for (int i = 0; i < node.Nodes.Count; i++)
				FindSubFolders(node.Nodes[i], ref dlgFind, ref cnt);
		}

		/// <summary>
		/// Shows the filter dialog and applies its choices either in place or as a search. When the
		/// current list view is empty, in-place filtering is disabled and current-folder search is
		/// preselected.
		/// </summary>
		private void FilterMsgInFolder()
		{
			// 2. Check loaded mesages list by parameters in Filter
			// 3. Add OK messages in List view

			int lvmsgcount = gCurrentFldSet.msgLV.Items.Count;			
			Filter filtWnd = new Filter();

			if (lvmsgcount < 1)
			{
				filtWnd.radBtnFilterMsgInCurrFld.Enabled = false;
				filtWnd.radBtnFindMsgInCurrFld.Checked = true;
			}
			else 
			{
				filtWnd.radBtnFilterMsgInCurrFld.Checked = true;
			}
						
			filtWnd.ShowDialog();

			// Nothing happens unless the dialog was confirmed. The comparer and every criterion
			// are stored before any message is tested, because FilterCheckMsg reads them from the
			// form.
			if (filtWnd.doOK) 
			{
				this.ObjectCompare = new CaseInsensitiveComparer();
				FltParam.chkSender = filtWnd.chkBoxFltMsgFindSender.Checked;
				FltParam.chkRcp = filtWnd.chkBoxFltMsgFindRcp.Checked;
				FltParam.addr = filtWnd.txtBoxEmailFltMsg.Text;
				FltParam.subj = filtWnd.txtBoxFltSubject.Text.ToLower();
				FltParam.selDate = filtWnd.cmBoxFltMsgDateSelect.SelectedIndex;
				FltParam.attach = filtWnd.chkBoxFltMsgHasAttach.Checked;
				FltParam.dt1 = filtWnd.dateTimePickerFltMsgDate1.Value;
				FltParam.dt2 = filtWnd.dateTimePickerFltMsgDate2.Value;
				
				// In-place filtering rebuilds the list view from msgArrLoaded without changing
				// that array, so CancelFilter can restore every message. The view then scrolls to
				// the last item, and the status label shows the folder name and the new count.
				if (filtWnd.radBtnFilterMsgInCurrFld.Checked)
				{
					gCurrentFldSet.msgLV.Items.Clear();
					for (int i = 0; i < gCurrentFldSet.msgArrLoaded.GetCount(); i++)
					{
						MsgInfo iiTemp = new MsgInfo(gCurrentFldSet.msgArrLoaded.GetItem(i));
						if (FilterCheckMsg(ref iiTemp)) fldWork.AddDisplayMsgToFolder(ref gCurrentFldSet, ref iiTemp);
					}


					lvmsgcount = gCurrentFldSet.msgLV.Items.Count;
					if (lvmsgcount > 0)
					{
						gCurrentFldSet.msgLV.EnsureVisible(lvmsgcount-1);
					}
					this.lblFldStat.Text = String.Format("{0} ({1})", gCurrentFldSet.FldName, gCurrentFldSet.msgLV.Items.Count);
				}
				else
				{
					// Search mode opens a separate results window, wired with delegates through
					// which it deletes, moves, copies and views messages on this form. It is shown
					// before the search fills it and reads "Loading ..." until the final count
					// replaces that text.
					FoundMsgView dlgFind = new FoundMsgView();
					dlgFind.nodes = this.FldTreeView.Nodes;
					dlgFind.delegDeleteMsgFromLv = new FoundMsgView.DeleteMsgFromLv(MsgDeleteFromFoundMsgView);
					dlgFind.delegDeleteMsg = new FoundMsgView.DeleteMsg(MsgDeleteFromOpenMsgWnd);
					dlgFind.delegComprProgressWnd = new FoundMsgView.UpdateProgressWnd(UpdateComprProgress);
					dlgFind.delegSetComprWnd = new FoundMsgView.SetComprWnd(SetComprProgressInit);
					dlgFind.delegClearComprWnd = new FoundMsgView.ClearComprWnd(ClearComprProgressInit);
					
					dlgFind.delegUpdateAfterNewMsg = new FoundMsgView.UpdateAfterNewMsg(UpdateAfterSentMsg);
					dlgFind.delegMoveCopyMsg = new FoundMsgView.MoveCopyMsg(MoveCopyMsgToFolderFromOpenMsgWnd);
					dlgFind.delegMoveCopyMsgFromLV = new FoundMsgView.MoveCopyMsgFromLV(MoveCopyMsgToFolderFromFindWnd);
					dlgFind.delegViewReportText = new FoundMsgView.ViewReportText(ViewReportBody);
					dlgFind.delegViewOriginalMsg = new FoundMsgView.ViewOriginalMsg(ViewOriginalMsgReport);

					dlgFind.toolStripStatusLblMsgCnt.Text = "Loading ...";
					
					// fill messages by parameters
					dlgFind.Show();					
					int cnt = 0;
					// Current-folder search covers the current folder's loaded messages and, if
					// the subfolder box is ticked, recurses into the children of the selected tree
					// node. Otherwise every root folder of the tree is searched recursively.
					if (filtWnd.radBtnFindMsgInCurrFld.Checked)
					{
						for (int i = 0; i < gCurrentFldSet.msgArrLoaded.GetCount(); i++)
						{
							MsgInfo inf = new MsgInfo(gCurrentFldSet.msgArrLoaded.GetItem(i));

							if (FilterCheckMsg(ref inf))
							{
								inf.FldName = gCurrentFldSet.FldName;
								inf.FldFullName = gCurrentFldSet.FldFullName;
								dlgFind.AddDisplayMsgToFolder(ref inf);
								cnt++;
							}
						}
						
						// all / sub folders
						if (filtWnd.chkBoxFingInSubfold.Checked)
						{
							if (this.FldTreeView.SelectedNode != null)
								for (int i = 0; i < this.FldTreeView.SelectedNode.Nodes.Count; i++)
									FindSubFolders(this.FldTreeView.SelectedNode.Nodes[i], ref dlgFind, ref cnt);
						}

					}
					else
					{
						for (int i = 0; i < this.FldTreeView.Nodes.Count; i++)
							FindSubFolders(this.FldTreeView.Nodes[i], ref dlgFind, ref cnt);
					}

					dlgFind.toolStripStatusLblMsgCnt.Text = String.Format("{0}", cnt);
				}

			}
		}

		/// <summary>
		/// Reverses an in-place filter by re-adding every loaded message of the current folder,
		/// then scrolls to the last item and updates the status label the same way the filter does.
		/// </summary>
		private void CancelFilter()
		{
			gCurrentFldSet.msgLV.Items.Clear();

			for (int i = 0; i < gCurrentFldSet.msgArrLoaded.GetCount(); i++)
			{
				MsgInfo iiTemp = new MsgInfo(gCurrentFldSet.msgArrLoaded.GetItem(i));
				fldWork.AddDisplayMsgToFolder(ref gCurrentFldSet, ref iiTemp);
			}

			int lvmsgcount = gCurrentFldSet.msgLV.Items.Count;
			if (lvmsgcount > 0)
			{
				gCurrentFldSet.msgLV.EnsureVisible(lvmsgcount-1);
			}
			
			this.lblFldStat.Text = String.Format("{0} ({1})", gCurrentFldSet.FldName, gCurrentFldSet.msgLV.Items.Count);
		}

		
		/// <summary>
		/// Opens the new-filter dialog prefilled with the senders and subjects of the selected
		/// messages, one per line. Each value is listed once, checked case-insensitively against
		/// the lines already in the box, and every value after the first is appended after a CRLF.
		/// The filter is added to MsgFltArr only when the dialog returns OK.
		/// </summary>
		private void AddNewInFilter()
		{
			prconf.MsgFilter wnd = new prconf.MsgFilter();
			wnd.msgWork = msgWork;
			wnd.nodes = FldTreeView.Nodes;

			// add senders emails and subjects from selected messages 
			for (int i = 0; i < gCurrentFldSet.msgLV.SelectedItems.Count; i++)
			{
				bool found = false;
				string line;
				MsgInfo inf = (MsgInfo)gCurrentFldSet.msgLV.SelectedItems[i].Tag;
				// Empty senders and empty subjects are not added.
				if (inf.fromEmail.Length > 0)
				{
					if (wnd.tbSenders.Lines.Length < 1) wnd.tbSenders.AppendText(inf.fromEmail);
					else 
					{
						found = false;
						foreach (string s in wnd.tbSenders.Lines)
						{
							line = s;
							if (String.Compare(line, inf.fromEmail, true) == 0) 
							{
								found = true;
								break;
							}
						}
						if (!found) wnd.tbSenders.AppendText(String.Format("\r\n{0}", inf.fromEmail));
					}					
				}
				if (inf.Subject.Length > 0)
				{
					if (wnd.tbSubjects.Lines.Length < 1) wnd.tbSubjects.AppendText(inf.Subject);
					else 
					{
						found = false;
						foreach (string s in wnd.tbSubjects.Lines)
						{
							line = s;
							if (String.Compare(line, inf.Subject, true) == 0) 
							{
								found = true;
								break;
							}
						}
						if (!found) wnd.tbSubjects.AppendText(String.Format("\r\n{0}", inf.Subject));
					}
				}
			}

			if (wnd.ShowDialog() == DialogResult.OK)
			{
				// add in filter array
				msgWork.MsgFltArr.Add(wnd.filter);
			}
		}

		/// <summary>
		/// Lets the user add the selected messages' senders (when sender is true) or subjects to an
		/// existing filter. Every filter is listed by name and info, with image 1 when enabled and
		/// image 0 when disabled. The values are deduplicated case-insensitively in the same way as
		/// in AddNewInFilter.
		/// </summary>
		private void AddSenderSubjToFilter(bool sender)
		{
			FiltersList wnd = new FiltersList();


			wnd.addSender = sender;
			wnd.nodes = FldTreeView.Nodes;
			
			for (int i = 0; i < msgWork.MsgFltArr.GetCount(); i++)
			{
				Zaldebex.Filter tmp = msgWork.MsgFltArr.GetItem(i);
																	
				ListViewItem litem = new ListViewItem(tmp.Name);
				litem.Tag = tmp;
				litem.SubItems.Add(tmp.Info);

				if (tmp.Enable) litem.ImageIndex = 1;
				else litem.ImageIndex = 0;
				wnd.listViewFilters.Items.Add(litem);
			}

			for (int i = 0; i < gCurrentFldSet.msgLV.SelectedItems.Count; i++)
			{
				MsgInfo inf = (MsgInfo)gCurrentFldSet.msgLV.SelectedItems[i].Tag;
				string value = "";
				if (sender) value = inf.fromEmail;
				else value = inf.Subject;

				if (wnd.txtBoxParams.Lines.Length < 1) wnd.txtBoxParams.AppendText(value);
				else
				{
					bool found = false;
					foreach (string s in wnd.txtBoxParams.Lines)
					{
						string line = s;
						if (String.Compare(line, value, true) == 0) 
						{
							found = true;
							break;
						}
					}
					if (!found) wnd.txtBoxParams.AppendText(String.Format("\r\n{0}", value));
				}
			}
			wnd.ShowDialog();
		}

	}

}
