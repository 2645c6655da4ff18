/*
 * Implements the script function strshufflemid. It reads the first argument as text and passes it
 * to one of three UStringUtils.StrShuffleMid overloads: no shift, an array of shifts, or a single
 * integer shift. The resulting string becomes the return value. Only one or two arguments are
 * accepted.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;
using System;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
	/// <summary>
	/// strshufflemid(string, [shift])
	/// shift 可以是整数或数组
	/// </summary>
	public class USpkFuncStrShuffleMid : IUFunction
	{
		public string FunctionName => "strshufflemid";
		public bool IsFunction => true;
		public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
		public UFunctionFlags FunctionFlags => UFunctionFlags.None;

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
			// Any count other than 1 or 2 is reported through the handler and resets the return
			// value. Both allowed counts are handled in the switch.
			if (args.Count != 1 && args.Count != 2)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string raw = args[0].GetSv(paramStack).ToString();

			switch (args.Count)
			{
				case 1:
					// Without a second argument, the one-parameter overload decides the shuffle on
					// its own.
					stack.SetRetVar(UStringUtils.StrShuffleMid(raw), true);
					return;
				case 2:
					USv offsetArg = args[1].GetSv(paramStack);
					// An array shift is passed whole to the array overload. Its elements are
					// neither checked nor converted here.
					if (offsetArg.Type == USvType.Array)
					{
						var array = offsetArg.GetArray();
						stack.SetRetVar(UStringUtils.StrShuffleMid(raw, array), true);
						return;
					}
					else
					{
						// Any non-array shift is converted with ToInt32, so "3" and 3.7 both go
						// through USv's integer conversion before reaching the integer overload.
						int offsetAr = offsetArg.ToInt32();
						stack.SetRetVar(UStringUtils.StrShuffleMid(raw, offsetAr), true);
					}
					return;
			}
		}

	}
}
