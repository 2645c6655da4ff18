/*
 * Implements invsqrt, returning UMathUtils.InvSqrt of its single argument. A Float argument stays
 * in single precision. Bool, char, integer, pointer and double arguments are widened to double. A
 * numeric string is parsed, and the value it parsed to is used. Anything else yields 0.0.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;
using System;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
	public class USpkFuncInvSqrt : IUFunction
	{
		public USpkFuncInvSqrt()
		{
		}

		public string FunctionName { get => "invsqrt"; }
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
			// Exactly one argument is accepted; any other count resets the return value and raises
			// an error.
			if (args.Count != 1) { stack.ResetRetVar(); stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName); return; }

			USv sv = args[0].GetSv(paramStack);

			switch (sv.Type)
			{
				case USvType.Float:
					{
						// Float is kept apart so the float overload is used and the result stays
						// single precision.
						stack.SetRetVar(UMathUtils.InvSqrt(sv.ToFloat()));
						return;
					}
				case USvType.Bool:
				case USvType.Char:
				case USvType.Int64:
				case USvType.UInt64:
				case USvType.Double:
				case USvType.IntPtr:
				case USvType.UIntPtr:
					{
						stack.SetRetVar(UMathUtils.InvSqrt(sv.ToDouble()));
						return;
					}
				case USvType.String:
					{
						int intval;
						long llval;
						double dblval;
						// Unlike bitand, the value parsed out of the string is used directly. The
						// flags select dblval, llval or intval, checked in that order, and each is
						// cast to double.
						UStringUtils.NumberInfo num = UStringUtils.StringToNumber(sv.ToString(), out intval, out llval, out dblval);
						if ((num & UStringUtils.NumberInfo.IsNumber) != 0)
						{
							if ((num & UStringUtils.NumberInfo.Double) != 0)
							{
								stack.SetRetVar(UMathUtils.InvSqrt(dblval));
								return;
							}
							else if ((num & UStringUtils.NumberInfo.LongInteger) != 0)
							{
								stack.SetRetVar(UMathUtils.InvSqrt((double)llval));
								return;
							}
							else if ((num & UStringUtils.NumberInfo.Integer) != 0)
							{
								stack.SetRetVar(UMathUtils.InvSqrt((double)intval));
								return;
							}
						}
						break;
					}
			}

			// Non-numeric strings and unhandled types return a double zero; no error is raised.
			stack.SetRetVar(0.0);
			return;


		}
	}
}
