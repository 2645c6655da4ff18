using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Sputnik.LDateTime;
using Sputnik.LInterfaces;
using Sputnik.LNetwork.Proxy;

namespace Sputnik.LNetwork
{
    /// <summary>
    /// TCP connection or listener for scripts. Nothing here waits for data: ReadSocket moves the
    /// bytes that have already arrived into a receive buffer, and ReceiveData, PeekData, ReadLine
    /// and ReadChar take them from there. SendBuffer sends at once; when the socket is set to
    /// non-blocking and the system buffer is full, the rest is queued (GetUnsentSize) and goes out
    /// on the next send or readiness check. Accept only returns a client that is already waiting.
    /// Connect can go through a SOCKS4/4a or SOCKS5 proxy (UseSocksProxy and the Socks* settings,
    /// set before Connect).
    /// </summary>
    public class UTcpSocket : IUDisposable
    {
        private const int ChunkSize = 65536;
        private const int DefaultHandshakeTimeout = 30000;

        private readonly object _lock = new object();
        private Socket _socket;
        private bool _listening;
        private bool _remoteClosed;
        private ByteQueue _received = new ByteQueue();
        private ByteQueue _unsent = new ByteQueue();
        private long _bytesReceived;
        private long _bytesSent;
        private UDateTimeStamp _connectTime;
        private UDateTimeStamp _lastSendTime;
        private UDateTimeStamp _lastRecvTime;

        public UTcpSocket()
        {
            IsDisposed = false;
            SocksType = ProxyTypes.Socks5;
            SocksAddress = "";
            SocksUsername = "";
            SocksPassword = "";
            _connectTime = UDateTimeStamp.GetDateTimeStampNow();
        }

        /// <summary>
        /// Wraps a client socket returned by a listener's Accept.
        /// </summary>
        private UTcpSocket(Socket accepted) : this()
        {
            _socket = accepted;
        }

        #region Proxy settings
        /// <summary>
        /// When set, Connect reaches the target through the proxy at SocksAddress:SocksPort.
        /// </summary>
        public bool UseSocksProxy { get; set; }
        public string SocksAddress { get; set; }
        public int SocksPort { get; set; }
        public ProxyTypes SocksType { get; set; }
        public string SocksUsername { get; set; }
        public string SocksPassword { get; set; }
        #endregion

        public bool IsDisposed { get; set; }

        /// <summary>
        /// The underlying socket (null before InitSocket and after Close).
        /// </summary>
        public Socket GetSocket()
        {
            return _socket;
        }

        /// <summary>
        /// Creates a fresh IPv4 stream socket, replacing any earlier one.
        /// </summary>
        public void InitSocket()
        {
            lock (_lock)
            {
                CloseSocket(true);
                _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                _listening = false;
                _remoteClosed = false;
                _received.Clear();
                _unsent.Clear();
            }
        }

        /// <summary>
        /// Replaces the socket with one of the given address family while it is not yet in use.
        /// </summary>
        private void EnsureFamily(AddressFamily family)
        {
            if (_socket != null && _socket.AddressFamily == family && !_socket.IsBound)
                return;
            CloseSocket(true);
            _socket = new Socket(family, SocketType.Stream, ProtocolType.Tcp);
        }

        #region Connect / listen / accept
        /// <summary>
        /// Connects to address:port, directly or through the configured proxy. Returns false when
        /// the host cannot be resolved or reached, or the proxy refuses.
        /// </summary>
        public bool Connect(string address, uint port)
        {
            if (IsDisposed || string.IsNullOrEmpty(address) || port > 65535)
                return false;

            lock (_lock)
            {
                try
                {
                    if (UseSocksProxy && SocksType != ProxyTypes.None)
                    {
                        if (string.IsNullOrEmpty(SocksAddress) || SocksPort <= 0 || SocksPort > 65535)
                            return false;
                        if (!ConnectDirect(SocksAddress, SocksPort))
                            return false;
                        if (!Handshake(address, (int)port))
                        {
                            CloseSocket(true);
                            return false;
                        }
                    }
                    else if (!ConnectDirect(address, (int)port))
                    {
                        return false;
                    }

                    _listening = false;
                    _remoteClosed = false;
                    _received.Clear();
                    _unsent.Clear();
                    _connectTime = UDateTimeStamp.GetDateTimeStampNow();
                    return true;
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException || e is ArgumentException)
                {
                    CloseSocket(true);
                    return false;
                }
            }
        }

