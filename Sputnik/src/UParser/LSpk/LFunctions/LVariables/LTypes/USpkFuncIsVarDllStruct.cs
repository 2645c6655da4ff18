/*
 * Implements the script function isvardllstruct. With one argument it reports whether the value
 * holds a UDllStructManager.UDllStruct. With a second argument it also requires that struct's
 * Base.Name to equal the given name, lowercased.
 */
using Sputnik.LMarshal;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LTypes
{
    public class USpkFuncIsVarDllStruct : IUFunction
    {
        public USpkFuncIsVarDllStruct()
        {
        }

        public string FunctionName => "isvardllstruct";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            // Disposal just marks the flag; later calls return early.
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Only one or two arguments are accepted. Other counts are reported and the return
            // value is reset.
            if(args.Count != 1 && args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var varStack = args[0].GetSv(paramStack);
            if (args.Count == 2)
            {
                // The name is lowercased, and == on strings is an ordinal comparison, so Base.Name
                // matches only if it holds that exact lowercase text.
                string keyTypeName = args[1].GetSv(paramStack).ToStringLc();
                var msv = varStack.GetObject<UDllStructManager.UDllStruct>();
                // A value that is not a struct makes GetObject yield null. The null test then
                // gives false before Base is touched.
                stack.SetRetVar(msv != null && msv.Base.Name == keyTypeName);                
                return;
            }            

            // The one-argument form checks only the held object's kind.
            stack.SetRetVar(varStack.ObjectIs<UDllStructManager.UDllStruct>());
        }
    }
}
