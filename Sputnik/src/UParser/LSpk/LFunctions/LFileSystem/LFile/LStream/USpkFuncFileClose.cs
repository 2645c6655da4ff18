/*
 * Implements the script function fileclose. It disposes the single stream argument and then sets
 * that argument's value to null. A wrong count, a value with no UStreamRef, or a stream already
 * disposed is reported through the handler with the return value reset. After a successful close
 * the result is always true.
 */
using LumenWorks.Framework.IO.Csv;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LFileSystem;
using Sputnik.LBinary;
using Sputnik.LExtensions;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile.LStream
{
    public class USpkFuncFileClose : IUFunction
    {
        public USpkFuncFileClose()
        {
        }
        public string FunctionName { get { return "fileclose"; } }
        public bool IsFunction { get { return true; } }
        
        public USpkFunctionArgs FunctionArgs
        {
            get
            {
                USpkFunctionArgs aArgs = new USpkFunctionArgs();
                return aArgs;
            }
        }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
        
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
            // Exactly one argument is accepted.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }
            USv aSv;
            aSv = args[0].GetSv(paramStack);
            // A stream that is already disposed fails this check, so closing the same stream twice
            // is reported as an ObjectNull error, not repeated silently.
            UStreamRef aFile = aSv.GetObject<UStreamRef>();
            if ((aFile == null)
                || (aFile.IsDisposed))
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file stream", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Disposal happens before the value is nulled; the USv still holds the stream until
            // the next line.
            aFile.Dispose();
            // Clearing the value means this USv no longer refers to the disposed stream.
            aSv.SetValueNull();
            // Once validation passes, the result is true; nothing here produces false.
            stack.SetRetVar(true);
        }
    }
}
