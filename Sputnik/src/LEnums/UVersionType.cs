/*
 * Release stages for a version, from Final down to PreAlpha, with None first.
 */
namespace Sputnik.LEnums {
	public enum UVersionType : byte {
		None,
		Final,
		ReleaseCandidate,
		Beta,
		Alpha,
		PreAlpha
	}
}
