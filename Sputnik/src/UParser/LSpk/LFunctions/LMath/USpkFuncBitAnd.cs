/*
 * Implements the script function bitand, which folds a bitwise AND over two or more arguments. The
 * first argument's type picks the element type for every argument. The whole argument list is
 * converted to an array of that type and passed to UMathUtils.BitAnd, and its result becomes the
 * return value. A string first argument is parsed as a number, and the kind of number it holds
 * chooses the conversion instead. Any other first-argument type, or a string that is not a number,
 * returns 0.0.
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
	public class USpkFuncBitAnd : IUFunction
	{
		public USpkFuncBitAnd()
		{
		}

		public string FunctionName { get => "bitand"; }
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
			// An AND needs at least two operands, so fewer is an error. The return value is reset
			// before the error is raised, and nothing is computed.
			if (args.Count < 2) { stack.ResetRetVar(); stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or more params", FunctionName); return; }

			USv[] arr = args.ToSvArray(paramStack);
			// Only this element's type matters; later arguments are coerced to it. For example, if
			// the first is Int64, a later string or double also goes through ToInt64Array.
			USv op = arr.Index(0);
			switch (op.Type)
			{
				case USvType.Bool:
					{
						stack.SetRetVar(UMathUtils.BitAnd(arr.ToBoolArray()));
						return;
					}
				case USvType.Int64:
					{
						stack.SetRetVar(UMathUtils.BitAnd(arr.ToInt64Array()));
						return;
					}
				case USvType.Char:
					{
						stack.SetRetVar(UMathUtils.BitAnd(arr.ToCharArray()));
						return;
					}
				case USvType.UInt64:
					{
						stack.SetRetVar(UMathUtils.BitAnd(arr.ToUInt64Array()));
						return;
					}
				case USvType.IntPtr:
					{
						stack.SetRetVar(UMathUtils.BitAnd(arr.ToIntPtrArray()));
						return;
					}
				case USvType.UIntPtr:
					{
						stack.SetRetVar(UMathUtils.BitAnd(arr.ToUIntPtrArray()));
						return;
					}
				case USvType.Float:
					{
						stack.SetRetVar(UMathUtils.BitAnd(arr.ToFloatArray()));
						return;
					}
				case USvType.Double:
					{
						stack.SetRetVar(UMathUtils.BitAnd(arr.ToDoubleArray()));
						return;
					}
				case USvType.String:
					{
						int intval;
						long llval;
						double dblval;
						// Only the returned flags are used here; the parsed out values are
						// discarded because the whole array is converted again below.
						UStringUtils.NumberInfo num = UStringUtils.StringToNumber(op.ToString(), out intval, out llval, out dblval);
						if ((num & UStringUtils.NumberInfo.IsNumber) != 0)
						{
							// The flags are tested in the order Double, LongInteger, Integer, and
							// the first one set picks the conversion.
							if ((num & UStringUtils.NumberInfo.Double) != 0)
							{
								stack.SetRetVar(UMathUtils.BitAnd(arr.ToDoubleArray()));
								return;
							}
							else if ((num & UStringUtils.NumberInfo.LongInteger) != 0)
							{
								stack.SetRetVar(UMathUtils.BitAnd(arr.ToInt64Array()));
								return;
							}
							else if ((num & UStringUtils.NumberInfo.Integer) != 0)
							{
								stack.SetRetVar(UMathUtils.BitAnd(arr.ToInt32Array()));
								return;
							}
						}
						// A string that is not a number breaks out and falls through to the 0.0
						// default.
						break;
					}
			}

			// Reached for unhandled first-argument types and non-numeric strings; the result is a
			// double zero and no error is raised.
			stack.SetRetVar(0.0);
			return;


		}
	}
}
