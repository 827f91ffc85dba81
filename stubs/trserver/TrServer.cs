// Stand-in for the transfer server: users, mail queues and the protocol of sctransp.TransportWork.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace trserver
{
	/// <summary>
	/// Serves transfer sessions on 127.0.0.1. Users come from a config file of lines
	/// "login password address[,address...] [rule=e-mail;e-mail,...]" (an address starting with '!' is
	/// disabled; the access rules and their members come last). Data lives under DataDir\&lt;login&gt;:
	/// queue\ (.paq waiting for the user, .hdr preview line, .post postponed mark, .rep the report asked
	/// for), part\ (files being received from the user), addresses and rules (lines "rule=e-mail;e-mail").
	/// </summary>
	public class TrServer
	{
		[DllImport("exutil.dll")]
		static extern int DecompressToDirPaq(string archfname, string dst_dir, int getProgress);
		[DllImport("exutil.dll")]
		static extern int CompressFromDirPaq(string src_dir, string fname_templ, string dstfname, int level, int getProgress);

		class User
		{
			public string Login, Pass;
			public List<string> Addr = new List<string>();
			public SortedDictionary<string, List<string>> Rules = new SortedDictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		}

		// One \x05-split frame stream over the socket: 6 ASCII digits of length, then the payload.
		class Conn
		{
			public NetworkStream Ns;
			object wr = new object();

			public byte[] Read()
			{
				byte[] h = ReadN(6);
				int len;
				if (h == null || !int.TryParse(Encoding.ASCII.GetString(h), out len)) return null;
				return ReadN(len);
			}

			byte[] ReadN(int n)
			{
				byte[] b = new byte[n];
				try
				{
					for (int off = 0, r; off < n; off += r)
						if ((r = Ns.Read(b, off, n - off)) <= 0) return null;
				}
				catch (Exception) { return null; }
				return b;
			}

			public string ReadStr()
			{
				byte[] b = Read();
				return b == null ? null : Encoding.UTF8.GetString(b);
			}

			public void Write(byte[] data, int len, bool crc)
			{
				byte[] b = new byte[6 + len + (crc ? 4 : 0)];
				Encoding.ASCII.GetBytes((b.Length - 6).ToString("000000"), 0, 6, b, 0);
				Array.Copy(data, 0, b, 6, len);
				uint c = crc ? Crc32(data, len) : 0;
				for (int i = 0; crc && i < 4; i++) b[6 + len + i] = (byte)(c >> (24 - 8 * i));
				lock (wr) Ns.Write(b, 0, b.Length);
			}

			public void WriteStr(string s)
			{
				byte[] b = Encoding.UTF8.GetBytes(s);
				Write(b, b.Length, false);
			}
		}

		// A file of a session: on the user's side (client files) or the server's (queued files).
		class Item
		{
			public string Name, Path;
			public int Size, Start;
			public int[] Bad = new int[0];
			public bool Done;
		}

		public string DataDir;
		public int Port;
		Dictionary<string, User> users = new Dictionary<string, User>(StringComparer.OrdinalIgnoreCase);
		TcpListener lsn;
		static object lk = new object();

		public TrServer(string confPath, string dataDir)
		{
			DataDir = dataDir;
			foreach (string ln in File.ReadAllLines(confPath))
			{
				string[] f = ln.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (f.Length < 2 || f[0].StartsWith("#")) continue;
				User u = new User();
				u.Login = f[0];
				u.Pass = f[1];
				string af = System.IO.Path.Combine(UserDir(u, ""), "addresses");
				u.Addr.AddRange(File.Exists(af) ? File.ReadAllLines(af) : f.Length > 2 ? f[2].Split(',') : new string[0]);
				string rf = System.IO.Path.Combine(UserDir(u, ""), "rules");
				foreach (string r in File.Exists(rf) ? File.ReadAllLines(rf) : f.Length > 3 ? f[3].Split(',') : new string[0])
				{
					int eq = r.IndexOf('=');
					if (eq != 0 && r.Length > 0)
						u.Rules[eq < 0 ? r : r.Substring(0, eq)] = new List<string>(eq < 0 ? new string[0] : r.Substring(eq + 1).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
				}
				users[u.Login] = u;
			}
		}

		string UserDir(User u, string sub)
		{
			string d = System.IO.Path.Combine(System.IO.Path.Combine(DataDir, u.Login), sub);
			Directory.CreateDirectory(d);
			return d;
		}

		public void Start(int port)
		{
			lsn = new TcpListener(IPAddress.Loopback, port);
			lsn.Start();
			Port = ((IPEndPoint)lsn.LocalEndpoint).Port;
			Thread t = new Thread(delegate ()
			{
				try
				{
					while (true)
					{
						Socket s = lsn.AcceptSocket();
						Thread c = new Thread(delegate () { Serve(s); });
						c.IsBackground = true;
						c.Start();
					}
				}
				catch (Exception) { }
			});
			t.IsBackground = true;
			t.Start();
		}

		public void Stop()
		{
			lsn.Stop();
		}

		static int Int(string s, int min, int max)
		{
			int v;
			return Math.Max(min, Math.Min(max, int.TryParse(s, out v) ? v : min));
		}

		// A block number below len, else -1.
		static int Idx(string s, int len)
		{
			int v;
			return int.TryParse(s, out v) && v >= 0 && v < len ? v : -1;
		}

		static string[] Items(string s)
		{
			return s.Length < 1 || s == "no" ? new string[0] : s.Split('\u0001');
		}

		static string Join(List<string> l)
		{
			return l.Count > 0 ? string.Join("\u0001", l.ToArray()) : "no";
		}

		static bool PlainName(string n)
		{
			return n.EndsWith(".paq") && n.Length > 4 && System.IO.Path.GetFileName(n) == n && n.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0;
		}

		void Serve(Socket s)
		{
			Conn c = new Conn();
			c.Ns = new NetworkStream(s, true);
			c.Ns.ReadTimeout = 120000;
			try
			{
				c.WriteStr("waitlogin");
				string ln = c.ReadStr();
				string[] f = ln == null ? new string[0] : ln.Split('\u0005');
				User u;
				if (f.Length < 2 || !users.TryGetValue(f[0], out u) || u.Pass != f[1])
				{
					c.WriteStr("0\u0005Incorrect user name or password");
					return;
				}
				int mode = f.Length < 12 ? -1 : Int(f[2], -1, 99);
				Console.WriteLine("{0} session of <{1}>, mode {2}", DateTime.Now.ToString("T"), u.Login, mode);
				if (mode == 0 || mode == 1)
					Transfer(c, u, f, mode);
				else if (mode == 2 || mode == 3)
					Reply(c, mode == 2 ? ListQueue(u) : ApplyMarks(u, f[10]));
				else if (mode >= 4 && mode <= 7)
					Reply(c, AccessRules(u, mode, mode == 4 ? "" : f[10].Trim()));
				else if (mode >= 8 && mode <= 11)
					Reply(c, Addresses(u, mode, f[10].Trim()));
				else
					c.WriteStr("0\u0005Not supported session mode " + mode);
				c.ReadStr();
			}
			catch (Exception err)
			{
				Console.WriteLine("Session error: " + err.Message);
			}
			finally
			{
				c.Ns.Close();
			}
		}

		// A long reply goes deflated in a frame of its own, announced by flag 1 and its size.
		static void Reply(Conn c, string text)
		{
			byte[] b = Encoding.UTF8.GetBytes(text);
			if (b.Length <= 2000)
			{
				c.WriteStr("1\u0005OK\u00050\u0005" + text);
				return;
			}
			MemoryStream ms = new MemoryStream();
			using (DeflateStream ds = new DeflateStream(ms, CompressionMode.Compress, true))
				ds.Write(b, 0, b.Length);
			c.WriteStr("1\u0005OK\u00051\u0005" + ms.Length);
			c.Write(ms.ToArray(), (int)ms.Length, false);
		}

		// ------------------------- mode 1: the exchange of files -------------------------

		void Transfer(Conn c, User u, string[] f, int mode)
		{
			int blk = Int(f[3], 100, 60000), delay = Int(f[4], 0, 1000), crc = f[5] == "1" ? 1 : 0;
			int maxBad = Int(f[6], 0, 100000), rep = Int(f[7], 0, 5);
			string part = UserDir(u, "part"), queue = UserDir(u, "queue");
			List<Item> inItems = new List<Item>(), outItems = new List<Item>();
			List<string> held = new List<string>(), outList = new List<string>();
			Dictionary<string, int> offs = new Dictionary<string, int>();

			lock (lk)
			{
				// The client's sync entries: whole files are delivered, partial ones resume.
				foreach (string it in Items(f[11]))
				{
					string[] e = it.Split('\u0002');
					if (e.Length < 3 || !PlainName(e[0])) continue;
					if (e[2] == "1") Handed(u, queue, e[0]);
					else offs[e[0]] = Int(e[1], 0, int.MaxValue);
				}
				foreach (string it in Items(mode == 1 ? f[10] : ""))
				{
					string[] e = it.Split('\u0002');
					if (e.Length < 2 || !PlainName(e[0])) continue;
					Item i = new Item { Name = e[0], Path = System.IO.Path.Combine(part, e[0]), Size = Int(e[1], 0, int.MaxValue) };
					i.Start = File.Exists(i.Path) ? (int)new FileInfo(i.Path).Length : 0;
					if (i.Start > i.Size) i.Start = 0;
					if (i.Start == i.Size && i.Size > 0)
						Deliver(u, i);
					else
						inItems.Add(i);
					held.Add(i.Name + "\u0002" + i.Start);
				}
				string[] ql = mode == 1 ? Directory.GetFiles(queue, "*.paq") : new string[0];
				Array.Sort(ql, StringComparer.Ordinal);
				foreach (string q in ql)
				{
					if (File.Exists(q + ".post")) continue;
					Item i = new Item { Name = System.IO.Path.GetFileName(q), Path = q, Size = (int)new FileInfo(q).Length };
					int o;
					i.Start = offs.TryGetValue(i.Name, out o) && o < i.Size ? o : 0;
					outItems.Add(i);
					outList.Add(string.Format("{0}\u0002{1}\u0002{2}", i.Name, i.Size, i.Start));
				}
			}

			long total = 0;
			foreach (Item i in outItems) total += i.Size;
			c.WriteStr(string.Format("1\u0005OK\u0005{0}\u0005{1}\u0005{2}\u0005{3}\u0005{4}\u0005{5}\u0005{6}\u0005{7}\u0005{8}",
				blk, delay, crc, maxBad, rep, outItems.Count, total, Join(outList), Join(held)));

			// Both directions at once: the queue goes out on a thread, the client's files come in here.
			Thread snd = new Thread(delegate ()
			{
				try
				{
					foreach (Item i in outItems)
						using (FileStream fs = File.OpenRead(i.Path))
						{
							fs.Seek(i.Start, SeekOrigin.Begin);
							i.Bad = new int[(i.Size - i.Start + blk - 1) / blk];
							byte[] b = new byte[blk];
							for (int n; (n = fs.Read(b, 0, blk)) > 0; )
							{
								c.Write(b, n, crc == 1);
								if (delay > 0) Thread.Sleep(delay);
							}
						}
				}
				catch (Exception) { c.Ns.Close(); }
			});
			snd.IsBackground = true;
			snd.Start();
			bool ok = true;
			foreach (Item i in inItems)
			{
				int blocks = (i.Size - i.Start + blk - 1) / blk;
				i.Bad = new int[blocks];
				using (FileStream fs = new FileStream(i.Path, FileMode.OpenOrCreate, FileAccess.Write))
				{
					fs.SetLength(i.Start);
					fs.Seek(i.Start, SeekOrigin.Begin);
					for (int b = 0; ok && b < blocks; b++)
					{
						bool bad;
						byte[] d = Block(c, crc, out bad);
						ok = d != null && d.Length == Math.Min(blk, i.Size - i.Start - b * blk);
						if (!ok) break;
						fs.Write(d, 0, d.Length);
						fs.Flush();
						i.Bad[b] = bad ? 1 : 0;
					}
				}
				if (!ok) break;
			}
			snd.Join();
			if (!ok) return;

			// End INF exchanges and repair rounds until the end of session word.
			for (string cmd; (cmd = c.ReadStr()) != null; )
			{
				string[] a = cmd.Split('\u0005');
				if (a[0] == "endsess")
				{
					c.WriteStr("endsess");
					return;
				}
				else if (a[0] == "endinf" && a.Length >= 3)
				{
					List<string> conf = new List<string>(), bad = new List<string>();
					lock (lk)
					{
						foreach (string nm in Items(a[1]))
							if (outItems.Exists(x => x.Name == nm)) Handed(u, queue, nm);
						foreach (Item i in inItems)
						{
							if (Array.IndexOf(i.Bad, 1) < 0)
							{
								if (!i.Done) Deliver(u, i);
								conf.Add(i.Name);
							}
							else
								bad.Add(i.Name + "\u0002" + BadList(i));
						}
					}
					foreach (Item i in outItems) Array.Clear(i.Bad, 0, i.Bad.Length);
					foreach (string it in Items(a[2]))
					{
						string[] e = it.Split('\u0002');
						Item i = outItems.Find(x => x.Name == e[0]);
						foreach (string bs in e.Length > 1 && i != null ? e[1].Split(';') : new string[0])
							if (Idx(bs, i.Bad.Length) >= 0) i.Bad[Idx(bs, i.Bad.Length)] = 1;
					}
					c.WriteStr(string.Format("1\u0005{0}\u0005{1}", Join(conf), Join(bad)));
				}
				else if (a[0] == "repair")
				{
					for (string b; (b = c.ReadStr()) != null && b != "endblk"; )
					{
						string[] e = b.Split('\u0005');
						Item i = inItems.Find(x => e.Length > 2 && x.Name == e[1]);
						bool isBad;
						byte[] d = Block(c, crc, out isBad);
						int n = i == null ? -1 : Idx(e[2], i.Bad.Length);
						if (d == null || n < 0) return;
						if (isBad) continue;
						using (FileStream fs = new FileStream(i.Path, FileMode.Open, FileAccess.Write))
						{
							fs.Seek(i.Start + (long)n * blk, SeekOrigin.Begin);
							fs.Write(d, 0, d.Length);
						}
						i.Bad[n] = 0;
					}
					foreach (Item i in outItems)
						for (int n = 0; n < i.Bad.Length; n++)
						{
							if (i.Bad[n] == 0) continue;
							byte[] d = new byte[blk];
							int len;
							using (FileStream fs = File.OpenRead(i.Path))
							{
								fs.Seek(i.Start + (long)n * blk, SeekOrigin.Begin);
								len = fs.Read(d, 0, blk);
							}
							c.WriteStr(string.Format("blk\u0005{0}\u0005{1}", i.Name, n));
							c.Write(d, len, crc == 1);
						}
					c.WriteStr("endblk");
				}
				else
					return;
			}
		}

		static byte[] Block(Conn c, int crc, out bool bad)
		{
			byte[] d = c.Read();
			bad = false;
			if (d == null || crc == 0) return d;
			if (d.Length < 4) return null;
			int n = d.Length - 4;
			bad = (uint)(d[n] << 24 | d[n + 1] << 16 | d[n + 2] << 8 | d[n + 3]) != Crc32(d, n);
			Array.Resize(ref d, n);
			return d;
		}

		static uint Crc32(byte[] buf, int len)
		{
			uint crc = 0xFFFFFFFFu;
			for (int i = 0; i < len; i++)
			{
				crc ^= buf[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			}
			return crc ^ 0xFFFFFFFFu;
		}

		static string BadList(Item i)
		{
			List<string> l = new List<string>();
			for (int b = 0; b < i.Bad.Length; b++)
				if (i.Bad[b] != 0) l.Add(b.ToString());
			return string.Join(";", l.ToArray());
		}

		static void RemoveQueued(string queue, string name)
		{
			foreach (string x in new string[] { "", ".hdr", ".post", ".rep" })
				File.Delete(System.IO.Path.Combine(queue, name + x));
		}

		/// <summary>
		/// A whole file from a user: unpacked with exutil to read the message header, then repacked
		/// as new mail (read: 0) and queued for every user with an enabled address named in an x-to
		/// line, with a .rep note when the sender asked for a report.
		/// </summary>
		void Deliver(User from, Item i)
		{
			i.Done = true;
			string tmp = System.IO.Path.Combine(DataDir, "tmp" + Guid.NewGuid().ToString("N"));
			try
			{
				string hdr = null, msg = null;
				byte[] rest = null;
				if (DecompressToDirPaq(i.Path, tmp, 0) == 1)
					foreach (string m in Directory.GetFiles(tmp, "*.msg"))
					{
						byte[] b = File.ReadAllBytes(m);
						int len;
						if (b.Length > 9 && int.TryParse(Encoding.ASCII.GetString(b, 0, 9), out len) && len <= b.Length - 9)
						{
							hdr = Encoding.UTF8.GetString(b, 9, len);
							msg = System.IO.Path.GetFileName(m);
							rest = new byte[b.Length - 9 - len];
							Array.Copy(b, 9 + len, rest, 0, rest.Length);
						}
					}
				if (hdr == null)
				{
					Console.WriteLine("Not a message package <{0}> from <{1}>", i.Name, from.Login);
					Directory.CreateDirectory(System.IO.Path.Combine(DataDir, "bad"));
					File.Copy(i.Path, System.IO.Path.Combine(System.IO.Path.Combine(DataDir, "bad"), i.Name), true);
					return;
				}
				List<string> rcp = new List<string>(), att = new List<string>(), lines = new List<string>();
				string sender = "", subj = "", prio = "0";
				bool report = false;
				foreach (string ln in hdr.Split('\n'))
				{
					string l = ln.TrimEnd('\r'), k = l.Split(':')[0].ToLower(), v = l.Substring(Math.Min(l.Length, k.Length + 1)).Trim();
					lines.Add(k == "read" ? "read: 0" : l);
					if (k == "x-to") rcp.Add(v);
					else if (k == "from") sender = v;
					else if (k == "subject") subj = v;
					else if (k == "priority") prio = v;
					else if (k == "requestraed") report = v == "1";
					else if (k == "attach" && v.Split(';').Length > 1) att.Add(v.Split(';')[1]);
				}
				if (!Pack(tmp, msg, string.Join("\r\n", lines.ToArray()), rest, i.Path)) return;
				foreach (User u in users.Values)
				{
					List<string> mine = u.Addr.FindAll(a => rcp.Exists(r => string.Compare(r, a, true) == 0));
					if (mine.Count < 1) continue;
					string q = Queue(u, i.Name, i.Path, prio, string.Join(";", att.ToArray()), sender, subj);
					// the report goes to the sender's login: its address, the original's ID and subject, and the addresses reached
					if (report)
						File.WriteAllLines(q + ".rep", new string[] { from.Login, sender.Substring(sender.LastIndexOf('<') + 1).TrimEnd('>'),
							System.IO.Path.GetFileNameWithoutExtension(msg), subj, string.Join(", ", mine.ToArray()) });
					Console.WriteLine("Message <{0}> from <{1}> queued for <{2}>", i.Name, from.Login, u.Login);
				}
			}
			finally
			{
				File.Delete(i.Path);
				if (Directory.Exists(tmp)) Directory.Delete(tmp, true);
			}
		}

		// A file with its header line for mode 2 put in u's queue; the queued path.
		string Queue(User u, string name, string src, string prio, string att, string sender, string subj)
		{
			string q = System.IO.Path.Combine(UserDir(u, "queue"), name);
			File.Copy(src, q, true);
			File.WriteAllText(q + ".hdr", string.Join("\u0002", new string[] { new FileInfo(q).Length.ToString(), prio, att,
				sender, subj, DateTime.Now.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture) }));
			return q;
		}

		// A message file (9-digit header length, header, the blocks that follow) packed as the client packs it.
		static bool Pack(string dir, string name, string hdr, byte[] rest, string dst)
		{
			byte[] h = Encoding.UTF8.GetBytes(hdr), n = Encoding.ASCII.GetBytes(h.Length.ToString("000000000"));
			Directory.CreateDirectory(dir);
			using (FileStream fs = File.Create(System.IO.Path.Combine(dir, name)))
			{
				fs.Write(n, 0, n.Length);
				fs.Write(h, 0, h.Length);
				fs.Write(rest, 0, rest.Length);
			}
			return CompressFromDirPaq(dir, name, dst, 6, 0) == 1;
		}

		/// <summary>
		/// A queued file that u now holds leaves the queue; when its sender asked for a report
		/// (.rep), a delivery report (MSGTYPE 11) is queued for the sender.
		/// </summary>
		void Handed(User u, string queue, string name)
		{
			string rf = System.IO.Path.Combine(queue, name + ".rep");
			string[] r = File.Exists(rf) ? File.ReadAllLines(rf) : new string[0];
			User s;
			if (r.Length > 4 && users.TryGetValue(r[0], out s))
			{
				string id = Guid.NewGuid().ToString("N").Substring(0, 16), tmp = System.IO.Path.Combine(DataDir, "tmp" + id);
				string from = r[4].Split(',')[0], subj = "Delivered: " + r[3];
				string body = string.Format("Your message <{0}> \"{1}\" was delivered to {2} at {3}", r[2], r[3], r[4],
					DateTime.Now.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture));
				byte[] rest = Encoding.UTF8.GetBytes(string.Format("{0:000000000}{1}", Encoding.UTF8.GetByteCount(body), body));
				string hdr = string.Format("MSG\r\nfrom: <{0}>\r\nx-to: {1}\r\nto: <{1}>\r\nsubject: {2}\r\ndate: {3}\r\nMSGTYPE: 11\r\nMSGSTATUSTYPE: 1\r\n" +
					"REPORT-ORIGMSGID: {4}\r\nREPORT-TYPE: delivery-status\r\nSIZECOMPRESSED:          \r\nread: 0", from, r[1], subj, DateTime.UtcNow.ToString("r"), r[2]);
				try
				{
					if (Pack(tmp, id + ".msg", hdr, rest, System.IO.Path.Combine(tmp, id + ".paq")))
					{
						Queue(s, id + ".paq", System.IO.Path.Combine(tmp, id + ".paq"), "0", "", from, subj);
						Console.WriteLine("Report <{0}> on <{1}> queued for <{2}>", id, r[2], s.Login);
					}
				}
				finally
				{
					Directory.Delete(tmp, true);
				}
			}
			RemoveQueued(queue, name);
		}

		// ------------------------- modes 2-11 -------------------------

		// Mode 2 records: ID, size, priority, attachments, from, subject, received, postponed.
		string ListQueue(User u)
		{
			List<string> l = new List<string>();
			lock (lk)
			{
				string[] ql = Directory.GetFiles(UserDir(u, "queue"), "*.paq");
				Array.Sort(ql, StringComparer.Ordinal);
				foreach (string q in ql)
					if (File.Exists(q + ".hdr"))
						l.Add(string.Format("{0}\u0002{1}\u0002{2}", System.IO.Path.GetFileName(q), File.ReadAllText(q + ".hdr"), File.Exists(q + ".post") ? 1 : 0));
			}
			return string.Join("\u0001", l.ToArray());
		}

		// Mode 3: "shortID*mark" pairs joined by ':'; mark 1 delete, 2 postpone, 0 deliver.
		string ApplyMarks(User u, string marks)
		{
			List<string> l = new List<string>();
			lock (lk)
			{
				string queue = UserDir(u, "queue");
				foreach (string pm in marks.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] p = pm.Split('*');
					string q = System.IO.Path.Combine(queue, p[0] + ".paq");
					int m = p.Length > 1 ? Int(p[1], -1, 2) : -1;
					if (!PlainName(p[0] + ".paq") || !File.Exists(q) || m < 0)
					{
						l.Add(p[0] + "\u00020\u0002Message not found or incorrect mark");
						continue;
					}
					if (m == 1) RemoveQueued(queue, p[0] + ".paq");
					else if (m == 2) File.WriteAllText(q + ".post", "");
					else File.Delete(q + ".post");
					l.Add(p[0] + "\u00021");
				}
			}
			return string.Join("\u0001", l.ToArray());
		}

		// 8 check, 9 register, 10 remove, 11 list: entries "1addr" / "0addr" joined by ';'.
		string Addresses(User u, int mode, string addr)
		{
			lock (lk)
			{
				if (mode == 11)
				{
					List<string> l = u.Addr.ConvertAll(a => a.StartsWith("!") ? "0" + a.Substring(1) : "1" + a);
					return string.Join(";", l.ToArray());
				}
				if (addr.IndexOf('@') < 1 || addr.IndexOfAny(new char[] { ';', ' ', '!' }) >= 0)
					return "ERR";
				Predicate<string> same = a => string.Compare(a.TrimStart('!'), addr, true) == 0;
				bool mine = u.Addr.Exists(same), anyone = false;
				foreach (User x in users.Values) anyone |= x.Addr.Exists(same);
				bool ok = mode == 8 ? anyone : mode == 9 ? !anyone : mine;
				if (mode == 9 && ok) u.Addr.Add(addr);
				if (mode == 10 && ok) u.Addr.RemoveAll(same);
				if (mode != 8 && ok) File.WriteAllLines(System.IO.Path.Combine(UserDir(u, ""), "addresses"), u.Addr.ToArray());
				return (ok ? "1" : "0") + addr;
			}
		}

		// 4 every rule, "rule=e-mail;e-mail" lines; 5 one rule, 6 adds and 7 removes the e-mails of a
		// request "rule=e-mail;e-mail": the rule as it is then, or ERR.
		string AccessRules(User u, int mode, string req)
		{
			lock (lk)
			{
				string name = req.Split('=')[0];
				List<string> m = null;
				if (mode > 4 && !u.Rules.TryGetValue(name, out m)) return "ERR";
				string[] arr = mode < 6 ? new string[0] : req.Substring(Math.Min(req.Length, name.Length + 1)).Split(';');
				if (Array.Exists(arr, a => a.IndexOf('@') < 1 || a.IndexOfAny(new char[] { ' ', ',', '=' }) >= 0)) return "ERR";
				foreach (string a in arr)
				{
					m.RemoveAll(x => string.Compare(x, a, true) == 0);
					if (mode == 6) m.Add(a);
				}
				List<string> l = new List<string>();
				foreach (KeyValuePair<string, List<string>> r in u.Rules) l.Add(r.Key + "=" + string.Join(";", r.Value.ToArray()));
				if (mode > 5) File.WriteAllLines(System.IO.Path.Combine(UserDir(u, ""), "rules"), l.ToArray());
				return mode == 4 ? string.Join("\r\n", l.ToArray()) : name + "=" + string.Join(";", m.ToArray());
			}
		}

		static int Main(string[] args)
		{
			if (args.Length > 0 && args[0].StartsWith("-"))
			{
				Console.WriteLine("usage: trserver.exe [port] [users file] [data folder]");
				return 1;
			}
			string conf = args.Length > 1 ? args[1] : "trserver.users";
			TrServer s = new TrServer(conf, args.Length > 2 ? args[2] : conf + ".data");
			s.Start(args.Length > 0 ? int.Parse(args[0]) : 8100);
			Console.WriteLine("Transfer server stand-in on 127.0.0.1:{0}, data in {1}", s.Port, s.DataDir);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
