using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LNetwork;


namespace Sputnik.UParser.LSpk.LFunctions.LNetwork.LSockets.LTcp
{
	/// <summary>
	/// Script function tcpisreadytosend(socket). It returns a bool from the socket's own
	/// send-readiness check.
	/// </summary>
	public class USpkFuncTcpIsReadyToSend : IUFunction
	{
		public USpkFuncTcpIsReadyToSend ()
		{

		}


		/**
		 * Required FUNCTION functions
		 */
		#region Required functions
		public string FunctionName { get { return "tcpisreadytosend"; } }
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
				// Exactly one argument is accepted. Any other count raises the error and leaves
				// the return value cleared.
				stack.Handler.ThrowException (UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
				stack.ResetRetVar ();
				return;
			}

			// Grab sockets
			USv socket_asv = args[0].GetSv (paramStack);
			// This is null when argument 0 is not a UTcpSocket object.
			UTcpSocket socket_obj = socket_asv.GetObject<UTcpSocket> ();

			// Must be a socket
			if (socket_obj == null || socket_obj.IsDisposed) {
				// A missing or disposed socket is a script error here, not a false result. This
				// differs from tcpisconnected.
				stack.Handler.ThrowException (UError.ObjectNull, "%s() expects a socket", FunctionName);
				stack.ResetRetVar ();
				return;
			}

			// Check readiness
			bool ready = socket_obj.IsReadyToSend ();

			// Done
			stack.SetRetVar (ready);
		}
		#endregion
	}
}
