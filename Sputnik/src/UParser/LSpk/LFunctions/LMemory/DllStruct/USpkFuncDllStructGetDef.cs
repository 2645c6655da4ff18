/*
 * Script function that returns a struct definition's text with a trailing semicolon. It accepts
 * either a struct instance, whose Base definition is used, or a name, which is looked up with the
 * manager's GetStruct. An unknown name clears the return value and reports no error.
 */
using Sputnik.LEngine;
using Sputnik.LMarshal;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using static Sputnik.LMarshal.UDllStructManager;

namespace Sputnik.UParser.LSpk.LFunctions.LMemory.DllStruct
{
    public class USpkFuncDllStructGetDef : IUFunction
    {
        public string FunctionName => @"dllstructgetdef";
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
            // Exactly one argument is accepted; it may be either an instance or a name.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, @"%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var sv = args[0].GetSv(paramStack);
            var dllStruct = sv.GetObject<UDllStruct>();
            // An instance is tried first. Only when the value does not wrap a UDllStruct is it
            // treated as a definition name.
            if (dllStruct != null)
            {
                stack.SetRetVar(dllStruct.Base.DefString + @";", true);
                return;
            }

            // The name is passed through ToString without lowercasing here, unlike the delete
            // function, which calls ToStringLc.
            var structName = sv.ToString();
            var def = stack.Spk.DllStructs.GetStruct(structName);
            // An unknown name gives a cleared return value rather than an error message.
            if (def == null)
            {
                stack.ResetRetVar();
                return;
            }

            // For example, a DefString of "int a;int b" is returned as "int a;int b;".
            stack.SetRetVar(def.DefString+@";", true);
        }
    }

}
