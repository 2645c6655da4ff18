/*
 * Lists comparison kinds: general equality, ordering and compare forms come first, then string
 * forms, and each string form also has a case-insensitive variant.
 */
namespace Sputnik.LEnums {
	public enum UCompareType {
		None,
		Equate,
		EquateStrict,
		EquateNot,
		EquateNotStrict,
		EquateLower,
		EquateHigher,
		EquateLowerOrEqual,
		EquateHigherOrEqual,
		EquateLowerOrHigher,
		Cmp,
		StringEquate,
		StringEquateInsensitive,
		StringNotEquate,
		StringNotEquateInsensitive,
		StringCmp,
		StringCmpInsensitive,
		StringLowerThan,
		StringGreaterThan,
		StringLowerOrEqual,
		StringGreaterOrEqual,
		StringLowerThanInsensitive,
		StringGreaterThanInsensitive,
		StringLowerOrEqualInsensitive,
		StringGreaterOrEqualInsensitive,
		StringLowerOrGreaterThan,
		StringLowerOrGreaterThanInsensitive
	}
}
