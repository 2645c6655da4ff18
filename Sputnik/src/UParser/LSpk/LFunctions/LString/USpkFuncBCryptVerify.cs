using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LEncryption.LBCrypt;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
	/// <summary>
	/// Script function bcryptverify: checks a plain text against a bcrypt hash and returns a bool.
	/// </summary>
	public class USpkFuncBCryptVerify : IUFunction
	{
		#region properties ----------------------------------------------------- properties

		public string FunctionName { get => "bcryptverify"; }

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

		/*<f name="bcryptverify">
			<d>Checks whether text matches hash</d>

			<params>
				<param name="$password" type="string">
					The text that will be checked
				</param>

				<param name="$hash" type="string">
					Hash
				</param>
			</params>

			<returns type="bool">
				Returns true if the hash is correct, otherwise false.
			</returns>

			<code>
				<![CDATA[
				pass = bcrypt("simpass");
				valid = bcryptverify("simpass", pass); //true
				notvalid = bcryptverify("simpass1", pass); //false
				]]>
			</code>

			<related>
				<link type="section"
					refid="USpkSegments_20_strings_3_"
					kindref="member"
					external="U-spk-lang_157210894.htm#USpkSegments_20_strings_3_"/>

				<link type="function"
					refid="func_bcrypt"
					kindref="external"
					external="func_bcrypt.htm"/>
			</related>
		</f>*/
		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			// Both the password and the hash are required; there are no defaults.
			if (args.Count != 2)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string password = args[0].GetSv( paramStack ).ToString();
			string hash = args[1].GetSv( paramStack ).ToString();
			// The salt and round count are read from the hash string, so only the two strings are
			// needed.
			bool result = UbCrypt.Verify( password, hash );

			stack.SetRetVar( result );
		}

		#endregion public --------------------------------------------------------- public

		#region constructor / destructor -------------------------- constructor / destructor

		/// <summary>
		/// A default constructor
		/// </summary>
		public USpkFuncBCryptVerify()
		{
			//skip
		}

		#endregion constructor / destructor -------------- constructor / destructor
	}
}