        /// <summary>
        /// Tries the addresses of host in turn, IPv4 ones first.
        /// </summary>
        private bool ConnectDirect(string host, int port)
        {
            IPAddress[] addresses = Resolve(host);
            foreach (var ip in addresses)
            {
                try
                {
                    EnsureFamily(ip.AddressFamily);
                    _socket.Connect(new IPEndPoint(ip, port));
                    return true;
                }
                catch (SocketException)
                {
                    CloseSocket(true);
                }
            }
            return false;
        }

        private static IPAddress[] Resolve(string host)
        {
            IPAddress ip;
            if (IPAddress.TryParse(host, out ip))
                return new[] { ip };

            IPAddress[] all;
            try
            {
                all = Dns.GetHostAddresses(host);
            }
            catch (Exception e) when (e is SocketException || e is ArgumentException)
            {
                return new IPAddress[0];
            }

            var ordered = new System.Collections.Generic.List<IPAddress>();
            foreach (var a in all)
                if (a.AddressFamily == AddressFamily.InterNetwork)
                    ordered.Add(a);
            foreach (var a in all)
                if (a.AddressFamily == AddressFamily.InterNetworkV6)
                    ordered.Add(a);
            return ordered.ToArray();
        }

        /// <summary>
        /// Runs the proxy handshake for host:port and waits for it at most the receive timeout of
        /// the socket (30 seconds when none is set). On time-out the socket is closed, which also
        /// ends the handshake thread.
        /// </summary>
        private bool Handshake(string host, int port)
        {
            USocksHandler handler = USocksHandler.Create(SocksType, _socket, SocksUsername, SocksPassword);
            if (handler == null)
                return true;

            var gate = new object();
            bool finished = false;
            Exception error = null;
            int timeout = _socket.ReceiveTimeout > 0 ? _socket.ReceiveTimeout : DefaultHandshakeTimeout;

            handler.BeginNegotiate(host, port, e =>
            {
                lock (gate)
                {
                    error = e;
                    finished = true;
                    Monitor.PulseAll(gate);
                }
            });

            lock (gate)
            {
                DateTime deadline = DateTime.UtcNow.AddMilliseconds(timeout);
                while (!finished)
                {
                    int left = (int)(deadline - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0 || !Monitor.Wait(gate, left))
                        break;
                }
                return finished && error == null;
            }
        }

