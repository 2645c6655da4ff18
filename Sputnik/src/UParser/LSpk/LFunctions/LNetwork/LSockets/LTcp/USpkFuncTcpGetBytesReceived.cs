using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LNetwork;
using Sputnik.LEnums;
using System.Reflection.Emit;

namespace Sputnik.UParser.LSpk.LFunctions.LNetwork.LSockets.LTcp
{
    /// <summary>
    /// Represents the tcpgetbytesreceived function. Gets the total bytes received by the socket.
    /// </summary>
    public class USpkFuncTcpGetBytesReceived : IUFunction
    {
        #region Constructors
        /// <summary>
        /// Constructs a new USpkFuncTcpGetBytesReceived.
        /// </summary>
        public USpkFuncTcpGetBytesReceived()
        {
        }
        #endregion

        #region Field
        /// <summary>
        /// Gets the name of the function.
        /// </summary>
        public string FunctionName => "tcpgetbytesreceived";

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
            // Every optional argument defaults to an empty value; this function takes none.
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
            // The only argument is the socket.
            if (args.Count != 1)
            {
                // The return value is reset after the error is raised, so the script gets no
                // leftover value from an earlier call.
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //the socket
            UTcpSocket socket = args[0].GetSv(paramStack).GetObject<UTcpSocket>();
            // A null object or a disposed socket, for example one already passed to tcpclose, is
            // rejected.
            if (socket == null || socket.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a socket", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //get the bytes received
            stack.SetRetVar(socket.GetBytesReceived());
        }
        #endregion
    }

    /// <summary>
    /// Represents the tcpgetlastsendtime function. Gets the last time when the socket sent data.
    /// </summary>
    public class USpkFuncTcpGetLastSendTime : IUFunction
    {
        #region Constructors
        /// <summary>
        /// Constructs a new USpkFuncTcpGetLastSendTime.
        /// </summary>
        public USpkFuncTcpGetLastSendTime()
        {
        }
        #endregion

        #region Field
        /// <summary>
        /// Gets the name of the function.
        /// </summary>
        public string FunctionName => "tcpgetlastsendtime";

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
            // Every optional argument defaults to an empty value; this function takes none.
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
            // The only argument is the socket.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //the socket
            UTcpSocket socket = args[0].GetSv(paramStack).GetObject<UTcpSocket>();
            // A null object or a disposed socket is rejected before the timestamp is read.
            if (socket == null || socket.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a socket", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //get the last send time
            Sputnik.LDateTime.UDateTimeStamp timestamp = socket.GetLastSendTime();
            // A null timestamp gives an empty return value instead of a number of ticks, so the
            // script can tell it apart from a real time.
            if (timestamp is null)
            {
                stack.ResetRetVar();
                return;
            }

            //set the result
            stack.SetRetVar(timestamp.ToTicks());
        }
        #endregion
    }

    /// <summary>
    /// Represents the tcpgetlastrecvtime function. Gets the last time when the socket received data.
    /// </summary>
    public class USpkFuncTcpGetLastRecvTime : IUFunction
    {
        #region Constructors
        /// <summary>
        /// Constructs a new USpkFuncTcpGetLastRecvTime.
        /// </summary>
        public USpkFuncTcpGetLastRecvTime()
        {
        }
        #endregion

        #region Field
        /// <summary>
        /// Gets the name of the function.
        /// </summary>
        public string FunctionName => "tcpgetlastrecvtime";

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
            // Every optional argument defaults to an empty value; this function takes none.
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
            // The only argument is the socket.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //the socket
            UTcpSocket socket = args[0].GetSv(paramStack).GetObject<UTcpSocket>();
            // A null object or a disposed socket is rejected before the timestamp is read.
            if (socket == null || socket.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a socket", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //get the last recv time
            Sputnik.LDateTime.UDateTimeStamp timestamp = socket.GetLastRecvTime();
            // A null timestamp gives an empty return value instead of a number of ticks.
            if (timestamp is null)
            {
                stack.ResetRetVar();
                return;
            }

            //set the result
            stack.SetRetVar(timestamp.ToTicks());
        }
        #endregion
    }

    /// <summary>
    /// Represents the tcpgetrecvsize function. Gets the receive size of the socket.
    /// </summary>
    public class USpkFuncTcpGetRecvSize : IUFunction
    {
        #region Constructors
        /// <summary>
        /// Constructs a new USpkFuncTcpGetRecvSize.
        /// </summary>
        public USpkFuncTcpGetRecvSize()
        {
        }
        #endregion

        #region Field
        /// <summary>
        /// Gets the name of the function.
        /// </summary>
        public string FunctionName => "tcpgetrecvsize";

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
            // Every optional argument defaults to an empty value; this function takes none.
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
            // The only argument is the socket.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //the socket
            UTcpSocket socket = args[0].GetSv(paramStack).GetObject<UTcpSocket>();
            // A disposed socket is rejected before ReadSocket is called.
            if (socket == null || socket.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a socket", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //get the recv size
            socket.ReadSocket();
            // ReadSocket runs first so the size includes data that arrived since the last read,
            // not only what was already buffered.
            stack.SetRetVar(socket.ReceiveSize());
        }
        #endregion
    }

