/*
 * Which side of a string gets padding: left, right or both.
 */
namespace Sputnik.LEnums {
	public enum UStrPaddingType : byte {
		Left,
		Right,
		Both
	}
}
