/*
 * Implements filereadtimeout, which gets or sets the read timeout of an open stream reference.
 * With one argument it returns GetReadTimeout(). With two it converts the second argument to a
 * 32-bit integer, passes it to SetReadTimeout and returns that call's result. A wrong argument
 * count, or a null or disposed stream reference, is reported through the stack handler and the
 * return value is reset.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using System;
using System.Linq;
using Sputnik.LUtils;

using LBinary = Sputnik.LBinary;
using LEngine = Sputnik.LEngine;
using LEnums = Sputnik.LEnums;
using LExtensions = Sputnik.LExtensions;
using LInterfaces = Sputnik.LInterfaces;
using LUtils = Sputnik.LUtils;
using System.IO;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile.LStream
{
    /// <summary>
    /// filereadtimeout( 
    ///    <filesystem.filestream> [,  
    ///    <int milliseconds>
    /// ] ) : <int>
    /// </summary>
    public class USpkFuncFileReadTimeout : IUFunction
    {

        public USpkFuncFileReadTimeout() { }

        public string FunctionName { get { return "filereadtimeout"; } }
        public bool IsFunction { get { return true; } }
        /// <summary>
        /// A new empty argument list is produced per access.
        /// </summary>
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
        public bool IsFunctionDisposed { get; set; }
        /// <summary>
        /// Only flips IsFunctionDisposed; nothing else is released.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        /// <summary>
        /// Returns an empty USv for any index.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }


        //*----------------------------------------------------------------------*
        public void FunctionExecute(USpkComputableList args, LEngine.UStack paramStack, LEngine.UStack stack)
        {
            // One argument reads the timeout and two write it; anything else stops here.
            if (args.Count != 1 && args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Get the Stream Reference
            var fileStream = args[0].GetSv(paramStack).GetObject<UStreamRef>();
            // Neither timeout call runs on a null or disposed reference.
            if (fileStream == null || fileStream.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file stream", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Only counts 1 and 2 get past the first check, and both cases return, so the reset
            // after the switch is not reached.
            switch (args.Count)
            {
                case 1:
                    stack.SetRetVar(fileStream.GetReadTimeout());
                    return;

                case 2:
                    // The timeout goes through ToInt32, so SetReadTimeout receives a 32-bit value;
                    // for example, 2500 is passed as 2500.
                    int readTimeout = args[1].GetSv(paramStack).ToInt32();
                    stack.SetRetVar(fileStream.SetReadTimeout(readTimeout));
                    return;
            }

            // default
            stack.ResetRetVar();
        }
    }
}
