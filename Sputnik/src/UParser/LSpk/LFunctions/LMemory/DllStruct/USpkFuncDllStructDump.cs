/*
 * Script function that turns a struct instance into a readable text dump. It unwraps the argument
 * as a UDllStruct, passes it to UDllStructPrinter with a newline string and a two-space string,
 * and returns the printed text. Arguments that are not struct instances yield a cleared return
 * value and report no error.
 */
using Sputnik.LEngine;
using Sputnik.LMarshal;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using static Sputnik.LMarshal.UDllStructManager;

namespace Sputnik.UParser.LSpk.LFunctions.LMemory.DllStruct
{
    public class USpkFuncDllStructDump : IUFunction
    {
        public string FunctionName => @"dllstructdump";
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
            // GetObject gives null for values that do not wrap a UDllStruct, so a plain number or
            // string ends here without raising an error.
            if (dllStruct == null)
            {
                stack.ResetRetVar();
                return;
            }
            
            // The using block disposes the printer once Print has produced the text and it has
            // been stored in the return value.
            using (var printer = new UDllStructPrinter(dllStruct, "\n", "  "))
            {
                var dump = printer.Print();
                stack.SetRetVar(dump, true);
            }
        }
    }

}
