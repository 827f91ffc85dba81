/*
 * Runs a client session against a server over a dial-up modem or a TCP socket and reports progress
 * to the window that started it. InitSession copies a connection profile into a new TranspWrk and
 * builds the login string. The Do... methods then connect, log in, and do one of three jobs:
 * transfer files on two worker threads, fetch a server reply for a preview window, or only test
 * the link. Each local session ends by closing the link, appending a record to a monthly
 * connection file and flushing the session's temporary log. SessionMode selects both where status
 * text goes and which INF fields are sent at login.
 */
namespace TrSess
{
	using System;
	using System.Threading;
	using System.Net;
	using System.Net.Sockets;
	using System.Windows.Forms;
	using System.Data;
	using System.Configuration;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.IO;
	using System.Globalization;
	using scutil;

	/// <summary>
	/// Holds all state for one session. InitSession must run before DoConnectAndLogin or any of
	/// DoSession, DoRemoteMsgHeaders, DoTestSession and DoSpecialSysSession, because it creates
	/// TranspWrk and sets the LogUtil and loginBuf they use.
	/// </summary>
	public class Session
	{
		public static AppSettingsReader configurationAppSettings = new AppSettingsReader();

		// Mode 1 is the transfer session run from the main window.
		public enum SessionModes
		{
			/// <summary>
			/// The other modes (0 and 2 to 11) are used as plain integers in SessionMode rather
			/// than through this enum.
			/// </summary>
			SESS_ALONE=1
		}

		/// <summary>
		/// These callbacks update the main window. For the count and size delegates, callers pass
		/// -1 in every slot they have no value for, as DoSession and DoTransfSessionRemote do.
		/// </summary>
		public delegate void AddStatusTextMainWnd(String Buf);
		public delegate void FirstInitTrStatMainWnd(int MsgToRcv,int BytesToRcv,int progrBarRecvd,int MsgToSnd,int BytesToSnd,int progrBarSent);
		public delegate void UpdateTrStatMainWnd(int MsgRcvd,int BytesRcvd,int progrBarRcvd,int MsgSent,int MsgCfmd,int BytesSent,int progrBarSent);
		public delegate void FirstInitUTrStatUncomprMainWnd(int MsgToUncompr,int BytesToUncompr,int progrBarToUncompr);
		public delegate void UpdateTrStatUncomprMainWnd(int MsgUncomprd,int BytesUncomprd,int progrBarUncomprd);
		public delegate void UpdateConnectionStatus(String Buf);
		public delegate void MoveMsgSent(String ID);
		/// <summary>
		/// Signature of the progress callback handed to native code through SetPtrComprProgress;
		/// SetProgress is the instance method bound to it.
		/// </summary>
		public delegate void ComprProgress(int cnt);

		/// <summary>
		/// Native helpers for the .paq archives: one returns the size to uncompress, one registers
		/// the progress callback and one extracts into a folder. DoUncomprRecvdMessages treats a
		/// DecompressToDirPaq result of 1 as success.
		/// </summary>
		[DllImport("exutil.dll")]
		public static extern int GetSzToUncomprPaq(String fname);
		[DllImport("exutil.dll")]
		public static extern void SetPtrComprProgress(ComprProgress prDeleg);
		[DllImport("exutil.dll")]
		public static extern int DecompressToDirPaq(String archfname,String dst_dir,int getProgress);

		public bool SndDataStarted;
		public bool RcvFilesStarted;
		public int curProtocolTout;
		public bool StopSess;
		public int curSndTout;
		public int isync;

		public bool DoSndTranspInit=true;
		public int RcvBufLen;
		public String DialNum="";
		public int MaxRepairSessions;
		public int SndBlockSz;
		public int TranspServiceBytes;
		public int SndBlockDelay;

		/// <summary>
		/// User, password and INF string joined by the U+0005 character. InitSession writes it and
		/// DoConnectAndLogin sends it unchanged.
		/// </summary>
		private String loginBuf="";
		/// <summary>
		/// Seconds to wait for the modem login prompt. RcvSrvLoginPrompt makes MaxRcvTout*10+1
		/// polls, so the default 10 gives 101 polls.
		/// </summary>
		public int MaxRcvTout=10;
		/// <summary>
		/// TCP send and receive timeouts in seconds; ConnectSocket multiplies the value by 1000 for
		/// the socket options.
		/// </summary>
		public int SocketTCPtimeout=10;
		/// <summary>
		/// Passed as given to the UDP socket's send and receive timeout options, which are measured
		/// in milliseconds.
		/// </summary>
		public int SocketUDPtimeout=10;
		public int RcvCmdTout=10;
		/// <summary>
		/// Seconds DoConnect waits for the modem's answer to the dial string. It makes ten 100 ms
		/// polls per second, so the default 60 gives 600 reads.
		/// </summary>
		public int WaitModemConnectTimeout=60;
		/// <summary>
		/// DoConnect gives up with NO ANSWER once its ring counter reaches this value.
		/// </summary>
		public int MaxNotAnswRings=5;
		/// <summary>
		/// DoConnect and RcvSrvLoginPrompt declare local buffers with this same name, so their COM
		/// port reads do not go into this field.
		/// </summary>
		public byte[] RcvDataBuf=new byte[100000];
		public String SrvIP="";
		public String User="";
		public String Password="";
		public String OutDir="";
		public String InDir="";
		public String LogDir="";
		public String Uid="";
		public int DeviceType;
		public int SrvPort;
		/// <summary>
		/// DoSpecialSysSession fills this with the server's reply. In mode 3 and modes 5 to 11,
		/// InitSession sends it back as the ninth INF field.
		/// </summary>
		public String ServerReplyCmdBuf="";
		public int LogLevel;
		public int MsgToUncompr;
		public int MsgUncomprDone;
		/// <summary>
		/// Supplies the directory settings (iniSet) and the log object that InitSession hands to
		/// the transport.
		/// </summary>
		public Zaldebex.MsgWork msgWork=new Zaldebex.MsgWork();
		public Zaldebex.RadmSockFn radmWork=new Zaldebex.RadmSockFn();
		/// <summary>
		/// InitSession replaces this with the caller's profile. Connect logic reads server name,
		/// port, RAS and modem settings from it, and ConnectToServerByIP writes back the address
		/// that actually connected.
		/// </summary>
		public Zaldebex.ConnectProfile ConnectProfile=new Zaldebex.ConnectProfile(null);
		/// <summary>
		/// Collects one connection record across a session; WriteConnDB appends it to the monthly
		/// file.
		/// </summary>
		public Zaldebex.ConnectDBInf connDBinf=new Zaldebex.ConnectDBInf();
		/// <summary>
		/// Must be set for modes 2 and 3, because AddStatusTxt and DoRemoteMsgHeaders write to it.
		/// </summary>
		public RemotePreview RemPrevWnd;
		/// <summary>
		/// DoTestSession and DoTestSessionRemote create this window; AddStatusTxt writes to it in
		/// mode 0.
		/// </summary>
		public TestConnect TestConnectWnd;
		public scutil.Log LogUtil;
		public sctransp.TransportWork TranspWrk;
		/// <summary>
		/// Set from outside to stop a session. The dial loop in DoConnect and RunDataTransfer poll
		/// it, forward it to TranspWrk.BreakSession, and reset it to false once they have acted on
		/// it.
		/// </summary>
		public bool BreakSess;
		/// <summary>
		/// Error text that goes with InitSession's -1 results.
		/// </summary>
		public String retErr="";
		public int SessionMode;
		public RasWork RasWrk=new RasWork();
		public UpdateConnectionStatus delegUpdateConnectionStatus;
		public MoveMsgSent delegMoveMsgSent;
		public AddStatusTextMainWnd delegAddStatusTextMainWnd;
		public FirstInitTrStatMainWnd delegFirstInitTrStatMainWnd;
		public UpdateTrStatMainWnd delegUpdateTrStatMainWnd;
		public FirstInitUTrStatUncomprMainWnd delegFirstInitUTrStatUncomprMainWnd;
		public UpdateTrStatUncomprMainWnd delegUpdateTrStatUncomprMainWnd;
		/// <summary>
		/// Screen position for the trace window. It is used only when both values are positive, and
		/// the window is placed 100 pixels below Ypos.
		/// </summary>
		public int Xpos;
		public int Ypos;
		/// <summary>
		/// Stamped in DoConnectAndLogin once the link is up; the close-out methods subtract it from
		/// dtEnd field by field.
		/// </summary>
		public DateTime dtStart;
		public DateTime dtEnd;
		/// <summary>
		/// Keeps the delegate given to native code referenced for the life of the session, so the
		/// garbage collector cannot reclaim it while the native side may still call it.
		/// </summary>
		public ComprProgress delegComprProgress;

		public Session()
		{
			
		}

