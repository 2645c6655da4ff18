/*
 * Script function filesavelines: writes the elements of a script array as lines to a file ref with
 * WriteAllLines, in an optional encoding, and returns that call's result. The array is first
 * flattened into a string list, which is then turned into an array for the write. Count and ref
 * failures report through the stack's handler, reset the return value and return.
 */
using System;
using System.Text;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LExtensions;

namespace Sputnik.UParser.LSpk.LFunctions.LFileSystem.LFile
{
    public class USpkFuncFileSaveLines : IUFunction
    {
        public string FunctionName => "filesavelines";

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
            if (args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }
            
            UFileRef argFile = args[0].GetSv(paramStack).GetFile();
            // Only null, disposed and folder refs are refused here.
            if (argFile == null || argFile.IsDisposed || argFile.IsFolder())
            {
                stack.Handler.ThrowException(UError.ObjectNull, "%s() expects a file ref", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv data = args[1].GetSv(paramStack);
            // A second argument that is not an array is replaced by an empty array, so the write
            // proceeds with no lines instead of failing.
            UAv array = data.Type == USvType.Array ? data.GetArray() : new UAv();
            
            // Each entry that GetHashRecursive yields contributes the string form of its Value, in
            // the order yielded.
            System.Collections.Generic.List<string> dataCopy = new System.Collections.Generic.List<string>(System.Linq.Enumerable.Select(array.GetHashRecursive(), x => x.Value.ToString()));
            
            // With no third argument, the encoding name defaults to "utf8" before StrToEncoding
            // resolves it.
            Encoding enc = UFileRef.StrToEncoding(args.Count >= 3 ? args[2].GetSv(paramStack).ToString() : "utf8");

            stack.SetRetVar(argFile.WriteAllLines(dataCopy.ToArray(), enc));
            dataCopy.Clear();
        }
    }
}
