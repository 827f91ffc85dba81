/*
 * Shows the message selected in the current folder's list in a preview pane, opens selected
 * messages in child windows, and fills, sorts, moves or copies the folder's message list. It also
 * sets up a transfer session, resets its statistics panel, shows its connection log, starts
 * sessions from timers and writes coloured lines to the session status box. The methods share form
 * state: curSeldMsg is the message in the preview, gCurrentFldSet is the folder set whose ListView
 * is shown, and sess is the transfer session. LoadDisplaySeldMsg must set curSeldMsg before
 * DisplayMsgHdrWnd reads it. The prev/next methods are also handed to child windows as delegates,
 * so navigation there moves this form's selection too.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using System.Globalization;
using AxSHDocVw;
using mshtml;
using prconf;
using logcon;
using scutil;
using Zaldebex;
using msgwnd;
using RichTextExLib;
using TrSess;
using FldNodeSet = Zaldebex.FldNodeSet;
using ListViewItemComparer = Zaldebex.ListViewItemComparer;

namespace mailer {
  public partial class Mailer : System.Windows.Forms.Form {

//-------------------------------------------------------------------------------
public void DisplayMsgHdrWnd() {
//-------------------------------------------------------------------------------
  ClearMsgHdrWnd();

  // Reads curSeldMsg, so it must run after LoadDisplaySeldMsg has assigned it. The To and CC boxes
  // below are built by appending, so they depend on being empty after ClearMsgHdrWnd.
  tbSubject.Text =  curSeldMsg.Subject;
  // A name is shown only when it is longer than one character; an empty or one-character name
  // falls back to the email.
  if (curSeldMsg.fromName.Length > 1)
      tbFrom.Text = curSeldMsg.fromName;
  else
      tbFrom.Text = curSeldMsg.fromEmail;

  String  TrgField;
  int     i;
  TrgField = "";
  // First pass takes only RCPT_TO recipients and joins them with "; ". For example, a recipient
  // named Ann and one with no name but an email give "Ann; " followed by that email.
  for (i = 0; i < curSeldMsg.rcpArr.GetCount(); i++) {
    if (curSeldMsg.rcpArr.GetItem(i).mode != (int)RcptInfo.RcptMode.RCPT_TO)
      continue;
    if (curSeldMsg.rcpArr.GetItem(i).Name.Length > 1)
      TrgField = curSeldMsg.rcpArr.GetItem(i).Name;
    else
      TrgField = curSeldMsg.rcpArr.GetItem(i).Email;
    if (tbTo.Text.Length < 1)
      tbTo.Text += TrgField;
    else
      tbTo.Text += "; " + TrgField;
  } /* для каждого адресата */

  // Second pass takes every recipient whose mode is not RCPT_TO, whatever that mode is, and puts
  // it in the CC box with the same name-or-email rule.
  for (i = 0; i < curSeldMsg.rcpArr.GetCount(); i++) {
    if (curSeldMsg.rcpArr.GetItem(i).mode == (int)RcptInfo.RcptMode.RCPT_TO)
      continue;
    if (curSeldMsg.rcpArr.GetItem(i).Name.Length > 1)
      TrgField = curSeldMsg.rcpArr.GetItem(i).Name;
    else
      TrgField = curSeldMsg.rcpArr.GetItem(i).Email;

    if (tbCC.Text.Length < 1)
      tbCC.Text += TrgField;
    else
      tbCC.Text += "; " + TrgField;
  } /* для каждого адресата */
  
  // The CC label and box are shown only when something was added; this method never hides them.
  if (tbCC.Text.Length > 0) {
    lblCC.Visible = true;
    tbCC.Visible = true;
  }
} /* void DisplayMsgHdrWnd (void) */

//-------------------------------------------------------------------------------
public void DisplayPrevMsg (ref MsgInfo inf, ref int lvMsgIndex) {
//-------------------------------------------------------------------------------
  if (FldTreeView.SelectedNode == null) 
    return;
  // A folder set whose Mode is 0 has nothing to navigate, and the call returns without touching
  // the ref parameters.
  if (gCurrentFldSet.Mode == 0)
   return;
  int msgs_count = gCurrentFldSet.msgLV.SelectedItems.Count;
  if (msgs_count < 1)
    return;
  int items_count = gCurrentFldSet.msgLV.Items.Count;
  ListViewItem item = gCurrentFldSet.msgLV.SelectedItems[0];
  // Steps from the first selected row to the one above it. On row 0 the method returns and inf and
  // lvMsgIndex keep the values the caller passed in.
  int i = item.Index - 1;
  if (i < 0)
    return;
  lvMsgIndex = i;
  // Clearing the selection first leaves the neighbour as the only selected row, so
  // LoadDisplaySeldMsg's SelectedItems[0] picks it up.
  gCurrentFldSet.msgLV.SelectedItems.Clear();
  gCurrentFldSet.msgLV.Items[i].Selected = true;
  LoadDisplaySeldMsg ();
  // Copied after LoadDisplaySeldMsg because that call reassigns curSeldMsg and may mark it read; a
  // child window gets the new message through this ref.
  inf = curSeldMsg;
  return;
} /* DisplayPrevMsg */

