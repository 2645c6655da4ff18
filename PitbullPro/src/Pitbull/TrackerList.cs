/*
 * Holds tracked servers in a list under one lock; All hands callers a snapshot array so they can
 * loop over it without holding the lock.
 */
using System.Collections.Generic;

namespace Pitbull
{
	public class TrackerList
	{
		private readonly object _serverListLock;
		private readonly List<TrackedServer> _serverList;

		public TrackerList()
		{
			_serverList = new List<TrackedServer>();
			_serverListLock = new object();
		}

		public TrackedServer[] All()
		{
			TrackedServer[] servers;
			lock (_serverListLock)
			{
				servers = new TrackedServer[_serverList.Count];
				for (var i = 0; i < servers.Length; i++)
				{
					servers[i] = _serverList[i];
				}
			}
			return servers;
		}

		public void Clear()
		{
			lock (_serverListLock)
			{
				_serverList.Clear();
			}
		}

		public void Add(TrackedServer server)
		{
			lock (_serverListLock)
			{
				// The check uses TrackedServer's default reference equality, so only the same
				// instance is refused; a new object with equal fields is still added.
				if (_serverList.Contains(server)) { return; }
				_serverList.Add(server);
			}
		}

		public void Remove(TrackedServer server)
		{
			lock (_serverListLock)
			{
				if (!_serverList.Contains(server)) { return; }
				_serverList.Remove(server);
			}
		}
	}
}
