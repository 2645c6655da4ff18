/*
 * Implements the script function tcpopt, which reads or writes one named option on the
 * System.Net.Sockets.Socket held by a UTcpSocket. A call passes a socket, an option name (read
 * with ToStringLc and compared with lowercase labels) and an optional new value. When the value is
 * given, the option is set first, and for any known option the current value is then read back as
 * the return value. Boolean options treat any integer above zero as true. Any exception raised
 * while converting arguments or touching the socket leaves the return value reset without
 * reporting an error.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LNetwork;
using Sputnik.LEnums;
using System.Reflection.Emit;

namespace Sputnik.UParser.LSpk.LFunctions.LNetwork.LSockets.LTcp
{
    /// <summary>
    /// Represents the tcpopt function. Gets or sets an option for a socket.
    /// </summary>
    public class USpkFuncTcpOpt : IUFunction
    {
        #region Constructors
        /// <summary>
        /// Constructs a new USpkFuncTcpOpt.
        /// </summary>
        public USpkFuncTcpOpt()
        {
        }
        #endregion

        #region Field
        /// <summary>
        /// Gets the name of the function.
        /// </summary>
        public string FunctionName => "tcpopt";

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
            // A repeated call returns at once, so only the first call changes the flag.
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
            // Every index gets a new default USv.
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
            // Two arguments read the option, and three set it and then read it. Any other count,
            // including zero, is rejected before args[0] is touched.
            if (args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //the socket
            UTcpSocket socket = args[0].GetSv(paramStack).GetObject<UTcpSocket>();
            // A socket object already disposed is reported like a missing one. tcpclose disposes
            // its socket and also nulls the script value it was passed, so other copies of that
            // value end up here.
            if (socket == null || socket.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a socket", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Argument conversions and Socket property setters can throw, for example on a value
            // the platform refuses for an option. All such failures fall into the catch at the
            // end.
            try
            {
                //the opt
                string opt = args[1].GetSv(paramStack).ToStringLc();

                //switch
                switch (opt)
                {
                    case "blocking":
                        // Only the presence of a third argument decides between set-and-read and
                        // plain read.
                        if (args.Count > 2)
                        {
                            // The third argument goes through USv's int conversion. For example, 1
                            // or 5 make Blocking true, and 0 or -1 make it false.
                            int v = (int) args[2].GetSv(paramStack);
                            socket.GetSocket().Blocking = v > 0;
                        }
                        // The value is read back from the socket after the set, so the script sees
                        // what the socket actually holds, not just what it asked for.
                        stack.SetRetVar(socket.GetSocket().Blocking);
                        break;
                    case "dontfragment":
                        if (args.Count > 2)
                        {
                            int v = (int) args[2].GetSv(paramStack);
                            // Boolean options all follow the same pattern: any integer above zero
                            // means true.
                            socket.GetSocket().DontFragment = v > 0;
                        }
                        stack.SetRetVar(socket.GetSocket().DontFragment);
                        break;
                    case "enablebroadcast":
                        if (args.Count > 2)
                        {
                            int v = (int) args[2].GetSv(paramStack);
                            socket.GetSocket().EnableBroadcast = v > 0;
                        }
                        stack.SetRetVar(socket.GetSocket().EnableBroadcast);
                        break;
                    case "exclusiveaddressuse":
                        if (args.Count > 2)
                        {
                            int v = (int) args[2].GetSv(paramStack);
                            socket.GetSocket().ExclusiveAddressUse = v > 0;
                        }
                        stack.SetRetVar(socket.GetSocket().ExclusiveAddressUse);
                        break;
                    case "multicastloopback":
                        if (args.Count > 2)
                        {
                            int v = (int) args[2].GetSv(paramStack);
                            socket.GetSocket().MulticastLoopback = v > 0;
                        }
                        stack.SetRetVar(socket.GetSocket().MulticastLoopback);
                        break;
                    case "nodelay":
                        if (args.Count > 2)
                        {
                            int v = (int) args[2].GetSv(paramStack);
                            socket.GetSocket().NoDelay = v > 0;
                        }
                        stack.SetRetVar(socket.GetSocket().NoDelay);
                        break;
                    case "useonlyoverlappedio":
                        if (args.Count > 2)
                        {
                            int v = (int) args[2].GetSv(paramStack);
                            socket.GetSocket().UseOnlyOverlappedIO = v > 0;
                        }
                        stack.SetRetVar(socket.GetSocket().UseOnlyOverlappedIO);
                        break;
                    // Buffer sizes and timeouts pass the integer through unchanged. For example,
                    // tcpopt(s, "receivetimeout", 500) assigns 500 and returns whatever
                    // ReceiveTimeout then reports.
                    case "receivebuffersize":
                        if (args.Count > 2)
                        {
                            int v = (int) args[2].GetSv(paramStack);
                            socket.GetSocket().ReceiveBufferSize = v;
                        }
                        stack.SetRetVar(socket.GetSocket().ReceiveBufferSize);
                        break;
                    case "receivetimeout":
                        if (args.Count > 2)
                        {
                            int v = (int) args[2].GetSv(paramStack);
                            socket.GetSocket().ReceiveTimeout = v;
                        }
                        stack.SetRetVar(socket.GetSocket().ReceiveTimeout);
                        break;
                    case "sendbuffersize":
                        if (args.Count > 2)
                        {
                            int v = (int) args[2].GetSv(paramStack);
                            socket.GetSocket().SendBufferSize = v;
                        }
                        stack.SetRetVar(socket.GetSocket().SendBufferSize);
                        break;
                    case "sendtimeout":
                        if (args.Count > 2)
                        {
                            int v = (int) args[2].GetSv(paramStack);
                            socket.GetSocket().SendTimeout = v;
                        }
                        stack.SetRetVar(socket.GetSocket().SendTimeout);
                        break;
                    case "ttl":
                        if (args.Count > 2)
                        {
                            // Ttl is a short, so the value is converted to short before
                            // assignment. A value outside 0..255 makes Socket.Ttl throw, and the
                            // catch then resets the return value.
                            short v = (short) args[2].GetSv(paramStack);
                            socket.GetSocket().Ttl = v;
                        }
                        stack.SetRetVar(socket.GetSocket().Ttl);
                        break;
                    default:
                        // The return value is reset before the handler is told. The message
                        // includes the unrecognised option name as it was read.
                        stack.ResetRetVar();
                        stack.Handler.ThrowException(UError.FunctionWrongParamType, "%s() option '" + opt + "' is not valid", FunctionName);
                        break;
                }
            }
            catch
            {
                // Every exception is swallowed here. The script gets a reset return value instead
                // of an error, so a failed set cannot be told apart from a failed read.
                stack.ResetRetVar();
            }
        }
        #endregion
    }
}