//-------------------------------------------------------------------------------
public void DisplayNextMsg (ref MsgInfo inf, ref int lvMsgIndex) {
//-------------------------------------------------------------------------------
  if (FldTreeView.SelectedNode == null) 
    return;

  if (gCurrentFldSet.Mode == 0)
   return;
  int msgs_count = gCurrentFldSet.msgLV.SelectedItems.Count;
  if (msgs_count < 1)
    return;
  int items_count = gCurrentFldSet.msgLV.Items.Count;
  ListViewItem item = gCurrentFldSet.msgLV.SelectedItems[0];
  // Next row must be below the item count; on the last row nothing changes and the ref parameters
  // stay as passed.
  int i = item.Index + 1;
  if (i >= items_count)
    return;
  lvMsgIndex = i;
  gCurrentFldSet.msgLV.SelectedItems.Clear();
  gCurrentFldSet.msgLV.Items[i].Selected = true;
  LoadDisplaySeldMsg ();
  inf = curSeldMsg;
  return;
} /* DisplayNextMsg */

//-------------------------------------------------------------------------------
public void LoadDisplaySeldMsg () {
//-------------------------------------------------------------------------------
  if (FldTreeView.SelectedNode == null) 
    return;

  // The body pane is cleared and the three related buttons hidden before any other check, so a
  // Mode 0 folder or an empty selection leaves a blank preview.
  htmlMsgBody.body.innerHTML = "";
  htmlMsgBody.body.innerText = "";
  btnAttachList.Visible = false;
  btnViewOrigMsgForReport.Visible = false;
  btnViewReportText.Visible = false;

  if (gCurrentFldSet.Mode == 0)
   return;

  // No selected row, for example after the user deselected a message: the header fields are
  // cleared as well and the method stops.
  if (gCurrentFldSet.msgLV.SelectedItems.Count < 1) {
    ClearMsgHdrWnd ();
    htmlMsgBody.body.innerHTML = "";
    htmlMsgBody.body.innerText = "";
    btnAttachList.Visible = false;
    btnViewOrigMsgForReport.Visible = false;
    btnViewReportText.Visible = false;
    return;
  } /* пользователь снял выделение с сообщения */

  ListViewItem item = gCurrentFldSet.msgLV.SelectedItems[0];
  // Each list row carries its MsgInfo in Tag; this becomes the shared curSeldMsg read by
  // DisplayMsgHdrWnd and the prev/next methods.
  curSeldMsg = (MsgInfo)item.Tag;
  int i, pcnt, cpcnt = 0;
  pcnt = curSeldMsg.bprtArr.GetCount();
  // A report that knows its original gets a tag starting with "0", then the original ID and this
  // ID, separated by newlines. A message that knows its report gets a tag starting with "1" and
  // the report ID instead. The leading digit tells the two cases apart.
  if (curSeldMsg.MsgHdrType == (int)MsgInfo.MsgHdrTypes.MSGH_REPORT
        && curSeldMsg.OrigMsgIDifReport.Length > 0) {
    // Button captions and tooltips come from the application settings under the keys given here.
    btnViewOrigMsgForReport.Text = (String)configurationAppSettings.GetValue ("btnViewOrigMsgForReport.Text", typeof(String));
    toolTipRelatedMessage.SetToolTip (btnViewOrigMsgForReport, (String)configurationAppSettings.GetValue ("tbBtnViewOriginalMsg.ToolTipText",typeof(string)));
    btnViewOrigMsgForReport.Visible = true;
    btnViewOrigMsgForReport.Tag = String.Format ("0\n{0}\n{1}",
                                                 curSeldMsg.OrigMsgIDifReport,
                                                 curSeldMsg.ID);
  } 
  else {
    if (curSeldMsg.reportMsgID.Length > 0) {
      btnViewOrigMsgForReport.Text = (String)configurationAppSettings.GetValue ("btnViewOrigReport.Text", typeof(String));
      toolTipRelatedMessage.SetToolTip (btnViewOrigMsgForReport, (String)configurationAppSettings.GetValue ("tbBtnViewOriginalReport.ToolTipText",typeof(string)));
      btnViewOrigMsgForReport.Visible = true;
      btnViewOrigMsgForReport.Tag = String.Format ("1\n{0}\n{1}",
                                                   curSeldMsg.reportMsgID,
                                                   curSeldMsg.ID);
    }
  }

  // The attachment menu is rebuilt only when the message has body parts; with none, btnAttachList
  // stays hidden from the reset above.
  if (pcnt > 0) {
    ctxBtnAttach.MenuItems.Clear ();
    cpcnt = 0;
    for (i = 0; i < pcnt; i++) {
      // A part named "+++alt.html", compared without regard to case, is skipped only when it is
      // part 0. A part whose fName is "+++reportbody" shows the report-text button instead of a
      // menu item.
      if (i == 0 && String.Compare(curSeldMsg.bprtArr.GetItem(i).attachName, "+++alt.html", true) == 0) {
        continue;
      }
      else if (String.Compare(curSeldMsg.bprtArr.GetItem(i).fName, "+++reportbody", true) == 0) {
        btnViewReportText.Text = (String)configurationAppSettings.GetValue ("btnViewReportText.Text", typeof(String));
        btnViewReportText.Visible = true;
      }
      else {
      // Every other part becomes a menu line "name (size)", for example "a.pdf (2048)", and is
      // counted in cpcnt.
      String strMenuItmLbl =
              String.Format ("{0} ({1})",
                          curSeldMsg.bprtArr.GetItem(i).attachName, curSeldMsg.bprtArr.GetItem(i).size);

      MenuItem  it = new MenuItem(strMenuItmLbl);
      EventArgs repeat2 = new EventArgs();
      // All attachment items share one Click handler, which receives the clicked MenuItem as
      // sender.
      it.Click += new EventHandler(ctxBtnAttachMenu_Click); 
      ctxBtnAttach.MenuItems.Add(it);
      cpcnt++;
      } /* да приложенные файлы */
    } /* for (i = 0; i < pcnt; i++) */
  } /* if (pcnt > 0) */

  // cpcnt counts only real attachments. The separator and the save-all item go last and are added
  // only when at least one attachment is listed; save-all uses the same handler.
  if (cpcnt > 0) {
    btnAttachList.Visible = true;
    MenuItem  it = new MenuItem("-");
    ctxBtnAttach.MenuItems.Add(it);

    it = new MenuItem((String)configurationAppSettings.GetValue ("SaveAttachments.Text", typeof(String)));
    it.Click += new EventHandler(ctxBtnAttachMenu_Click); 
    ctxBtnAttach.MenuItems.Add(it);
  } /* if (cpcnt > 0) */
  
  String  errContent = "";
  String  htmlContent = "";
  int retVal;
  // ReadMessageBody fills errContent and htmlContent through the ref parameters and returns a
  // status code.
  retVal = msgWork.ReadMessageBody (ref curSeldMsg, ref errContent, ref htmlContent);
  axWebBrowser.Visible = true;
  axWebBrowser.Dock = DockStyle.Fill;
  
  // When the status is positive and there is no HTML (under two characters), the error text is
  // shown as plain text. Otherwise HTML of two or more characters is shown. With a status of 0 or
  // less and no HTML, the pane stays blank from the reset.
  if (retVal > 0 && htmlContent.Length < 2) {
    htmlMsgBody.body.innerText = errContent;
  }
  else if (htmlContent.Length > 1) {
    htmlMsgBody.body.innerHTML = htmlContent;
  }

  // Headers are filled after the body, from the same curSeldMsg.
  DisplayMsgHdrWnd ();
  
  // The first view marks the message read. The read flag is written into the stored message
  // header, the in-memory flag is set, and the row loses its bold font.
  if (!curSeldMsg.Read) {
    msgWork.SetMsgByteHdrParam (ref curSeldMsg, 1, "\r\nread: ", 0);
    curSeldMsg.Read = true;
    item.Font = new Font (item.Font, FontStyle.Regular);

    // Messages that are being sent or already sent keep their italic blue look after the font is
    // reset to Regular.
    if (curSeldMsg.MsgStatusType == (int)MsgInfo.MsgStatusTypes.MSGST_SENDING
        || curSeldMsg.MsgStatusType == (int)MsgInfo.MsgStatusTypes.MSGST_SENT) {
      item.Font = new Font (item.Font, item.Font.Style | FontStyle.Italic);
      item.ForeColor = Color.Blue;
    }
    if (gCurrentFldSet != null) {
      // The folder set's copy of the message is updated and the folder's XML list file rewritten.
      // The unread counter is decremented, clamped at 0, and then used to redraw the folder name.
      msgWork.SetMsgInfoParamInFldSet (ref curSeldMsg, 1, "", 0, ref gCurrentFldSet);
      msgWork.WriteXMLmsgListFile (ref gCurrentFldSet);
      gCurrentFldSet.MsgCntUnread--;
      if (gCurrentFldSet.MsgCntUnread < 0)
        gCurrentFldSet.MsgCntUnread = 0;
      fldWork.SetFldNameWithUnreadMsg (ref gCurrentFldSet);
    }
    fldWork.SetMsgListImage (ref curSeldMsg, item.Index, ref gCurrentFldSet.msgLV);
  } /* if (curSeldMsg.Read == false) */
} /* LoadDisplaySeldMsg */

