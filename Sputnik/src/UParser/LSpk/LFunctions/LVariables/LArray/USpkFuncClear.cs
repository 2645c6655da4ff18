/*
 * Implements the script function clear: it empties the array passed as the first argument and
 * returns how many elements it held. If the first argument is not an array, it returns false. An
 * optional second argument chooses between ClearNoDispose and Clear(false).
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
	public class USpkFuncClear : IUFunction
	{
		/// <summary>
		/// 
		/// </summary>
		public USpkFuncClear()
		{

		}

		/// <summary>
		/// 
		/// </summary>
		public string FunctionName => "clear";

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
			// Disposal only sets the flag, and the guard makes any later call return at once.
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
			// The index and both stacks are ignored, and every call returns a new USv.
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
			if (args.Count != 1 && args.Count != 2)
			{
				// Only 1 or 2 arguments are accepted. The error goes through the stack's handler,
				// and if that call returns, the return value is reset before leaving.
				stack.Handler.ThrowException(UError.FunctionWrongParamCount,
					"%s() requires 1 or 2 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			USv svArr = args[0].GetSv(paramStack);
			if (svArr.Type == USvType.Array)
			{
				UAv av = svArr.GetArray();
				// The count is read before clearing, so a 5-element array returns 5 rather than 0.
				long count = av.Count;
				// The second argument is evaluated only when present. A truthy value selects
				// ClearNoDispose, and a missing or falsy one selects Clear(false).
				if (args.Count >= 2 && args[1].GetSv(paramStack).ToBool())
					av.ClearNoDispose();
				else
					av.Clear(false);
				stack.SetRetVar(count);
			}
			else
			{
				stack.SetRetVar(false);
			}
		}
	}
}
