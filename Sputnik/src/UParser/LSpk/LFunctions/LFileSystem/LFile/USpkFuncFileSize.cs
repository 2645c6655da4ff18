/*
 * Script function filesize: for a valid file ref it returns GetSize, or the formatted string from
 * GetSizeFormat when a second argument converts to true. Checks on argument count and on the ref
 * come first. A failure reports through the stack's handler, resets the return value and returns.
 */
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile
{
    public class USpkFuncFileSize : IUFunction
    {
        public string FunctionName => "filesize";

        public bool IsFunction => true;

        /// <summary>
        /// Each read builds a new, empty argument descriptor.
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
            if (args.Count is not 1 and not 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            UFileRef argFile = args[0].GetSv(paramStack).GetFile();
            // Refs that are null, disposed or fail IsFile, such as folders, are refused.
            if (argFile == null || argFile.IsDisposed || !argFile.IsFile())
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file ref", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The second argument is read only when present; if it converts to false, the raw
            // GetSize result is returned instead of the formatted string.
            if (args.Count >= 2 && args[1].GetSv(paramStack).ToBool())
            {
                stack.SetRetVar(argFile.GetSizeFormat(), true);
                return;
            }
            else
            {
                stack.SetRetVar(argFile.GetSize());
            }
        }
    }
}
