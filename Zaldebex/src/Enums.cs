namespace Zaldebex
{
	// Log level and ShowMsg arguments of Log.PutLog (ShowMsg > 0 pops a box)
	public enum MESLEVEL { ERROR = 1 }
	public enum IN_OUT { NO = 0, OUT = 1 }

	// Results of the folder, filter and user routines
	public enum ZALDEBEX_RESULT { NOFILTER = 0, OK = 1, NF = 2 }

	// Header MSGTYPE values (1 mail, 3 AFT, 5..8 system, 11 report)
	public enum MSGTYPES { SYSTEM = 5, REPORT = 11 }

	// Filter / user "place to folder" mode: 1 move, 2 copy
	public enum APP_PARAM { FLT_SET = 1 }

	// Mode argument of MsgWork.SetMsgInfoParamInFldSet
	public enum FldSetMsg { DlvStatus = 7, Attachment = 8 }

	// ConnectDBInf.Status and SessionMode codes
	public enum ConnCont
	{
		CONN_MODE_TEST_CONNECTION = 0, CONN_MODE_MSG_TRANSFER = 1, CONN_MODE_RADM_LOAD_MSG = 2, CONN_MODE_RADM_GET_NEW_COUNT = 3,
		CONN_MODE_RADM_LOAD_RULES = 4, CONN_MODE_RADM_LOAD_MBRS = 5, CONN_MODE_RADM_ADD_MBRS = 6, CONN_MODE_RADM_DEL_MBRS = 7,
		STAT_FAILED_CONTACT = 1, STAT_FAILED_LOGIN = 2, STAT_FAILED_CONN = 3, STAT_FAILED_INF_CLOS = 4,
		STAT_FAILED_FINISH = 5, STAT_FAILED_CLOSE = 6, STAT_SUCCESS = 10
	}
}
