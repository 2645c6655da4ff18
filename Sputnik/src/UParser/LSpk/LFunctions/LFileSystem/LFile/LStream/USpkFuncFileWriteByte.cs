/*
 * Implements the script function filewritebyte, which writes one byte to a stream and returns the
 * bool from WriteByte. It requires exactly two arguments: a stream followed by the value to write.
 * A wrong count, a value holding no UStreamRef, or a disposed stream is reported through the
 * handler with the return value reset, and nothing is written.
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
    public class USpkFuncFileWriteByte : IUFunction
    {
        public USpkFuncFileWriteByte()
        {
        }
        public string FunctionName { get { return "filewritebyte"; } }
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
            // Exactly two arguments; the check runs before the stream or value is evaluated.
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }
            USv aSv;
            aSv = args[0].GetSv(paramStack);
            // A null or disposed stream gives ObjectNull, so the value argument is never converted
            // in that case.
            UStreamRef aFile = aSv.GetObject<UStreamRef>();
            if ((aFile == null)
                || (aFile.IsDisposed))
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file stream", FunctionName);
                stack.ResetRetVar();
                return;
            }
            byte auiValue;
            // The second argument is converted with ToByte, so WriteByte always receives a single
            // byte whatever the script value's type.
            auiValue = args[1].GetSv(paramStack).ToByte();
            bool bResult;
            // WriteByte's bool result becomes the return value without change.
            bResult = aFile.WriteByte(auiValue);
            stack.SetRetVar(bResult);
        }
    }
}
