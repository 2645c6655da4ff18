/*
 * Implements the script function isvarinheritedclass. Given a value and a class name, it returns
 * HasInheritedClass for the lowercased name on the value's IUClass object. It returns false when
 * the value holds no such object.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LTypes
{
    public class USpkFuncIsVarInheritedClass : IUFunction
    {
        public USpkFuncIsVarInheritedClass()
        {
        }

        public string FunctionName => "isvarinheritedclass";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Exactly two arguments are required. Other counts are reported and the return value
            // is reset.
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv arg0 = args[0].GetSv(paramStack);
            // The name is lowercased, so "Base" and "base" ask the same question.
            var className = args[1].GetSv(paramStack).ToStringLc();

            var obj = arg0.GetObject<IUClass>();
            if (obj == null)
            {
                stack.SetRetVar(false);
                return;
            }
            
            // Unlike isvarclass, the object's own class name is not compared first. The answer is
            // whatever HasInheritedClass returns for the name.
            stack.SetRetVar(obj.HasInheritedClass(className));
        }
    }
}
