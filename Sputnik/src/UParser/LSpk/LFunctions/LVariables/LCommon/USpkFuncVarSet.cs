/*
 * Script function "varset" assigns the second argument to the variable named by the first. An
 * optional third argument is either a class instance, whose stack locals receive the value, or a
 * number cast to USpkVarScope. Without a third argument the scope is FlowGraceLocal. Both routes
 * assign with UOperationType.Eq and return true.
 */
using System;
using System.Linq;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon
{
public class USpkFuncVarSet : IUFunction
{
	public string                 FunctionName         { get { return "varset"; } }
	public bool                   IsFunction           => true;
	public USpkFunctionArgs       FunctionArgs         => new USpkFunctionArgs();
	public UFunctionFlags         FunctionFlags        => UFunctionFlags.None;

	public bool IsFunctionDisposed { get; set; } = false;
	public void FunctionDispose()
	{
		if(IsFunctionDisposed)
		{
			return;
		}
		
		IsFunctionDisposed = true;
	}
	
	public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
	{
		return new USv();
	}
	
	public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
	{
		if(args.Count != 2 && args.Count != 3)
		{
			stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName); 
			stack.ResetRetVar();
			return;
		}
		
		// Arguments are evaluated in order: name, then value, then the optional scope. Any side
		// effects in them run in that sequence.
		string varName = args[0].GetSv(paramStack).ToString();
		USv    value   = args[1].GetSv(paramStack);
	
		// Check if scope is a stack object value(Var is clojurable)
		USv scopeSv = (args.Count >= 3) ? args[2].GetSv(paramStack) : null;
		// Only an object that yields an IUClass and reports IsClass true selects the
		// instance-local route.
		IUClass objStack = (scopeSv != null) ? scopeSv.GetObject<IUClass>() : null;
		
		if(objStack != null && objStack.IsClass())
		{
			UVariableTable.SetSvLocal(varName, value, UOperationType.Eq, objStack.GetStack());
			stack.SetRetVar(true);
			return;
		}
	
		// The test uses args.Count rather than scopeSv, but the two agree, because scopeSv is
		// non-null only when three arguments were given. A non-class third argument goes through
		// ToInt32 with no range check.
		USpkVarScope scope = (args.Count < 3) ?
									USpkVarScope.FlowGraceLocal : 
									(USpkVarScope)scopeSv.ToInt32();
		UVariableTable.SetSv(scope, varName, value, UOperationType.Eq, paramStack);
		stack.SetRetVar(true);
	}
}



}
