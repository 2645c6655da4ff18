/*
 * Script function "varget" reads a variable whose name is the first argument, converted to a
 * string. An optional second argument is either a class instance, in which case the name is read
 * from that instance's stack locals, or a number cast to USpkVarScope. Without a second argument
 * the scope is FlowGraceLocal. A name that does not exist in the chosen scope yields the reset
 * value.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon
{
public class USpkFuncVarGet : IUFunction
{
	public string                 FunctionName         { get { return "varget"; } }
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
		if(args.Count != 1 && args.Count != 2)
		{
			stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName); 
			stack.ResetRetVar();
			return;
		}
		
		string varName           = args[0].GetSv(paramStack).ToString();
		USv    scopeSv           = (args.Count >=2) ? args[1].GetSv(paramStack) : null;
	
		if(scopeSv != null)
		{
			// Check if scope is a stack object value
			// Var is clojurable 
			IUClass scopeObj = scopeSv.GetObject<IUClass>();
			// The class-instance route has no existence check. The result of GetSvLocal is
			// returned as it is.
			if(scopeObj != null && scopeObj.IsClass())
			{
				USv                     ret = UVariableTable.GetSvLocal(varName, scopeObj.GetStack());
	
				stack.SetRetVar(ret);
				return;
			}
		}
	
		// The number is cast to the enum with no range check. A non-class object passed as scope
		// also falls through here and goes through ToInt32.
		USpkVarScope scope = (scopeSv == null) ? USpkVarScope.FlowGraceLocal : (USpkVarScope)scopeSv.ToInt32();
		// Existence is checked before reading, so a name missing from that scope returns the reset
		// value instead of calling GetSv.
		if(UVariableTable.Exists(scope, varName, paramStack) == false)
		{
			stack.ResetRetVar();
			return;
		}
		
		USv ret1 = UVariableTable.GetSv(scope, varName, paramStack);
		
		stack.SetRetVar(ret1);
	}
}



}
