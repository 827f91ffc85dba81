using System;
using System.Net;
using System.Net.Sockets;
using Zaldebex;

namespace mailer
{
	/// <summary>
	/// Listener for remote requests on iniSet.RadmTcpPort, the server side of the RadmSockFn framing.
	/// "010\x05profile" asks for a transfer session: the reply is the streamed end line "ENDSESS".
	/// </summary>
	public class RadmSrv
	{
		public delegate void DoTransferSession();
		public DoTransferSession delegDoTransferSession;
		public MsgWork msgWork;

		private TcpListener listener = null;
		private TcpClient current = null;

		// 1 = listening
		public int BindSocket()
		{
			try
			{
				listener = new TcpListener(IPAddress.Any, msgWork.iniSet.RadmTcpPort);
				listener.Start();
			}
			catch (Exception e)
			{
				msgWork.ULog.PutLog(string.Format("Failed listen on port <{0}>, error: <{1}>", msgWork.iniSet.RadmTcpPort, e.Message), 1, 0);
				listener = null;
				return -1;
			}
			return 1;
		}

		// Serves one connection after another until StopListen
		public void DoListen()
		{
			while (listener != null)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				current = client;
				RadmSockFn conn = new RadmSockFn(client);
				string cmd = "";
				while (conn.ReceiveCmd(ref cmd) == 1)
				{
					if (cmd.StartsWith("010\x05"))
					{
						msgWork.ULog.PutLog(string.Format("Remote request of transfer session <{0}>", cmd.Substring(4)), 1, 0);
						delegDoTransferSession();
						conn.SendBuf("ENDSESS");
					}
					else conn.SendBuf(string.Format("ERR\x05 unknown command [{0}]", cmd));
				}
				conn.Disconnect();
			}
		}

		public void StopListen()
		{
			TcpListener l = listener;
			listener = null;
			if (l != null) l.Stop();
			if (current != null) current.Close();
		}
	}
}
