/*
 * Builds a string from an array argument, appending one char per element as ToChar returns it, in
 * the order GetHash enumerates the entries; keys play no part. It differs from chrarray only in
 * keeping the full 16-bit value instead of cutting it to a byte. An argument that is not an array
 * gives an empty string.
 */
using System;
using System.Collections.Generic;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
	public class USpkFuncChrWArray : IUFunction
	{
		#region properties ----------------------------------------------------- properties

		public string FunctionName { get => "chrwarray"; }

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

			using (UStringBuilder result = new UStringBuilder( ))
			{
				USv list = args[0].GetSv( paramStack );

				if (list.Type == USvType.Array)
				{
					//convert each value from array to char
					foreach ( KeyValuePair< string, USv > pair in list.GetArray().GetHash() )
					{
						// There is no byte cast here, so 321 stays 321 and the appended char is
						// U+0141 rather than 'A'.
						char c = pair.Value.ToChar();
						result.Append( c );
					}
				}

				// The builder is read before the using block disposes it; an empty array also ends
				// here, with an empty string.
				stack.SetRetVar( result.ToString() );
			}
		}

		#endregion public --------------------------------------------------------- public

		#region constructor / destructor -------------------------- constructor / destructor

		/// <summary>
		/// A default constructor
		/// </summary>
		public USpkFuncChrWArray()
		{
			//skip
		}

		#endregion constructor / destructor -------------- constructor / destructor
	}
}
