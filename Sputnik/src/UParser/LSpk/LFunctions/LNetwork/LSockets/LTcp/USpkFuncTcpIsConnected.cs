using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LNetwork;


namespace Sputnik.UParser.LSpk.LFunctions.LNetwork.LSockets.LTcp
{
	/// <summary>
	/// Script function tcpisconnected(socket). It returns a bool and never raises an error for a
	/// bad socket argument.
	/// </summary>
	public class USpkFuncTcpIsConnected : IUFunction
	{
		public USpkFuncTcpIsConnected ()
		{

		}


		/**
		 * Required FUNCTION functions
		 */
		#region Required functions
		public string FunctionName { get { return "tcpisconnected"; } }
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
			if (args.Count != 1) {
				// A wrong argument count raises the error and clears the return value, so the
				// script receives no boolean.
				stack.Handler.ThrowException (UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
				stack.ResetRetVar ();
				return;
			}

			// Grab sockets
			USv socket_asv = args[0].GetSv (paramStack);
			// GetObject yields null when the argument does not hold a UTcpSocket, for example a
			// number or a string.
			UTcpSocket socket_obj = socket_asv.GetObject<UTcpSocket> ();

			// Could be null (is not a valid native object)
			if (socket_obj == null) {
				// Unlike the other tcp functions, a non-socket argument is answered with false
				// instead of raising an error.
				stack.SetRetVar (false);
				return;
			}

			// Is disposed?
			if (socket_obj.IsDisposed) {
				// A disposed socket also counts as not connected, so IsConnectedWithPoll is only
				// called on a live object.
				stack.SetRetVar (false);
				return;
			}

			// Check connection
			bool is_connected = socket_obj.IsConnectedWithPoll ();

			// Done
			stack.SetRetVar (is_connected);
		}
		#endregion
	}
}
