/*
 * Exposes the script function tcpaccept. It takes one script value holding a TCP socket, calls
 * Accept on it, and returns the accepted socket to the script. A wrong argument count, or a
 * missing or disposed socket, raises a script error and clears the return value. A null accept
 * result only clears the return value and raises no error.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LNetwork;

namespace Sputnik.UParser.LSpk.LFunctions.LNetwork.LSockets.LTcp
{
    /// <summary>
    /// tcpaccept(socket)
    /// Accepts a client on TCP server.
    /// </summary>
    public class USpkFuncTcpAccept : IUFunction
    {
        public USpkFuncTcpAccept()
        {
        }

        public string FunctionName => "tcpaccept";

        public bool IsFunction => true;

        /// <summary>
        /// A new, empty USpkFunctionArgs is built on every read of this property, so callers never
        /// share one instance.
        /// </summary>
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            // A second dispose call returns early; disposing only sets the flag and frees nothing.
            if (IsFunctionDisposed)
                return;

            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            // Any index gets a fresh empty value, since this function declares no default
            // arguments.
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv handle = args[0].GetSv(paramStack);
            UTcpSocket socket = handle.GetObject<UTcpSocket>();

            // If the value holds no socket or the socket is already disposed, the call fails with
            // ObjectNull here and Accept is never reached.
            if (socket == null || socket.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a socket", FunctionName);
                stack.ResetRetVar();
                return;
            }

            UTcpSocket accept = socket.Accept();

            // A null accept only resets the return value, with no script error, so the script has
            // to test the result itself.
            if (accept == null)
            {
                stack.ResetRetVar();
                return;
            }

            stack.SetRetVar((object)accept, true);
        }
    }
}
