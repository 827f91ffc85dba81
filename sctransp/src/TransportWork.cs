using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Globalization;
using Microsoft.Win32;
using scutil;

namespace sctransp
{
	/// <summary>
	/// The client side of the transfer protocol over TCP (or a modem line). Every message is a
	/// frame: 6 ASCII digits of payload length, then the payload. Commands are UTF-8 text with
	/// fields split by 0x05; a data block is one frame of file bytes, followed by a big-endian
	/// CRC32 when CRC checking is on. Files go in order, each in blocks of TransfBlockSize from its
	/// resume offset, so both sides know which block comes next; the send and receive workers
	/// share the socket, one writing and one reading.
	/// </summary>
	public class TransportWork
	{
		public int MaxRcvTout;
		public int MaxSndTout;
		public int TransfMode;
		public int MaxRepairSessions;
		public int InfMaxRepairSessions;
		public int TransfBlockSize=1000;
		public int BlockSzForOutInf;
		public int MaxBadBlocks;
		public int SndBlockDelay;
		public int SndBlockDelayForOutInf;
		public bool doCRCcheck;
		public int DoCRCcheckForOutInf;
		public int TranspServiceBytes;
		public String OutDir="";
		public String InDir="";
		public String InToDecompressDir="";
		public int DeviceType;
		public String Uid="";
		public scutil.Log LogUtil;
		public String DialNum="";
		public String SrvIP="";
		public int SrvPort;
		public String DeviceID="";
		public String COMport="";

		public Socket sockTcp;
		public Socket sockUdp;
		public IPEndPoint UdpSrvEndPoint;
		public SerialTransport CPort;

		public volatile bool BreakSession;
		public volatile bool SendFilesWorking;
		public volatile bool RcvFilesWorking;
		public bool errWhenSndFiles;
		bool errWhenRcvFiles;
		public String RetErr="";
		public String ErrorDescr="";

		public int FilesToSnd;
		public int FilesSent;
		public int InfFilesToRcv;
		public int RcvdFiles;
		public int TotalFilesToRcv;
		public int TotalFilesRecvdOK;
		public int TotalFilesSentToDevice;
		public int TotalFilesConfirmSent;
		public int TotalSizeToReceive;
		public int TotalSizeToReceiveAfterSync;
		public int TotalSizeReceived;
		public int TotalSizeToSend;
		public int TotalSizeToSendAfterSync;
		public int TotalSizeSent;
		public int TotalSentToDevice;
		public int TotalRecvdFromDevice;
		public int BlocksSent;
		public int RcvToRepairCnt;
		public int SndToRepairCnt;

		public SplitArrayList RcvdLoginInfArr=new SplitArrayList("","\u0005");
		public TransfInfArray TrSndInfArr=new TransfInfArray();
		public TransfInfArray TrRcvInfArr=new TransfInfArray();
		public TransfInfArray TrLocalSyncInfArr=new TransfInfArray();
		public TransfInf CurrentRcvInf=new TransfInf();

		object wrLock=new object();
		static uint[] crcTab;

		// ------------------------- device and framing -------------------------

		void Log(String buf,int level)
		{
			if(LogUtil!=null)
				LogUtil.PutLogTmp(buf,Uid,level);
		}

		// A timeout of 0 (the profile default) means 30 seconds.
		static int Tout(int sec)
		{
			return(sec>0 ? sec : 30);
		}

		static uint Crc32(byte[] buf,int len)
		{
			if(crcTab==null)
			{
				uint[] t=new uint[256];
				for(uint n=0;n<256;n++)
				{
					uint c=n;
					for(int k=0;k<8;k++)
						c=(c&1)!=0 ? 0xEDB88320u^(c>>1) : c>>1;
					t[n]=c;
				}
				crcTab=t;
			}
			uint crc=0xFFFFFFFFu;
			for(int i=0;i<len;i++)
				crc=crcTab[(crc^buf[i])&0xFF]^(crc>>8);
			return(crc^0xFFFFFFFFu);
		}

		bool DevWrite(byte[] b,int len,int toutSec)
		{
			DateTime end=DateTime.Now.AddSeconds(Tout(toutSec));

			try
			{
				if(DeviceType==0)
				{
					if(CPort==null || !CPort.Write(b,0,len))
					{
						RetErr=CPort==null ? "COM port not opened" : CPort.RetErr;
						return(false);
					}
				}
				else
				{
					// The socket has a 10 ms send timeout, so a full buffer only means "try again".
					for(int off=0;off<len;)
					{
						SocketError se;
						int n=sockTcp.Send(b,off,len-off,SocketFlags.None,out se);

						if(n>0)
							off+=n;
						else if(se!=SocketError.WouldBlock && se!=SocketError.TimedOut && se!=SocketError.Success)
						{
							RetErr=String.Format("Failed send to server, error: {0}",se);
							return(false);
						}
						else if(DateTime.Now>end || BreakSession)
						{
							RetErr=BreakSession ? "Session was interrupted" : "Timeout sending to server";
							return(false);
						}
						else
							Thread.Sleep(5);
					}
				}
			}
			catch(Exception err)
			{
				RetErr=String.Format("Failed send, error: {0}",err.Message);
				return(false);
			}

			Interlocked.Add(ref TotalSentToDevice,len);
			return(true);
		}

