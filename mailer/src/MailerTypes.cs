using System;

namespace mailer
{
	// Folder types, the values of FldNodeSet.Mode (1 Inbox, 2 Outbox, 3 Sent, 4 Deleted, 5 Drafts)
	public class FolderInf
	{
		public const int FLD_TYPE_OUTBOX  = 2;
		public const int FLD_TYPE_DELETED = 4;
	}

	// Colours of the transfer status lines (0 = default colour)
	public enum TColors { C_RED = 1, C_GREEN, C_BLUE, C_YELLOW }

	public enum ShowWindowStyles { SW_SHOWMAXIMIZED = 3 }

	// Report icons in imgListMain
	public enum UtilImgListIndexes { ReportMsg = 40, DeliveryNotification = 43, ReadNotification = 44 }

	// Column kinds of AddColumnd: 2 is the attachment and report icon column
	public enum ColumnItem { AttImg = 2 }

	// RcpInf.mode values
	public class RcptInfo
	{
		public enum RcptMode { RCPT_TO = 0, RCPT_CC, RCPT_BCC }
	}

	// ShowMsg argument of Log.PutLog
	public class LogWork
	{
		public enum LogTags { TG_INFO = 0 }
	}

	public class ProdData
	{
		public enum WorkMode { Default = 0 }
		// MsgInfo.MsgHdrType values
		public enum MsgType { NoAnswerDialog = 10, NoAnswerMsg = 11 }
		// MsgInfo.MsgStatusType of a delivered outgoing message
		public enum MsgDirectType { Outgoing = 3 }
		// MsgView.DisplayMode
		public enum MsgReadMode { ReadMode = 0 }
	}
}
