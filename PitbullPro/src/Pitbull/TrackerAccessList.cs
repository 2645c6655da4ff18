/*
 * Keeps login and password pairs in memory under one lock and mirrors them to the array stored
 * under "TrackerAccess" in WMain.P. LoadAccess rebuilds the set from that array, and ClearAccess
 * and AddAccess call SaveAccess after each change, which empties the array and pushes each pair
 * back. HasAccess checks the in-memory set only.
 */
using System.Collections.Generic;
using PitbullPro;
using Sputnik.LEngine;
using Sputnik.LEnums;

namespace Pitbull
{
	public class TrackerAccessList
	{
		/// <summary>
		/// Used as a set: every value is true and only the keys matter, compared by TrackerAccess's
		/// own equality.
		/// </summary>
		private readonly Dictionary<TrackerAccess, bool> _accessList;
		private readonly object _accessListLock = new object();

		public TrackerAccessList()
		{
			_accessList = new Dictionary<TrackerAccess, bool>();
			_accessListLock = new object();
		}

		public void LoadAccess()
		{
			lock (_accessListLock)
			{
				if (!WMain.P.KeyExists("TrackerAccess")) { WMain.P.SetAv("TrackerAccess", new UAv()); }
				var access = WMain.P.GetAv("TrackerAccess");
				_accessList.Clear();
				foreach (var item in access.GetHash())
				{
					// Only two-element arrays, login at "0" and password at "1", become entries;
					// others are skipped, and a repeated pair keeps its first copy.
					if (item.Value.Type != USvType.Array) { continue; }
					var upwd = item.Value.GetArray();
					if (upwd.Count != 2) { continue; }
					var login = upwd.Get("0").ToString();
					var pass = upwd.Get("1").ToString();
					var userpwd = new TrackerAccess(login, pass);
					if (!_accessList.ContainsKey(userpwd))
					{
						_accessList.Add(userpwd, true);
					}
				}
			}
		}

		public void SaveAccess()
		{
			lock (_accessListLock)
			{
				if (!WMain.P.KeyExists("TrackerAccess")) { WMain.P.SetAv("TrackerAccess", new UAv()); }
				var list = WMain.P.GetAv("TrackerAccess");
				list.Clear(false);
				foreach (var item in _accessList.Keys)
				{
					var upwd = new UAv();
					upwd.Push(new USv(item.Login));
					upwd.Push(new USv(item.Password));
					var data = new USv();
					data.SetValueArray(upwd, false);
					list.Push(data);
				}
			}
		}

		public TrackerAccess[] GetAllAccess()
		{
			TrackerAccess[] arr;
			lock (_accessListLock)
			{
				arr = new TrackerAccess[_accessList.Keys.Count];
				_accessList.Keys.CopyTo(arr, 0);
			}
			return arr;
		}

		public void ClearAccess()
		{
			lock (_accessListLock)
			{
				_accessList.Clear();
				SaveAccess();
			}
		}

		public void AddAccess(string login, string pass)
		{
			lock (_accessListLock)
			{
				// Only a pair with both parts empty is refused, so an entry with just a login or
				// just a password can be added.
				if (string.IsNullOrEmpty(login) && string.IsNullOrEmpty(pass)) { return; }
				var access = new TrackerAccess(login, pass);
				if (_accessList.ContainsKey(access)) { return; }
				_accessList.Add(access, true);
				SaveAccess();
			}
		}

		public bool HasAccess(string login, string pass)
		{
			lock (_accessListLock)
			{
				if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(pass)) { return false; }
				var access = new TrackerAccess(login, pass);
				return _accessList.ContainsKey(access);
			}
		}

		public bool HasAccess(string pass)
		{
			lock (_accessListLock)
			{
				if (string.IsNullOrEmpty(pass)) { return false; }
				// Looks up the pair with an empty login, so it finds only entries stored with an
				// empty login, such as those AddAccess took with no login.
				var access = new TrackerAccess("", pass);
				return _accessList.ContainsKey(access);
			}
		}
	}
}
