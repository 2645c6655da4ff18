namespace PitbullPro
{
	/// <summary>
	/// One entry of a PermBanManager list: an IP (or, in the clone list, a host[:port]), the date
	/// it was added, a note and whether it is in force. A ban IP may hold "*" for whole parts,
	/// e.g. "10.0.*.*", as the properties window accepts.
	/// </summary>
	public class PermBan
	{
		public string Ip;
		public string Date;
		public string Info;
		public bool Enabled;

		public PermBan(string ip, string date, string info, bool enabled)
		{
			Ip = ip;
			Date = date;
			Info = info;
			Enabled = enabled;
		}

		/// <summary>
		/// True when this entry is enabled and names the given address, exactly or through its
		/// "*" parts. A disabled entry bans nothing.
		/// </summary>
		public bool IsBanned(string ip)
		{
			if (!Enabled || string.IsNullOrEmpty(ip) || string.IsNullOrEmpty(Ip)) { return false; }
			ip = ip.Trim();
			if (Ip == ip) { return true; }
			if (!Ip.Contains("*")) { return false; }
			var want = Ip.Split('.');
			var have = ip.Split('.');
			if (want.Length != 4 || have.Length != 4) { return false; }
			for (var i = 0; i < 4; i++)
			{
				if (want[i] == "*") { continue; }
				// Parts are compared as numbers, so "010" in the ban matches "10" in the address.
				int w, h;
				if (!int.TryParse(want[i], out w) || !int.TryParse(have[i], out h) || w != h) { return false; }
			}
			return true;
		}
	}
}
