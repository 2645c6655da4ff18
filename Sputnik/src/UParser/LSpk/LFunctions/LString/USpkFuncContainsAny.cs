using System;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
	/// <summary>
	/// Script function containsany: tells whether the text holds any of the given characters or
	/// strings, optionally within a range.
	/// </summary>
	public class USpkFuncContainsAny : IUFunction
	{
		#region properties ----------------------------------------------------- properties

		public string FunctionName { get => "containsany"; }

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

		/*<f name="containsany">
			<d>Checks whether any of the chars form a string are contained in a string</d>

			<params>
				<param name="$text" type="string">
					Text to check
				</param>

				<param name="$chars" type="string|array">
					string or array of chars or strings
				</param>

				<param name="$ref" type="bool" default="false">
					If set to true case insencitive comparison is performed, if set to false case sencitive comparison is performed
				</param>

				<param name="$pos1" type="int" default="0">
					Offset of 1st character that will be searched
				</param>

				<param name="$pos2" type="int" default="strlen($text)">
					Offset of last character that will be searched
				</param>
			</params>

			<returns type="bool">
				true if one of the characters is found in string, otherwise false
			</returns>

			<code>
				<![CDATA[
				txt = "special text";

				has_e = containsany(txt, "e");
				echo ( has_e, '\n' );
				//1
				]]>
			</code>

			<code>
				<![CDATA[
				txt = "special text";

				has_e = containsany(txt, "e", true, 8);
				echo ( has_e, '\n' );
				//1
				]]>
			</code>

			<related>
				<link type="section"
					refid="USpkSegments_20_strings_3_"
					kindref="member"
					external="U-spk-lang_157210894.htm#USpkSegments_20_strings_3_"/>
			</related>
		</f>*/
		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if ( args.Count != 2 && args.Count != 3 && args.Count != 4 && args.Count != 5 )
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3, 4 or 5 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			// pos2 means something only when given; the flag tells the helper to search to the end
			// of text otherwise, so the 0 placeholder is not used as an end.
			bool pos2Set = args.Count >= 5;
			string text = args[0].GetSv( paramStack ).ToString();
			USv chars = args[1].GetSv( paramStack );
			// Comparison is case-sensitive unless the third argument is true.
			bool ignoreCase = args.Count >= 3 ? (bool) args[2].GetSv( paramStack ) : false;
			// Without a fourth argument the search starts at offset 0.
			int pos1 = args.Count >= 4 ? (int) args[3].GetSv( paramStack ) : 0;
			int pos2 = (pos2Set == true) ? ((int) args[4].GetSv( paramStack )) : 0;

			// An array is passed as is, so its entries may be whole strings; any other value is
			// split into single characters.
			if (chars.Type == USvType.Array)
			{
				UAv arr = chars.GetArray();
				bool result = UStringUtils.ContainsAny( text,  arr,
																pos1, pos2,
																ignoreCase, pos2Set );
				stack.SetRetVar( result );
			}
			else
			{
				char[] arr = ( chars.ToString()).ToCharArray();
				bool result = UStringUtils.ContainsAny( text,  arr,
																pos1, pos2,
																ignoreCase, pos2Set );
				stack.SetRetVar( result );
			}
		}

		#endregion public --------------------------------------------------------- public

		#region constructor / destructor -------------------------- constructor / destructor

		/// <summary>
		/// A default constructor
		/// </summary>
		public USpkFuncContainsAny()
		{
			//skip
		}

		#endregion constructor / destructor -------------- constructor / destructor
	}
}
