/*
 * Script function that reads a field's value from a struct instance. The first argument must wrap
 * a UDllStruct, and the second names the field. An optional third argument is converted to an int
 * index and passed to the indexed GetData overload; without it, the overload without an index is
 * used. If GetData reports an error string, it is passed to the handler and the return value is
 * cleared; otherwise GetData's result is returned as is.
 */
using Sputnik.LEngine;
using Sputnik.LMarshal;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using static Sputnik.LMarshal.UDllStructManager;

namespace Sputnik.UParser.LSpk.LFunctions.LMemory.DllStruct
{
    public class USpkFuncDllStructGetData : IUFunction
    {
        public string FunctionName => @"dllstructgetdata";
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
            // Two arguments read a field; a third selects one element by index.
            if (args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, @"%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var sv = args[0].GetSv(paramStack);
            var dllStruct = sv.GetObject<UDllStruct>();
            // When the first argument is not a struct instance, the return value is cleared
            // without raising an error, unlike a wrong argument count.
            if (dllStruct == null)
            {
                stack.ResetRetVar();
                return;
            }

            // The field name goes through plain ToString, so its casing is passed to GetData
            // unchanged.
            var elementName = args[1].GetSv(paramStack).ToString();
            
            if (args.Count >= 3)
            {
                // ToInt32 converts the index; its range is not checked here, so any checking is
                // left to GetData's error string.
                var index = args[2].GetSv(paramStack).ToInt32();
                // Only err decides failure; ret is stored even when it is an empty value, as long
                // as no error string came back.
                var ret = dllStruct.GetData(elementName, index, out var err);
                if (err != null)
                {
                     stack.Handler.ThrowException(UError.ObjectNull, @"%s() Could not get data reason: %s", FunctionName, err);
                     stack.ResetRetVar();
                     return;
                }
                stack.SetRetVar(ret);
            }
            else
            {
                // The version without an index; the same error handling as the indexed read.
                var ret = dllStruct.GetData(elementName, out var err);
                if (err != null)
                {
                     stack.Handler.ThrowException(UError.ObjectNull, @"%s() Could not get data reason: %s", FunctionName, err);
                     stack.ResetRetVar();
                     return;
                }
                stack.SetRetVar(ret);
            }
        }
    }

}
