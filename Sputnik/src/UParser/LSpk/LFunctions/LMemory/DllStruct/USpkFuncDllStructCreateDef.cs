/*
 * Script function that registers a struct definition. It takes a name and a definition string,
 * passes both to the manager's CreateDef, and returns that call's result directly instead of
 * wrapping it in an object value.
 */
using Sputnik.LEngine;
using Sputnik.LMarshal;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using static Sputnik.LMarshal.UDllStructManager;

namespace Sputnik.UParser.LSpk.LFunctions.LMemory.DllStruct
{
    public class USpkFuncDllStructCreateDef : IUFunction
    {
        public string FunctionName => @"dllstructcreatedef";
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
            // Exactly two arguments are required; the name comes first and the definition text
            // second.
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, @"%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var structName = args[0].GetSv(paramStack).ToString();
            var structDef = args[1].GetSv(paramStack).ToString();
            // Both arguments are converted with ToString, so numbers or other values are turned
            // into text before the manager parses them.
            var ret = stack.Spk.DllStructs.CreateDef(structName, structDef, out var err);
            // Only the error string is tested, so a result with no error is returned even when it
            // is empty or null.
            if (err != null)
            {
                stack.Handler.ThrowException(UError.ObjectNull, @"%s() Could not create struct def reason: %s", FunctionName, err);
                stack.ResetRetVar();
                return;
            }

            // ret is already a script value from CreateDef and is stored without further
            // conversion.
            stack.SetRetVar(ret);
        }
    }

}
