using System;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
	/// <summary>
	/// Script function padright: appends padChar until the string reaches width characters, which
	/// left-aligns text in a column.
	/// </summary>
	public class USpkFuncPadRight : IUFunction
	{
		#region properties ----------------------------------------------------- properties

		public string FunctionName { get => "padright"; }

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

		/*<f name="padright">
			<d>Pads a string with a char until the total length is achieved</d>
			<notes>Can be used to implement text align to left</notes>

			<params>
				<param name="$val" type="string">
					A string that is padden
				</param>

				<param name="$width" type="int">
					Total width in chars for the result string
				</param>

				<param name="$padChar" type="char" default="space">
					Char used for padding
				</param>
			</params>

			<returns type="string">
				Returns the padded string
			</returns>

			<code>
				<![CDATA[
				alert(padright("Some text", 30)); //this is ugly
				//Some text

				alert(padright("Some text", strlen("Some text")+10, '.')); //this is better
				//Some text..........
				]]>
			</code>

			<code>
				<![CDATA[
				text1 = padright("text", 20, '.');
				text2 = padright("dddd", 20, '.');
				text3 = padright("aaaaa", 20, '.');
				text4 = padright("ppppp", 20, '.');

				alert(text1, text2, text3, text4);	//the text are aligned well
				//text................
				//dddd................
				//aaaaa...............
				//ppppp...............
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
			// Exactly two or three arguments are accepted; text and width are both required.
			if ( args.Count != 2 && args.Count != 3 )
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string text = args[0].GetSv( paramStack ).ToString();
			// Width is the total result length, not the number of pad characters; padright("text",
			// 20, '.') gives "text" followed by 16 dots.
			int width = args[1].GetSv( paramStack ).ToInt32();
			// Without a third argument the pad character is a space.
			char padChar = args.Count >= 3 ? args[2].GetSv( paramStack ).ToChar() : ' ';

			string result = UStringUtils.PadRight( text, width, padChar );

			// The flag passed with the string is also passed by the other functions here that
			// return a newly built string.
			stack.SetRetVar( result, true );
		}

		#endregion public --------------------------------------------------------- public

		#region constructor / destructor -------------------------- constructor / destructor

		/// <summary>
		/// A default constructor
		/// </summary>
		public USpkFuncPadRight()
		{
			//skip
		}

		#endregion constructor / destructor -------------- constructor / destructor
	}
}
