using System.Collections.Generic;

namespace PitbullPro
{
	/// <summary>
	/// Accepted client sockets waiting to be served, each under its own id.
	/// </summary>
	public class HSocketManager
	{
		private readonly Dictionary<uint, HSocket> _sockets;
		private readonly object _socketsLock = new object();
		private uint _nextId;

		public HSocketManager()
		{
			_sockets = new Dictionary<uint, HSocket>();
			_nextId = 0;
		}

		/// <summary>
		/// Adds a socket and returns the id it is kept under.
		/// </summary>
		public uint Add(HSocket sock)
		{
			lock (_socketsLock)
			{
				_nextId++;
				_sockets[_nextId] = sock;
				return _nextId;
			}
		}

		public void Del(uint id)
		{
			lock (_socketsLock)
			{
				_sockets.Remove(id);
			}
		}

		/// <summary>
		/// A copy of the waiting sockets, so callers may Del entries while going through it.
		/// </summary>
		public Dictionary<uint, HSocket> GetSockets()
		{
			lock (_socketsLock)
			{
				return new Dictionary<uint, HSocket>(_sockets);
			}
		}
	}
}
