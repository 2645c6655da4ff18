/*
 * Script function that removes a registered struct definition by name. It returns false when no
 * definition with that name exists. Otherwise it returns whatever the manager's DeleteStruct
 * reports.
 */
using Sputnik.LEngine;
using Sputnik.LMarshal;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using static Sputnik.LMarshal.UDllStructManager;

namespace Sputnik.UParser.LSpk.LFunctions.LMemory.DllStruct
{
    public class USpkFuncDllStructDel : IUFunction
    {
        public string FunctionName => @"dllstructdel";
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
            // Exactly one argument, the definition's name, is accepted.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, @"%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The name is lowercased with ToStringLc before both the lookup and the delete, so a
            // definition registered under mixed case matches any casing of it here.
            var structName = args[0].GetSv(paramStack).ToStringLc();
            // A missing name is not an error: no exception is reported and the script simply
            // receives false.
            if (!stack.Spk.DllStructs.StructExists(structName))
            {
                stack.SetRetVar(false);
                return;
            }

            // StructExists has already succeeded, so ret is DeleteStruct's own result, passed to
            // the script unchanged.
            var ret = stack.Spk.DllStructs.DeleteStruct(structName);
            stack.SetRetVar(ret);
        }
    }

}
