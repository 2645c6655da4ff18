/*
 * Implements the script function fmtnumber. It turns its first argument into a double and passes
 * it to the UMathUtils.FormatNumber overload that matches the argument count: one argument uses
 * the defaults, two add a precision, three add a thousands separator and four add a decimal
 * separator. A formatted string becomes the return value. A null result, or a count outside 1 to
 * 4, leaves the return variable reset.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using System;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
	/// <summary>
	/// 格式化数字函数 fmtnumber(number, [precision, thousandSep, decimalSep])
	/// </summary>
	public class USpkFuncFmtNumber : IUFunction
	{
		public string FunctionName => "fmtnumber";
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
			// Counts outside 1 to 4 are reported through the handler and end with a reset return
			// value. Every count that passes this check has its own case in the switch below.
			if (args.Count != 1 && args.Count != 2 && args.Count != 3 && args.Count != 4)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2, 3 or 4 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			var number = args[0].GetSv(paramStack).ToDouble();

			switch (args.Count)
			{
				case 1:
					{
						string r = UMathUtils.FormatNumber(number);
						// FormatNumber can give null. That is turned into a reset return value
						// instead of storing a null string.
						if (r == null)
						{
							stack.ResetRetVar();
							return;
						}
						stack.SetRetVar(r, true);
						return;
					}

				case 2:
					{
						// Precision goes through ToInt32, so a fractional or text argument is
						// first converted by USv's own integer conversion.
						int precision = args[1].GetSv(paramStack).ToInt32();
						string r = UMathUtils.FormatNumber(number, precision);
						if (r == null)
						{
							stack.ResetRetVar();
							return;
						}
						stack.SetRetVar(r, true);
						return;
					}

				// With three arguments the thousands separator is given and the decimal one stays
				// ".".
				case 3:
					{
						int precision = args[1].GetSv(paramStack).ToInt32();
						string thousandSep = args[2].GetSv(paramStack).ToString();
						string r = UMathUtils.FormatNumber(number, precision, thousandSep);
						if (r == null)
						{
							stack.ResetRetVar();
							return;
						}
						stack.SetRetVar(r, true);
						return;
					}

				case 4:
					{
						// With four arguments both separators are given. Each is read with
						// ToString, so a number passed here is used as its text.
						int precision = args[1].GetSv(paramStack).ToInt32();
						string thousandSep = args[2].GetSv(paramStack).ToString();
						string decimalSep = args[3].GetSv(paramStack).ToString();
						string r = UMathUtils.FormatNumber(number, precision, thousandSep, decimalSep);
						if (r == null)
						{
							stack.ResetRetVar();
							return;
						}
						stack.SetRetVar(r, true);
						return;
					}
			}
		}

	}
}
