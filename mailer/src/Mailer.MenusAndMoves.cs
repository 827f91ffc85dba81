/*
 * Menu handlers, printing, drag-and-drop and message moving for the main mail window, plus small
 * helpers for progress, registry settings and list columns. Deleting and moving all pass through
 * MoveCopyMsg or MoveCopyMsgFromFoundMsgView, which find each message and hand it to
 * MoveCopyMsgFiles for the file work and the list-view removal. Callers then write the changed
 * folders' XML message lists and refresh the unread-count names. Printing loads one message at a
 * time into rtbPrint, and the printDocument events page through that text using the shared
 * m_nFirstChar cursor.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Data;
using Microsoft.Win32;
using RichTextExLib;
using System.IO;
using System.Text;

using Zaldebex;
using TrSess;

namespace mailer
{
	public partial class Mailer : System.Windows.Forms.Form
	{
		/// <summary>
		/// Language choices; the integer value of the selected member is stored under the "Lang"
		/// registry value, and MAX equals the number of real languages.
		/// </summary>
		public enum USER_LANGUAGE
		{
			ENGLISH = 0,
			RUSSIAN,
			KOREAN,
			MAX
		};
		
		private void menItSaveMsg_Click(object sender, System.EventArgs e)
		{
			int i, selcnt;

			// The selected rows of the main MsgListView are saved, and each row's Tag holds its
			// MsgInfo.
			selcnt = MsgListView.SelectedItems.Count;
			if( selcnt < 1 ) return;

			if(saveFileDialog.ShowDialog() != DialogResult.OK) return;
			string fName = saveFileDialog.FileName;
			try
			{
				// The append argument is false, so an existing file is overwritten, and the text
				// is written as UTF-8.
				StreamWriter streamOut = new StreamWriter(fName, false, System.Text.Encoding.UTF8);
				string msgTxt = "";

				for(i=0; i<selcnt; i++)
				{
					ListViewItem itemInf = MsgListView.SelectedItems[i];
					MsgInfo msgInf = (Zaldebex.MsgInfo)itemInf.Tag;
					// The messages are joined into one string, each followed by a blank line, and
					// written in a single call.
					msgTxt += msgWork.GetBufPrintMessage( ref msgInf );
					msgTxt += "\r\n\r\n";
				}
				streamOut.Write(msgTxt);
		        streamOut.Close();
			}
			catch (Exception exp)
			{
				// Any open or write failure ends the save and is reported with the file name.
				Mbox(string.Format(@"Failed write to file <{0}>, error: <{1}>", fName, exp.Message));
			}
		}

		private void menItPrintMsg_Click(object sender, System.EventArgs e)
		{
			PrintMessage();
		}

		private void menItExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void menItLangEng_Click(object sender, System.EventArgs e)
		{
			// The config names below are relative, so the working directory is switched first to
			// make them resolve inside WorkDir.
			Directory.SetCurrentDirectory(msgWork.iniSet.WorkDir);

			if(File.Exists("FleetMail.exe.eng.config"))
			{
				if(File.Exists("FleetMail.exe.config"))
					File.Delete("FleetMail.exe.config");

				// The chosen language's config replaces the application config; the application
				// closes afterwards because a .NET config file is read at startup.
				File.Copy("FleetMail.exe.eng.config", "FleetMail.exe.config");

				RegistryKey rk = Registry.LocalMachine.OpenSubKey(appRootKey, true);
				// If the registry key is missing, the handler returns after copying the config, so
				// the language is not recorded and the window stays open.
				if(rk == null)return;
				rk.SetValue("Lang", (int)USER_LANGUAGE.ENGLISH);
				Close();
			}
			else
			{
				if(!File.Exists("FleetMail.exe.eng.config"))
					MessageBox.Show("Language file \"FleetMail.exe.eng.config\" not exist", 
						"FleetMail", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void menItLangRus_Click(object sender, System.EventArgs e)
		{
			// Same steps as the English handler, using the Russian config file and the RUSSIAN
			// value.
			Directory.SetCurrentDirectory(msgWork.iniSet.WorkDir);

			if(File.Exists("FleetMail.exe.rus.config"))
			{
				if(File.Exists("FleetMail.exe.config"))
					File.Delete("FleetMail.exe.config");

				File.Copy("FleetMail.exe.rus.config", "FleetMail.exe.config");

				RegistryKey rk = Registry.LocalMachine.OpenSubKey(appRootKey, true);
				if(rk == null)return;
				rk.SetValue("Lang", (int)USER_LANGUAGE.RUSSIAN);
				Close();
			}
			else
			{
				if(!File.Exists("FleetMail.exe.rus.config"))
					MessageBox.Show("Language file \"FleetMail.exe.rus.config\" not exist", 
						"FleetMail", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void menItLangKor_Click(object sender, System.EventArgs e)
		{
			// Same steps as the English handler, using the Korean config file and the KOREAN
			// value.
			Directory.SetCurrentDirectory(msgWork.iniSet.WorkDir);

			if(File.Exists("FleetMail.exe.kor.config"))
			{
				if(File.Exists("FleetMail.exe.config"))
					File.Delete("FleetMail.exe.config");

				File.Copy("FleetMail.exe.kor.config", "FleetMail.exe.config");

				RegistryKey rk = Registry.LocalMachine.OpenSubKey(appRootKey, true);
				if(rk == null)return;
				rk.SetValue("Lang", (int)USER_LANGUAGE.KOREAN);
				Close();
			}
			else
			{
				if(!File.Exists("FleetMail.exe.kor.config"))
					MessageBox.Show("Language file \"FleetMail.exe.kor.config\" not exist", 
						"FleetMail", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void menItUserGuide_Click(object sender, System.EventArgs e)
		{
			string chmpath;
			// The help file is expected directly inside WorkDir.
			chmpath = string.Format(@"{0}\fmclient.chm", msgWork.iniSet.WorkDir);

			mailer.Mailer.ShellExecute(0, "open", chmpath, null, null, 3);
		}

		public void PrintMessage()
		{
			// Nothing prints when the current folder's Mode is 0 or no rows are selected.
			if(gCurrentFldSet.Mode == 0)return;
			int itCount = gCurrentFldSet.msgLV.SelectedItems.Count;
			if(itCount < 1)return;
			rtbPrint.Text = "";
			int num;
  
			// Each selected message is a separate print job: rtbPrint is refilled and
			// printDocument.Print runs the BeginPrint, PrintPage and EndPrint events for it.
			for(num = 0; num < itCount; num++)
			{
				MsgInfo msgInf = (Zaldebex.MsgInfo)gCurrentFldSet.msgLV.SelectedItems[num].Tag;
				string msgTxt = msgWork.GetBufPrintMessage( ref msgInf );
				// each job prints its own message only
				rtbPrint.Text = msgTxt;

				// The configured printer font is applied only when a name longer than one
				// character is set; otherwise rtbPrint keeps its font.
				if(msgWork.iniSet.PrnFntName.Length > 1)
				rtbPrint.Font = new Font(msgWork.iniSet.PrnFntName, msgWork.iniSet.PrnFntSize);

				// The print dialog is shown for the first message only. After OK, the flag clears
				// and later messages print straight away. If the dialog is cancelled, that message
				// is skipped and the dialog is offered again for the next one.
				if(AskPrintDlg)
				{
					if(printDialog.ShowDialog() == DialogResult.OK)
					{
						AskPrintDlg = false;
						printDocument.Print();
					}
				}
				else printDocument.Print();
			}
			// The flag is reset so the next PrintMessage call asks for the printer again.
			AskPrintDlg = true;
		}

		
		private void printDocument_BeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
		{
			// Each job starts formatting from the first character of rtbPrint.
			m_nFirstChar = 0;
		}

		private void printDocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			e.Graphics.DrawRectangle(Pens.Transparent, e.MarginBounds);

			// FormatRange lays out text from m_nFirstChar on this page, and its result is kept as
			// the start of the next page. Example: with 5000 characters and 2100 fitting per page,
			// the values run 2100, 4200, 5000, and printing stops on the third page.
			m_nFirstChar = rtbPrint.FormatRange(false, e, m_nFirstChar, rtbPrint.TextLength);
			if( m_nFirstChar < rtbPrint.TextLength )
				e.HasMorePages = true;
			else
				e.HasMorePages = false;
		}

		private void printDocument_EndPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
		{
			// Called once per job after the last page.
			rtbPrint.FormatRangeDone();
		}

		private void FldTreeView_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// The folder selected before the drag is saved; DragOver moves the selection to follow
			// the pointer, and DragLeave or DragDrop restores it.
			this.beforeDrag = FldTreeView.SelectedNode;
			e.Effect = DragDropEffects.Move;

			FldTreeView.Focus();
			FolderDrag = true;
		}

		private void FldTreeView_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			TreeView tmpFldTV = FldTreeView;
			Point location = tmpFldTV.PointToClient(new Point(e.X, e.Y));
			// Hovering over a node expands it and selects it, so on drop SelectedNode is the
			// target folder.
			TreeNode node = tmpFldTV.GetNodeAt(location);
			if (node != null) 
			{
				node.Expand();
				tmpFldTV.SelectedNode = node;
			}
		}
		
		private void FldTreeView_DragLeave(object sender, System.EventArgs e)
		{
			FldTreeView.SelectedNode = this.beforeDrag;
			FolderDrag = false;
		}

		private void FldTreeView_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// The drop target is whatever DragOver last selected; the dragged data is not read,
			// and the source is the folder saved in beforeDrag.
			if(FldTreeView.SelectedNode == null)
			{				
				Mbox("Not selected any folder");
				return;
			}
			// A drop on a root node (no parent) moves nothing and only restores the selection.
			if(FldTreeView.SelectedNode.Parent != null )
			{
				FldNodeSet fldSetFrom = (Zaldebex.FldNodeSet)beforeDrag.Tag;
				FldNodeSet fldSetTo = (Zaldebex.FldNodeSet)FldTreeView.SelectedNode.Tag;
				// Dropping into the Outbox is refused and the selection is put back.
				if(fldSetTo.Mode == FolderInf.FLD_TYPE_OUTBOX)
				{
					FldTreeView.SelectedNode = this.beforeDrag;
					MessageBox.Show("You cannot move to this folder!", "FleetMail", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					FolderDrag = false;
					return;
				}
				MsgInfo		msgInf = new MsgInfo((MsgInfo) null);
				int selcnt;
			
				selcnt = fldSetFrom.msgLV.SelectedItems.Count;
				if(selcnt < 1 )return;
				// Passing move true and delete false moves the selected rows without confirmation;
				// both folders' XML lists are then written and their unread-count names refreshed.
				MoveCopyMsg(ref fldSetFrom, ref fldSetTo, ref msgInf, selcnt, true, false);
				msgWork.WriteXMLmsgListFile(ref fldSetTo);
				msgWork.WriteXMLmsgListFile(ref fldSetFrom);
				fldWork.SetFldNameWithUnreadMsg(ref fldSetFrom);
				fldWork.SetFldNameWithUnreadMsg(ref fldSetTo);
			}
			FldTreeView.SelectedNode = this.beforeDrag;
			FolderDrag = false;
			// The status label shows the source folder, which is selected again, with its message
			// count after the move.
			FldNodeSet hernodeInfo = (Zaldebex.FldNodeSet)FldTreeView.SelectedNode.Tag;
			lblFldStat.Text = string.Format("{0} ({1})", hernodeInfo.FldName, hernodeInfo.msgLV.Items.Count);
		}
		
		private void MsgListView_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			// The drag source is the folder selected in the tree, and messages in the Outbox
			// cannot be dragged.
			FldNodeSet fldSetFrom = (Zaldebex.FldNodeSet)FldTreeView.SelectedNode.Tag;
			if(fldSetFrom.Mode == FolderInf.FLD_TYPE_OUTBOX)
			{
				return;
			}
			
			if(fldSetFrom.msgLV.SelectedItems.Count > 0)
			{
				fldSetFrom.msgLV.DoDragDrop(fldSetFrom.msgLV, DragDropEffects.Move);
			}
		}
		
		public int MsgDeleteFromOpenMsgWnd(ref MsgInfo msgInf, ref FldNodeSet fldSetWnd)
		{
			// A selection count of -1 makes MoveCopyMsg look up this single message by ID and show
			// a one-message confirmation; if the user declines, nothing moves and -1 is returned.
			bool res = MoveCopyMsg(ref fldSetWnd, ref gfldSetDeleted, ref msgInf, -1, true, true);
			// When the source is the Deleted folder the message is removed permanently and nothing
			// is added to Deleted, so only the source list is written.
			if(fldSetWnd.Mode != FolderInf.FLD_TYPE_DELETED)
			msgWork.WriteXMLmsgListFile(ref gfldSetDeleted);

			msgWork.WriteXMLmsgListFile(ref fldSetWnd);
			if(res) return 1;
			else return -1;			
		}

		public int MsgDeleteFromFoundMsgView(ref MsgInfo msgInf, ref FldNodeSet fldSetWnd)
		{
			bool res;
			
			// The folder's loaded message array is filled first if it is empty, so the ID search
			// can find messages that are not in the list view.
			if(fldSetWnd.msgArrLoaded.GetCount() < 1)
			msgWork.ReadFldMessagesList_1(ref fldSetWnd);

			// Unlike MsgDeleteFromOpenMsgWnd, this path asks for no confirmation, and
			// MoveCopyMsgFromFoundMsgView always returns true, so this method returns 1.
			res = MoveCopyMsgFromFoundMsgView(ref fldSetWnd, ref gfldSetDeleted, ref msgInf, true, true);

			if(fldSetWnd.Mode != FolderInf.FLD_TYPE_DELETED)
			msgWork.WriteXMLmsgListFile(ref gfldSetDeleted);

			msgWork.WriteXMLmsgListFile(ref fldSetWnd);
			if(res) return 1;
			else return -1;			
		}

		public bool MoveCopyMsgFromFoundMsgView(ref FldNodeSet fldSetFrom, ref FldNodeSet fldSetTo, ref MsgInfo msgInf, bool move, bool delete)
		{
			
			bool delPermanent=false, delOut=false;
			// The source folder decides the kind of deletion: from Deleted it is permanent, and
			// from Outbox the queued outgoing file is removed too.
			if(fldSetFrom.Mode == FolderInf.FLD_TYPE_DELETED && delete==true)
			{
				//chk here we are in Deleted folder!
				delPermanent = true;
			}
			else
			if(fldSetFrom.Mode == FolderInf.FLD_TYPE_OUTBOX && delete==true)
			{
				//chk here we are in Outbox folder!
				delOut = true;				
			}

			MsgInfo			SeldMsg;
			FldNodeSet		fldSetVisible; //currently opened folder in view
			ListViewItem	lvItem;
			int i = 0, numFoundItem=-1;
			bool	bFindInFoundMsgView = false;
			
			// The message is searched by case-insensitive ID, first in the list view, where its
			// row index is kept for removal, then in the loaded array, where the index stays -1
			// and no row is removed.
			for(i = 0; i < fldSetFrom.msgLV.Items.Count; i++)
			{
				lvItem = fldSetFrom.msgLV.Items[i];
				SeldMsg = (Zaldebex.MsgInfo)lvItem.Tag;
				if(string.Compare(SeldMsg.ID, msgInf.ID, true) == 0)
				{
					bFindInFoundMsgView = true;
					numFoundItem = i;
					break;
				}
			}
			if(!bFindInFoundMsgView)
			{
				for(i = 0; i < fldSetFrom.msgArrLoaded.GetCount(); i++)
				{
					SeldMsg = fldSetFrom.msgArrLoaded.GetItem(i);
					if(string.Compare(SeldMsg.ID, msgInf.ID, true) == 0)
					{
						bFindInFoundMsgView = true;
						break;
					}
				}
			}
			if(bFindInFoundMsgView)
			{
				// A message deleted from the Outbox is marked unread, its stored read header is
				// updated, and its pending .paq file is removed from the outgoing queue.
				if( delOut )
				{
					msgInf.Read = false;
					msgWork.SetMsgByteHdrParam(ref msgInf, 0, "\r\nread: ", 0);

					MsgDeleteFromLocalOutQueue(msgInf.ID);
				}
				

				MoveCopyMsgFiles(ref fldSetFrom, ref fldSetTo, ref msgInf, delPermanent, numFoundItem, move);
			}

			// The status label is refreshed only if the visible folder is the source or the
			// destination.
			if(FldTreeView.SelectedNode != null)
			{
				fldSetVisible = (FldNodeSet)FldTreeView.SelectedNode.Tag;
				if(string.Compare(fldSetVisible.FldFullName, fldSetFrom.FldFullName, true) == 0)
				{
					//this msg deleted from current visible folder
					lblFldStat.Text = string.Format(@"{0} ({1})", fldSetFrom.FldName, fldSetFrom.msgLV.Items.Count);
				}
				else
				if(string.Compare(fldSetVisible.FldFullName, fldSetTo.FldFullName, true) == 0)
				{
					//this msg added to current visible folder
					lblFldStat.Text = string.Format(@"{0} ({1})", fldSetTo.FldName, fldSetTo.msgLV.Items.Count);
				}
			}

			fldWork.SetFldNameWithUnreadMsg(ref fldSetFrom);
			fldWork.SetFldNameWithUnreadMsg(ref fldSetTo);

			return true;
		}

		public void MsgDeleteFromLocalOutQueue(string msgID)
		{
			// The queued file is named by message ID, for example ID "A1" gives
			// "<TransOutDir>\A1.paq"; if no such file exists, nothing happens.
			string fNameOutPath = string.Format(@"{0}\{1}.paq", msgWork.iniSet.TransOutDir, msgID);
			if(File.Exists(fNameOutPath))
			{
				try
				{
					File.Delete(fNameOutPath);
					msgWork.ULog.PutLog(string.Format("Removed outgoing message file <{0}>", fNameOutPath), 1, 0);
				}
				catch (Exception exp)
				{
					// A failed delete is both logged and shown, and the method still returns
					// normally.
					msgWork.ULog.PutLog(string.Format( @"ERROR: Failed remove outgoing message file <{0}>, error: {1}", fNameOutPath, exp.Message), 1, 0);
					Mbox(string.Format( @"ERROR: Failed remove outgoing message file <{0}>, error: {1}", fNameOutPath, exp.Message));
				}
			}
		}

		public void MsgDeleteFromFolder()
		{
			if(FldTreeView.SelectedNode == null)
			{				
				Mbox("Not selected any folder");
				return;
			}
			FldNodeSet fldSetFrom = (Zaldebex.FldNodeSet)FldTreeView.SelectedNode.Tag;
			int selcnt = fldSetFrom.msgLV.SelectedItems.Count;

			if(selcnt < 1 )return;
			FldNodeSet fldSetTo = new FldNodeSet();
			int i;
			// Only the direct children of the first root node are searched for the Deleted folder;
			// if none matches, fldSetTo is left as the last child examined.
			for(i=0; i<FldTreeView.Nodes[0].Nodes.Count; i++)
			{
				fldSetTo = (Zaldebex.FldNodeSet)FldTreeView.Nodes[0].Nodes[i].Tag;
				if(fldSetTo.Mode == FolderInf.FLD_TYPE_DELETED)
				{
					break;
				}
			}
			
			MsgInfo		msgInf = new MsgInfo((MsgInfo) null);
			// Every selected row is sent with delete true, so MoveCopyMsg asks for confirmation
			// and chooses a permanent, Outbox or normal deletion from the source folder's mode.
			MoveCopyMsg(ref fldSetFrom, ref fldSetTo, ref msgInf, selcnt, true, true);
			if(fldSetFrom.Mode != FolderInf.FLD_TYPE_DELETED)
			msgWork.WriteXMLmsgListFile(ref fldSetTo);
			msgWork.WriteXMLmsgListFile(ref fldSetFrom);
		}

		/// <summary>
		/// Moves, copies or permanently deletes one message's file and its list entry. It returns 1
		/// when done and -1 when MoveCopyMsgToFolder fails; in that case the row is not removed.
		/// </summary>
		public int MoveCopyMsgFiles(ref FldNodeSet fldSetFrom, ref FldNodeSet fldSetTo, ref MsgInfo SeldMsg, bool delPermanent, int itIndex, bool move)
		{
			int itCountRes = 0;
			// This copy receives the destination's details from MoveCopyMsgToFolder and is the
			// item added to the target's display.
			MsgInfo	tmpMsgInfDest = new MsgInfo(SeldMsg);
			
			if(delPermanent == true)
			{
				string error="";
				if(scutil.FilesWork.TryDelFile(SeldMsg.fNameFull, ref error) == false)
				{
					// A failed file delete is logged, but the message is still removed from the
					// folder's in-memory lists, its row is dropped, and 1 is returned.
					msgWork.ULog.PutLog(string.Format("Failed delete message ID <{0}>, error: <{1}>", SeldMsg.ID, error), 1, 1);
					itCountRes = -1;
				}
				else
					itCountRes = 1;

				msgWork.RemoveMsgItemByIDFromAll(ref SeldMsg, ref fldSetFrom);
			}
			else
			{
				itCountRes = msgWork.MoveCopyMsgToFolder(ref SeldMsg, move, ref fldSetFrom, ref fldSetTo, ref tmpMsgInfDest);			
				
				if(itCountRes != 1) 
					return -1; //error abort
				
				if(move)
				{
					// After a move, the caller's MsgInfo points at the file in its new folder.
					SeldMsg.fNameFull = tmpMsgInfDest.fNameFull;
				}
			}

			// A row is removed only for a move or a permanent delete and only when its index is
			// known; a copy leaves the source row in place.
			if((move || delPermanent) && itIndex >= 0)
			{
				fldSetFrom.msgLV.Items.RemoveAt(itIndex);
			}
			
			if(delPermanent == true)return 1;
			
			// The moved or copied message is added to the display only when the target folder is
			// the one currently shown; at the start none is.
			if(gCurrentFldSet != null && string.Compare(gCurrentFldSet.FldFullName, fldSetTo.FldFullName, true) == 0)
					fldWork.AddDisplayMsgToFolder(ref fldSetTo, ref tmpMsgInfDest);


			return 1;//OK
		}

		/// <summary>
		/// Confirms and carries out a move, copy or delete. A positive selcnt processes the
		/// selected rows of the source list view, while a negative one processes only msgInf.
		/// Returns false only when the user declines a confirmation.
		/// </summary>
		public bool MoveCopyMsg(ref FldNodeSet fldSetFrom, ref FldNodeSet fldSetTo, ref MsgInfo msgInf, int selcnt, bool move, bool delete)
		{
			
			bool delPermanent=false, delOut=false;
			int itSelcnt = 1;
			// The count shown in the prompts is at least 1, so the single-message call with -1
			// reads "<1>".
			if(selcnt > 1)itSelcnt = selcnt;
			if(fldSetFrom.Mode == FolderInf.FLD_TYPE_DELETED && delete==true)
			{
				//chk here we are in Deleted folder!
				if(System.Windows.Forms.MessageBox.Show(string.Format("You are going permanently delete <{0}> messages. Are you sure?", itSelcnt), 
					"FleetMail",
					System.Windows.Forms.MessageBoxButtons.YesNo) != System.Windows.Forms.DialogResult.Yes)
				{
					return false;
				}
				delPermanent = true;
			}
			else
			if(fldSetFrom.Mode == FolderInf.FLD_TYPE_OUTBOX && delete==true)
			{
				//chk here we are in Outbox folder!
				if(System.Windows.Forms.MessageBox.Show(string.Format("You are going to delete <{0}> messages from \"Outbox\". Are you sure?", itSelcnt), 
					"FleetMail",
					System.Windows.Forms.MessageBoxButtons.YesNo) != System.Windows.Forms.DialogResult.Yes)
				{
					return false;
				}
				delOut = true;				
			}
			else
			if(delete==true)
			{
				if(System.Windows.Forms.MessageBox.Show(string.Format("You are going to delete <{0}> messages from \"{1}\". Are you sure?", itSelcnt, fldSetFrom.FldName), 
					"FleetMail",
					System.Windows.Forms.MessageBoxButtons.YesNo) != System.Windows.Forms.DialogResult.Yes)
				{
					return false;
				}
			}

			int i=0;
			FldNodeSet fldSetVisible;

			// Single-message branch: the same case-insensitive ID search as in
			// MoveCopyMsgFromFoundMsgView, list view first and then the loaded array.
			if(selcnt < 0)//from message view
			{
				MsgInfo			SeldMsg;
				bool	bFindInFoundMsgView = false;
				int numFoundItem=-1;
				for(i = 0; i < fldSetFrom.msgLV.Items.Count; i++)
				{
					SeldMsg = (Zaldebex.MsgInfo)fldSetFrom.msgLV.Items[i].Tag;
					if(string.Compare(SeldMsg.ID, msgInf.ID, true) == 0)
					{
						bFindInFoundMsgView = true;
						numFoundItem = i;
						break;
					}
				}
				if(!bFindInFoundMsgView)
				{
					for(i = 0; i < fldSetFrom.msgArrLoaded.GetCount(); i++)
					{
						SeldMsg = fldSetFrom.msgArrLoaded.GetItem(i);
						if(string.Compare(SeldMsg.ID, msgInf.ID, true) == 0)
						{
							bFindInFoundMsgView = true;
							break;
						}
					}
				}
				if(bFindInFoundMsgView)
				{
					if( delOut )
					{
						msgInf.Read = false;
						msgWork.SetMsgByteHdrParam(ref msgInf, 0, "\r\nread: ", 0);

						MsgDeleteFromLocalOutQueue(msgInf.ID);
					}

					MoveCopyMsgFiles(ref fldSetFrom, ref fldSetTo, ref msgInf, delPermanent, numFoundItem, move);
				}
			}
			else
			{
			for(i=0; i<selcnt; i++)
			{
				// SelectedItems is read live, and each successful move removes its row from it.
				ListViewItem lvItem = fldSetFrom.msgLV.SelectedItems[i];
				MsgInfo SeldMsg = (Zaldebex.MsgInfo)lvItem.Tag;
				if( delOut )
				{
					SeldMsg.Read = false;
					msgWork.SetMsgByteHdrParam(ref SeldMsg, 0, "\r\nread: ", 0);

					MsgDeleteFromLocalOutQueue(SeldMsg.ID);
				}
				
				// After a successful move the removed row makes the next selected row take index
				// i, so i and selcnt both step back. Example: three rows all moving gives i = 0
				// each time while selcnt goes 3, 2, 1, 0. For a copy or a failure the row stays
				// and i advances.
				if(MoveCopyMsgFiles(ref fldSetFrom, ref fldSetTo, ref SeldMsg, delPermanent, lvItem.Index, move) == 1 && move)
				{
					i--;
					selcnt--;
				}
			}
			}

			if(FldTreeView.SelectedNode != null)
			{
				fldSetVisible = (FldNodeSet)FldTreeView.SelectedNode.Tag;
				if(string.Compare(fldSetVisible.FldFullName, fldSetFrom.FldFullName, true) == 0)
				{
					//this msg deleted from current visible folder
					lblFldStat.Text = string.Format(@"{0} ({1})", fldSetFrom.FldName, fldSetFrom.msgLV.Items.Count);
				}
				else
				if(string.Compare(fldSetVisible.FldFullName, fldSetTo.FldFullName, true) == 0)
				{
					//this msg added to current visible folder
					lblFldStat.Text = string.Format(@"{0} ({1})", fldSetTo.FldName, fldSetTo.msgLV.Items.Count);
				}
			}
			// Folder names are refreshed for both sides even when the selection loop processed
			// nothing.
			fldWork.SetFldNameWithUnreadMsg(ref fldSetFrom);
			fldWork.SetFldNameWithUnreadMsg(ref fldSetTo);

			return true;
		}

		public void UpdateComprProgress(int cnt)
		{
			// One step per call with a positive count; DoEvents lets the bar repaint while the
			// caller keeps the UI thread busy.
			if(cnt > 0){
				progrBarCompress.PerformStep();
				Application.DoEvents();
			}
		}
		
		/// <summary>
		/// Call this before UpdateComprProgress: the bar's maximum is set to Size with a step of 1,
		/// so Size calls fill it, and ClearComprProgressInit hides it again.
		/// </summary>
		public void SetComprProgressInit(int Size)
		{
			progrBarCompress.Show();
			lblCompressing.Visible = true;
			lblCompressStat.Visible = true;

			// The default caption is used only when no text is set; ClearComprProgressInit empties
			// the caption, so each new run gets the default unless a caller sets text first.
			if(lblCompressing.Text.Length < 1)
				lblCompressing.Text = "Compressing message, size:";
			lblCompressStat.Text = Size.ToString();

			progrBarCompress.Value = 0;
			progrBarCompress.Maximum = Size;
			progrBarCompress.Step = 1;
		}
		
		public void ClearComprProgressInit()
		{
			progrBarCompress.Visible = false;
			lblCompressing.Visible = false;
			lblCompressStat.Visible = false;
			lblCompressing.Text = "";
			lblCompressStat.Text = "";
			progrBarCompress.Value = 0;
		}
		
		public void SetComprLevel(int level)
		{
			string keyName = appRootKey;
			// OpenSubKey returns null when the key does not exist; the key is opened writable
			// under HKEY_LOCAL_MACHINE.
			RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(keyName, true);
			if(registryKey == null)
			{
				Mbox(string.Format( @"Failed open key <{0}>.", keyName));
				return;
			}
			string error = "";
			
			if(!scutil.WorkRegistry.SetDwordVal(ref registryKey, "CompressLevel", level, ref error)) 
			{
				Mbox(string.Format( @"Failed set registry value, error: {0}", error));
				registryKey.Close();
				return;
			}
			// The in-memory level changes only after the registry write succeeds, so the two stay
			// equal.
			ComprLevel = level;
			registryKey.Close();
		}
		
		public void SetLogLevel(int level)
		{
			string keyName = appRootKey;
			RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(keyName, true);
			if(registryKey == null)
			{
				Mbox(string.Format( @"Failed open key <{0}>.", keyName));
				return;
			}
			string error = "";
			
			if(!scutil.WorkRegistry.SetDwordVal(ref registryKey, "LogLevel", level, ref error)) 
			{
				Mbox(string.Format( @"Failed set registry value, error: {0}", error));
				registryKey.Close();
				return;
			}
			// As in SetComprLevel, the field is updated only after a successful registry write.
			LogLevel = level;
			registryKey.Close();
		}
		
		public void AddColumnd(int i, int icol, int w, ref ListView LV)
		{
			
			// A new column is appended and then column i is configured, so i must equal the index
			// of the column just added, that is, columns are added in order starting from an empty
			// list.
			LV.Columns.Add(new System.Windows.Forms.ColumnHeader());
			
			// icol selects the column kind: 1 and 2 are narrow icon columns, 3 through 10 take
			// their header text from the app settings, and any other value leaves the new column
			// with default text and width.
			if(icol == 1)
			{
				LV.Columns[i].Text = "";
				LV.Columns[i].Width = 23;
				LV.Columns[i].ImageIndex = 1;
			}
			else
			if(icol == 2)
			{
				LV.Columns[i].Text = "";
				LV.Columns[i].Width = 23;
				LV.Columns[i].ImageIndex = 0;
			}
			else
			if(icol == 0)
			{
				LV.Columns[i].Text = "";
				LV.Columns[i].Width = WM_ACTIVATEAPP;
				LV.Columns[i].ImageIndex = 38;
			}
			else
			if(icol == 3) //3 from
			{
				LV.Columns[i].Text = (string)configurationAppSettings.GetValue("From.Text", typeof(string));
				// Saved widths are kept only between 51 and 499; anything else, including 0 for no
				// saved width, becomes 100. For example, 120 stays 120 and 600 becomes 100.
				if(w > 50 && w < 500)LV.Columns[i].Width = w;
				else LV.Columns[i].Width = 100;
			}
			else
			if(icol == 4) //4 to
			{
				LV.Columns[i].Text = (string)configurationAppSettings.GetValue("To.Text", typeof(string));
				if(w > 50 && w < 500)LV.Columns[i].Width = w;
				else LV.Columns[i].Width = 100;
			}
			else
			if(icol == 5) //5 subject
			{
				LV.Columns[i].Text = (string)configurationAppSettings.GetValue("Subject.Text", typeof(string));
				if(w > 50 && w < 500)LV.Columns[i].Width = w;
				else LV.Columns[i].Width = 100;
			}
			else
			if(icol == 6) //6 received
			{
				LV.Columns[i].Text = (string)configurationAppSettings.GetValue("Received.Text", typeof(string));
				if(w > 50 && w < 500)LV.Columns[i].Width = w;
				else LV.Columns[i].Width = 100;
			}
			else
			if(icol == 7) //7 sent
			{
				LV.Columns[i].Text = (string)configurationAppSettings.GetValue("Sent.Text", typeof(string));
				if(w > 50 && w < 500)LV.Columns[i].Width = w;
				else LV.Columns[i].Width = 100;
			}
			else
			if(icol == 8) //8 size
			{
				LV.Columns[i].Text = (string)configurationAppSettings.GetValue("Size.Text", typeof(string));
				if(w > 50 && w < 500)LV.Columns[i].Width = w;
				else LV.Columns[i].Width = 100;
			}
			else
			if(icol == 9) //9 sent compressed
			{
				LV.Columns[i].Text = (string)configurationAppSettings.GetValue("SizeCompressed.Text", typeof(string));
				if(w > 50 && w < 500)LV.Columns[i].Width = w;
				else LV.Columns[i].Width = 100;
			}
			else
			if(icol == 10) //10 messageID
			{
				LV.Columns[i].Text = (string)configurationAppSettings.GetValue("messageID.Text", typeof(string));
				if(w > 50 && w < 500)LV.Columns[i].Width = w;
				else LV.Columns[i].Width = 100;
			}
		}
		
		public void CopyLVFromMain(ref FldNodeSet fldSet)
		{
			// Each folder has its own list view, which copies the designer list's layout, shares
			// its context menu and handlers, and is placed in the same panel.
			fldSet.msgLV.ContextMenu = MsgListView.ContextMenu;
			fldSet.msgLV.Dock = MsgListView.Dock;
			fldSet.msgLV.FullRowSelect = MsgListView.FullRowSelect;
			fldSet.msgLV.HideSelection = MsgListView.HideSelection;
			fldSet.msgLV.Location = MsgListView.Location;
			fldSet.msgLV.Name = MsgListView.Name;
			fldSet.msgLV.Size = MsgListView.Size;
			fldSet.msgLV.SmallImageList = imgListMain;
			fldSet.msgLV.StateImageList = imgListMain;
			fldSet.msgLV.TabIndex = MsgListView.TabIndex;
			fldSet.msgLV.View = MsgListView.View;
			fldSet.msgLV.ColumnClick += new ColumnClickEventHandler(this.MsgListView_ColumnClick);
			fldSet.msgLV.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.MsgListView_ItemDrag);
			fldSet.msgLV.DoubleClick += new System.EventHandler(this.MsgListView_DoubleClick);
			fldSet.msgLV.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MsgListView_KeyUp);
			fldSet.msgLV.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MsgListView_MouseDown);
			fldSet.msgLV.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MsgListView_MouseUp);
			fldSet.msgLV.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.MsgListView_ColumnWidthChanged);
			this.panelMsgList.Controls.Add(fldSet.msgLV);

			// Reading Handle creates the native control, which the extended-style call needs.
			LVColumnSubItemSet.SetExtendedPropSubItemMsg(fldSet.msgLV.Handle);

			//add headers to list view
			int itWidth = 0;
			int i = 0;
			int icol = 0;
            // With fewer than three entries in columnList, the folder's columns list is used, and
            // widths are taken by position from LoadedMsgViewColumnWidth (0 when there is none at
            // that position).
            if(fldSet.columnList.column.Count < 3)
            {
				for(i = 0; i < fldSet.columns.Count; i++)
				{
					icol = (int) fldSet.columns[i];
					itWidth = 0;
					for(int j=0; j<LoadedMsgViewColumnWidth.Count; j++)
					{
						if( j == i )
						{
							itWidth = (int)LoadedMsgViewColumnWidth[j];
							break;
						}
					}
					AddColumnd(i, icol, itWidth, ref fldSet.msgLV);
				}
			}
            else
            {
				// Otherwise each entry supplies both its column kind and its saved width.
				for(i = 0; i < fldSet.columnList.column.Count; i++)
				{
					icol = fldSet.columnList.column[i].ID;
					itWidth = fldSet.columnList.column[i].size;
					AddColumnd(i, icol, itWidth, ref fldSet.msgLV);
				}
			}
		}

		
		public void ClearMsgHdrWnd()
		{
			tbFrom.Text = "";			
			tbSubject.Text = "";			
			tbTo.Text = "";			
			tbCC.Text = "";
			// The CC box and its label are hidden as well as cleared, so they stay out of view
			// until they are shown again.
			tbCC.Visible = false;
            lblCC.Visible = false;
		}
	}
}
