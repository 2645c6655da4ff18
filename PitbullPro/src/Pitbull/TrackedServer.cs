/*
 * Holds one server listing, stamped with Utils.GetSeconds() when built, and IsIllegal tests it
 * against the port, word and regex checks switched on by keys read from WMain.P.
 */
using System;
using PitbullPro;
using Sputnik.LUtils;
using System.Linq;

namespace Pitbull
{
	public class TrackedServer
	{
		public string Ip;
		public string Name;
		public string Desc;
		public ushort Port;
		public ushort Users;
		public ushort Flags;
		public uint PassId;
		public ulong UpdateTime;
		public bool Persist;

		public TrackedServer(string ip, string name, string desc, ushort port, ushort users, ushort flags, uint passId)
		{
			Ip = ip;
			Name = name;
			Desc = desc;
			Port = port;
			Users = users;
			Flags = flags;
			PassId = passId;
			UpdateTime = Utils.GetSeconds();
			Persist = false;
		}

		/// <summary>
		/// Returns true at the first check that hits, else false; Name and Desc must be non-null
		/// while the word filter is on, since both are lowered or searched directly.
		/// </summary>
		public bool IsIllegal()
		{
			if (WMain.P.GetBoolean("TrackerAllowOnly5500") && Port != 5500) { return true; }
			if (WMain.P.GetBoolean("TrackerWordFilter"))
			{
				var ignoreCase = WMain.P.GetBoolean("TrackerWordFilterIgnoreCase");
				// Splitting on spaces drops empty entries, so a blank list flags nothing; with
				// ignore case on, the word "foo" flags the name "FooServer" because both sides are
				// lowered first.
				var words = WMain.P.GetString("TrackerFilerWordList").Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Any(w => ignoreCase ? Name.ToLower().Contains(w.ToLower()) : Name.Contains(w))) { return true; }
				if (words.Any(w => ignoreCase ? Desc.ToLower().Contains(w.ToLower()) : Desc.Contains(w))) { return true; }
			}
			// An empty pattern would match every name, so like an empty word list it flags nothing.
			if (WMain.P.GetBoolean("TrackerRegexFilter") && WMain.P.GetString("TrackerFilerRegexPattern") != "")
			{
				var ignoreCase = WMain.P.GetBoolean("TrackerRegexFilterIgnoreCase");
				var pattern = WMain.P.GetString("TrackerFilerRegexPattern");
				if (ignoreCase)
				{
					if (URegexUtils.MatchI(Name, pattern)) { return true; }
					if (URegexUtils.MatchI(Desc, pattern)) { return true; }
				}
				else
				{
					if (URegexUtils.Match(Name, pattern)) { return true; }
					if (URegexUtils.Match(Desc, pattern)) { return true; }
				}
			}
			return false;
		}
	}
}
