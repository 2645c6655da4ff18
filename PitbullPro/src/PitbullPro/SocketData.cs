namespace PitbullPro
{
	/// <summary>
	/// The result of an HSocket receive: the buffer, how many bytes of it were filled, a read
	/// position and whether the receive failed (with what, in ErrorObj).
	/// </summary>
	public class SocketData
	{
		public byte[] Data;
		public uint Size;
		public uint Position;
		public bool Error;
		public object ErrorObj;

		/// <summary>
		/// No data; error tells whether this stands for a failure or merely for nothing yet.
		/// </summary>
		public SocketData(bool error)
		{
			Data = new byte[0];
			Size = 0;
			Position = 0;
			Error = error;
			ErrorObj = null;
		}

		/// <summary>
		/// Holds the given bytes; Size is their count until a receive sets it.
		/// </summary>
		public SocketData(byte[] data)
		{
			Data = data ?? new byte[0];
			Size = (uint) Data.Length;
			Position = 0;
			Error = false;
			ErrorObj = null;
		}
	}
}