		/// <summary>
		/// Reads exactly len bytes. Returns 1, or 0 if nothing at all came within the timeout and
		/// idleOk is set, else -1 with RetErr (timeout, closed link, break).
		/// </summary>
		int DevRead(byte[] b,int len,int toutSec,bool idleOk)
		{
			DateTime end=DateTime.Now.AddSeconds(Tout(toutSec));
			int off=0;

			try
			{
				while(off<len)
				{
					int n=0;

					if(DeviceType==0)
					{
						byte[] t=new byte[len-off];
						n=CPort.Read(t,len-off);
						if(n<0)
						{
							RetErr=CPort.RetErr;
							return(-1);
						}
						Array.Copy(t,0,b,off,n);
					}
					else if(sockTcp.Poll(100000,SelectMode.SelectRead))
					{
						SocketError se;
						n=sockTcp.Receive(b,off,len-off,SocketFlags.None,out se);

						if(n<=0 && se!=SocketError.WouldBlock && se!=SocketError.TimedOut)
						{
							RetErr="Connection closed";
							return(-1);
						}
					}

					if(n>0)
					{
						off+=n;
						Interlocked.Add(ref TotalRecvdFromDevice,n);
						continue;
					}

					if(BreakSession)
					{
						RetErr="Session was interrupted";
						return(-1);
					}

					if(DateTime.Now>end)
					{
						if(off==0 && idleOk)
							return(0);
						RetErr=String.Format("Timeout <{0}> sec. receiving data",Tout(toutSec));
						return(-1);
					}

					if(DeviceType==0)
						Thread.Sleep(50);
				}
			}
			catch(Exception err)
			{
				RetErr=String.Format("Failed receive, error: {0}",err.Message);
				return(-1);
			}

			return(1);
		}

		// Returns the payload length, 0 when no frame came in time, or -1.
		int RcvFrame(ref byte[] data,int toutSec)
		{
			byte[] h=new byte[6];
			int r=DevRead(h,6,toutSec,true);

			if(r<1)
				return(r);

			int len=ConvertStrInt(Encoding.ASCII.GetString(h));

			if(len<0)
			{
				RetErr=String.Format("Incorrect frame header <{0}>",Encoding.ASCII.GetString(h));
				return(-1);
			}

			data=new byte[len];

			if(len>0 && DevRead(data,len,toutSec,false)<1)
				return(-1);

			return(len);
		}

		// One data block: returns the data length (CRC stripped) and sets bad on a CRC mismatch.
		int RcvBlock(ref byte[] data,int toutSec,ref bool bad)
		{
			int n=RcvFrame(ref data,toutSec);

			if(n<1 || !doCRCcheck)
				return(n<1 ? -1 : n);

			n-=4;
			if(n<0)
			{
				RetErr="Data block shorter than its CRC";
				return(-1);
			}

			uint c=(uint)(data[n]<<24 | data[n+1]<<16 | data[n+2]<<8 | data[n+3]);
			bad=c!=Crc32(data,n);
			return(n);
		}

		/// <summary>
		/// Sends text (when data is null) or len bytes of data. frame adds the length header,
		/// addCrc appends the CRC32 of the data.
		/// </summary>
		public bool SendData(String text,byte[] data,int len,int toutSec,bool frame,bool addCrc)
		{
			if(data==null)
			{
				data=Encoding.UTF8.GetBytes(text);
				len=data.Length;
			}

			int hl=frame ? 6 : 0;
			int plen=len+(addCrc ? 4 : 0);
			byte[] b=new byte[hl+plen];

			if(frame)
				Encoding.ASCII.GetBytes(plen.ToString("000000"),0,6,b,0);

			Array.Copy(data,0,b,hl,len);

			if(addCrc)
			{
				uint c=Crc32(data,len);
				for(int i=0;i<4;i++)
					b[hl+len+i]=(byte)(c>>(24-8*i));
			}

			lock(wrLock)
			{
				return(DevWrite(b,b.Length,toutSec));
			}
		}

		public bool SendCommand(String cmd,int toutSec,bool frame)
		{
			return(SendData(cmd,null,0,toutSec,frame,false));
		}

		// Returns the length received, 0 if no command came in time, or -1.
		public int ReceiveCommand(ref String buf,int toutSec)
		{
			byte[] d=null;
			int r=RcvFrame(ref d,toutSec);

			if(r>0)
				buf=Encoding.UTF8.GetString(d);

			return(r);
		}

