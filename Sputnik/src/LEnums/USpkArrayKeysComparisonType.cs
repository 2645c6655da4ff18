namespace Sputnik.LEnums {
	/// <summary>
	/// How iskeysset() judges the keys it is given: all of them must exist, at least one must
	/// exist, or none may exist. Scripts pass the number.
	/// </summary>
	public enum USpkArrayKeysComparisonType {
		REQUIRE_ALL_KEY          = 0,
		REQUIRE_AT_LEAST_ONE_KEY = 1,
		UNREQUIRE_KEY            = 2
	}
}
