/*
 * Parses a string as a number and reports the parts through the second and third arguments. The
 * values that GetSv returns for those arguments are overwritten in place with the integer part and
 * the double part, or with null. The return value is true when the parse flags include IsNumber
 * and false otherwise. Exactly three arguments are required.
 */
using System;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
	public class USpkFuncStr2Number : IUFunction
	{
		#region properties ----------------------------------------------------- properties

		public string FunctionName { get => "str2number"; }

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
			//get params
			if ( args.Count != 3 )
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 3 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string source = args[0].GetSv( paramStack ).ToString();
			USv dest1 = args[1].GetSv( paramStack );
			USv dest2 = args[2].GetSv( paramStack );

			//convert string
			UStringUtils.NumberInfo numberInfo = UStringUtils.StringToNumber( source,
																				out int intPart,
																				out long longPart,
																				out double doublePart );

			//copy int to dest
			if ( (numberInfo & UStringUtils.NumberInfo.IsNumber) != 0 )
			{
				//copy int part
				if ( (numberInfo & UStringUtils.NumberInfo.LongInteger) != 0 )
				{
					// LongInteger is tested before Integer, so when both flags are set the long
					// value is the one stored.
					dest1.SetValueInt64(longPart);
				}
				else if ( (numberInfo & UStringUtils.NumberInfo.Integer) != 0 )
				{
					// The int part is widened to Int64, so both integer cases store the same value
					// type.
					dest1.SetValueInt64(intPart);
				}
				else
				{
					// A number that has neither integer flag leaves dest1 null, while dest2 may
					// still receive the double.
					dest1.SetValueNull();
				}

				//copy double part
				if ( (numberInfo & UStringUtils.NumberInfo.Double) != 0 )
				{
					dest2.SetValueDouble(doublePart);
				}
				else
				{
					dest2.SetValueNull();
				}

				// The result is true even when both destinations end up null.
				stack.SetRetVar( true );
			}
			else
			{
				// On failure both destinations are cleared, so neither keeps its previous content.
				dest1.SetValueNull();
				dest2.SetValueNull();

				stack.SetRetVar( false );
			}
		}

		#endregion public --------------------------------------------------------- public

		#region constructor / destructor -------------------------- constructor / destructor

		/// <summary>
		/// A default constructor
		/// </summary>
		public USpkFuncStr2Number()
		{
			//skip
		}

		#endregion constructor / destructor -------------- constructor / destructor
	}
}