//-------------------------------------------------------------------------------
public void OpenSeldMessage () {
//-------------------------------------------------------------------------------
  if (FldTreeView.SelectedNode == null) 
    return;

  // The Mode 0 check and the empty-selection check give the same early exits as the prev/next
  // methods.
  if (gCurrentFldSet.Mode == 0)
   return;
  int msgs_count = gCurrentFldSet.msgLV.SelectedItems.Count;
  if (msgs_count < 1)
    return;

  // Each selected message opens its own window, all with the same folder path read once here.
  String MboxPath = gCurrentFldSet.FldMboxPath;

  MsgInfo msg;
  for (int i=0; i<msgs_count; i++) {
   ListViewItem item = gCurrentFldSet.msgLV.SelectedItems[i];
   msg = (MsgInfo)item.Tag;

    // Messages with a header type other than MAIL open in a MsgView window; MAIL messages open in
    // a MsgNew window in view mode.
    if (msg.MsgHdrType != (int)MsgInfo.MsgHdrTypes.MSGH_MAIL) {
      MsgView   iMsgView = new MsgView (ref msg);
      iMsgView.SlcdMsgFldIndex = gCurrentFldSet.msgLV.SelectedItems[i].Index;
      iMsgView.SlcdFldPath = MboxPath;
      iMsgView.msgWork = msgWork;
                // передаем ссылку, но не делаем ее ref-ссылкой
      iMsgView.fldSet = gCurrentFldSet;
                // передаем СПРАВОЧНО режим работы консоли
      iMsgView.WorkMode = WorkMode;
               // в случае если из дочернего окна удаляется или перемещается сообщение делегируем это ГЛАВНОМУ окну. MoveCopyMsg - делегат - тоже ref-ссылка
      iMsgView.delegMoveCopyMsg = new MsgView.MoveCopyMsg (this.MoveCopyMsgToFolderFromOpenMsgWnd);
      iMsgView.delegDeleteMsg = new MsgView.DeleteMsg (this.MsgDeleteFromOpenMsgWnd);
      // Next/previous in the child window call this form's DisplayNextMsg/DisplayPrevMsg, so the
      // main list selection and preview follow the child, and the child receives the new message
      // and row index.
      iMsgView.delegNextMsgOpen = new MsgView.NextMsgOpen (this.DisplayNextMsg);
      iMsgView.delegPrevMsgOpen = new MsgView.PrevMsgOpen (this.DisplayPrevMsg);
      iMsgView.delegUpdateAfterNewMsg = new MsgView.UpdateAfterNewMsg (this.UpdateAfterSentMsg);
                // делегаты для индикации и очистки прогрессбара компрессии
      iMsgView.delegComprProgressWnd = new MsgView.ComprProgressWnd (this.UpdateComprProgress);
      iMsgView.delegSetComprWnd = new MsgView.SetComprWnd (this.SetComprProgressInit);
      iMsgView.delegClearComprWnd = new MsgView.ClearComprWnd (this.ClearComprProgressInit);
                // делегаты для вызова в главном окне функций ViewReportBody () и ViewOriginalMsgReport ()
      iMsgView.delegViewReportText = new MsgView.ViewReportText (this.ViewReportBody);
      iMsgView.delegViewOriginalMsg = new MsgView.ViewOriginalMsg (this.ViewOriginalMsgReport);

      iMsgView.Show ();
      // Content is drawn only after Show, with false as the argument.
      iMsgView.DisplayMsgContent (false);
    } /* not MAIL */
    else {
              // структура копируется по значению
      MsgInfo  iMsgInfo = new MsgInfo (msg);
      int SlcdMsgFldIndex = gCurrentFldSet.msgLV.SelectedItems[i].Index;
      // MsgNew receives the original msg by ref, together with this form's compression level and
      // the row index.
      MsgNew    iMsgNew = new MsgNew (ref msg);
      iMsgNew.ComprLevel = ComprLevel;
      iMsgNew.SlcdMsgFldIndex = SlcdMsgFldIndex;
      iMsgNew.SlcdFldPath = MboxPath;
      iMsgNew.msgWork = msgWork;
                // передаем справочным образом режим работы консоли
      iMsgNew.WorkMode = WorkMode;
                // тип 1 - для создания и 5 - для отображения
      iMsgNew.mode = (int)MsgNew.MsgNewMode.MSGN_OPEN_VIEW;
                // после записи почты в почтовый ящик, если нужно делегируем в MainWnd MsgStatusUpdate
      iMsgNew.delegUpdateAfterNewMsg = new MsgNew.UpdateAfterNewMsg (this.UpdateAfterSentMsg);
                // делегаты для индикации и очистки прогрессбара компрессии
      iMsgNew.delegComprProgressWnd = new MsgNew.ComprProgressWnd (this.UpdateComprProgress);
      iMsgNew.delegSetComprWnd = new MsgNew.SetComprWnd (this.SetComprProgressInit);
      iMsgNew.delegClearComprWnd = new MsgNew.ClearComprWnd (this.ClearComprProgressInit);
                // запуск дочернего окна с сообщением
      iMsgNew.Show ();
    } /* MAIL */
  } /* for (i=0; i<msgs_count; i++) */
} /* OpenSeldMessage () */