		/// <summary>
		/// The reply follows the login reply as one frame of deflated UTF-8 text; descr (login
		/// item 3) is its compressed length.
		/// </summary>
		public int ReceiveComprCommand(ref String buf,int toutSec,String descr)
		{
			byte[] d=null;
			int r=RcvFrame(ref d,toutSec);

			if(r<1)
				return(-1);

			if(r!=ConvertStrInt(descr))
			{
				RetErr=String.Format("Compressed reply size <{0}> differs from announced <{1}>",r,descr);
				return(-2);
			}

			try
			{
				MemoryStream ms=new MemoryStream();
				using(DeflateStream ds=new DeflateStream(new MemoryStream(d),CompressionMode.Decompress))
					ds.CopyTo(ms);
				buf=Encoding.UTF8.GetString(ms.ToArray());
			}
			catch(Exception err)
			{
				RetErr=String.Format("Failed uncompress reply, error: {0}",err.Message);
				return(-3);
			}

			return(buf.Length);
		}

		// Receives one block frame into buf: the bytes received, or -1.
		public int ReceiveData_1(ref byte[] buf,int size,int toutSec)
		{
			byte[] d=null;
			bool bad=false;
			int n=RcvBlock(ref d,toutSec,ref bad);

			if(n<0 || bad || n>buf.Length)
			{
				RetErr=n<0 ? RetErr : String.Format("Bad data block of <{0}> bytes",n);
				return(-1);
			}

			Array.Copy(d,buf,n);
			return(n);
		}

		// Reads and sends one block of the file: the bytes sent, or -1.
		public int SendFileBlock(Stream fs,String fname)
		{
			byte[] buf=new byte[TransfBlockSize];
			int n=fs.Read(buf,0,TransfBlockSize);

			if(n<=0)
			{
				RetErr=String.Format("File <{0}> is shorter than announced",fname);
				return(-1);
			}

			if(!SendData(null,buf,n,MaxSndTout,true,doCRCcheck))
				return(-1);

			BlocksSent++;
			return(n);
		}

		public int ConvertStrInt(String s)
		{
			int v;
			return(Int32.TryParse(s.Trim(),NumberStyles.None,CultureInfo.InvariantCulture,out v) ? v : -1);
		}

		/// <summary>
		/// Opens COMport with the modem settings under HKLM\regKey (as the modem dialog writes
		/// them) and sends the init string.
		/// </summary>
		public bool InitStartModem(String regKey)
		{
			try
			{
				RegistryKey k=Registry.LocalMachine.OpenSubKey(regKey);

				if(k==null)
				{
					RetErr=String.Format("Modem not configured <{0}>",regKey);
					return(false);
				}

				int par=Convert.ToInt32(k.GetValue("Parity",0));
				CPort=new SerialTransport();

				// The dialog stores the index of None, Even, Odd.
				if(!CPort.Open(COMport,Convert.ToInt32(k.GetValue("BaudRate",0)),Convert.ToInt32(k.GetValue("ByteSize",0)),
					par==1 ? Parity.Even : par==2 ? Parity.Odd : Parity.No,(StopBits)Convert.ToInt32(k.GetValue("StopBits",0)),
					Convert.ToInt32(k.GetValue("FlowControl",0))))
				{
					RetErr=CPort.RetErr;
					CPort=null;
					return(false);
				}

				String init=(String)k.GetValue("InitString","");
				k.Close();

				if(init.Length>0 && !SendData(init+"\r\n",null,0,MaxSndTout,false,false))
					return(false);

				Thread.Sleep(500);
				byte[] tmp=new byte[200];
				while(CPort.Read(tmp,200)>0);
				return(true);
			}
			catch(Exception err)
			{
				RetErr=String.Format("Failed initialize modem, error: {0}",err.Message);
				return(false);
			}
		}

		public void FreeParams()
		{
			DoCloseTransfFiles();

			try
			{
				if(sockTcp!=null)
				{
					sockTcp.Shutdown(SocketShutdown.Both);
					sockTcp.Close();
				}
			}
			catch(Exception)
			{
			}

			try
			{
				if(sockUdp!=null)
					sockUdp.Close();
			}
			catch(Exception)
			{
			}

			if(CPort!=null)
				CPort.Close();

			sockTcp=null;
			sockUdp=null;
			CPort=null;
		}

		// ------------------------- file lists and sync -------------------------

		int Blocks(int size)
		{
			return((size+TransfBlockSize-1)/TransfBlockSize);
		}

		static String[] Items(String s)
		{
			return(s.Length<1 || s=="no" ? new String[0] : s.Split('\u0001'));
		}

		static String Join(String acc,String item)
		{
			return(acc.Length>0 ? acc+"\u0001"+item : item);
		}

		static TransfInf Find(TransfInfArray arr,String name)
		{
			for(int i=0;i<arr.GetCount();i++)
				if(arr.GetItem(i).Fname==name)
					return(arr.GetItem(i));
			return(null);
		}

		String SyncPath()
		{
			return(Path.Combine(InDir,"sync.inf"));
		}

		// Bytes of a received file that are good from its start: up to the first bad or missing block.
		int GoodSize(TransfInf t)
		{
			int g=t.RcvdBlocks;
			for(int b=0;b<g;b++)
				if(t.RcvdBadBlocks[b]!=0)
					g=b;
			return(Math.Min(t.FsizeTotal,t.StartTransfSz+g*TransfBlockSize));
		}

