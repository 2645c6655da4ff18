namespace PitbullPro {
	using System;
	using System.Diagnostics;
	using System.Net.Sockets;
	using System.Runtime.InteropServices;
	using Sputnik.LBinary;
	using Sputnik.LInterfaces;
	using System.Threading;
	using System.Net;




	/// <summary>
	/// a class for managing sockets.
	/// </summary>
	public class HSocket : IUDisposable {
		public bool IsDisposed { get; set; }

		/// <summary>
		/// receive packets in increments of this amount of data
		/// </summary>
		public static uint RecvSize = 102400;

		/// <summary>
		/// minimum amount of time to spend between receiving packets
		/// </summary>
		public static uint MinRecvTime = 4;

		/// <summary>
		/// minimum amount of time to spend downloading something
		/// </summary>
		public static uint MinDownloadTime = 300;

		/// <summary>
		/// minimum amount of time to spend before waiting for another cycle
		/// </summary>
		public static uint MinCryptTime = 60;

		/// <summary>
		/// minimum amount of time to go through folder cycle in,
		/// </summary>
		public static uint MinFldrCycleTime = 60;

		/// <summary>
		/// the main socket handler:
		/// </summary>
		public Socket MySocket;

		public const uint TimeOut = 60; // 60 seconds.

		/// <summary>
		/// how many times has the socket failed to load.
		/// </summary>
		private ulong _pollFails = 0;

		/// <summary>
		/// the data size that was left over from one attempt:
		/// </summary>
		private int _lastAvailable = 0;

		/// <summary>
		/// whether the last connection attempt succeeded
		/// </summary>
		private bool _isConnectionSuccessful;

		/// <summary>
		/// a mutex for monitoring whether a connection succeeded
		/// </summary>
		private ManualResetEvent _timeoutObject;

		/// <summary>
		/// the ip the socket is connected to
		/// </summary>
		public string Ip {
			get {
				if (MySocket == null)
					return "";
				if (IsConnected == false)
					return "";

				try {
					return ((IPEndPoint) MySocket.RemoteEndPoint).Address.ToString();
				} catch {
					return ""; // no ip
				}

			}
		}

		/// <summary>
		/// standard meaning of 'connected'
		/// </summary>
		public bool IsConnected {
			get {
				try {
					return MySocket != null && MySocket.Connected;
				} catch {
					return false;
				}

			}
		}

		/// <summary>
		/// this checks the disconnect flag we provide
		/// </summary>
		public bool IsConnectedOnly {
			get { return MySocket != null && MySocket.Connected && _closed == false; }
		}

		/// <summary>
		/// how much data this socket has.
		/// </summary>
		public uint Available {
			get {
				try {
					if (MySocket == null)
						return 0;
					if (MySocket.Connected == false)
						return 0;
					return (uint) MySocket.Available;
				} catch (SocketException) {
					return 0;
				}
			}
		}

		/// <summary>
		/// the unique id is used to identify seperate socket sessions from the client
		/// </summary>
		private uint _uniqueId;

		private bool _closed;

		/// <summary>
		/// indicates whether the socket should be inited
		/// </summary>
		public void InitSocket() {
			_closed = false;
			_isConnectionSuccessful = false;
			{
				InitSocketRegular();
			}
		}

		/// <summary>
		/// socks connection type
		/// </summary>
		public void InitSocketSocks() {
			return;
		}

		/// <summary>
		/// the standard connection type:
		/// </summary>
		private void InitSocketRegular() {

			// Only IPv4 TCP sockets are made here. Blocking send and receive calls give up after
			// 30 seconds.
			MySocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp) {
				ReceiveTimeout = 30000,
				SendTimeout = 30000
			}; // 30 seconds.
			SetDesiredKeepAlive(MySocket);
			// Linger for 3 seconds so Close waits briefly for unsent data before dropping it.
			MySocket.LingerState = new LingerOption(true, 3);

		}

		/// <summary>
		/// sets the pings for when the socket should be deemed as lost.
		/// </summary>
		public static void SetDesiredKeepAlive(Socket socket) {
			socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
			// The first keep-alive probe is sent after 10 s idle, and probes repeat every 20 s
			// after that.
			SetKeepAlive(socket, true, 10000, 20000);
		}

		/// <summary>
		/// Enable the TCP keepalive mechanism.
		/// </summary>
		/// <remarks>
		/// <para>This method enables the TCP keepalive mechanism for the underlying socket implementation.</para>
		/// </remarks>
		/// <param name="tcpc">the socket to configure.</param>
		/// <param name="onOff">true to enable TCP keepalive, false to disable.</param>
		/// <param name="keepAliveTime">Non-zero value to specify the keepalive timeout, in milliseconds; zero to omit.</param>
		/// <param name="keepAliveInterval">
		/// Non-zero value to specify the retry intervals for keepalive packets, in milliseconds;
		/// zero to omit.
		/// </param>
		public static void SetKeepAlive(Socket tcpc, bool onOff, uint keepAliveTime, uint keepAliveInterval) {
			// The buffer holds three 32-bit little-endian values in the order on/off, idle time
			// and interval: 12 bytes. This is the layout the KeepAliveValues control code expects.
			var inValue = new byte[Marshal.SizeOf(typeof(uint)) * 3];  // int = 4bytes, onoff, time, intr = 12byte

			// onoff
			BitConverter.GetBytes((onOff ? 1u : 0u)).CopyTo(inValue, 0);

			// time (in milliseonds)
			BitConverter.GetBytes(keepAliveTime).CopyTo(inValue, Marshal.SizeOf(typeof(uint)));

			// interval (in ms)
			BitConverter.GetBytes(keepAliveInterval).CopyTo(inValue, Marshal.SizeOf(typeof(uint)) * 2);

			tcpc.IOControl(IOControlCode.KeepAliveValues, inValue, null);
		}

		/// <summary>
		/// shuts down and closes the socket, optionally pausing between the steps
		/// </summary>
		public void SafeClose(bool safeWait = false) {
			// The closed flag is set first so a forced receive loop on another thread stops even
			// if closing throws.
			_closed = true;
			if (MySocket == null)
				return;

			// With safeWait the close takes about 7 seconds in all and blocks the calling thread
			// for that time.
			if (safeWait)
				Thread.Sleep(3000);

			try {
				MySocket.Shutdown(SocketShutdown.Both);
				if (safeWait)
					Thread.Sleep(2000);
			} catch { }

			try {
				MySocket.Close();
				if (safeWait)
					Thread.Sleep(2000);
			} catch { }
		}

		/// <summary>
		/// retrieves the ip for an input
		/// </summary>
		public static string ResolveIp(string ip) {
			try {
				var x = Dns.GetHostAddresses(ip);
				// Only the first address DNS returns is used, and it may be IPv6.
				if (x.Length > 0)
					return x[0].ToString();
			} catch {
				return "";
			}
			return "";
		}

		/// <summary>
		/// resolves a server to an ip address:
		/// </summary>
		public static string ResolveServer(string server) {
			IPAddress address;

			if (IPAddress.TryParse(server, out address) == false) {
				// try DNS:
				return ResolveIp(server);
			}

			switch (address.AddressFamily) {
				case AddressFamily.InterNetwork:
					// IPv4
					return address.ToString();
				case AddressFamily.InterNetworkV6:
					// IPv6
					return address.ToString();
				default:
					// DNS
					return ResolveIp(server);
			}
		}

		/// <summary>
		/// resolves an ip address to an IPAddress object
		/// </summary>
		public static IPAddress ResolveToIpAddress(string server) {
			IPAddress address;

			if (IPAddress.TryParse(server, out address) == false) {
				return new IPAddress(0);
			}
			return address;
		}

		/// <summary>
		/// gets a unique id that seperates this connecc from others
		/// </summary>
		public uint GetUniqueId() {
			// Ids start at 1 unless SetUniqueIdStart is called. The counter wraps to 0 past
			// uint.MaxValue and is not thread-safe.
			_uniqueId++;
			return _uniqueId;
		}

		/// <summary>
		/// lets you override some unique id:
		/// </summary>
		public void SetUniqueIdStart(uint value) {
			_uniqueId = value;
		}

		public void DebugPrint(string msg) {
			Console.WriteLine(msg);
		}

		/// <summary>
		/// destructor
		/// </summary>
		public void Dispose() {
			if (IsDisposed)
				return;
			IsDisposed = true;
		}

		/// <summary>
		/// connects an socket:
		/// </summary>
		public bool SocketConnect(string ip, uint port) {
			_closed = false;
			// A new event is made for every attempt, so a late callback from an earlier attempt
			// signals an event no one is waiting on.
			_timeoutObject = new ManualResetEvent(false);
			_isConnectionSuccessful = false;
			_timeoutObject.Reset();

			try {
				// InitSocket must run before this, because MySocket is used without a null check.
				MySocket.BeginConnect(ip, (Int32) port, new AsyncCallback(CallBackMethod), MySocket);
			} catch {
				return false;
				// something wrong:
			}

			// 5 second timeout:
			if (_timeoutObject.WaitOne(5000, false)) {
				return _isConnectionSuccessful;
			}

			// On timeout the event is closed while the connect may still be running. The callback
			// swallows the error it gets from setting a closed event.
			_timeoutObject.Close();

			return false;
		}

		/// <summary>
		/// connection attempt
		/// </summary>
		private void CallBackMethod(IAsyncResult asyncresult) {
			try {
				// begin regular processing
				_isConnectionSuccessful = false;
				var tcpclient = asyncresult.AsyncState as Socket;
				if (tcpclient != null) {
					tcpclient.EndConnect(asyncresult);
					_isConnectionSuccessful = true;
				}
			} catch (Exception) {
				_isConnectionSuccessful = false;
			} finally {
				// wake up the waiting connect call:
				try {
					_timeoutObject.Set();
				} catch { }
			}
		}

		/// <summary>
		/// attempts to send data from a socket
		/// </summary>
		/// <param name="data"></param>
		/// <param name="sendSize"></param>
		/// <returns></returns>
		public int SocketSend(byte[] data, int sendSize = -1) {
			if (MySocket == null)
				return -1;
			try {

				// A sendSize of -1 sends the whole array. A larger value than the array fails the
				// copy and returns -1.
				var totalSendSize = sendSize == -1 ? data.Length : sendSize;
				var currentlySent = 0u;

				// instead of sending everything all at once, we cycle through the sends until we know we've send
				// enough
				while (currentlySent < totalSendSize) {
					var remaining = totalSendSize - currentlySent;
					// Data is sent in pieces of at most RecvSize (102400) bytes with a 1 ms pause
					// between them. For example, 250000 bytes go as 102400, 102400 and 45600.
					var sendamt = (uint) Math.Min(remaining, RecvSize);

					var sendData = new byte[sendamt];

					Array.Copy(data, currentlySent, sendData, 0, sendamt);

					if (MySocket == null)
						return -1;

					MySocket.Send(sendData);

					currentlySent += sendamt;

					Thread.Sleep(1);
				}
				// On failure partway through, -1 is returned, and the number of bytes already sent
				// is lost.
				return (int) currentlySent;
			} catch (Exception) {
				// some kind of fail
				return -1;
			}
		}

		/// <summary>
		/// attempts to receive raw data. This will not respond to disconnects, it just returns whatever data there is. If there isn't enough it will return a buffer with any data it retrieves.
		/// </summary>
		/// <param name="dataSize"></param>
		/// <param name="force"></param>
		/// <param name="timeOut"></param>
		/// <returns></returns>
		public SocketData SocketReceive(uint dataSize, bool force = false, uint timeOut = TimeOut) {
			// no data:
			if (dataSize <= 0)
				return new SocketData(false);

			// no network:
			if (MySocket == null)
				return new SocketData(true);
			if (MySocket.Connected == false)
				return new SocketData(true);

			// Without force, an empty queue gives a non-error empty result so polling callers can
			// try again.
			var sd = new SocketData(new byte[dataSize]);

			// we need to wait for some traffic.
			if (!force && Available <= 0)
				return new SocketData(false);

			try {
				// when the wait began, in seconds; it gives up timeOut seconds after that.
				// (we put the force check up here as an optimisation)
				var waitStart = (force ? Utils.GetSeconds() : 0);

				// wait for the data to arrive
				if (force) {
					var timer = new Stopwatch();
					timer.Start();
					while (Available < dataSize) {
						if (MySocket == null || _closed)
							return new SocketData(true);

						// wait very long period of time to check for disconnects:
						if (timer.ElapsedMilliseconds > 1000) {

							// socket disconnect issue:
							if (IsConnected == false)
								return new SocketData(true);

							timer.Reset();
							timer.Start();
						}


						// check timeout:
						if (Utils.GetSeconds() - waitStart > timeOut)
							return new SocketData(true);

						Thread.Sleep(1);
					}
				}

				// retrieval of data.
				sd.Size = (uint) MySocket.Receive(sd.Data, (int)dataSize, SocketFlags.None);
			} catch (Exception e) {
				sd.Error = true;
				sd.ErrorObj = e;
				// an error. Seems that theres no more data
				return sd;
			}

			sd.Position = 0;

			if (sd.Size != 0)
				return sd;
			// Zero bytes from a connected stream means the peer closed it, so this is reported as
			// an error.
			sd = new SocketData(true) {
				ErrorObj = "Societ recieved no data"
			};

			return sd;
		}

		/// <summary>
		/// receives a Hotline-style P-String over a socket
		/// </summary>
		/// <param name="timeOut"></param>
		/// <returns></returns>
		public SocketData SocketReceivePString(uint timeOut = TimeOut) {
			var sd = SocketReceive(1, true, timeOut);
			if (sd.Size != 1 || sd.Error)
				return new SocketData(true);

			// A P-String is one length byte (0–255) followed by that many bytes. A zero length
			// makes the second receive return a non-error empty result, and because its size
			// matches, an empty string is returned.
			var size = UBitConverter.UnpackSingle("C", 0, sd.Data).ToByte();
			sd = SocketReceive(size, true, timeOut);

			if (sd.Size != size || sd.Error)
				return new SocketData(true);

			var retVal = new byte[size];
			for (var i = 0; i < size; i++)
				retVal[i] = sd.Data[i];
			return new SocketData(retVal);
		}

	}

}
