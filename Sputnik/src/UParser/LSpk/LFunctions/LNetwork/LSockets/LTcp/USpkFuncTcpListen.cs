using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LNetwork;
using Sputnik.LEnums;
using System;
using System.Linq;
using System.Reflection.Emit;

namespace Sputnik.UParser.LSpk.LFunctions.LNetwork.LSockets.LTcp
{
    /// <summary>
    /// Represents the tcplisten function. Listens on the specified address and port.
    /// </summary>
    public class USpkFuncTcpListen : IUFunction
    {
        #region Constructors
        /// <summary>
        /// Constructs a new USpkFuncTcpListen.
        /// </summary>
        public USpkFuncTcpListen()
        {
        }
        #endregion

        #region Field
        /// <summary>
        /// Gets the name of the function.
        /// </summary>
        public string FunctionName => "tcplisten";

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
            // Every optional argument defaults to an empty value; the address default is set
            // inside FunctionExecute.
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
            // With one argument it is the port; with two, the first is the address and the second
            // is the port.
            if (args.Count != 1 && args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //address and port format
            string address = "Any";
            // The address defaults to "Any" when only a port is given, so for tcplisten(8080) the
            // address is "Any" and the port is 8080.
            int port = 0;

            //process counter
            switch (args.Count)
            {
                // The count check above has already limited args.Count to 1 or 2, so these two
                // cases cover every call that gets here.
                case 1:
                    port = args[0].GetSv(paramStack).ToInt32();
                    break;
                case 2:
                    address = args[0].GetSv(paramStack).ToString();
                    port = args[1].GetSv(paramStack).ToInt32();
                    break;
            }

            //create a socket
            UTcpSocket socket = new UTcpSocket();
            // InitSocket is called before Listen, in the same order as the connect path.
            socket.InitSocket();

            //listen
            socket.Listen(address, port);

            //return
            stack.SetRetVar(socket, true);
        }
        #endregion
    }
}
