using System;
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LMarshal;
using Sputnik.LBinary;

namespace Sputnik.UParser.LSpk.LFunctions.LMemory
{
	/// <summary>
	/// Script function ptrread(pointer, type, increment[, count]). It reads a typed value from a
	/// raw address.
	/// </summary>
	public class USpkFuncPtrRead : IUFunction
	{
		public USpkFuncPtrRead ()
		{

		}


		/**
		 * Required FUNCTION functions
		 */
		#region Required functions
		public string FunctionName { get { return "ptrread"; } }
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
			if (args.Count != 3 && args.Count != 4) {
				// Three or four arguments are accepted. The fourth is only meaningful together
				// with "v".
				stack.Handler.ThrowException (UError.FunctionWrongParamCount, "%s() requires 3 or 4 params", FunctionName);
				stack.ResetRetVar ();
				stack.Handler.ThrowException (UError.FunctionWrongParamCount, FunctionName + "() requires 3 or 4 params");
				return;
			}

			// pointer to data as a bytestring (pointer must be valid memory) (this can be a single byte)
			IntPtr pointer = args[0].GetSv (paramStack).ToIntPtr ();

			// Flag for the 3rd parameter (the bytestring)
			string flag = args[1].GetSv (paramStack).ToString ();

			// increment per vRead (reads left->right in increments of buffer size)
			int increment = args[2].GetSv (paramStack).ToInt32 ();

			// Attempt reading
			try {

				// 4th parameter must be 'v'
				if (flag != "v" && args.Count == 4) {
					stack.ResetRetVar ();
					stack.Handler.ThrowException (UError.FunctionWrongParamCount, FunctionName + "() To use the 4th parameter you must use the flag 'v'");
					return;
				}

				switch (flag) {
				case "v":
					// "v" has no fixed width, so it cannot read without a byte count.
					if (args.Count == 3) {
						stack.ResetRetVar ();
						stack.Handler.ThrowException (UError.FunctionWrongParamCount, FunctionName + "() flag 'v' requires a 4th parameter");
						return;
					}
					// The count is the number of bytes to read. The result is returned as a byte
					// string of that data.
					int count = (int)args[3].GetSv (paramStack); // get byte count
					byte[] data = UMarshalHelper.ReadBytes (pointer, count, increment);
					stack.SetRetVar (new UByteString (data, true));
					break;
				case "c":
					stack.SetRetVar (UMarshalHelper.ReadCharAscii (pointer, increment));
					break;
				case "C":
					stack.SetRetVar (UMarshalHelper.ReadChar (pointer, increment));
					break;
				case "b":
					stack.SetRetVar (UMarshalHelper.ReadSByte (pointer, increment));
					break;
				case "B":
					stack.SetRetVar (UMarshalHelper.ReadByte (pointer, increment));
					break;
				case "s":
					stack.SetRetVar (UMarshalHelper.ReadInt16 (pointer, increment));
					break;
				case "i":
					stack.SetRetVar (UMarshalHelper.ReadInt32 (pointer, increment));
					break;
				case "l":
					stack.SetRetVar (UMarshalHelper.ReadInt64 (pointer, increment));
					break;
				case "S":
					stack.SetRetVar (UMarshalHelper.ReadUInt16 (pointer, increment));
					break;
				case "I":
					stack.SetRetVar (UMarshalHelper.ReadUInt32 (pointer, increment));
					break;
				case "L":
					stack.SetRetVar (UMarshalHelper.ReadUInt64 (pointer, increment));
					break;
				case "f":
					stack.SetRetVar (UMarshalHelper.ReadFloat (pointer, increment));
					break;
				case "d":
					stack.SetRetVar (UMarshalHelper.ReadDouble (pointer, increment));
					break;
				case "t":
					// "t" and "T" read pointer-sized values: 4 bytes in a 32-bit process and 8
					// bytes in a 64-bit one.
					stack.SetRetVar (UMarshalHelper.ReadIntPtr (pointer, increment));
					break;
				case "T":
					stack.SetRetVar (UMarshalHelper.ReadUIntPtr (pointer, increment));
					break;
				default:
					// An unknown type code clears the return value and raises
					// FunctionWrongParamType.
					stack.ResetRetVar ();
					stack.Handler.ThrowException (UError.FunctionWrongParamType, FunctionName + "() type '" + flag  + "' is invalid");
					break;
				}

			// Error occured
			} catch {
				stack.ResetRetVar ();
			}
		}
		#endregion
	}
}
