using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using scutil;
using Zaldebex;

namespace mailer
{
	public partial class Mailer : System.Windows.Forms.Form
	{
		public enum WrkModes { WM_MAIL_CLIENT = 0, WM_REMOTE_CONSOLE = 2 }

		public static void AdjustMenuButtonSize(ref ToolStripButton Btn)
		{
			MsgWork.AdjustMenuButtonSize(ref Btn);
		}

		private void Mailer_Load(object sender, System.EventArgs e)
		{
			// An empty page gives the document the preview writes into
			axWebBrowser.Navigate("about:blank", ref empty, ref empty, ref empty, ref empty);
			htmlMsgBody = (mshtml.IHTMLDocument2)axWebBrowser.Document;

			foreach (ToolStrip ts in new ToolStrip[] { toolStripMenuMain, toolStripMenuService, toolStripFoldersMenu })
				foreach (ToolStripItem it in ts.Items)
					if (it is ToolStripButton) { ToolStripButton b = (ToolStripButton)it; AdjustMenuButtonSize(ref b); }
		}

		/// <summary>
		/// Stops the AFT task threads and the remote request listener, which are foreground threads,
		/// and keeps the folders with unread messages for the next start.
		/// </summary>
		private void Mailer_Closing(object sender, CancelEventArgs e)
		{
			sess.BreakSess = true;
			for (int i = 0; i < doAft.Length; i++)
			{
				if (doAft[i].aftInf.Enable) doAft[i].StopTask();
			}
			srvRadm.StopListen();

			RegistryKey appRegKey = Registry.LocalMachine.OpenSubKey(appRootKey, true);
			if (appRegKey == null) return;
			string err = "";
			WorkRegistry.SetStringVal(ref appRegKey, "UnreadFldMsg", fldWork.UnreadFolders(FldTreeView.Nodes), ref err);
			appRegKey.Close();
		}

		private void Mailer_LocationChanged(object sender, System.EventArgs e)
		{
			msgWork.iniSet.mainWndLocationX = Location.X;
			msgWork.iniSet.mainWndLocationY = Location.Y;
		}

		/// <summary>
		/// Start work after the constructor, once: the Inbox is selected and listed.
		/// </summary>
		private void timerAferMainLoadDo_Tick(object sender, System.EventArgs e)
		{
			timerAferMainLoadDo.Enabled = false;
			if (gfldSetInbox == null) return;
			FldTreeView.SelectedNode = fldWork.FindFolder(FldTreeView.Nodes, gfldSetInbox.FldMboxPath);
		}

		private void ctxBtnAttachMenu_Click(object sender, System.EventArgs e)
		{
			MenuItem mi = (MenuItem)sender;
			// The last item saves attachments; the others open the attachment of the same order,
			// counted as LoadDisplaySeldMsg lists them
			if (mi.Index == ctxBtnAttach.MenuItems.Count - 1)
			{
				msgwnd.SaveAttachDlg dlg = new msgwnd.SaveAttachDlg();
				dlg.MsgInf = curSeldMsg;
				dlg.msgWork = msgWork;
				dlg.DisplyMsgAttach();
				dlg.ShowDialog();
				return;
			}
			for (int i = 0, k = 0; i < curSeldMsg.bprtArr.GetCount(); i++)
			{
				BprtInf b = curSeldMsg.bprtArr.GetItem(i);
				if (i == 0 && string.Compare(b.attachName, "+++alt.html", true) == 0) continue;
				if (string.Compare(b.fName, "+++reportbody", true) == 0) continue;
				if (k++ == mi.Index)
				{
					msgWork.ExtractOpenAttach(ref curSeldMsg, i, b.attachName);
					return;
				}
			}
		}

		#region message list context menu
		private void ctxMsgList_Popup(object sender, System.EventArgs e)
		{
			// Same rules as the filter split button
			bool sel = gCurrentFldSet != null && gCurrentFldSet.msgLV.SelectedItems.Count > 0;
			ctxMenItCreateIncomingFilter.Enabled = sel;
			ctxMenItAddSenderFilter.Enabled = sel && msgWork.MsgFltArr.GetCount() > 0;
			ctxMenItAddSubjectFilter.Enabled = ctxMenItAddSenderFilter.Enabled;
		}

		private void ctxMenItOpenMsg_Click(object sender, System.EventArgs e)
		{
			OpenSeldMessage();
		}

		private void ctxMenItPrintMsg_Click(object sender, System.EventArgs e)
		{
			PrintMessage();
		}

		private void ctxMenItReplyMsg_Click(object sender, System.EventArgs e)
		{
			OpenNewMsg(1);
		}

		private void ctxMenItReplyAllMsg_Click(object sender, System.EventArgs e)
		{
			OpenNewMsg(2);
		}

		private void ctxMenItForwardMsg_Click(object sender, System.EventArgs e)
		{
			OpenNewMsg(3);
		}

		private void ctxMenItCopyMsgToFolder_Click(object sender, System.EventArgs e)
		{
			MoveCopyMsgToFolder(false);
		}

		private void ctxMenItMoveMsgToFolder_Click(object sender, System.EventArgs e)
		{
			MoveCopyMsgToFolder(true);
		}

		private void ctxMenItDeleteMsg_Click(object sender, System.EventArgs e)
		{
			MsgDeleteFromFolder();
		}

		private void ctxMenItSetMsgRead_Click(object sender, System.EventArgs e)
		{
			SetReadUnreadMessage(true);
		}

		private void ctxMenItSetMsgUnread_Click(object sender, System.EventArgs e)
		{
			SetReadUnreadMessage(false);
		}

		private void ctxmenItAddAddrBookSender_Click(object sender, System.EventArgs e)
		{
			SaveFromMsgAddrToAddrBook(0);
		}

		private void ctxmenItAddAddrBookFromList_Click(object sender, System.EventArgs e)
		{
			SaveFromMsgAddrToAddrBook(1);
		}

		private void ctxMenItFilter_Click(object sender, System.EventArgs e)
		{
			// A parent item: its sub-items do the work
		}

		private void ctxMenItFilterInFolder_Click(object sender, System.EventArgs e)
		{
			FilterMsgInFolder();
		}

		private void ctxMenItCancelFilter_Click(object sender, System.EventArgs e)
		{
			CancelFilter();
		}

		private void ctxMenItCreateIncomingFilter_Click(object sender, System.EventArgs e)
		{
			AddNewInFilter();
		}

		private void ctxMenItAddSenderFilter_Click(object sender, System.EventArgs e)
		{
			AddSenderSubjToFilter(true);
		}

		private void ctxMenItAddSubjectFilter_Click(object sender, System.EventArgs e)
		{
			AddSenderSubjToFilter(false);
		}
		#endregion

		#region folder context menu (the node right-clicked)
		private void ctxFldMenuItNew_Click(object sender, System.EventArgs e)
		{
			if (seldNodeRightClick != null) fldWork.CreateFolder(seldNodeRightClick);
		}

		private void ctxFldMenuItRename_Click(object sender, System.EventArgs e)
		{
			if (seldNodeRightClick != null) fldWork.RenameFolder(seldNodeRightClick);
		}

		private void ctxFldMenuItMove_Click(object sender, System.EventArgs e)
		{
			if (seldNodeRightClick != null) fldWork.MoveFolder(seldNodeRightClick);
		}

		private void ctxFldMenuItDelete_Click(object sender, System.EventArgs e)
		{
			if (seldNodeRightClick != null) fldWork.DeleteFolder(seldNodeRightClick);
		}
		#endregion
	}
}