		// Loads OutDir\*.paq, in name order, as the files to send.
		public void LoadToSndStruct(bool log)
		{
			RetErr="";
			TrSndInfArr.Clear();
			FilesToSnd=0;
			TotalSizeToSend=0;

			try
			{
				FileInfo[] fl=new DirectoryInfo(OutDir).GetFiles("*.paq");
				Array.Sort(fl,(a,b)=>String.CompareOrdinal(a.Name,b.Name));

				foreach(FileInfo fi in fl)
				{
					TransfInf t=new TransfInf();
					t.Fname=fi.Name;
					t.Fpath=fi.FullName;
					t.Fsize=t.FsizeTotal=(int)fi.Length;
					TrSndInfArr.Add(t);
					FilesToSnd++;
					TotalSizeToSend+=t.Fsize;

					if(log)
						Log(String.Format("File to send <{0}>, size <{1}>",t.Fname,t.Fsize),2);
				}
			}
			catch(Exception err)
			{
				RetErr=String.Format("Failed load files to send from <{0}>, error: {1}",OutDir,err.Message);
			}
		}

		/// <summary>
		/// The mode 1 INF: the fields of the other modes, with the file count and size in 6 and 7,
		/// the files (name 0x02 size, joined by 0x01) in 8 and the local sync entries (name 0x02
		/// size held 0x02 full) in 9; "no" for an empty list.
		/// </summary>
		public String MakeSndInf()
		{
			String snd="";
			String syn="";

			for(int i=0;i<TrSndInfArr.GetCount();i++)
				snd=Join(snd,TrSndInfArr.GetItem(i).Fname+"\u0002"+TrSndInfArr.GetItem(i).Fsize);

			MakeSndSyncInf();

			for(int i=0;i<TrLocalSyncInfArr.GetCount();i++)
			{
				TransfInf t=TrLocalSyncInfArr.GetItem(i);
				syn=Join(syn,String.Format("{0}\u0002{1}\u0002{2}",t.Fname,t.RcvdSize,t.FullReceivedToDisk));
			}

			return(String.Format("{0}\u0005{1}\u0005{2}\u0005{3}\u0005{4}\u0005{5}\u0005{6}\u0005{7}\u0005{8}\u0005{9}",
				TransfMode,BlockSzForOutInf,SndBlockDelayForOutInf,DoCRCcheckForOutInf,MaxBadBlocks,MaxRepairSessions,
				FilesToSnd,TotalSizeToSend,snd.Length>0 ? snd : "no",syn.Length>0 ? syn : "no"));
		}

		/// <summary>
		/// Loads sync.inf (lines "name TAB size TAB full") into TrLocalSyncInfArr. A partial entry
		/// never claims more than the file in InDir holds.
		/// </summary>
		public void MakeSndSyncInf()
		{
			TrLocalSyncInfArr.Clear();

			try
			{
				if(!File.Exists(SyncPath()))
					return;

				foreach(String ln in File.ReadAllLines(SyncPath()))
				{
					String[] f=ln.Split('\t');
					if(f.Length<3 || Path.GetFileName(f[0])!=f[0] || f[0].Length<1)
						continue;

					TransfInf t=new TransfInf();
					t.Fname=f[0];
					t.RcvdSize=Math.Max(0,ConvertStrInt(f[1]));
					t.FullReceivedToDisk=f[2]=="1" ? 1 : 0;

					if(t.FullReceivedToDisk==0)
					{
						FileInfo fi=new FileInfo(Path.Combine(InDir,t.Fname));
						t.RcvdSize=fi.Exists ? (int)Math.Min(fi.Length,t.RcvdSize) : 0;
					}

					if(t.RcvdSize>0 || t.FullReceivedToDisk==1)
						TrLocalSyncInfArr.Add(t);
				}
			}
			catch(Exception err)
			{
				Log(String.Format("Failed read <{0}>, error: {1}",SyncPath(),err.Message),1);
			}
		}

		void SaveSync(TransfInfArray arr)
		{
			String buf="";

			for(int i=0;i<arr.GetCount();i++)
				buf+=String.Format("{0}\t{1}\t{2}\r\n",arr.GetItem(i).Fname,arr.GetItem(i).RcvdSize,arr.GetItem(i).FullReceivedToDisk);

			try
			{
				if(buf.Length>0)
					File.WriteAllText(SyncPath(),buf);
				else if(File.Exists(SyncPath()))
					File.Delete(SyncPath());
			}
			catch(Exception err)
			{
				Log(String.Format("Failed write <{0}>, error: {1}",SyncPath(),err.Message),0);
			}
		}

