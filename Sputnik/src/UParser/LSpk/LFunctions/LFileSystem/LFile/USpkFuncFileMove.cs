/*
 * Script function filemove: moves the file named by a source ref to the path of a destination ref
 * through UIo.File.Move, and returns that call's result. An optional third argument chooses
 * whether overwriting is allowed. The source must pass IsFile, while the destination need only not
 * be a folder. Any failed check reports through the stack's handler, resets the return value and
 * returns.
 */
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile
{
    public class USpkFuncFileMove : IUFunction
    {
        public string FunctionName => "filemove";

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
            if (args.Count is not 2 and not 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            UFileRef srcArgFile = args[0].GetSv(paramStack).GetFile();
            // Both arguments are evaluated before either is checked, so the destination expression
            // runs even when the source then fails.
            UFileRef destArgFile = args[1].GetSv(paramStack).GetFile();
            if (srcArgFile == null || srcArgFile.IsDisposed || !srcArgFile.IsFile())
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a src file ref", FunctionName);
                stack.ResetRetVar();
                return;
            }
            // The destination is not required to pass IsFile; only null, disposed and folder refs
            // are refused.
            if (destArgFile == null || destArgFile.IsDisposed || destArgFile.IsFolder())
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a dest file ref", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Overwriting stays off unless a third argument is present and converts to true. With
            // two arguments, the third is never read.
            bool allowOverwrite = args.Count >= 3 && args[2].GetSv(paramStack).ToBool();
            stack.SetRetVar(UIo.File.Move(srcArgFile.GetAbsolutePath(), destArgFile.GetAbsolutePath(), allowOverwrite));
        }
    }
}
