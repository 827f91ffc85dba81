/*
 * Runs a mail transfer session from the Mailer form and keeps its progress and folder views up to
 * date. DoTransfSession uses IsRunSession to block a second session, loads the Inbox and Outbox
 * lists if they are empty, then runs the session through sess. In WorkMode 0 it runs a named
 * connection profile and afterwards reconciles the Outbox with the transport out folder; in
 * WorkMode 2 it runs a remote session and then asks radmFn for received messages. The Init*
 * methods set progress-bar maximums and targets before the matching Update* calls move the bars.
 * The folder-tree handlers use each node's FldNodeSet.Mode to decide which folder actions are
 * enabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Net.Sockets;
using scutil;
using Microsoft.Win32;
using System.Globalization;

namespace mailer
{
//------------------
	public partial class Mailer : System.Windows.Forms.Form
	{
//=======================================
/// <summary>
/// Update transfer statistic
/// </summary>
/// <param name="MsgRcvd"></param>
/// <param name="BytesRcvd"></param>
/// <param name="progrBarRcvd"></param>
/// <param name="MsgSent"></param>
/// <param name="MsgCfmd"></param>
/// <param name="BytesSent"></param>
/// <param name="progrBarSent"></param>
		public void UpdateTransfStat(	int MsgRcvd, 
										int BytesRcvd, int progrBarRcvd,
										int MsgSent, int MsgCfmd, int BytesSent, int progrBarSent)
		{
			// Each counter is written only when it is positive, so passing 0 leaves the box
			// showing its previous value; Update repaints the box at once instead of waiting for
			// the message loop.
			if(MsgRcvd > 0)
			{
				textBoxMsgsRecvd.Text = MsgRcvd.ToString();
				textBoxMsgsRecvd.Update();
			}
			if(BytesRcvd > 0)
			{
				tbBytesRecvd.Text = BytesRcvd.ToString();
				tbBytesRecvd.Update();
			}
			// The value is applied only when it lies in 1..Maximum. For example, with Maximum 5000
			// set by InitTransfStat, 6000 is ignored instead of making ProgressBar.Value throw.
			if(progrBarRcvd > 0 && progrBarRcvd <= progressBarRcv.Maximum)
				progressBarRcv.Value = progrBarRcvd;

			if(MsgSent > 0)
			{
				tbMsgSent.Text = MsgSent.ToString();
				tbMsgSent.Update();
			}
			if(MsgCfmd > 0)
			{
				tbMsgConfirmed.Text = MsgCfmd.ToString();
				tbMsgConfirmed.Update();
			}
			if(BytesSent > 0)
			{
				tbBytesSent.Text = BytesSent.ToString();
				tbBytesSent.Update();
			}
			if(progrBarSent > 0 && progrBarSent <= progressBarSnd.Maximum)
				progressBarSnd.Value = progrBarSent;

			// DoEvents pumps pending window messages, so the form repaints and stays clickable
			// while the caller keeps working on the same thread.
			System.Windows.Forms.Application.DoEvents();

		}

//=====================================
/// <summary>
/// Init (erase) transfert stat visual component
/// </summary>
		public void InitTransfStat(int MsgToRcv, int BytesToRcv, int progrBarRecvd,
									int MsgToSnd, int BytesToSnd, int progrBarSent)
		{
			// Zero or negative arguments leave the matching box, maximum or bar position
			// unchanged, so callers can pass 0 for anything they don't want to reset.
			if(MsgToSnd > 0)
			{
				tbMsgToSend.Text = MsgToSnd.ToString();
				tbMsgToSend.Update();
			}
			if(BytesToSnd > 0)
			{
				tbBytesToSend.Text = BytesToSnd.ToString();
				tbBytesToSend.Update();

				// The send bar is measured in bytes, so later UpdateTransfStat values must be byte
				// counts up to this total.
				progressBarSnd.Maximum = BytesToSnd;
			}
			// Checked against the maximum just set above, so the new limit applies to this same
			// call.
			if(progrBarSent > 0 && progrBarSent <= progressBarSnd.Maximum)
				progressBarSnd.Value = progrBarSent;

			if(MsgToRcv > 0)
			{
				textBoxMsgsToRcv.Text = MsgToRcv.ToString();
				textBoxMsgsToRcv.Update();
			}
			if(BytesToRcv > 0)
			{
				tbBytesToRcv.Text = BytesToRcv.ToString();
				tbBytesToRcv.Update();

				progressBarRcv.Maximum = BytesToRcv;
			}
			if(progrBarRecvd > 0 && progrBarRecvd <= progressBarRcv.Maximum)
				progressBarRcv.Value = progrBarRecvd;

		}

//=====================================
/// <summary>
/// Init (erase) transfert stat ncompression progress visual component
/// </summary>
		public void InitTransfStatUncompr(int MsgToUncompr, int BytesToUncompr, int progrBarToUncompr)
		{
			// A positive message count also switches the statistics tab to page 1, where the
			// uncompression counters are shown.
			if(MsgToUncompr > 0)
			{
				tbMsgToUncompr.Text = MsgToUncompr.ToString();
				if(tabCtrlTransfStat.SelectedIndex != 1) tabCtrlTransfStat.SelectedIndex = 1;
			}
			// Unlike InitTransfStat, the done counter and bar are always reset here, even when
			// every argument is 0.
			tbBytesUncomprd.Text = "0";
			progressBarUncompr.Value = 0;
			if(BytesToUncompr > 0)
				tbBytesToUncompr.Text = BytesToUncompr.ToString();
			// Value was already set to 0 above, so a new smaller maximum can never be below the
			// current value.
			if(progrBarToUncompr > 0) progressBarUncompr.Maximum = progrBarToUncompr;
			System.Windows.Forms.Application.DoEvents();
		}

		public void UpdateTransfStatUncompr(int MsgUncomprd, int BytesUncomprd, int progrBarUncomprd)
		{
			if(MsgUncomprd > 0)
				tbMsgUncomprd.Text = MsgUncomprd.ToString();
			if(BytesUncomprd > 0)
				tbBytesUncomprd.Text = BytesUncomprd.ToString();
			if(progrBarUncomprd > 0)
			{
				// Values at or above the maximum are clamped. For example, with Maximum 100, 150
				// shows a full bar.
				if(progrBarUncomprd < progressBarUncompr.Maximum)
					progressBarUncompr.Value = progrBarUncomprd;
				else
					progressBarUncompr.Value = progressBarUncompr.Maximum;
			}
			System.Windows.Forms.Application.DoEvents();
		}
//=====================================
/// <summary>
/// Do transfer session
/// </summary>
/// <param name="profname"></param>
/// <param name="shmsg"></param>
		public void DoTransfSession(string profname, bool shmsg)
		{
			// The guard matters because the Update methods call DoEvents, so a second request can
			// arrive while a session is still running.
			if(IsRunSession == true)
			{
				if(shmsg == true) Mbox("Transfer session is running, please wait when completed");
				return;
			}
			else IsRunSession = true;
			btnTransfStatClose.Enabled = false;

			// An empty profile name falls back to gDefaultProfile.
			if(profname.Length < 1)
				profname = gDefaultProfile;
			if(panelFldTree.Size.Width < 255)
				panelFldTree.Size = new Size(255, panelFldTree.Size.Height);
			if(panelTransfStat.Visible != true) panelTransfStat.Visible = true;

			btnViewConnLog.Enabled = false;

			// The Inbox and Outbox message
			// lists are read only if they are still empty, so lists already loaded are kept.
			Zaldebex.FldNodeSet fSetInbox = gfldSetInbox;
			if(fSetInbox.msgList.message.Count < 1)
			{
				msgWork.ReadFldMessagesList_1(ref fSetInbox);
			}
			Zaldebex.FldNodeSet fSetOutbox = gfldSetOutbox;
			if(fSetOutbox.msgList.message.Count < 1)
			{
				msgWork.ReadFldMessagesList_1(ref fSetOutbox);
			}

			// Only WorkMode 0 and 2 run a session; any other mode goes straight to the flag and
			// button reset at the end.
			if(WorkMode == 0)
			{
				bool bFound = false;
				Zaldebex.ConnectProfile currprof = new Zaldebex.ConnectProfile(null);
				// Case-insensitive linear search; the first profile whose name matches is used.
				for(int i=0; i<msgWork.ConnProfArr.GetCount(); i++)
				{
					currprof = msgWork.ConnProfArr.GetItem(i);
					if(string.Compare(currprof.Name, profname, true) == 0)
					{
						bFound = true;
						break;
					}
				}
				// Every early exit must clear IsRunSession, or each later call would stop at the
				// guard above.
				if(bFound != true)
				{
					if(shmsg == true) Mbox(string.Format("Not found connection profile <{0}>", profname));
					IsRunSession = false;
					btnTransfStatClose.Enabled = true;
					btnViewConnLog.Enabled = true;
					return;
				}

				rtextBoxStatus.AppendText("\r\n\r\n");

				// Any InitSess result other than 1 aborts the session; InitSess may also change
				// currprof through ref.
				if(InitSess(true, shmsg, ref currprof) != 1)
				{
					IsRunSession = false;
					btnTransfStatClose.Enabled = true;
					btnViewConnLog.Enabled = true;
					return;
				}
				// The server IP is saved when the profile had none before the session, or when the
				// session changed it (checked after DoSession). It is written only if
				// currprof.socketConnectOK reports a successful connection.
				bool savedServerIP = false;
				if(currprof.ServerIP.Length < 1)
					savedServerIP = true;

				string strhostReal = currprof.ServerIP;
				btnBreakConn.Enabled = true;
				// Stamped before DoSession runs, so a failed session still counts as an attempt.
				currprof.LastAutoConnect = System.DateTime.Now;
				int lresult = sess.DoSession();
				btnBreakConn.Enabled = false;

				if(string.Compare(strhostReal, currprof.ServerIP, true) != 0) savedServerIP = true;
				if(savedServerIP == true && currprof.socketConnectOK == true)
				{
					string currdat = "";
					string regpath = string.Format(@"{0}\transport\profiles\{1}", appRootKey, currprof.Name);
					// The key is opened writable under HKEY_LOCAL_MACHINE; failures are reported
					// only when shmsg is true, and the in-memory update below still happens.
					Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regpath, true);
					if(regKey == null)
					{
						if(shmsg == true) Mbox(string.Format("Failed open registry key <{0}> to set new server IP <{1}>", regpath, currprof.ServerIP));
					}
					else
					{
						bool bresult = scutil.WorkRegistry.SetStringVal(ref regKey, "ServerIP", currprof.ServerIP, ref currdat);
						if(bresult != true)
						{
							if(shmsg == true) Mbox(string.Format("Failed set registry value, error: {0}", currdat));
						}
						regKey.Close();
					}

					// Each in-memory profile whose name matches case-insensitively gets the new
					// IP, so later lookups in this run use it without rereading the registry.
					for(int i=0; i<msgWork.ConnProfArr.GetCount(); i++)
					{
						if(string.Compare(msgWork.ConnProfArr.GetItem(i).Name, currprof.Name, true) == 0)
						{
							msgWork.ConnProfArr.GetItem(i).ServerIP = currprof.ServerIP;
						}
					}
					
				}

				// Once the session ends, the Outbox is reconciled with the transport out folder
				// before CheckFromTranspMsg processes what the transport produced.
				CheckOutboxTranspOutMsgs();

				Zaldebex.MsgsArray curentSentMsgs = new Zaldebex.MsgsArray();
				msgWork.CheckFromTranspMsg(ref curentSentMsgs);

				ClearComprProgressInit();
				// When every message that needed uncompression is done, the view returns to tab 0
				// from the uncompression page that InitTransfStatUncompr selected.
				if(sess.MsgToUncompr > 0 && sess.MsgToUncompr == sess.MsgUncomprDone)
				{
					if(tabCtrlTransfStat.SelectedIndex != 0) tabCtrlTransfStat.SelectedIndex = 0;
				}
			}
			else if(WorkMode == 2)
			{
				rtextBoxStatus.AppendText("\r\n\r\n");

				Zaldebex.ConnectProfile currprof = new Zaldebex.ConnectProfile(null);
				if(InitSess(false, shmsg, ref currprof) != 1)
				{
					IsRunSession = false;
					return;
				}

				// The remote session uses the same radmWork instance as msgWork, so it must be
				// assigned before DoTransfSessionRemote.
				sess.radmWork = msgWork.radmWork;
				btnBreakConn.Enabled = true;
				int lresult = sess.DoTransfSessionRemote(profname);
				btnBreakConn.Enabled = false;

				// After a remote session, the list of received message IDs is fetched and
				// acknowledged through radmFn.
				CheckForReceivedMessages();

				if(sess.MsgToUncompr > 0 && sess.MsgToUncompr == sess.MsgUncomprDone)
				{
					if(tabCtrlTransfStat.SelectedIndex != 0) tabCtrlTransfStat.SelectedIndex = 0;
				}

			}

			IsRunSession = false;
			btnTransfStatClose.Enabled = true;
			btnViewConnLog.Enabled = true;

		}

//	==================================
		private void FldTreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Reset first, so currSeldFld stays -1 when a folder drag suppresses the rest of the
			// handler.
			currSeldFld = -1;

			if(FolderDrag == true) return;


			btnAttachList.Visible = false;
			btnViewOrigMsgForReport.Visible = false;
			btnViewReportText.Visible = false;


			// Each tree node's Tag holds its FldNodeSet, and each folder set has its own list
			// view. Mode 0 only brings that list to the front, while other modes also reload it
			// with DisplayFldMessages.
			gCurrentFldSet = (Zaldebex.FldNodeSet)e.Node.Tag;
			currSeldFld = gCurrentFldSet.Mode;

			lblFldStat.Text = gCurrentFldSet.FldName;

			if(gCurrentFldSet.Mode == 0)
			{
				gCurrentFldSet.msgLV.BringToFront();
			}
			else
			{
				gCurrentFldSet.msgLV.BringToFront();
				DisplayFldMessages(e.Node);
			}

			// Folders with Mode below 6 only allow creating subfolders, and Mode 2 not even that;
			// Mode 6 and above enable create, move, rename and delete.
			if(gCurrentFldSet.Mode < 6)
			{
				if(gCurrentFldSet.Mode == 2)
				{
					toolStripBtnFolderCreate.Enabled = false;
				}
				else
				{
					toolStripBtnFolderCreate.Enabled = true;
				}
				toolStripBtnFolderMove.Enabled = false;
				toolStripBtnFolderRename.Enabled = false;
				toolStripBtnFolderDelete.Enabled = false;
			}
			else
			{
				toolStripBtnFolderCreate.Enabled = true;
				toolStripBtnFolderMove.Enabled = true;
				toolStripBtnFolderRename.Enabled = true;
				toolStripBtnFolderDelete.Enabled = true;
			}



			// An existing selection in the newly shown list is displayed again, so the preview
			// pane matches the folder.
			if(gCurrentFldSet.msgLV.SelectedItems.Count > 0) LoadDisplaySeldMsg();

		}

		private void FldTreeView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{

			if (e.Button == System.Windows.Forms.MouseButtons.Right) 
			{
				// No context menu is shown while isSelectedFldSrvLight is set.
				if(isSelectedFldSrvLight == true) return;

				// The node under the cursor is stored in seldNodeRightClick, independent of the
				// tree's selected node.
				seldNodeRightClick = FldTreeView.GetNodeAt(e.X, e.Y);
				if(seldNodeRightClick != null) 
				{
					// The Size-to-Point conversion keeps e.X and e.Y, so the menu opens at the
					// click position relative to the tree.
					System.Drawing.Size ptSize = new Size(e.X, e.Y);
			    	Point ptPoint = new Point(ptSize);

					Zaldebex.FldNodeSet currFldSet = (Zaldebex.FldNodeSet)seldNodeRightClick.Tag;

					// Same Mode rules as the toolbar in FldTreeView_AfterSelect, applied here to
					// the context menu items.
					if(currFldSet.Mode < 6)
					{
						if(currFldSet.Mode == 2)
						{
							ctxFldMenuItNew.Enabled = false;
						}
						else
						{
							ctxFldMenuItNew.Enabled = true;
						}
						ctxFldMenuItMove.Enabled = false;
						ctxFldMenuItDelete.Enabled = false;
						ctxFldMenuItRename.Enabled = false;
					}
					else
					{
						ctxFldMenuItNew.Enabled = true;
						ctxFldMenuItMove.Enabled = true;
						ctxFldMenuItDelete.Enabled = true;
						ctxFldMenuItRename.Enabled = true;
					}

					ctxFldList.Show(FldTreeView, ptPoint);

				}
			}
		}

		private void FldTreeView_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			Zaldebex.FldNodeSet currFldSet = (Zaldebex.FldNodeSet)e.Node.Tag;

			// A folder with unread children but no unread messages of its own is bold while
			// collapsed and regular while expanded. Style & Regular clears every style bit,
			// because Regular is 0: Bold (1) & 0 gives 0.
			if(currFldSet.isUnreadChiled == true)
			{
				if(currFldSet.MsgCntUnread < 1)
				{
					if(e.Node.NodeFont != null && e.Node.NodeFont.Style == FontStyle.Bold)
					{
						e.Node.NodeFont = new Font(e.Node.NodeFont, e.Node.NodeFont.Style & FontStyle.Regular);
					}
					else
					{
						// A node without its own font, or one that isn't bold, starts from the
						// tree's font before the style is cleared.
						e.Node.NodeFont = this.FldTreeView.Font;
						e.Node.NodeFont = new Font(e.Node.NodeFont, e.Node.NodeFont.Style & FontStyle.Regular);
					}
				}
			}
		}

		private void FldTreeView_AfterCollapse(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			Zaldebex.FldNodeSet currfSet = (Zaldebex.FldNodeSet)e.Node.Tag;

			if(currfSet.isUnreadChiled == true)
			{
				if(currfSet.MsgCntUnread < 1)
				{
					// Style | Bold adds bold to the existing style, and the text is reset to the
					// plain folder name.
					if(e.Node.NodeFont != null && e.Node.NodeFont.Style == FontStyle.Regular)
					{
						e.Node.NodeFont = new Font(e.Node.NodeFont, e.Node.NodeFont.Style | FontStyle.Bold);
						e.Node.Text = currfSet.FldName;
					}
					else
					{
						e.Node.NodeFont = this.FldTreeView.Font;
						e.Node.NodeFont = new Font(e.Node.NodeFont, e.Node.NodeFont.Style | FontStyle.Bold);
					}
				}
			}
		}

	

//====================================
		public void CheckOutboxTranspOutMsgs()
		{

		// check for all messages in Outbox exists in transport out folder
			if(gfldSetOutbox.msgList.message.Count < 1)
			{
				// The Outbox list is loaded here if empty, because this method can run before
				// DoTransfSession has loaded it.
				msgWork.ReadFldMessagesList_1(ref gfldSetOutbox);
			}

			int msgOutboxArrCount = gfldSetOutbox.msgArrLoaded.GetCount();
			int i = 0;
			int fileIdx = 0;
			int fileDrop = 0;
			bool bSaveXMLlist = false;

			// Walking from the end keeps the remaining indices valid if moving a message removes
			// its entry from msgArrLoaded.
			for(i=msgOutboxArrCount-1; i>=0; i--)
			{
				Zaldebex.MsgInfo currmsg = (Zaldebex.MsgInfo)gfldSetOutbox.msgArrLoaded.GetItem(i);
				// Each Outbox message is expected to have a transport file named
				// <TransOutDir>\<ID>.paq.
				string transFileName = string.Format(@"{0}\{1}.paq", msgWork.iniSet.TransOutDir, currmsg.ID);
				if(File.Exists(transFileName) != true)
				{
					msgWork.ULog.PutLog(string.Format("Message file ID <{0}> exist in Outbox but not found in transport out folder, moving to Deleted folder", currmsg.ID), 1, 1);
					Zaldebex.MsgInfo savedMsg = new Zaldebex.MsgInfo(currmsg);
					// The read flag is cleared and written into header field 0 before the message
					// is moved to the Deleted folder.
					currmsg.Read = false;
					msgWork.SetMsgByteHdrParam(ref currmsg, 0, "\r\nread: ", -1);
					fileDrop = MoveCopyMsgFiles(ref gfldSetOutbox, ref gfldSetDeleted, ref currmsg, false, -1, true);
					// Only a result of 1 from MoveCopyMsgFiles marks the lists as changed; both
					// XML lists are then written once, after the loop.
					if(fileDrop == 1)
					{
						bSaveXMLlist = true;
					}
				}
				else
				{
					fileIdx++;
				}
			}
			if(bSaveXMLlist == true)
			{
				msgWork.WriteXMLmsgListFile(ref gfldSetDeleted);
				msgWork.WriteXMLmsgListFile(ref gfldSetOutbox);
			}

			fldWork.SetFldNameWithUnreadMsg(ref gfldSetOutbox);

		// check for files in transport out folder for messages not exists in Outbox folder
			DirectoryInfo transOutDi = new DirectoryInfo(msgWork.iniSet.TransOutDir);
			FileInfo[] transOutFiles = transOutDi.GetFiles("*.paq");

			if(transOutFiles.Length > 0)
			{
				foreach(FileInfo currFileDI in transOutFiles)
				{
					string currFileID = currFileDI.Name;
					// Drops the last four characters (".paq"), so "ABC.paq" gives the ID "ABC".
					currFileID = currFileID.Substring(0, currFileID.Length - 4);
					bool bfound = false;
					for(i=0; i<gfldSetOutbox.msgArrLoaded.GetCount(); i++)
					{
						Zaldebex.MsgInfo currmsg = (Zaldebex.MsgInfo)gfldSetOutbox.msgArrLoaded.GetItem(i);
						if(string.Compare(currmsg.ID, currFileID, true) == 0)
						{
							bfound = true;
							break;
						}
					}
					// A transport file with no matching Outbox ID (compared case-insensitively) is
					// deleted; the result is only logged.
					if(bfound != true)
					{
						msgWork.ULog.PutLog(string.Format("In transport out folder found message ID <{0}> which not exist in Outbox", currFileID), 1, 0);
						string delerr = "";
						bool bresd = scutil.FilesWork.TryDelFile(currFileDI.FullName, ref delerr);
						if(bresd != true)
						{
							msgWork.ULog.PutLog(string.Format("Failed remove <{0}>, error: <{1}>", currFileDI.FullName, delerr), 1, 0);
						}
						else
						{
							msgWork.ULog.PutLog(string.Format("Removed from transport out <{0}>", currFileDI.FullName), 1, 0);
						}
					}
				}
			}

		}

//============================
/// <summary>
/// Move successfull sent msg from Outbox to Sent Items folder
/// </summary>
/// <param name="bufID"></param>
		public void MoveSentMsgFromOutbox(string bufID)
		{
			int fldCount = gfldSetOutbox.msgArrLoaded.GetCount();
			int i = 0;
			int k = 0;
			int sentMsgCnt = 0;

			// bufID holds message IDs separated by \x01; for example, "A\x01B" gives two IDs, each
			// processed separately.
			scutil.SplitArrayList parsedID = new SplitArrayList(bufID, "\x01");
			int splitCount = parsedID.GetCount();
			for(k=0; k<splitCount; k++)
			{
				string currItem = parsedID.GetItem(k);
				msgWork.ULog.PutLog(string.Format("Message ID <{0}> sent success by transport", currItem), 1, 0);
				for(i=0; i<gfldSetOutbox.msgArrLoaded.GetCount(); i++)
				{
					Zaldebex.MsgInfo currMsg = (Zaldebex.MsgInfo)gfldSetOutbox.msgArrLoaded.GetItem(i);
					if(string.Compare(currMsg.ID, currItem, true) == 0)
					{
						msgWork.ULog.PutLog(string.Format("Message ID <{0}> sent success move to Sent folder", currItem), 1, 0);
						string fName = currMsg.fNameFull;
						// The sent time uses the invariant dd.MM.yyyy HH:mm format, and the same
						// string goes to mailerSent and SetSentData.
						string nsentDat = string.Format("{0}", System.DateTime.Now.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture));
						currMsg.mailerSent = nsentDat;
						currMsg.MsgStatusType = 3;
						currMsg.Read = false;
						msgWork.SetSentData(ref currMsg, nsentDat);
						msgWork.SetMsgByteHdrParam(ref currMsg, 2, "\r\nmsgtype: ", -1);
						msgWork.SetMsgByteHdrParam(ref currMsg, 3, "\r\nmsgstatustype: ", -1);
						msgWork.SetMsgByteHdrParam(ref currMsg, 0, "\r\nread: ", -1);
						// When CheckLocalUsersForSentMsg returns 1, the message is removed from
						// the Outbox sets and its file deleted; any other result moves it to Sent
						// and counts it.
						int bresult = msgWork.CheckLocalUsersForSentMsg(ref currMsg, currItem, ref gfldSetOutbox);
						if(bresult != 1)
						{
							Zaldebex.MsgInfo savedMsg = new Zaldebex.MsgInfo(currMsg);
							MoveCopyMsgFiles(ref gfldSetOutbox, ref gfldSetSent, ref currMsg, false, -1, true);
							sentMsgCnt++;
						}
						else
						{
							msgWork.RemoveMsgItemByIDFromAll(ref currMsg, ref gfldSetOutbox);
							File.Delete(fName);
							
						}


						// The Outbox list view row is looked up by ID and removed on its own; only
						// the first matching row goes.
						for(int j=0; j<gfldSetOutbox.msgLV.Items.Count; j++)
						{
							Zaldebex.MsgInfo msgcurr = (Zaldebex.MsgInfo)gfldSetOutbox.msgLV.Items[j].Tag;
							if(string.Compare(msgcurr.ID, currItem, true) == 0)
							{
								gfldSetOutbox.msgLV.Items.RemoveAt(j);
								break;
							}
						}
						// Only the first Outbox entry with a given ID is handled; the loop then
						// moves to the next ID.
						break;
					}
				}
			}

			fldWork.SetFldNameWithUnreadMsg(ref gfldSetOutbox);
			fldWork.SetFldNameWithUnreadMsg(ref gfldSetSent);

			// The folder label and its message count are refreshed only when the selected folder
			// is the Outbox or Sent.
			if(FldTreeView.SelectedNode != null)
			{
				Zaldebex.FldNodeSet fnode = (Zaldebex.FldNodeSet)FldTreeView.SelectedNode.Tag;
				if(string.Compare(fnode.FldFullName, gfldSetOutbox.FldFullName, true) == 0)
				{
					lblFldStat.Text = string.Format("{0} ({1})", gfldSetOutbox.FldName, gfldSetOutbox.msgLV.Items.Count);
				}
				else if(string.Compare(fnode.FldFullName, gfldSetSent.FldFullName, true) == 0)
				{
					lblFldStat.Text = string.Format("{0} ({1})", gfldSetSent.FldName, gfldSetSent.msgLV.Items.Count);
				}

			}

			// Both XML lists are written once, after all IDs have been processed.
			msgWork.WriteXMLmsgListFile(ref gfldSetSent);
			msgWork.WriteXMLmsgListFile(ref gfldSetOutbox);

		}

//============================
/// <summary>
/// Check for list of sent and (or accepted) messages via mailer radm
/// </summary>
		private void CheckForSentMessages()
		{

			string checkSentRadmCmd = "";
			string strout = "";

			// The request is "021" followed by char 5; any result other than 1 from ProcessCmd
			// ends the check without changes.
			checkSentRadmCmd = string.Format("{0}{1}", "021", (char)5);

			int retres = radmFn.ProcessCmd(checkSentRadmCmd, ref strout);
			if(retres != 1) return;

			string confirmedMsgsList = "";

			Zaldebex.FldNodeSet fSet = (Zaldebex.FldNodeSet)FldTreeView.Nodes[0].Nodes[2].Tag;

			Zaldebex.FldNodeSet fselset;
			int selfldType = -1;
			if(FldTreeView.SelectedNode != null) selfldType = ((Zaldebex.FldNodeSet)FldTreeView.SelectedNode.Tag).Mode;

			Zaldebex.FldNodeSet fSetInbox = (Zaldebex.FldNodeSet)FldTreeView.Nodes[0].Nodes[1].Tag;
			Zaldebex.MsgsArray loadedMsgOutbox = new Zaldebex.MsgsArray();
			// The loaded list comes from the FldMboxPath of the folder at tree position [0][1],
			// read fresh rather than from the cached list.
			int msgArrCount = msgWork.ReadFldMessagesList(ref loadedMsgOutbox, fSetInbox.FldMboxPath);

			// The reply holds records separated by \x01, each "ID;date". For example, "X1;d\x01X2"
			// gives X1 the reply's date and X2 the current time.
			scutil.SplitArrayList parsedIDs = new SplitArrayList(strout, "\x01");
			int parsedCount = parsedIDs.GetCount();

			int sentMsgCounter = 0;
			int k = 0;
			for(k=0; k<parsedCount; k++)
			{
				string currItem = parsedIDs.GetItem(k);
				if(currItem.Length < 2) continue;
				scutil.SplitArrayList parsedDatIDs = new SplitArrayList(parsedIDs.GetItem(k), ";");
				int datidCount = parsedDatIDs.GetCount();
				if(datidCount < 1) continue;
				string currID = parsedDatIDs.GetItem(0);
				string sentdat = System.DateTime.Now.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
				// Every parsed ID goes into the confirmation list, even if no loaded message
				// matches it.
				if(confirmedMsgsList.Length < 1) confirmedMsgsList += string.Format("{0}", currID);
				else confirmedMsgsList += string.Format("\x01{0}", currID);
				if(datidCount > 1) sentdat = parsedDatIDs.GetItem(1);
				int j = 0;
				for(j=0; j<msgArrCount; j++)
				{
					Zaldebex.MsgInfo currMsg = (Zaldebex.MsgInfo)loadedMsgOutbox.GetItem(j);
					if(string.Compare(currMsg.ID, currID, true) == 0)
					{
						msgWork.ULog.PutLog(string.Format("Message ID <{0}> sent success move to Sent folder", currID), 1, 0);
						currMsg.mailerSent = sentdat;
						// Matched messages get status type 2, and values 3 and 4 are written into
						// header fields 2 and 3.
						currMsg.MsgStatusType = 2;
						msgWork.SetSentData(ref currMsg, sentdat);
						msgWork.SetMsgByteHdrParam(ref currMsg, 2, "\r\nmsgtype: ", 3);
						msgWork.SetMsgByteHdrParam(ref currMsg, 3, "\r\nmsgstatustype: ", 4);
						int ressm = 1;
						if(ressm == 1)
						{
							int x = 0;
							// With the selected folder in Mode 2, the message's row is removed
							// from MsgListView; in Mode 3, the message is added to the selected
							// folder's display.
							if(selfldType == 2)
							{
								for(x=0; x<MsgListView.Items.Count; x++)
								{
									Zaldebex.MsgInfo msgcurr = (Zaldebex.MsgInfo)MsgListView.Items[x].Tag;
									if(string.Compare(msgcurr.ID, currID, true) == 0)
									{
										MsgListView.Items.RemoveAt(x);
										break;
									}
								}
							}
							else if(selfldType == 3 && ressm == 1)
							{
								fselset = (Zaldebex.FldNodeSet)FldTreeView.SelectedNode.Tag;
								fldWork.AddDisplayMsgToFolder(ref fselset, ref currMsg);
							}

							sentMsgCounter += 1;
						}
						break;
					}
				}
			}

			// When every loaded message was matched, the node's background is cleared; this also
			// happens when both counts are 0.
			if(sentMsgCounter == msgArrCount)
			{
				FldTreeView.Nodes[0].Nodes[1].BackColor = Color.Empty;
			}

			if(confirmedMsgsList.Length > 0)
			{
				string sendConfMsgListCmd = "";
				// The "022" command sends the collected IDs back, so they are acknowledged to
				// radmFn.
				sendConfMsgListCmd = string.Format("{0}{1}{2}", "022", (char)5, confirmedMsgsList);
				radmFn.ProcessCmd(sendConfMsgListCmd, ref strout);
			}

		}

//============================
/// <summary>
/// Check for list of received FROM messages via mailer radm
/// </summary>
		private void CheckForReceivedMessages()
		{

			string checkRecvRadmCmd = "";
			string strout = "";

			// The "023" request returns received-message records as "ID;size", separated by \x01.
			checkRecvRadmCmd = string.Format("{0}{1}", "023", (char)5);

			int retres = radmFn.ProcessCmd(checkRecvRadmCmd, ref strout);
			if(retres != 1) return;

			string confirmedMsgsList = "";

			int selfldType = -1;
			if(FldTreeView.SelectedNode != null) selfldType = ((Zaldebex.FldNodeSet)FldTreeView.SelectedNode.Tag).Mode;

			scutil.SplitArrayList parsedIDs = new SplitArrayList(strout, "\x01");
			int parsedCount = parsedIDs.GetCount();

			int recvdCount = 0;
			int recvdBytes = 0;
			string tmps = "";

			int k = 0;
			for(k=0; k<parsedCount; k++)
			{
				string currItem = parsedIDs.GetItem(k);
				if(currItem.Length < 2) continue;
				scutil.SplitArrayList parsedDatIDs = new SplitArrayList(parsedIDs.GetItem(k), ";");
				int datidCount = parsedDatIDs.GetCount();
				if(datidCount < 1) continue;
				string currID = parsedDatIDs.GetItem(0);
				string recvdat = System.DateTime.Now.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
				if(confirmedMsgsList.Length < 1) confirmedMsgsList += string.Format("{0}", currID);
				else confirmedMsgsList += string.Format("\x01{0}", currID);
				// A size that fails to parse adds 0 bytes, but the message still counts. For
				// example, "M1;2048\x01M2;x" gives count 2 and 2048 bytes.
				if(datidCount > 1)
				{
					int fileSize = 0;
					bool resatoi = scutil.DataString.ConvertStrToInt(parsedDatIDs.GetItem(1), ref fileSize, ref tmps);
					if(resatoi == true)
					{
						recvdBytes += fileSize;
					}
				}
				recvdCount++;
			}

			if(confirmedMsgsList.Length > 1)
			{
				strout = "";
				Zaldebex.MsgsArray loadedMsgInbox = new Zaldebex.MsgsArray();
				// Text returned in strout is shown to the user; only a positive result goes on to
				// ProcessRecvdFromRemoteTranspMsg.
				retres = msgWork.ReceiveFromRemoteTranspMsg(confirmedMsgsList, recvdCount, recvdBytes, ref strout);
				if(strout.Length > 0) Mbox(strout);
				if(retres > 0)
				{
					msgWork.ProcessRecvdFromRemoteTranspMsg(ref loadedMsgInbox);
				}
			}


		}

//============================
/// <summary>
/// Show warning message box, format string with up to 4 arguments
/// </summary>
		public static void Mbox(string format, params object[] args)
		{
			string text = format;
			// Formatting happens only with 1 to 4 arguments when each placeholder {0}..{n-1}
			// appears in the text; otherwise an error text is shown. With no arguments the text is
			// shown as is, so braces in an already formatted message don't cause a
			// FormatException.
			if(args.Length >= 1 && args.Length <= 4)
			{
				bool bFormatOK = true;
				for(int i=0; i<args.Length; i++)
				{
					if(format.IndexOf("{" + i.ToString() + "}") < 0)
					{
						bFormatOK = false;
						break;
					}
				}
				if(bFormatOK == true)
					text = string.Format(format, args);
				else
					text = string.Format("Not correct format for string [{0}]", format);
			}
			MessageBox.Show(text, "FleetMail", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
	}
}
