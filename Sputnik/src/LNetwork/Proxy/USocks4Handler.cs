using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Sputnik.LNetwork.Proxy {
	/// <summary>
	/// SOCKS4 CONNECT. An IPv4 target is sent as its address; any other host name is sent in the
	/// SOCKS4a form (address 0.0.0.1 followed by the name), so the proxy resolves it. The user name
	/// goes in the user id field; SOCKS4 has no password.
	/// </summary>
	internal class USocks4Handler : USocksHandler {
		private const byte Version = 4;
		private const byte CommandConnect = 1;
		private const byte Granted = 90;

		public USocks4Handler(Socket server, string username) : base(server, username, "") {
		}

		public override void Negotiate(string host, int port) {
			if (string.IsNullOrEmpty(host))
				throw new ArgumentException("no host to connect to", nameof(host));

			var request = new MemoryStream();
			request.WriteByte(Version);
			request.WriteByte(CommandConnect);
			request.Write(PortBytes(port), 0, 2);

			IPAddress address;
			bool useName = true;
			if (IPAddress.TryParse(host, out address)) {
				if (address.AddressFamily != AddressFamily.InterNetwork)
					throw new ProtocolViolationException("SOCKS4 can only reach IPv4 addresses");
				useName = false;
			}

			if (useName)
				request.Write(new byte[] { 0, 0, 0, 1 }, 0, 4);
			else
				request.Write(address.GetAddressBytes(), 0, 4);

			byte[] user = Encoding.UTF8.GetBytes(Username);
			request.Write(user, 0, user.Length);
			request.WriteByte(0);

			if (useName) {
				byte[] name = Encoding.ASCII.GetBytes(host);
				request.Write(name, 0, name.Length);
				request.WriteByte(0);
			}

			SendAll(request.ToArray());

			// Reply: version 0, status, port (2), address (4).
			byte[] reply = ReceiveExact(8);
			if (reply[0] != 0)
				throw new ProtocolViolationException("the proxy did not answer as a SOCKS4 server");
			if (reply[1] != Granted)
				throw new ProtocolViolationException("SOCKS4 request refused: " + StatusText(reply[1]));
		}

		private static string StatusText(byte status) {
			switch (status) {
				case 91: return "rejected or failed";
				case 92: return "the proxy could not reach the client's identd";
				case 93: return "the client's identd reported a different user id";
				default: return "status " + status;
			}
		}
	}
}
