/*
 * Script function "clone" copies a single value according to its runtime type. Scalars, strings
 * and binary values go through USv.Clone, and arrays go through UAv.Clone. For a script class
 * instance, it builds a fresh instance of the same class name and copies each of its locals,
 * cloning every value. Other host objects must implement IUCloneable. Each failure resets the
 * return value and raises FunctionWrongParamType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;


namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LCommon
{
public class USpkFuncClone : IUFunction
{
	public string                 FunctionName         { get { return "clone"; } }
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
		
		USv var = args[0].GetSv(paramStack);
		
		// The listed types share one path through USv.Clone. Any type not listed here or below
		// reaches the default branch and is rejected.
		switch(var.Type)
		{
		case USvType.Error:
		case USvType.Null:
		case USvType.Bool:
		case USvType.Char:
		case USvType.Int64:
		case USvType.UInt64:
		case USvType.Float:
		case USvType.Double:
		case USvType.String:
		case USvType.IntPtr:
		case USvType.UIntPtr:
		case USvType.Binary:
			stack.SetRetVar( var.Clone() ); break;
			
		case USvType.Array:
			stack.SetRetVar( var.GetArray().Clone() ); break;
			
		case USvType.Object:
		{	
			IUClass uClass = var.GetObject<IUClass>();
			if(uClass != null)
			{
				// The copy is created by class name through stack.Spk.NewClass, which returns null
				// when no class of that name is found.
				IUClass clone = stack.Spk.NewClass(uClass.GetClassName(), stack, null, true);
				
				if(clone == null)
				{
					stack.ResetRetVar();
					stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() failed to clone class since class '%s' does not exist", FunctionName, uClass.GetClassName() );
					return;
				}
				
				// Copy class members
				UAv from = uClass.GetLocals();
				// Members are copied into the new instance after it is constructed. Each value is
				// cloned with USv.Clone and stored under the same key with UAv.Set.
				UAv to = clone.GetLocals();
				foreach(KeyValuePair<string, USv> item in from.GetHash())
				{
					// The "@this" entry is skipped, so whatever the new instance holds under that
					// key stays as NewClass created it.
					if(item.Key == "@this")
					{
						continue;
					}
					to.Set(item.Key, item.Value.Clone());
				}
				
				stack.SetRetVar(clone, true);
				return;
			}
		
			// Objects that are not script classes are cloned only if they implement IUCloneable
			// and IsCloneable returns true. Otherwise the call fails with an error.
			IUCloneable cloneable = var.GetObject<IUCloneable>();
			if(cloneable == null || cloneable.IsCloneable() == false)
			{
				stack.ResetRetVar();
				stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() object is not cloneable", FunctionName);
				return;
			}
			
			object obj = cloneable.CloneObj();
			// A null from CloneObj is reported as a failure rather than returned as a null value.
			if(obj == null)
			{
				stack.ResetRetVar();
				stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() failed to clone object (returned a null)", FunctionName);
				return;
			}
			
			stack.SetRetVar( obj, true );
			return;
		}
		
		default:
			stack.ResetRetVar(); 
			stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() requires a scalar or object to clone", FunctionName); 
			return;
		}
	}
}



}
