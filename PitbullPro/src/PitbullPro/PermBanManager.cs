/*
 * Keeps permanent bans keyed by IP under one lock and writes the whole set to WMain.P under the
 * given name after each Add, Remove or Clear, so storage follows memory. The constructor loads
 * then saves at once, rewriting the stored array in the form Save produces. IsBanned defers the
 * match to each PermBan's own IsBanned.
 */
using System.Collections.Generic;
using System.Linq;
using Sputnik.LEngine;
using Sputnik.LEnums;

namespace PitbullPro
{
	public class PermBanManager
	{
		private readonly Dictionary<string, PermBan> _banList;
		private readonly object _banListLock = new object();
		private readonly string _name;

		public PermBanManager() : this("BanList") { }

		public PermBanManager(string name)
		{
			_name = name;
			_banList = new Dictionary<string, PermBan>();
			Load();
			Save();
		}

		private void Load()
		{
			lock (_banListLock)
			{
				if (!WMain.P.KeyExists(_name)) { WMain.P.SetString(_name, ""); }
				var read = WMain.P.GetAv(_name);
				_banList.Clear();
				foreach (var item in read.GetHash())
				{
					if (item.Value.Type != USvType.Array) { continue; }
					var data = item.Value.GetArray();
					// Each entry must be a four-element array of IP, date, info and enabled flag;
					// others are skipped, and for a repeated IP the first entry wins.
					if (data.Count != 4) { continue; }
					var ip = data.Get("0").ToString();
					var date = data.Get("1").ToString();
					var info = data.Get("2").ToString();
					var enabled = data.Get("3").ToBool();
					var ban = new PermBan(ip, date, info, enabled);
					if (!_banList.ContainsKey(ip))
					{
						_banList.Add(ip, ban);
					}
				}
			}
		}

		private void Save()
		{
			lock (_banListLock)
			{
				// Builds a fresh array and replaces the stored value, so entries skipped by Load
				// drop out of storage.
				var list = new UAv();
				foreach (var item in _banList)
				{
					var data = new USv();
					data.SetValueArray();
					var asv = data.GetArray();
					asv.Push(new USv(item.Value.Ip));
					asv.Push(new USv(item.Value.Date));
					asv.Push(new USv(item.Value.Info));
					asv.Push(new USv(item.Value.Enabled));
					list.Push(data);
				}
				WMain.P.SetAv(_name, list);
			}
		}

		public void Clear()
		{
			lock (_banListLock)
			{
				_banList.Clear();
				Save();
			}
		}

		public List<PermBan> GetPermBanList()
		{
			List<PermBan> lst;
			lock (_banListLock)
			{
				lst = _banList.Values.ToList();
			}
			return lst;
		}

		public void Add(string ip)
		{
			lock (_banListLock)
			{
				// The four-argument Add takes this same lock again, which C# lock allows on the
				// thread already holding it.
				Add(ip, Utils.GetDate(), "N/A", true);
			}
		}

		public void Add(string ip, bool enabled)
		{
			lock (_banListLock)
			{
				Add(ip, Utils.GetDate(), "N/A", enabled);
			}
		}

		public void Add(string ip, string date, string info, bool enabled)
		{
			lock (_banListLock)
			{
				ip = ip.Trim();
				// An existing ban for the trimmed IP is replaced, so re-adding an IP overwrites
				// its date, info and enabled flag rather than failing.
				if (_banList.ContainsKey(ip)) { _banList.Remove(ip); }
				var ban = new PermBan(ip, date.Trim(), info.Trim(), enabled);
				_banList.Add(ip, ban);
				Save();
			}
		}

		public void Remove(string ip)
		{
			lock (_banListLock)
			{
				ip = ip.Trim();
				if (_banList.ContainsKey(ip)) { _banList.Remove(ip); }
				Save();
			}
		}

		public bool IsBanned(string ip)
		{
			bool ret;
			lock (_banListLock)
			{
				ret = _banList.Any(p => p.Value.IsBanned(ip));
			}
			return ret;
		}
	}
}
