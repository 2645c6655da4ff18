namespace PitbullPro
{
	/// <summary>
	/// What AntiFlooding remembers about one address: when it last came (Utils.GetSeconds
	/// units), how often it came in the current window, and ListingRequested, set once it asked
	/// for a client listing (the refresh limit only applies after that).
	/// </summary>
	public class ConInfo
	{
		public string LastConnectAddress;
		public ulong LastConnectTime;
		public uint LastConnectCount;
		public bool ListingRequested;

		public ConInfo()
		{
			LastConnectAddress = "";
			LastConnectTime = 0;
			LastConnectCount = 0;
			ListingRequested = false;
		}
	}
}
