/*
 * Script function filesavebinary: takes exactly a file ref and a value, converts the value to a
 * UByteString with ToBinary, and writes its Data bytes through WriteAllBytes. It returns what that
 * write returns. An invalid count or ref reports through the stack's handler, resets the return
 * value and returns.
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
    public class USpkFuncFileSaveBinary : IUFunction
    {
        public string FunctionName => "filesavebinary";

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
            // Exactly two arguments are accepted; there is no encoding option, since bytes are
            // written as they are.
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            UFileRef argFile = args[0].GetSv(paramStack).GetFile();
            // A ref that is not a folder passes, whether or not IsFile would hold.
            if (argFile == null || argFile.IsDisposed || argFile.IsFolder())
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file ref", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // ToBinary supplies the byte string, and its Data array is what reaches the file.
            UByteString data = args[1].GetSv(paramStack).ToBinary();
            stack.SetRetVar(argFile.WriteAllBytes(data.Data));
        }
    }
}
