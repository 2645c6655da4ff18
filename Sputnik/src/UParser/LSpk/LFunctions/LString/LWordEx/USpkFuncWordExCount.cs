/*
 * Implements wordexcount(text [, chars]), which returns UStringUtils.WordExCount for the text
 * converted to a string. If a second argument is present, it is turned into a char array by
 * USvUtils.ToChars and passed to the two-parameter overload. Otherwise the one-parameter overload
 * is used.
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
	public class USpkFuncWordExCount : IUFunction
	{
		public USpkFuncWordExCount()
		{
		}

		public string FunctionName { get => "wordexcount"; }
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
			// One or two arguments are accepted; other counts raise an error and then reset the
			// return value.
			if (args.Count != 1 && args.Count != 2) { stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName); stack.ResetRetVar(); return; }
			string str = args[0].GetSv(paramStack).ToString();
			switch (args.Count)
			{
				case 1:
					{
						stack.SetRetVar(UStringUtils.WordExCount(str));
						break;
					}
				case 2:
					{
						// The second argument is converted to a char array and passed after the
						// text.
						char[] chs2 = USvUtils.ToChars(args[1].GetSv(paramStack));
						stack.SetRetVar(UStringUtils.WordExCount(str, chs2));
						break;
					}
			}
		}
	}
}
