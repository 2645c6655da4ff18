using System;
using System.Runtime.InteropServices;
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;


namespace Sputnik.UParser.LSpk.LFunctions.LMemory
{
	/// <summary>
	/// Script function strtoptr(string, encoding). It copies the string into newly allocated
	/// unmanaged memory with Marshal.StringToHGlobal*, and returns the pointer.
	/// </summary>
	public class USpkFuncStrToPtr : IUFunction
	{
		public USpkFuncStrToPtr ()
		{

		}


		/**
		 * Required FUNCTION functions
		 */
		#region Required functions
		public string FunctionName { get { return "strtoptr"; } }
		public bool IsFunction { get { return true; } }
		public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs (); } }
		public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
		#endregion


		// IScunkFunction implementation (required functions)
		#region Scunk Function
		/**
		 * Is Scunk function disposed?
		 */
		public bool IsFunctionDisposed { get; set; }


		/**
		 * Dispose of a Scunk script function
		 */
		public void FunctionDispose ()
		{
			// If already disposed - return
			if (IsFunctionDisposed) {
				return;
			}

			// Set as Disposed
			IsFunctionDisposed = true;
		}


		/**
		 * Some functions can have default args. These are it
		 */
		public USv FunctionGetDefaultArg (int index, UStack paramStack, UStack stack)
		{
			USv ret = new USv ();
			return ret;
		}


		/**
		 * Run a Scunk script function.
		 *
		 * Note that compilation is entirely separate and is provided as part of the */
		/* UProgram. Thus scunk functions paramter unlimited number of sv's - not a given
		 * compiled set
		 */
		public void FunctionExecute (USpkComputableList args, UStack paramStack, UStack stack)
		{
			// Check passed with correct args
			if (args.Count != 2) {
				// Exactly two arguments are needed. A wrong count returns IntPtr.Zero after
				// raising the error.
				stack.Handler.ThrowException (UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
				stack.SetRetVar (IntPtr.Zero);
				return;
			}

			// Get String & Encoding type (0=ansi, 1=unicode, 2=auto)
			string str = args[0].GetSv (paramStack).ToString ();
			// The encoding selector is 0 for ANSI, 1 for UTF-16 and 2 for the platform's automatic
			// choice.
			int enc = args[1].GetSv (paramStack).ToInt32 ();

			// Attempt to convert string to pointer
			try {

				switch (enc) {
				case 0:
					// ANSI uses one byte per character plus a terminator. For example, "abc" takes
					// 4 bytes.
					stack.SetRetVar (Marshal.StringToHGlobalAnsi (str));
					break;
				case 1:
					// UTF-16 uses two bytes per character plus a two-byte terminator. For example,
					// "abc" takes 8 bytes.
					stack.SetRetVar (Marshal.StringToHGlobalUni (str));
					break;
				case 2:
					stack.SetRetVar (Marshal.StringToHGlobalAuto (str));
					break;
				default:
					// Any other selector returns IntPtr.Zero and raises FunctionWrongParamType,
					// and nothing is allocated.
					stack.SetRetVar (IntPtr.Zero);
					stack.Handler.ThrowException (UError.FunctionWrongParamType, "%s() type '%d' is invalid", FunctionName, enc);
					break;
				}

			// Error occured - set NULL
			} catch {
				stack.SetRetVar (IntPtr.Zero);
			}
		}
		#endregion
	}
}
