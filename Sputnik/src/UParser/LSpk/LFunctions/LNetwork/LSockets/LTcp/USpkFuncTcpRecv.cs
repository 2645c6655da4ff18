using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LNetwork;
using Sputnik.LBinary;

namespace Sputnik.UParser.LSpk.LFunctions.LNetwork.LSockets.LTcp
{
	/// <summary>
	/// Script function tcprecv(socket, size). It consumes up to the requested bytes and returns
	/// them as a byte string.
	/// </summary>
	public class USpkFuncTcpRecv : IUFunction
	{
		public USpkFuncTcpRecv ()
		{

		}


		/**
		 * Required FUNCTION functions
		 */
		#region Required functions
		public string FunctionName { get { return "tcprecv"; } }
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
				// Exactly two arguments are needed: the socket and the byte count.
				stack.Handler.ThrowException (UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
				stack.ResetRetVar ();
				return;
			}

			// Received?
			USv socket_asv = args[0].GetSv (paramStack);
			// This is null when argument 0 is not a UTcpSocket object.
			UTcpSocket socket_obj = socket_asv.GetObject<UTcpSocket> ();

			// Must be a socket
			if (socket_obj == null || socket_obj.IsDisposed) {
				// A missing or disposed socket raises ObjectNull before the size is converted.
				stack.Handler.ThrowException (UError.ObjectNull, "%s() expects a socket", FunctionName);
				stack.ResetRetVar ();
				return;
			}

			// Size of the message to read
			int size = args[1].GetSv (paramStack).ToInt32 ();

			// Recieve
			socket_obj.ReadSocket ();
			// ReadSocket runs first so bytes that have just arrived are available to ReceiveData
			// in this same call.
			byte[] data = socket_obj.ReceiveData (size);

			// Done
			stack.SetRetVar (new UByteString (data, true));
		}
		#endregion
	}
}
