/*
 * Script function "count" evaluates its single argument and returns USv.Count() of it. On a wrong
 * argument count it raises FunctionWrongParamCount and returns 0, not the reset value that most of
 * the neighbouring functions use.
 */
using System;
using System.Linq;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon
{
public class USpkFuncCount : IUFunction
{
	public string                 FunctionName         { get { return "count"; } }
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
			stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName); 
			stack.SetRetVar(0);
			return;
		}
		
		// What counting means for each type is decided entirely by USv.Count. This function only
		// evaluates the argument and forwards the number.
		stack.SetRetVar( args[0].GetSv(paramStack).Count() );
	}
}



}
