using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LNetwork;
using Sputnik.LEnums;
using System.Reflection.Emit;

namespace Sputnik.UParser.LSpk.LFunctions.LNetwork.LSockets.LTcp
{
    /// <summary>
    /// Represents the tcpclose function. Closes a socket.
    /// </summary>
    public class USpkFuncTcpClose : IUFunction
    {
        #region Constructors
        /// <summary>
        /// Constructs a new USpkFuncTcpClose.
        /// </summary>
        public USpkFuncTcpClose()
        {
        }
        #endregion

        #region Field
        /// <summary>
        /// Gets the name of the function.
        /// </summary>
        public string FunctionName => "tcpclose";

        /// <summary>
        /// Gets whether this is a function.
        /// </summary>
        public bool IsFunction => true;

        /// <summary>
        /// Gets the function arguments.
        /// </summary>
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        /// <summary>
        /// Gets the function flags.
        /// </summary>
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        /// <summary>
        /// Gets whether the function is disposed.
        /// </summary>
        public bool IsFunctionDisposed { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Disposes the function.
        /// </summary>
        public void FunctionDispose()
        {
            // Repeated calls are harmless because the flag is checked before it is set, so
            // disposal happens at most once.
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// Gets the default arg.
        /// </summary>
        /// <param name="index">the index</param>
        /// <param name="paramStack">the param stack</param>
        /// <param name="stack">the stack</param>
        /// <returns>the default value</returns>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            // Every optional argument defaults to an empty value; FunctionExecute supplies its own
            // defaults from args.Count instead.
            return new USv();
        }

        /// <summary>
        /// Executes the function.
        /// </summary>
        /// <param name="args">the args</param>
        /// <param name="paramStack">the param stack</param>
        /// <param name="stack">the stack</param>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Only the socket and an optional destroying flag are accepted; any other count raises
            // an error and leaves the return value reset.
            if (args.Count != 1 && args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //the socket
            USv socketSv = args[0].GetSv(paramStack);
            // The script value is kept in socketSv so it can be cleared after the close, rather
            // than just reading the object out of it.
            UTcpSocket socket = socketSv.GetObject<UTcpSocket>();
            // A socket that was already closed is disposed, so a second tcpclose on the same
            // object reports an error instead of closing twice.
            if (socket == null || socket.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a socket", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //the destroying flag
            bool destroying = args.Count >= 2 ? args[1].GetSv(paramStack).ToBool() : false;

            //close
            socket.Close(destroying);
            // The socket is disposed right after Close, so the script can never reuse this object.
            socket.Dispose();
            // Clearing the script variable drops the script's reference, so later calls that pass
            // it see null and report "expects a socket".
            socketSv.SetValueNull();

            //exit
            stack.SetRetVar(true);
        }
        #endregion
    }
}
