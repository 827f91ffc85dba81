/*
 * Drives a client-side online session with a server over one TCP socket held in TranspWrk.sockTcp.
 * InitSession copies a connection profile into TranspWrk and builds the login string. GoOnline
 * connects, after an optional RAS dial and name resolution, and logs in. DoRcvSession then loops
 * while wrkOnline is true: it receives files the server offers and, between polls, runs a queued
 * online command and offers one outgoing file at a time. A fully received message is decompressed
 * on its own thread through exutil.dll. Each finished transfer appends a tab-separated record to a
 * monthly .con file, and UI progress goes out through delegate fields.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

using scutil;
using sctransp;
using Zaldebex;

namespace TrSess
{
    /// <summary>
    /// All session state sits in public fields shared by the methods below. Every parse of a
    /// \x05-separated command overwrites TranspWrk.RcvdLoginInfArr, so each method reads its items
    /// right after its own parse and before the next exchange.
    /// </summary>
    public class OnlineSession
    {
	//for online session
	public bool SndDataStarted = false;
	public bool RcvFilesStarted = false;
	public int curProtocolTout = 0;
	private string loginBuf = "";
	public bool StopSess = false;
	public int curSndTout;
	public int isync = 0;
	public int RcvBufLen = 0;
	/// <summary>
	/// Receive timeout passed to ReceiveData_1 for each file block in ReceiveFileBody. Commands use
	/// TranspWrk.MaxRcvTout instead, which InitSession takes from the profile.
	/// </summary>
	public int MaxRcvTout = 10;
	/// <summary>
	/// Given in seconds. ConnectSocket multiplies it by 1000 because the socket options take
	/// milliseconds, so the default 10 becomes 10000 ms for both send and receive.
	/// </summary>
	public int SocketTCPtimeout = 10;
	public int SocketUDPtimeout = 10;
	public int RcvCmdTout = 10;
	public int WaitModemConnectTimeout = 60;
	public int MaxNotAnswRings = 5;
	public int MaxRepairSessions;
	public int SndBlockSz;
	public int TranspServiceBytes;
	/// <summary>
	/// Pause in milliseconds between blocks in SendFileBody. InitSession sets only
	/// TranspWrk.SndBlockDelay, so this field stays 0 unless it is assigned separately.
	/// </summary>
	public int SndBlockDelay;
	public int DeviceType;
	public int SrvPort;
	public int LogLevel; 
	public int MsgToUncompr = 0;
	public int MsgUncomprDone = 0;
	public byte[] RcvDataBuf = new byte[100000];
	public string SrvIP = "";
	public string User = "";
	public string Password = "";
	public string OutDir = "";
	public string InDir = "";
	public string LogDir = "";
	public string DialNum = "";
	public string Uid = "";
	public string RetErr = "";
	/// <summary>
	/// InitSession copies this into TranspWrk.TransfMode and connDBinf.SessionMode, and it is sent
	/// as the first settings field of the login string.
	/// </summary>
	public int SessionMode = 12;
	/// <summary>
	/// ReceiveComprCommand fills this when the reply to an online command arrives compressed;
	/// uncompressed replies go to ReplyOnlineCmd instead.
	/// </summary>
	public string ServerReplyCmdBuf = "";
	public RasWork RasWrk = new RasWork();
	public TransportWork TranspWrk = new TransportWork();
	public MsgWork msgWork = new MsgWork();
	public RadmSockFn radmWork = new RadmSockFn();
	public ConnectProfile ConnectProfile = new ConnectProfile(null);
	public RemotePreview RemPrevWnd = null;
	public TestConnect TestConnectWnd = null;
	public ConnectDBInf connDBinf = new ConnectDBInf();
	public bool BreakSess = false;
	public bool IsConnected = false;
	/// <summary>
	/// True only while TryReconnect is looping.
	/// </summary>
	public bool IsReconnect;
	public bool DoSndTranspInit = true;
	public TransfInf CurrentRcvInf = new TransfInf();
	public TransfInf CurrentSndInf = new TransfInf();
	public Log LogUtil = null;
	/// <summary>
	/// The methods here read this flag but never set it. DoRcvSession, TryReconnect and
	/// ReceiveFileBody check it between steps, so clearing it stops them at their next check, not
	/// in the middle of a call.
	/// </summary>
	public bool wrkOnline = false;
	/// <summary>
	/// Id of the current exchange. Log lines are buffered with PutLogTmp under it, and PutTmpToLog
	/// is then called with the same id. GoOnline and several send-side methods use a local or
	/// parameter of the same name instead of this field.
	/// </summary>
	public String RcvUid = "";
	public DateTime dtStart;
	public DateTime dtEnd;
	bool tst = true;
	/// <summary>
	/// ReceiveFile sets this just before starting DecomprThread, and every return path of that
	/// thread clears it. While it is true, DoRcvSession answers a new sndinf with an error reply
	/// instead of receiving.
	/// </summary>
	public bool RcvdIsDecompr = false;
	public string OnlineCmd = "";
	public string ReplyOnlineCmd = "";
	public int SessCurrStat = 0;
	/// <summary>
	/// When true, DoRcvSession sends OnlineCmd during its next idle tick and then clears the flag,
	/// whether the exchange succeeded or not.
	/// </summary>
	public bool DoOnlineCmd = false;
	/// <summary>
	/// When true, DoRcvSession, ReceiveFile's caller path and CheckFilesInTrOut skip
	/// delegOnlineRcvSndClosed, and DoRcvSession skips delegOnlineSessClosed; the other delegates
	/// are still called.
	/// </summary>
	public bool AppIsClosing = false;
	//For uncompress progress bar updates
	public delegate void FirstInitOnlineStatUncompr(int MsgToUncompr, int BytesToUncompr, int progrBarToUncompr);
	/// <summary>
	/// The delegate fields in this class are invoked without null checks. Each one has to be
	/// assigned before the methods that call it run, or the call throws NullReferenceException.
	/// </summary>
	public FirstInitOnlineStatUncompr delegFirstInitUTrStatUncomprMainWnd = null;
	public delegate void UpdateOnlineStatUncompr(int MsgUncomprd, int BytesUncomprd, int progrBarUncomprd);
	public UpdateOnlineStatUncompr delegUpdateTrStatUncomprMainWnd = null;
	//For online session update fields
	public delegate void OnlineCheckFileRcvd();
	public OnlineCheckFileRcvd delegOnlineCheckFileRcvd = null;
	public delegate void OnlineSessClosed();
	public OnlineSessClosed delegOnlineSessClosed = null;
	public delegate void OnlineRcvSndClosed(bool start, int mode);
	public OnlineRcvSndClosed delegOnlineRcvSndClosed = null;
	public delegate void OnlineSessText(string line);
	public OnlineSessText delegOnlineSessText = null;
	public delegate void ComprProgress(int cnt);
	public ComprProgress delegComprProgress = null;
	/// <summary>
	/// Native functions used by DecomprThread. GetSzToUncomprPaq's result sets up the uncompress
	/// progress display, and a DecompressToDirPaq result of 1 is treated as success.
	/// </summary>
	[DllImport("exutil.dll")]
	public static extern int GetSzToUncomprPaq(String fname);
	/// <summary>
	/// DecomprThread keeps the delegate it passes here in delegComprProgress, so the delegate
	/// object stays referenced from managed code while native code holds a pointer to it.
	/// </summary>
	[DllImport("exutil.dll")]
	public static extern void SetPtrComprProgress(ComprProgress prDeleg);
	[DllImport("exutil.dll")]
	public static extern int DecompressToDirPaq(String archfname, String dst_dir, int getProgress);
	
	/// <summary>
	/// Receives the message name without its last four characters when TryDelSentFile handles a
	/// sent message.
	/// </summary>
	public delegate void MoveMsgSent(string ID);
	public MoveMsgSent delegMoveMsgSent = null;
	//update online transport status dialog statics
	public delegate void FirstInitTrStatMainWnd(int MsgToRcv, int BytesToRcv, int progrBarRecvd, int MsgToSnd, int BytesToSnd, int progrBarSent);
	public FirstInitTrStatMainWnd delegFirstInitTrStatMainWnd = null;
	public delegate void UpdateTrStatMainWnd(int MsgRcvd, int BytesRcvd, int progrBarRcvd, int MsgSent, int MsgCfmd, int BytesSent, int progrBarSent);
	public UpdateTrStatMainWnd delegUpdateTrStatMainWnd = null;
	//------- main initialization ----------------
	public int InitSession(ref ConnectProfile prof)
	{
	    // Copies the profile into this object and into a fresh TransportWork, builds loginBuf and
	    // returns 1. Any device type other than 1 is logged and returns -1, and by then only
	    // ConnectProfile has changed. This must run before GoOnline, which sends loginBuf and
	    // depends on SrvIP, SrvPort and LogUtil set here.
	    this.ConnectProfile = prof;
	    if(this.ConnectProfile.DeviceType != 1)
	    {
		this.msgWork.ULog.PutLog(String.Format("Not supported device type <{0}>",this.ConnectProfile.DeviceType),1);
		return -1;
	    }
	    this.User = this.ConnectProfile.UserName;
	    this.Password = this.ConnectProfile.UserPassw;
	    // A fresh TransportWork drops any socket and counters left from an earlier session, and it
	    // must exist before the assignments that follow.
	    this.TranspWrk = new TransportWork();
	    this.TranspWrk.MaxRcvTout = this.ConnectProfile.TransfTimeout;
	    this.TranspWrk.MaxSndTout = this.ConnectProfile.TransfTimeout;
	    this.TranspWrk.TransfMode = (int)this.SessionMode;
	    this.TranspWrk.MaxRepairSessions = (int)this.ConnectProfile.TransfMaxRepair;
	    this.TranspWrk.TransfBlockSize = (int)this.ConnectProfile.TransfBlockSize;
	    this.TranspWrk.BlockSzForOutInf = (int)this.ConnectProfile.TransfBlockSize;
	    this.TranspWrk.MaxBadBlocks = (int)this.ConnectProfile.TransfMaxBadBlocks;
	    this.TranspWrk.SndBlockDelay = (int)this.ConnectProfile.TransfSndBlockDelay;
	    this.TranspWrk.SndBlockDelayForOutInf = (int)this.ConnectProfile.TransfSndBlockDelay;
	    // CRC checking is off, so the fourth login settings field below is always 0.
	    this.TranspWrk.doCRCcheck = false;
	    this.TranspWrk.DoCRCcheckForOutInf = 0;
	    this.TranspWrk.TranspServiceBytes = 0;
	    // The session and the transport both take their directories from msgWork's ini settings,
	    // not from the profile.
	    this.OutDir = this.TranspWrk.OutDir = this.msgWork.iniSet.TransOutDir;
	    this.InDir = this.TranspWrk.InDir = this.msgWork.iniSet.TransInDir;
	    this.TranspWrk.InToDecompressDir = this.msgWork.iniSet.TransDecomprDir;
	    this.TranspWrk.DeviceType = (int)this.ConnectProfile.DeviceType;
	    this.DeviceType = (int)this.ConnectProfile.DeviceType;
	    // Session id for the transport. GoOnline and the later exchanges replace TranspWrk.Uid
	    // with a new id for each exchange.
	    this.Uid = UID.GetID(8);
	    this.TranspWrk.Uid = this.Uid;
	    this.TranspWrk.LogUtil = this.msgWork.ULog;
	    this.LogUtil = this.msgWork.ULog;
	    this.SrvIP = this.ConnectProfile.ServerIP;
	    this.SrvPort = this.ConnectProfile.TcpPort;
	    this.TranspWrk.SrvIP = this.ConnectProfile.ServerIP;
	    this.TranspWrk.SrvPort = this.ConnectProfile.TcpPort;
	    // The transport's device id is the configured server IP, not a name.
	    this.TranspWrk.DeviceID = this.ConnectProfile.ServerIP;
	    //prepare login buf string
	    this.connDBinf.profile = this.ConnectProfile.Name;
	    this.connDBinf.srvAddress = this.SrvIP;
	    string tmp_str = "";
	    // Ten settings separated by \x05: transfer mode, block size, block delay, CRC flag as 0 or
	    // 1, max bad blocks, max repair sessions, two zeros and two "no". For example, mode 12,
	    // block size 4096, delay 0, CRC off, 5 bad blocks and 3 repairs give
	    // 12\x054096\x050\x050\x055\x053\x050\x050\x05no\x05no.
	    string fmt_s = "{0}\x05{1}\x05{2}\x05{3}\x05{4}\x05{5}\x05{6}\x05{7}\x05{8}\x05{9}";
	    tmp_str = String.Format(fmt_s, this.TranspWrk.TransfMode, this.TranspWrk.TransfBlockSize, this.TranspWrk.SndBlockDelay, 
	    				Convert.ToInt32(this.TranspWrk.doCRCcheck), this.TranspWrk.MaxBadBlocks, 
	    				this.TranspWrk.MaxRepairSessions, 0, 0, "no", "no");
	    // The login string is user, password and the ten settings, twelve \x05-separated fields in
	    // all. GoOnline sends it after the server's first prompt.
	    this.loginBuf = String.Format("{0}\x05{1}\x05{2}", this.User, this.Password, tmp_str);
            this.connDBinf.SessionMode = this.SessionMode;
	    return 1;
	}
	//------------ Resolve server name, return array of IP, err - common error string --------------
	public string[] ResolveIpAddr(string Name, ref string err)
	{
	    // Returns every address DNS gives for Name, as text and in the order returned. On any
	    // failure it returns an empty array, writes the message into err and logs it. On success
	    // err is left untouched, so callers test the array length rather than err.
	    string[] SrvIpList = new string[0];
	    try
	    {
		IPHostEntry host = Dns.GetHostByName(Name);
		IPAddress[] addrList = host.AddressList;
		SrvIpList = new String[addrList.Length];
		for(int i=0;i<addrList.Length;i++)
		{
		    SrvIpList[i] = addrList[i].ToString();
		}
	    }
	    catch(Exception ex)
	    {
		string msg = String.Format("Failed resolver server name <{0}>. Error: <{1}>",Name,ex.Message);
		err = msg;
		LogUtil.PutLog(msg,1,0);
	    }
	    return(SrvIpList);
	}
	//--------------- Write Connect DB record ------
	public void WriteConnDB()
	{
	    // Appends one line of 17 tab-separated connDBinf fields, ending in CRLF, to
	    // LogDir\<yyyyMM>.con, so all records of one month share a file. A write failure is only
	    // logged. The counters and message ids are reset afterwards in both cases, while SessID,
	    // profile, srvAddress and SessionMode keep their values for the next record.
	    string fmt_s = "{0}\\{1}.con";
	    string tmp_path = this.msgWork.iniSet.LogDir;
	    string fullname = ""; 
	    string cont = "";
	    StreamWriter sw = null;
	    DateTime tm = DateTime.Now;
            // Invariant culture keeps the year and month digits of the file name independent of
            // the machine's locale.
            fullname = String.Format(fmt_s, tmp_path, tm.ToString("yyyyMM", CultureInfo.InvariantCulture));
	    string tmp_fmt = "{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\t{12}\t{13}\t{14}\t{15}\t{16}\r\n";
	    cont = String.Format(tmp_fmt, 
			connDBinf.SessID,	
			connDBinf.profile,	
			connDBinf.srvAddress,	
			connDBinf.dateStart,	
			connDBinf.dateStop,	
			connDBinf.duration,	
			connDBinf.sentSize,	
			connDBinf.recvdSize ,	
			connDBinf.sentMsg,	
			connDBinf.recvdMsg,	
			connDBinf.MsgToSend,	
			connDBinf.MsgToRcv ,	
			connDBinf.sndMsgID,	
			connDBinf.rcvMsgID,	
			connDBinf.Status  ,	
			connDBinf.SessionMode,
			connDBinf.MsgConfirmed          
    			    );
	    try
	    {
		sw = new StreamWriter(fullname,true, System.Text.Encoding.UTF8);
		sw.Write(cont);
		sw.Close();
	    }
	    catch(Exception ex)
	    {
		LogUtil.PutLogTmp(String.Format("Failed write connection DB record to file <{0}>, error: <{1}>",
					fullname,ex.Message),Uid,1);
	    }
	    //clear last connection db properties
	    connDBinf.dateStart = "";
	    connDBinf.dateStop = "";
	    connDBinf.duration = 0;
	    connDBinf.sentSize = 0;
	    connDBinf.recvdSize = 0;
	    connDBinf.sentMsg = 0;
	    connDBinf.recvdMsg = 0;
	    connDBinf.MsgToSend = 0;
	    connDBinf.MsgToRcv = 0;
	    connDBinf.sndMsgID = "";
	    connDBinf.rcvMsgID = "";
	    connDBinf.Status = 0;
	    connDBinf.MsgConfirmed = 0;
	}
	//-------------- Connect to server by TCP ---------------------
	public bool ConnectSocket()
	{
	    // Opens an IPv4 TCP socket to SrvIP:SrvPort and stores it in TranspWrk.sockTcp, where
	    // every later send and receive finds it. On any exception it returns false with RetErr
	    // set. A SrvIP that is not a literal address fails inside IPAddress.Parse, which does not
	    // throw a SocketException, so the logged error code is then 0.
	    try
	    {
		LogUtil.PutLog(String.Format("Connecting using TCP to IP <{0}>, Port <{1}>",this.SrvIP, this.SrvPort),1,0);
		IPEndPoint ipe = new IPEndPoint(IPAddress.Parse(this.SrvIP),this.SrvPort);
		//open ipv4 tcp socket
		this.TranspWrk.sockTcp = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		//Set receive and send timeouts
		this.TranspWrk.sockTcp.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, SocketTCPtimeout*1000);
        	this.TranspWrk.sockTcp.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, SocketTCPtimeout*1000);
		this.TranspWrk.sockTcp.Connect(ipe);
	    }
	    catch(Exception ex)
	    {
		SocketException sockEx = ex as SocketException;
		RetErr = String.Format("ERROR: Failed connect, eror: <{0}>, error code: <{1}>",ex.Message,sockEx != null ? sockEx.ErrorCode : 0);
		LogUtil.PutLog(RetErr,1,0);
		return false;
	    }
	    LogUtil.PutLog(String.Format("Success connected using TCP to IP <{0}>, Port <{1}>",this.SrvIP, this.SrvPort),1,0);
	    return true;
	}
	/// <summary>
	/// Tries the configured IP first and falls back to DNS on ServerName; it returns true on the
	/// first socket that connects. The port must be at least 1, and SrvIP or ServerName must be
	/// set. When the working address came from resolution, it is written back to
	/// ConnectProfile.ServerIP and socketConnectOK is set.
	/// </summary>
	public bool ConnectToServerByIP()
	{
		string tmp_s;
		//if any server IP is incorrect, break function
		if(this.SrvPort < 1)
		{
		    RetErr = String.Format("Failed connect, error: incorret Port <{0}>",this.SrvPort);
		    LogUtil.PutLog(RetErr,1,0);
		    return false;
		}
		if(this.SrvIP.Length<1 && ConnectProfile.ServerName.Length<1)
		{
		    RetErr = String.Format("Failed connect, error: not configured server IP address and Name");
		    LogUtil.PutLog(RetErr,1,0);
		    return false;
		}	
		String[] dstIpAdrr = new String[0];
		string tmp_err = "";
		int ret = 0;
		//if need dial RAS connection with provider to server
		if(ConnectProfile.UseRas == true)
		{
		    RasWrk.msgWork = this.msgWork;
		    RasWrk.LogUtil = this.LogUtil;
		    RasWrk.Uid = this.Uid;
		    tmp_s = String.Format("RAS: Try connect with ras entry <{0}>",ConnectProfile.RasProfileName);
		    LogUtil.PutLog(tmp_s,1,0);
		    // The RAS dial happens before any socket attempt, and any result other than 1 from
		    // StartDial aborts the whole connect.
		    ret = RasWrk.StartDial(ConnectProfile.RasProfileName,ref tmp_err);
		    if(ret != 1)
		    {
		        RetErr = String.Format("RAS: ERROR: Failed dial with ras entry <{0}>, error: <{1}>",
							    ConnectProfile.RasProfileName,tmp_err);
		        LogUtil.PutLog(RetErr,1,0);
		        return false;
		    }
		}
		//try connect, if server IP address not defined, try resolv server name 
		if(SrvIP.Length < 1)
		{
		    LogUtil.PutLog("Server IP address not configured, try resolve it",1,0);
	    	    dstIpAdrr = ResolveIpAddr(ConnectProfile.ServerName, ref tmp_err);
	    	    if(dstIpAdrr.Length<1)
	    	    {
		        RetErr = String.Format("Failed connect, error: not found any IP addresses by name <{0}>",
					    ConnectProfile.ServerName);
		        LogUtil.PutLog(RetErr,1,0);
	    		return false;
	    	    }
		    // Addresses are tried in DNS order. If none connects, SrvIP is left holding the last
		    // one tried.
		    for(int i=0;i<dstIpAdrr.Length;i++)
		    {
			SrvIP = dstIpAdrr[i];
			if(ConnectSocket() == true)
			{
			    ConnectProfile.ServerIP = SrvIP;
			    ConnectProfile.socketConnectOK = true;
			    return true;
			}
		    }
		    return false;
		}
		else
		{
		    if(ConnectSocket() == true)
        	    {
			return true;
		    }
		    //failed connect using configured server IP, try resolve server name 
		    if(ConnectProfile.ServerName.Length > 0)
		    {
			tmp_s = String.Format("Failed connect configured IP address <{0}>, try resolve name <{1}>"
						,SrvIP, ConnectProfile.ServerName);
			LogUtil.PutLog(tmp_s,1,0);
	    		dstIpAdrr = ResolveIpAddr(ConnectProfile.ServerName, ref tmp_err);
	    		if(dstIpAdrr.Length<1)
	    		{
		    	    RetErr = String.Format("Failed connect, error: not found any IP addresses by name <{0}>",
						    ConnectProfile.ServerName);
			    LogUtil.PutLog(RetErr,1,0);
	    		    return false;
	    		}
			for(int i=0;i<dstIpAdrr.Length;i++)
			{
			    SrvIP = dstIpAdrr[i];
			    // The comparison uses ConnectProfile.ServerIP, not SrvIP, because the loop
			    // overwrites SrvIP. The configured address has already failed above, so a resolved
			    // copy of it is skipped, case-insensitively. If DNS returns A and B and A is the
			    // configured address, only B is tried.
			    if(String.Compare(SrvIP, ConnectProfile.ServerIP, true) == 0)
			    {
				tmp_s = String.Format("Resolved IP <{0}> for name <{1}> same as configured, not try connect."
                                                                ,SrvIP, ConnectProfile.ServerName);
			        LogUtil.PutLog(tmp_s,1,0);
			    }
			    else if(ConnectSocket() == true)
			    {
				ConnectProfile.ServerIP = SrvIP;
				ConnectProfile.socketConnectOK = true;
				return true;
			    }
			}
		    }
		    return false;
		}
	}
	/// <summary>
	/// Blocks the calling thread and retries GoOnline while wrkOnline stays true, stopping after
	/// the first success, which is signalled through delegOnlineSessClosed. Each tick is a 100 ms
	/// sleep, so the first attempt comes after about 5 s. Clearing wrkOnline is noticed within one
	/// tick, except during a GoOnline call, which can last as long as its socket and receive
	/// timeouts.
	/// </summary>
	public void TryReconnect()
	{
		if(!this.wrkOnline)
		{
		    return;
		}
		LogUtil.PutLog(String.Format("Start reconnecting online session"),1,0);
		int tm = 0;
		this.IsReconnect = true;
		while(this.wrkOnline)
		{
		    if(tm >= 50) //reconnect every 5 seconds
		    {
			tm = 0;
			if(GoOnline())
			{
			    delegOnlineSessClosed();
			    break;
			}
		    }
		    else
		    {
			Thread.Sleep(100);
			tm++;
			if(!this.wrkOnline)
			{
			    break;
			}
		    }
		}
		this.IsReconnect = false;
	}
	/// <summary>
	/// Connects, reads the server's first command (its content is ignored), sends loginBuf and
	/// reads the reply. A reply whose first \x05 field is "1" means success; otherwise the second
	/// field is the server's error text, so 0\x05denied puts denied into RetErr. After a successful
	/// connect, every failure is logged, flushed and closes the socket through GoOffline. A failed
	/// connect returns false with RetErr already set by the connect code.
	/// </summary>
	public bool GoOnline()
	{
	    if(!ConnectToServerByIP())
	    {
		return false;
	    }
	    // This local shadows the RcvUid field, so the login exchange is logged under its own id.
	    string RcvUid = "";
	    string ret_s = "";
	    int ret = 0;
            RcvUid = UID.GetUID("");
            this.TranspWrk.Uid = RcvUid;
            ret = TranspWrk.ReceiveCommand(ref ret_s, TranspWrk.MaxRcvTout);
            if(ret < 1)
            {
                RetErr = String.Format("ERROR: failed receive login prompt from server, ret = {0}",ret);
            }
            else if(TranspWrk.SendCommand(loginBuf,TranspWrk.MaxSndTout,true) == false)
            {
                RetErr = String.Format("ERROR: failed send login to server, ret = {0}",ret);
            }
            else
            {
                //receive for login or bad login responce
                ret = TranspWrk.ReceiveCommand(ref ret_s, TranspWrk.MaxRcvTout);
                if(ret < 1)
                {
                    RetErr = String.Format("ERROR: failed receive login prompt from server, ret = {0}",ret);
                }
                else
                {
                    LogUtil.PutLogTmp(String.Format(" <- LOGIN INF [{0}]",ret_s),RcvUid,0);
                    //parse login info
                    TranspWrk.RcvdLoginInfArr = new SplitArrayList(ret_s,"\x05");
                    if(TranspWrk.RcvdLoginInfArr.GetCount() < 2)
                    {
                        RetErr = String.Format("ERROR: failed parse received login Command, elements < 2, buf = {0}",ret_s);
                    }
                    else if(TranspWrk.RcvdLoginInfArr.GetItem(0) != "1")
                    {
                        RetErr = String.Format("ERROR: Failed login to server, Error: [{0}]",TranspWrk.RcvdLoginInfArr.GetItem(1));
                    }
                    else
                    {
                        LogUtil.PutTmpToLog(RcvUid);
                        this.IsConnected = true;
                        return true;
                    }
                }
            }
	    LogUtil.PutLogTmp(RetErr,RcvUid,0);
            LogUtil.PutTmpToLog(RcvUid);
	    GoOffline();
	    return false;
	}
	/// <summary>
	/// Shuts down, closes and nulls the socket if there is one, so a second call only resets
	/// IsConnected. The result is always true.
	/// </summary>
	public bool GoOffline()
	{
	    if(this.TranspWrk.sockTcp != null)
	    {
		this.TranspWrk.sockTcp.Disconnect(false);
		this.TranspWrk.sockTcp.Close();
		this.TranspWrk.sockTcp = null;
	    }
	    IsConnected = false;
	    return true;
	}
	/// <summary>
	/// Sends OnlineCmd once and stores the answer; an empty OnlineCmd returns true at once. The
	/// reply needs at least four \x05 fields. When the third field is "1", the answer arrives
	/// compressed through ReceiveComprCommand into ServerReplyCmdBuf. Otherwise the fourth field is
	/// the answer, so a\x05b\x050\x05done sets ReplyOnlineCmd to done. A false result makes
	/// DoRcvSession end the session.
	/// </summary>
	public bool ProcessOnlineCmd()
	{
	    int ret = 0;
	    if(OnlineCmd.Length<1)
	    {
		return true;
	    }
	    // Assigns the field rather than a local, so DoRcvSession flushes this command's log lines
	    // with the same id after the call.
	    RcvUid = UID.GetUID("");
            TranspWrk.Uid = RcvUid;
	    LogUtil.PutLogTmp(String.Format("-> [{0}]", OnlineCmd), RcvUid, 1);
            if(TranspWrk.SendCommand(OnlineCmd,TranspWrk.MaxSndTout,true) == false)
            {
                LogUtil.PutLogTmp("ERROR: failed send to server",RcvUid,1);
    	        return false;
            }
    	    string ret_s = "";
            ret = TranspWrk.ReceiveCommand(ref ret_s, TranspWrk.MaxRcvTout);
            if(ret <= 0)
            {
                LogUtil.PutLogTmp("ERROR: failed to receive from server",RcvUid,0);
    	        return false;
        	}
		LogUtil.PutLogTmp(String.Format("<- {0}", ret_s), RcvUid, 1);
    		TranspWrk.RcvdLoginInfArr = new SplitArrayList(ret_s,"\x05");
        	if(TranspWrk.RcvdLoginInfArr.GetCount() < 4)
                {
                    LogUtil.PutLogTmp("ERROR: receive not correct reply from server, elements < 4",RcvUid,1);
                    return false;
                }
		LogUtil.PutLogTmp(String.Format("reply from server compress mode={0}", TranspWrk.RcvdLoginInfArr.GetItem(2)), RcvUid, 2);
		if(TranspWrk.RcvdLoginInfArr.GetItem(2) == "1")
		{
		    int ret_cmpr = TranspWrk.ReceiveComprCommand(ref ServerReplyCmdBuf, TranspWrk.MaxRcvTout, TranspWrk.RcvdLoginInfArr.GetItem(3));
		    // A failed compressed receive is logged with RetErr but the method still returns true,
		    // so the session goes on.
		    if(ret_cmpr < 0)
		    {
			RetErr = String.Format("ERROR: Failed receive from server, err: {0}", TranspWrk.RetErr);
			LogUtil.PutLogTmp(RetErr, RcvUid, 1);
		    }
		}
		else
		{
		    ReplyOnlineCmd = TranspWrk.RcvdLoginInfArr.GetItem(3);
		}
	    return true;
	}
	/// <summary>
	/// Main loop of the online session. It runs while wrkOnline is true, on a socket already
	/// connected by GoOnline. Incoming data is handled first. Otherwise, idle ticks run a queued
	/// online command, and every tenth tick offers one outgoing file. A receive error, a failed
	/// reply, a failed online command or a failed outgoing check breaks the loop. The socket is
	/// then closed and delegOnlineSessClosed is signalled unless the application is closing.
	/// </summary>
	public void DoRcvSession()
	{
	    LogUtil.PutLog(String.Format("Start online session"),1,0);
	    int tm = 0;
	    //if ether status or connection no more wrkOnline
	    while(wrkOnline == true)
	    {
		try
		{
		    //find for incoming bytes in socket buffer
		    string ret_s = "";
		    // Poll takes microseconds, so this check waits at most 0.1 ms. It also reports
		    // readable when the peer has closed the connection.
		    if(TranspWrk.sockTcp.Poll(100,SelectMode.SelectRead))
		    {
		        RcvUid = UID.GetUID("");
    		        TranspWrk.Uid = RcvUid;
			LogUtil.PutLogTmp(String.Format("Exist bytes to read"),RcvUid,2);
        		int ret = TranspWrk.ReceiveCommand(ref ret_s, TranspWrk.MaxRcvTout);
			// A negative result ends the session; 0 means nothing usable arrived, and the loop
			// carries on.
			if(ret < 0)
			{   //error while receive 
			    LogUtil.PutTmpToLog(RcvUid);
			    break;
			}
			else if(ret > 0)
		        {
			    connDBinf.SessID = RcvUid;
	        	    dtStart = DateTime.Now;
			    connDBinf.dateStart = DateTime.Now.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
			    LogUtil.PutLogTmp(String.Format("Received command: {0}", ret_s),RcvUid,2);
                	    TranspWrk.RcvdLoginInfArr = new SplitArrayList(ret_s,"\x05");
                	    if(TranspWrk.RcvdLoginInfArr.GetCount() < 2)
			    {
		    		LogUtil.PutLogTmp("ERROR: failed parse received Command, elements < 2",RcvUid,0);
				LogUtil.PutTmpToLog(RcvUid);
				continue;
			    }
			    // Only sndinf is acted on: sndinf\x05<name>\x05<total size>\x05<block count>, the
			    // items PrepareToRcvFile reads. Other commands with at least two fields are logged
			    // and otherwise ignored.
			    if(TranspWrk.RcvdLoginInfArr.GetItem(0) == "sndinf")
                	    {
                            	if(TranspWrk.RcvdLoginInfArr.GetCount() < 4)
                            	{
                                    LogUtil.PutLogTmp("ERROR: failed parse received Command, elements < 4",RcvUid,0);
				    LogUtil.PutTmpToLog(RcvUid);
				    continue;
                        	}
				//check decompress
				if(RcvdIsDecompr == true)
				{
                                    LogUtil.PutLogTmp(String.Format("Received message is decompressing, reply to server"),RcvUid,2);
				    ret_s = "err\x05 Currently decompressing";
				    if(TranspWrk.SendCommand(ret_s,TranspWrk.MaxSndTout,true) == false)
				    {
					LogUtil.PutLogTmp(String.Format("ERROR: failed send to server command: {0}",ret_s), RcvUid, 1);
					LogUtil.PutTmpToLog(RcvUid);
					break;
				    }
				    LogUtil.PutTmpToLog(RcvUid);
				    continue;
				}
				if(AppIsClosing == false)
				{
            			    delegOnlineRcvSndClosed(true, 1);
				}
			        // A negative result ends the session; 0 for a partial receive and 1 keep it
			        // running.
			        ret = ReceiveFile();
				if(AppIsClosing == false)
				{
            			    delegOnlineRcvSndClosed(false, 1);
				}
				if(ret < 0)
				{
				    LogUtil.PutTmpToLog(RcvUid);
				    break;
				}
				LogUtil.PutTmpToLog(RcvUid);
			    }
			}
		    }
		    else
		    {
			// Idle tick of about 100 ms. The continue below skips the sleep at the end of the
			// loop, so ten ticks plus that closing 100 ms mean an outgoing check roughly every 1.1
			// s while nothing arrives.
			if(tm < 10)
			{
			    Thread.Sleep(100);
			    tm++;
			    if(wrkOnline == false)
			    {
				break;
			    }
			    // The queued command runs only in an idle tick, never while a receive is in
			    // progress. DoOnlineCmd is cleared on both outcomes, so a failed command is not
			    // retried.
			    if(DoOnlineCmd == true)
			    {
				if(ProcessOnlineCmd() == false)
				{
				    LogUtil.PutTmpToLog(RcvUid);
				    DoOnlineCmd = false;
				    break;
				}
				LogUtil.PutTmpToLog(RcvUid);
				DoOnlineCmd = false;
			    }
			    continue;
			}
			tm = 0;
			// Any negative result from the outgoing check ends the session, including a failed
			// send of a file.
			if(CheckFilesInTrOut() < 0)
			{
		            if(AppIsClosing == false)
			    {
            			delegOnlineRcvSndClosed(false, 0);
			    }
			    break;
			}
		        if(AppIsClosing == false)
			{
            		    delegOnlineRcvSndClosed(false, 0);
			}
			tst = false;
		    }
		}
		catch(Exception ex)
		{
		    // Exceptions are logged and do not end the loop; only wrkOnline or a break ends it.
		    LogUtil.PutLog(String.Format("ERROR: Exception during online session, err: {0}",ex.ToString()),1,0);
		}
		Thread.Sleep(100);
	    }
	    GoOffline();
	    IsConnected = false;
	    LogUtil.PutLog(String.Format("End online session"),1,0);
	    if(AppIsClosing == false)
	    {
	        delegOnlineSessClosed();
	    }
	    return;
	}
	/// <summary>
	/// Reads the sndinf items, agrees with the server on where to start, and returns one of these
	/// codes. -2: bad name or number in sndinf. -1: transport or parse error. 0: the server reports
	/// the file fully received earlier. 1: fresh receive of the whole size. 2: the local sync check
	/// says not to receive. 3: resume. The counters are zeroed first so nothing from the previous
	/// file carries over.
	/// </summary>
	public int PrepareToRcvFile()
	{
	    string sync_s = "";
	    int ret = 0;
	    int ret_cmn = 0;
	    try
	    {
		string ret_s = "";
	        //initial values for transfer information structure
	        CurrentRcvInf.BlocksToRcv = 0;
	        CurrentRcvInf.FileLastBlockSize = 0;
	        CurrentRcvInf.Fsize = 0;
	        CurrentRcvInf.FsizeTotal = 0;
	        CurrentRcvInf.FullReceivedToDisk = 0;
	        CurrentRcvInf.RcvdBlocks = 0;
	        CurrentRcvInf.RcvdFiles = 0;
	        CurrentRcvInf.RcvdGoodBlocksToFile = 0;
	        CurrentRcvInf.RcvdInSessSize = 0;
	        CurrentRcvInf.RcvdSize = 0;
	        CurrentRcvInf.RcvdToFileSize = 0;
	        CurrentRcvInf.SyncMode = 0;
	        CurrentRcvInf.Fname = TranspWrk.RcvdLoginInfArr.GetItem(1);
	        // The name comes from the server and becomes a path under InDir, so a name with a
	        // directory part or an invalid character is rejected before it is used.
	        if(!IsPlainFileName(CurrentRcvInf.Fname))
	        {
		    LogUtil.PutLogTmp(String.Format("ERROR: Incorrect incoming message name <{0}>",CurrentRcvInf.Fname),RcvUid,1);
		    return -2;
	        }
	        CurrentRcvInf.Fpath = String.Format("{0}\\{1}",InDir,CurrentRcvInf.Fname);
		LogUtil.PutLogTmp(String.Format("Incoming message {0}",CurrentRcvInf.Fpath), RcvUid, 1);
		delegOnlineSessText(""); 
		delegOnlineSessText(String.Format("Incoming message {0}",CurrentRcvInf.Fname)); 
                // A negative result from ConvertStrInt is treated as a failed conversion.
                if((CurrentRcvInf.FsizeTotal = TranspWrk.ConvertStrInt(TranspWrk.RcvdLoginInfArr.GetItem(2))) < 0)
                {
                    LogUtil.PutLogTmp(String.Format("ERROR: Failed convert <{0}> to int, size to receive not extracted",
							TranspWrk.RcvdLoginInfArr.GetItem(2)),RcvUid,1);
                    return -2;
                }
                if((CurrentRcvInf.BlocksToRcv = TranspWrk.ConvertStrInt(TranspWrk.RcvdLoginInfArr.GetItem(3))) < 0)
                {
                    LogUtil.PutLogTmp(String.Format("ERROR: Failed convert <{0}> to int, blocks to receive not extracted",
							TranspWrk.RcvdLoginInfArr.GetItem(2)),RcvUid,1);
                    return -2;
                }
                // The sync reply is sent even when ret is 0, so the server learns this file will
                // not be received before the method returns 2.
                ret = TranspWrk.CheckIfFileReceived(ref sync_s);
                LogUtil.PutLogTmp(String.Format("Check SYNC result <{0}>, to send cmd <{1}>",ret,sync_s),RcvUid,1);
                if(TranspWrk.SendCommand(sync_s,TranspWrk.MaxSndTout,true) == false)
                {
                    LogUtil.PutLogTmp("ERROR: failed send to server",RcvUid,1);
    		    return -1;
                }
		if(ret == 0)
		{
		    return 2; //do not receive file
		}
                ret_cmn = TranspWrk.ReceiveCommand(ref ret_s, TranspWrk.MaxRcvTout);
                if(ret_cmn <= 0)
                {
                    LogUtil.PutLogTmp("ERROR: failed to receive from server",RcvUid,0);
    	            return -1;
                }
        	LogUtil.PutLogTmp(String.Format("Received Command: {0}",ret_s),RcvUid,2);
		// The server's answer has at least three fields. "1" means already fully received, "2"
		// gives the remaining size and block count for a resume, and anything else means receive
		// from the start.
		TranspWrk.RcvdLoginInfArr = new SplitArrayList(ret_s,"\x05");
                if(TranspWrk.RcvdLoginInfArr.GetCount() < 3)
                {
                    LogUtil.PutLogTmp(String.Format("ERROR: failed parse received Command <{0}>, elements < 3",ret_s),RcvUid,1);
                    return -1;
                }
		if(TranspWrk.RcvdLoginInfArr.GetItem(0) == "1")
		{
		    TranspWrk.WriteToSyncFullReceived();
		    LogUtil.PutLogTmp(String.Format("Mesasge {0} full received in previous session",CurrentRcvInf.Fname), RcvUid, 1);
		    return 0;
		}
		if(TranspWrk.RcvdLoginInfArr.GetItem(0) == "2")
		{	    
		    // For example, 2\x0550000\x0513 sets Fsize to 50000 and BlocksToRcv to 13, and the
		    // method returns 3.
		    if((CurrentRcvInf.Fsize = TranspWrk.ConvertStrInt(TranspWrk.RcvdLoginInfArr.GetItem(1))) < 0)
                    {
                        LogUtil.PutLogTmp(String.Format("ERROR: Failed convert <{0}> to int, adjusted size to receive not extracted",
							TranspWrk.RcvdLoginInfArr.GetItem(0)),RcvUid,1);
                        return -1;
                    }
                    if((CurrentRcvInf.BlocksToRcv = TranspWrk.ConvertStrInt(TranspWrk.RcvdLoginInfArr.GetItem(2))) < 0)
                    {
                        LogUtil.PutLogTmp(String.Format("ERROR: Failed convert <{0}> to int, adjusted blocks to receive not extracted",
							TranspWrk.RcvdLoginInfArr.GetItem(1)),RcvUid,1);
                        return -1;
                    }
		    delegOnlineSessText(String.Format("Resume receiving message {0}",CurrentRcvInf.Fname)); 
		    delegOnlineSessText(String.Format("Size received in previous session {0}",CurrentRcvInf.RcvdSize)); 
		    return 3;
		}
		// For a fresh receive, the size to read equals the total size from sndinf.
		CurrentRcvInf.Fsize = CurrentRcvInf.FsizeTotal;
	    }
	    catch(Exception ex)
	    {
		LogUtil.PutLogTmp(String.Format("ERROR: Exception process PrepareToRcvFile, err:  {0}",ex.ToString()),RcvUid,0);
		return -1;
	    }
	    return 1;
	}
	//check that name has no directory part and no invalid characters
	private static bool IsPlainFileName(string name)
	{
	    // Rejects null, empty, "." and "..", any character in Path.GetInvalidFileNameChars, and
	    // any name that Path.GetFileName would shorten. So report.arc passes, while sub\report.arc
	    // fails.
	    if(String.IsNullOrEmpty(name) || name == "." || name == "..")
	    {
		return false;
	    }
	    if(name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
	    {
		return false;
	    }
	    return String.Equals(Path.GetFileName(name), name, StringComparison.Ordinal);
	}
	//----------------- Receive partly parse file body by blocks -------
	public int ReceiveFileBody()
	{
	    // Reads BlocksToRcv blocks of TranspWrk.TransfBlockSize bytes, the last one shorter, and
	    // passes each to WriteRcvdBlock. It stops early when wrkOnline is cleared, a block comes
	    // back short, or WriteRcvdBlock returns anything but 1. A negative receive code is
	    // returned as is, after the byte count is stored. Otherwise the result is 1 when
	    // CurrentRcvInf.FullReceivedToDisk is 1 and 0 for a partial message. All log lines use the
	    // id in force on entry.
	    string tmp_RcvUid = TranspWrk.Uid;
	    int rx_size = 0;
	    byte[] RxBuf = new byte[TranspWrk.TransfBlockSize+100];
	    delegFirstInitTrStatMainWnd(1,CurrentRcvInf.Fsize,0,0,0,0);
	    delegOnlineSessText(String.Format("Receving message {0}",CurrentRcvInf.Fname)); 
	    int ret_blk;
	    for(int i=0;i<CurrentRcvInf.BlocksToRcv;i++)
	    {
		//if this session is closing - then stop receiving message
		if(this.wrkOnline == false)
		{
		    LogUtil.PutLogTmp(String.Format("Session is closing while receiving message"),tmp_RcvUid,0);
		    break;
		}
		int tmp_size = TranspWrk.TransfBlockSize;
		// The last block's length is Fsize minus RcvdInSessSize at that moment: with Fsize 10000
		// and RcvdInSessSize 8192 it asks for 1808 bytes.
		if(i+1 == CurrentRcvInf.BlocksToRcv)
		{
		    tmp_size = CurrentRcvInf.Fsize - CurrentRcvInf.RcvdInSessSize;
		    LogUtil.PutLogTmp(String.Format("Try receive last block cnt [{0}], lenght [{1}], RcvdInSessSize[{2}]",
						    i,tmp_size,CurrentRcvInf.RcvdInSessSize),tmp_RcvUid,2);
		}
		LogUtil.PutLogTmp(String.Format("Try receive block cnt [{0}], lenght [{1}], RcvdInSessSize[{2}]",
						i,tmp_size,CurrentRcvInf.RcvdInSessSize),tmp_RcvUid,2);
		// The timeout here is this.MaxRcvTout, not TranspWrk.MaxRcvTout.
		int tmp_rcv = TranspWrk.ReceiveData_1(ref RxBuf,tmp_size,MaxRcvTout);
		LogUtil.PutLogTmp(String.Format("Received block cnt [{0}], lenght [{1}], RcvdInSessSize[{2}]",
					i, tmp_rcv, CurrentRcvInf.RcvdInSessSize),tmp_RcvUid,2);
		if(tmp_rcv < 0)
		{
		    CurrentRcvInf.RcvdInSessSize = rx_size;
		    LogUtil.PutLogTmp(String.Format("ERROR: Receiving message block number [{0}], err: {1}",i,tmp_rcv),tmp_RcvUid,0);
		    return(tmp_rcv);
		}
		rx_size += tmp_rcv;
	        // A short block is counted in rx_size but not written, and receiving stops.
	        if(tmp_rcv < tmp_size)
	        {
		    LogUtil.PutLogTmp(String.Format("ERROR: Received block cnt [{0}], lenght [{1}]<[{2}] size to receive",
						    i, tmp_rcv, tmp_size),tmp_RcvUid,0);
		    break;
	        }
		//process received block
		if((ret_blk = TranspWrk.WriteRcvdBlock(RxBuf,tmp_rcv)) == -2)
		{ //failed write to file
			break;
		}
		if(ret_blk != 1)
		{
		    LogUtil.PutLogTmp(String.Format("End parse data buffer by blocks (break), blocks received <{0}>, blocks to receive <{1}>",
						CurrentRcvInf.RcvdBlocks,CurrentRcvInf.BlocksToRcv),tmp_RcvUid,1);
		    break;
		}
		// Progress gets the running byte count as both the byte value and the bar value.
		delegUpdateTrStatMainWnd(0,rx_size,rx_size,0,0,0,0);
	    }
	    CurrentRcvInf.RcvdInSessSize = rx_size;
	    if(CurrentRcvInf.FullReceivedToDisk == 1)
	    {
		delegUpdateTrStatMainWnd(1,rx_size,rx_size,0,0,0,0);
		LogUtil.PutLogTmp(String.Format("Mesasge {0} full received",CurrentRcvInf.Fname), tmp_RcvUid, 1);
		delegOnlineSessText(String.Format("Full received message {0}",CurrentRcvInf.Fname)); 
		return 1;
	    }
		delegOnlineSessText(String.Format("Partly receved message {0}",CurrentRcvInf.Fname)); 
		delegOnlineSessText(String.Format("Partly receved size {0}",CurrentRcvInf.RcvdInSessSize)); 
		LogUtil.PutLogTmp(String.Format("Message {0} partly received, blocks received <{1}>, blocks to receive <{2}>",
			    CurrentRcvInf.Fname,CurrentRcvInf.RcvdBlocks,CurrentRcvInf.BlocksToRcv), tmp_RcvUid, 1);
	    return 0;
	}
	//---------------------------------------------
	public void SetProgress(int cnt)
	{
	    // Progress callback handed to native code. It ignores counts of 0 or less and reports cnt
	    // + 1 as bytes and bar value, with -1 for the message count, so 499 shows as 500.
	    if(cnt <= 0)
	    {
		return;
	    }
	    cnt++;
    	    delegUpdateTrStatUncomprMainWnd(-1,cnt,cnt);
	}
	//Decompress full received message into decompress directory
	public void DecomprThread()
	{
	    // Runs on its own thread, started by ReceiveFile. It moves the received file from
	    // TransInDir into the decompress directory, waits until the file can be opened for
	    // writing, then decompresses it with progress reporting. On success it writes the
	    // compressed size into the matching .msg header, deletes the archive and signals
	    // delegOnlineCheckFileRcvd. On failure the archive goes to BadDir. Dropping the last four
	    // characters turns abc.pqz into abc.
	    string short_path = CurrentRcvInf.Fname.Substring(0,CurrentRcvInf.Fname.Length-4);
	    String tmp_path = FilesWork.TryCreateFname(CurrentRcvInf.Fname,msgWork.iniSet.TransDecomprDir);
	    String tmp_name = String.Format("{0}\\{1}",msgWork.iniSet.TransInDir,CurrentRcvInf.Fname);
	    try
	    {
	        System.IO.File.Move(tmp_name, tmp_path);
	    }
	    catch(Exception ex)
	    {
		LogUtil.PutLog(String.Format("ERROR: failed move full received file <{0}> to decompress folder <{1}>, error: <{2}>"
							,tmp_name, tmp_path, ex),1,0);
		RcvdIsDecompr = false;
		return;
	    }
	    string openerr = "";
	    // If the file stays busy, the method gives up and leaves the archive in the decompress
	    // directory.
	    if(FilesWork.TryToOpenForWrite(tmp_path, 20, ref openerr) == false)
	    {	
		LogUtil.PutLog(String.Format("File [{0}] found to uncompress is busy, error: <{1}>",tmp_path,openerr),1,0);
		RcvdIsDecompr = false;
		return;
	    }
	    int cnt = 0;
	    this.delegFirstInitUTrStatUncomprMainWnd(1,-1,-1);
	    this.delegComprProgress = new ComprProgress(SetProgress);
	    // The callback is registered before DecompressToDirPaq, which is called with progress
	    // reporting switched on.
	    SetPtrComprProgress(this.delegComprProgress);
    	    this.MsgToUncompr = 1;
	    cnt = GetSzToUncomprPaq(tmp_path);
    	    this.delegFirstInitUTrStatUncomprMainWnd(-1,cnt,cnt);
	    // The FileInfo is created before decompression, and its Length is read before the archive
	    // is deleted below. That length is the compressed size written into the header.
	    FileInfo fi = new FileInfo(tmp_path);
	    cnt = 0;
	    int ret_code = DecompressToDirPaq(tmp_path, msgWork.iniSet.TransDecomprDir,1);
	    if(ret_code == 1)
	    {
	        cnt++;
	        LogUtil.PutLog(String.Format("Success uncompressed received file <{0}>", CurrentRcvInf.Fname),1,0);
    		//write compressed size to message header
		int fsize = (int)fi.Length;
		string tmp_fname = String.Format("{0}\\{1}.msg",msgWork.iniSet.TransDecomprDir, short_path);
		// The header is looked up in <name>.msg and then in <name>_R.msg; if neither exists, the
		// size is not written.
		if(System.IO.File.Exists(tmp_fname) == false)
		{
		    tmp_fname = String.Format("{0}\\{1}_R.msg",msgWork.iniSet.TransDecomprDir, short_path);
		}
		if(System.IO.File.Exists(tmp_fname) == true)
		{
    	    	    int ret = msgWork.SetMsgCompressedSizeHdrParam(tmp_fname, short_path, fsize);
		    LogUtil.PutLog(String.Format("File <{0}> set compr size {1}, result {2}",tmp_fname,fsize,ret),2,0);
		}
		delegUpdateTrStatUncomprMainWnd(cnt,-1,-1);
		System.IO.File.Delete(tmp_path);
	    }
	    else
	    {
	        LogUtil.PutLog(String.Format("ERROR: Failed to uncompress received file <{0}>, error: <{1}>",
						CurrentRcvInf.Fname,ret_code),1,0);
		string tmp_bad_name = String.Format("{0}\\{1}",msgWork.iniSet.BadDir,CurrentRcvInf.Fname);
		try
		{
		    // The copy overwrites, so an older file of the same name in BadDir is replaced; the
		    // archive is deleted only after the copy.
		    System.IO.File.Copy(tmp_path, tmp_bad_name,true);
		    System.IO.File.Delete(tmp_path);
		}
		catch(Exception ex)
		{
	        LogUtil.PutLog(String.Format("ERROR: Failed copy/delete BAD to uncompress received file <{0}> to BAD folder <{1}>, error: <{2}>",
						tmp_path,tmp_bad_name,ex.Message),1,0);
		}
	        RcvdIsDecompr = false;
		return;
	    }
	    delegOnlineCheckFileRcvd();
	    RcvdIsDecompr = false;
	    return;
	}
	/// <summary>
	/// Closes the stream of the message being received, if there is one, and logs any error instead
	/// of throwing. The reference itself is left in place.
	/// </summary>
	public void TryCloseCurrentRcvFile()
	{
	    if(CurrentRcvInf.Fstream != null)
	    {
		try
		{
		    CurrentRcvInf.Fstream.Close();
		}
		catch(Exception ex)
		{
		    LogUtil.PutLogTmp(String.Format("ERROR: Failed close file of currently receiving message {0}, err: {1}"
					    ,CurrentRcvInf.Fpath, ex.Message),RcvUid,1);
		}
	    }
	}
	//-----Receive new file ----------------
	public int ReceiveFile()
	{
            // Receives one offered file. PrepareToRcvFile settles the start point, ReceiveFileBody
            // reads the data, the result goes to the server, and the server's answer decides what
            // goes into the sync file. Returns a negative code on error, 0 for a partial receive,
            // and 1 when the file is complete or needs no receive. Only a complete file gets a
            // connection record and a decompress thread. Sync data is prepared before
            // PrepareToRcvFile calls into TranspWrk.
            TranspWrk.TrLocalSyncInfArr.Clear();
	    TranspWrk.MakeSndSyncInf();
	    TranspWrk.CurrentRcvInf = this.CurrentRcvInf;
	    int ret = 0;
            ret = PrepareToRcvFile();
	    if(ret < 0)
	    {
		TryCloseCurrentRcvFile();
	        LogUtil.PutTmpToLog(RcvUid);
	        return ret;
            }
            // Code 0 (received in an earlier session) and code 2 (skipped by the local sync check)
            // need no body and count as success.
            if(ret == 0 || ret == 2)
	    {
		TryCloseCurrentRcvFile();
	        LogUtil.PutTmpToLog(RcvUid);
	    	return 1;
	    }
            TranspWrk.RcvdFiles = 0;
	    TranspWrk.InfFilesToRcv = 1;
	    TranspWrk.TranspServiceBytes = 0;
	    LogUtil.PutLogTmp(String.Format("Rcvd mode = {0}, Fsize = {1}, FsizeTotal = {2} ",ret,CurrentRcvInf.Fsize, CurrentRcvInf.FsizeTotal),RcvUid, 0);
	    connDBinf.Status = 10;
	    int ret_body = ReceiveFileBody();
	    if(ret_body < 0)
	    {
		delegOnlineSessText(String.Format("Failed receive message {0}",CurrentRcvInf.Fname)); 
		TryCloseCurrentRcvFile();
		LogUtil.PutLogTmp(String.Format("Writing sync.inf file, add message {0}",CurrentRcvInf.Fname),RcvUid,2);
		// A failed body is recorded with WriteToSync(false), the same call used below when the
		// server's answer is not "1".
		TranspWrk.WriteToSync(false);
		LogUtil.PutTmpToLog(RcvUid);
		return ret_body;
	    }
	    TryCloseCurrentRcvFile();
	    string ret_s = "";
	    // Tells the server whether the body is complete, as "1\x05" or "0\x05". A failed send is
	    // only logged, and the server's answer is still awaited.
	    if(ret_body == 1)
	    {
                ret_s = "1\x05";
	    }
	    else
	    {
                ret_s = "0\x05";
	    }

	    if(TranspWrk.SendCommand(ret_s,TranspWrk.MaxSndTout,true) == false)
	    {
        	LogUtil.PutLogTmp(String.Format("ERROR: failed send to server command: {0}",ret_s),RcvUid,1);
	    }
	    //success receiving file body; try parse service data
	    ret_s = "";
	    int i_ret = TranspWrk.ReceiveCommand(ref ret_s, TranspWrk.MaxRcvTout);
	    if(i_ret <= 0)
	    {
		LogUtil.PutLogTmp("ERROR: failed to receive from server",RcvUid,0);
		delegOnlineSessText(String.Format("Failed receive message {0}",CurrentRcvInf.Fname)); 
	        return -1;
	    }
	    LogUtil.PutLogTmp(String.Format("Received Command: {0}",ret_s),RcvUid,2);
	    Boolean sync_not_comp = false;
	    TranspWrk.RcvdLoginInfArr = new SplitArrayList(ret_s,"\x05");
	    if(TranspWrk.RcvdLoginInfArr.GetCount() < 1)
	    {
		LogUtil.PutLogTmp("ERROR: failed parse received Command, elements < 1",RcvUid,0);
		sync_not_comp = true;
	    }
	    // An answer whose first field is not "1" records the file with WriteToSync(false). A "1"
	    // after a resume (code 3) calls WriteToSync(true) for this file, and a "1" after a fresh
	    // receive writes nothing.
	    if(TranspWrk.RcvdLoginInfArr.GetItem(0) != "1")
	    {
		sync_not_comp = true;
	    }
	    if(sync_not_comp == true)
	    {
		LogUtil.PutLogTmp(String.Format("Writing sync.inf file, add message {0}",CurrentRcvInf.Fname),RcvUid,2);
		TranspWrk.WriteToSync(false);
	    }
	    else
	    {
		if(ret == 3)
		{
		    LogUtil.PutLogTmp(String.Format("Writing sync.inf file after break, remove message {0}",CurrentRcvInf.Fname),RcvUid,2);
		    TranspWrk.WriteToSync(true);
		}
	    }
	    // A partial body returns 0 here, after the sync handling above, so DoRcvSession keeps the
	    // session open.
	    if(ret_body != 1)
	    {
		delegOnlineSessText(String.Format("Failed receive message {0}",CurrentRcvInf.Fname)); 
	        LogUtil.PutTmpToLog(RcvUid);
		return ret_body;
	    }
            //wite to connect db
    	    connDBinf.dateStop = DateTime.Now.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
            dtEnd = DateTime.Now;
    	    // Duration comes from differences of the clock fields. From 10:59:50 to 11:00:05 gives
    	    // 1 hour, -59 minutes and -45 seconds, so 3600 - 3540 - 45 = 15 s.
    	    int hour = dtEnd.Hour - dtStart.Hour;
    	    int min = dtEnd.Minute - dtStart.Minute;
    	    int sec = dtEnd.Second - dtStart.Second;
    	    connDBinf.duration = sec + (min*60) + (hour*60*60);
    	    connDBinf.recvdSize = CurrentRcvInf.RcvdInSessSize;
    	    connDBinf.recvdMsg = 1;
    	    connDBinf.MsgToRcv = 1;
	    //rcvMsgID A5439817:46176:46176:366388
	    string short_ID = CurrentRcvInf.Fname.Substring(0,CurrentRcvInf.Fname.Length-4);
    	    connDBinf.rcvMsgID = String.Format("{0}:{1}:{2}:{3}:{4}", 
			    short_ID, CurrentRcvInf.SyncMode, CurrentRcvInf.StartTransfSz, 
			    CurrentRcvInf.RcvdInSessSize, CurrentRcvInf.Fsize);
    	    WriteConnDB();
	    
	    //parse to uncompress message, start new thread for this
	    this.RcvdIsDecompr = true;
	    ThreadStart tstart = new ThreadStart(DecomprThread);
	    Thread trdParse = new Thread(tstart);
	    trdParse.Start();

	    return 1;
	}
	/// <summary>
	/// Parses the server's answer to an outgoing offer and returns its first field as the mode, or
	/// -1 for fewer than two fields or a bad number. Mode 2 means resume: the second field is the
	/// size the server already has, which must be below Fsize, and BlocksToSend becomes the
	/// remaining size rounded up to whole blocks. CheckFilesInTrOut then treats 1 as already
	/// received, 0 as skip, and any other mode as send.
	/// </summary>
	public int TryParseRcvdReply(string cmd, string RcvUid)
	{
	    //remote need current part of file, try parse received buf; 
	    //	seek local received file to pointer position
	    TranspWrk.RcvdLoginInfArr = new SplitArrayList(cmd,"\x05");
	    int mode = 0;
	    if(TranspWrk.RcvdLoginInfArr.GetCount() < 2)
	    {
		LogUtil.PutLogTmp(String.Format("Receive from remote not correct command: [{0}], elements [{1}] < 2",cmd, TranspWrk.RcvdLoginInfArr.GetCount()),RcvUid,1);
		return -1;
	    }
	    if((mode = TranspWrk.ConvertStrInt(TranspWrk.RcvdLoginInfArr.GetItem(0))) < 0)
	    {
		LogUtil.PutLogTmp(String.Format("ERROR: Failed convert <{0}> to int, mode not extracted",
					    TranspWrk.RcvdLoginInfArr.GetItem(0)),RcvUid,1);
                return -1;
            }
	    if(mode == 2)
	    {
	        if((CurrentSndInf.RcvdSize = TranspWrk.ConvertStrInt(TranspWrk.RcvdLoginInfArr.GetItem(1))) < 0)
                {
                    LogUtil.PutLogTmp(String.Format("ERROR: Failed convert <{0}> to int, start transfer size not extracted",
						TranspWrk.RcvdLoginInfArr.GetItem(1)),RcvUid,1);
                    return -1;
                }
		CurrentSndInf.StartTransfSz = CurrentSndInf.RcvdSize;
		if((CurrentSndInf.Fsize - CurrentSndInf.RcvdSize) <= 0)
		{
		    LogUtil.PutLogTmp(String.Format("ERROR: File [{0}] received partly found in sending array, size received [{1}] > [{2}] size of existing file", CurrentSndInf.Fname,CurrentSndInf.RcvdSize, CurrentSndInf.Fsize), RcvUid, 1);
		    return -1;
		}
		CurrentSndInf.SyncMode = 2;
		// Integer division, rounded up below. With Fsize 10000, RcvdSize 3000 and block size 4096,
		// 7000 / 4096 = 1, and since 7000 > 4096 the count becomes 2.
		int local_blkNo = (CurrentSndInf.Fsize - CurrentSndInf.RcvdSize)/TranspWrk.TransfBlockSize;
		LogUtil.PutLogTmp(String.Format("File [{0}] received partly found in sending array, size to send [{1}], blocks to resend [{2}], blocksz [{3}]",CurrentSndInf.Fname, CurrentSndInf.Fsize - CurrentSndInf.RcvdSize, local_blkNo,TranspWrk.TransfBlockSize), RcvUid, 1);
		//seek to received pointer position in compressed data
		if((CurrentSndInf.Fsize - CurrentSndInf.RcvdSize) > (local_blkNo*TranspWrk.TransfBlockSize))
		{
		    local_blkNo++;
		}
		CurrentSndInf.BlocksToSend = local_blkNo;
		// One zeroed entry per block still to send.
		CurrentSndInf.RcvdBadBlocks = new int[local_blkNo];
		for(int i=0;i<local_blkNo;i++)
		{
		    CurrentSndInf.RcvdBadBlocks[i] = 0;
		}
	    }
	    return mode;
	}
	/// <summary>
	/// Records the sent message id in connDBinf, hands the name without its extension to
	/// delegMoveMsgSent, and deletes the outgoing file if it still exists. It then sends the
	/// next-step reply, whose first field follows del_ok. A failed delete is only logged; the
	/// result is -1 only when the reply cannot be sent.
	/// </summary>
	public int TryDelSentFile(string RcvUid)
	{
	    //delete sent file
	    bool del_ok = true;
	    try
	    {
		string short_name = String.Format("{0}",
			CurrentSndInf.Fname.Substring(0,CurrentSndInf.Fname.Length-4));
                // Fields are id, SyncMode, StartTransfSz, SentSize and the Fsize held in
                // CurrentRcvInf.
                this.connDBinf.sndMsgID = String.Format("{0}:{1}:{2}:{3}:{4}", 
			    short_name, CurrentSndInf.SyncMode, CurrentSndInf.StartTransfSz, 
			    CurrentSndInf.SentSize, this.CurrentRcvInf.Fsize);

		delegMoveMsgSent(short_name);
		//delete file
		if(System.IO.File.Exists(CurrentSndInf.Fpath) == true)
		{
		    System.IO.File.Delete(CurrentSndInf.Fpath);
		}
	        del_ok = true;
	    }
	    catch(Exception ex)
	    {
		LogUtil.PutLogTmp(String.Format("ERROR: file name [{0}], full received, failed to delete, err: [{1}]",
					CurrentSndInf.Fpath, ex.Message),RcvUid,1);
	    }
	    string ret_s = "";
	    if(del_ok == true)
	    {
   	        ret_s = String.Format("1\x05 \x05");
	    }
	    else
	    {
   	        ret_s = String.Format("0\x05 \x05");
	    }
	    LogUtil.PutLogTmp(String.Format("-> [{0}]", ret_s), RcvUid, 1);
	    //send to remote next step command
	    if(TranspWrk.SendCommand(ret_s,TranspWrk.MaxSndTout,true) == false)
	    {
        	LogUtil.PutLogTmp(String.Format("ERROR: failed send to remote command [{0}]",ret_s),RcvUid,1);
                return -1;
	    }
	    return 1;
	}
	/// <summary>
	/// Waits for the server's last word on a sent file. A receive error or a malformed reply gives
	/// -1. A first field of "1" confirms receipt: it sets SyncMode to 6, updates the UI and returns
	/// TryDelSentFile's result. Any other reply, or nothing received, returns ReceiveCommand's
	/// non-negative value, which the caller also treats as done.
	/// </summary>
	public int CloseSendSess(string RcvUid)
	{
	    //do end session
	    string ret_s = "";
	    int ret = TranspWrk.ReceiveCommand(ref ret_s, TranspWrk.MaxRcvTout);
	    LogUtil.PutLogTmp(String.Format("<- [{0}]", ret_s), RcvUid, 1);
	    if(ret < 0)
	    {
        	LogUtil.PutLogTmp(String.Format("ERROR: failed receive from remote, [{0}]",ret),RcvUid,1);
		return -1;
	    }
	    if(ret > 0)
	    {
		TranspWrk.RcvdLoginInfArr = new SplitArrayList(ret_s,"\x05");
		if(TranspWrk.RcvdLoginInfArr.GetCount() < 1)
		{
        	    LogUtil.PutLogTmp(String.Format("Receive from remote not correct command: {0}",ret_s),RcvUid,1);
		    return -1;
		}
		//rcvd confirm 
		if(TranspWrk.RcvdLoginInfArr.GetItem(0) == "1")
		{
                    delegUpdateTrStatMainWnd(0,0,0,1,1,0,0);
                    this.connDBinf.MsgConfirmed = 1;
		    CurrentSndInf.ConfirmSent = true;
		    CurrentSndInf.SyncMode = 6;
		    delegOnlineSessText(String.Format("Server confirmed receipt of message {0}",CurrentSndInf.Fname)); 
		    ret = TryDelSentFile(RcvUid);
		}
	    }
	    return ret;
	}
	/// <summary>
	/// One outgoing cycle, run by DoRcvSession about every 1.1 s. It resets CurrentSndInf and the
	/// connection record, asks TranspWrk for files to send, and offers only the first one. It
	/// returns 1 in four cases: nothing to send, the server already has the file, the server says
	/// skip, or the send and close both succeed. Every other path closes the transfer files, writes
	/// a record only if bytes went out or receipt was confirmed, and returns -1, which ends the
	/// online session.
	/// </summary>
	public int CheckFilesInTrOut()
	{
	    string cmd_buf = "";
	    string RcvUid = UID.GetUID("");
            TranspWrk.Uid = RcvUid;
	    CurrentSndInf = new TransfInf();
	    connDBinf.SessID = RcvUid;
            connDBinf.dateStart = "";
            connDBinf.dateStop = "";
            connDBinf.duration = 0;
            connDBinf.sentSize = 0;
            connDBinf.recvdSize = 0;
            connDBinf.sentMsg = 0;
	    connDBinf.recvdMsg = 0;
            connDBinf.MsgToSend = 0;
	    connDBinf.MsgToRcv = 0;
            connDBinf.sndMsgID = "";
	    connDBinf.rcvMsgID = "";
            connDBinf.Status = 0;
            connDBinf.MsgConfirmed = 0;
	    int hour = 0;
	    int min = 0;
	    int sec = 0;
	    //first need find for any files exist in trOut directory
	    bool exist_files = TranspWrk.CheckFilesToSend(ref cmd_buf);
	    LogUtil.PutLogTmp(String.Format("CheckFilesToSend-> [{0}]",cmd_buf),RcvUid,2);
	    // When the check returns true, cmd_buf holds the offer command sent below.
	    if(exist_files == false)
	    {
		LogUtil.PutTmpToLog(RcvUid);
	        return 1;
	    }
            if(AppIsClosing == false)
	    {
                delegOnlineRcvSndClosed(true, 0);
	    }
            CurrentSndInf = (TranspWrk.TrSndInfArr.GetItem(0));
	    dtStart = DateTime.Now;
	    connDBinf.dateStart = DateTime.Now.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
	    //send lead command
	    LogUtil.PutLogTmp(String.Format("-> [{0}]",cmd_buf),RcvUid,1);
	    delegOnlineSessText(""); 
	    delegOnlineSessText(String.Format("Outgoing message {0}",CurrentSndInf.Fname)); 
    	    if(TranspWrk.SendCommand(cmd_buf,TranspWrk.MaxSndTout,true) == false)
    	    {
        	LogUtil.PutLogTmp(String.Format("ERROR: failed send to remote command [{0}]",cmd_buf),RcvUid,1);
            }
	    else
	    {
    	        string ret_s = "";
    	        int ret = TranspWrk.ReceiveCommand(ref ret_s, TranspWrk.MaxRcvTout);
	        LogUtil.PutLogTmp(String.Format("<- [{0}]", ret_s), RcvUid, 1);
    	        if(ret < 0)
    	        {
        	    LogUtil.PutLogTmp(String.Format("ERROR: failed receive from remote, [{0}]",ret),RcvUid,1);
    	        }
		else
		{
    	            //parse received buffer, set ret to file open mode
                    ret = TryParseRcvdReply(ret_s, RcvUid);
	            if(ret < 0)
	            {
        	        LogUtil.PutLogTmp(String.Format("ERROR: failed parse command [{0}]",ret_s),RcvUid,1);
	            }
	            else if(ret == 1) //this file is full received in previous sessiom
	            {
		        delegOnlineSessText(String.Format("Outgoing message {0} was full sent in previous session",CurrentSndInf.Fname)); 
        	        LogUtil.PutLogTmp(String.Format("Receive from remote <already received> command: [{0}]",ret_s),RcvUid,1);
		        TranspWrk.DoCloseTransfFiles();
		        // If the reply after deleting cannot be sent, this falls through to the failure
		        // path and returns -1.
		        if(TryDelSentFile(RcvUid) >= 0)
		        {
		            TranspWrk.TrSndInfArr.Clear();
	    	            LogUtil.PutTmpToLog(RcvUid);
	    	            return 1;
		        }
	            }
	            else if(ret == 0) //need skip this file from sending
	            {
        	        // The file is neither sent nor deleted; TrSndInfArr is cleared, and returning
        	        // 1 keeps the session running.
        	        LogUtil.PutLogTmp(String.Format("Receive from remote <error> command: [{0}]",ret_s),RcvUid,0);
		        TranspWrk.DoCloseTransfFiles();
		        TranspWrk.TrSndInfArr.Clear();
	                LogUtil.PutTmpToLog(RcvUid);
	                return 1;
	            }
		    else
		    {
	                //prepare and send file parameters 
    	                cmd_buf = String.Format("{0}\x05{1}\x05{2}",ret,(CurrentSndInf.Fsize - CurrentSndInf.RcvdSize),CurrentSndInf.BlocksToSend);
    	                LogUtil.PutLogTmp(String.Format("-> [{0}]",cmd_buf),RcvUid,1);
    	                // The parameters sent are mode, bytes left and block count, such as
    	                // 2\x057000\x052 for the resume example in TryParseRcvdReply.
    	                if(TranspWrk.SendCommand(cmd_buf,TranspWrk.MaxSndTout,true) == false)
    	                {
        	            LogUtil.PutLog(String.Format("ERROR: failed send to remote command [{0}]",cmd_buf),1,0);
    	                }
			else
			{
	                    //update dialog and db 
	                    delegFirstInitTrStatMainWnd(0,0,0,1,CurrentSndInf.Fsize,CurrentSndInf.Fsize);
	                    this.connDBinf.MsgToSend = 1;
                            ret = SendFileBody(RcvUid);
	                    if(ret < 0)
	                    {
        	                LogUtil.PutLogTmp(String.Format("ERROR: failed send message, err: [{0}]",ret),RcvUid,1);
	                    }
			    else
			    {
	                        //wite to connect db
	                        this.connDBinf.sentMsg = 1;
	                        this.connDBinf.sentSize = CurrentSndInf.SentSize;
	                        TranspWrk.DoCloseTransfFiles();
	                        // A non-negative close, including a reply that is not a confirmation,
	                        // counts as a finished send.
	                        if(CloseSendSess(RcvUid) >=0 )
	                        {
                                    this.connDBinf.dateStop = DateTime.Now.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
	                            dtEnd = DateTime.Now;
        	                    hour = dtEnd.Hour - dtStart.Hour;
        	                    min = dtEnd.Minute - dtStart.Minute;
        	                    sec = dtEnd.Second - dtStart.Second;
        	                    this.connDBinf.duration = sec + (min*60) + (hour*60*60);
		                    WriteConnDB();
	                            LogUtil.PutTmpToLog(RcvUid);
	                            TranspWrk.TrSndInfArr.Clear();
		                    return 1;
	                        }
			    }
			}
		    }
		}
	    }
	    TranspWrk.DoCloseTransfFiles();
	    if(this.connDBinf.sentSize > 0 || this.connDBinf.MsgConfirmed == 1)
	    {
                this.connDBinf.dateStop = DateTime.Now.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
	        dtEnd = DateTime.Now;
        	hour = dtEnd.Hour - dtStart.Hour;
        	min = dtEnd.Minute - dtStart.Minute;
        	sec = dtEnd.Second - dtStart.Second;
        	this.connDBinf.duration = sec + (min*60) + (hour*60*60);
		WriteConnDB();
	    }
	    TranspWrk.TrSndInfArr.Clear();
	    LogUtil.PutTmpToLog(RcvUid);
	    return -1;
	}
	//---------------------------------------------
	public int SendFileBody(string RcvUid)
	{
            // Sends CurrentSndInf.BlocksToSend blocks through SendFileBlock from the file stream,
            // starting at RcvdSize when resuming (SyncMode 2). SyncMode 1 returns 1 without
            // sending. After all blocks it sets SyncMode to 5 and returns 1. It returns the
            // negative block result on the first failed block, and -1 on an exception. SentSize
            // counts only bytes sent in this call; StartTransfSz keeps the resume offset.
            TranspWrk.FilesSent = 0;
	    TranspWrk.TotalFilesSentToDevice = 0;
	    TranspWrk.errWhenSndFiles = false;
    	    if(CurrentSndInf.SyncMode == 1)
    	    {
        	LogUtil.PutLogTmp(String.Format("File for sending <{0}>, already was received as in SYNC info, do not send it again",
						CurrentSndInf.Fname),RcvUid,0);
        	return 1;
    	    }
	    try
	    {
	        TranspWrk.BlocksSent = 0;
    		delegOnlineSessText(String.Format("Start sending message {0}, size to send {1}",CurrentSndInf.Fname,CurrentSndInf.Fsize - CurrentSndInf.RcvdSize)); 
		LogUtil.PutLogTmp(String.Format("Start sending file <{0}>, file size <{1}>, size to send <{2}>, blocks to send <{3}>",
				    CurrentSndInf.Fname,CurrentSndInf.Fsize,CurrentSndInf.Fsize - CurrentSndInf.RcvdSize,CurrentSndInf.BlocksToSend), RcvUid, 0);
		CurrentSndInf.StartTransfSz = 0;
		if(CurrentSndInf.SyncMode == 2)
		{
		    CurrentSndInf.StartTransfSz = CurrentSndInf.RcvdSize;
		    // Moves the stream past the bytes the server already has before any block is sent.
		    CurrentSndInf.Fstream.Seek((long)CurrentSndInf.RcvdSize,SeekOrigin.Begin);
    		    delegOnlineSessText(String.Format("Resume sending message {0} from size {1}",CurrentSndInf.Fname,CurrentSndInf.StartTransfSz)); 
		}
		int i,send_size=0,send_size_total=0,ret=0;
		bool doExit = true;
		for(i=0;i<CurrentSndInf.BlocksToSend;i++)
		{
		    ret = TranspWrk.SendFileBlock(CurrentSndInf.Fstream, CurrentSndInf.Fname);
		    if(ret < 0)
		    {
    		    	LogUtil.PutLogTmp(String.Format("Break sending file <{0}>, blocks sent <{1}>",CurrentSndInf.Fname,TranspWrk.BlocksSent), RcvUid, 0);
		        doExit = false;
			break;
		    }
		    send_size += ret;
		    CurrentSndInf.SentSize = send_size;
		    connDBinf.sentSize = send_size;
		    //if update send progress 
		    delegUpdateTrStatMainWnd(0, 0, 0, 0, 0, send_size, send_size);
		    // Uses this object's SndBlockDelay in milliseconds; with 0 or less, blocks go out back
		    // to back.
		    if(SndBlockDelay > 0)
		    {
			Thread.Sleep(SndBlockDelay);
		    }
		}
		if(doExit == true)
		{
		    //if update send progress 
		    delegUpdateTrStatMainWnd(0, 0, 0, 1, 0, send_size, send_size);
		    TranspWrk.FilesSent++;
		    TranspWrk.TotalFilesSentToDevice++;
		    CurrentSndInf.SyncMode = 5;
		    delegOnlineSessText(String.Format("Success sent message {0}",CurrentSndInf.Fname)); 
		    LogUtil.PutLogTmp(String.Format("End sending file <{0}>, sent size <{1}>",CurrentSndInf.Fname,send_size), RcvUid, 0);
		    return(1);
		}
		// Reached only after a failed block. The flag and the text mark the transfer as failed for
		// the caller and the UI.
		TranspWrk.errWhenSndFiles = true;
		delegOnlineSessText(String.Format("Failed sent message {0}",CurrentSndInf.Fname)); 
		LogUtil.PutLogTmp(String.Format("ERROR: failed sending files, files to send <{0}>, files sent <{1}>", 
				    TranspWrk.FilesToSnd, TranspWrk.FilesSent), RcvUid, 0);
		return(ret);
	    }
	    catch(Exception ex)
	    {
		TranspWrk.errWhenSndFiles = true;
		delegOnlineSessText(String.Format("Failed sent message {0}",CurrentSndInf.Fname)); 
		LogUtil.PutLogTmp(String.Format("ERROR: failed sending files, files to send [{0}], files sent [{1}], err: {2}", 
				    	TranspWrk.FilesToSnd, TranspWrk.FilesSent, ex.Message), RcvUid, 0);
		
	    }
	    return -1;
	}
    }
}
