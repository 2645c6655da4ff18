using Sputnik.LInterfaces;
using System;

namespace Sputnik.UParser.LSpk {
	/// <summary>
	/// Category of a computable node. The values are fixed as Int32.
	/// </summary>
	public enum USpkComputableType : Int32 {
		Generic,
		NonExecute,
		Stms,
		Class,
		Enum,
		Function,
		ArgEmpty,
		NamedBlock,
		BreakPast,
		RedoAll
	}

	/// <summary>
	/// The scope in which a variable is looked up.
	/// </summary>
	public enum USpkVarScope : Byte {
		Any,
		Global,
		Local,
		// Not applicable: lookups, stores and deletes do nothing.
		N_A,
		// No scope written in the source; assignments through a list treat it as Local.
		None,
		// Local when the name exists locally, global when only a global exists, otherwise a new
		// local.
		FlowGraceLocal
	}

	/// <summary>
	/// Parameter kinds: optional, defaulted and variadic forms.
	/// </summary>
	public enum USpkParamType : Byte {
		Sv,
		OptSv,
		SvDefault,
		OptSvDefault,
		VariadicSv,
		OptVariadicSv
	}
}
