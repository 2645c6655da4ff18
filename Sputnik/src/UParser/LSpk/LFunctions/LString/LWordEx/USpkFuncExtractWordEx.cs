/*
 * Implements extractwordex(text, index [, chars]), which returns the result of
 * UStringUtils.ExtractWordEx for the given text and word index. With three arguments, the third is
 * turned into a char array by USvUtils.ToChars and passed as an extra parameter. With two
 * arguments, the overload without it is called.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;
using System;

namespace Sputnik.UParser.LSpk.LFunctions.LString.LWordEx
{
	public class USpkFuncExtractWordEx : IUFunction
	{
		public USpkFuncExtractWordEx()
		{
		}

		public string FunctionName { get => "extractwordex"; }
		public bool IsFunction { get => true; }
		public USpkFunctionArgs FunctionArgs
		{
			get
			{
				return new USpkFunctionArgs();
			}
		}

		public UFunctionFlags FunctionFlags
		{
			get
			{
				return UFunctionFlags.None;
			}
		}
		public bool IsFunctionDisposed { get; set; }
		public void FunctionDispose()
		{
			if (IsFunctionDisposed) return;
			IsFunctionDisposed = true;
		}
		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}
		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			// Two or three arguments are accepted; any other count raises an error and then resets
			// the return value.
			if (args.Count != 2 && args.Count != 3) { stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName); stack.ResetRetVar(); return; }
			string str = args[0].GetSv(paramStack).ToString();
			// The index is converted with ToInt32, so a non-integer value is coerced before use.
			int index = args[1].GetSv(paramStack).ToInt32();
			switch (args.Count)
			{
				case 2:
					{
						// The utility takes the index first and the text second, which is the
						// reverse of the script argument order.
						stack.SetRetVar(UStringUtils.ExtractWordEx(index, str));
						break;
					}
				case 3:
					{
						// The char array is built from the third argument's value, whatever its
						// type, by USvUtils.ToChars.
						char[] chs2 = USvUtils.ToChars(args[2].GetSv(paramStack));
						stack.SetRetVar(UStringUtils.ExtractWordEx(index, str, chs2));
						break;
					}
			}
		}
	}
}
