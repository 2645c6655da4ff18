/*
 * Implements the script function isvarclass. With one argument it reports whether the value holds
 * an IUClass object. With a class name it first compares that name against the object's own class
 * name. It falls back to HasInheritedClass only when a true third argument asks for inheritance. A
 * value holding no IUClass gives false in every named form.
 */
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LTypes
{
    public class USpkFuncIsVarClass : IUFunction
    {
        public USpkFuncIsVarClass()
        {
        }

        public string FunctionName => "isvarclass";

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
            // One, two or three arguments are allowed; any other count is reported and the return
            // value is reset.
            if (args.Count != 1 && args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv arg0 = args[0].GetSv(paramStack);

            if (args.Count >= 2)
            {
                // The requested name is lowercased with ToStringLc. GetClassName is compared as
                // returned, so a match needs that name in the same lowercase form.
                string className = args[1].GetSv(paramStack).ToStringLc();

                var obj = arg0.GetObject<IUClass>();
                // A value that is not an IUClass object gives false here, before the name or the
                // flag is looked at.
                if (obj == null)
                {
                    stack.SetRetVar(false);
                    return;
                }

                // A direct match wins before inheritance is consulted. For example, isvarclass($o,
                // "base", true) on an instance whose class name is "base" returns true at this
                // point.
                if (obj.GetClassName() == className)
                {
                    stack.SetRetVar(true);
                    return;
                }

                // The && short-circuits, so args[2] is read only when present. Two arguments on an
                // instance of a derived class therefore return false, whatever HasInheritedClass
                // would say.
                bool checkInheritance = args.Count >= 3 && args[2].GetSv(paramStack).ToBool();
                if (!checkInheritance)
                {
                    stack.SetRetVar(false);
                    return;
                }                                    

                stack.SetRetVar(obj.HasInheritedClass(className));
                return;                    
            }

            // The one-argument form only asks whether the value holds an IUClass object, with no
            // name compared.
            stack.SetRetVar(arg0.ObjectIs<IUClass>());            
        }
    }
}
