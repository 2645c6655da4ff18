/*
 * Implements filereadbyte, which reads one byte from an open stream reference and returns whatever
 * ReadByte gives back. It takes exactly one argument and resolves it to a UStreamRef. It stops
 * with an ObjectNull error if that reference is null or disposed.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

using LBinary = Sputnik.LBinary;
using LEngine = Sputnik.LEngine;
using LEnums = Sputnik.LEnums;
using LExtensions = Sputnik.LExtensions;
using LInterfaces = Sputnik.LInterfaces;
using LUtils = Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile.LStream
{
    /// <summary>
    /// filereadbyte( 
    ///    <filesystem.filestream>
    /// ) : <int byte_value>
    /// </summary>
    public class USpkFuncFileReadByte : IUFunction
    {

        public USpkFuncFileReadByte() { }

        public string FunctionName { get { return "filereadbyte"; } }
        public bool IsFunction { get { return true; } }
        /// <summary>
        /// A fresh, empty USpkFunctionArgs is returned on every read.
        /// </summary>
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
        public bool IsFunctionDisposed { get; set; }
        /// <summary>
        /// Sets IsFunctionDisposed once; later calls return at once.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        /// <summary>
        /// Defaults are never meaningful here: every index yields a new USv.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }


        //*----------------------------------------------------------------------*
        public void FunctionExecute(USpkComputableList args, LEngine.UStack paramStack, LEngine.UStack stack)
        {
            // The stream is the only argument; a count other than one is reported and the return
            // value reset.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Get the Stream Reference
            var fileWriteAsArg = args[0].GetSv(paramStack);
            var fileStreamRef = fileWriteAsArg.GetObject<UStreamRef>();
            // A null or disposed reference ends the call before ReadByte is touched.
            if (fileStreamRef == null || fileStreamRef.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file stream", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The value from ReadByte is returned as it is; this function does not translate any
            // end-of-stream value.
            stack.SetRetVar(fileStreamRef.ReadByte());
        }
    }
}