//-------------------------------------------------------------------------------
public void DisplayFldMessages(TreeNode node) {
//-------------------------------------------------------------------------------
  int i, newcnt, rt;      
  // Messages are read from storage only when the loaded array is empty; otherwise the cached array
  // is shown again.
  if (gCurrentFldSet.msgArrLoaded.GetCount() < 1)
    rt = msgWork.ReadFldMessagesList_1 (ref gCurrentFldSet);
  newcnt = gCurrentFldSet.msgArrLoaded.GetCount();

  // If the ListView already has as many rows as are loaded, it is taken as current and only " (n)"
  // is added to the status label. For example, 12 loaded messages and 12 rows add " (12)" and
  // rebuild nothing.
  if (gCurrentFldSet.msgLV.Items.Count == newcnt ) {
    lblFldStat.Text += String.Format (" ({0})", gCurrentFldSet.msgLV.Items.Count);
    return;
  }
  gCurrentFldSet.msgLV.Items.Clear();

  MsgInfo tmp;
  int hr = 0;
  int itemtmout = 0;
  ClearMsgHdrWnd ();
  if (gCurrentFldSet.Mode == (int)FldNodeSet.FldMode.FLDM_SERVER_LIGHT
      && newcnt > 0)
    itemtmout = newcnt;
  
  // The body pane is cleared on every load except the first, because firstFolderLoad is set to
  // false at the end of this method.
  if (firstFolderLoad == false) {
    htmlMsgBody.body.innerHTML = "";
    htmlMsgBody.body.innerText = "";
  }

  // Each loaded message is turned into a list row by fldWork.AddDisplayMsgToFolder.
  for (i=0; i<newcnt; i++) {
    tmp = gCurrentFldSet.msgArrLoaded.GetItem(i);
    fldWork.AddDisplayMsgToFolder (ref gCurrentFldSet, ref tmp);
  }

  // If no sorter has been set yet, the list is sorted by the first column whose id is message time
  // or folder time. SortMsgLv toggles the order stored for that column, so the direction depends
  // on what is stored there.
  if (gCurrentFldSet.msgLV.ListViewItemSorter == null) {
    int colId;
    for (i=0; i<gCurrentFldSet.columns.Count; i++) {
      colId = (int)gCurrentFldSet.columns[i];
      if (colId == (int)MsgInfo.MsgColumnMap.COLUMN_MSGTIME
          || colId == (int)MsgInfo.MsgColumnMap.COLUMN_FlDTIME) {
        SortMsgLv (ref gCurrentFldSet, i);
        break;
      } /* OD in (COLUMN_MSGTIME, COLUMN_FlDTIME) */
    } /* for (i=0; i<gCurrentFldSet.columns.Count; i++) */
  }

  int itemscnt = gCurrentFldSet.msgLV.Items.Count;
  // Scrolls to the last row when the list is not empty.
  if (itemscnt > 0)
    gCurrentFldSet.msgLV.EnsureVisible (itemscnt - 1);
  fldWork.SetFldNameWithUnreadMsg (ref gCurrentFldSet);
  // The label is appended to, not replaced, so " (n)" follows whatever text it already holds.
  lblFldStat.Text += String.Format (" ({0})", gCurrentFldSet.msgLV.Items.Count);
  firstFolderLoad = false;
} /* DisplayFldMessages */

