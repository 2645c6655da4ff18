/*
 * Script function that returns the byte size of a struct instance, read from its Base definition's
 * TotalBytes. If the argument does not wrap a UDllStruct, the return value is cleared and no error
 * is reported.
 */
using Sputnik.LEngine;
using Sputnik.LMarshal;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using static Sputnik.LMarshal.UDllStructManager;

namespace Sputnik.UParser.LSpk.LFunctions.LMemory.DllStruct
{
    public class USpkFuncDllStructGetSize : IUFunction
    {
        public string FunctionName => @"dllstructgetsize";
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
            // Exactly one argument, the struct instance, is accepted.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, @"%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }
            var sv = args[0].GetSv(paramStack);
            var dllStruct = sv.GetObject<UDllStruct>();
            // A value that is not a struct instance, such as a definition name, ends here rather
            // than being looked up.
            if (dllStruct == null)
            {
                stack.ResetRetVar();
                return;
            }
            
            // The size comes from the shared definition (Base), not from the instance's memory, so
            // instances of the same definition report the same total.
            stack.SetRetVar(dllStruct.Base.TotalBytes);
        }
    }

}