		/// <summary>
		/// The server INF (login reply): 0 "1", 1 text, 2 block size, 3 delay, 4 CRC, 5 max bad
		/// blocks, 6 repair rounds, 7 file count, 8 total size, 9 files for the client (name 0x02
		/// total size 0x02 resume offset, joined by 0x01), 10 what the server already holds of the
		/// client's files (name 0x02 size).
		/// </summary>
		public int ParsRcvdInf(bool log)
		{
			SplitArrayList a=RcvdLoginInfArr;

			if(a.GetCount()<11)
			{
				RetErr=String.Format("Server INF has <{0}> elements, 11 expected",a.GetCount());
				return(-1);
			}

			int blk=ConvertStrInt(a.GetItem(2));
			int dl=ConvertStrInt(a.GetItem(3));
			int crc=ConvertStrInt(a.GetItem(4));
			int bad=ConvertStrInt(a.GetItem(5));
			int rep=ConvertStrInt(a.GetItem(6));

			if(blk<1 || dl<0 || crc<0 || bad<0 || rep<0)
			{
				RetErr="Incorrect transfer parameters in server INF";
				return(-2);
			}

			TransfBlockSize=blk;
			SndBlockDelay=dl;
			doCRCcheck=crc==1;
			MaxBadBlocks=bad;
			InfMaxRepairSessions=rep;
			TrRcvInfArr.Clear();

			foreach(String it in Items(a.GetItem(9)))
			{
				String[] f=it.Split('\u0002');
				TransfInf t=new TransfInf();
				t.Fname=f[0];

				if(f.Length<3 || f[0].Length<5 || Path.GetFileName(f[0])!=f[0] ||
					(t.FsizeTotal=ConvertStrInt(f[1]))<0 || (t.StartTransfSz=ConvertStrInt(f[2]))<0 || t.StartTransfSz>t.FsizeTotal)
				{
					RetErr=String.Format("Incorrect file entry <{0}> in server INF",it);
					return(-3);
				}

				t.Fpath=Path.Combine(InDir,t.Fname);
				t.RcvdSize=t.StartTransfSz;
				t.Fsize=t.FsizeTotal-t.StartTransfSz;
				t.BlocksToRcv=Blocks(t.Fsize);
				TrRcvInfArr.Add(t);

				if(log)
					Log(String.Format("File to receive <{0}>, size <{1}>, from <{2}>",t.Fname,t.FsizeTotal,t.StartTransfSz),2);
			}

			return(1);
		}

		// Applies what the server already holds to the files to send.
		public void CheckRcvdSync()
		{
			String[] sync=Items(RcvdLoginInfArr.GetItem(10));
			FilesToSnd=0;
			TotalSizeToSend=0;
			TotalSizeToSendAfterSync=0;

			for(int i=0;i<TrSndInfArr.GetCount();i++)
			{
				TransfInf t=TrSndInfArr.GetItem(i);
				int h=0;

				foreach(String s in sync)
				{
					String[] f=s.Split('\u0002');
					if(f[0]==t.Fname && f.Length>1)
						h=Math.Max(0,ConvertStrInt(f[1]));
				}

				if(h>0 && h>=t.Fsize)
				{
					t.SyncMode=1;
					t.RcvdSize=t.Fsize;
					t.ConfirmSent=true;
					TotalFilesConfirmSent++;
					continue;
				}

				if(h>0)
				{
					t.SyncMode=2;
					t.RcvdSize=t.StartTransfSz=h;
					TotalSizeToSendAfterSync+=h;
				}

				t.BlocksToSend=Blocks(t.Fsize-t.RcvdSize);
				t.RcvdBadBlocks=new int[t.BlocksToSend];
				FilesToSnd++;
				TotalSizeToSend+=t.Fsize;
			}
		}

		// Files resumed from an earlier session: what is already held locally.
		public void CheckLocalSync()
		{
			TotalSizeToReceiveAfterSync=0;

			for(int i=0;i<TrRcvInfArr.GetCount();i++)
			{
				TransfInf t=TrRcvInfArr.GetItem(i);

				if(t.StartTransfSz>0)
				{
					t.SyncMode=2;
					TotalSizeToReceiveAfterSync+=t.StartTransfSz;
					Log(String.Format("Resume receiving <{0}> from <{1}>",t.Fname,t.StartTransfSz),1);
				}
			}
		}

		public void RefreshToRcvStruct()
		{
			InfFilesToRcv=TotalFilesToRcv=TrRcvInfArr.GetCount();
			TotalSizeToReceive=0;
			RcvdFiles=0;

			for(int i=0;i<TrRcvInfArr.GetCount();i++)
			{
				TrRcvInfArr.GetItem(i).RcvdBadBlocks=new int[TrRcvInfArr.GetItem(i).BlocksToRcv];
				TotalSizeToReceive+=TrRcvInfArr.GetItem(i).FsizeTotal;
			}
		}

		// ------------------------- data transfer -------------------------

