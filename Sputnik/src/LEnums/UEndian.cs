/*
 * Byte order choices: little-endian, big-endian, or the machine's own order.
 */
namespace Sputnik.LEnums {
	public enum UEndian : byte {
		Little,
		Big,
		Native
	}
}
