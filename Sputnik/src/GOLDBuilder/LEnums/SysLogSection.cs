namespace GOLDBuilder.LEnums {
	/// <summary>
	/// The build step a log entry comes from.
	/// </summary>
	public enum SysLogSection {
		System,
		Grammar,
		DFA,
		LALR
	}
}
