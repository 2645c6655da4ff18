using System;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
	/// <summary>
	/// Script function strnew: builds a string of width copies of one character.
	/// </summary>
	public class USpkFuncStrNew : IUFunction
	{
		#region properties ----------------------------------------------------- properties

		public string FunctionName { get => "strnew"; }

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

		/*<f name="strnew">
			<d>Creates string of repeated characters</d>

			<params>
				<param name="$width" type="int">
					Size of the new string in chars
				</param>

				<param name="$text" type="char" default="space">
					Char used to prepopulate the string
				</param>
			</params>

			<returns type="string">
				Returns new string with length $width
			</returns>

			<code>
				<![CDATA[
					txt = strnew(10, '.');
					alert(txt);
					//..........
				]]>
			</code>

			<related>
				<link type="section"
					refid="USpkSegments_20_strings_3_"
					kindref="member"
					external="U-spk-lang_157210894.htm#USpkSegments_20_strings_3_"/>
			</related>
		</f>*/
		public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 1 && args.Count != 2)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			// Width is the first argument and the fill character the second, the reverse of the
			// helper's parameter order.
			int width = args[0].GetSv( paramStack ).ToInt32();
			// Without a second argument the string is filled with spaces; strnew(10, '.') gives
			// ten dots.
			char filler = args.Count >= 2 ? args[1].GetSv( paramStack ).ToChar() : ' ';
			string result = UStringUtils.StrNew( filler, width );

			stack.SetRetVar( result, true );
		}

		#endregion public --------------------------------------------------------- public
		#region constructor / destructor -------------------------- constructor / destructor

		/// <summary>
		/// A default constructor
		/// </summary>
		public USpkFuncStrNew()
		{
			//skip
		}

		#endregion constructor / destructor -------------- constructor / destructor
	}
}
