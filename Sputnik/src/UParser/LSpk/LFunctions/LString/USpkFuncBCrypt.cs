using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LString;
using Sputnik.LEncryption.LBCrypt;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
	/// <summary>
	/// Script function bcrypt: hashes text with a freshly generated salt and returns the hash
	/// string.
	/// </summary>
	public class USpkFuncBCrypt : IUFunction
	{
		#region properties ----------------------------------------------------- properties

		public string FunctionName { get => "bcrypt"; }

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

		/*<f name="bcrypt">
			<d>Creates a salted hash of a text</d>
			<notes>Useful for storing hash of user password securely</notes>

			<params>
				<param name="$text" type="string">
					Input text to be hashed
				</param>

				<param name="$rounds" type="int" default="10">
					Number of rounds (between 4 and 31)
				</param>
			</params>

			<returns type="string">
				Returns the hash of the password.
			</returns>

			<code>
				<![CDATA[
					pass = "simple password";
					hash = bcrypt(pass);		//uses 10 rounds by default (more calculations)
					hash_fast = bcrypt(pass, 4);	//min number of rounds (less calculations)
					hash_slow = bcrypt(pass, 31);	//max number of rounds (more calculations)
					echo ( hash, '\n' ); //2a$10$KJAWITMk0JQPRf2fyc.7f.qeLmLZZW3SYJYXLyK2eZSManOk6keyC
				]]>
			</code>

			<related>
				<link type="section"
					refid="USpkSegments_20_strings_3_"
					kindref="member"
					external="U-spk-lang_157210894.htm#USpkSegments_20_strings_3_"/>

				<link type="function"
					refid="func_bcryptverify"
					kindref="external"
					external="func_bcryptverify.htm"/>
			</related>
		</f>*/
		public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
		{
			if (args.Count != 1 && args.Count != 2)
			{
				stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
				stack.ResetRetVar();
				return;
			}

			string text = args[0].GetSv( paramStack ).ToString();
			// Without a second argument 10 rounds are used.
			int rounds = 10;

			if (args.Count > 1)
			{
				rounds = (int) args[1].GetSv( paramStack );
			}

			// Out-of-range rounds are clamped and reported as a warning, not rejected, so a hash
			// is still produced.
			if (rounds < 4)
			{
				rounds = 4;
				stack.Handler.ThrowException(UError.Warning, "%s() min rounds is 4", FunctionName);
			}

			// The upper bound is 31; each extra round doubles the work, so 31 is about 2^21 times
			// slower than 10.
			if (rounds > 31)
			{
				rounds = 31;
				stack.Handler.ThrowException(UError.Warning, "%s() max rounds is 31", FunctionName);
			}

			// A new salt is made on every call, so hashing the same text twice gives different
			// strings; compare with bcryptverify, not by equality.
			string result = UbCrypt.HashPassword( text, UbCrypt.GenerateSalt( rounds ) );
			stack.SetRetVar( result, true );
		}

		#endregion public --------------------------------------------------------- public

		#region constructor / destructor -------------------------- constructor / destructor

		/// <summary>
		/// A default constructor
		/// </summary>
		public USpkFuncBCrypt()
		{
			//skip
		}

		#endregion constructor / destructor -------------- constructor / destructor
	}
}
