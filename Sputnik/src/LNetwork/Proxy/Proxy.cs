/*
 * Proxy protocol choices, plus a callback that receives an exception when a handshake completes.
 */
using System;
using System.Net.Sockets;

namespace Sputnik.LNetwork.Proxy {
	public enum ProxyTypes : int {
		None,
		Socks4,
		Socks5
	}

	internal delegate void HandShakeComplete(Exception error);
}
