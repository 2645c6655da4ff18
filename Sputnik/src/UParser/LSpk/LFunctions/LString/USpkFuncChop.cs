using System;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
	/// <summary>
	/// Script function chop: trims the end of a string, returning either a new result value or a
	/// trimmed clone of the input.
	/// </summary>
	public class USpkFuncChop : IUFunction
	{
		#region properties ----------------------------------------------------- properties

		public string FunctionName { get => "chop"; }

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

		/*<f name="chop">
			<d>Trims the end of string</d>

			<params>
				<param name="$val" type="string">
					String that is trimmed
				</param>

				<param name="$ref" type="bool" default="false">
					If set to true a reference is returned (string), if set to false an trimmed text is returned
				</param>
			</params>

			<returns type="string">
				A trimmed string is returned
			</returns>

			<code>
				<![CDATA[
				text = "This is a sample text";

				new_str = chop(text);
				echo ( new_str, "\n" );	//"This is a sample tex"
				]]>
			</code>

			<related>
				<link type="section"
					refid="USpkSegments_20_strings_3_"
					kindref="member"
					external="U-spk-lang_157210894.htm#USpkSegments_20_strings_3_"/>
			</related>
		</f>*/
		public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack )
		{
			if ( args.Count != 1 && args.Count != 2 )
			{
				stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName );
				stack.ResetRetVar();
				return;
			}

			bool byRef = args.Count >= 2 ? args[1].GetSv( paramStack ).ToBool() : false;

			if (byRef == false)
			{
				USv val = args[0].GetSv( paramStack );
				USv result = new USv();

				// The result value is the first argument and the source is the second.
				UStringUtils.Chop( result, val );

				stack.SetRetVar( result );
			}
			else
			{
				// The input is cloned first so the trimmed value returned never aliases the
				// caller's variable.
				USv val = args[0].GetSv( paramStack ).Clone();

				// Here the clone is passed as the second argument and a throwaway value as the
				// first, so the clone itself is returned.
				UStringUtils.Chop( new USv(), val );

				stack.SetRetVar( val );
			}
		}

		#endregion public --------------------------------------------------------- public

		#region constructor / destructor -------------------------- constructor / destructor

		/// <summary>
		/// A default constructor
		/// </summary>
		public USpkFuncChop()
		{
			//skip
		}

		#endregion constructor / destructor -------------- constructor / destructor
	}
}
