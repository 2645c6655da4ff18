namespace GOLDBuilder.LEnums {
	/// <summary>
	/// Severity of a build log entry. Critical entries mean no tables were produced; Warning
	/// entries describe something the builder resolved on its own (for example a shift-reduce
	/// conflict taken as shift).
	/// </summary>
	public enum SysLogAlert {
		Detail,
		Success,
		Warning,
		Critical
	}
}
