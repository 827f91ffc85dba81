/*
 * Links incoming delivery and read reports to stored sent messages, and opens message viewer
 * windows for messages found by ID. ViewOriginalMsgReport parses a button's buffer and walks each
 * root of FldTreeView through FindOpenMsgSubFolders. That method searches folders recursively,
 * loading each folder's message list on demand. When it has a report to record, it calls
 * SetDlvStatusForSentMsg, which rewrites the message file and updates the folder's in-memory set
 * and list icon. ViewReportBody later reads the stored report bodies back. The static msgWork,
 * fldWork and curSeldMsg are shared by all these paths.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using scutil;
using logcon;
using msgwnd;
using Zaldebex;
using FldNodeSet = Zaldebex.FldNodeSet;

using TrSess;

using System.Drawing.Imaging;

namespace mailer
{
	public partial class Mailer : System.Windows.Forms.Form
	{
		public static System.Configuration.AppSettingsReader configurationAppSettings = new System.Configuration.AppSettingsReader();

		public static string FldrsDlgLblCopy = "";
		public static string FldrsDlgLblMove = "";
		public static LCColImg LVColumnSubItemSet = new LCColImg();
		public static MsgInfo	curSeldMsg = new MsgInfo((MsgInfo)null);
		public static FldWork	fldWork = new FldWork();
		public static MsgWork	msgWork = new MsgWork();
		public static RadmSrv	srvRadm = new RadmSrv();
		public  static string	gDefaultProfile = "";

		public static Queue AftTaskRunQueue = new Queue();

		public static int   ComprLevel = 4;
		public static int   LogLevel = 1;
		public static int   WorkMode = (int)ProdData.WorkMode.Default;
		public static bool	isSelectedFldSrvLight = false;
		public static int	currSeldFld = -1;
		public static string CopyMsgFldrsDlgTxt = "";
		public static string MoveMsgFldrsDlgTxt = "";

		public static string appRootKey = @"SOFTWARE\Wow6432Node\DRAMELIX\FLEETMAIL\client";

		public static SplitArrayList UnreadFldMsgInit = new SplitArrayList("", "*");

		public static bool DoRemSessRequest = false;

		/// <summary>
		/// Searches depth-first: first the current folder's messages, then each child, stopping at
		/// the first match. NoAnswerDialog entries never match. A match with an empty reportMsgID
		/// returns true without writing anything. A folder whose list is empty is re-read on every
		/// visit.
		/// </summary>
		private bool CorrelateReportByID( TreeNode node, ref string findID, ref string reportMsgID,
			ref string reportBody, ref string ReportType ) 
		{
			FldNodeSet d = (FldNodeSet)node.Tag;
			if ( d.msgArrLoaded.GetCount() < 1 ) msgWork.ReadFldMessagesList_1( ref d );
			
			bool is_find = false;
			for (int i=0; i<d.msgArrLoaded.GetCount(); i++)
			{
				MsgInfo inf = new MsgInfo( d.msgArrLoaded.GetItem(i) );
				if ( string.Compare( inf.ID, findID, true ) == 0 )
				{
					if ( inf.MsgHdrType != (int)ProdData.MsgType.NoAnswerDialog ) // Not for noanswer dialog
					{
						inf.FldFullName = d.FldFullName;
						inf.FldName     = d.FldName;
						if ( reportMsgID.Length > 0 ) SetDlvStatusForSentMsg( ref inf, ref reportMsgID, ref reportBody, ref ReportType );
						is_find = true;
						break;
					}
				}
			}
			if ( is_find ) return true;

			for(int i=0; i<node.Nodes.Count; i++ )
			{
				if ( CorrelateReportByID( node.Nodes[i], ref findID, ref reportMsgID, ref reportBody, ref ReportType ) ) return true;
			}

			return false;
		}
                        
		/// <summary>
		/// Mode 0 opens the one outgoing message whose ID equals MsgID (case-insensitive), records
		/// the report on it and ends the whole search. Mode 1 opens every NoAnswerMsg whose ID
		/// occurs in MsgID and keeps descending into all subfolders. In mode 1 the result is always
		/// false.
		/// </summary>
		private bool FindOpenMsgSubFolders( TreeNode node, ref string MsgID, ref string reportID, ref string reportBody, ref string ReportType,
			int mode  ) // 0- archive,1-noanswer
		{
			FldNodeSet d = (FldNodeSet)node.Tag;
			if ( d.msgArrLoaded.GetCount() < 1 ) msgWork.ReadFldMessagesList_1( ref d );
			
			bool is_find = false;
			for (int i=0; i<d.msgArrLoaded.GetCount(); i++)
			{
				MsgInfo inf = new MsgInfo( d.msgArrLoaded.GetItem(i) );
				if ( inf.MsgHdrType == (int)ProdData.MsgType.NoAnswerDialog )
				{
					continue;
				}

				if ( mode==1 && inf.MsgHdrType != (int)ProdData.MsgType.NoAnswerMsg ) continue;
				if ( mode==0 && inf.MsgStatusType != (int)ProdData.MsgDirectType.Outgoing  )  continue; // neaded for incomming reports
				if ( mode==0 && string.Compare( inf.ID, MsgID, true ) != 0 ) continue;
				// Mode 1 matches by containment, so MsgID can carry several message IDs at once.
				if ( mode==1 && MsgID.IndexOf( inf.ID ) < 0 ) continue;

				inf.FldFullName = d.FldFullName;   
				inf.FldName     = d.FldName; 

				if ( reportID.Length > 0 && mode==0 ) SetDlvStatusForSentMsg( ref inf, ref reportID, ref reportBody, ref ReportType );

				// Each match gets its own viewer window in read mode. Its delegates send move,
				// copy, delete, next/previous, compression progress and report actions back to
				// this form.
				MsgView v = new MsgView(ref inf);
				v.SlcdMsgFldIndex = -1;
				v.DisplayMode     = (int)ProdData.MsgReadMode.ReadMode;
				v.SlcdFldPath     = d.FldMboxPath;
				v.msgWork         = msgWork;
				v.fldSet          = d;
				v.WorkMode        = WorkMode;

				v.delegMoveCopyMsg         = new MsgView.MoveCopyMsg( MoveCopyMsgToFolderFromOpenMsgWnd );
				v.delegDeleteMsg           = new MsgView.DeleteMsg( MsgDeleteFromOpenMsgWnd );
				v.delegNextMsgOpen         = new MsgView.NextMsgOpen( DisplayNextMsg );
				v.delegPrevMsgOpen         = new MsgView.PrevMsgOpen( DisplayPrevMsg );
				v.delegUpdateAfterNewMsg   = new MsgView.UpdateAfterNewMsg( UpdateAfterSentMsg );
				v.delegComprProgressWnd    = new MsgView.ComprProgressWnd( UpdateComprProgress );
				v.delegSetComprWnd         = new MsgView.SetComprWnd( SetComprProgressInit );
				v.delegClearComprWnd       = new MsgView.ClearComprWnd( ClearComprProgressInit );
				v.delegViewReportText      = new MsgView.ViewReportText( ViewReportBody );
				v.delegViewOriginalMsg     = new MsgView.ViewOriginalMsg( ViewOriginalMsgReport );
				
				v.Show();
				v.DisplayMsgContent( false );

				is_find = true;
				// Mode 1 keeps scanning so that every listed no-answer message is opened.
				if ( mode != 1 ) break;
			}
			if ( mode != 1 && is_find ) return true;

			for(int i=0; i<node.Nodes.Count; i++ )
			{
				if ( FindOpenMsgSubFolders( node.Nodes[i], ref MsgID, ref reportID, ref reportBody, ref ReportType, mode ) && mode != 1 ) return true;
			}
			return false;
		}

		/// <summary>
		/// Opens every message in the folder whose ID matches, not just the first, and descends
		/// into subfolders only when the current folder had no match. Unlike the report search, it
		/// does not skip NoAnswerDialog entries.
		/// </summary>
		private void FindOpenByIDMsgSubFolders( TreeNode node, string MsgID )
		{
			FldNodeSet d = (FldNodeSet)node.Tag;
			if ( d.msgArrLoaded.GetCount() < 1 ) msgWork.ReadFldMessagesList_1( ref d );
			
			bool is_find = false;
			for (int i=0; i<d.msgArrLoaded.GetCount(); i++)
			{
				MsgInfo inf = new MsgInfo( d.msgArrLoaded.GetItem(i) );

				if ( string.Compare( inf.ID, MsgID, true ) == 0 )
				{
					inf.FldFullName = d.FldFullName;   
					inf.FldName     = d.FldName; 

					MsgView v = new MsgView(ref inf);
					v.SlcdMsgFldIndex = -1;
					v.DisplayMode     = (int)ProdData.MsgReadMode.ReadMode;
					v.SlcdFldPath     = d.FldMboxPath;
					v.msgWork         = msgWork;
					v.fldSet          = d;
					v.WorkMode        = WorkMode;

					v.delegMoveCopyMsg         = new MsgView.MoveCopyMsg( MoveCopyMsgToFolderFromOpenMsgWnd );
					v.delegDeleteMsg           = new MsgView.DeleteMsg( MsgDeleteFromOpenMsgWnd );
					v.delegNextMsgOpen         = new MsgView.NextMsgOpen( DisplayNextMsg );
					v.delegPrevMsgOpen         = new MsgView.PrevMsgOpen( DisplayPrevMsg );
					v.delegUpdateAfterNewMsg   = new MsgView.UpdateAfterNewMsg( UpdateAfterSentMsg );
					v.delegComprProgressWnd    = new MsgView.ComprProgressWnd( UpdateComprProgress );
					v.delegSetComprWnd         = new MsgView.SetComprWnd( SetComprProgressInit );
					v.delegClearComprWnd       = new MsgView.ClearComprWnd( ClearComprProgressInit );
					v.delegViewReportText      = new MsgView.ViewReportText( ViewReportBody );
					v.delegViewOriginalMsg     = new MsgView.ViewOriginalMsg( ViewOriginalMsgReport );

					v.Show();
					v.DisplayMsgContent( false );

					is_find = true;
				}
			}
			if ( is_find ) return;

			for(int i=0; i<node.Nodes.Count; i++ )
			{
				FindOpenByIDMsgSubFolders( node.Nodes[i], MsgID );
			}
		}

		/// <summary>
		/// Each root tree is searched on its own, so matches under several roots each open a
		/// window.
		/// </summary>
		public void FindOpenMsgByID( string ID ) 
		{
			for(int i=0; i<FldTreeView.Nodes.Count; i++ )
			{
				FindOpenByIDMsgSubFolders( FldTreeView.Nodes[i], ID );
			}
		}

		/// <summary>
		/// The button's Tag holds the newline-separated request that ViewOriginalMsgReport parses.
		/// </summary>
		private void btnViewOrigMsgForReport_Click(object sender, System.EventArgs e)
		{
			Button btn = (Button)sender;
			string InBuf = (string)btn.Tag;
			
			ViewOriginalMsgReport( ref curSeldMsg, InBuf );
			
		}

		/// <summary>
		/// Records one report on a stored message by rewriting its file. The header block gets the
		/// report ID in its REPORTMSGID line, the remaining bytes are copied unchanged, and an
		/// optional report body block is appended. The result is written to a temp file that then
		/// replaces the original.
		/// </summary>
		private void SetDlvStatusForSentMsg( ref MsgInfo inf, ref string reportMsgID, 
			ref string reportBody, ref string ReportType ) 
		{
			// A report ID already present is ignored, so a repeated report is recorded only once.
			if ( inf.reportMsgID.IndexOf( reportMsgID ) >= 0 ) return;

			string str = "";
			string fn_from = inf.fNameFull;
			string fn_to   = String.Format( "{0}\\{1}.msg", msgWork.iniSet.TempDir, inf.ID );
			
			FileStream fs;

			try
			{
				// The file is opened exclusively; on failure the error is logged and the message
				// is left unchanged.
				fs = File.Open( fn_from, FileMode.Open, FileAccess.Read, FileShare.None );
			}
			catch ( Exception ex )
			{
				msgWork.ULog.PutLog(String.Format( "Failed read message ID <{0}>, error: <{1}>",
					inf.ID, ex.Message ), 1, 1 );
				return;
			}
			
			// Block 0 is the header; the following Read takes nSize bytes from the current
			// position as that header.
			int nSize = msgWork.GetMsgNextBlock( fs, 0, inf.ID );
			if ( nSize < 1 ) 
			{
				fs.Close();
				msgWork.ULog.PutLog(String.Format( "Failed read message ID <{0}>",
					inf.ID ), 1, 1 );
				return;
			}

			byte[] bdat = new byte[nSize];
			int n = fs.Read( bdat, 0, nSize );

			string sdat = new string( Encoding.UTF8.GetChars(bdat) );
			SplitArrayList tstr = new SplitArrayList( sdat, "\r\n" );
			int k = 0;
			bool FindRep = false;
			string s_new = "";

			// проверяем сущетсвует ли уже строка с reportmsgid: id
			string bufRepID = reportMsgID;
			// Semicolons separate entries on the REPORTMSGID line, so they are replaced in the
			// type. For example, reportMsgID "X" with ReportType "a;b" gives "X:a b".
			if ( ReportType.Length > 0 ) bufRepID += String.Format( ":{0}",ReportType.Replace( ";", " " ) );

			for ( k=0; k<tstr.GetCount(); k++)
			{
				str = tstr.GetItem(k);
				// IndexOf == 0 plus Length < 14 means the line is exactly "REPORTMSGID: " with no
				// entries, so no separator is added. "REPORTMSGID: Y" becomes "REPORTMSGID: Y;X:a
				// b".
				if ( str.IndexOf( "REPORTMSGID: " ) == 0 )
				{
					FindRep = true;
					if ( str.Length < 14 ) str += bufRepID;
					else str += String.Format( ";{0}", bufRepID );
				}
				// Lines are rejoined with CRLF, with none before the first line.
				if ( s_new.Length > 1 ) s_new += String.Format( "\r\n{0}", str );
				else s_new += String.Format( "{0}", str );
			}
			if ( !FindRep )
			{
				// Without an existing line, the entry is added as a new last header line.
				s_new += String.Format( "\r\nREPORTMSGID: {0}", bufRepID );
			}

			// Считываем оставшуюся часть
			int pos = (int)fs.Position;
			// Everything after the header, including body and attachment blocks, is copied byte
			// for byte.
			int n2 = (int)fs.Length - pos;
			bdat = new byte[n2];
			fs.Read( bdat, 0, n2 );			
			fs.Close();

			// The report body becomes an extra trailing block. It gets a header "attach:" line
			// naming it "+++reportbody" and a 9-digit length prefix, for example "000000012"
			// followed by 12 UTF-8 bytes.
			if ( reportBody.Length > 0 )
			{
				// The attach line records the body's character count, taken before reportBody is
				// replaced by its prefixed form below. Because reportBody is passed by ref, the
				// caller's string is replaced too.
				s_new += String.Format( "\r\nattach: +++reportbody;{0};{1}", reportMsgID, 
					reportBody.Length );
				reportBody = String.Format( "{0:000000000}{1}", Encoding.UTF8.GetByteCount( reportBody ), 
					reportBody );
			}

			// The header is written with the same 9-digit length prefix. The length counts
			// UTF-8 bytes, not characters.
			sdat = String.Format( "{0:000000000}{1}", Encoding.UTF8.GetByteCount( s_new ), s_new );

			StreamWriter sw;
			try
			{
				sw = new StreamWriter( fn_to, false, Encoding.UTF8 );
				sw.Write( sdat );
				// The text must be flushed before raw bytes go to BaseStream; otherwise the
				// buffered header would land after the copied blocks.
				sw.Flush();
				sw.BaseStream.Write( bdat, 0, (int)bdat.Length );
				sw.Flush();

				if ( reportBody.Length > 0 ) 
				{
					sw.Write( reportBody );
					sw.Flush();
				}
			}
			catch ( Exception ex )
			{
				msgWork.ULog.PutLog(String.Format( 
					"Failed create temp file <{0}>, error: <{1}>", fn_to, ex.Message ),
					1, 1 );				
				return;
			}
			sw.Close();
			try
			{
				// The original file is deleted, then the temp file is moved to its name.
				if ( File.Exists( inf.fNameFull ) ) File.Delete( inf.fNameFull );
				File.Move( fn_to, inf.fNameFull );
			}
			catch ( Exception ex )
			{
				msgWork.ULog.PutLog(String.Format( 
					"Failed move temp file <{0}>, error: <{1}>", fn_to, ex.Message ),
					1, 1 );				
				return;
			}

			//сразу загружаем папку и ищем запись с сообщение обновляем статусную строку
			TreeNode tn = fldWork.FindFolder( FldTreeView.Nodes, inf.FldFullName );
			if ( tn != null )
			{
				FldNodeSet fset = (FldNodeSet)tn.Tag;

				msgWork.SetMsgInfoParamInFldSet( ref inf, 0, bufRepID, (int)FldSetMsg.DlvStatus, ref fset );
				if ( reportBody.Length > 0 ) msgWork.SetMsgInfoParamInFldSet( ref inf, 0, 
					String.Format( "{0}:{1}:+++reportbody", reportMsgID, reportBody.Length ), (int)FldSetMsg.Attachment, ref fset );

				for ( int i=0; i<fset.msgLV.Items.Count; i++ )
				{
					MsgInfo inf0 = (MsgInfo)fset.msgLV.Items[i].Tag;
					if ( string.Compare( inf0.ID, inf.ID, true ) == 0 )
					{
						for(int k0=0; k0<fset.columns.Count; k0++)
						{
							int type = (int)fset.columns[k0];
							if ( type == (int)ColumnItem.AttImg )
							{
								if ( bufRepID.Length > 0 ) 
								{
									// The type text follows the ID and a colon, so its index is
									// above 0. "delivery-status" selects the delivery icon,
									// "disposition-notification" the read icon, and anything else
									// the generic report icon.
									if ( bufRepID.ToLower().IndexOf( "delivery-status" ) > 0 )
										LVColumnSubItemSet.SetSubItemImg( fset.msgLV.Handle, i, k0, (int)UtilImgListIndexes.DeliveryNotification );
									else if ( bufRepID.ToLower().IndexOf( "disposition-notification" ) > 0 )
										LVColumnSubItemSet.SetSubItemImg( fset.msgLV.Handle, i, k0, (int)UtilImgListIndexes.ReadNotification );
									else LVColumnSubItemSet.SetSubItemImg( fset.msgLV.Handle, i, k0, (int)UtilImgListIndexes.ReportMsg );
								}
								// Only the first attachment-image column is updated.
								break;
							}
						}
						break;
					}
				}
			}
		}

		private void btnViewReportText_Click(object sender, System.EventArgs e)
		{
			ViewReportBody( ref curSeldMsg );
		}

		/// <summary>
		/// Splits the message's REPORTMSGID entries on ';' and takes the ID before each ':'. IDs
		/// shorter than 10 characters are skipped. Each ID is matched case-insensitively against
		/// the attachment names, and attachment i is read as block i+2 of the file. The found texts
		/// are joined into one ConnLog window titled with their count; nothing is shown if none is
		/// found.
		/// </summary>
		public void ViewReportBody( ref MsgInfo inf )
		{
			int n = inf.bprtArr.GetCount();
			string s = "";
			SplitArrayList tarr = new SplitArrayList( inf.reportMsgID, ";" );
			int k = 0;

			for(int j=0; j<tarr.GetCount(); j++)
			{
				SplitArrayList tarr0 = new SplitArrayList( tarr.GetItem(j), ":" );
				if ( tarr0.GetCount() < 1 ) continue;
				string pid = tarr0.GetItem(0);
				if ( pid.Length < 10 ) continue;

				for(int i=0; i<n; i++)
				{
					if ( string.Compare( pid, inf.bprtArr.GetItem(i).attachName, true ) == 0 )
					{
						FileStream fs;
						try
						{
							// The file is reopened for each matching attachment; a failure skips
							// only that attachment.
							fs = File.Open( inf.fNameFull, FileMode.Open, FileAccess.Read, FileShare.None );
						}
						catch ( Exception ex )
						{
							msgWork.ULog.PutLog(String.Format( "Failed read attachment of message ID <{0}>, error: <{1}>",
								inf.ID, ex.Message ), 1, 1 );
							continue;
						}

						int nSize = msgWork.GetMsgNextBlock( fs, i+2, inf.ID );
						if ( nSize < 1 ) 
						{
							fs.Close();
							msgWork.ULog.PutLog(String.Format( "Failed read attachment of message ID <{0}>",
								inf.ID ), 1, 1 );
							continue;
						}

						byte[] bdat = new byte[nSize];
						int n0 = fs.Read( bdat, 0, nSize );
						fs.Close();

						string s0 = new string( Encoding.UTF8.GetChars(bdat) );
						s += String.Format( "Body text for report ID {0}\r\n\r\n{1}\r\n\r\n", pid, s0 );
						k++;
					}
				}
			}
			if ( s.Length > 0 )
			{
				ConnLog cl = new ConnLog();
				cl.Text = String.Format( "Report text for {0} reports", k );
				cl.tbLogText.Text = s;
				cl.Show();
			}
		}

		/// <summary>
		/// InBuf holds three or more lines: a mode ("0" or "1"), the IDs to find, and, in mode 0,
		/// the report's message ID. Shorter buffers and other modes do nothing.
		/// </summary>
		public void ViewOriginalMsgReport( ref MsgInfo inf, string InBuf  ) 
		{
			SplitArrayList sa = new SplitArrayList( InBuf, "\n" );
			if ( sa.GetCount() < 3 ) return;

			string ReportType = "", repMsgID = "", Body="", IDs="";
			int mode = 0; // 0- archive,1-noanswer

			if ( sa.GetItem(0) == "0" ) 
			{
				repMsgID = sa.GetItem(2);
				IDs = sa.GetItem(1);
				// Only when the currently selected message is the report itself are its body,
				// prefixed with the sender, and its type recorded. Otherwise Body and ReportType
				// stay empty, so no body block is written.
				if ( string.Compare( inf.ID, repMsgID, true ) == 0 )
				{
					string attname = "";
					msgWork.ReadMessageBody( ref inf, ref Body, ref attname );
					Body = String.Format( "Report Sender: {0}\r\n\r\n{1}", inf.fromEmail, Body );
					ReportType = inf.ReportType;
				}

				for(int i=0; i<FldTreeView.Nodes.Count; i++ )
				{
					// Mode 0 stops at the first root tree whose search succeeds.
					if ( FindOpenMsgSubFolders( FldTreeView.Nodes[i], ref IDs, ref repMsgID, ref Body, ref ReportType, mode ) ) break;
				}
			}
			else if ( sa.GetItem(0) == "1" )
			{
				// Mode 1 clears the report ID, so no report is recorded, and searches every root,
				// opening all listed no-answer messages.
				mode = 1; 
				repMsgID = "";
				IDs = sa.GetItem(1);

				for(int i=0; i<FldTreeView.Nodes.Count; i++ )
				{
					FindOpenMsgSubFolders( FldTreeView.Nodes[i], ref IDs, ref repMsgID, ref Body, ref ReportType, mode );
				}
			}
		}
	}
}
