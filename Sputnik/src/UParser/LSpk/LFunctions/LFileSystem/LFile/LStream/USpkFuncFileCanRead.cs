/*
 * Implements the script function filecanread. It takes exactly one stream argument and returns the
 * result of CanRead() on it. A wrong count, a value holding no UStreamRef, or a disposed stream is
 * reported through the handler with the return value reset.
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
    public class USpkFuncFileCanRead : IUFunction
    {
        public USpkFuncFileCanRead()
        {
        }
        public string FunctionName { get { return "filecanread"; } }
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
        /// <summary>
        /// Only flips the flag; repeated calls return early.
        /// </summary>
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
            // Exactly one argument is allowed; any other count is rejected before the argument is
            // evaluated.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }
            USv aSv;
            aSv = args[0].GetSv(paramStack);
            // GetObject<UStreamRef>() extracts the stream from the value. A null result or a
            // disposed stream shares the ObjectNull error, so a stream closed by fileclose is
            // rejected here.
            UStreamRef aFile = aSv.GetObject<UStreamRef>();
            if ((aFile == null)
                || (aFile.IsDisposed))
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file stream", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // CanRead() is returned directly; no state is changed.
            stack.SetRetVar(aFile.CanRead());
        }
    }
}
