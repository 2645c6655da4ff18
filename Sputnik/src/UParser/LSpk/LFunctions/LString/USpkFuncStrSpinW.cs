/*
 * Implements the script function strspinw. It copies the text and shifts each character inside a
 * range worked out by UMathUtils.OffsetCalc, using the full 16-bit character value. A positive
 * offset adds to the character, and a negative one subtracts the character from the offset's
 * magnitude. The copy becomes the return value, and an invalid range returns an empty string. Two
 * to four arguments are accepted.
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
	/// 字符串旋转
	/// strspinw(string, offset, [start, end])
	/// 按宽字节处理范围内的字符：offset 为正时每个字符 + offset，为负时为 |offset| - 字符
	/// </summary>
	public class USpkFuncStrSpinW : IUFunction
	{
		public string FunctionName => "strspinw";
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
			if (args.Count != 2 && args.Count != 3 && args.Count != 4)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3 or 4 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string raw = args[0].GetSv(paramStack).ToString();
			int offset = args[1].GetSv(paramStack).ToInt32();
			int start = args.Count >= 3 ? args[2].GetSv(paramStack).ToInt32() : 0;
			bool hasEnd = args.Count >= 4;
			int end = hasEnd ? args[3].GetSv(paramStack).ToInt32() : 0;

			// start falls back to 0, and hasEnd lets OffsetCalc tell a given end from end's
			// fallback of 0. Start and Length from the result bound the loop.
			UMathUtils.UOffsetElem elem = UMathUtils.OffsetCalc(raw.Length, start, hasEnd, end);

			if (elem.IsValid == false)
			{
				stack.SetRetVar(UStringUtils.Empty, true);
				return;
			}

			bool neg = false;
			if (offset < 0)
			{
				offset = Math.Abs(offset);
				neg = true;
			}
			// After the sign is taken off, only the low 16 bits of the offset are kept, so 65539
			// acts like 3.
			ushort uOffset = (ushort)offset;

			// Edits go through a UCharPtr over outRaw, and outRaw is returned, so raw itself is
			// not the string edited.
			string outRaw = UStringUtils.Copy(raw);
			using (var outPtr = new UCharPtr(outRaw))
			{
				for (int i = elem.Start; i < elem.Start + elem.Length; i++)
				{
					// Unlike strspin, no bits of the character are dropped. With offset 3, 'a'
					// (97) becomes 'd'. With offset -200, 'A' (65) becomes character 135.
					ushort raw2 = outPtr[i];
					if (neg == false)outPtr[i] = (char)(raw2 + uOffset);else outPtr[i] = (char)(uOffset - raw2);
				}
			}

			stack.SetRetVar(outRaw);
		}
	}
}
