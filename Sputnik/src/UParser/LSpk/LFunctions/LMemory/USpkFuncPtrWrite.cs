using System;
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LMarshal;
using Sputnik.LBinary;

namespace Sputnik.UParser.LSpk.LFunctions.LMemory
{
	/// <summary>
	/// Script function ptrwrite(pointer, type, increment, value). It writes a typed value at a raw
	/// address and returns true, or false if the write throws.
	/// </summary>
	public class USpkFuncPtrWrite : IUFunction
	{
		public USpkFuncPtrWrite ()
		{

		}


		/**
		 * Required FUNCTION functions
		 */
		#region Required functions
		public string FunctionName { get { return "ptrwrite"; } }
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
			if (args.Count != 4) {
				// Exactly four arguments are needed. A wrong count sets the return value to false.
				stack.Handler.ThrowException (UError.FunctionWrongParamCount, "%s() requires 4 params", FunctionName);
				stack.SetRetVar (false);
				stack.Handler.ThrowException (UError.FunctionWrongParamCount, FunctionName + "() requires 4 params");
				return;
			}

			// pointer to data as a bytestring (pointer must be valid memory) (this can be a single byte)
			IntPtr pointer = args[0].GetSv (paramStack).ToIntPtr ();

			// Flag for the 3rd parameter (the bytestring)
			string flag = args[1].GetSv (paramStack).ToString ();

			// increment per vWrite (writes left->right in increments of buffer size)
			int increment = args[2].GetSv (paramStack).ToInt32 ();

			// Value to write
			USv value = args[3].GetSv (paramStack);

			// Attempt writing
			try {
				switch (flag) {
				// "v" writes the value's raw bytes, so the length of the write comes from the data
				// itself.
				case "v":
					UMarshalHelper.WriteBytes (pointer, value.ToBinary ().Data, increment);
					break;
				// "c" writes a character through WriteCharAscii, while "C" uses WriteChar.
				case "c":
					UMarshalHelper.WriteCharAscii (pointer, (char)value, increment);
					break;
				case "C":
					UMarshalHelper.WriteChar (pointer, (char)value, increment);
					break;
				case "b":
					UMarshalHelper.WriteSByte (pointer, (sbyte)value, increment);
					break;
				case "B":
					UMarshalHelper.WriteByte (pointer, (byte)value, increment);
					break;
				case "s":
					UMarshalHelper.WriteInt16 (pointer, (Int16)value, increment);
					break;
				case "i":
					UMarshalHelper.WriteInt32 (pointer, (Int32)value, increment);
					break;
				case "l":
					UMarshalHelper.WriteInt64 (pointer, (Int64)value, increment);
					break;
				case "S":
					UMarshalHelper.WriteUInt16 (pointer, (UInt16)value, increment);
					break;
				case "I":
					UMarshalHelper.WriteUInt32 (pointer, (UInt32)value, increment);
					break;
				case "L":
					UMarshalHelper.WriteUInt64 (pointer, (UInt64)value, increment);
					break;
				case "f":
					UMarshalHelper.WriteFloat (pointer, (float)value, increment);
					break;
				case "d":
					UMarshalHelper.WriteDouble (pointer, (double)value, increment);
					break;
				case "t":
					// "t" and "T" are pointer-sized, so the width follows the process bitness: 4
					// bytes in 32-bit and 8 bytes in 64-bit.
					UMarshalHelper.WriteIntPtr (pointer, (IntPtr)value, increment);
					break;
				case "T":
					UMarshalHelper.WriteUIntPtr (pointer, (UIntPtr)value, increment);
					break;
				default:
					stack.SetRetVar (false);
					// An unknown type code sets false and raises FunctionWrongParamType without
					// writing anything.
					stack.Handler.ThrowException (UError.FunctionWrongParamType, FunctionName + "() type '" + flag  + "' is invalid");
					return;
				}

			// All done
			stack.SetRetVar (true);

			// Error occured
			} catch {
				stack.SetRetVar (false);
			}
		}
		#endregion
	}
}
