/*
 * Tracks temporary bans as IP to expiry time, where Add sets the expiry to Utils.GetSeconds() plus
 * the given seconds and replaces any earlier ban for that IP.
 */
using System.Collections.Generic;

namespace PitbullPro
{
	public class TempBanManager
	{
		private readonly Dictionary<string, ulong> _tempBans;
		private readonly object _tempBansLock = new object();

		public TempBanManager()
		{
			_tempBans = new Dictionary<string, ulong>();
		}

		public void Clear()
		{
			lock (_tempBansLock)
			{
				_tempBans.Clear();
			}
		}

		public void Add(string ip, ulong seconds)
		{
			lock (_tempBansLock)
			{
				if (_tempBans.ContainsKey(ip)) { _tempBans.Remove(ip); }
				_tempBans.Add(ip, Utils.GetSeconds() + seconds);
			}
		}

		public bool IsBanned(string ip)
		{
			bool banned;
			lock (_tempBansLock)
			{
				CheckRemoveBan(ip);
				banned = _tempBans.ContainsKey(ip);
			}
			return banned;
		}

		public void CheckRemoveBan(string ip)
		{
			lock (_tempBansLock)
			{
				if (!_tempBans.ContainsKey(ip)) { return; }
				var seconds = _tempBans[ip];
				// Expired entries leave only when checked: a ban added at 1000 for 60 expires at
				// 1060, is still banned at 1060, and is removed from 1061.
				if (seconds < Utils.GetSeconds()) { _tempBans.Remove(ip); }
			}
		}
	}
}
