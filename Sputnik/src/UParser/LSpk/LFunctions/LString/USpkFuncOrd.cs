using System.Text;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
	/// <summary>
	/// Script function ord: returns the code of the character the argument converts to, reduced to
	/// one byte.
	/// </summary>
	public class USpkFuncOrd : IUFunction
	{
		#region properties ----------------------------------------------------- properties

		public string FunctionName { get => "ord"; }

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

		/*<f name="ord">
			<d>Returns the first char of string as ASCII code</d>

			<params>
				<param name="$text" type="string">
					Input string
				</param>
			</params>

			<returns type="long">
				Ascii code of the first character.
			</returns>

			<code>
				<![CDATA[
				str = "c";
				ascii = ord(str);	//99
				back = chr(ascii);	//"c"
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
			if (args.Count != 1)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
				stack.ResetRetVar();
				return;
			}

			// The byte cast keeps the result within 0..255, so ord("c") is 99 and wider characters
			// are cut to their low byte.
			byte value = (byte) args[0].GetSv( paramStack ).ToChar();
			stack.SetRetVar( value );
		}

		#endregion public --------------------------------------------------------- public

		#region constructor / destructor -------------------------- constructor / destructor

		/// <summary>
		/// A default constructor
		/// </summary>
		public USpkFuncOrd()
		{
			//skip
		}

		#endregion constructor / destructor -------------- constructor / destructor
	}
}
