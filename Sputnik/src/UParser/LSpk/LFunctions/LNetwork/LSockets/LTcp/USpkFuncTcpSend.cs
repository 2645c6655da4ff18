using System;
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LNetwork;
using Sputnik.LBinary;

namespace Sputnik.UParser.LSpk.LFunctions.LNetwork.LSockets.LTcp
{
	/// <summary>
	/// Script function tcpsend(socket, data[, encoding]). It returns true once the buffer has been
	/// handed to SendBuffer.
	/// </summary>
	public class USpkFuncTcpSend : IUFunction
	{
		public USpkFuncTcpSend ()
		{

		}


		/**
		 * Required FUNCTION functions
		 */
		#region Required functions
		public string FunctionName { get { return "tcpsend"; } }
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
			if (args.Count != 2 && args.Count != 3) {
				// Two or three arguments are accepted. The third, if present, names a text
				// encoding.
				stack.Handler.ThrowException (UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
				stack.ResetRetVar ();
				return;
			}

			// Client/connection/node (can be anything)
			USv socket_asv = args[0].GetSv (paramStack);
			// This is null when argument 0 is not a UTcpSocket object.
			UTcpSocket socket_obj = socket_asv.GetObject<UTcpSocket> ();

			// Must be a socket
			if (socket_obj == null || socket_obj.IsDisposed) {
				// A missing or disposed socket raises ObjectNull and nothing is sent.
				stack.Handler.ThrowException (UError.ObjectNull, "%s() expects a socket", FunctionName);
				stack.ResetRetVar ();
				return;
			}

			// Data to send
			USv data = args[1].GetSv (paramStack);

			// Encoding passed?
			if (args.Count == 3) {
				// With an explicit encoding, the data is always converted to text first, whatever
				// its script type. A byte string is therefore re-encoded, not sent raw.
				string encoding_str = args[2].GetSv (paramStack).ToString ();
				System.Text.Encoding encoding = Sputnik.LFileSystem.UFileRef.StrToEncoding (encoding_str);

				// Send - hopefully the developer is sending the correct datatype
				byte[] data_encoded = encoding.GetBytes (data.ToString ());
				socket_obj.SendBuffer (data_encoded);
				stack.SetRetVar (true);
				return;
			}

			// Send string byte-wise on most reliable, and most fastest way possible
			if (data.Type == USvType.String) {
				// Without an encoding, script strings go out as UTF-8. For example, "é" becomes
				// the two bytes C3 A9.
				socket_obj.SendBuffer (System.Text.Encoding.UTF8.GetBytes (data.ToString ()));
				stack.SetRetVar (true);
				return;
			}

			// Send data
			UByteString data_parsed = data.ToBinary ();
			socket_obj.SendBuffer (data_parsed.Data);
			stack.SetRetVar (true);
		}
		#endregion
	}
}
