using System;
using System.IO.Ports;

namespace sctransp
{
	/// <summary>
	/// The COM port of a modem session. Read never blocks: it returns the bytes waiting (0 if
	/// none) or -1 on error, with RetErr set.
	/// </summary>
	public class SerialTransport
	{
		SerialPort Port;
		public string RetErr = "";

		public bool Open(string name, int baud, int dataBits, Parity parity, StopBits stopBits, int flowControl)
		{
			try
			{
				// COMn has no device of that name outside Windows; it is the n-th serial line there.
				if(Environment.OSVersion.Platform == PlatformID.Unix && name.ToUpper().StartsWith("COM"))
					name = "/dev/ttyS" + (Convert.ToInt32(name.Substring(3)) - 1);
				Port = new SerialPort(name, baud > 0 ? baud : 9600, (System.IO.Ports.Parity)(int)parity,
					dataBits > 0 ? dataBits : 8, stopBits == StopBits.Bits1 ?
					System.IO.Ports.StopBits.One : stopBits == StopBits.Bits2 ? System.IO.Ports.StopBits.Two : System.IO.Ports.StopBits.OnePointFive);
				Port.Handshake = flowControl == 1 ? Handshake.RequestToSend : flowControl == 2 ? Handshake.XOnXOff : Handshake.None;
				Port.ReadTimeout = 10;
				Port.Open();
				return(true);
			}
			catch(Exception err)
			{
				RetErr = String.Format("Failed open port <{0}>, error: <{1}>", name, err.Message);
				return(false);
			}
		}

		public int Read(byte[] buf, int maxLen)
		{
			try
			{
				int n = Math.Min(Port.BytesToRead, Math.Min(maxLen, buf.Length));
				return(n > 0 ? Port.Read(buf, 0, n) : 0);
			}
			catch(Exception err)
			{
				RetErr = err.Message;
				return(-1);
			}
		}

		public bool Write(byte[] buf, int off, int len)
		{
			try
			{
				Port.Write(buf, off, len);
				return(true);
			}
			catch(Exception err)
			{
				RetErr = err.Message;
				return(false);
			}
		}

		public void Close()
		{
			try
			{
				if(Port != null)
					Port.Close();
			}
			catch(Exception)
			{
			}
		}
	}
}
