/*
 * Implements inarray: it reports whether the second argument occurs in the array given as the
 * first. The search itself is done by the array's InArray method, and its boolean result becomes
 * the return value. An optional third argument is converted to an int and cast to UInArrayFlags,
 * so a missing one means no flags.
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
	public class USpkFuncInArray : IUFunction
	{
		/// <summary>
		/// 
		/// </summary>
		public USpkFuncInArray()
		{

		}

		/// <summary>
		/// 
		/// </summary>
		public string FunctionName => "inarray";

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
			if (args.Count != 2 && args.Count != 3)
			{
				// The return value is reset before the wrong-count error is raised, so it is
				// cleared whether or not the handler call returns.
				stack.ResetRetVar();
				stack.Handler.ThrowException(UError.FunctionWrongParamCount,
					"%s() requires 2 or 3 params", FunctionName);
				return;
			}

			USv svArr = args[0].GetSv(paramStack);
			if (svArr.Type != USvType.Array)
			{
				// A non-array first argument leaves the reset return value rather than false, and
				// no search is made.
				stack.ResetRetVar();
				return;
			}

			UAv av = svArr.GetArray();
			USv search = args[1].GetSv(paramStack);
			// Passing 0 as the third argument gives the same flags as omitting it.
			UInArrayFlags flags = (args.Count >= 3) ? (UInArrayFlags)args[2].GetSv(paramStack).ToInt32() : 0;
			bool found = av.InArray(search, flags);
			stack.SetRetVar(found);
		}
	}
}
