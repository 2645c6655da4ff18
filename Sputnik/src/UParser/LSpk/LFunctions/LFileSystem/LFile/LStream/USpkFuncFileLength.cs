/*
 * Implements the script function filelength, which either reports or changes the length of an open
 * stream reference. FunctionExecute first checks the argument count and then resolves the first
 * argument to a UStreamRef. With one argument it returns GetLength(). With two it converts the
 * second argument to a 64-bit integer and returns the result of SetLength. A bad count, or a null
 * or disposed stream, is reported through stack.Handler.ThrowException, after which the return
 * value is reset.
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
    /// filelength( 
    ///    <filesystem.filestream> [,  
    ///    <int new_length>
    /// ] ) : <int>
    /// </summary>
    public class USpkFuncFileLength : IUFunction
    {

        public USpkFuncFileLength() { }

        public string FunctionName { get { return "filelength"; } }
        public bool IsFunction { get { return true; } }
        /// <summary>
        /// A new, empty USpkFunctionArgs is built on every read of this property.
        /// </summary>
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
        public bool IsFunctionDisposed { get; set; }
        /// <summary>
        /// Disposing only sets the flag, and a second call returns early.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        /// <summary>
        /// Every index gets a fresh default USv, whatever the index or stacks.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }


        //*----------------------------------------------------------------------*
        public void FunctionExecute(USpkComputableList args, LEngine.UStack paramStack, LEngine.UStack stack)
        {
            // One argument queries the length and two set it; any other count stops here with an
            // error.
            if (args.Count != 1 && args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Get the Stream Reference
            var fileStream = args[0].GetSv(paramStack).GetObject<UStreamRef>();
            // A disposed reference is refused like a null one, so GetLength and SetLength are
            // reached only when IsDisposed is false.
            if (fileStream == null || fileStream.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file stream", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The count check above leaves only 1 or 2, so one case always returns and the
            // trailing reset is not reached.
            switch (args.Count)
            {
                case 1:
                    stack.SetRetVar(fileStream.GetLength());
                    return;

                case 2:
                    // ToInt64 keeps lengths beyond the int range intact; for example, 5000000000
                    // is passed through unchanged.
                    long new_length = args[1].GetSv(paramStack).ToInt64();
                    stack.SetRetVar(fileStream.SetLength(new_length));
                    return;
            }

            // default
            stack.ResetRetVar();
        }
    }
}
