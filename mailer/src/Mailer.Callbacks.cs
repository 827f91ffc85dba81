/*
 * Handles the main mail window's callbacks: it turns a connection section of a config stream into
 * a registry profile, rebuilds the deliver button's profile menu, restarts after-send tasks on
 * worker threads, marks messages read or unread, moves or copies messages between folders, and
 * updates folder views when a message is sent or arrives. Most methods work on folder sets stored
 * in the Tag of tree nodes, through msgWork and fldWork, which write list files and refresh list
 * views. Each after-send task gets SendAftMsg as a delegate, and SendAftMsg switches back to the
 * window's thread with Invoke. Compose windows get UpdateAfterSentMsg and the compression-progress
 * methods as delegates, so they call back into this form after sending.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using scutil;
using Zaldebex;
using prconf;
using FldNodeSet = Zaldebex.FldNodeSet;
using TrSess;

namespace mailer
	{
	public partial class Mailer : System.Windows.Forms.Form
		{
		#region reactions

		/// <summary>
		/// The point is relative to the button, so an 80x24 button opens the menu at (40,12), its
		/// center.
		/// </summary>
		private void btnAttachList_Click(object sender, System.EventArgs e)
			{
			// Compute the coordinates of the center, with respect to the Button.
			Size btnSize = new Size (this.btnAttachList.Width / 2, this.btnAttachList.Height / 2);

			// Show the context menu.
			this.ctxBtnAttach.Show(this.btnAttachList, new Point (btnSize));
			}

		#endregion

		#region connection profiles

		/// <summary>
		/// Reads key=value lines until the next section header and fills a ConnectProfile. It then
		/// replaces the registry subkey named after the profile with those values. Returns false
		/// when the header that stopped reading is another [connprofile], so the caller can read
		/// the next profile; returns true at end of stream or at any other section.
		/// </summary>
		public bool LoadFromCfgFileConnectSection(StreamReader sr)
			{
			// n receives the match position of a key; connval receives each integer conversion and
			// is reused at the end for the UseRas DWORD.
			int n=0, connval=0;
			string buf = "", errdescr="";
			bool ReadConnect = true;
			ConnectProfile connprof = new ConnectProfile();
			// A key's index in this list selects the field it fills in the if-chain below, so the
			// order must match that chain.
			ArrayList varnames= new ArrayList();
			varnames.Add("name=");
			varnames.Add("devicetype=");
			varnames.Add("rasprofilename=");
			varnames.Add("serverip=");
			varnames.Add("servername=");
			varnames.Add("tcpport=");
			varnames.Add("transfblocksize=");
			varnames.Add("transfmaxrepair=");
			varnames.Add("transftimeout=");
			varnames.Add("useras=");
			varnames.Add("username=");
			varnames.Add("userpassw=");

			// Peek returns -1 at end of stream, which ends the loop.
			while (sr.Peek() >= 0)
				{
				string rec = sr.ReadLine();
				// Empty lines are skipped, and so is any line that holds a semicolon anywhere, not
				// only at its start.
				if (rec.Length < 1 || rec.IndexOf(";") >= 0) continue;
				string recl = rec.ToLower();
				// Any line holding '[' ends the section, and that line has already been consumed
				// from the stream.
				if (recl.IndexOf("[") >= 0)
					{
					// Only another [connprofile] header switches the return value to false.
					if (recl.IndexOf("[connprofile]") >= 0) ReadConnect=false;
					break;
					}
				// Every key is tried on each line; a key counts only when nothing but blanks comes
				// before it.
				for (int i = 0; i < varnames.Count; i++)
					{
					string nm = (string) varnames[i];
					// The search runs on the lowered copy, but the value is cut from the original
					// line, so its case is kept. Example: in "UserName=Bob", "name=" is found at 4
					// with "user" before it, so it is skipped; "username=" at 0 matches and gives
					// "Bob".
					if ((n=recl.IndexOf(nm)) < 0 || recl.Substring(0, n).Trim().Length > 0) continue;
					buf=rec.Substring(n+nm.Length);
					// An empty value leaves the field as constructed.
					if (buf.Length < 1) continue;
					// Integer keys go through ConvertStrToInt; if a conversion fails, errdescr is
					// shown and the field keeps its earlier value.
					if (i == 0) connprof.Name = buf; else
						 if (i == 1)
							{
								if (!DataString.ConvertStrToInt(buf, ref connval, ref errdescr))
									Mbox(errdescr);  else connprof.DeviceType=connval;
							} else
						 		if (i == 2) connprof.RasProfileName = buf; else
									  if (i == 3) connprof.ServerIP = buf; else
									  		if (i == 4) connprof.ServerName = buf; else
									  			if (i == 5)
									  				{
									  				if (!DataString.ConvertStrToInt(buf, ref connval, ref errdescr))
									  					Mbox(errdescr);  else connprof.TcpPort=connval;
									  				} else
									  				if (i == 6)
									  					{
									  					if (!DataString.ConvertStrToInt(buf, ref connval, ref errdescr))
									  						Mbox(errdescr);  else connprof.TransfBlockSize=connval;
									  					} else
									  				if (i == 7)
									  					{
									  					if (!DataString.ConvertStrToInt(buf, ref connval, ref errdescr))
									  						Mbox(errdescr);  else connprof.TransfMaxRepair=connval;
									  					} else
									  				if (i == 8)
									  					{
									  					if (!DataString.ConvertStrToInt(buf, ref connval, ref errdescr))
									  						Mbox(errdescr);  else connprof.TransfTimeout=connval;
									  					} else
									  				if (i == 9)
									  					{
									  					// useras is treated as a flag: any positive number
									  					// sets UseRas, while zero or a negative number
									  					// leaves it unchanged.
									  					if (!DataString.ConvertStrToInt(buf, ref connval, ref errdescr))
									  						Mbox(errdescr);  else {if (connval > 0) connprof.UseRas = true;}
									  					} else
									  				if (i == 10)
									 							 connprof.UserName = buf; else
									 								 {
									 								 if (i == 11)
									 									  connprof.UserPassw = buf;
									 								 }
					}
				}

			// now write as profile to register
			string pname = String.Format (@"{0}\transport\profiles\{1}", appRootKey, connprof.Name);
			// The old subkey is deleted first, and false means no exception if it is absent, so
			// values from an earlier profile of the same name don't survive.
			Registry.LocalMachine.DeleteSubKey (pname, false);
			RegistryKey RKey2 = Registry.LocalMachine.CreateSubKey (pname);
			// If the key can't be created, no value is written, but the caller still learns
			// whether another profile follows.
			if (RKey2 == null)
				{ Mbox (String.Format("Failed create key <{0}>.", pname)); return ReadConnect;}
			// Each failed write is reported and the next value is still attempted.
			if (!scutil.WorkRegistry.SetStringVal (ref RKey2, "rasprofilename", connprof.RasProfileName, ref errdescr))
				Mbox(String.Format("Failed write registry value, error: {0}", errdescr));
			if (!scutil.WorkRegistry.SetStringVal (ref RKey2, "serverip", connprof.ServerIP, ref errdescr))
				Mbox(String.Format("Failed write registry value, error: {0}", errdescr));
			if (!scutil.WorkRegistry.SetStringVal (ref RKey2, "servername", connprof.ServerName, ref errdescr))
				Mbox(String.Format("Failed write registry value, error: {0}", errdescr));
			if (!scutil.WorkRegistry.SetStringVal (ref RKey2, "username", connprof.UserName, ref errdescr))
				Mbox(String.Format("Failed write registry value, error: {0}", errdescr));
			if (!scutil.WorkRegistry.SetStringVal (ref RKey2, "userpassw", connprof.UserPassw, ref errdescr))
				Mbox(String.Format("Failed write registry value, error: {0}", errdescr));
			if (!scutil.WorkRegistry.SetDwordVal (ref RKey2, "devicetype", connprof.DeviceType, ref errdescr))
				Mbox(String.Format("Failed write registry value, error: {0}", errdescr));
			if (!scutil.WorkRegistry.SetDwordVal (ref RKey2, "tcpport", connprof.TcpPort, ref errdescr))
				Mbox(String.Format("Failed write registry value, error: {0}", errdescr));
			if (!scutil.WorkRegistry.SetDwordVal (ref RKey2, "TransfBlockSize", connprof.TransfBlockSize, ref errdescr))
				Mbox(String.Format("Failed write registry value, error: {0}", errdescr));
			if (!scutil.WorkRegistry.SetDwordVal (ref RKey2, "TransfMaxRepair", connprof.TransfMaxRepair, ref errdescr))
				Mbox(String.Format("Failed write registry value, error: {0}", errdescr));
			if (!scutil.WorkRegistry.SetDwordVal (ref RKey2, "TransfTimeout", connprof.TransfTimeout, ref errdescr))
				Mbox(String.Format("Failed write registry value, error: {0}", errdescr));
			// The flag is stored as DWORD 1 or 0.
			if (connprof.UseRas) connval = 1; else connval = 0;
			if (!scutil.WorkRegistry.SetDwordVal (ref RKey2, "UseRas", connval, ref errdescr))
				Mbox(String.Format("Failed write registry value, error: {0}", errdescr));
			RKey2.Close();
			return ReadConnect;
			}

		/// <summary>
		/// Rebuilds the deliver split button's dropdown from msgWork.ConnProfArr, with one item per
		/// profile. The default profile's item is checked, its name goes into gDefaultProfile, and
		/// its details go into the button tooltip.
		/// </summary>
		public void ReloadConnectProfiles()
			{
			// Removing index 0 until the list is empty clears every old item before the current
			// ones are added.
			while (toolStripSplitBtnDeliverHUB.DropDownItems.Count > 0)
				toolStripSplitBtnDeliverHUB.DropDownItems.RemoveAt(0);
			for (int i=0; i < msgWork.ConnProfArr.GetCount(); i++)
				{
				ConnectProfile conn = msgWork.ConnProfArr.GetItem(i);
				ToolStripMenuItem miConnProf = new ToolStripMenuItem();
				if (conn.isDefault)
					{
					gDefaultProfile = conn.Name;
					miConnProf.Checked=true;
					// DeviceType 1 shows ServerIP in the tooltip; any other type shows DialNum in
					// that place.
					if (conn.DeviceType == 1)
						toolStripSplitBtnDeliverHUB.ToolTipText = String.Format("{3} \"{0}\"\nServer-{1}, Login-{2}", conn.Name, conn.ServerIP, conn.UserName, toolTipDeliver);
						else
						toolStripSplitBtnDeliverHUB.ToolTipText = String.Format("{3} \"{0}\"\nServer-{1}, Login-{2}", conn.Name, conn.DialNum, conn.UserName, toolTipDeliver);
					}
				miConnProf.Text = String.Format ("Connection profile \"{0}\"", conn.Name);
				if (conn.DeviceType == 1)
					miConnProf.ToolTipText = String.Format("{3} \"{0}\"\nServer-{1}, Login-{2}", conn.Name, conn.ServerIP, conn.UserName, toolTipDeliver);
					else
					miConnProf.ToolTipText = String.Format("{3} \"{0}\"\nServer-{1}, Login-{2}", conn.Name, conn.DialNum, conn.UserName, toolTipDeliver);
				toolStripSplitBtnDeliverHUB.DropDownItems.Add(miConnProf);
				}
			// If no tooltip has been set, the plain toolTipDeliver text is used.
			if (String.IsNullOrEmpty(toolStripSplitBtnDeliverHUB.ToolTipText)) toolStripSplitBtnDeliverHUB.ToolTipText=toolTipDeliver;
			}

		#endregion

		#region Proceed After send message task
		/// <summary>
		/// First stops every enabled task in the current doAft array. Then it rebuilds the array
		/// from msgWork.AftTasksArr and starts a thread for each enabled task. With no tasks
		/// configured, doAft becomes an empty array, so the next call's loop is skipped.
		/// </summary>
		public void ReloadAftTasks()
			{
			int i=0;
			if (doAft.Length > 0)
				{
				for (i=0; i < doAft.Length; i++)
					{
					// Only enabled tasks get a thread, so only those are stopped.
					if (doAft[i].aftInf.Enable)
						doAft[i].StopTask();
					}
				}

			// AftTasksCnt is kept equal to the number of configured tasks, which is also the new
			// array's length.
			AftTasksCnt = msgWork.AftTasksArr.GetCount();
			if (AftTasksCnt > 0)
				{
				doAft = new DoAftTask[AftTasksCnt];
				for (i=0; i < AftTasksCnt; i++)	// Now run all tasks
					{
					doAft[i] = new DoAftTask();
					doAft[i].aftInf = new AftInf(msgWork.AftTasksArr.GetItem(i));
					// Each task gets the compression bar's handle and a delegate back to
					// SendAftMsg.
					doAft[i].hCtrl = this.progrBarCompress.Handle;
					doAft[i].delegSendAftMsg = new DoAftTask.SendAftMsg(SendAftMsg);
					if (doAft[i].aftInf.Enable)
						{
						// The thread objects are not stored; disabled tasks are created but never
						// run.
						ThreadStart rf = new ThreadStart (doAft[i].RunTask);
						Thread task = new Thread (rf);
						task.Start();
						}
					}
				} else doAft = new DoAftTask[0];
			}

		/// <summary>
		/// Returns 1 on success, or -1 with err set on failure. When a task's worker thread calls
		/// it, it re-enters itself through Invoke so the control updates below run on the window's
		/// thread. The local Err carries the error across, because a ref parameter can't be used
		/// inside the lambda.
		/// </summary>
		public int SendAftMsg(MsgInfo msgInf, string UID, ref string err)
			{
			string Err="";
			// an AFT task's thread: the window's work runs on the window's thread
			if (InvokeRequired) { int r = (int)Invoke (new Func<int> (() => SendAftMsg (msgInf, UID, ref Err))); err = Err; return r; }
			// The message is built first; if that fails, the label is cleared and nothing is sent.
			if (!msgWork.CreateMessageForSend (ref msgInf, ref Err))
				{
				err=Err;
				this.lblCompressing.Text="";
				return -1;
				}
// ---------------------- Send message to Server Light by API --------------------------------------
			if (WorkMode == 2)
				{
				// WorkMode 2 sends through the server API; the built file's path is saved so the
				// file can be deleted if that send fails.
				string gospath = msgInf.fNameFull;
				if (!msgWork.SendMsgToSrvLight (ref msgInf, ref msgWork.iniSet))
					{
					Mbox (String.Format("Failed send message ID [{0}] to LordaNex Server Light, error: [{1}]", msgInf.ID, err));
					msgWork.ULog.PutLog (String.Format("Failed send message ID [{0}] to LordaNex Server Light, error: [{1}]", msgInf.ID, err), 1, 0);
					if (File.Exists (gospath)) File.Delete (gospath);
					return -1;
					}
				// After the server accepts the message, status 5 is set both in memory and in the
				// message's byte header.
				msgInf.MsgStatusType = 5;
				msgWork.SetMsgByteHdrParam (ref msgInf, 5, "\r\nmsgstatustype: ", 4);
				} else
// ---------------- Deliver message direct by local connection or by PACKAGE--------------------------------
				{
				// Other modes compress locally; the label says AFT for header type 3, SYS for
				// types 5 to 8, and gives a generic text otherwise.
				lblCompressing.Visible = true; lblCompressStat.Visible = true;
				if (msgInf.MsgHdrType == 3) lblCompressing.Text = "Compressing AFT, size:"; 
				else if (msgInf.MsgHdrType > 4 && msgInf.MsgHdrType < 9) lblCompressing.Text = "Compressing SYS, size:";
				else lblCompressing.Text = "Compressing message, size:";
				lblCompressStat.Text = msgInf.Size.ToString();
				progrBarCompress.Value = 0;
				// The bar's scale depends on size: a 5000-byte message gets Maximum 100, an
				// 800-byte one gets 10, and the step is 1.
				if (msgInf.Size > 1000) progrBarCompress.Maximum = 100; else progrBarCompress.Maximum = 10;
				progrBarCompress.Step = 1;

				if (!msgWork.CompressMessage (ref msgInf, ComprLevel, ref Err))
					{
					err=Err;
					this.lblCompressing.Text="";
					this.lblCompressStat.Text="";
					return -1;
					}
				this.lblCompressing.Text="";
				this.lblCompressStat.Text="";
				lblCompressing.Visible = false; lblCompressStat.Visible = false;
			
				// Status 2 is set after compression, in memory and in the header.
				msgInf.MsgStatusType = 2;
				msgWork.SetMsgByteHdrParam (ref msgInf, 2, "\r\nmsgstatustype: ", 4);
				// This is the same node that UpdateAfterSentMsg uses for mode 0. Its list is
				// reread so its folder name shows the current unread count.
				FldNodeSet fldSetComp = (FldNodeSet) FldTreeView.Nodes[0].Nodes[1].Tag;
				MsgsArray arr = new MsgsArray();
				int n =  msgWork.ReadFldMessagesList (ref arr, fldSetComp.FldMboxPath);
				fldWork.SetFldNameWithUnreadMsg (ref fldSetComp);
				// The message is added to the list view only when the selected folder has Mode 2.
				if (fldWork.FldTreeView.SelectedNode!=null)
					{
				fldSetComp = (FldNodeSet) fldWork.FldTreeView.SelectedNode.Tag;
				if (fldSetComp.Mode == 2)
					{
						fldWork.AddDisplayMsgToFolder (ref fldSetComp, ref msgInf);
					}
				}
			}
			return 1;
			}

		#endregion

		#region ReadUnread Message
		/// <summary>
		/// Applies the read flag to every selected message in the selected folder. For each one it
		/// adjusts the folder's unread counter, writes the flag to the message header and the
		/// folder's XML list, and restyles the row.
		/// </summary>
		public void SetReadUnreadMessage(bool read)
			{
			FldNodeSet fldSetWnd = (FldNodeSet) FldTreeView.SelectedNode.Tag;;
			int cnt = fldSetWnd.msgLV.SelectedItems.Count;
			if (cnt < 1) return;
			int i;
			for (i=0; i < cnt; i++)
				{
				ListViewItem lvItem = fldSetWnd.msgLV.SelectedItems[i];
				MsgInfo msgInf=(MsgInfo)lvItem.Tag;
				int n=0;
				if (read) n=1;
				if (fldSetWnd != null)
					{
					// The counter changes only when the state flips, and it is clamped at zero.
					// Example: with a counter of 0, marking an unread message read gives -1, which
					// is reset to 0.
					if (msgInf.Read && !read)
						{
						if (fldSetWnd.MsgCntUnread < 0) fldSetWnd.MsgCntUnread=0;
						fldSetWnd.MsgCntUnread++;
						} else
						if (!msgInf.Read && read)
							{
							fldSetWnd.MsgCntUnread--;
							if (fldSetWnd.MsgCntUnread < 0) fldSetWnd.MsgCntUnread=0;
							}
					msgInf.Read=read;
					// The header value is 1 for read and 0 for unread.
					msgWork.SetMsgByteHdrParam (ref msgInf, n, "\r\nread: ", 0);
					msgWork.SetMsgInfoParamInFldSet (ref msgInf, n, "", 0, ref fldSetWnd);
					// The list file is rewritten once for each selected message.
					msgWork.WriteXMLmsgListFile (ref fldSetWnd);
					fldWork.SetFldNameWithUnreadMsg (ref fldSetWnd);
					} else msgInf.Read=read;
				// Unread rows gain bold. Read rows use Style & Regular, and because Regular is
				// zero this gives a plain font, which drops italic as well as bold.
				if (!read)
					fldSetWnd.msgLV.SelectedItems[i].Font = new Font(fldSetWnd.msgLV.SelectedItems[i].Font, fldSetWnd.msgLV.SelectedItems[i].Font.Style | FontStyle.Bold); else
					fldSetWnd.msgLV.SelectedItems[i].Font = new Font(fldSetWnd.msgLV.SelectedItems[i].Font, fldSetWnd.msgLV.SelectedItems[i].Font.Style & FontStyle.Regular);
				// Rows with status 2 or 5 then get italic and blue again on top of the read/unread
				// font.
				if (msgInf.MsgStatusType == 5 || msgInf.MsgStatusType == 2)
					{
					fldSetWnd.msgLV.SelectedItems[i].Font = new Font(fldSetWnd.msgLV.SelectedItems[i].Font, fldSetWnd.msgLV.SelectedItems[i].Font.Style | FontStyle.Italic);
					fldSetWnd.msgLV.SelectedItems[i].ForeColor = Color.Blue;
					}
				fldWork.SetMsgListImage (ref msgInf, fldSetWnd.msgLV.SelectedItems[i].Index, ref fldSetWnd.msgLV);
				}
			}
		#endregion

		#region Move/Copy Messages
		/// <summary>
		/// Asks the user for a target folder, then moves or copies one message there from an open
		/// message window. Returns 1 when done, and 0 when the dialog is cancelled, no folder is
		/// chosen or the same folder is picked. Returns -1 when the folder isn't found or
		/// MoveCopyMsg fails. After a move, fldSetWnd refers to the target folder, so the caller
		/// follows the message.
		/// </summary>
		public int MoveCopyMsgToFolderFromOpenMsgWnd(ref MsgInfo msgInf, int LVindex, ref FldNodeSet fldSetWnd, bool move)
			{
			SelectFolders selFldsForm = new SelectFolders();
			selFldsForm.LoadNodes(this.FldTreeView.Nodes, null);
			selFldsForm.tbFolderName.Visible=false;
			selFldsForm.lblFolderName.Visible=false;

			if (move)
				{
				selFldsForm.Text = MoveMsgFldrsDlgTxt;
				selFldsForm.lblFolders.Text = FldrsDlgLblMove;
				} else
				{
				selFldsForm.Text = CopyMsgFldrsDlgTxt;
				selFldsForm.lblFolders.Text = FldrsDlgLblCopy;
				}
			selFldsForm.FldTreeView.ExpandAll();
			if (selFldsForm.ShowDialog() == System.Windows.Forms.DialogResult.OK
				&& selFldsForm.sldFolder.Length > 0)
				{
				string sldFolder = selFldsForm.sldFolder, sldFldPath=selFldsForm.sldFolderFullPath;
				// The folder paths are compared without regard to case.
				if (String.Compare (fldSetWnd.FldMboxPath, sldFldPath, true) == 0) return 0; // same folder selected
				FldNodeSet fldsetTo = new FldNodeSet();
				int n = CallBackGetFolderSet (ref fldsetTo, sldFldPath);
				if (n < 0) { msgWork.ULog.PutLog (String.Format ("ERROR: Failed find folder for path <{0}>", sldFldPath), 1, 1); return -1;}
				MsgInfo msgInfNew = new MsgInfo();
				bool fl = this.MoveCopyMsg (ref fldSetWnd, ref fldsetTo, ref msgInf, -1, move, false);
				if (!fl) return -1;
				// The target's list file is always written; the source's list file is written only
				// on a move.
				msgWork.WriteXMLmsgListFile (ref fldsetTo);
				if (move) msgWork.WriteXMLmsgListFile (ref fldSetWnd);
				if (move) fldSetWnd = fldsetTo;
				return 1;
				} else return 0;
			}
			// sel from Find window
			public bool MoveCopyMsgToFolderFromFindWnd(ref MsgInfo msgInf, ref FldNodeSet fldSetWnd, ref FldNodeSet fldSetTo, bool move)
			{
			// Folders whose msgArrLoaded is empty are read first, so MoveCopyMsg works on filled
			// lists. Returns false only when MoveCopyMsg fails.
			if (fldSetTo.msgArrLoaded.GetCount() < 1) msgWork.ReadFldMessagesList_1 (ref fldSetTo);
			if (fldSetWnd.msgArrLoaded.GetCount() < 1) msgWork.ReadFldMessagesList_1 (ref fldSetWnd);

			bool fl = this.MoveCopyMsg (ref fldSetWnd, ref fldSetTo, ref msgInf, -1, move, false);
			if (!fl) return false;
			msgWork.WriteXMLmsgListFile (ref fldSetTo);
			if (move) msgWork.WriteXMLmsgListFile (ref fldSetWnd);
			return true;
			}

		/// <summary>
		/// Finds the tree node for a mailbox path and returns its folder set through fldSet.
		/// Returns 1 when found; otherwise returns -1 and leaves fldSet as it was passed.
		/// </summary>
		public int CallBackGetFolderSet (ref FldNodeSet fldSet, string path)
			{
			TreeNode nd = fldWork.FindFolder (this.FldTreeView.Nodes, path);
			if (nd != null) {fldSet = (FldNodeSet) nd.Tag; return 1;}
			return -1;
			}
		#endregion

		#region Save nick addrbook
		/// <summary>
		/// Builds a MsgView for the first selected message of gCurrentFldSet and calls its save
		/// method with mode; Show is never called here.
		/// </summary>
		public void SaveFromMsgAddrToAddrBook(int mode) // 0-from, 1-cc, 2-bcc
			{
			int cnt = gCurrentFldSet.msgLV.SelectedItems.Count;
			if (cnt < 1) return;

			// The folder path comes from the tree's selected node, while the message comes from
			// gCurrentFldSet.
			FldNodeSet fldSetWnd = (FldNodeSet) FldTreeView.SelectedNode.Tag;
			string fldPath = fldSetWnd.FldMboxPath;
			ListViewItem lvItem = gCurrentFldSet.msgLV.SelectedItems[0];
			MsgInfo msgInf=(MsgInfo)lvItem.Tag;
			msgwnd.MsgView msgWnd = new msgwnd.MsgView (ref msgInf);
			msgWnd.SlcdMsgFldIndex = gCurrentFldSet.msgLV.SelectedItems[0].Index;
			msgWnd.SlcdFldPath = fldPath;
			msgWnd.msgWork = msgWork;
			msgWnd.fldSet = fldSetWnd;
			msgWnd.WorkMode = WorkMode;
			msgWnd.SaveFromMsgAddrToAddrBook (msgInf, mode);
			}
		#endregion

		#region After send updating
		/// <summary>
		/// Called by compose windows after sending. It adds the message to the folder chosen by
		/// mode and updates the status label if that folder is selected. For a reply or forward
		/// (MsgIndex &gt;= 0), it then flags the source message once and updates its row and its
		/// loaded entry in the folder at fldPath.
		/// </summary>
		public void UpdateAfterSentMsg(ref MsgInfo SeldMsg, ref MsgInfo msgInf, int mode, int sndmode, string fldPath, int MsgIndex)
			{
			// find folder set for that message
			FldNodeSet fldSetWnd = null;
			if (mode == 0)
				fldSetWnd = (FldNodeSet) FldTreeView.Nodes[0].Nodes[1].Tag; else // Outbox
			if (mode == 1)
				fldSetWnd = (FldNodeSet) FldTreeView.Nodes[0].Nodes[4].Tag; // Sent items
				else
				{ msgWork.ULog.PutLog(String.Format ("ERROR: Incorrect mode when UpdateAfterSentMsg, mode=<{0}>", mode), 1, 1); return; }	// incorrect
			// write to xml and add to controls
			msgWork.AdMsgInfToXMLlist (ref msgInf, ref fldSetWnd);	// add to fset
			// After the XML list entry is added, the message joins the loaded array, the list file
			// is rewritten and the row is displayed.
			fldSetWnd.msgArrLoaded.Add (msgInf);
			msgWork.WriteXMLmsgListFile (ref fldSetWnd);
			fldWork.AddDisplayMsgToFolder (ref fldSetWnd, ref msgInf);
			// The unread count in the folder name is refreshed only for mode 0.
			if (mode == 0) fldWork.SetFldNameWithUnreadMsg (ref fldSetWnd);
			if (FldTreeView.SelectedNode != null)
				{
				fldSetWnd = (FldNodeSet) FldTreeView.SelectedNode.Tag;
				if (mode == 0 && fldSetWnd.Mode == 2)
					this.lblFldStat.Text = String.Format ("{0} ({1})", fldSetWnd.FldName, fldSetWnd.msgLV.Items.Count);
					else
				if (mode == 1 && fldSetWnd.Mode == 3)
					this.lblFldStat.Text = String.Format ("{0} ({1})", fldSetWnd.FldName, fldSetWnd.msgLV.Items.Count);
				} else fldSetWnd=null;
		
			// after reply - mark header as replied
			if (MsgIndex >= 0)
				{
				bool sendOk = false;
				// sndmode 1 and 2 count as replies and 3 as a forward; any other value leaves
				// sendOk false, so the method returns below.
				switch (sndmode)
					{
					case 1: case 2: sendOk=true; break;	// reply
					case 3: sendOk=true; break;			// forward
					}
				bool updated = false;
				if (sendOk)
					{
					// Each flag is written only once. A second reply to a message already marked
					// Replied changes nothing and returns early.
					if (sndmode != 3 && !SeldMsg.Replied)
						{
						msgWork.SetMsgByteHdrParam (ref SeldMsg, 1, "\r\nreplied: ", 1);
						SeldMsg.Replied=true;
						updated=true;
						} else
					if (sndmode == 3 && !SeldMsg.Forwarded) 
						{
						msgWork.SetMsgByteHdrParam (ref SeldMsg, 1, "\r\nforwarded: ", 2);
						SeldMsg.Forwarded=true; 
						updated=true;
						}
					}
				if (!updated) return;
				fldSetWnd=null;
				// The source folder is found by path. Its row image is refreshed, and the entry in
				// msgArrLoaded with the same ID (ignoring case) gets the same flag.
				TreeNode nd = fldWork.FindFolder (FldTreeView.Nodes, fldPath);
				if (nd != null)
					{
					fldSetWnd = (FldNodeSet) nd.Tag;
					// update message
					for (int i=0; i < fldSetWnd.msgLV.Items.Count; i++)
						{
						MsgInfo mif = (MsgInfo) fldSetWnd.msgLV.Items[i].Tag;
						if (String.Compare (mif.ID, SeldMsg.ID, true) == 0)
							{fldWork.SetMsgListImage (ref SeldMsg, i, ref fldSetWnd.msgLV); break;}
						}
					for (int i=0; i < fldSetWnd.msgArrLoaded.GetCount(); i++)  
						{
						MsgInfo mif = (MsgInfo) fldSetWnd.msgArrLoaded.GetItem(i);
						if (String.Compare (mif.ID, SeldMsg.ID, true) == 0)
							{
							if (sndmode == 3) mif.Forwarded = true; else mif.Replied=true;
							break;
							}
						}
					}
				}
			}
		#endregion

		#region Open new msg window
		/// <summary>
		/// Opens a compose window. For modes above 0, the first selected message is the source, and
		/// nothing opens when no message is selected. The window gets this form's send and progress
		/// methods as delegates.
		/// </summary>
		public void OpenNewMsg(int mode)
			{
			MsgInfo msgSource = new MsgInfo();	// for answer
			if (FldTreeView.SelectedNode == null) return;
			int cnt = this.gCurrentFldSet.msgLV.SelectedItems.Count;
			// With a folder selected but no message selected, mode 0 still opens an empty message.
			if (mode > 0 && cnt < 1) return;
			int MsgLVindex = -1;
			if (mode > 0)
				{
				ListViewItem lvItem = this.gCurrentFldSet.msgLV.SelectedItems[0];
				msgSource=(MsgInfo)lvItem.Tag;
				MsgLVindex = this.gCurrentFldSet.msgLV.SelectedItems[0].Index;
				}
			// The new message is built from msgSource, which stays empty for mode 0.
			MsgInfo msgInf=new MsgInfo(msgSource);
			msgwnd.MsgNew createmsgform = new msgwnd.MsgNew (ref msgInf);
			createmsgform.ComprLevel = ComprLevel;
			createmsgform.SlcdMsgFldIndex = MsgLVindex;
			createmsgform.SlcdFldPath = this.gCurrentFldSet.FldMboxPath;
			createmsgform.msgWork = msgWork;
			createmsgform.mode = mode;
			createmsgform.WorkMode = WorkMode;
			createmsgform.delegUpdateAfterNewMsg = new msgwnd.MsgNew.UpdateAfterNewMsg (UpdateAfterSentMsg);
			createmsgform.delegComprProgressWnd = new msgwnd.MsgNew.ComprProgressWnd (UpdateComprProgress);
			createmsgform.delegSetComprWnd = new msgwnd.MsgNew.SetComprWnd (SetComprProgressInit);
			createmsgform.delegClearComprWnd = new msgwnd.MsgNew.ClearComprWnd (ClearComprProgressInit);
			createmsgform.Show();
			}

		/// <summary>
		/// Opens a compose window in mode 4 for a prepared message, with the same delegates but no
		/// source index or folder path.
		/// </summary>
		public void OpenPredefNewMsg(MsgInfo msgInf)
			{
			msgwnd.MsgNew createmsgform = new msgwnd.MsgNew (ref msgInf);
			createmsgform.msgWork = msgWork;
			createmsgform.mode = 4;
			createmsgform.WorkMode = WorkMode;
			createmsgform.ComprLevel = ComprLevel;
			createmsgform.delegUpdateAfterNewMsg = new msgwnd.MsgNew.UpdateAfterNewMsg (UpdateAfterSentMsg);
			createmsgform.delegComprProgressWnd = new msgwnd.MsgNew.ComprProgressWnd (UpdateComprProgress);
			createmsgform.delegSetComprWnd = new msgwnd.MsgNew.SetComprWnd (SetComprProgressInit);
			createmsgform.delegClearComprWnd = new msgwnd.MsgNew.ClearComprWnd (ClearComprProgressInit);
			createmsgform.Show();
			}
			#endregion

		/// <summary>
		/// Called when a new message file appears. It finds the folder from the file's directory
		/// and rewrites that folder's list file. For header type 11, it prefixes the body with the
		/// sender and tries CorrelateReportByID on each root node until one returns true.
		/// </summary>
		public void CallBackAddNewMsgToFold(ref Zaldebex.MsgInfo msgInf)
			{
			Zaldebex.FldNodeSet fldSetWnd = null;
			string fldPath = DataString.GetPathFromFname (msgInf.fNameFull);
			TreeNode nd = fldWork.FindFolder (FldTreeView.Nodes, fldPath);
			// A message whose directory matches no folder is ignored.
			if (nd == null) return;
			fldSetWnd = (FldNodeSet) nd.Tag;
			msgWork.WriteXMLmsgListFile (ref fldSetWnd);	// write to list file
			if (msgInf.MsgHdrType == 11)
				{
				string body="", dscr="";
				msgWork.ReadMessageBody (ref msgInf, ref body, ref dscr);
				body = String.Format ("Report Sender: {0}\r\n\r\n{1}", msgInf.fromEmail, body);
				for (int i=0; i < FldTreeView.Nodes.Count; i++)
					{
					if (CorrelateReportByID (FldTreeView.Nodes[i], ref msgInf.OrigMsgIDifReport, ref msgInf.ID, ref body, ref msgInf.ReportType)) break;
					}
				}
			if (FldTreeView.SelectedNode == null) return;
			FldNodeSet fldSetRaw = (FldNodeSet) FldTreeView.SelectedNode.Tag;
			if (fldSetRaw == null)
				{
				// When the folder's list view is empty, the row is not added; it is added only
				// when rows already exist.
				if (fldSetWnd.msgLV.Items.Count > 0) fldWork.AddDisplayMsgToFolder (ref fldSetWnd, ref msgInf);
				fldWork.SetFldNameWithUnreadMsg (ref fldSetWnd);
				} else
					{
			// Add mess to control or to list and fld set tree
					if (String.Compare (fldSetRaw.FldMboxPath, fldPath, true)==0)
						{
						// When the message's own folder is selected, the row is always added and
						// the view scrolls to the last item.
						fldWork.AddDisplayMsgToFolder (ref fldSetWnd, ref msgInf);
						this.lblFldStat.Text = String.Format ("{0} ({1})", fldSetWnd.FldName, fldSetWnd.msgLV.Items.Count);
						int cnt = fldSetWnd.msgLV.Items.Count;
						if (cnt > 0)
							{
							fldSetWnd.msgLV.EnsureVisible (cnt-1);	// scroll to last
							}
						} else
						{
						if (fldSetWnd.msgLV.Items.Count > 0) fldWork.AddDisplayMsgToFolder (ref fldSetWnd, ref msgInf);
						}
					fldWork.SetFldNameWithUnreadMsg (ref fldSetWnd);
					}
			}

		/// <summary>
		/// Uses the same scale as SendAftMsg: Maximum 100 for sizes above 1000, otherwise 10.
		/// </summary>
		public void SetUnComprProgressInit(string buf, int sz)
			{
			this.progrBarCompress.Visible=true;
			this.lblCompressing.Text = buf;
			this.lblCompressStat.Text = sz.ToString();
			this.progrBarCompress.Value = 0;
			if (sz > 1000) this.progrBarCompress.Maximum = 100; else 
				this.progrBarCompress.Maximum = 10;
			this.progrBarCompress.Step = 1;
			}

		/// <summary>
		/// Resets the bar and hides it and both labels.
		/// </summary>
		public void CloseComprProgress()
			{
			this.progrBarCompress.Value = 0;
			this.progrBarCompress.Visible=false;
			this.lblCompressing.Text="";
			this.lblCompressing.Visible = false;
			this.lblCompressStat.Text="";
			this.lblCompressStat.Visible = false;
			}

		/// <summary>
		/// mode is passed unchanged to ShowWindow for the bar's handle, so it takes Win32
		/// show-command values.
		/// </summary>
		public void showComprWnd(int mode)
			{
			ShowWindow (this.progrBarCompress.Handle, mode);
			}

		/// <summary>
		/// Compresses a fixed file into a fixed archive path and shows the result code.
		/// </summary>
		private void menuItem7_Click(object sender, System.EventArgs e)
			{
			Mbox("test");
			int res = CompressFromDirPaq("c:\\fm\\fmclient", "1.txt", "c:\\fm\\fmclient\\1.paq", 1, 0);
			Mbox("compr={0}", res);
			}

		/// <summary>
		/// The toolbar handlers pick the compose mode: 0 new, 1 reply, 2 reply all, 3 forward.
		/// </summary>
		private void toolStripBtnNewMessage_Click_1(object sender, System.EventArgs e)
			{
			OpenNewMsg(0);
			}

		private void toolStripBtnReply_Click_1(object sender, System.EventArgs e)
			{
			OpenNewMsg(1);
			}

		private void toolStripBtnReplyAll_Click_1(object sender, System.EventArgs e)
			{
			OpenNewMsg(2);
			}

		private void toolStripBtnForward_Click_1(object sender, System.EventArgs e)
			{
			OpenNewMsg(3);
			}
		}
	}
