// Framing of the remote-admin channel (this client and the mailer's RadmSrv listener):
// every frame is 10 ASCII decimal digits (payload length) followed by the payload; text is UTF-8.
// Commands are "NNN\x05args", acknowledgements "OK\x05" or "ERR\x05 text".
// A reply is "STATUS\x05payload": OK = 1 (payload is the data), ERR = 0 (payload is the error text),
// NONE = 2 (nothing to do), WAIT = 3 (ask again with ProcessCmd("")).
// A byte block is one frame (GetBufLenToRcv reads its length, ReceiveBytes its payload).
// Streamed replies (009, 010, 025) are one text frame per line, ended by the line "ENDSESS".
using System;
using System.Net.Sockets;
using System.Text;
using scutil;

namespace Zaldebex
{
	/// <summary>
	/// TCP client of the remote-admin channel. Connects on first use, not in the constructor.
	/// </summary>
	public class RadmSockFn
	{
		public delegate void SndRcvBytes(int n);
		public SndRcvBytes delegSndRcvBytes = null;
		public bool DodelegSndRcvBytes = false;
		public bool showProgr = false;
		public string retErr = "";

		public SrvMainInf SrvMainCfg = new SrvMainInf();
		public SrvUsersArray UsrsArr = new SrvUsersArray();
		public string UsersDir = "";

		public string SrvIP = "127.0.0.1";
		public int SrvPort = 3302;

		private TcpClient client = null;
		private NetworkStream stream = null;

		public RadmSockFn()
		{
		}

		// Wraps a connection accepted by a listener
		public RadmSockFn(TcpClient accepted)
		{
			client = accepted;
			stream = accepted.GetStream();
		}

		private bool Connect()
		{
			if (client != null && client.Connected) return true;
			try
			{
				client = new TcpClient();
				client.Connect(SrvIP, SrvPort);
				client.ReceiveTimeout = 30000;
				stream = client.GetStream();
				return true;
			}
			catch (Exception e)
			{
				retErr = string.Format("Failed connect to {0}:{1}, error: {2}", SrvIP, SrvPort, e.Message);
				Disconnect();
				return false;
			}
		}

		public void Disconnect()
		{
			if (client != null) client.Close();
			client = null;
			stream = null;
		}

		private void Progress(int n)
		{
			if ((DodelegSndRcvBytes || showProgr) && delegSndRcvBytes != null) delegSndRcvBytes(n);
		}

		// Sends one frame; 1 = OK
		private int SendFrame(byte[] buf, int len)
		{
			if (!Connect()) return -1;
			try
			{
				stream.Write(Encoding.ASCII.GetBytes(len.ToString("D10")), 0, 10);
				Progress(-1);
				for (int sent = 0; sent < len; )
				{
					int n = Math.Min(8192, len - sent);
					stream.Write(buf, sent, n);
					sent += n;
					Progress(sent);
				}
				return 1;
			}
			catch (Exception e)
			{
				retErr = string.Format("Failed send, error: {0}", e.Message);
				Disconnect();
				return -1;
			}
		}

		public int SendBuf(string buf)
		{
			byte[] b = Encoding.UTF8.GetBytes(buf);
			return SendFrame(b, b.Length);
		}

		public int SendBytesBuf(byte[] buf, int len)
		{
			return SendFrame(buf, len);
		}

		// Reads the length of the next frame; <= 0 on failure
		public int GetBufLenToRcv()
		{
			byte[] hdr = new byte[10];
			if (ReadAll(hdr, 10, false) != 1) return -1;
			int len = 0;
			string err = "";
			if (!DataString.ConvertStrToInt(Encoding.ASCII.GetString(hdr), ref len, ref err))
			{
				retErr = err;
				Disconnect();
				return -1;
			}
			return len;
		}

		// Reads the payload of the frame whose length GetBufLenToRcv gave; 1 = OK
		public int ReceiveBytes(ref byte[] buf, int len)
		{
			if (buf == null || buf.Length < len) buf = new byte[len];
			return ReadAll(buf, len, true);
		}

		private int ReadAll(byte[] buf, int len, bool progr)
		{
			if (!Connect()) return -1;
			try
			{
				if (progr) Progress(-1);
				for (int got = 0; got < len; )
				{
					int n = stream.Read(buf, got, len - got);
					if (n <= 0) throw new Exception("connection closed");
					got += n;
					if (progr) Progress(got);
				}
				return 1;
			}
			catch (Exception e)
			{
				retErr = string.Format("Failed receive, error: {0}", e.Message);
				Disconnect();
				return -1;
			}
		}

		// Reads one text frame; 1 = a line arrived, <= 0 = error
		public int ReceiveCmd(ref string line)
		{
			int len = GetBufLenToRcv();
			if (len < 0) return -1;
			byte[] b = new byte[len];
			if (ReadAll(b, len, false) != 1) return -1;
			line = Encoding.UTF8.GetString(b);
			return 1;
		}

		// Sends cmd (none if empty) and reads one reply: <0 failure, 0 ERR, 1 OK with data, 2 nothing, 3 wait
		public int ProcessCmd(string cmd, ref string reply)
		{
			if (cmd.Length > 0 && SendBuf(cmd) != 1) return -1;
			string rbuf = "";
			if (ReceiveCmd(ref rbuf) != 1) return -1;
			int pos = rbuf.IndexOf('\x05');
			string stat = pos < 0 ? rbuf : rbuf.Substring(0, pos);
			reply = pos < 0 ? "" : rbuf.Substring(pos + 1);
			switch (stat)
			{
				case "OK": return 1;
				case "NONE": return 2;
				case "WAIT": return 3;
				case "ERR": retErr = reply.Trim(); return 0;
			}
			retErr = string.Format("Incorrect reply [{0}]", rbuf);
			return -1;
		}

		// A reply field to int; false (val unchanged) when empty or not a number
		public bool GetReplyElementValInt(ref int val, string element, int defVal, string elemName)
		{
			string err = "";
			if (element == null || element.Trim().Length < 1)
			{
				retErr = string.Format("{0} not set", elemName);
				return false;
			}
			if (!DataString.ConvertStrToInt(element, ref val, ref err))
			{
				retErr = string.Format("{0}: {1}", elemName, err);
				return false;
			}
			return true;
		}

		// A reply field to string; defVal is the sender's "empty" placeholder: false, val unchanged
		public bool GetReplyElementValStr(ref string val, string element, string defVal, string elemName)
		{
			if (element == null || element.Length < 1 || element == defVal)
			{
				retErr = string.Format("{0} not set", elemName);
				return false;
			}
			val = element;
			return true;
		}
	}
}
