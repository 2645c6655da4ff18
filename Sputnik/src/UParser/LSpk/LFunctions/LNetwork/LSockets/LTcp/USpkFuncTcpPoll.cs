using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LNetwork;
using Sputnik.LEnums;
using System;
using System.Reflection.Emit;
using System.Net.Sockets;

namespace Sputnik.UParser.LSpk.LFunctions.LNetwork.LSockets.LTcp
{
    /// <summary>
    /// Represents the tcppoll function. Polls a socket.
    /// </summary>
    public class USpkFuncTcpPoll : IUFunction
    {
        #region Constructors
        /// <summary>
        /// Constructs a new USpkFuncTcpPoll.
        /// </summary>
        public USpkFuncTcpPoll()
        {
        }
        #endregion

        #region Field
        /// <summary>
        /// Gets the name of the function.
        /// </summary>
        public string FunctionName => "tcppoll";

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
            // Repeated calls are harmless because the flag is checked before it is set.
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
            // Every optional argument defaults to an empty value; the timeout and mode defaults
            // are set inside FunctionExecute.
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
            // The socket is required; the timeout in microseconds and the mode are optional, in
            // that order.
            if (args.Count != 1 && args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //the socket
            UTcpSocket socket = args[0].GetSv(paramStack).GetObject<UTcpSocket>();
            // A disposed socket is rejected before Poll is called.
            if (socket == null || socket.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a socket", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //the microsecond
            int microSeconds = args.Count >= 2 ? (int) args[1].GetSv(paramStack) : 1000;

            //the mode
            string mode = args.Count >= 3 ? (string) args[2].GetSv(paramStack) : "Read";

            //convert mode
            mode = mode.ToLower();
            // The mode is lowercased first, so "Read", "READ" and the default "Read" all match
            // "read".
            SelectMode selectMode;
            // These three names are the only ones accepted, one for each value of
            // System.Net.Sockets.SelectMode.
            switch (mode)
            {
                case "read":
                    selectMode = SelectMode.SelectRead;
                    break;
                case "write":
                    selectMode = SelectMode.SelectWrite;
                    break;
                case "error":
                    selectMode = SelectMode.SelectError;
                    break;
                // An unknown mode raises an error and returns without polling.
                default:
                    stack.ResetRetVar();
                    stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() selectMode '" + mode + "' is invalid", FunctionName);
                    return;
            }

            //poll
            bool result = socket.Poll(microSeconds, selectMode);

            //exit: true when the socket is ready in the asked mode
            stack.SetRetVar(result);
        }
        #endregion
    }
}