		public void SendFiles()
		{
			errWhenSndFiles=false;
			TransfInf t=null;

			try
			{
				for(int i=0;i<TrSndInfArr.GetCount();i++)
				{
					t=TrSndInfArr.GetItem(i);

					if(t.SyncMode!=0 && t.SyncMode!=2)
						continue;

					t.Fstream=new FileStream(t.Fpath,FileMode.Open,FileAccess.Read,FileShare.Read);
					t.Fstream.Seek(t.RcvdSize,SeekOrigin.Begin);
					t.StartTransfSz=t.RcvdSize;

					for(int b=0;b<t.BlocksToSend;b++)
					{
						int n=BreakSession ? -1 : SendFileBlock(t.Fstream,t.Fname);

						if(n<0)
							throw new Exception(BreakSession ? "Session was interrupted" : RetErr);

						t.SentSize+=n;
						TotalSizeSent+=n;

						if(SndBlockDelay>0)
							Thread.Sleep(SndBlockDelay);
					}

					t.Fstream.Close();
					t.Fstream=null;
					t.SyncMode=5;
					TotalFilesSentToDevice++;
					FilesSent++;
				}
			}
			catch(Exception err)
			{
				errWhenSndFiles=true;
				RetErr=String.Format("Failed send file <{0}>, error: {1}",t==null ? "" : t.Fname,err.Message);
				Log(RetErr,0);
			}
			finally
			{
				if(t!=null)
					CloseFile(t);
				SendFilesWorking=false;
			}
		}

		public void RcvFiles()
		{
			errWhenRcvFiles=false;
			TransfInf t=null;

			try
			{
				for(int i=0;i<TrRcvInfArr.GetCount();i++)
				{
					t=TrRcvInfArr.GetItem(i);
					t.Fstream=new FileStream(t.Fpath,FileMode.OpenOrCreate,FileAccess.Write);
					t.Fstream.SetLength(t.StartTransfSz);
					t.Fstream.Seek(t.StartTransfSz,SeekOrigin.Begin);

					for(int b=0;b<t.BlocksToRcv;b++)
					{
						byte[] d=null;
						bool bad=false;
						int n=RcvBlock(ref d,MaxRcvTout,ref bad);

						if(n!=Math.Min(TransfBlockSize,t.Fsize-b*TransfBlockSize))
							throw new Exception(n<0 ? RetErr : String.Format("block <{0}> has <{1}> bytes",b,n));

						t.Fstream.Write(d,0,n);
						t.Fstream.Flush();
						t.RcvdBlocks++;
						t.RcvdInSessSize+=n;
						t.RcvdToFileSize+=n;
						TotalSizeReceived+=n;

						if(bad)
						{
							t.RcvdBadBlocks[b]=1;
							RcvToRepairCnt++;

							if(MaxBadBlocks>0 && RcvToRepairCnt>MaxBadBlocks)
								throw new Exception(String.Format("more than <{0}> bad blocks",MaxBadBlocks));
						}
					}

					t.Fstream.Close();
					t.Fstream=null;

					if(GoodSize(t)==t.FsizeTotal)
					{
						t.FullReceivedToDisk=1;
						TotalFilesRecvdOK++;
					}

					RcvdFiles++;
				}
			}
			catch(Exception err)
			{
				errWhenRcvFiles=true;
				RetErr=String.Format("Failed receive file <{0}>, error: {1}",t==null ? "" : t.Fname,err.Message);
				Log(RetErr,0);
			}
			finally
			{
				if(t!=null)
					CloseFile(t);
				RcvFilesWorking=false;
			}
		}

		static String BadList(TransfInf t)
		{
			String s="";
			for(int b=0;b<t.RcvdBadBlocks.Length;b++)
				if(t.RcvdBadBlocks[b]!=0)
					s+=(s.Length>0 ? ";" : "")+b;
			return(s);
		}

		/// <summary>
		/// Sends "endinf", the files received whole (names joined by 0x01) and the bad blocks
		/// received (name 0x02 "b;b;..."). The reply "1", the client files the server holds whole,
		/// and the client blocks it got bad, sets the confirmations and the repair counts.
		/// </summary>
		public int TryExchangeEndInf(bool log)
		{
			String cf="";
			String bad="";
			String r="";

			for(int i=0;i<TrRcvInfArr.GetCount();i++)
			{
				TransfInf t=TrRcvInfArr.GetItem(i);
				if(t.FullReceivedToDisk==1)
					cf=Join(cf,t.Fname);
				if(BadList(t).Length>0)
					bad=Join(bad,t.Fname+"\u0002"+BadList(t));
			}

			if(!SendCommand(String.Format("endinf\u0005{0}\u0005{1}",cf.Length>0 ? cf : "no",bad.Length>0 ? bad : "no"),MaxSndTout,true))
				return(-1);

			if(ReceiveCommand(ref r,MaxRcvTout)<1)
			{
				RetErr=String.Format("No end INF reply, error: {0}",RetErr);
				return(-2);
			}

			if(log)
				Log(String.Format(" <- END INF [{0}]",r),1);

			SplitArrayList a=new SplitArrayList(r,"\u0005");

			if(a.GetItem(0)!="1" || a.GetCount()<3)
			{
				RetErr=String.Format("Server refused end INF: <{0}>",a.GetItem(1));
				return(-3);
			}

			RcvToRepairCnt=0;
			SndToRepairCnt=0;

			for(int i=0;i<TrRcvInfArr.GetCount();i++)
			{
				TransfInf t=TrRcvInfArr.GetItem(i);
				t.ConfirmSent=t.FullReceivedToDisk==1;
				RcvToRepairCnt+=BadList(t).Length>0 ? BadList(t).Split(';').Length : 0;
			}

			foreach(String nm in Items(a.GetItem(1)))
			{
				TransfInf t=Find(TrSndInfArr,nm);
				if(t!=null && !t.ConfirmSent)
				{
					t.ConfirmSent=true;
					t.SyncMode=6;
					TotalFilesConfirmSent++;
				}
			}

			for(int i=0;i<TrSndInfArr.GetCount();i++)
				Array.Clear(TrSndInfArr.GetItem(i).RcvdBadBlocks,0,TrSndInfArr.GetItem(i).RcvdBadBlocks.Length);

			foreach(String it in Items(a.GetItem(2)))
			{
				String[] f=it.Split('\u0002');
				TransfInf t=Find(TrSndInfArr,f[0]);

				for(int j=0;t!=null && f.Length>1 && j<f[1].Split(';').Length;j++)
				{
					int b=ConvertStrInt(f[1].Split(';')[j]);
					if(b>=0 && b<t.RcvdBadBlocks.Length)
					{
						t.RcvdBadBlocks[b]=1;
						SndToRepairCnt++;
					}
				}
			}

			return(1);
		}

