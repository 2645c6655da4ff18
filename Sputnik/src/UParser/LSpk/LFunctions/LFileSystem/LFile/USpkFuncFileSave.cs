/*
 * Script function filesave: writes the string form of the second argument to a file ref with
 * WriteAllText and returns that call's result. An optional third argument names the encoding. A
 * failed count or ref check reports through the stack's handler, resets the return value and
 * returns.
 */
using Sputnik.LEnums;
using LumenWorks.Framework.IO.Csv;
using Sputnik.LEngine;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;
using System.Text;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile
{
    public class USpkFuncFileSave : IUFunction
    {
        public string FunctionName => "filesave";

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

            UFileRef argFile = args[0].GetSv(paramStack).GetFile();
            // Only null, disposed and folder refs are refused; the ref is not required to pass
            // IsFile.
            if (argFile == null || argFile.IsDisposed || argFile.IsFolder())
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file ref", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // Any value type is accepted; its ToString form is what gets written.
            USv data = args[1].GetSv(paramStack);
            // Without a third argument, the name "utf8" goes to StrToEncoding; with one, that
            // argument's string form is passed instead.
            Encoding enc = UFileRef.StrToEncoding(args.Count >= 3 ? args[2].GetSv(paramStack).ToString() : "utf8");

            stack.SetRetVar(argFile.WriteAllText(data.ToString(), enc));
        }
    }
}
