using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Sputnik.LNetwork.Proxy {
	/// <summary>
	/// SOCKS5 CONNECT (RFC 1928). It offers "no authentication", and also user name/password
	/// (RFC 1929) when a user name is set. The target goes as an IPv4 or IPv6 address when it is
	/// one, otherwise as a domain name for the proxy to resolve.
	/// </summary>
	internal class USocks5Handler : USocksHandler {
		private const byte Version = 5;
		private const byte MethodNone = 0x00;
		private const byte MethodUserPass = 0x02;
		private const byte MethodRefused = 0xFF;
		private const byte CommandConnect = 1;
		private const byte AddressIPv4 = 1;
		private const byte AddressDomain = 3;
		private const byte AddressIPv6 = 4;

		public USocks5Handler(Socket server, string username, string password) : base(server, username, password) {
		}

		public override void Negotiate(string host, int port) {
			if (string.IsNullOrEmpty(host))
				throw new ArgumentException("no host to connect to", nameof(host));

			bool withLogin = Username.Length > 0;
			SendAll(withLogin
				? new byte[] { Version, 2, MethodNone, MethodUserPass }
				: new byte[] { Version, 1, MethodNone });

			byte[] choice = ReceiveExact(2);
			if (choice[0] != Version)
				throw new ProtocolViolationException("the proxy did not answer as a SOCKS5 server");

			switch (choice[1]) {
				case MethodNone:
					break;
				case MethodUserPass:
					if (!withLogin)
						throw new ProtocolViolationException("the proxy asks for a user name and password");
					Login();
					break;
				case MethodRefused:
					throw new ProtocolViolationException("the proxy accepts none of the offered authentication methods");
				default:
					throw new ProtocolViolationException("the proxy chose an unknown authentication method " + choice[1]);
			}

			var request = new MemoryStream();
			request.WriteByte(Version);
			request.WriteByte(CommandConnect);
			request.WriteByte(0);

			IPAddress address;
			if (IPAddress.TryParse(host, out address) && (address.AddressFamily == AddressFamily.InterNetwork || address.AddressFamily == AddressFamily.InterNetworkV6)) {
				request.WriteByte(address.AddressFamily == AddressFamily.InterNetwork ? AddressIPv4 : AddressIPv6);
				byte[] raw = address.GetAddressBytes();
				request.Write(raw, 0, raw.Length);
			} else {
				byte[] name = Encoding.ASCII.GetBytes(host);
				if (name.Length > 255)
					throw new ArgumentException("host name longer than 255 bytes", nameof(host));
				request.WriteByte(AddressDomain);
				request.WriteByte((byte)name.Length);
				request.Write(name, 0, name.Length);
			}
			request.Write(PortBytes(port), 0, 2);
			SendAll(request.ToArray());

			// Reply: version, status, reserved, address type, bound address, bound port.
			byte[] head = ReceiveExact(4);
			if (head[0] != Version)
				throw new ProtocolViolationException("the proxy did not answer as a SOCKS5 server");
			if (head[1] != 0)
				throw new ProtocolViolationException("SOCKS5 request refused: " + StatusText(head[1]));

			int addressLength;
			switch (head[3]) {
				case AddressIPv4:
					addressLength = 4;
					break;
				case AddressIPv6:
					addressLength = 16;
					break;
				case AddressDomain:
					addressLength = ReceiveExact(1)[0];
					break;
				default:
					throw new ProtocolViolationException("the proxy answered with an unknown address type " + head[3]);
			}
			ReceiveExact(addressLength + 2);
		}

		private void Login() {
			byte[] user = Encoding.UTF8.GetBytes(Username);
			byte[] pass = Encoding.UTF8.GetBytes(Password);
			if (user.Length > 255 || pass.Length > 255)
				throw new ArgumentException("SOCKS5 user names and passwords are at most 255 bytes");

			var request = new MemoryStream();
			request.WriteByte(1);
			request.WriteByte((byte)user.Length);
			request.Write(user, 0, user.Length);
			request.WriteByte((byte)pass.Length);
			request.Write(pass, 0, pass.Length);
			SendAll(request.ToArray());

			byte[] reply = ReceiveExact(2);
			if (reply[1] != 0)
				throw new ProtocolViolationException("the proxy refused the user name or password");
		}

		private static string StatusText(byte status) {
			switch (status) {
				case 1: return "general failure";
				case 2: return "connection not allowed by ruleset";
				case 3: return "network unreachable";
				case 4: return "host unreachable";
				case 5: return "connection refused";
				case 6: return "TTL expired";
				case 7: return "command not supported";
				case 8: return "address type not supported";
				default: return "status " + status;
			}
		}
	}
}
