using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LNetwork;
using Sputnik.LNetwork.Proxy;
using Sputnik.LEnums;
using System.Reflection.Emit;

namespace Sputnik.UParser.LSpk.LFunctions.LNetwork.LSockets.LTcp
{
    /// <summary>
    /// Represents the tcpconnectviaproxy function. Connects to the specified address and port through a proxy.
    /// </summary>
    public class USpkFuncTcpConnectViaProxy : IUFunction
    {
        #region Constructors
        /// <summary>
        /// Constructs a new USpkFuncTcpConnectViaProxy.
        /// </summary>
        public USpkFuncTcpConnectViaProxy()
        {
        }
        #endregion

        #region Field
        /// <summary>
        /// Gets the name of the function.
        /// </summary>
        public string FunctionName => "tcpconnectviaproxy";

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
            // The host, port, proxy address and proxy port are required; proxy type, username and
            // password are optional, in that order.
            if (args.Count != 4 && args.Count != 5 && args.Count != 6 && args.Count != 7)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 4, 5, 6 or 7 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            //the host
            string host = args[0].GetSv(paramStack).ToString();

            //the port
            int port = args[1].GetSv(paramStack).ToInt32();

            //create the socket
            UTcpSocket socket = new UTcpSocket();

            //proxy address
            string proxyAddress = args[2].GetSv(paramStack).ToString();

            //proxy port
            int proxyPort = args[3].GetSv(paramStack).ToInt32();

            //set the proxy
            socket.UseSocksProxy = true;
            // The proxy settings are assigned before InitSocket and Connect, so they are in place
            // when the connection is made.
            socket.SocksAddress = proxyAddress;
            socket.SocksPort = proxyPort;
            // The script passes the proxy type as an integer that is cast straight to ProxyTypes;
            // Socks5 is used when it is left out.
            socket.SocksType = args.Count >= 5 ? (ProxyTypes) args[4].GetSv(paramStack).ToInt32() : ProxyTypes.Socks5;

            //proxy credentials
            socket.SocksUsername = args.Count >= 6 ? args[5].GetSv(paramStack).ToString() : "";
            // A missing username or password becomes an empty string, never null.
            socket.SocksPassword = args.Count >= 7 ? args[6].GetSv(paramStack).ToString() : "";

            //init socket
            socket.InitSocket();

            //connect
            bool result = socket.Connect(host, (uint)port);
            // A failed connection returns false, and the socket object is not handed back to the
            // script.
            if (!result)
            {
                stack.SetRetVar(false);
                return;
            }

            //return
            stack.SetRetVar(socket, true);
        }
        #endregion
    }
}