//-------------------------------------------------------------------------------
public void MoveCopyMsgToFolder (bool move) {
//-------------------------------------------------------------------------------
  if (FldTreeView.SelectedNode == null) {
    Mbox ("Not selected any folder");
    return;
  }

  if (gCurrentFldSet.Mode == 0)
   return;

  int msgs_count = gCurrentFldSet.msgLV.SelectedItems.Count;
  if (msgs_count < 1)
    return;

  // The folder dialog is filled from this form's tree. Its folder-name entry is hidden because
  // only an existing folder is chosen.
  SelectFolders fldsDlg = new SelectFolders();
  fldsDlg.LoadNodes (FldTreeView.Nodes, null);
  fldsDlg.tbFolderName.Visible = false;
  fldsDlg.lblFolderName.Visible = false;
  fldsDlg.Text = CopyFldrsDlgTxt;
  
  fldsDlg.OrigSldFolder = FldTreeView.SelectedNode.Text;
  fldsDlg.mode = (int)SelectFolders.FldrDlgModes.FLDRS_COPY_MOVE_MSG;
  // Title and label text depend on whether messages are moved or copied; both branches replace the
  // title set above.
  if (move ==  true) {
    fldsDlg.Text = MoveMsgFldrsDlgTxt;
    fldsDlg.lblFolders.Text = FldrsDlgLblMove;
  } else {
    fldsDlg.Text = CopyMsgFldrsDlgTxt;
    fldsDlg.lblFolders.Text = FldrsDlgLblCopy;
  }
  fldsDlg.FldTreeView.ExpandAll();
  // Continues only when the dialog returns OK and a folder name was chosen.
  if (fldsDlg.ShowDialog() == DialogResult.OK && fldsDlg.sldFolder.Length > 0) {
    String  SelectedFolderName = fldsDlg.sldFolder;
    String  SelectedFolderPath = fldsDlg.sldFolderFullPath;
    // The path compare ignores case; choosing the current folder does nothing.
    if (String.Compare (gCurrentFldSet.FldMboxPath, SelectedFolderPath, true) == 0)
      return;

    FldNodeSet trgFldSet = new FldNodeSet ();
    // The target folder set is looked up by path. A negative result is logged and ends the
    // operation before anything is moved.
    int rt = CallBackGetFolderSet (ref trgFldSet, SelectedFolderPath);
    if (rt < 0)  {
      msgWork.ULog.PutLog (String.Format("ERROR: Failed find folder for path <{0}>", SelectedFolderPath), 1, 1);
      return;  
    }
    
    MsgInfo msg = new MsgInfo (null);
    bool retVal;
    // MoveCopyMsg handles the msgs_count selected messages; when it returns false, no list file is
    // written.
    retVal = MoveCopyMsg (ref gCurrentFldSet, ref trgFldSet, ref msg, msgs_count, move, false);
    if (retVal == false)
      return;

    // The target folder's list file is always rewritten. The source file is rewritten only on a
    // move, since a copy leaves the source list unchanged.
    msgWork.WriteXMLmsgListFile (ref trgFldSet);
    if (move == true)
      msgWork.WriteXMLmsgListFile (ref gCurrentFldSet);

    // Folder names with unread counts are refreshed here only when more than two messages were
    // handled and the target node is found in the tree. Three messages refresh both names; two do
    // not.
    if (msgs_count > 2) {
      TreeNode trgNode = fldWork.FindFolder(FldTreeView.Nodes, SelectedFolderPath);
      if (trgNode == null) {
        return;
      }

      fldWork.SetFldNameWithUnreadMsg (ref trgFldSet);
      fldWork.SetFldNameWithUnreadMsg (ref gCurrentFldSet);
    } /* if (msgs_count > 2) */
  }
} /* MoveCopyMsgToFolder */

