using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LNetwork;


namespace Sputnik.UParser.LSpk.LFunctions.LNetwork.LSockets.LTcp
{
	/// <summary>
	/// Script function tcpconnect(address, port). It returns the new socket object on success or
	/// false on failure.
	/// </summary>
	public class USpkFuncTcpConnect : IUFunction
	{
		public USpkFuncTcpConnect ()
		{

		}


		/**
		 * Required FUNCTION functions
		 */
		#region Required functions
		public string FunctionName { get { return "tcpconnect"; } }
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
		 		// Exactly two arguments are needed: the host address and the port.
		 		stack.Handler.ThrowException (UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
		 		stack.ResetRetVar ();
		 		return;
			}

			 // Address & port
			 string address = args[0].GetSv (paramStack).ToString ();
			 // The port is read as int and later cast to uint. A negative value therefore wraps,
			 // so -1 becomes 4294967295.
			 int port = args[1].GetSv (paramStack).ToInt32 ();

			 // Create TCP socket
			 UTcpSocket client = new UTcpSocket ();
			 // InitSocket must run before Connect because the socket object is created empty.
			 client.InitSocket ();

			 // Try connect
			 bool connected = client.Connect (address, (uint)port);
			 // On a failed connection the script gets false and the socket object is never
			 // returned to it.
			 if (!connected) {
				 stack.SetRetVar (false);
				 return;
			 }

			 // Done
			 stack.SetRetVar ((object)client, true);
		 }
		 #endregion
	}
}
