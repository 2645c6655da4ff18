/*
 * Implements fileread, which reads a given number of bytes from an open stream reference and
 * returns them as a byte string. FunctionExecute requires exactly two arguments and resolves the
 * first to a UStreamRef, rejecting it if it is null or disposed. It converts the second argument
 * to a 32-bit length and wraps the array returned by Read in a new UByteString.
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
    /// fileread( 
    ///    <filesystem.filestream>,
    ///    <int read_length>
    /// ) : <string | int>
    /// </summary>
    public class USpkFuncFileRead : IUFunction
    {
        public USpkFuncFileRead() { }

        public string FunctionName { get { return "fileread"; } }
        public bool IsFunction { get { return true; } }
        /// <summary>
        /// Each access creates a new, empty argument description.
        /// </summary>
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
        public bool IsFunctionDisposed { get; set; }
        /// <summary>
        /// Only the disposed flag changes; repeated calls do nothing further.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        /// <summary>
        /// No argument has a default value beyond an empty USv.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }


        //*----------------------------------------------------------------------*
        public void FunctionExecute(USpkComputableList args, LEngine.UStack paramStack, LEngine.UStack stack)
        {
            // Exactly two arguments are needed: the stream and the byte count. Any other count
            // reports an error and leaves the return value reset.
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Get the Stream Reference
            var fileWriteAsArg = args[0].GetSv(paramStack);
            // GetObject is asked for a UStreamRef; the check that follows handles the case where
            // this gives null.
            var fileStreamRef = fileWriteAsArg.GetObject<UStreamRef>();
            // Read is reached only with a non-null reference whose IsDisposed is false.
            if (fileStreamRef == null || fileStreamRef.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file stream", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // the binary data length that should be read
            int data_len = args[1].GetSv(paramStack).ToInt32();

            // This is optimized for embeded call in the file.* default functions
            // Filesystem.file_stream.file_read( 0x04 ) -> "myStr"
            stack.SetRetVar(new UByteString(fileStreamRef.Read(data_len), true));
        }
    }
}
