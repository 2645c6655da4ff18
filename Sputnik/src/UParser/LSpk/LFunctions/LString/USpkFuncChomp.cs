using System;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
	/// <summary>
	/// Script function chomp: strips trailing delimiter characters from the first argument and
	/// returns either a count or a trimmed copy.
	/// </summary>
	public class USpkFuncChomp : IUFunction
	{
		#region properties ----------------------------------------------------- properties

		public string FunctionName { get => "chomp"; }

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

		public USv FunctionGetDefaultArg( int index, UStack paramStack, UStack stack )
		{
			return new USv();
		}

		/*<f name="chomp">
			<d>Trims the line delimiter from string</d>

			<params>
				<param name="$val" type="string|array">
					String that is trimmed
				</param>

				<param name="$delim" type="string" default="null">
					A delimiter
				</param>

				<param name="$ref" type="bool" default="false">
					If set to true a reference is returned (string), if set to false an int is returned
				</param>
			</params>

			<returns type="string|int">
				A trimmed string is returned
			</returns>

			<related>
				<link type="section"
					refid="USpkSegments_20_strings_3_"
					kindref="member"
					external="U-spk-lang_157210894.htm#USpkSegments_20_strings_3_"/>
			</related>
		</f>*/
		public void FunctionExecute( USpkComputableList args, UStack paramStack, UStack stack )
		{
			if ( args.Count != 1 && args.Count != 2 && args.Count != 3 )
			{
				stack.Handler.ThrowException( UError.FunctionWrongParamCount, "%s() requires 1, 2 or 3 params", FunctionName );
				stack.ResetRetVar();
				return;
			}

			USv val = args[0].GetSv( paramStack );
			// The delimiter string is split into single characters, each one a candidate to strip;
			// without a second argument only '\n' is stripped.
			char[] delim = args.Count >= 2 ? args[1].GetSv( paramStack ).ToString().ToCharArray() : new char[] { '\n' };
			bool byRef = args.Count >= 3 ? args[2].GetSv( paramStack ).ToBool() : false;

			// Without the third argument the helper works on the caller's value itself and its
			// long result is returned.
			if ( byRef == false )
			{
				long result = UStringUtils.Chomp( val, delim );
				stack.SetRetVar( result );
			}
			else
			{
				// With byRef set, the work is done on a clone, so the caller's value stays
				// untouched and the trimmed copy is returned.
				USv result = val.Clone();
				UStringUtils.Chomp( result, delim );
				stack.SetRetVar( result );
			}
		}

		#endregion public --------------------------------------------------------- public

		#region constructor / destructor -------------------------- constructor / destructor

		/// <summary>
		/// A default constructor
		/// </summary>
		public USpkFuncChomp()
		{
			//skip
		}

		#endregion constructor / destructor -------------- constructor / destructor
	}
}
