/*
 * Script function fileistext: for exactly one valid file ref it returns the result of
 * UIo.File.IsText on the ref's absolute path. A wrong argument count, or a null, disposed or
 * non-file ref, reports through the stack's handler, resets the return value and returns.
 */
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;
using System.Text;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile
{
    public class USpkFuncFileIsText : IUFunction
    {
        public string FunctionName => "fileistext";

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

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Exactly one argument is accepted; zero or two both fail.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            UFileRef argFile = args[0].GetSv(paramStack).GetFile();
            if (argFile == null || argFile.IsDisposed || !argFile.IsFile())
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file ref", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // IsText also yields an encoding through its out parameter. That encoding is discarded
            // here, so only the boolean answer reaches the script.
            stack.SetRetVar(UIo.File.IsText(out Encoding _, argFile.GetAbsolutePath()));
        }
    }
}