//==============================================================================
private void MsgListView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
//------------------------------------------------------------------------------
}

//==============================================================================
private void MsgListView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
//------------------------------------------------------------------------------
  // the right button's up comes after its context menu closed: no preview, it would mark read again
  if (e.Button != MouseButtons.Right)
    LoadDisplaySeldMsg();
}

//==============================================================================
private void MsgListView_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
//------------------------------------------------------------------------------
  if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up) {
    // Arrow keys reload the preview except while isSelectedFldSrvLight is set.
    if (isSelectedFldSrvLight == true) {
      return;
    }
    LoadDisplaySeldMsg();
  }
}

//==============================================================================
private void MsgListView_DoubleClick(object sender, System.EventArgs e) {
//------------------------------------------------------------------------------
  OpenSeldMessage();
}

//==============================================================================
private void MsgListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e) {
//------------------------------------------------------------------------------
  if (FldTreeView.SelectedNode == null)
    return;
  // Sorts the folder set stored in the selected tree node's Tag. Clicking the same column again
  // reverses the order, because SortMsgLv toggles it.
  FldNodeSet FldItem = (FldNodeSet)FldTreeView.SelectedNode.Tag;
  SortMsgLv (ref FldItem, e.Column);
}

//==============================================================================
private void MsgListView_ColumnWidthChanged(object sender, System.Windows.Forms.ColumnWidthChangedEventArgs e) {
//------------------------------------------------------------------------------
  if (FldTreeView.SelectedNode == null)
    return;
  int i;
  FldNodeSet FldItem = (FldNodeSet)FldTreeView.SelectedNode.Tag;
  // Only the resized column's width is copied into the matching columnList entry and then written
  // with WriteFldColumns. A column index beyond columnList's count saves nothing.
  int resiz = e.ColumnIndex;
  for (i=0; i<FldItem.columnList.column.Count; i++) {
    if (i == resiz) {
      FldItem.columnList.column[i].size = FldItem.msgLV.Columns[i].Width;
      if (msgWork.WriteFldColumns (ref FldItem) != 1) {
        return;
      }
      break;
    }
  } 
}

//==============================================================================
private void SortMsgLv (ref FldNodeSet fldSet, int ClumnCnt) {
//------------------------------------------------------------------------------

  int sortType = 0;
  // Chooses the comparer's sort type from the clicked column's id: 1 for body size, size and
  // from-time, 2 for message time and folder time, and 0 for any other column or an index beyond
  // the column list.
  for (int colId=0; colId<fldSet.columns.Count; colId++) {
    if (ClumnCnt == colId) {
      switch ((int)fldSet.columns[colId]) {
        case (int)MsgInfo.MsgColumnMap.COLUMN_MSGBODYSIZE:
        case (int)MsgInfo.MsgColumnMap.COLUMN_MSGSIZE:
        case (int)MsgInfo.MsgColumnMap.COLUMN_FROM_TIME:
          sortType = 1;
          break;
        default:
          if ((int)fldSet.columns[colId] == (int)MsgInfo.MsgColumnMap.COLUMN_MSGTIME
              || (int)fldSet.columns[colId] == (int)MsgInfo.MsgColumnMap.COLUMN_FlDTIME)
            sortType = 2;
          break;
      }
      break;
    } /* OrdeCnt == colId */
  } /* for (int colId=0; colId<fldSet.columns.length; colId++) */
  // Any stored order other than Ascending, including None, becomes Ascending; Ascending becomes
  // Descending. Each direction sets a different header image index.
  if (fldSet.OrderColumn[ClumnCnt] != SortOrder.Ascending) {
    fldSet.OrderColumn[ClumnCnt] = SortOrder.Ascending;
    LVColumnSubItemSet.SetColumnItemImg (ref fldSet.msgLV, fldSet.msgLV.Handle, ClumnCnt, 33);
  }
  else {
    fldSet.OrderColumn[ClumnCnt] = SortOrder.Descending;
    LVColumnSubItemSet.SetColumnItemImg (ref fldSet.msgLV, fldSet.msgLV.Handle, ClumnCnt, 32);
  }
    // Assigning a new ListViewItemSorter makes the ListView re-sort at once with the new column,
    // direction and type.
    fldSet.msgLV.ListViewItemSorter = new ListViewItemComparer(ClumnCnt, fldSet.OrderColumn[ClumnCnt], sortType);
}

