/*
 * Implements fileseek, which moves the position of an open stream reference. It takes the stream,
 * a 64-bit offset and an optional origin letter. It maps that letter to a SeekOrigin and returns
 * the result of the reference's Seek call. A wrong argument count, or a null or disposed stream,
 * is reported through the stack handler and the return value is reset.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using System;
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
    /// fileseek( 
    ///    <filesystem.filestream>,  
    ///    <int offset>,
    ///    b[,c,e]
    /// ) : <int>
    /// </summary>
    public class USpkFuncFileSeek : IUFunction
    {

        public USpkFuncFileSeek() { }

        public string FunctionName { get { return "fileseek"; } }
        public bool IsFunction { get { return true; } }
        /// <summary>
        /// Each read returns a new, empty USpkFunctionArgs.
        /// </summary>
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
        public bool IsFunctionDisposed { get; set; }
        /// <summary>
        /// Sets the disposed flag once; later calls return early.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        /// <summary>
        /// Every argument index falls back to an empty USv.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }


        //*----------------------------------------------------------------------*
        public void FunctionExecute(USpkComputableList args, LEngine.UStack paramStack, LEngine.UStack stack)
        {
            // The origin is optional, so two or three arguments are valid.
            if (args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Get the Stream Reference
            var fileStream = args[0].GetSv(paramStack).GetObject<UStreamRef>();
            // Seek is reached only with a non-null, non-disposed reference.
            if (fileStream == null || fileStream.IsDisposed)
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file stream", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // the offset to seek to
            long fileOffset = args[1].GetSv(paramStack).ToInt64();

            // Default Begin of the file
            string fromOrigin = args.Count >= 3 ? args[2].GetSv(paramStack).ToString() : "b";
            // Begin is preset, so an origin string other than b, c or e (for example "x") matches
            // no case and seeks from the start.
            SeekOrigin seek = SeekOrigin.Begin;
            // The string is lower-cased first, so "E" selects End just like "e". Only exact single
            // letters match, so "end" stays Begin.
            switch (fromOrigin.ToLower())
            {
                case "b":
                    seek = SeekOrigin.Begin;
                    break;
                case "c":
                    seek = SeekOrigin.Current;
                    break;
                case "e":
                    seek = SeekOrigin.End;
                    break;
            }

            // Example: fileseek(s, -4, "e") passes offset -4 with SeekOrigin.End to Seek, and
            // Seek's result is returned.
            stack.SetRetVar(fileStream.Seek(fileOffset, seek));
        }
    }
}
