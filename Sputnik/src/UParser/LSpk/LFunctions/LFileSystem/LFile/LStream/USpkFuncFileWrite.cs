/*
 * Implements the script function filewrite. It converts the second argument to bytes with
 * UBinaryUtils.Bin and writes them to the stream in the first argument. With four arguments, the
 * third and fourth give an offset and count into those bytes; with two, the whole byte array is
 * written. Bad counts and bad streams are reported through the handler. A conversion with no data
 * returns false without an error.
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
    public class USpkFuncFileWrite : IUFunction
    {
        public USpkFuncFileWrite()
        {
        }
        public string FunctionName { get { return "filewrite"; } }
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
            // Exactly two or exactly four arguments; three is rejected, so an offset cannot be
            // given without a count.
            if ((args.Count != 2)
                && (args.Count != 4))
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at 2 or 4 params", FunctionName);
                stack.ResetRetVar();
                return;
            }
            USv aSv0;
            aSv0 = args[0].GetSv(paramStack);
            // The stream is extracted and checked before the data argument is evaluated, so a bad
            // stream stops the call before any conversion.
            UStreamRef aFile = (aSv0.GetObject<UStreamRef>());
            if ((aFile == null)
                || (aFile.IsDisposed))
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file stream", FunctionName);
                stack.ResetRetVar();
                return;
            }
            USv aSv1;
            aSv1 = args[1].GetSv(paramStack);
            UByteString aBinary;
            // The value is wrapped in a one-element object array for Bin, and the resulting
            // UByteString's Data supplies the bytes.
            aBinary = UBinaryUtils.Bin(new object[] { aSv1 });
            byte[] auiBytes;
            auiBytes = aBinary.Data;
            // When Data is null, the UByteString is disposed and false is returned; the handler is
            // not involved.
            if (auiBytes == null)
            {
                aBinary.Dispose(); 
                stack.SetRetVar(false);
                return;
            }
            int iOffset;
            int iCount;
            // Offset defaults to 0 and count to the full length. For example, with arguments 2 and
            // 3 over a 10-byte value, Write receives offset 2 and count 3.
            iOffset = args.Count >= 4 ? (int)args[2].GetSv(paramStack).ToInt32() : 0;
            iCount = args.Count >= 4 ? (int)args[3].GetSv(paramStack).ToInt32() : auiBytes.Length;
            bool bResult;
            // Write's bool result is returned as is.
            bResult = aFile.Write(auiBytes, iOffset, iCount);
            stack.SetRetVar(bResult);
        }
    }
}
