using System.IO;
using Sputnik.LBinary;

namespace PitbullPro
{
	/// <summary>
	/// Writing packed numbers straight into a stream.
	/// </summary>
	public static class MemoryStreamExt
	{
		/// <summary>
		/// Packs one number with a single UBitConverter format letter ('C' one byte, 'n' 16-bit
		/// big-endian, 'N' 32-bit big-endian ...) and appends the bytes at the stream position.
		/// </summary>
		public static void PackSingle(this MemoryStream ms, char format, long value)
		{
			var bytes = UBitConverter.PackSingle(format.ToString(), value);
			ms.Write(bytes, 0, bytes.Length);
		}
	}
}
