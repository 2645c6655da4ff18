/*
 * Implements keycount: it returns one of four counts of the array in the first argument, chosen by
 * an optional integer second argument. It returns 0 when the first argument is not an array.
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
	public class USpkFuncKeyCount : IUFunction
	{
		/// <summary>
		/// 
		/// </summary>
		public USpkFuncKeyCount()
		{

		}

		/// <summary>
		/// 
		/// </summary>
		public string FunctionName => "keycount";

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
				// Only 1 or 2 arguments are accepted. The error goes through the handler, and if
				// that returns, the return value is reset.
				stack.Handler.ThrowException(UError.FunctionWrongParamCount,
					"%s() requires 1 or 2 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			USv svArr = args[0].GetSv(paramStack);
			// The selector is evaluated before the array check, so it is computed even for a
			// non-array. Without a second argument it is 0.
			int which = (args.Count >= 2) ? args[1].GetSv(paramStack).ToInt32() : 0;

			if (svArr.Type == USvType.Array)
			{
				UAv av = svArr.GetArray();
				// Selector 1 returns HashCount, 2 returns NonHashCount and 3 returns ListCount.
				// Any other value, such as 0, -1 or 7, falls to the default and returns Count, so
				// an unknown selector is not an error.
				switch (which)
				{
					case 1: stack.SetRetVar(av.HashCount); break;
					case 2: stack.SetRetVar(av.NonHashCount); break;
					case 3: stack.SetRetVar(av.ListCount); break;
					default: stack.SetRetVar(av.Count); break;
				}
			}
			else
			{
				// A non-array gives the number 0 rather than false, so the result is numeric on
				// every non-error path.
				stack.SetRetVar(0);
			}
		}
	}
}