        /// <summary>
        /// Binds to address:port and starts listening. The address may be an IP, a host name,
        /// "Any" (all IPv4 interfaces), "Any6", "Loopback" or "Loopback6". Returns false when the
        /// address is unknown or the port cannot be bound.
        /// </summary>
        public bool Listen(string address, int port)
        {
            if (IsDisposed || port < 0 || port > 65535)
                return false;

            IPAddress ip;
            switch ((address ?? "").Trim().ToLowerInvariant())
            {
                case "":
                case "any":
                    ip = IPAddress.Any;
                    break;
                case "any6":
                case "ipv6any":
                    ip = IPAddress.IPv6Any;
                    break;
                case "loopback":
                case "localhost":
                    ip = IPAddress.Loopback;
                    break;
                case "loopback6":
                case "ipv6loopback":
                    ip = IPAddress.IPv6Loopback;
                    break;
                default:
                    IPAddress[] found = Resolve(address.Trim());
                    if (found.Length == 0)
                        return false;
                    ip = found[0];
                    break;
            }

            lock (_lock)
            {
                try
                {
                    EnsureFamily(ip.AddressFamily);
                    AllowRebind(_socket);
                    _socket.Bind(new IPEndPoint(ip, port));
                    _socket.Listen((int)SocketOptionName.MaxConnections);
                    _listening = true;
                    _remoteClosed = false;
                    _connectTime = UDateTimeStamp.GetDateTimeStampNow();
                    return true;
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    CloseSocket(true);
                    return false;
                }
            }
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int setsockopt(IntPtr socket, int level, int name, ref int value, int length);

        /// <summary>
        /// On Linux, lets a listener bind its port again while old connections of an earlier
        /// listener are still in TIME_WAIT (SO_REUSEADDR). Socket.ReuseAddress is not used: Mono
        /// also sets SO_REUSEPORT with it, and then a second listener could bind a port that is
        /// in use.
        /// </summary>
        private static void AllowRebind(Socket socket)
        {
            if (Environment.OSVersion.Platform != PlatformID.Unix || !System.IO.Directory.Exists("/proc/self"))
                return;
            try
            {
                int on = 1;
                setsockopt(socket.Handle, 1 /* SOL_SOCKET */, 2 /* SO_REUSEADDR */, ref on, sizeof(int));
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
            }
        }

        /// <summary>
        /// Returns the next client waiting on a listening socket, or null when none is waiting.
        /// </summary>
        public UTcpSocket Accept()
        {
            lock (_lock)
            {
                if (IsDisposed || _socket == null || !_listening)
                    return null;
                try
                {
                    if (!_socket.Poll(0, SelectMode.SelectRead))
                        return null;
                    Socket client = _socket.Accept();
                    return new UTcpSocket(client);
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return null;
                }
            }
        }
        #endregion

        #region Receiving
        /// <summary>
        /// Moves every byte that has arrived into the receive buffer without waiting, and notes an
        /// orderly close by the other side. Returns the number of bytes moved.
        /// </summary>
        public int ReadSocket()
        {
            lock (_lock)
            {
                if (IsDisposed || _socket == null || _listening || _remoteClosed)
                    return 0;

                int total = 0;
                try
                {
                    var chunk = new byte[ChunkSize];
                    while (true)
                    {
                        int available = _socket.Available;
                        if (available <= 0)
                        {
                            // Readable with nothing to read means the other side closed.
                            if (_socket.Poll(0, SelectMode.SelectRead) && _socket.Available == 0)
                                _remoteClosed = true;
                            break;
                        }

                        SocketError error;
                        int n = _socket.Receive(chunk, 0, Math.Min(available, chunk.Length), SocketFlags.None, out error);
                        if (error == SocketError.WouldBlock)
                            break;
                        if (n <= 0 || error != SocketError.Success)
                        {
                            _remoteClosed = true;
                            break;
                        }
                        _received.Append(chunk, 0, n);
                        total += n;
                    }
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    _remoteClosed = true;
                }

                if (total > 0)
                {
                    _bytesReceived += total;
                    _lastRecvTime = UDateTimeStamp.GetDateTimeStampNow();
                }
                return total;
            }
        }

        /// <summary>
        /// Takes up to size bytes from the receive buffer (all of it when size is negative).
        /// </summary>
        public byte[] ReceiveData(int size)
        {
            lock (_lock)
            {
                int n = size < 0 ? _received.Count : Math.Min(size, _received.Count);
                return _received.Take(n);
            }
        }

        /// <summary>
        /// Like ReceiveData but leaves the bytes in the buffer.
        /// </summary>
        public byte[] PeekData(int size)
        {
            lock (_lock)
            {
                int n = size < 0 ? _received.Count : Math.Min(size, _received.Count);
                return _received.Peek(n);
            }
        }

        /// <summary>
        /// Bytes in the receive buffer.
        /// </summary>
        public int ReceiveSize()
        {
            lock (_lock)
            {
                return _received.Count;
            }
        }

        /// <summary>
        /// Bytes that can be peeked: the receive buffer plus what the system holds unread.
        /// </summary>
        public int PeekSize()
        {
            lock (_lock)
            {
                int pending = 0;
                try
                {
                    if (_socket != null && !_listening && !_remoteClosed)
                        pending = _socket.Available;
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                    pending = 0;
                }
                return _received.Count + pending;
            }
        }

        /// <summary>
        /// True when at least size bytes (at least one when size is 0 or less) are buffered.
        /// </summary>
        public bool IsReadyToReceive(int size)
        {
            lock (_lock)
            {
                return size <= 0 ? _received.Count > 0 : _received.Count >= size;
            }
        }

        public bool IsReadyToPeek(int size)
        {
            return IsReadyToReceive(size);
        }

        /// <summary>
        /// Takes one UTF-8 character from the buffer; '\0' when no whole character is buffered.
        /// A character outside the 16-bit range, or a bad sequence, gives U+FFFD.
        /// </summary>
        public char ReadChar()
        {
            lock (_lock)
            {
                if (_received.Count == 0)
                    return '\0';

                byte lead = _received.PeekByte(0);
                int length = lead < 0x80 ? 1 : lead >= 0xF0 ? 4 : lead >= 0xE0 ? 3 : lead >= 0xC0 ? 2 : 1;
                if (_received.Count < length)
                {
                    // An incomplete sequence waits for the rest unless the other side has gone.
                    if (!_remoteClosed)
                        return '\0';
                    length = _received.Count;
                }

                byte[] bytes = _received.Take(length);
                if (length == 1)
                    return lead < 0x80 ? (char)lead : '\uFFFD';
                string s = Encoding.UTF8.GetString(bytes);
                return s.Length == 1 ? s[0] : '\uFFFD';
            }
        }

        /// <summary>
        /// Takes one line (up to "\n", with a trailing "\r" removed) as UTF-8 text. Returns null
        /// when no whole line is buffered; once the other side has closed, the unterminated rest
        /// is returned as the last line.
        /// </summary>
        public string ReadLine()
        {
            lock (_lock)
            {
                int newline = _received.IndexOf((byte)'\n');
                byte[] line;
                if (newline < 0)
                {
                    if (!_remoteClosed || _received.Count == 0)
                        return null;
                    line = _received.Take(_received.Count);
                }
                else
                {
                    line = _received.Take(newline + 1);
                }

                int length = line.Length;
                if (length > 0 && line[length - 1] == '\n')
                    length--;
                if (length > 0 && line[length - 1] == '\r')
                    length--;
                return Encoding.UTF8.GetString(line, 0, length);
            }
        }
        #endregion

        #region Sending
        /// <summary>
        /// Sends data after anything still queued. Returns false when the connection failed.
        /// </summary>
        public bool SendBuffer(byte[] data)
        {
            lock (_lock)
            {
                if (IsDisposed || _socket == null || _listening || data == null)
                    return false;

                if (_unsent.Count > 0)
                {
                    _unsent.Append(data, 0, data.Length);
                    return Flush();
                }

                int sent;
                if (!SendSome(data, 0, data.Length, out sent))
                    return false;
                if (sent < data.Length)
                    _unsent.Append(data, sent, data.Length - sent);
                return true;
            }
        }

        /// <summary>
        /// Sends what it can without blocking a non-blocking socket; sent is how much went.
        /// </summary>
        private bool SendSome(byte[] data, int offset, int count, out int sent)
        {
            sent = 0;
            try
            {
                while (sent < count)
                {
                    SocketError error;
                    int n = _socket.Send(data, offset + sent, count - sent, SocketFlags.None, out error);
                    if (n > 0)
                    {
                        sent += n;
                        _bytesSent += n;
                        _lastSendTime = UDateTimeStamp.GetDateTimeStampNow();
                    }
                    if (error == SocketError.WouldBlock || error == SocketError.NoBufferSpaceAvailable)
                        return true;
                    if (error != SocketError.Success)
                        return false;
                    if (n <= 0)
                        return true;
                }
                return true;
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends as much of the queue as goes without blocking.
        /// </summary>
        private bool Flush()
        {
            if (_unsent.Count == 0 || _socket == null)
                return true;
            byte[] pending = _unsent.Peek(_unsent.Count);
            int sent;
            bool ok = SendSome(pending, 0, pending.Length, out sent);
            _unsent.Take(sent);
            return ok;
        }

        /// <summary>
        /// Bytes queued but not yet handed to the system (after trying to send them).
        /// </summary>
        public int GetUnsentSize()
        {
            lock (_lock)
            {
                Flush();
                return _unsent.Count;
            }
        }

        /// <summary>
        /// True when nothing is queued and the socket can take more data now.
        /// </summary>
        public bool IsReadyToSend()
        {
            lock (_lock)
            {
                if (IsDisposed || _socket == null || _listening || _remoteClosed)
                    return false;
                Flush();
                if (_unsent.Count > 0)
                    return false;
                try
                {
                    return _socket.Poll(0, SelectMode.SelectWrite);
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                    return false;
                }
            }
        }
        #endregion

        #region State
        /// <summary>
        /// Socket.Poll, waiting up to microSeconds. For reading, buffered data (or a waiting
        /// client on a listener) counts as readable; for writing, the queue is flushed first.
        /// </summary>
        public bool Poll(int microSeconds, SelectMode mode)
        {
            Socket socket;
            lock (_lock)
            {
                if (IsDisposed || _socket == null)
                    return false;
                if (mode == SelectMode.SelectRead && _received.Count > 0)
                    return true;
                if (mode == SelectMode.SelectWrite)
                    Flush();
                socket = _socket;
            }

            // Waiting happens outside the lock so other threads can still use the socket.
            try
            {
                return socket.Poll(microSeconds, mode);
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                return false;
            }
        }

        /// <summary>
        /// True while the connection is up: a listener while bound, a client while connected and
        /// not closed by the other side (checked with a zero-time poll).
        /// </summary>
        public bool IsConnectedWithPoll()
        {
            lock (_lock)
            {
                if (IsDisposed || _socket == null)
                    return false;
                try
                {
                    if (_listening)
                        return _socket.IsBound;
                    if (_remoteClosed || !_socket.Connected)
                        return false;
                    if (_socket.Poll(0, SelectMode.SelectRead) && _socket.Available == 0)
                    {
                        _remoteClosed = true;
                        return false;
                    }
                    return true;
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                    return false;
                }
            }
        }

        public long GetBytesReceived()
        {
            lock (_lock)
            {
                return _bytesReceived;
            }
        }

        public long GetBytesSent()
        {
            lock (_lock)
            {
                return _bytesSent;
            }
        }

        /// <summary>
        /// When the connection was made (or the listener started); before that, when this object
        /// was created.
        /// </summary>
        public UDateTimeStamp GetConnectTime()
        {
            return _connectTime;
        }

        /// <summary>
        /// When data was last sent; null if never.
        /// </summary>
        public UDateTimeStamp GetLastSendTime()
        {
            return _lastSendTime;
        }

        /// <summary>
        /// When data was last received; null if never.
        /// </summary>
        public UDateTimeStamp GetLastRecvTime()
        {
            return _lastRecvTime;
        }

        /// <summary>
        /// The address of the other side, or for a listener (or an unconnected socket) the local
        /// address; empty when there is none.
        /// </summary>
        public string GetIp()
        {
            lock (_lock)
            {
                if (_socket == null)
                    return "";
                try
                {
                    var endPoint = (_listening ? _socket.LocalEndPoint : _socket.RemoteEndPoint ?? _socket.LocalEndPoint) as IPEndPoint;
                    return endPoint == null ? "" : endPoint.Address.ToString();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                    return "";
                }
            }
        }
        #endregion

        #region Closing
        /// <summary>
        /// Closes the connection. Normally queued data is offered once more and the other side
        /// gets an orderly end of stream; with destroying the connection is reset at once and
        /// anything unsent is dropped.
        /// </summary>
        public void Close(bool destroying)
        {
            lock (_lock)
            {
                CloseSocket(destroying);
            }
        }

        private void CloseSocket(bool destroying)
        {
            Socket socket = _socket;
            _socket = null;
            _listening = false;
            if (socket == null)
                return;

            try
            {
                if (destroying)
                {
                    if (socket.Connected)
                        socket.LingerState = new LingerOption(true, 0);
                }
                else if (socket.Connected)
                {
                    if (_unsent.Count > 0)
                    {
                        byte[] pending = _unsent.Peek(_unsent.Count);
                        try
                        {
                            socket.Send(pending, 0, pending.Length, SocketFlags.None, out SocketError _);
                        }
                        catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                        {
                        }
                    }
                    socket.Shutdown(SocketShutdown.Both);
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
            {
            }
            finally
            {
                _unsent.Clear();
                try
                {
                    socket.Close();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                }
            }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                if (IsDisposed)
                    return;
                IsDisposed = true;
                CloseSocket(false);
                _received.Clear();
            }
        }
        #endregion

        /// <summary>
        /// Growable first-in first-out byte buffer.
        /// </summary>
        private sealed class ByteQueue
        {
            private byte[] _data = new byte[0];
            private int _start;
            private int _count;

            public int Count
            {
                get { return _count; }
            }

            public void Clear()
            {
                _data = new byte[0];
                _start = 0;
                _count = 0;
            }

            public void Append(byte[] source, int offset, int count)
            {
                if (count <= 0)
                    return;
                if (_start + _count + count > _data.Length)
                {
                    if (_count + count <= _data.Length)
                    {
                        Buffer.BlockCopy(_data, _start, _data, 0, _count);
                    }
                    else
                    {
                        var bigger = new byte[Math.Max(_data.Length * 2, _count + count)];
                        Buffer.BlockCopy(_data, _start, bigger, 0, _count);
                        _data = bigger;
                    }
                    _start = 0;
                }
                Buffer.BlockCopy(source, offset, _data, _start + _count, count);
                _count += count;
            }

            public byte[] Peek(int count)
            {
                count = Math.Max(0, Math.Min(count, _count));
                var ret = new byte[count];
                Buffer.BlockCopy(_data, _start, ret, 0, count);
                return ret;
            }

            public byte PeekByte(int index)
            {
                return _data[_start + index];
            }

            public byte[] Take(int count)
            {
                byte[] ret = Peek(count);
                _start += ret.Length;
                _count -= ret.Length;
                if (_count == 0)
                    _start = 0;
                return ret;
            }

            public int IndexOf(byte value)
            {
                int i = Array.IndexOf(_data, value, _start, _count);
                return i < 0 ? -1 : i - _start;
            }
        }
    }
}