		/// <summary>
		/// Each round: "repair", then the client resends its bad blocks ("blk" name block, then the
		/// block frame) and "endblk", then reads the server's the same way, then exchanges the end
		/// INF again.
		/// </summary>
		public int TryRepairSession(bool log)
		{
			try
			{
				for(int round=0;round<InfMaxRepairSessions && (RcvToRepairCnt>0 || SndToRepairCnt>0);round++)
				{
					if(!SendCommand("repair",MaxSndTout,true))
						throw new Exception(RetErr);

					for(int i=0;i<TrSndInfArr.GetCount();i++)
					{
						TransfInf t=TrSndInfArr.GetItem(i);

						for(int b=0;b<t.RcvdBadBlocks.Length;b++)
						{
							if(t.RcvdBadBlocks[b]==0)
								continue;

							byte[] buf=new byte[TransfBlockSize];
							int n;
							using(FileStream fs=new FileStream(t.Fpath,FileMode.Open,FileAccess.Read,FileShare.Read))
							{
								fs.Seek(t.StartTransfSz+(long)b*TransfBlockSize,SeekOrigin.Begin);
								n=fs.Read(buf,0,TransfBlockSize);
							}

							if(!SendCommand(String.Format("blk\u0005{0}\u0005{1}",t.Fname,b),MaxSndTout,true) ||
								!SendData(null,buf,n,MaxSndTout,true,doCRCcheck))
								throw new Exception(RetErr);
						}
					}

					if(!SendCommand("endblk",MaxSndTout,true))
						throw new Exception(RetErr);

					String c="";

					while(ReceiveCommand(ref c,MaxRcvTout)>0 && c!="endblk")
					{
						SplitArrayList a=new SplitArrayList(c,"\u0005");
						TransfInf t=Find(TrRcvInfArr,a.GetItem(1));
						int b=ConvertStrInt(a.GetItem(2));
						byte[] d=null;
						bool bad=false;
						int n=RcvBlock(ref d,MaxRcvTout,ref bad);

						if(a.GetItem(0)!="blk" || t==null || b<0 || b>=t.RcvdBadBlocks.Length || n<0)
							throw new Exception(String.Format("Incorrect repair block <{0}>, {1}",c,RetErr));

						if(bad)
							continue;

						using(FileStream fs=new FileStream(t.Fpath,FileMode.Open,FileAccess.Write))
						{
							fs.Seek(t.StartTransfSz+(long)b*TransfBlockSize,SeekOrigin.Begin);
							fs.Write(d,0,n);
						}

						t.RcvdBadBlocks[b]=0;

						if(t.FullReceivedToDisk==0 && GoodSize(t)==t.FsizeTotal)
						{
							t.FullReceivedToDisk=1;
							TotalFilesRecvdOK++;
						}
					}

					if(c!="endblk" || TryExchangeEndInf(log)!=1)
						throw new Exception(RetErr);
				}
			}
			catch(Exception err)
			{
				ErrorDescr=String.Format("Repair session failed, error: {0}",err.Message);
				return(-1);
			}

			return(1);
		}

		// Sends "endsess" and waits for the server to answer the same word.
		public int TryRcvEndSessWord()
		{
			String r="";

			if(BreakSession || errWhenSndFiles || errWhenRcvFiles)
			{
				ErrorDescr=BreakSession ? "Session was interrupted" : RetErr;
				return(-1);
			}

			if(!SendCommand("endsess",MaxSndTout,true) || ReceiveCommand(ref r,MaxRcvTout)<1)
			{
				ErrorDescr=RetErr;
				return(-2);
			}

			if(String.Compare(r,"endsess",true)!=0)
			{
				ErrorDescr=String.Format("Not expected end of session word <{0}>",r);
				return(-3);
			}

			return(1);
		}

