using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Sputnik.LNetwork.Proxy {
	/// <summary>
	/// Client side of a SOCKS handshake, run over a socket that is already connected to the proxy.
	/// After Negotiate returns, the socket carries the connection to the target host. Failures are
	/// thrown: SocketException for a broken link, ProtocolViolationException when the proxy answers
	/// with something other than the protocol or refuses the request.
	/// </summary>
	internal abstract class USocksHandler {
		protected USocksHandler(Socket server, string username, string password) {
			Server = server;
			Username = username ?? "";
			Password = password ?? "";
		}

		/// <summary>
		/// The socket connected to the proxy.
		/// </summary>
		protected Socket Server { get; private set; }
		protected string Username { get; private set; }
		protected string Password { get; private set; }

		/// <summary>
		/// Asks the proxy to connect to host:port and waits for its answer.
		/// </summary>
		public abstract void Negotiate(string host, int port);

		/// <summary>
		/// Runs Negotiate on a pool thread and calls callback with null on success, or with the
		/// exception that ended the handshake.
		/// </summary>
		public void BeginNegotiate(string host, int port, HandShakeComplete callback) {
			ThreadPool.QueueUserWorkItem(_ => {
				Exception error = null;
				try {
					Negotiate(host, port);
				} catch (Exception e) {
					error = e;
				}
				callback?.Invoke(error);
			});
		}

		/// <summary>
		/// Returns the handler for a proxy type, or null for ProxyTypes.None.
		/// </summary>
		public static USocksHandler Create(ProxyTypes type, Socket server, string username, string password) {
			switch (type) {
				case ProxyTypes.Socks4:
					return new USocks4Handler(server, username);
				case ProxyTypes.Socks5:
					return new USocks5Handler(server, username, password);
				default:
					return null;
			}
		}

		protected void SendAll(byte[] buffer) {
			int sent = 0;
			while (sent < buffer.Length) {
				int n = Server.Send(buffer, sent, buffer.Length - sent, SocketFlags.None);
				if (n <= 0)
					throw new SocketException((int)SocketError.ConnectionReset);
				sent += n;
			}
		}

		/// <summary>
		/// Reads exactly count bytes; the proxy closing the link first is an error.
		/// </summary>
		protected byte[] ReceiveExact(int count) {
			var buffer = new byte[count];
			int read = 0;
			while (read < count) {
				int n = Server.Receive(buffer, read, count - read, SocketFlags.None);
				if (n <= 0)
					throw new ProtocolViolationException("the proxy closed the connection during the handshake");
				read += n;
			}
			return buffer;
		}

		protected static byte[] PortBytes(int port) {
			if (port < 0 || port > 65535)
				throw new ArgumentOutOfRangeException(nameof(port), "port must be 0 to 65535");
			return new[] { (byte)(port >> 8), (byte)port };
		}
	}
}
