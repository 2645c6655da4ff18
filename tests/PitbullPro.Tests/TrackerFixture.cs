using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Pitbull;
using PitbullPro;

namespace PitbullPro.Tests
{
	/// <summary>
	/// Starts the tracker as the program does (WTracker on an STA thread under Application.Run,
	/// Begin from its Load) in a fresh folder whose ./Data/ConfigTracker.dat sets the ports and
	/// turns the flood and refresh checks off; and speaks its wire formats over loopback.
	/// </summary>
	public class TrackerFixture : IDisposable
	{
		public const int ClientPort = 15498, RegisterPort = 15499;
		public WTracker Form;
		private readonly string _dir;

		public TrackerFixture()
		{
			var dir = _dir = Path.Combine(Path.GetTempPath(), "pitbull-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "Data"));
			File.WriteAllText(Path.Combine(dir, "Data", "ConfigTracker.dat"), "{\"HostTrackerPortClient\": " + ClientPort +
				", \"HostTrackerPortRegister\": " + RegisterPort + ", \"TrackerHostRefreshLimit\": false, \"TrackerHostAntiSpam\": false}");
			Environment.CurrentDirectory = dir;
			var loaded = new ManualResetEvent(false);
			var ui = new Thread(() => { Form = new WTracker(); Form.Load += (s, e) => loaded.Set(); Application.Run(Form); }) { IsBackground = true };
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();
			if (!loaded.WaitOne(30000)) { throw new TimeoutException("tracker window did not load"); }
			WaitFor(() => IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(e => e.Port == ClientPort));
		}

		public void Dispose()
		{
			try { Directory.Delete(_dir, true); } catch (IOException) { }
		}

		public static bool WaitFor(Func<bool> cond, int ms = 4000)
		{
			for (var t = 0; t < ms; t += 50) { if (cond()) { return true; } Thread.Sleep(50); }
			return cond();
		}

		public T Ui<T>(Func<T> f) { return (T) Form.Invoke(f); }

		static void PString(Stream s, string text)
		{
			var b = Encoding.ASCII.GetBytes(text);
			s.WriteByte((byte) b.Length);
			s.Write(b, 0, b.Length);
		}

		static void N16(Stream s, int v) { s.WriteByte((byte) (v >> 8)); s.WriteByte((byte) v); }

		/// <summary>
		/// A server's UDP update: action 1, port, users, flags, pass id, name, description, then
		/// the login parts the auth type asks for.
		/// </summary>
		public static void Register(string name, int port = 5500, string from = "127.0.0.1", int toPort = RegisterPort, int passId = 7, params string[] auth)
		{
			var ms = new MemoryStream();
			N16(ms, 1); N16(ms, port); N16(ms, 3); N16(ms, 0); N16(ms, passId >> 16); N16(ms, passId);
			PString(ms, name); PString(ms, "about " + name);
			foreach (var a in auth) { PString(ms, a); }
			using (var u = new UdpClient(new IPEndPoint(IPAddress.Parse(from), 0)))
			{
				var b = ms.ToArray();
				u.Send(b, b.Length, new IPEndPoint(IPAddress.Loopback, toPort));
			}
		}

		/// <summary>
		/// A client's listing: "HTRK" and version (then login parts), then each reply header with
		/// its records. Null when the tracker closes the connection instead.
		/// </summary>
		public static List<(string Ip, int Port, int Users, string Name, string Desc)> List(string from = "127.0.0.1", int port = ClientPort, int version = 1, params string[] auth)
		{
			try
			{
				using (var c = new TcpClient(new IPEndPoint(IPAddress.Parse(from), 0)))
				{
					c.Connect(IPAddress.Loopback, port);
					var s = c.GetStream();
					s.ReadTimeout = 8000;
					var ms = new MemoryStream();
					ms.Write(Encoding.ASCII.GetBytes("HTRK"), 0, 4); N16(ms, version);
					foreach (var a in auth) { PString(ms, a); }
					s.Write(ms.ToArray(), 0, (int) ms.Length);
					var head = Read(s, 14);
					if (head == null) { return null; }
					var list = new List<(string, int, int, string, string)>();
					// A longer list comes in batches, each with its own header, until the tracker
					// closes the connection.
					for (var h = head.Skip(6).ToArray(); h != null; h = Read(s, 8))
					{
						var count = (h[4] << 8) | h[5];
						var d = Read(s, ((h[2] << 8) | h[3]) - 4);
						for (int i = 0, p = 0; i < count; i++)
						{
							var ip = string.Join(".", d.Skip(p).Take(4));
							var srvPort = (d[p + 4] << 8) | d[p + 5];
							var users = (d[p + 6] << 8) | d[p + 7];
							p += 10;
							var name = Encoding.ASCII.GetString(d, p + 1, d[p]);
							p += 1 + d[p];
							var desc = Encoding.ASCII.GetString(d, p + 1, d[p]);
							p += 1 + d[p];
							list.Add((ip, srvPort, users, name, desc));
						}
					}
					return list;
				}
			}
			catch (Exception e) when (e is IOException || e is SocketException) { return null; }
		}

		static byte[] Read(Stream s, int n)
		{
			var b = new byte[n];
			for (int got = 0, r; got < n; got += r)
			{
				if ((r = s.Read(b, got, n - got)) <= 0) { return null; }
			}
			return b;
		}
	}
}
