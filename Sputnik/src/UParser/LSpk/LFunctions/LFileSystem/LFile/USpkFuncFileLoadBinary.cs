/*
 * Script function fileloadbinary: for exactly one valid file ref it reads the file's bytes with
 * ReadAllBytes and returns them wrapped in a UByteString. The count check runs before the ref is
 * evaluated. Either failure reports through the stack's handler, resets the return value and
 * returns.
 */
using Sputnik.LEnums;
using LumenWorks.Framework.IO.Csv;
using Sputnik.LEngine;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;
using Sputnik.LBinary;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile
{
    public class USpkFuncFileLoadBinary : IUFunction
    {
        public string FunctionName => "fileloadbinary";

        public bool IsFunction => true;

        /// <summary>
        /// Built anew, and empty, each time it is read.
        /// </summary>
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;
            IsFunctionDisposed = true;
        }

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
            // The ref must exist, be undisposed and be a file; folders fail IsFile.
            if (argFile == null || argFile.IsDisposed || !argFile.IsFile())
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file ref", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The byte array from ReadAllBytes goes straight into the UByteString constructor.
            stack.SetRetVar(new UByteString(argFile.ReadAllBytes(), true));
        }
    }
}