		/// <summary>
		/// Both write sync.inf: the received files not yet confirmed to the server, with the size
		/// that is good from their start.
		/// </summary>
		public void WriteCompleteDataInf()
		{
			TransfInfArray arr=new TransfInfArray();

			for(int i=0;i<TrRcvInfArr.GetCount();i++)
			{
				TransfInf t=TrRcvInfArr.GetItem(i);
				TransfInf s=new TransfInf();
				s.Fname=t.Fname;
				s.FullReceivedToDisk=t.FullReceivedToDisk;
				s.RcvdSize=t.FullReceivedToDisk==1 ? t.FsizeTotal : GoodSize(t);

				if(!t.ConfirmSent && s.RcvdSize>0)
					arr.Add(s);
			}

			SaveSync(arr);
		}

		public void WriteBreakDataInf()
		{
			WriteCompleteDataInf();
		}

		// ------------------------- online session (one file at a time) -------------------------

		/// <summary>
		/// Looks CurrentRcvInf up in the local sync entries: 0 when it was received whole before,
		/// else 1 with its file opened at the size already held. syncReply tells the server: "1"
		/// whole, "2" resume from the size, "0" new.
		/// </summary>
		public int CheckIfFileReceived(ref String syncReply)
		{
			TransfInf c=CurrentRcvInf;
			TransfInf s=Find(TrLocalSyncInfArr,c.Fname);

			if(s!=null && s.FullReceivedToDisk==1)
			{
				syncReply=String.Format("1\u0005{0}",c.FsizeTotal);
				return(0);
			}

			c.RcvdSize=c.StartTransfSz=s!=null ? s.RcvdSize : 0;
			c.Fstream=new FileStream(c.Fpath,FileMode.OpenOrCreate,FileAccess.Write);
			c.Fstream.SetLength(c.RcvdSize);
			c.Fstream.Seek(0,SeekOrigin.End);
			syncReply=String.Format("{0}\u0005{1}",c.RcvdSize>0 ? 2 : 0,c.RcvdSize);
			return(1);
		}

		public void WriteToSyncFullReceived()
		{
			CurrentRcvInf.FullReceivedToDisk=1;
			WriteToSync(false);
		}

		// Adds or updates (remove=false) or removes CurrentRcvInf in sync.inf.
		public void WriteToSync(bool remove)
		{
			TransfInfArray arr=new TransfInfArray();
			TransfInf c=CurrentRcvInf;

			for(int i=0;i<TrLocalSyncInfArr.GetCount();i++)
				if(TrLocalSyncInfArr.GetItem(i).Fname!=c.Fname)
					arr.Add(TrLocalSyncInfArr.GetItem(i));

			if(!remove)
			{
				TransfInf s=new TransfInf();
				s.Fname=c.Fname;
				s.FullReceivedToDisk=c.FullReceivedToDisk;
				s.RcvdSize=c.FullReceivedToDisk==1 ? c.FsizeTotal : c.RcvdSize+c.RcvdInSessSize;
				arr.Add(s);
			}

			TrLocalSyncInfArr=arr;
			SaveSync(arr);
		}

		// 1 go on, -2 write failed.
		public int WriteRcvdBlock(byte[] buf,int len)
		{
			TransfInf c=CurrentRcvInf;

			try
			{
				c.Fstream.Write(buf,0,len);
			}
			catch(Exception err)
			{
				RetErr=String.Format("Failed write <{0}>, error: {1}",c.Fpath,err.Message);
				return(-2);
			}

			c.RcvdBlocks++;
			c.RcvdToFileSize+=len;
			TotalSizeReceived+=len;

			if(c.RcvdBlocks>=c.BlocksToRcv)
				c.FullReceivedToDisk=1;

			return(1);
		}

		// Takes the first OutDir file as TrSndInfArr[0], opened, and builds "sndinf" name size blocks.
		public bool CheckFilesToSend(ref String leadCmd)
		{
			LoadToSndStruct(false);

			if(TrSndInfArr.GetCount()<1)
				return(false);

			TransfInf t=TrSndInfArr.GetItem(0);
			TrSndInfArr.Clear();
			TrSndInfArr.Add(t);
			FilesToSnd=1;

			try
			{
				t.Fstream=new FileStream(t.Fpath,FileMode.Open,FileAccess.Read,FileShare.Read);
			}
			catch(Exception err)
			{
				RetErr=String.Format("Failed open <{0}>, error: {1}",t.Fpath,err.Message);
				TrSndInfArr.Clear();
				return(false);
			}

			t.RcvdSize=0;
			t.BlocksToSend=Blocks(t.Fsize);
			t.RcvdBadBlocks=new int[t.BlocksToSend];
			leadCmd=String.Format("sndinf\u0005{0}\u0005{1}\u0005{2}",t.Fname,t.Fsize,t.BlocksToSend);
			return(true);
		}

		public void DoCloseTransfFiles()
		{
			TransfInfArray[] all={TrSndInfArr,TrRcvInfArr};

			foreach(TransfInfArray arr in all)
				for(int i=0;i<arr.GetCount();i++)
					CloseFile(arr.GetItem(i));

			CloseFile(CurrentRcvInf);
		}

		static void CloseFile(TransfInf t)
		{
			try
			{
				if(t.Fstream!=null)
					t.Fstream.Close();
			}
			catch(Exception)
			{
			}

			t.Fstream=null;
		}
	}
}
