using System.Collections.Generic;
using System.Linq;

namespace PitbullPro
{
	/// <summary>
	/// Connection records per address for the anti-flood and refresh-limit checks, shared by the
	/// server (UDP) and client (TCP) sides and guarded by one lock. The records themselves are
	/// handed out by reference, so callers update counts and times in place.
	/// </summary>
	public class AntiFlooding
	{
		private readonly Dictionary<string, ConInfo> _cons;
		private readonly object _consLock = new object();

		public AntiFlooding()
		{
			_cons = new Dictionary<string, ConInfo>();
		}

		/// <summary>
		/// A snapshot of all records, so callers may remove entries while going through it.
		/// </summary>
		public KeyValuePair<string, ConInfo>[] All()
		{
			lock (_consLock)
			{
				return _cons.ToArray();
			}
		}

		/// <summary>
		/// Starts watching an address; a record already kept for it is replaced.
		/// </summary>
		public void Add(string ip, ConInfo info)
		{
			lock (_consLock)
			{
				_cons[ip] = info;
			}
		}

		public void Remove(string ip)
		{
			lock (_consLock)
			{
				_cons.Remove(ip);
			}
		}

		/// <summary>
		/// The record kept for an address, or null when it is not watched.
		/// </summary>
		public ConInfo GetInfo(string ip)
		{
			lock (_consLock)
			{
				ConInfo info;
				return _cons.TryGetValue(ip, out info) ? info : null;
			}
		}

		/// <summary>
		/// Whether the address is already watched. With clientOnly, only a record already marked
		/// by a client listing (ListingRequested) counts, so a client coming after a mere server
		/// update starts a fresh record.
		/// </summary>
		public bool IsWatched(string ip, bool clientOnly = false)
		{
			lock (_consLock)
			{
				ConInfo info;
				if (!_cons.TryGetValue(ip, out info)) { return false; }
				return !clientOnly || info.ListingRequested;
			}
		}
	}
}
