/*
 * Implements iswordexpresent(text, word [, chars]), which returns the result of
 * UStringUtils.IsWordExPresent for a word within a text. Both leading arguments are converted to
 * strings. With three arguments, the third is converted by USvUtils.ToChars and passed as an extra
 * char array. With two, the shorter overload is used.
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
	public class USpkFuncIsWordExPresent : IUFunction
	{
		public USpkFuncIsWordExPresent()
		{
		}

		public string FunctionName { get => "iswordexpresent"; }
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
			// Two or three arguments are accepted; other counts raise an error and reset the
			// return value.
			if (args.Count != 2 && args.Count != 3) { stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName); stack.ResetRetVar(); return; }
			string str = args[0].GetSv(paramStack).ToString();
			string str2 = args[1].GetSv(paramStack).ToString();

			switch (args.Count)
			{
				case 2:
					{
						// The arguments are swapped for the utility: the second script argument
						// goes first, followed by the text.
						stack.SetRetVar(UStringUtils.IsWordExPresent(str2, str));
						break;
					}
				case 3:
					{
						// The optional third argument is converted to a char array and appended as
						// the utility's last parameter.
						char[] chs2 = USvUtils.ToChars(args[2].GetSv(paramStack));
						stack.SetRetVar(UStringUtils.IsWordExPresent(str2, str, chs2));
						break;
					}
			}
		}
	}
}
