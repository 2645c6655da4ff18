/*
 * Script function fileloadlines: reads a file ref's lines with ReadAllLines and returns them as a
 * script array, with one string element per line. One argument is required. Errors report through
 * the stack's handler, reset the return value and return.
 */
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile
{
    public class USpkFuncFileLoadLines : IUFunction
    {
        public string FunctionName => "fileloadlines";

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
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            UFileRef argFile = args[0].GetSv(paramStack).GetFile();
            // This test refuses only null, disposed and folder refs; unlike the other loaders, it
            // does not call IsFile.
            if (argFile == null || argFile.IsDisposed || argFile.IsFolder())
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file ref", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // If ReadAllLines yields no lines, the script gets an empty array.
            UAv array = new UAv();
            foreach (string line in argFile.ReadAllLines())
                array.Push(new USv(line, true));
            stack.SetRetVar(array);
        }
    }
}