		/// <summary>
		/// Shows a warning box with only an OK button; it is static, so callers need no session
		/// object.
		/// </summary>
		public static void Mbox(String buf)
		{
			MessageBox.Show(buf,"FleetMail",MessageBoxButtons.OK,MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Returns 1 when loginBuf is ready, or -1 with retErr set for an unsupported device type
		/// or a null INF string. The profile's single TransfTimeout becomes both the send and
		/// receive limit. Block size, send delay and CRC are each copied twice: once for the
		/// transfer itself and once for the ...ForOutInf fields.
		/// </summary>
		public int InitSession(ref Zaldebex.ConnectProfile prof)
		{
			ConnectProfile=prof;
			User=ConnectProfile.UserName;
			Password=ConnectProfile.UserPassw;

			// A fresh transport is created on every call, so counters and sockets from an earlier
			// session on this object are not carried over.
			TranspWrk=new sctransp.TransportWork();
			TranspWrk.MaxRcvTout=ConnectProfile.TransfTimeout;
			TranspWrk.MaxSndTout=ConnectProfile.TransfTimeout;
			TranspWrk.TransfMode=SessionMode;
			TranspWrk.MaxRepairSessions=ConnectProfile.TransfMaxRepair;
			TranspWrk.TransfBlockSize=ConnectProfile.TransfBlockSize;
			TranspWrk.BlockSzForOutInf=ConnectProfile.TransfBlockSize;
			TranspWrk.MaxBadBlocks=ConnectProfile.TransfMaxBadBlocks;
			TranspWrk.SndBlockDelay=ConnectProfile.TransfSndBlockDelay;
			TranspWrk.SndBlockDelayForOutInf=ConnectProfile.TransfSndBlockDelay;

			// Any positive TransfUseCRCcheck turns CRC on, and the matching INF flag becomes 1;
			// zero or negative gives 0.
			if(ConnectProfile.TransfUseCRCcheck>0)
			{
				TranspWrk.doCRCcheck=true;
				TranspWrk.DoCRCcheckForOutInf=1;
			}
			else
			{
				TranspWrk.doCRCcheck=false;
				TranspWrk.DoCRCcheckForOutInf=0;
			}

			// The directories come from the ini settings rather than the profile, so every profile
			// shares the same out, in and decompress folders.
			TranspWrk.OutDir=msgWork.iniSet.TransOutDir;
			TranspWrk.InDir=msgWork.iniSet.TransInDir;
			TranspWrk.InToDecompressDir=msgWork.iniSet.TransDecomprDir;
			TranspWrk.DeviceType=ConnectProfile.DeviceType;
			DeviceType=ConnectProfile.DeviceType;
			// A new session id on each call. It keys the temporary log lines, the transport's log
			// output and the SessID field of the connection record.
			Uid=UID.GetID(8);
			TranspWrk.Uid=Uid;
			TranspWrk.LogUtil=msgWork.ULog;
			LogUtil=msgWork.ULog;

			// Only device types 0 (dial number, used by the modem path in DoConnect) and 1 (TCP
			// server IP and port) are accepted. Any other value ends InitSession with -1 before
			// any INF is built.
			if(DeviceType==0)
			{
				TranspWrk.DialNum=ConnectProfile.DialNum;
			}
			else if(DeviceType==1)
			{
				SrvIP=ConnectProfile.ServerIP;
				SrvPort=ConnectProfile.TcpPort;
				TranspWrk.SrvIP=ConnectProfile.ServerIP;
				TranspWrk.SrvPort=ConnectProfile.TcpPort;
				// For TCP the server IP also serves as the transport's device id.
				TranspWrk.DeviceID=ConnectProfile.ServerIP;
			}
			else
			{
				retErr=String.Format("Not supported device type <{0}>",DeviceType);
				return(-1);
			}
			
			String cmdInfBuf="";

			// Mode 1 builds the INF from the queue of files to send, so it loads that queue first.
			// A load error is only reported, and the INF is still built.
			if(SessionMode==1)
			{
				TranspWrk.LoadToSndStruct(true);

				if(TranspWrk.RetErr.Length>0)
				{
					AddStatusTxt(TranspWrk.RetErr);
				}

				cmdInfBuf=TranspWrk.MakeSndInf();
			}
			else if(SessionMode==2 || SessionMode==4 || SessionMode==0)
			{
				// Modes 0, 2 and 4 send a fixed ten-field INF with no file list. For example, mode
				// 2 with block 1024, delay 0, CRC on, 3 bad blocks and 2 repairs gives
				// 2,1024,0,1,3,2,0,0,no,no, joined by U+0005 instead of commas.
				cmdInfBuf=String.Format("{0}\u0005{1}\u0005{2}\u0005{3}\u0005{4}\u0005{5}\u0005{6}\u0005{7}\u0005{8}\u0005{9}",
					TranspWrk.TransfMode,TranspWrk.TransfBlockSize,TranspWrk.SndBlockDelay,
					Convert.ToInt32(TranspWrk.doCRCcheck),
					TranspWrk.MaxBadBlocks,TranspWrk.MaxRepairSessions,0,0,"no","no");
			}
			else if(SessionMode==3 || (SessionMode>=5 && SessionMode<=11))
			{
				// Same layout, but the ninth field carries ServerReplyCmdBuf from an earlier
				// DoSpecialSysSession.
				cmdInfBuf=String.Format("{0}\u0005{1}\u0005{2}\u0005{3}\u0005{4}\u0005{5}\u0005{6}\u0005{7}\u0005{8}\u0005{9}",
					TranspWrk.TransfMode,TranspWrk.TransfBlockSize,TranspWrk.SndBlockDelay,
					Convert.ToInt32(TranspWrk.doCRCcheck),
					TranspWrk.MaxBadBlocks,TranspWrk.MaxRepairSessions,0,0,this.ServerReplyCmdBuf,"no");
			}

			// Only a null from MakeSndInf trips this check. A mode not listed above leaves the
			// buffer empty, and the login string is still built with an empty INF.
			if(cmdInfBuf==null)
			{
				retErr=String.Format("Not constructed INF data");
				return(-1);
			}

			loginBuf=String.Format("{0}\u0005{1}\u0005{2}",User,Password,cmdInfBuf);
			return(1);
		}

		/// <summary>
		/// Parses a semicolon-separated reply, starting at the first occurrence of "login" in any
		/// case; InBuf must contain that word, or Substring receives -1 and throws. Returns the
		/// integer second field (1 means success), -1 when that field is missing or not numeric, or
		/// -2/-3 when the UDP port step fails. For example, LOGIN;1;7001 splits into login, 1 and
		/// 7001, so rslt is 1 and the third item is appended to buf.
		/// </summary>
		public int GetLoginRslt(String InBuf)
		{
			int rslt=-1;
			String str=InBuf.Substring(InBuf.ToLower().IndexOf("login"));
			String buf="";

				SplitArrayList Inlst=new SplitArrayList(str,";");

				// At least three items are needed: the keyword, the result code and the trailing
				// text or port.
				if(Inlst.GetCount()>2)
				{
					String curs=Inlst.GetItem(1);

					if(curs.Length>0)
					{
						// If the conversion fails, rslt stays -1 and buf holds the conversion
						// error; the third item is then appended to that text.
						if(scutil.DataString.ConvertStrToInt(curs,ref rslt,ref buf)==false)
						{
							LogUtil.PutLogTmp(String.Format("Failed convert to int login server reply <{0}>",curs),this.Uid,0);

							if(SessionMode==0)
							{
								AddStatusTxt(String.Format("Failed convert to int login server reply <{0}>",curs));
							}
						}
					}

					buf+=Inlst.GetItem(2);
				}
				else
				{
					buf=String.Format("Not correct login server reply, elements (devided by ;) must be <2>, received <{0}>",Inlst.GetCount());
					LogUtil.PutLogTmp(String.Format("Not correct login server reply, elements (devided by ;) must be <2>, received <{0}>",Inlst.GetCount()),this.Uid,0);

					if(SessionMode==0)
					{
						AddStatusTxt(String.Format("Not correct login server reply, elements (devided by ;) must be <2>, received <{0}>",Inlst.GetCount()));
					}
				}

			if(rslt!=1)
			{
				LogUtil.PutLogTmp(String.Format("Failed login to server, Error: <{0}>",buf),this.Uid,0);
				AddStatusTxt(String.Format("Failed login to server, Error: <{0}>",buf));
			}
			else
			{
				// For UDP the third item is the server's new port. The old socket is closed and
				// replaced by a fresh one aimed at SrvIP and that port.
				if(DeviceType==2)
				{
					if(buf.Length<=0)
					{
						LogUtil.PutLogTmp(String.Format("Error: <failed to find in login buffer UDP port>"),this.Uid,0);
						AddStatusTxt(String.Format("Error: <failed to find in login buffer UDP port>"));
						return(-2);
					}

					// A non-numeric port makes Convert.ToInt32 throw, and this call sits outside
					// the try block below.
					SrvPort=Convert.ToInt32(buf);

					try
					{
						TranspWrk.sockUdp.Close();	
						IPEndPoint udpEndpoint=new IPEndPoint(IPAddress.Parse(SrvIP),SrvPort);
						TranspWrk.sockUdp=new Socket(AddressFamily.InterNetwork,SocketType.Dgram,ProtocolType.Udp);  
						TranspWrk.sockUdp.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.ReceiveTimeout,this.SocketUDPtimeout);
						TranspWrk.sockUdp.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout,this.SocketUDPtimeout);
						TranspWrk.UdpSrvEndPoint=udpEndpoint;
					}
					catch(Exception err)
					{
						LogUtil.PutLogTmp(String.Format("Failed to reconnect UDP new socket, Error: <{0}>",err),this.Uid,0);
						AddStatusTxt(String.Format("Failed to reconnect UDP new socket, Error <{0}>",err.Message));
						return(-3);
					}

					LogUtil.PutLogTmp(String.Format("Reconnected UDP new socket <{0}>",TranspWrk.sockUdp),this.Uid,2);

					// In test mode the client acknowledges the new socket by sending OK through
					// it.
					if(SessionMode==0)
					{
						if(TranspWrk.SendData("OK",null,2,TranspWrk.MaxSndTout,true,false)==false)
						{
							LogUtil.PutLogTmp(String.Format("Failed to send OK for Reconnected UDP new socket"),this.Uid,0);
							AddStatusTxt(String.Format("Failed to send OK for Reconnected UDP new socket, Error: <{0}>",
								TranspWrk.ErrorDescr));
							return(-2);
						}
					}
				}
			}

			return(rslt);
		}

		/// <summary>
		/// Routes status text by SessionMode: 1 to the main window delegate, 2 and 3 to the preview
		/// window, 0 to the test window, and 4 to 11 to the connection status delegate. Any other
		/// mode drops the text. The delegate or window for the current mode must already be set.
		/// </summary>
		public void AddStatusTxt(String buf)
		{
			if(SessionMode==1)
			{
				delegAddStatusTextMainWnd(buf);
			}
			else if(SessionMode==2 || SessionMode==3)
			{
				RemPrevWnd.AddStatusTxt(buf);
			}
			else if(SessionMode==0)
			{
				TestConnectWnd.AddStatusTxt(buf);
			}
			else if(SessionMode>=4 && SessionMode<=11)
			{
				delegUpdateConnectionStatus(buf);
			}
		}

		/// <summary>
		/// Returns every address the name resolves to, as strings. If resolution throws, it returns
		/// an empty array, sets err and reports the error; callers treat an empty array as failure.
		/// </summary>
		public String[] ResolveIpAddr(String Name,ref String err)
		{
			String[] lst=new String[0];

			try
			{
				IPHostEntry hostEntry=Dns.GetHostByName(Name);
				IPAddress[] addr=hostEntry.AddressList;
				lst=new String[addr.Length];

				for(int i=0;i<addr.Length;i++)
				{
					lst[i]=addr[i].ToString();
				}
			}
			catch(Exception expt)
			{
				String buf=String.Format("Failed resolver server name <{0}>. Error: <{1}>",Name,expt.Message);
				err=buf;
				LogUtil.PutLogTmp(buf,this.Uid,0);
				AddStatusTxt(buf);
			}

			return(lst);
		}

		/// <summary>
		/// Opens the transport socket for the current SrvIP and SrvPort. For UDP (type 2) it only
		/// creates the socket and stores the endpoint; for TCP (type 1) it also connects. Returns
		/// false on any exception and for other device types. IPAddress.Parse throws on a host
		/// name, so SrvIP must already hold an address.
		/// </summary>
		public bool ConnectSocket()
		{
			if(DeviceType==2)
			{
				try
				{
					AddStatusTxt(String.Format("Connecting using UDP to IP <{0}>, Port <{1}>",SrvIP,SrvPort));
					IPEndPoint udpEndpoint=new IPEndPoint(IPAddress.Parse(SrvIP),SrvPort);
					TranspWrk.sockUdp=new Socket(AddressFamily.InterNetwork,SocketType.Dgram,ProtocolType.Udp);
					TranspWrk.sockUdp.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.ReceiveTimeout,this.SocketUDPtimeout);
					TranspWrk.sockUdp.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.SendTimeout,this.SocketUDPtimeout);
					TranspWrk.UdpSrvEndPoint=udpEndpoint;
				}
				catch(Exception err)
				{
					LogUtil.PutLogTmp(String.Format("Failed connect to server. Error:{0}",err),this.Uid,0);
					AddStatusTxt(String.Format("Failed connect using UDP to IP <{0}>, Port <{1}>",SrvIP,SrvPort));
					SocketException sckerr=err as SocketException;
					if(sckerr!=null)
						AddStatusTxt(String.Format("ERROR: <{0}>, error code <{1}>",sckerr.Message,sckerr.ErrorCode));
					else
						AddStatusTxt(String.Format("ERROR: <{0}>",err.Message));
					return(false);
				}
			
