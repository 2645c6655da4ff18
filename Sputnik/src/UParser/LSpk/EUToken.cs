namespace Sputnik.UParser.LSpk
{
	/// <summary>
	/// The kinds of script token a built-in function can ask for, expressed as the
	/// USpkComputableType that the node written for them reports: a variable, a function call or
	/// any other expression is a Generic node, a class is a Class node.
	/// </summary>
	public static class EUToken
	{
		/// <summary>
		/// A variable (or any expression that yields a value) written as the argument.
		/// </summary>
		public const USpkComputableType VariableRef = USpkComputableType.Generic;

		/// <summary>
		/// A class written as the argument.
		/// </summary>
		public const USpkComputableType ClassRef = USpkComputableType.Class;
	}
}