    /// <summary>
    /// Represents the tcpgetpeeksize function. Gets the peek size of the socket.
    /// </summary>
    public class USpkFuncTcpGetPeekSize : IUFunction
    {
        #region Constructors
        /// <summary>
        /// Constructs a new USpkFuncTcpGetPeekSize.
        /// </summary>
        public USpkFuncTcpGetPeekSize()
        {
        }
        #endregion

        #region Field
        /// <summary>
        /// Gets the name of the function.
        /// </summary>
        public string FunctionName => "tcpgetpeeksize";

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
            // Every optional argument defaults to an empty value; this function takes none.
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
            // The only argument is the socket.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //the socket
            UTcpSocket socket = args[0].GetSv(paramStack).GetObject<UTcpSocket>();
            // A disposed socket is rejected before ReadSocket is called.
            if (socket == null || socket.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a socket", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //get the peek
            socket.ReadSocket();
            // ReadSocket runs first so the peek size includes newly arrived data.
            stack.SetRetVar(socket.PeekSize());
        }
        #endregion
    }

    /// <summary>
    /// Represents the tcpgetbytessent function. Gets the total bytes sent by the socket.
    /// </summary>
    public class USpkFuncTcpGetBytesSent : IUFunction
    {
        #region Constructors
        /// <summary>
        /// Constructs a new USpkFuncTcpGetBytesSent.
        /// </summary>
        public USpkFuncTcpGetBytesSent()
        {
        }
        #endregion

        #region Field
        /// <summary>
        /// Gets the name of the function.
        /// </summary>
        public string FunctionName => "tcpgetbytessent";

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
            // Every optional argument defaults to an empty value; this function takes none.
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
            // The only argument is the socket.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //the socket
            UTcpSocket socket = args[0].GetSv(paramStack).GetObject<UTcpSocket>();
            // A null object or a disposed socket is rejected before the counter is read.
            if (socket == null || socket.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a socket", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //get the bytes sent
            stack.SetRetVar(socket.GetBytesSent());
        }
        #endregion
    }

    /// <summary>
    /// Represents the tcpgetconnecttime function. Gets the time of when the socket connected.
    /// </summary>
    public class USpkFuncTcpGetConnectTime : IUFunction
    {
        #region Constructors
        /// <summary>
        /// Constructs a new USpkFuncTcpGetConnectTime.
        /// </summary>
        public USpkFuncTcpGetConnectTime()
        {
        }
        #endregion

        #region Field
        /// <summary>
        /// Gets the name of the function.
        /// </summary>
        public string FunctionName => "tcpgetconnecttime";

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
            // Every optional argument defaults to an empty value; this function takes none.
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
            // The only argument is the socket.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //the socket
            UTcpSocket socket = args[0].GetSv(paramStack).GetObject<UTcpSocket>();
            // A null object or a disposed socket is rejected before the connect time is read.
            if (socket == null || socket.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a socket", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //get the connect time
            stack.SetRetVar(socket.GetConnectTime().ToTicks());
        }
        #endregion
    }

    /// <summary>
    /// Represents the tcpgetip function. Gets the ip address of the socket.
    /// </summary>
    public class USpkFuncTcpGetIp : IUFunction
    {
        #region Constructors
        /// <summary>
        /// Constructs a new USpkFuncTcpGetIp.
        /// </summary>
        public USpkFuncTcpGetIp()
        {
        }
        #endregion

        #region Field
        /// <summary>
        /// Gets the name of the function.
        /// </summary>
        public string FunctionName => "tcpgetip";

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
            // Every optional argument defaults to an empty value; this function takes none.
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
            // The only argument is the socket.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //the socket
            UTcpSocket socket = args[0].GetSv(paramStack).GetObject<UTcpSocket>();
            // A null object or a disposed socket is rejected before the address is read.
            if (socket == null || socket.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a socket", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //get the ip address
            stack.SetRetVar(socket.GetIp());
        }
        #endregion
    }

    /// <summary>
    /// Represents the tcpisreadytopeek function. Check if socket is ready to peek.
    /// </summary>
    public class USpkFuncTcpIsReadyToPeek : IUFunction
    {
        #region Constructors
        /// <summary>
        /// Constructs a new USpkFuncTcpIsReadyToPeek.
        /// </summary>
        public USpkFuncTcpIsReadyToPeek()
        {
        }
        #endregion

        #region Field
        /// <summary>
        /// Gets the name of the function.
        /// </summary>
        public string FunctionName => "tcpisreadytopeek";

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
            // Every optional argument defaults to an empty value; this function takes none.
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
            // Both the socket and the size are required.
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //the socket
            UTcpSocket socket = args[0].GetSv(paramStack).GetObject<UTcpSocket>();
            // A disposed socket is rejected before ReadSocket is called.
            if (socket == null || socket.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a socket", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //size
            int size = args[1].GetSv(paramStack).ToInt32();

            //check if ready to peek
            socket.ReadSocket();
            // ReadSocket runs first so the check sees newly arrived data; the size is the number
            // of bytes the script wants to peek.
            bool result = socket.IsReadyToPeek(size);

            //set the result
            stack.SetRetVar(result);
        }
        #endregion
    }
}
