/*
 * Script function "isstringcapable" evaluates one argument and returns the boolean from
 * USv.IsStringCapable. The decision about which values qualify is made entirely inside USv.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon
{
public class USpkFuncIsStringCapable : IUFunction
{
	public string                 FunctionName         { get { return "isstringcapable"; } }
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
			// When the argument count is not exactly one, FunctionWrongParamCount is raised and
			// the return value is reset, not set to false.
			stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName); 
			stack.ResetRetVar();
			return;
		}
		
		// No type check comes first: every evaluated value is passed on to IsStringCapable as it
		// is.
		USv var = args[0].GetSv(paramStack);
		
		stack.SetRetVar
		(	
			var.IsStringCapable()
		);
	}
}



}
