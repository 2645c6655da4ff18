namespace Sputnik.UParser.LPreprocessor.LPreprocess.LEnums {
	/// <summary>
	/// The branch of a conditional-inclusion block currently being processed.
	/// </summary>
	public enum UCondInclType {
		InThen,
		InElif,
		// `#else` is active.
		InElse
	}
}