//------------------------------------------------------------------------------
public int InitSess (bool doInit, bool shmsg, ref ConnectProfile prof) {
//------------------------------------------------------------------------------
    sess = new TrSess.Session ();
    sess.msgWork = msgWork;
    sess.SessionMode = (int)TrSess.Session.SessionModes.SESS_ALONE;
    sess.Xpos = this.Location.X;
    sess.Ypos = this.Location.Y;
    // InitSession runs only when doInit is true. Its failure returns -1, optionally after a
    // message box, before any delegate is wired or counter reset.
    if (doInit && sess.InitSession (ref prof) != 1) {
       if (shmsg == true)
        Mbox ("Failed initialize transport");
       return -1;
    }
    // These delegates let the session call back into this form: moving sent messages out of the
    // outbox, adding status lines and updating the transfer statistics.
    sess.delegMoveMsgSent = new TrSess.Session.MoveMsgSent (this.MoveSentMsgFromOutbox);
    sess.delegAddStatusTextMainWnd  = new TrSess.Session.AddStatusTextMainWnd (this.AddTransfStatText);
    sess.delegFirstInitTrStatMainWnd = new TrSess.Session.FirstInitTrStatMainWnd (this.InitTransfStat);
    sess.delegUpdateTrStatMainWnd    = new TrSess.Session.UpdateTrStatMainWnd (this.UpdateTransfStat);
    sess.delegFirstInitUTrStatUncomprMainWnd = new TrSess.Session.FirstInitUTrStatUncomprMainWnd (this.InitTransfStatUncompr);
    sess.delegUpdateTrStatUncomprMainWnd     = new TrSess.Session.UpdateTrStatUncomprMainWnd (this.UpdateTransfStatUncompr);

    // All statistics boxes and both progress bars start at zero for the new session; the method
    // then returns 1.
    textBoxMsgsRecvd.Text = "0";
    tbBytesRecvd.Text = "0";
    tbMsgSent.Text = "0";
    tbMsgConfirmed.Text = "0";
    tbBytesSent.Text = "0";
    tbMsgToUncompr.Text = "0";
    tbMsgUncomprd.Text = "0";
    tbBytesToUncompr.Text = "0";
    tbBytesUncomprd.Text = "0";
    progressBarRcv.Value = 0;
    progressBarSnd.Value = 0;
    tbMsgToSend.Text = "0";
    tbBytesToSend.Text = "0";
    textBoxMsgsToRcv.Text = "0";
    tbBytesToRcv.Text = "0";
    
    return 1;
} /* InitSess () */

//------------------------------------------------------------------------------
public void InitTransfSessFromSrv() {
    // Only sets a flag; timerSessStartRemoteRequest_Tick starts the session on its next tick.
    DoRemSessRequest = true;
}  /* InitTransfSessFromSrv () */

//==============================================================================
private void btnTransfStatClose_Click(object sender, System.EventArgs e) {
//------------------------------------------------------------------------------
  panelTransfStat.Visible = false;
} /* btnTransfStatClose_Click () */

//==============================================================================
private void btnBreakConn_Click(object sender, System.EventArgs e) {
//------------------------------------------------------------------------------
  sess.BreakSess = true;
} /* btnBreakConn_Click () */

//==============================================================================
private void btnViewConnLog_Click(object sender, System.EventArgs e) {
//------------------------------------------------------------------------------
  int i, j, k, l, retVal;
  String  fname;
  String  text;
  String  resttext;
  String  tagName;
  // In mail client mode, today's log files in LogDir are searched with the pattern
  // "yyyyMMdd*.log", using the invariant culture, for lines tagged "[Uid] -" of the current
  // session.
  if (WorkMode == (int)Mailer.WrkModes.WM_MAIL_CLIENT) {
    DateTime iDT = System.DateTime.Now;
    string rfc821 = iDT.ToString("yyyyMMdd", DateTimeFormatInfo.InvariantInfo);
    String  findLogFPath = String.Format (
      "{0}\\{1}*.log", msgWork.iniSet.LogDir, rfc821);

    DirectoryInfo  di = new DirectoryInfo (msgWork.iniSet.LogDir);
    FileInfo[] fi = di.GetFiles (String.Format ("{0}*.log", rfc821));
    tagName = String.Format ("[{0}] -", sess.Uid);
    foreach (FileInfo fInf in fi) {
      try {
        StreamReader reader = File.OpenText (fInf.FullName);
        text = reader.ReadToEnd ();
        reader.Close ();
        // Files shorter than 10 characters are skipped. A read error in the try block is
        // swallowed, and the next file is tried.
        if (text.Length < 10)
          continue;
        // From the first occurrence of the tag, j walks back to the preceding CR or LF, or to
        // index 0, so that whole line is included.
        i = text.IndexOf (tagName);
        j = 0;
        if (i >= 0) {
          j = i;
          while (j != 0) {
            if (text.Substring (j, 1) == "\r" || text.Substring (j, 1) == "\n")
              break;
            j--;
          }
          resttext = text.Substring (j);
          // When the last occurrence of the tag lies more than 10 characters past j, the text is
          // cut at the end of that last line. Otherwise everything from the first tagged line to
          // the end of the file is shown.
          k = resttext.LastIndexOf (tagName);
          if (k > j + 10) {
            l = k;
            while (l < resttext.Length) {
              if (resttext.Substring (l, 1) == "\r" || resttext.Substring (l, 1) == "\n")
                break;
              l++;
            }
            text = resttext.Substring (0, l);
          }
          else
            text = resttext;
          // The first file with a match is shown in a ConnLog window, and no further files are
          // read.
          ConnLog wind = new ConnLog ();
          wind.tbLogText.Text = text;
          wind.Show ();
          return;
        }
      } 
      catch (System.Exception) {
      }
    }
  } /* WM_MAIL_CLIENT */
  else if (WorkMode == (int)Mailer.WrkModes.WM_REMOTE_CONSOLE) {
    String  text1 = "";
    // In remote console mode, the log is requested from radmWork with this command string. It is
    // shown only when the call returns 1 and the reply is not empty.
    retVal = msgWork.radmWork.ProcessCmd ("040\u0005", ref text1);
    if (retVal != 1)
      return;

    if (text1.Length > 0) {
      ConnLog wind1 = new ConnLog ();
      wind1.tbLogText.Text = text1;
      wind1.Show ();
    }
  } /* WM_REMOTE_CONSOLE */
} /* btnViewConnLog_Click () */

