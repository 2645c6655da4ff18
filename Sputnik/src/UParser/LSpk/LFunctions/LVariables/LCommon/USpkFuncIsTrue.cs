/*
 * Script function "istrue" evaluates its single argument and returns the boolean from USv.IsTrue.
 * The truthiness rules for each type belong to USv; this function only forwards the answer.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon
{
public class USpkFuncIsTrue : IUFunction
{
	public string                 FunctionName         { get { return "istrue"; } }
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
		if(args.Count != 1)
		{
			// A wrong argument count raises FunctionWrongParamCount and resets the return value,
			// so the caller gets the reset value and not false.
			stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName); 
			stack.ResetRetVar();
			return;
		}
		
		// The argument is evaluated once, and its truth value is taken without converting or
		// checking its type here.
		USv var = args[0].GetSv(paramStack);
		stack.SetRetVar
		(
			var.IsTrue()
		);
	}
}



}
