/*
 * Turns a string into an array of byte-sized codes, one long element per UTF-16 code unit of the
 * text, in text order. It runs in the opposite direction to chrarray, and an empty string yields
 * an empty array.
 */
using System;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
	public class USpkFuncOrdArray : IUFunction
	{
		#region properties ----------------------------------------------------- properties

		public string FunctionName { get => "ordarray"; }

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
			// Exactly one argument is accepted; otherwise an error is reported and the return
			// value is reset.
			if (args.Count != 1)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string text = args[0].GetSv( paramStack ).ToString();
			// Elements are pushed through the UAv obtained from result, and result is the value
			// returned.
			USv result = new USv(USvType.Array, null);
			UAv arr = result.GetArray();

			//add each ascii code to array
			foreach (char c in text)
			{
				// Casting to byte first keeps only the low 8 bits: 'A' gives 65 and 'é' gives 233,
				// but '€' (8364, 0x20AC) gives 172.
				arr.Push( (new USv( (long) (byte) c )) );
			}

			stack.SetRetVar( result );
		}

		#endregion public --------------------------------------------------------- public

		#region constructor / destructor -------------------------- constructor / destructor

		/// <summary>
		/// A default constructor
		/// </summary>
		public USpkFuncOrdArray()
		{
			//skip
		}

		#endregion constructor / destructor -------------- constructor / destructor
	}
}
