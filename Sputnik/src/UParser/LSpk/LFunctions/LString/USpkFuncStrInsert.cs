using System;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
	/// <summary>
	/// Script function strinsert: returns a new string with insert placed at a character index of
	/// text.
	/// </summary>
	public class USpkFuncStrInsert : IUFunction
	{
		#region properties ----------------------------------------------------- properties

		public string FunctionName { get => "strinsert"; }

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

		/*<f name="strinsert">
			<d>Inserts text into another on specified position</d>

			<params>
				<param name="$text" type="string">
					String where insertion will be done
				</param>

				<param name="$insert" type="string">
					String that is inserted
				</param>

				<param name="$pos" type="int" default="0">
					Char index where the insertion will occur
				</param>
			</params>

			<returns type="string">
				Returns a new string with included text
			</returns>

			<code>
				<![CDATA[
					text = strinsert("This is a insert", "string", 10);
					alert(text);
					//This is a string insert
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
			if (args.Count != 2 && args.Count != 3)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string text = args[0].GetSv( paramStack ).ToString();
			string insert = args[1].GetSv( paramStack ).ToString();
			// Without a third argument the insert goes at the start; "This is a insert" with
			// "string" at 10 gives "This is a stringinsert".
			int pos = args.Count >= 3 ? args[2].GetSv( paramStack ).ToInt32() : 0;

			string result = UStringUtils.StrInsert(text, insert, pos);
			stack.SetRetVar( result, true );
		}

		#endregion public --------------------------------------------------------- public

		#region constructor / destructor -------------------------- constructor / destructor

		/// <summary>
		/// A default constructor
		/// </summary>
		public USpkFuncStrInsert()
		{
			//skip
		}

		#endregion constructor / destructor -------------- constructor / destructor
	}
}
