/*
 * Splits a string into an array that holds each UTF-16 code unit as a long, in text order. Unlike
 * ordarray, it keeps the full 16-bit value. An empty string returns an empty array, and a wrong
 * argument count reports an error and resets the return value.
 */
using System;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
	public class USpkFuncOrdWArray : IUFunction
	{
		#region properties ----------------------------------------------------- properties

		public string FunctionName { get => "ordwarray"; }

		public bool IsFunction { get => true; }

		public USpkFunctionArgs FunctionArgs { get => new USpkFunctionArgs(); }

		public UFunctionFlags FunctionFlags { get => UFunctionFlags.None; }

		public bool IsFunctionDisposed { get; set; }

		#endregion properties -------------------------------------------------- properties

		#region public ------------------------------------------------------------ public

		public void FunctionDispose()
		{
			if (IsFunctionDisposed)
			{
				return;
			}

			IsFunctionDisposed = true;
		}

		public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
		{
			return new USv();
		}

		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 1)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string text = args[0].GetSv( paramStack ).ToString();
			// Elements are pushed through the UAv taken from result, and result is what gets
			// returned.
			USv result = new USv(USvType.Array, null);
			UAv arr = result.GetArray();

			//add each char code to array
			foreach (char c in text)
			{
				// foreach walks code units, not characters, so a character outside the Basic
				// Multilingual Plane adds two entries, its high and low surrogates; U+1F600 adds
				// 55357 and then 56832.
				arr.Push( (new USv( (long) c )) );
			}

			stack.SetRetVar( result );
		}

		#endregion public --------------------------------------------------------- public

		#region constructor / destructor -------------------------- constructor / destructor

		/// <summary>
		/// A default constructor
		/// </summary>
		public USpkFuncOrdWArray()
		{
			//skip
		}

		#endregion constructor / destructor -------------- constructor / destructor
	}
}
