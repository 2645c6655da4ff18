/*
 * Implements isdictionaryany: for exactly one argument it returns the array's IsHashAny property.
 * When the argument is not an array it returns false, so the result is a boolean on every
 * non-error path.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LArray
{
	/// <summary>
	/// 
	/// </summary>
	public class USpkFuncIsDictionaryAny : IUFunction
	{
		/// <summary>
		/// 
		/// </summary>
		public USpkFuncIsDictionaryAny()
		{

		}

		/// <summary>
		/// 
		/// </summary>
		public string FunctionName => "isdictionaryany";

		/// <summary>
		/// 
		/// </summary>
		public bool IsFunction => true;

		/// <summary>
		/// 
		/// </summary>
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

		/// <summary>
		/// 
		/// </summary>
		public UFunctionFlags FunctionFlags => UFunctionFlags.None;

		/// <summary>
		/// 
		/// </summary>
		public bool IsFunctionDisposed { get; set; }

		/// <summary>
		/// 
		/// </summary>
		public void FunctionDispose()
		{
			// Disposal only sets the flag, and repeated calls return early.
			if (IsFunctionDisposed)
				return;
			IsFunctionDisposed = true;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="index"></param>
		/// <param name="paramStack"></param>
		/// <param name="stack"></param>
		/// <returns></returns>
		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			// The index and stacks are ignored, and each call returns a new USv.
			return new USv();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="args"></param>
		/// <param name="paramStack"></param>
		/// <param name="stack"></param>
		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 1)
			{
				// Any count other than one is reported as FunctionWrongParamCount through the
				// handler. If the handler returns, the return value is reset and execution stops.
				stack.Handler.ThrowException(UError.FunctionWrongParamCount,
					"%s() requires 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			USv svArr = args[0].GetSv(paramStack);
			if (svArr.Type == USvType.Array)
			{
				UAv av = svArr.GetArray();
				stack.SetRetVar(av.IsHashAny);
			}
			else
			{
				stack.SetRetVar(false);
			}
		}
	}
}
