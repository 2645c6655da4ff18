/*
 * Script function "pop" takes items off an array with UAv.Pop. It gets the array from the first
 * argument and an optional count from the second. With a count above 1 it returns a new array of
 * the removed items. Otherwise it returns the single removed value. It returns the reset value
 * when the argument count is wrong, the argument is not an array, or the array is empty.
 */
using System;
using System.Linq;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LArray
{
public class USpkFuncPop : IUFunction
{
	public string                 FunctionName         { get { return "pop"; } }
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
		
		USv var = args[0].GetSv(paramStack);
		
		if(var.Type != USvType.Array)
		{
			stack.ResetRetVar();
			return;
		}
		
		UAv ary = var.GetArray();
		
		// An empty array returns the reset value before any Pop is attempted.
		if(ary.Count <= 0)
		{
			stack.ResetRetVar();
			return;
		}
		
		// Unstack x amount of items from the array
		int stacks = (args.Count >= 2) ? args[1].GetSv(paramStack).ToInt32() : 1;
		// Only counts above 1 take the multi-item path. For example, pop(a, 0) or pop(a, -3) falls
		// through and still removes exactly one item.
		if(stacks > 1)
		{
			// Unstack x amount
			UAv unstack = new UAv();
			// The loop runs the full count even if the array runs out, and a failed Pop adds
			// nothing. With a count of 5 on a 3-item array, the result holds 3 items, stored in
			// the order they were popped.
			for(int i=0;i<stacks;i++)
			{
				USv item;
				if(ary.Pop(out item))
				{
					unstack.Push( item );
				}
			}
			stack.SetRetVar(unstack);
			return;
		}
		
		// Unstack a single item
		USv value;
		// Pop can still report failure here. In that case the return value is reset rather than
		// set.
		if(ary.Pop(out value))
		{
			stack.SetRetVar(value);
		}
		else
		{
			stack.ResetRetVar();
		}
	}
}


}
