/*
 * Script function fileencoding: takes exactly one file ref and has UIo.File.GetFileEncoding
 * inspect the file at the ref's absolute path. It returns the detected encoding as a name string
 * produced by UFileRef.EncodingToStr. A bad argument count or ref reports through the stack's
 * handler and leaves a reset return value.
 */
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;
using System.Text;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile
{
    public class USpkFuncFileEncoding : IUFunction
    {
        public string FunctionName => "fileencoding";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// Every index gets a fresh empty value.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            UFileRef argFile = args[0].GetSv(paramStack).GetFile();
            // Null, disposed or non-file refs are refused before any disk access.
            if (argFile == null || argFile.IsDisposed || !argFile.IsFile())
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file ref", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Only the encoding delivered through the out parameter is used from this call.
            UIo.File.GetFileEncoding(argFile.GetAbsolutePath(), out Encoding enc);
            stack.SetRetVar(UFileRef.EncodingToStr(enc), true);
        }
    }
}
