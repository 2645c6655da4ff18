/*
 * Script function "getsametype" takes one array and returns its SameType value as a byte. It
 * returns the reset value instead when the argument count is wrong, the argument is not an array,
 * or SameType is Null.
 */
using System;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LArray
{
public class USpkFuncGetSameType : IUFunction
{
	public string                 FunctionName         { get { return "getsametype"; } }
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
		// Any argument count other than one raises FunctionWrongParamCount through the handler and
		// also resets the return value.
		if(args.Count != 1)
		{
			stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName); 
			stack.ResetRetVar();
			return;
		}
		
		USv     var  = args[0].GetSv(paramStack);
		
		// Arrays only
		if(var.Type != USvType.Array)
		{
			// A non-array argument is not treated as an error. No exception is raised, and the
			// caller only sees the reset value.
			stack.ResetRetVar();
			return;
		}
		
		UAv     ary  = var.GetArray();
		USvType type = ary.SameType;
		
		if(type == USvType.Null)
		{	
			stack.ResetRetVar();
			return;
		}
		 
		// The enum is cast to byte, so scripts receive its numeric code rather than a name.
		stack.SetRetVar( (byte)ary.SameType );
	}
}



}
