/*
 * Script function "unset" removes a variable or an array element. It first looks for an
 * array-index expression, given either directly or wrapped in an expression. If the indexed base
 * is a scope variable holding an IUUnsetable object, the index value goes to that object's Unset.
 * Otherwise it evaluates the index to learn the parent array and key, disposes and nulls the
 * element, and deletes the key. Anything else is evaluated and its value disposed.
 */
using System;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon
{
public class USpkFuncUnset : IUFunction
{
	public string                 FunctionName         { get { return "unset"; } }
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
			stack.ResetRetVar();
			return;
		}
		
		USpkComputable subject = args[0];
		
		USpkOpArrayIndex arrayIndex = null;
		USpkExpression     express    = (subject as USpkExpression);
		
		// A wrapped argument is unwrapped through Expr. A subject that is not a USpkExpression
		// makes c null, so that test fails. A bare array index in the next check takes precedence.
		USpkComputable c = express?.Expr;
		if(c is USpkOpArrayIndex)
		{
			arrayIndex = c as USpkOpArrayIndex;
		}
		
		if(subject is USpkOpArrayIndex)
		{
			arrayIndex = subject as USpkOpArrayIndex;
		}
		
		if(arrayIndex != null)
		{
			// The object route is tried only when the indexed base is a USpkSvScope. Only the
			// first index expression is evaluated and passed to Unset.
			if(arrayIndex.Value is USpkSvScope)
			{
				USpkSvScope scope = arrayIndex.Value as USpkSvScope;
				USv value = scope.GetVar(paramStack);
				
				if(value.Type == USvType.Object)
				{
					IUUnsetable unsetable = value.GetObject<IUUnsetable>();
					if(unsetable != null && unsetable.IsUnsetable())
					{
						USv indexVal = arrayIndex.ComputableList.Computables[0].GetSv(paramStack);
						unsetable.Unset(indexVal);
						return;
					}
				}
			}
			
			// The index is evaluated first: that is what records the array and key it names.
			arrayIndex.GetSv(paramStack);
			UAv list = arrayIndex.ParentList;
			if(list != null)
			{
				// A missing key gives null here, and only the Delete runs. A present element is
				// disposed and set to null before its key is removed.
				USv item = list.Get(arrayIndex.ParentString);
				if(item != null)
				{
					USpk.DisposeSv(item);
					item.SetValueNull();
				}
				list.Delete(arrayIndex.ParentString, true);
				// Done: evaluating the index again would name the element moved into its place.
				stack.SetRetVar( new USv(true) );
				return;
			}
		}
		
		// This branch handles plain variables and index expressions whose ParentList stayed null.
		// The subject is evaluated, and the resulting value is handed to USpk.DisposeSv.
		USv tmp = subject.GetSv(paramStack);
		USpk.DisposeSv(tmp);
		
		stack.SetRetVar( new USv(true) );
	}
}



}
