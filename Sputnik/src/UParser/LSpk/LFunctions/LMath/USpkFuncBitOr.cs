/*
 * Implements bitor, which folds a bitwise OR over two or more arguments using the same dispatch as
 * bitand. The type of the first argument alone decides how all arguments are converted before
 * UMathUtils.BitOr combines them. A string first argument is parsed, and whether it reads as a
 * double, long or int picks the array conversion. Any unhandled type, or a string that is not
 * numeric, yields 0.0 without an error.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;
using System;
using System.Linq;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
	public class USpkFuncBitOr : IUFunction
	{
		public USpkFuncBitOr()
		{
		}

		public string FunctionName { get => "bitor"; }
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
			// At least two operands are required; otherwise the return value is reset, a
			// wrong-param-count error is raised and the method returns.
			if (args.Count < 2) { stack.ResetRetVar(); stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or more params", FunctionName); return; }

			USv[] arr = args.ToSvArray(paramStack);
			// The first element's type governs the conversion of the whole list, so mixed-type
			// arguments are coerced to it.
			USv op = arr.Index(0);
			switch (op.Type)
			{
				case USvType.Bool:
					{
						stack.SetRetVar(UMathUtils.BitOr(arr.ToBoolArray()));
						return;
					}
				case USvType.Int64:
					{
						stack.SetRetVar(UMathUtils.BitOr(arr.ToInt64Array()));
						return;
					}
				case USvType.Char:
					{
						stack.SetRetVar(UMathUtils.BitOr(arr.ToCharArray()));
						return;
					}
				case USvType.UInt64:
					{
						stack.SetRetVar(UMathUtils.BitOr(arr.ToUInt64Array()));
						return;
					}
				case USvType.IntPtr:
					{
						stack.SetRetVar(UMathUtils.BitOr(arr.ToIntPtrArray()));
						return;
					}
				case USvType.UIntPtr:
					{
						stack.SetRetVar(UMathUtils.BitOr(arr.ToUIntPtrArray()));
						return;
					}
				case USvType.Float:
					{
						stack.SetRetVar(UMathUtils.BitOr(arr.ToFloatArray()));
						return;
					}
				case USvType.Double:
					{
						stack.SetRetVar(UMathUtils.BitOr(arr.ToDoubleArray()));
						return;
					}
				case USvType.String:
					{
						int intval;
						long llval;
						double dblval;
						// intval, llval and dblval are not used; only the flags decide which
						// ToXArray conversion runs over all arguments.
						UStringUtils.NumberInfo num = UStringUtils.StringToNumber(op.ToString(), out intval, out llval, out dblval);
						if ((num & UStringUtils.NumberInfo.IsNumber) != 0)
						{
							// Double is checked first, then LongInteger, then Integer; the first
							// flag set wins.
							if ((num & UStringUtils.NumberInfo.Double) != 0)
							{
								stack.SetRetVar(UMathUtils.BitOr(arr.ToDoubleArray()));
								return;
							}
							else if ((num & UStringUtils.NumberInfo.LongInteger) != 0)
							{
								stack.SetRetVar(UMathUtils.BitOr(arr.ToInt64Array()));
								return;
							}
							else if ((num & UStringUtils.NumberInfo.Integer) != 0)
							{
								stack.SetRetVar(UMathUtils.BitOr(arr.ToInt32Array()));
								return;
							}
						}
						// A non-numeric string ends up at the 0.0 default below.
						break;
					}
			}

			// This is the fallback for every case that did not return, and it gives a double zero
			// rather than an error.
			stack.SetRetVar(0.0);
			return;


		}
	}
}