				AddStatusTxt(String.Format("Success connected using UDP to IP <{0}>, Port <{1}>",SrvIP,SrvPort));
				return(true);	
			}
			else if(DeviceType==1)
			{
				try
				{
					AddStatusTxt(String.Format("Connecting using TCP to IP <{0}>, Port <{1}>",SrvIP,SrvPort));
					IPEndPoint tcpEndpoint=new IPEndPoint(IPAddress.Parse(SrvIP),SrvPort);
					TranspWrk.sockTcp=new Socket(AddressFamily.InterNetwork,SocketType.Stream,ProtocolType.Tcp);
					// SocketTCPtimeout is in seconds and the options take milliseconds, so 10
					// becomes 10000.
					TranspWrk.sockTcp.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.ReceiveTimeout,this.SocketTCPtimeout*1000);
					TranspWrk.sockTcp.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout,this.SocketTCPtimeout*1000);
					TranspWrk.sockTcp.Connect(tcpEndpoint);
				}
				catch(Exception err)
				{
					LogUtil.PutLogTmp(String.Format("Failed connect to server. Error:{0}",err),this.Uid,0);
					SocketException sckerr=err as SocketException;
					if(sckerr!=null)
						AddStatusTxt(String.Format("ERROR: Failed connect, eror: <{0}>, error code: <{1}>",sckerr.Message,sckerr.ErrorCode));
					else
						AddStatusTxt(String.Format("ERROR: Failed connect, eror: <{0}>",err.Message));
					return(false);
				}

				AddStatusTxt(String.Format("Success connected using TCP to IP <{0}>, Port <{1}>",SrvIP,SrvPort));
				return(true);
			}

			return(false);
		}

		/// <summary>
		/// Tries to open a socket, dialing the RAS entry first when the profile asks for it. With
		/// no configured IP, it resolves ServerName and tries each address in order. With a
		/// configured IP, it tries that first and, on failure, tries the resolved addresses that
		/// differ from it. The first address that connects is written back to the profile, with
		/// socketConnectOK set.
		/// </summary>
		public bool ConnectToServerByIP()
		{
			String buf="";

			// A port of 0 or below fails at once, before any dial or lookup.
			if(SrvPort<1)
			{
				buf=String.Format("Failed connect, error: incorret Port <{0}>",SrvPort);
				AddStatusTxt(buf);
				LogUtil.PutLogTmp(buf,this.Uid,0);
				return(false);
			}

			if(SrvIP.Length<1 && ConnectProfile.ServerName.Length<1)
			{
				buf=String.Format("Failed connect, error: not configured server IP address and Name");
				AddStatusTxt(buf);
				LogUtil.PutLogTmp(buf,this.Uid,0);
				return(false);
			}

			String[] IPs=new String[0];
			String err="";
			int i=0;

			if(ConnectProfile.UseRas==true)
			{
				RasWrk.msgWork=this.msgWork;
				RasWrk.LogUtil=this.LogUtil;
				RasWrk.Uid=this.Uid;

				buf=String.Format("RAS: Try connect with ras entry <{0}>",ConnectProfile.RasProfileName);
				AddStatusTxt(buf);
				LogUtil.PutLogTmp(buf,Uid,0);

				i=RasWrk.StartDial(ConnectProfile.RasProfileName,ref err);

				// StartDial reports success as 1; any other value aborts before a socket is
				// opened.
				if(i!=1)
				{
					buf=String.Format("RAS: ERROR: Failed dial with ras entry <{0}>, error: <{1}>",ConnectProfile.RasProfileName,err);
					AddStatusTxt(buf);
					LogUtil.PutLogTmp(buf,Uid,0);
					return(false);
				}
			}

			if(this.SrvIP.Length<1)
			{
				LogUtil.PutLogTmp("Server IP address not configured, try resolve it",Uid,0);

				if(SessionMode==0)
				{
					AddStatusTxt("Server IP address not configured, try resolve it");
				}

				IPs=ResolveIpAddr(ConnectProfile.ServerName,ref err);

				if(IPs.Length<1)
				{
					buf=String.Format("Failed connect, error: not found any IP addresses by name <{0}>",ConnectProfile.ServerName);
					AddStatusTxt(buf);
					LogUtil.PutLogTmp(buf,Uid,0);
					return(false);
				}

				// SrvIP is overwritten on every attempt because ConnectSocket reads the address
				// from that field.
				for(i=0;i<IPs.Length;i++)
				{
					SrvIP=IPs[i];

					if(ConnectSocket()==true)
					{
						ConnectProfile.ServerIP=SrvIP;
						ConnectProfile.socketConnectOK=true;
						return(true);
					}
				}

				return(false);
			}
			else
			{
				if(ConnectSocket()==true)
					return(true);

				if(ConnectProfile.ServerName.Length>0)
				{
					buf=String.Format("Failed connect configured IP address <{0}>, try resolve name <{1}>",SrvIP,ConnectProfile.ServerName);
					LogUtil.PutLogTmp(buf,Uid,0);

					if(SessionMode==0)
					{
						AddStatusTxt(buf);
					}

					IPs=ResolveIpAddr(ConnectProfile.ServerName,ref err);

					if(IPs.Length<1)
					{
						buf=String.Format("Failed connect, error: not found any IP addresses by name <{0}>",ConnectProfile.ServerName);
						AddStatusTxt(buf);
						LogUtil.PutLogTmp(buf,Uid,0);
						return(false);
					}

					for(i=0;i<IPs.Length;i++)
					{
						SrvIP=IPs[i];

						// A case-insensitive text compare skips the address already tried above;
						// SrvIP started from ConnectProfile.ServerIP in InitSession.
						if(String.Compare(SrvIP,ConnectProfile.ServerIP,true)==0)
						{
							buf=String.Format("Resolved IP <{0}> for name <{1}> same as configured, not try connect.",
								SrvIP,ConnectProfile.ServerName);
							LogUtil.PutLogTmp(buf,Uid,0);

							if(SessionMode==0)
							{
								AddStatusTxt(buf);
							}

							continue;
						}

						if(ConnectSocket()==true)
						{
							ConnectProfile.ServerIP=SrvIP;
							ConnectProfile.socketConnectOK=true;
							// Only this fallback path also updates the record's address; DoConnect
							// stored the configured address before the attempt.
							connDBinf.srvAddress=SrvIP;
							return(true);
						}
					}

					return(false);
				}
				else
					return(false);
			}
		}

		/// <summary>
		/// Waits on the COM port for the text 000009waitlogin, first checking InBuf, which holds
		/// what arrived after the modem's CONNECT line. Text is lowercased and accumulated across
		/// reads, so a prompt split between two reads is still found. Returns false on a read
		/// error, an exception, or after MaxRcvTout*10+1 polls. Only empty reads sleep 100 ms, so
		/// the default 10 allows about ten seconds of silence.
		/// </summary>
		public bool RcvSrvLoginPrompt(String InBuf)
		{
			String CopyBuf="";
			byte[] RcvDataBuf;

			if(InBuf.Length>0)
			{
				CopyBuf=InBuf;
				
				LogUtil.PutLogTmp(String.Format("Try find login prompt in buffer [{0}]",CopyBuf),this.Uid,2);

				// InBuf comes from DoConnect's already lowercased buffer, so this match needs no
				// lowercasing.
				if(CopyBuf.IndexOf("000009waitlogin")>=0)
					return(true);
			}

			for(int i=0;i<=(MaxRcvTout*10);i++)
			{
				try
				{
					int readBytes=200;
					RcvDataBuf=new byte[readBytes];
					// The branches below treat the result as a byte count: 0 means nothing is
					// waiting and a negative value means failure.
					readBytes=TranspWrk.CPort.Read(RcvDataBuf,200);

					if(readBytes<0)
					{
						LogUtil.PutLogTmp(String.Format("ERROR: failed receive loging prompt from server, err: {0}",
							TranspWrk.RetErr),this.Uid,0);
						AddStatusTxt(String.Format("ERROR: failed receive loging prompt from server, err: {0}",
							TranspWrk.RetErr));
						return(false);
					}
					else if(readBytes==0)
					{
						// DoEvents lets the window repaint and handle input during the wait.
						Application.DoEvents();
						Thread.Sleep(100);
						continue;
					}

					String curb=System.Text.Encoding.UTF8.GetString(RcvDataBuf,0,readBytes).ToLower();
					CopyBuf+=curb.ToLower();
					LogUtil.PutLogTmp(String.Format("Try find login prompt in buffer [{0}]",CopyBuf),this.Uid,2);

					if(CopyBuf.IndexOf("000009waitlogin")>=0)
						return(true);
				}
				catch(Exception err)
				{
					LogUtil.PutLogTmp(String.Format("ERROR: failed receive loging prompt from server, err: {0}",
						err.Message),this.Uid,0);
					AddStatusTxt(String.Format("ERROR: failed receive loging prompt from server, err: {0}",
						err.Message));
					return(false);
				}
			}

			LogUtil.PutLogTmp(String.Format("ERROR: failed receive loging prompt from server, timeout [{0}] sec.",
				MaxRcvTout),this.Uid,0);
			AddStatusTxt(String.Format("ERROR: failed receive loging prompt from server, timeout [{0}] sec.",
				MaxRcvTout));
			return(false);
		}

		/// <summary>
		/// Connects according to the device type and records the address in connDBinf. Types 1 and
		/// 2 go through ConnectToServerByIP. Type 0 initializes the modem, dials with ATDT and
		/// reads replies until CONNECT, NO CARRIER, BUSY, NO DIAL TONE or too many RINGING lines
		/// decide the outcome; after CONNECT it waits for the login prompt. Any other type returns
		/// false.
		/// </summary>
		public bool DoConnect()
		{
			if(DeviceType==2 || DeviceType==1)
			{
				connDBinf.srvAddress=ConnectProfile.ServerIP;
				return(ConnectToServerByIP());
			}
			else if(DeviceType==0)
			{
				connDBinf.srvAddress=TranspWrk.DialNum;
				String CmdBuf="ATDT"+TranspWrk.DialNum+"\r\n";
				int readBytes=100;
				byte[] RcvDataBuf=new byte[readBytes];

				TranspWrk.COMport=ConnectProfile.ComPort;
				AddStatusTxt(String.Format("Start initialize modem <{0}>, COM port <{1}>",
					ConnectProfile.Modem,ConnectProfile.ComPort));

				// The key path passed to InitStartModem ends with the profile's modem name.
				String Modem2="SOFTWARE\\DRAMELIX\\FLEETMAIL\\client\\transport\\modems\\"+ConnectProfile.Modem;

				if(TranspWrk.InitStartModem(Modem2)==false)
				{
					LogUtil.PutLogTmp(String.Format("ERROR: failed initialize modem <{0}>, COM port <{1}>",
						ConnectProfile.Modem,ConnectProfile.ComPort),this.Uid,0);
					LogUtil.PutLogTmp(String.Format("ERROR: err: {0}",TranspWrk.RetErr),this.Uid,0);
					AddStatusTxt(String.Format("ERROR: failed initialize modem <{0}>, COM port <{1}>",
						ConnectProfile.Modem,ConnectProfile.ComPort));
					AddStatusTxt(String.Format("ERROR: {0}",TranspWrk.RetErr));
					return(false);
				}

				AddStatusTxt(String.Format("Start dial to <{0}>",TranspWrk.DialNum));
				LogUtil.PutLogTmp(String.Format("Write COM port dial string <{0}>",CmdBuf),this.Uid,2);

				if(TranspWrk.SendData(CmdBuf,null,CmdBuf.Length,TranspWrk.MaxSndTout,false,false)==false)
				{
					LogUtil.PutLogTmp(String.Format("ERROR: failed send dail string <{0}> to COM port, error <{1}>",
						CmdBuf,TranspWrk.RetErr),this.Uid,0);
					AddStatusTxt(String.Format("ERROR: failed send dail string <{0}> to COM port, error <{1}>",
						CmdBuf,TranspWrk.RetErr));
					return(false);
				}

				String CopyBuf="";
				// A short pause gives the modem time to start replying before the first read.
				Thread.Sleep(500);
				int ringCounter=0;

				// With the default 60 seconds at ten polls per second, this loop makes 600 reads.
				for(int i=0;i<(WaitModemConnectTimeout*10);i++)
				{
					readBytes=200;
					RcvDataBuf=new byte[readBytes];
					readBytes=TranspWrk.CPort.Read(RcvDataBuf,200);

					if(readBytes<0)
					{
						LogUtil.PutLogTmp(String.Format("ERROR: failed read COM port reply on dial string <{0}>, error <{1}>",
							CmdBuf,TranspWrk.RetErr),this.Uid,0);
						AddStatusTxt(String.Format("ERROR: failed dail to <{0}>, error <{1}>",DialNum,TranspWrk.RetErr));
						return(false);
					}
					else if(readBytes==0)
					{
						Application.DoEvents();
						Thread.Sleep(100);
						continue;
					}
					else
					{
						Application.DoEvents();
						// Replies are lowercased and appended, so keywords match in any case and
						// across read boundaries.
						String curb=System.Text.Encoding.UTF8.GetString(RcvDataBuf,0,readBytes).ToLower();
						CopyBuf+=curb;
						LogUtil.PutLogTmp(String.Format("Read from COM port <{0}> reply on dial string <{1}>",curb,CmdBuf),this.Uid,2);
						
						// Keywords are searched in a fixed priority, and iBusy takes the position
						// of the first one found. Connect is checked first, so a buffer holding
						// both ringing and connect resolves to connect.
						int iBusy=CopyBuf.IndexOf("connect");

						if(iBusy<0)
						{
							iBusy=CopyBuf.IndexOf("no carrier");
						}
						if(iBusy<0)
						{
							iBusy=CopyBuf.IndexOf("busy");
						}
						if(iBusy<0)
						{
							iBusy=CopyBuf.IndexOf("no dial tone");
						}
						if(iBusy<0)
						{
							iBusy=CopyBuf.IndexOf("ringing");
						}

						if(iBusy>=0)
						{
							String curBufConnect="";
							String AhrSndInfBuf="";
							// The reply line runs from the keyword to the next carriage return,
							// and anything after it goes to RcvSrvLoginPrompt. For example,
							// "connect 9600\r\nxx" gives the line "connect 9600" and the leftover
							// "\nxx".
							int iLastPos=CopyBuf.IndexOf("\r",iBusy);

							if(iLastPos>iBusy)
							{
								curBufConnect=CopyBuf.Substring(iBusy,iLastPos-iBusy);
								AhrSndInfBuf=CopyBuf.Substring(iLastPos+1);
							}
							else
							{
								curBufConnect=CopyBuf.Substring(iBusy);
							}
							
							if(curBufConnect.IndexOf("connect")>=0)
							{
								LogUtil.PutLogTmp(String.Format("read COM port CONNECT string <{0}>",curBufConnect),this.Uid,0);
								AddStatusTxt(String.Format("Success connected to <{0}>",TranspWrk.DialNum));
								AddStatusTxt(String.Format("<{0}>",curBufConnect));
								return(RcvSrvLoginPrompt(AhrSndInfBuf));
							}
							else if(curBufConnect.IndexOf("no carrier")>=0)
							{
								LogUtil.PutLogTmp(String.Format("read COM port NO CARRIER string <{0}>",curBufConnect),this.Uid,0);
								AddStatusTxt(String.Format("Failed to connect to <{0}>. NO CARRIER",
									TranspWrk.DialNum));
								return(false);
							}
							else if(curBufConnect.IndexOf("busy")>=0)
							{
								LogUtil.PutLogTmp(String.Format("read COM port BUSY string <{0}>",curBufConnect),this.Uid,0);
								AddStatusTxt(String.Format("Failed to connect to <{0}>. BUSY",
									TranspWrk.DialNum));
								return(false);
							}
							else if(curBufConnect.IndexOf("no dial tone")>=0)
							{
								LogUtil.PutLogTmp(String.Format("read COM port NO DIAL TONE string <{0}>",curBufConnect),this.Uid,0);
								AddStatusTxt(String.Format("Failed to connect to <{0}>. NO DIAL TONE",
									TranspWrk.DialNum));
								return(false);
							}
							else if(curBufConnect.IndexOf("ringing")>=0)
							{
								AddStatusTxt("RINGING");
								ringCounter++;
							}

							// The ring counter is checked after every recognized reply; with the
							// default 5, reaching five counted RINGING replies ends the call.
							if(ringCounter>=MaxNotAnswRings)
							{
								LogUtil.PutLogTmp(String.Format("maximum <{0}> not answered RING counted, break",
									MaxNotAnswRings),this.Uid,0);
								AddStatusTxt(String.Format("Failed to connect to <{0}>. NO ANSWER",
									TranspWrk.DialNum));
								return(false);
							}

							Application.DoEvents();

							// A user break is noticed only after a recognized reply line, and
							// BreakSess is cleared once it is handled.
							if(BreakSess)
							{
								TranspWrk.BreakSession=true;
								LogUtil.PutLogTmp("ERROR: Session was interrupted by user",this.Uid,0);
								AddStatusTxt("Session was interrupted by user");
								BreakSess=false;
								return(false);
							}

							Thread.Sleep(100);
						}
					}
				}

				// Reached when the whole read budget (600 reads by default) passes without a
				// decision.
				LogUtil.PutLogTmp(String.Format("Failed read COM port CONNECT string, timeout <{0}>, read buf <{1}>",
					WaitModemConnectTimeout,CopyBuf),this.Uid,0);
				AddStatusTxt(String.Format("Failed to connect to <{0}>. Timeout wait CONNECT from modem.",
					TranspWrk.DialNum));
				return(false);
			}


			return(false);
		}

		/// <summary>
		/// Adds the bytes already present before the session (the after-sync totals) to the bytes
		/// moved in it, and sends that total as both the byte count and the progress value. For
		/// example, 4000 bytes synced plus 1500 received shows 5500.
		/// </summary>
		public void UpdateSndRcvStatus()
		{
			int bytesRcvd=0;
			int bytesSent=0;

			if(TranspWrk.TotalSizeToReceiveAfterSync>0)
			{
				bytesRcvd=TranspWrk.TotalSizeToReceiveAfterSync+TranspWrk.TotalSizeReceived;
			}
			else
			{
				bytesRcvd=TranspWrk.TotalSizeReceived;
			}

			if(TranspWrk.TotalSizeToSendAfterSync>0)
			{
				bytesSent=TranspWrk.TotalSizeToSendAfterSync+TranspWrk.TotalSizeSent;
			}
			else
			{
				bytesSent=TranspWrk.TotalSizeSent;
			}

			delegUpdateTrStatMainWnd(TranspWrk.TotalFilesRecvdOK,bytesRcvd,bytesRcvd,TranspWrk.TotalFilesSentToDevice,
				TranspWrk.TotalFilesConfirmSent,bytesSent,bytesSent);
			Application.DoEvents();
		}

		/// <summary>
		/// Watches the sender and receiver threads started by DoSession, polling every 100 ms and
		/// refreshing the status display. Returns 1 when both directions stopped with all files
		/// done, -2 when a thread stopped with files left, and -3 on a user break or when the final
		/// counts differ. The worker threads do the transfer; this loop only reads their flags and
		/// counters.
		/// </summary>
		public int RunDataTransfer()
		{
			bool trerr=false;
			bool qsndEnd=true;
			bool qrcvEnd=true;

			AddStatusTxt(String.Format("Transferring data"));

			// A direction with nothing to do starts out as finished, so the loop waits only for
			// active directions.
			if(TranspWrk.InfFilesToRcv>0)
			{
				qrcvEnd=false;
			}

			if(TranspWrk.FilesToSnd>0)
			{
				qsndEnd=false;
			}

			do
			{
				// An error found in one pass is acted on at the top of the next pass, after the
				// status refresh below.
				if(trerr)
				{
					TranspWrk.SendFilesWorking=false;
					TranspWrk.RcvFilesWorking=false;
					LogUtil.PutLogTmp(String.Format("ERROR: Error during data transfer session, break it, files received <{0}>, files sent <{1}>",
						TranspWrk.RcvdFiles,TranspWrk.FilesSent),this.Uid,0);
					return(-2);
				}

				Application.DoEvents();

				if(BreakSess)
				{
					TranspWrk.BreakSession=true;
					LogUtil.PutLogTmp(String.Format("ERROR: Session was interrupted by user during data transfer session, break it, files received <{0}>, files sent <{1}>",
						TranspWrk.RcvdFiles,TranspWrk.FilesSent),this.Uid,0);
					AddStatusTxt("Session was interrupted by user");

					// Gives the sender up to MaxSndTout+5 polls of 100 ms to notice BreakSession
					// and stop; with 30 that is 35 polls, or 3.5 seconds. The receiver gets the
					// same treatment below.
					for(int cstop=0;cstop<(TranspWrk.MaxSndTout+5);cstop++)
					{
						if(TranspWrk.SendFilesWorking==false)
							break;

						Thread.Sleep(100);
					}

					for(int cstop=0;cstop<(TranspWrk.MaxRcvTout+5);cstop++)
					{
						if(TranspWrk.RcvFilesWorking==false)
							break;

						Thread.Sleep(100);
					}

					BreakSess=false;
					return(-3);
				}

				Thread.Sleep(100);


				// A worker that stopped while its file count is still short is treated as failed.
				if(TranspWrk.RcvFilesWorking==false && TranspWrk.InfFilesToRcv>0 &&
					TranspWrk.InfFilesToRcv>TranspWrk.RcvdFiles)
				{
					trerr=true;
				}
				
				if(TranspWrk.SendFilesWorking==false && TranspWrk.FilesToSnd>0 &&
					TranspWrk.FilesToSnd>TranspWrk.FilesSent)
				{
					trerr=true;
				}

				if(TranspWrk.InfFilesToRcv>0 && TranspWrk.RcvFilesWorking==false)
				{
					qrcvEnd=true;
				}

				if(TranspWrk.FilesToSnd>0 && TranspWrk.SendFilesWorking==false)
				{
					qsndEnd=true;
				}
				
				UpdateSndRcvStatus();
			}
			while(!qsndEnd || !qrcvEnd);

			// Success needs exact equality in both directions, so a direction with fewer files
			// done returns -3.
			if(TranspWrk.InfFilesToRcv==TranspWrk.RcvdFiles && TranspWrk.FilesToSnd==TranspWrk.FilesSent)
			{
				LogUtil.PutLogTmp(String.Format("Success end data transfer session, files received <{0}>, files sent <{1}>",
					TranspWrk.RcvdFiles,TranspWrk.FilesSent),this.Uid,1);
			}
			else
			{
				LogUtil.PutLogTmp(String.Format("End data transfer session, files to recive <{0}>, received <{1}>, files to send <{2}>, sent <{3}>",
					TranspWrk.InfFilesToRcv,TranspWrk.RcvdFiles,
					TranspWrk.FilesToSnd,TranspWrk.FilesSent),this.Uid,1);

				return(-3);
			}

			return(1);
		}

		/// <summary>
		/// Closes a session that failed before any transfer. It hangs up RAS, flushes the temporary
		/// log, fills the record with the given status and the transport's byte totals, closes the
		/// COM port, frees transport state and writes the record. Callers pass 1 when
		/// DoConnectAndLogin returned -1 and 2 for its other failures.
		/// </summary>
		public void DoCloseFailedSess(int stat)
		{
			if(ConnectProfile.UseRas == true)
			{
				RasWrk.HangUp();
			}
			LogUtil.PutLogTmp(String.Format("Session failed to complete"),Uid,1);
			LogUtil.PutTmpToLog(Uid);
			connDBinf.Status=stat;
			connDBinf.dateStop=DateTime.Now.ToString("dd.MM.yyyy HH:mm",
				CultureInfo.InvariantCulture);
			dtEnd=DateTime.Now;
			// Duration is built from the differences of the hour, minute and second fields. From
			// 10:59:50 to 11:00:05 that gives 1*3600 - 59*60 - 45 = 15 seconds.
			int dth=dtEnd.Hour-dtStart.Hour;
			int dtm=dtEnd.Minute-dtStart.Minute;
			int dts=dtEnd.Second-dtStart.Second;
			
			// Status 1 follows a -1 from DoConnectAndLogin, which a failed connect returns before
			// dtStart is stamped, so duration is computed only for status 2 and up.
			if(stat>1)
			{
				connDBinf.duration=(dts+dtm*60+dth*3600);
			}

			connDBinf.sentSize=TranspWrk.TotalSentToDevice;
			connDBinf.recvdSize=TranspWrk.TotalRecvdFromDevice;

			if(TranspWrk.CPort!=null)
			{
				TranspWrk.CPort.Close();
			}
			TranspWrk.FreeParams();
			WriteConnDB();
		}

		/// <summary>
		/// Finishes the record after a session. It stores duration and stop time, moves each fully
		/// received file from the in folder to the decompress folder, counts sent and confirmed
		/// messages, reports each confirmed one through delegMoveMsgSent, builds the per-message
		/// lists and writes the record. Callers set connDBinf.Status before calling.
		/// </summary>
		public void ProcessSentRcvdMsgID()
		{
			dtEnd=DateTime.Now;
			int dth=dtEnd.Hour-dtStart.Hour;
			int dtm=dtEnd.Minute-dtStart.Minute;
			int dts=dtEnd.Second-dtStart.Second;
			connDBinf.duration=(dts+dtm*60+dth*3600);

			LogUtil.PutLogTmp(String.Format("Start ProcessSentRcvdMsgID, in ToRcv array elements [{0}], in ToSnd array elements [{1}]",
				TranspWrk.TrRcvInfArr.GetCount(),TranspWrk.TrSndInfArr.GetCount()),Uid,2);

			for(int i=0;i<TranspWrk.TrRcvInfArr.GetCount();i++)
			{
				sctransp.TransfInf curinf=TranspWrk.TrRcvInfArr.GetItem(i);
				// The message id is the file name without its last four characters, so every name
				// must be at least four characters long.
				String curID=curinf.Fname.Substring(0,curinf.Fname.Length-4);
				LogUtil.PutLogTmp(String.Format("In ToRcv element [{0}], Full received [{1}]",curID,curinf.FullReceivedToDisk),Uid,2);

				if(curinf.FullReceivedToDisk==1)
				{
					connDBinf.recvdMsg++;
					// TryCreateFname picks the destination name in the decompress folder. A failed
					// move is reported, but the message still counts as received.
					String DestFileName=scutil.FilesWork.TryCreateFname(curinf.Fname,msgWork.iniSet.TransDecomprDir);
					String SourceFileName=String.Format("{0}\\{1}",msgWork.iniSet.TransInDir,curinf.Fname);

					try
					{
						File.Move(SourceFileName,DestFileName);
					}
					catch(Exception err)
					{
						LogUtil.PutLogTmp(String.Format("ERROR: failed move full received file <{0}> to decompress folder <{1}>, error: <{2}>",
							SourceFileName,DestFileName,err),Uid,0);
						AddStatusTxt(String.Format("ERROR: failed move full received file <{0}> to decompress folder <{1}>, error: <{2}>",
							SourceFileName,DestFileName,err));
					}
				}

				// Each entry is id:SyncMode:StartTransfSz:RcvdInSessSize:Fsize, with entries
				// joined by |. Two files, for example, give m1:5:0:300:300|m2:6:100:200:300.
				if(connDBinf.rcvMsgID.Length<1)
				{
					connDBinf.rcvMsgID+=String.Format("{0}:{1}:{2}:{3}:{4}",curID,curinf.SyncMode,
						curinf.StartTransfSz,curinf.RcvdInSessSize,curinf.Fsize);
				}
				else
				{
					connDBinf.rcvMsgID+=String.Format("|{0}:{1}:{2}:{3}:{4}",curID,curinf.SyncMode,
						curinf.StartTransfSz,curinf.RcvdInSessSize,curinf.Fsize);
				}
			}

			for(int i=0;i<TranspWrk.TrSndInfArr.GetCount();i++)
			{
				sctransp.TransfInf curinf=TranspWrk.TrSndInfArr.GetItem(i);
				String curID=curinf.Fname.Substring(0,curinf.Fname.Length-4);
				LogUtil.PutLogTmp(String.Format("In ToSnd element [{0}], ConfirmSent [{1}], SyncMode [{2}]",
					curID,curinf.ConfirmSent,curinf.SyncMode),Uid,2);

				// SyncMode 1 entries never add to sentMsg; otherwise mode 5 always counts, and
				// mode 6 counts only if it sent bytes. Confirmation is counted in every mode.
				if(curinf.SyncMode!=1)
				{
					if(curinf.SyncMode==5 || (curinf.SyncMode==6 && curinf.SentSize>0))
					{
						connDBinf.sentMsg++;
					}

					if(curinf.ConfirmSent==true)
					{
						connDBinf.MsgConfirmed++;
						// delegMoveMsgSent receives the bare id, the same form
						// DoTransfSessionRemote passes it.
						delegMoveMsgSent(curID);
					}
				}
				else
				{
					if(curinf.ConfirmSent==true)
					{
						connDBinf.MsgConfirmed++;
						delegMoveMsgSent(curID);
					}
				}

				if(connDBinf.sndMsgID.Length<1)
				{
					connDBinf.sndMsgID+=String.Format("{0}:{1}:{2}:{3}:{4}",curID,curinf.SyncMode,
						curinf.StartTransfSz,curinf.SentSize,curinf.Fsize);
				}
				else
				{
					connDBinf.sndMsgID+=String.Format("|{0}:{1}:{2}:{3}:{4}",curID,curinf.SyncMode,
						curinf.StartTransfSz,curinf.SentSize,curinf.Fsize);
				}
			}

			connDBinf.sentSize=TranspWrk.TotalSentToDevice;
			connDBinf.recvdSize=TranspWrk.TotalRecvdFromDevice;
			connDBinf.dateStop=DateTime.Now.ToString("dd.MM.yyyy HH:mm",
				CultureInfo.InvariantCulture);
			WriteConnDB();
			LogUtil.PutLogTmp("End ProcessSentRcvdMsgID",Uid,2);
		}

		/// <summary>
		/// Appends the record as 17 tab-separated fields ending in CRLF to LogDir\yyyyMM.con in
		/// UTF-8, so each month gets its own file. A write failure is only logged, and the record
		/// is not retried.
		/// </summary>
		public void WriteConnDB()
		{
			String fname=String.Format("{0}\\{1}.con",msgWork.iniSet.LogDir,
				DateTime.Now.ToString("yyyyMM",CultureInfo.InvariantCulture));
			String wbuf=String.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\t{12}\t{13}\t{14}\t{15}\t{16}\r\n",
				connDBinf.SessID,connDBinf.profile,connDBinf.srvAddress,connDBinf.dateStart,
				connDBinf.dateStop,connDBinf.duration,connDBinf.sentSize,connDBinf.recvdSize,
				connDBinf.sentMsg,connDBinf.recvdMsg,connDBinf.MsgToSend,connDBinf.MsgToRcv,
				connDBinf.sndMsgID,connDBinf.rcvMsgID,connDBinf.Status,connDBinf.SessionMode,
				connDBinf.MsgConfirmed);

			try
			{
				StreamWriter sw=new StreamWriter(fname,true,System.Text.Encoding.UTF8);
				sw.Write(wbuf);
				sw.Close();
			}
			catch(Exception err)
			{
				LogUtil.PutLogTmp(String.Format("Failed write connection DB record to file <{0}>, error: <{1}>",fname,err.Message),Uid,1);
			}
		}

		/// <summary>
		/// Called from native code during extraction. Non-positive counts are ignored; otherwise
		/// the count is passed as both bytes and progress, with -1 for the message count.
		/// </summary>
		public void SetProgress(int cnt)
		{
			if(cnt<=0)
				return;

			delegUpdateTrStatUncomprMainWnd(-1,cnt,cnt);
		}

		/// <summary>
		/// Extracts every .paq archive in the decompress folder into the same folder. An archive
		/// that extracts is deleted after its message header receives the compressed size. An
		/// archive that fails is moved to BadDir. Archives still locked are skipped and stay for a
		/// later run. MsgUncomprDone ends up holding the success count.
		/// </summary>
		public void DoUncomprRecvdMessages()
		{
			int nCointUncom=0;
			DirectoryInfo diUncompr=new DirectoryInfo(msgWork.iniSet.TransDecomprDir);
			FileInfo[] UncomprflLst=diUncompr.GetFiles("*.paq");

			if(UncomprflLst.Length<1)
				return;

			delegFirstInitUTrStatUncomprMainWnd(UncomprflLst.Length,-1,-1);
			// Registering the callback once before the loop lets every extraction report progress
			// through SetProgress.
			delegComprProgress=new ComprProgress(this.SetProgress);
			SetPtrComprProgress(delegComprProgress);

			MsgToUncompr=UncomprflLst.Length;

			for(int i=0;i<UncomprflLst.Length;i++)
			{
				FileInfo fi=UncomprflLst[i];
				String buf="";
				String buf_fname=fi.Name;
				// Removing the four characters of .paq leaves the message id.
				buf_fname=buf_fname.Substring(0,buf_fname.Length-4);

				// Archives that stay locked are skipped with a status line and stay in the folder,
				// so they count as not uncompressed.
				if(scutil.FilesWork.TryToOpenForWrite(fi.FullName,20,ref buf)==false)
				{
					LogUtil.PutLogTmp(String.Format("File [{0}] found to uncompress is busy, error: <{1}>",
						fi.FullName,buf),this.Uid,1);
					AddStatusTxt(String.Format("Failed uncompress message ID [{0}], file is busy",buf_fname));
					continue;
				}

				int szUncompr=GetSzToUncomprPaq(fi.FullName);

				delegFirstInitUTrStatUncomprMainWnd(-1,szUncompr,szUncompr);
				// Passes 1 for getProgress. A result of 1 means success; any other value is logged
				// as the error code.
				int i1=DecompressToDirPaq(fi.FullName,msgWork.iniSet.TransDecomprDir,1);

				if(i1==1)
				{
					nCointUncom++;
					LogUtil.PutLogTmp(String.Format("Success uncompressed received file <{0}>",fi.FullName),Uid,1);

					int mszcmpr=(int)fi.Length;

					String msgHdrBuf=String.Format("{0}\\{1}.msg",msgWork.iniSet.TransDecomprDir,buf_fname);

					// The header is id.msg, or id_R.msg when id.msg is absent. If neither exists,
					// the size is not recorded, but the archive is still deleted.
					if(File.Exists(msgHdrBuf)==false)
					{
						msgHdrBuf=String.Format("{0}\\{1}_R.msg",msgWork.iniSet.TransDecomprDir,buf_fname);
					}

					if(File.Exists(msgHdrBuf)==true)
					{
						int i2=msgWork.SetMsgCompressedSizeHdrParam(msgHdrBuf,buf_fname,mszcmpr);
						LogUtil.PutLogTmp(String.Format("File <{0}> set compr size {1}, result {2}",
							msgHdrBuf,mszcmpr,i2),Uid,2);
					}

					delegUpdateTrStatUncomprMainWnd(nCointUncom,-1,-1);
					File.Delete(fi.FullName);
				}
				else
				{
					LogUtil.PutLogTmp(String.Format("ERROR: Failed to uncompress received file <{0}>, error: <{1}>",
						fi.FullName,i1),Uid,1);
					AddStatusTxt(String.Format("Failed uncompress message ID [{0}], error: {1}",
						buf_fname,i1));

					String badbuf=String.Format("{0}\\{1}",msgWork.iniSet.BadDir,fi.Name);

					try
					{
						// Copies with overwrite and then deletes, so an earlier BAD file with the
						// same name is replaced. If either step throws, the archive may stay in
						// place for the next run.
						File.Copy(fi.FullName,badbuf,true);
						File.Delete(fi.FullName);
					}
					catch(Exception err)
					{
						LogUtil.PutLogTmp(String.Format("ERROR: Failed copy/delete BAD to uncompress received file <{0}> to BAD folder <{1}>, error: <{2}>",
							fi.FullName,badbuf,err.Message),Uid,1);
					}
				}
			}

			MsgUncomprDone=nCointUncom;

			if(UncomprflLst.Length==nCointUncom)
			{
				AddStatusTxt("Success uncompressed all received files");
			}
			else
			{
				LogUtil.PutLogTmp(String.Format("Not all files uncompressed. Files to uncompress [{0}], uncompressed [{1}]",
					UncomprflLst.Length,nCointUncom),Uid,1);
				AddStatusTxt("ERROR: Not all files uncompressed");
				AddStatusTxt(String.Format("Files to uncompress [{0}], uncompressed [{1}]",
					UncomprflLst.Length,nCointUncom));
			}
		}

		/// <summary>
		/// Starts the connection record, connects and logs in. Returns -1 when the connect fails,
		/// and -2 when the prompt, send or reply fails or the reply's first field is not 1. On
		/// success, TranspWrk.RcvdLoginInfArr holds the reply fields that ParsRcvdInf and the
		/// preview and system session methods read.
		/// </summary>
		public int DoConnectAndLogin()
		{
			connDBinf.SessionMode=this.SessionMode;
			connDBinf.SessID=this.Uid;
			connDBinf.profile=ConnectProfile.Name;
			connDBinf.dateStart=
				DateTime.Now.ToString("dd.MM.yyyy HH:mm",CultureInfo.InvariantCulture);

			if(DoConnect()==false)
			{
				return(-1);
			}

			if(SessionMode==0 && DeviceType==1)
			{
				AddStatusTxt(String.Format("Socket snd buffer=[{0}]",
					TranspWrk.sockTcp.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer)));
			}

			// Session time starts only once the link is up, so dial and DNS time are not counted
			// in the duration.
			dtStart=DateTime.Now;

			if(DeviceType==2)
			{
				LogUtil.PutLogTmp(String.Format("Success connect to server IP:{0}, Port:{1}, using UDP",SrvIP,SrvPort),Uid,1);
			}
			else if(DeviceType==1)
			{
				LogUtil.PutLogTmp(String.Format("Success connect to server IP:{0}, Port:{1}, using TCP",SrvIP,SrvPort),Uid,1);
			}
			else if(DeviceType==0)
			{
				LogUtil.PutLogTmp(String.Format("Success connect to server dial number:{0}, using MODEM",DialNum),Uid,1);
			}
			else
			{
				return(-1);
			}

			String RcvCmdBuf="";
			int ret=0;

			// Over TCP the server speaks first, so its prompt is read before the login is sent. On
			// the modem path, RcvSrvLoginPrompt has already done this.
			if(DeviceType==1)
			{
				ret=TranspWrk.ReceiveCommand(ref RcvCmdBuf,TranspWrk.MaxRcvTout);

				if(ret<1)
				{
					LogUtil.PutLogTmp("ERROR: failed receive login prompt from server",Uid,0);
					AddStatusTxt(String.Format("Server authentication failed"));
					AddStatusTxt(String.Format("Failed receive login prompt from server"));
					return(-2);
				}
			}

			AddStatusTxt(String.Format("Start server authentication"));

			if(SessionMode==0)
			{
				AddStatusTxt(String.Format("Username: \"{0}\", password: \"{1}\"",
					ConnectProfile.UserName,ConnectProfile.UserPassw));
				AddStatusTxt(String.Format("Try send LOGIN INF to server [{0}]",loginBuf));
			}

			// The logged copy replaces every occurrence of the password text with ***.
			String logLoginBuf=String.IsNullOrEmpty(Password) ? loginBuf : loginBuf.Replace(Password,"***");
			LogUtil.PutLogTmp(String.Format(" -> LOGIN INF [{0}]",logLoginBuf),Uid,1);

			if(TranspWrk.SendCommand(loginBuf,TranspWrk.MaxSndTout,true)==false)
			{
				AddStatusTxt(String.Format("Server authentication failed"));
				AddStatusTxt(String.Format("[{0}]",TranspWrk.RetErr));
				return(-2);
			}

			if(SessionMode==0)
			{
				AddStatusTxt(String.Format("Success sent LOGIN INF to server"));
			}

			if(SessionMode==0)
			{
				AddStatusTxt(String.Format("Try receive reply from server, timeout {0} sec.",TranspWrk.MaxRcvTout));
			}

			// Starts from the prompt text and is passed by ref, so ReceiveCommand can overwrite it
			// with the reply.
			String RcvLoginBuf=RcvCmdBuf;
			ret=TranspWrk.ReceiveCommand(ref RcvLoginBuf,TranspWrk.MaxRcvTout);

			if(ret<1)
			{
				LogUtil.PutLogTmp("ERROR: failed receive login Command",Uid,0);
				AddStatusTxt(String.Format("Server authentication failed"));
				AddStatusTxt(String.Format("Failed receive login reply from server"));
				return(-2);
			}

			LogUtil.PutLogTmp(String.Format(" <- LOGIN INF [{0}]",RcvLoginBuf),Uid,1);

			if(SessionMode==0)
			{
				AddStatusTxt(String.Format("Server login reply: [{0}]",RcvLoginBuf));
			}

			// The reply is split on U+0005: item 0 is the result and item 1 the error text.
			// Preview and system sessions also read item 2 as a compression flag and item 3 as
			// data.
			TranspWrk.RcvdLoginInfArr=new SplitArrayList(RcvLoginBuf,"\u0005");

			if(TranspWrk.RcvdLoginInfArr.GetCount()<2)
			{
				LogUtil.PutLogTmp("ERROR: failed parse received login Command, elements < 2",Uid,0);
				AddStatusTxt(String.Format("Failed read login reply from server, elements < 2"));
				return(-2);
			}

			// Only the exact text 1 passes; any other value fails the login, with item 1 reported
			// as the reason.
			if(TranspWrk.RcvdLoginInfArr.GetItem(0)!="1")
			{
				LogUtil.PutLogTmp(String.Format("Failed login to server, Error: [{0}]",TranspWrk.RcvdLoginInfArr.GetItem(1)),Uid,0);
				AddStatusTxt(String.Format("Failed login to server, Error: [{0}]",TranspWrk.RcvdLoginInfArr.GetItem(1)));
				return(-2);
			}

			AddStatusTxt(String.Format("Server authentication success"));
			return(1);
		}

		/// <summary>
		/// Runs a full transfer session. After login it parses the server INF and reconciles sync
		/// state. If there is nothing to move it closes at once; otherwise it runs sender and
		/// receiver threads, exchanges the end INF and optionally repairs bad CRC blocks. Record
		/// statuses: 1 or 2 for connect or login failure, 3 for transfer, 4 for end INF, 5 for
		/// repair, 6 for the closing word and 10 for success. Returns 1 on success, -1 for a login
		/// failure, -5 for a bad INF, otherwise the last failure code.
		/// </summary>
		public int DoSession()
		{
			LogUtil.PutLogTmp("\t",Uid,1);
			LogUtil.PutLogTmp(String.Format("Start new session using connection profile <{0}>",
				ConnectProfile.Name),Uid,1);
			int retDoConnLog=DoConnectAndLogin();

			// A connect failure (-1) is recorded as status 1 and every other login failure as 2;
			// both return -1.
			if(retDoConnLog!=1)
			{
				if(retDoConnLog==-1)
				{
					DoCloseFailedSess(1);
				}
				else
				{
					DoCloseFailedSess(2);
				}

				return(-1);
			}

			if(TranspWrk.ParsRcvdInf(true)!=1)
			{
				LogUtil.PutLogTmp(String.Format("Failed to parse received INF string from server"),Uid,0);
				AddStatusTxt(String.Format("Failed to parse received INF string from server, Error: <{0}>",
					TranspWrk.RetErr));
				DoCloseFailedSess(2);
				return(-5);
			}
			
			// The file counts and totals read below are taken only after these three calls.
			TranspWrk.CheckRcvdSync();
			TranspWrk.CheckLocalSync();
			TranspWrk.RefreshToRcvStruct();
			LogUtil.PutLogTmp(String.Format("Files to receive {0}, to send {1}",
				TranspWrk.InfFilesToRcv,TranspWrk.FilesToSnd),Uid,2);

			delegFirstInitTrStatMainWnd(TranspWrk.TotalFilesToRcv,TranspWrk.TotalSizeToReceive,TranspWrk.TotalSizeToReceiveAfterSync,
				TranspWrk.FilesToSnd,TranspWrk.TotalSizeToSend,TranspWrk.TotalSizeToSendAfterSync);

			RcvBufLen=0;
			connDBinf.MsgToSend=TranspWrk.FilesToSnd;
			connDBinf.MsgToRcv=TranspWrk.InfFilesToRcv;
			LogUtil.PutLogTmp(String.Format("Files to receive <{0}>, files to send <{1}>",
				TranspWrk.InfFilesToRcv,TranspWrk.FilesToSnd),Uid,1);

			if(TranspWrk.FilesToSnd<=0 && TranspWrk.InfFilesToRcv<=0)
			{
				AddStatusTxt(String.Format("Nothing to send and receive"));
				LogUtil.PutLogTmp("Nothing to send and receive",Uid,1);

				// The close command is sent even when there is nothing to do. A failure to send it
				// is reported, but the session still returns 1.
				if(TranspWrk.SendCommand("close",TranspWrk.MaxSndTout,true)==false)
				{
					AddStatusTxt(String.Format("Failed success complete session, failed send CLOSE"));
					AddStatusTxt(String.Format("[{0}]",TranspWrk.RetErr));
					LogUtil.PutLogTmp(String.Format("ERROR: Failed success complete session, failed send CLOSE, err: [{0}]",
						TranspWrk.RetErr),Uid,1);
				}
				else
				{
					AddStatusTxt(String.Format("Session succesfully completed"));
					LogUtil.PutLogTmp("Session succesfully completed",Uid,1);
				}

				// With nothing to transfer, sync.inf is removed from the in folder; a failure to
				// delete it is only logged.
				String syncBuf=String.Format("{0}\\sync.inf",msgWork.iniSet.TransInDir);

				try
				{
					if(File.Exists(syncBuf)==true)
					{
						File.Delete(syncBuf);
					}
				}
				catch(Exception)
				{
					LogUtil.PutLogTmp(String.Format("ERROR: Failed to remove file name [{0}]",syncBuf),Uid,1);
				}

				if(ConnectProfile.UseRas==true)
				{
					RasWrk.HangUp();
				}

				if(TranspWrk.CPort!=null)
				{
					TranspWrk.CPort.Close();
				}

				connDBinf.Status=10;

				ProcessSentRcvdMsgID();
				
				// Only the confirmed count is passed; -1 goes in every other slot.
				delegUpdateTrStatMainWnd(-1,-1,-1,-1,connDBinf.MsgConfirmed,-1,-1);

				TranspWrk.FreeParams();
				LogUtil.PutTmpToLog(Uid);
				return(1);
			}

			LogUtil.PutLogTmp(String.Format("Start DATA transfer, block size [{0}], block send delay [{1}], do CRC check [{2}], max. repair sessions [{3}], max. BAD blocks [{4}]",
				TranspWrk.TransfBlockSize,TranspWrk.SndBlockDelay,TranspWrk.doCRCcheck,
				TranspWrk.MaxRepairSessions,TranspWrk.MaxBadBlocks),Uid,1);

			if(TranspWrk.FilesToSnd>0 || TranspWrk.InfFilesToRcv>0)
			{
				if(TranspWrk.FilesToSnd>0)
				{
					// The working flags are set true before the threads start, so RunDataTransfer
					// cannot mistake a thread that has not begun for one that has stopped. The
					// one-second sleep below adds further margin.
					TranspWrk.SendFilesWorking=true;
					ThreadStart ThrSndDelg=new ThreadStart(TranspWrk.SendFiles);
					Thread ThrSnd=new Thread(ThrSndDelg);
					ThrSnd.Start();
				}

				if(TranspWrk.InfFilesToRcv>0)
				{
					TranspWrk.RcvFilesWorking=true;
					ThreadStart ThrRcvDelg=new ThreadStart(TranspWrk.RcvFiles);
					Thread ThrRcv=new Thread(ThrRcvDelg);
					ThrRcv.Start();
				}

				Thread.Sleep(1000);

				if(RunDataTransfer()!=1)
				{
					LogUtil.PutLogTmp(String.Format("Failed to success complete send/receive session, error during transfer data"),Uid,0);
					AddStatusTxt(String.Format("Failed to success complete send/receive session, Error: <{0}>",TranspWrk.RetErr));
					retDoConnLog=-1;
					connDBinf.Status=3;
				}
				else
				{
					AddStatusTxt(String.Format("Completing session"));

					// Runs only after a clean transfer and sets status 4 when it fails.
					if(TranspWrk.TryExchangeEndInf(true)!=1)
					{
						LogUtil.PutLogTmp(String.Format("Failed to success exchange INF after send/receive session, error during completing session"),Uid,0);
						AddStatusTxt(String.Format("Failed to success exchange INF after send/receive session, Error: <{0}>",TranspWrk.RetErr));
						retDoConnLog=-1;
						connDBinf.Status=4;
					}
					else
					{
						delegUpdateTrStatMainWnd(-1,-1,-1,TranspWrk.TotalFilesSentToDevice,
							TranspWrk.TotalFilesConfirmSent,-1,-1);

						// Repair is tried only when CRC is on, blocks are left to repair on either
						// side and the repair limit is positive. Whatever the repair returns, the
						// remaining counts are checked again and reported.
						if(TranspWrk.doCRCcheck==true)
						{
							if(TranspWrk.RcvToRepairCnt>0 || TranspWrk.SndToRepairCnt>0)
							{
								if(TranspWrk.InfMaxRepairSessions>0)
								{
									AddStatusTxt(String.Format("Starting repair BAD blocks session"));

									if(TranspWrk.TryRepairSession(true)!=1)
									{
										LogUtil.PutLogTmp(String.Format("Failed to success complete repair session"),Uid,0);
										AddStatusTxt(String.Format("Failed to success complete repair session, Error: <{0}>",
											TranspWrk.ErrorDescr));
										// These codes are kept unless the closing exchange below
										// fails, which sets its own.
										retDoConnLog=-3;
										connDBinf.Status=5;
									}

									if(TranspWrk.RcvToRepairCnt>0 || TranspWrk.SndToRepairCnt>0)
									{
										AddStatusTxt(String.Format("Not all BAD blocks have repaired"));
									}
									else
									{
										AddStatusTxt(String.Format("All BAD blocks have repaired"));
									}

									delegUpdateTrStatMainWnd(TranspWrk.TotalFilesRecvdOK,-1,-1,
										TranspWrk.TotalFilesSentToDevice,TranspWrk.TotalFilesConfirmSent,
										-1,-1);
								}
							}
						}
					}
				}
			}

			// The closing word is read on every path that got past login, including after a failed
			// transfer. The success branch runs only when retDoConnLog is still 1.
			if(TranspWrk.TryRcvEndSessWord()!=1)
			{
				LogUtil.PutLogTmp(String.Format("Failed to success close session, error during completing session"),Uid,0);
				AddStatusTxt(String.Format("Failed to success close session, Error: <{0}>",
					TranspWrk.ErrorDescr));
				retDoConnLog=-4;
				connDBinf.Status=6;
			}
			else if(retDoConnLog==1)
			{
				AddStatusTxt(String.Format("Session succesfully completed"));
				LogUtil.PutLogTmp("Session succesfully completed",Uid,1);

				if(TranspWrk.CPort!=null)
				{
					TranspWrk.CPort.Close();
				}

				if(ConnectProfile.UseRas==true)
				{
					RasWrk.HangUp();
				}

				// On success the transport writes its completion data and the record is finished
				// with status 10. Decompression runs after FreeParams because it reads only the
				// folder, not the transport.
				TranspWrk.WriteCompleteDataInf();
				connDBinf.Status=10;
				ProcessSentRcvdMsgID();
				TranspWrk.FreeParams();

				DoUncomprRecvdMessages();

				LogUtil.PutTmpToLog(Uid);
				return(1);
			}

			if(ConnectProfile.UseRas==true)
			{
				RasWrk.HangUp();
			}

			if(TranspWrk.CPort!=null)
			{
				TranspWrk.CPort.Close();
			}

			TranspWrk.WriteBreakDataInf();
			ProcessSentRcvdMsgID();
			TranspWrk.FreeParams();
			LogUtil.PutTmpToLog(Uid);
			return(retDoConnLog);
		}

		/// <summary>
		/// Fetches a data block sent with the login reply for the preview window. When reply item 2
		/// is 1, item 3 is passed to ReceiveComprCommand to get the data; otherwise item 3 is the
		/// data itself. A short reply leaves the data empty, and the session still closes normally.
		/// The data goes to RemPrevWnd.MsgListBuf; mode 2 loads it as a list and other modes call
		/// doAfterUpdate.
		/// </summary>
		public int DoRemoteMsgHeaders()
		{
			LogUtil.PutLogTmp("\t",Uid,1);
			LogUtil.PutLogTmp(String.Format("Start new remote preview session using connection profile <{0}>",
				ConnectProfile.Name),Uid,1);
			int retDoConnLog=DoConnectAndLogin();

			if(retDoConnLog!=1)
			{
				if(retDoConnLog==-1)
				{
					DoCloseFailedSess(1);
				}
				else
				{
					DoCloseFailedSess(2);
				}

				return(-1);
			}

			int rerr=-1;
			String rbuf="";

			if(TranspWrk.RcvdLoginInfArr.GetCount()<4)
			{
				LogUtil.PutLogTmp(String.Format("ERROR: receive not correct reply from server, elements < 10"),Uid,1);
				AddStatusTxt(String.Format("ERROR: receive not correct reply from server, elements < 10"));
			}
			else
			{
				LogUtil.PutLogTmp(String.Format("reply from server compress mode={0}",
					TranspWrk.RcvdLoginInfArr.GetItem(2)),Uid,2);

				if(((String)TranspWrk.RcvdLoginInfArr.GetItem(2))=="1")
				{
					rerr=TranspWrk.ReceiveComprCommand(ref rbuf,this.TranspWrk.MaxRcvTout,
						TranspWrk.RcvdLoginInfArr.GetItem(3));

					if(rerr<0)
					{
						this.AddStatusTxt(String.Format("ERROR: Failed receive from server, err: {0}",
							this.TranspWrk.RetErr));
					}
				}
				else
				{
					rbuf=TranspWrk.RcvdLoginInfArr.GetItem(3);
				}
			}
	
			if(TranspWrk.SendCommand("close",TranspWrk.MaxSndTout,true)==false)
			{
				AddStatusTxt(String.Format("Failed send CLOSE"));
				AddStatusTxt(String.Format("[{0}]",TranspWrk.RetErr));
				LogUtil.PutLogTmp(String.Format("ERROR: Failed success complete session, failed send CLOSE, err: [{0}]",
					TranspWrk.RetErr),Uid,1);
			}
			else
			{
				AddStatusTxt(String.Format("Session succesfully completed"));
				LogUtil.PutLogTmp(String.Format("Session succesfully completed"),Uid,1);
			}
			
			LogUtil.PutLogTmp(String.Format("Server reply [{0}]",rbuf),Uid,2);

			if(ConnectProfile.UseRas==true)
			{
				RasWrk.HangUp();
			}

			if(TranspWrk.CPort!=null)
			{
				TranspWrk.CPort.Close();
			}

			dtEnd=DateTime.Now;
			int dth=dtEnd.Hour-dtStart.Hour;
			int dtm=dtEnd.Minute-dtStart.Minute;
			int dts=dtEnd.Second-dtStart.Second;
			connDBinf.duration=(dts+dtm*60+dth*3600);
			connDBinf.Status=10;
			connDBinf.sentSize=TranspWrk.TotalSentToDevice;
			connDBinf.recvdSize=TranspWrk.TotalRecvdFromDevice;
			connDBinf.dateStop=DateTime.Now.ToString("dd.MM.yyyy HH:mm",
				CultureInfo.InvariantCulture);
			WriteConnDB();
			// Set before either window call so that the window methods find the text.
			RemPrevWnd.MsgListBuf=rbuf;

			if(SessionMode==2)
			{
				RemPrevWnd.LoadMsgList();
			}
			else
			{
				RemPrevWnd.doAfterUpdate();
			}
			
			LogUtil.PutTmpToLog(Uid);
			TranspWrk.FreeParams();
			return(1);
		}

		/// <summary>
		/// Tests a profile in a new trace window. It connects and logs in, then prints the transfer
		/// parameters as requested and again after parsing the server INF, sends close and writes
		/// the record. AddStatusTxt writes to this window only when SessionMode is 0.
		/// </summary>
		public int DoTestSession()
		{
			LogUtil.PutLogTmp("\t",Uid,1);
			LogUtil.PutLogTmp(String.Format("Start test connection using connection profile <{0}>",
				ConnectProfile.Name),Uid,1);

			TestConnectWnd=new TestConnect();
			TestConnectWnd.Text=String.Format("Trace connection profile - {0}",ConnectProfile.Name);

			if(Xpos>0 & Ypos>0)
			{
				TestConnectWnd.Location=new System.Drawing.Point(this.Xpos,Ypos+100);
			}
			TestConnectWnd.Show();
			
			TestConnectWnd.AddStatusTxt(String.Format("Start connection using connection profile <{0}>",
				ConnectProfile.Name));
			Application.DoEvents();

			int retDoConnLog=DoConnectAndLogin();

			if(retDoConnLog!=1)
			{
				if(retDoConnLog==-1)
				{
					DoCloseFailedSess(1);
				}
				else
				{
					DoCloseFailedSess(2);
				}

				return(-1);
			}

			AddStatusTxt(String.Format(" "));
			AddStatusTxt(String.Format("Requested file transfer parameters:"));
			AddStatusTxt(String.Format("Data block size: [{0}]",TranspWrk.TransfBlockSize));
			AddStatusTxt(String.Format("Data block send delay (sec.): [{0}]",TranspWrk.SndBlockDelay));
			AddStatusTxt(String.Format("Use CRC check: [{0}]",TranspWrk.doCRCcheck));

			// A parse failure is only reported; the test still closes the session and returns 1.
			if(TranspWrk.ParsRcvdInf(true)!=1)
			{
				LogUtil.PutLogTmp(String.Format("Failed to parse received INF string from server"),Uid,0);
				AddStatusTxt(String.Format("Failed to parse received INF string from server, Error: <{0}>",
					TranspWrk.RetErr));
			}
			else
			{
				AddStatusTxt(String.Format(" "));
				AddStatusTxt(String.Format("Apply file transfer parameters:"));
				AddStatusTxt(String.Format("Data block size: [{0}]",TranspWrk.TransfBlockSize));
				AddStatusTxt(String.Format("Data block send delay (sec.): [{0}]",TranspWrk.SndBlockDelay));
				AddStatusTxt(String.Format("Use CRC check: [{0}]",TranspWrk.doCRCcheck));
			}

			if(TranspWrk.SendCommand("close",TranspWrk.MaxSndTout,true)==false)
			{
				AddStatusTxt(String.Format(" "));
				AddStatusTxt(String.Format("Closing sessions failed"));
				AddStatusTxt(String.Format("[{0}]",TranspWrk.RetErr));
			}
			else
			{
				AddStatusTxt(String.Format(" "));
				AddStatusTxt(String.Format("Session complete success"));
				LogUtil.PutLogTmp(String.Format("Session complete success"),Uid,1);
			}

			if(ConnectProfile.UseRas==true)
			{
				RasWrk.HangUp();
			}

			if(TranspWrk.CPort!=null)
			{
				TranspWrk.CPort.Close();
			}

			connDBinf.Status=10;
			ProcessSentRcvdMsgID();

			LogUtil.PutTmpToLog(Uid);
			TranspWrk.FreeParams();
			return(1);
		}

		/// <summary>
		/// Asks the peer reached through radmWork to test the named profile, sending 009 and the
		/// profile name joined by U+0005. Each reply line is then copied into a trace window until
		/// ENDSESS arrives in any case or ReceiveCmd returns zero or less. Returns -1 only when the
		/// send fails.
		/// </summary>
		public int DoTestSessionRemote(String profile)
		{
			String cmdServ=String.Format("009\u0005{0}",profile);
			String rbuf="";
			int rr=radmWork.SendBuf(cmdServ);

			if(rr!=1)
			{
				MessageBox.Show(String.Format("Failed send command to FleetMail Server Light, error: {0}",
					radmWork.retErr),"FleetMail",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return(-1);
			}

			TestConnectWnd=new TestConnect();
			TestConnectWnd.Text=String.Format("Trace connection profile - {0}",profile);

			if(Xpos>0 & Ypos>0)
			{
				TestConnectWnd.Location=new System.Drawing.Point(this.Xpos,Ypos+100);
			}
			TestConnectWnd.Show();
			
			TestConnectWnd.AddStatusTxt("Start connection at FleetMail Server Light");
			TestConnectWnd.AddStatusTxt(String.Format("Connection profile <{0}>",profile));
			Application.DoEvents();

			while(radmWork.ReceiveCmd(ref rbuf)>0)
			{
				TestConnectWnd.AddStatusTxt(rbuf);

				if(String.Compare(rbuf,"ENDSESS",true)==0)
					break;

				rbuf="";
			}

			return(1);
		}

		/// <summary>
		/// Has the peer behind radmWork run a transfer session, sending code 010 with the profile
		/// name, and relays its messages. Lines starting with SESSSTAT in any case are split on
		/// U+0001 and mapped onto the main window's status delegates; other lines go to
		/// AddStatusTxt; ENDSESS ends the loop. Numbers that are not sent stay at their initial
		/// values, mostly -1.
		/// </summary>
		public int DoTransfSessionRemote(String profile)
		{
			String cmdServ=String.Format("010\u0005{0}",profile);
			String rbuf="";
			String strerr="";
			msgWork.ULog.PutLog(String.Format("Start new session through Server Light using connection profile <{0}>",
				ConnectProfile.Name),1);

			int rr=radmWork.SendBuf(cmdServ);

			if(rr!=1)
			{
				MessageBox.Show(String.Format("Failed send command to FleetMail Server Light, error: {0}",
					radmWork.retErr),"FleetMail",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return(-1);
			}

			while(radmWork.ReceiveCmd(ref rbuf)>0)
			{
				if(String.Compare(rbuf,"ENDSESS",true)==0)
				{
					break;
				}
				else if(String.Compare(rbuf,0,"SESSSTAT",0,8,true)==0)
				{
					SplitArrayList pltmp=new SplitArrayList(rbuf,"\u0001");
					int plc=pltmp.GetCount();

					// A status line with fewer than two fields is skipped.
					if(plc<2)
						continue;

					if(pltmp.GetItem(0)=="SESSSTATTOSEND")
					{
						int ft=-1;
						int szt=-1;
						int szs=-1;

						// When the file count field is 0, the count and total size stay -1; the
						// third field is read regardless.
						if(plc>1 && pltmp.GetItem(1)!="0")
						{
							if(scutil.DataString.ConvertStrToInt(pltmp.GetItem(1),ref ft,ref strerr)==false)
								LogUtil.PutLog(String.Format("Failed convert {0} to int, error: {1}",
									pltmp.GetItem(1),strerr),1);
						}

						if(plc>2 && pltmp.GetItem(1)!="0")
						{
							if(scutil.DataString.ConvertStrToInt(pltmp.GetItem(2),ref szt,ref strerr)==false)
								LogUtil.PutLog(String.Format("Failed convert {0} to int, error: {1}",
									pltmp.GetItem(2),strerr),1);
						}

						if(plc>3)
						{
							if(scutil.DataString.ConvertStrToInt(pltmp.GetItem(3),ref szs,ref strerr)==false)
								LogUtil.PutLog(String.Format("Failed convert {0} to int, error: {1}",
									pltmp.GetItem(3),strerr),1);
						}

						delegFirstInitTrStatMainWnd(-1,-1,-1,ft,szt,szs);
					}
					else if(pltmp.GetItem(0)=="SESSSTATTORECV")
					{
						int fr=-1;
						int szrt=-1;
						int szrs=-1;

						if(plc>1)
						{
							if(scutil.DataString.ConvertStrToInt(pltmp.GetItem(1),ref fr,ref strerr)==false)
								LogUtil.PutLog(String.Format("Failed convert {0} to int, error: {1}",
									pltmp.GetItem(1),strerr),1);
						}

						if(plc>2)
						{
							if(scutil.DataString.ConvertStrToInt(pltmp.GetItem(2),ref szrt,ref strerr)==false)
								LogUtil.PutLog(String.Format("Failed convert {0} to int, error: {1}",
									pltmp.GetItem(2),strerr),1);
						}

						if(plc>3)
						{
							if(scutil.DataString.ConvertStrToInt(pltmp.GetItem(3),ref szrs,ref strerr)==false)
								LogUtil.PutLog(String.Format("Failed convert {0} to int, error: {1}",
									pltmp.GetItem(3),strerr),1);
						}

						delegFirstInitTrStatMainWnd(fr,szrt,szrs,-1,-1,-1);
					}
					else if(pltmp.GetItem(0)=="SESSSTATUPDATE")
					{
						int curfl=-1;
						int curszb=-1;
						int curszb2=-1;
						int curfe=1;
						int curszbe=-1;

						if(plc>1)
						{
							if(scutil.DataString.ConvertStrToInt(pltmp.GetItem(1),ref curfe,ref strerr)==false)
								LogUtil.PutLog(String.Format("Failed convert {0} to int, error: {1}",
									pltmp.GetItem(1),strerr),1);
						}

						if(plc>2)
						{
							if(scutil.DataString.ConvertStrToInt(pltmp.GetItem(2),ref curfl,ref strerr)==false)
								LogUtil.PutLog(String.Format("Failed convert {0} to int, error: {1}",
									pltmp.GetItem(2),strerr),1);
						}

						if(plc>3)
						{
							if(scutil.DataString.ConvertStrToInt(pltmp.GetItem(3),ref curszb,ref strerr)==false)
								LogUtil.PutLog(String.Format("Failed convert {0} to int, error: {1}",
									pltmp.GetItem(3),strerr),1);
						}

						if(plc>4)
						{
							if(scutil.DataString.ConvertStrToInt(pltmp.GetItem(4),ref curszbe,ref strerr)==false)
								LogUtil.PutLog(String.Format("Failed convert {0} to int, error: {1}",
									pltmp.GetItem(4),strerr),1);
						}

						if(plc>5)
						{
							if(scutil.DataString.ConvertStrToInt(pltmp.GetItem(5),ref curszb2,ref strerr)==false)
								LogUtil.PutLog(String.Format("Failed convert {0} to int, error: {1}",
									pltmp.GetItem(5),strerr),1);
						}

						// Field order is 1 files received, 2 files sent, 3 confirmed, 4 bytes
						// received and 5 bytes sent; each byte count also fills its progress bar
						// slot.
						delegUpdateTrStatMainWnd(curfe,curszbe,curszbe,curfl,curszb,curszb2,curszb2);
					}
					else if(pltmp.GetItem(0)=="SESSSTATTODECOMPR")
					{
						int decr=-1;
						int sdecr=-1;

						if(plc>1)
						{
							if(scutil.DataString.ConvertStrToInt(pltmp.GetItem(1),ref decr,ref strerr)==false)
								LogUtil.PutLog(String.Format("Failed convert {0} to int, error: {1}",
									pltmp.GetItem(1),strerr),1);
						}

						if(plc>2)
						{
							if(scutil.DataString.ConvertStrToInt(pltmp.GetItem(2),ref sdecr,ref strerr)==false)
								LogUtil.PutLog(String.Format("Failed convert {0} to int, error: {1}",
									pltmp.GetItem(2),strerr),1);
						}

						delegFirstInitUTrStatUncomprMainWnd(decr,sdecr,sdecr);
					}
					else if(pltmp.GetItem(0)=="SESSSTATDECOMPRUPDATE")
					{
						int szuna=-1;
						int szunc=-1;

						if(plc>1)
						{
							if(scutil.DataString.ConvertStrToInt(pltmp.GetItem(1),ref szuna,ref strerr)==false)
								LogUtil.PutLog(String.Format("Failed convert {0} to int, error: {1}",
									pltmp.GetItem(1),strerr),1);
						}

						if(plc>2)
						{
							if(scutil.DataString.ConvertStrToInt(pltmp.GetItem(2),ref szunc,ref strerr)==false)
								LogUtil.PutLog(String.Format("Failed convert {0} to int, error: {1}",
									pltmp.GetItem(2),strerr),1);
						}

						delegUpdateTrStatUncomprMainWnd(szuna,szunc,szunc);
					}
					else if(pltmp.GetItem(0)=="SESSSTATSENTIDUPDATE")
					{
						// The id starts after the 20-character keyword SESSSTATSENTIDUPDATE and
						// its one-character separator, at offset 21.
						String msgid=rbuf.Substring(21);

						delegMoveMsgSent(msgid);
					}
				}
				else
				{
					AddStatusTxt(rbuf);
				}

				Application.DoEvents();
				rbuf="";
			}

			return(1);
		}

		/// <summary>
		/// Logs in only to collect the server's reply data into ServerReplyCmdBuf, then closes the
		/// session and writes the record. It reads reply items 2 and 3 the same way
		/// DoRemoteMsgHeaders does, but keeps the result in the field, which a later InitSession in
		/// mode 3 or modes 5 to 11 sends back in the INF.
		/// </summary>
		public int DoSpecialSysSession()
		{
			LogUtil.PutLogTmp("\t",Uid,1);
			LogUtil.PutLogTmp(String.Format("Start new system session using connection profile [{0}]",
				ConnectProfile.Name),Uid,1);
			int retDoConnLog=DoConnectAndLogin();

			if(retDoConnLog!=1)
			{
				if(retDoConnLog==-1)
				{
					DoCloseFailedSess(1);
				}
				else
				{
					DoCloseFailedSess(2);
				}

				return(-1);
			}

			if(TranspWrk.RcvdLoginInfArr.GetCount()<4)
			{
				LogUtil.PutLogTmp(String.Format("ERROR: receive not correct reply from server, elements < 4"),Uid,1);
				AddStatusTxt(String.Format("ERROR: receive not correct reply from server, elements < 4"));
			}
			else
			{
				LogUtil.PutLogTmp(String.Format("reply from server compress mode={0}",
					TranspWrk.RcvdLoginInfArr.GetItem(2)),Uid,2);

				if(((String)TranspWrk.RcvdLoginInfArr.GetItem(2))=="1")
				{
					// Passing the field by ref stores the received reply directly in it.
					int rerr=TranspWrk.ReceiveComprCommand(ref this.ServerReplyCmdBuf,
						this.TranspWrk.MaxRcvTout,TranspWrk.RcvdLoginInfArr.GetItem(3));

					if(rerr<0)
					{
						this.AddStatusTxt(String.Format("ERROR: Failed receive from server, err: {0}",
							this.TranspWrk.RetErr));
					}
				}
				else
				{
					this.ServerReplyCmdBuf=TranspWrk.RcvdLoginInfArr.GetItem(3);
				}
			}
	
			if(TranspWrk.SendCommand("close",TranspWrk.MaxSndTout,true)==false)
			{
				AddStatusTxt(String.Format("Failed send CLOSE"));
				AddStatusTxt(String.Format("[{0}]",TranspWrk.RetErr));
				LogUtil.PutLogTmp(String.Format("ERROR: Failed success complete session, failed send CLOSE, err: [{0}]",
					TranspWrk.RetErr),Uid,1);
			}
			else
			{
				AddStatusTxt(String.Format("Session succesfully completed"));
				LogUtil.PutLogTmp(String.Format("Session succesfully completed"),Uid,1);
			}
			
			LogUtil.PutLogTmp(String.Format("Server reply [{0}]",this.ServerReplyCmdBuf),Uid,2);

			if(ConnectProfile.UseRas==true)
			{
				RasWrk.HangUp();
			}

			if(TranspWrk.CPort!=null)
			{
				TranspWrk.CPort.Close();
			}

			dtEnd=DateTime.Now;
			int dth=dtEnd.Hour-dtStart.Hour;
			int dtm=dtEnd.Minute-dtStart.Minute;
			int dts=dtEnd.Second-dtStart.Second;
			connDBinf.duration=(dts+dtm*60+dth*3600);
			connDBinf.Status=10;
			connDBinf.sentSize=TranspWrk.TotalSentToDevice;
			connDBinf.recvdSize=TranspWrk.TotalRecvdFromDevice;
			connDBinf.dateStop=DateTime.Now.ToString("dd.MM.yyyy HH:mm",
				CultureInfo.InvariantCulture);
			WriteConnDB();
			LogUtil.PutTmpToLog(Uid);
			TranspWrk.FreeParams();
			return(1);
		}
	}
}