//==============================================================================
private void timerSessStartRemoteRequest_Tick(object sender, System.EventArgs e) {
//------------------------------------------------------------------------------
  if (!DoRemSessRequest)
    return;

  // The flag is cleared before the session starts, so the next tick does not start a second one.
  DoRemSessRequest = false;
  DoTransfSession ("", false);
} /* timerSessStartRemoteRequest_Tick () */

//==============================================================================
private void timerCheckForAutoConnect_Tick(object sender, System.EventArgs e) {
//------------------------------------------------------------------------------
  DateTime  cur_ts = DateTime.Now;
  ConnectProfile profile = new ConnectProfile (null);
  int i;

  // Checks each connection profile on every tick. Profiles with auto-connect off or a timeout of 0
  // or less are skipped.
  for (i=0; i<msgWork.ConnProfArr.GetCount(); i++) {
    profile = msgWork.ConnProfArr.GetItem (i);
    if (!profile.DoAutoConnect || profile.AutoConnTout <= 0) 
      continue;
    // A profile with no stored time is only stamped with the current time on its first check, so
    // its countdown starts then.
    if (!(profile.LastAutoConnect.Ticks > 0)) {
      profile.LastAutoConnect = System.DateTime.Now;
      continue;
    }
    // A stored time that is not in the past is skipped.
    if (!(profile.LastAutoConnect.Ticks < cur_ts.Ticks))
      continue;
    // Ticks are 100 ns, so dividing by 10,000,000 gives seconds, compared with the timeout in
    // minutes times 60. A timeout of 5 needs more than 300 seconds since the stored time.
    if (!((cur_ts.Ticks - profile.LastAutoConnect.Ticks) / 10000000L >
            profile.AutoConnTout * 60))
      continue;
    msgWork.ULog.PutLog (String.Format ("Try autostart session for profile [{0}]", profile.Name), 1, (int)LogWork.LogTags.TG_INFO);
    
    DoTransfSession (profile.Name, false);
  } /* for (i=0; i<msgWork.ConnProfArr.GetCount(); i++) */
} /* timerCheckForAutoConnect_Tick () */

//==============================================================================
public void AddTransfStatText (String Buf) {
//------------------------------------------------------------------------------
  System.DateTime iDT = System.DateTime.Now;
  // The "T" format with the invariant culture gives a time such as 14:05:09 at the start of each
  // line.
  string rfc821 = iDT.ToString("T", DateTimeFormatInfo.InvariantInfo);

  String  addText = rfc821;
  int statcolor = 0;
  // The colour is chosen only by text at the very start of Buf; the first matching prefix wins,
  // and any other text stays in the default colour.
  if (Buf.IndexOf ("ERROR") == 0)
    statcolor = (int)TColors.C_RED;
  else if (Buf.IndexOf ("Start new session") == 0)
    statcolor = (int)TColors.C_BLUE;
  else if (Buf.IndexOf ("Server authentication failed") == 0)
    statcolor = (int)TColors.C_RED;
  else if (Buf.IndexOf ("Success connected") == 0)
    statcolor = (int)TColors.C_GREEN;
  else if (Buf.IndexOf ("Server authentication success") == 0)
    statcolor = (int)TColors.C_GREEN;
  else if (Buf.IndexOf ("Session succesfully completed") == 0)
    statcolor = (int)TColors.C_GREEN;
  else if (Buf.IndexOf ("Failed") == 0)
    statcolor = (int)TColors.C_RED;
  if (Buf != null && Buf.Length > 0) {
    addText += " - " + Buf;
  }
  addText += "\r\n";
  
  // The length before appending marks where the new line starts, so only that line is coloured.
  int startPos = (int) rtextBoxStatus.Text.Length;
  rtextBoxStatus.AppendText (addText);
  
  int endPos =  (int) rtextBoxStatus.Text.Length;
  if (statcolor == (int)TColors.C_RED) {
    rtextBoxStatus.Select (startPos, endPos - startPos);
    rtextBoxStatus.SelectionColor = Color.Red;
  }
  else if (statcolor == (int)TColors.C_GREEN) {
    rtextBoxStatus.Select (startPos, endPos - startPos);
    rtextBoxStatus.SelectionColor = Color.Green;
  }
  else if (statcolor == (int)TColors.C_BLUE) {
    rtextBoxStatus.Select (startPos, endPos - startPos);
    rtextBoxStatus.SelectionColor = Color.Blue;
  }
  else if (statcolor == (int)TColors.C_YELLOW) {
    rtextBoxStatus.Select (startPos, endPos - startPos);
    rtextBoxStatus.SelectionColor = Color.Yellow;
  }
  
  // The caret goes to the end. Focus moves to the status box, and DoEvents handles pending window
  // messages so the line appears while session work is still running.
  rtextBoxStatus.Select (rtextBoxStatus.Text.Length, 1);
  this.Focus();
  rtextBoxStatus.Focus();
  System.Windows.Forms.Application.DoEvents();
} /* AddTransfStatText () */

} /* Mailer */
} /* namespace mailer */
