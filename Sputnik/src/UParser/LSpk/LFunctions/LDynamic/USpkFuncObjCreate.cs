/*
 * Implements the script function objcreate, which turns a name string into a UDynamic and hands it
 * back as the return value. The optional second argument is read as an integer and cast to
 * UDynamicObjTypes. It picks one of three ways to build the result: from the resolved Type, from a
 * UDynamicStaticWrapper around that Type, or straight from the name string. A wrong argument
 * count, an unresolved static type, or a UDynamic whose Error flag is set each reset the return
 * value and raise an error through the stack's handler.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LDateTime;
using Sputnik.LInterfaces;
using Sputnik.LBinary;

namespace Sputnik.UParser.LSpk.LFunctions.LDynamic
{
    public class USpkFuncObjCreate : IUFunction
    {
        public USpkFuncObjCreate()
        {
        }

        public string FunctionName
        {
            get { return "objcreate"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        /// <summary>
        /// Disposal only sets the flag; a second call returns at the guard.
        /// </summary>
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
            // Exactly one or two arguments are accepted; otherwise the return value is cleared,
            // the error is raised, and nothing else runs.
            if(args.Count != 1 && args.Count != 2)
            {
                stack.ResetRetVar();
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
                return;
            }

            string name = args[0].GetSv(paramStack).ToString();
            // Without a second argument 0 is used, and any value that is neither Type nor
            // StaticType ends in the Normal/default branch.
            UDynamicObjTypes objType = (UDynamicObjTypes)(args.Count >= 2 ? args[1].GetSv(paramStack).ToInt32() : 0);

            UDynamic retVar = null;

            switch(objType)
            {
                case UDynamicObjTypes.Type:
                    // Type.GetType with a single name resolves types from the calling assembly and
                    // mscorlib unless the name is assembly-qualified.
                    retVar = new UDynamic(Type.GetType(name));
                    break;
                case UDynamicObjTypes.StaticType:
                    Type st = Type.GetType(name);
                    // This branch fails with ObjectNull before any wrapper is built when the name
                    // does not resolve.
                    if (st == null)
                    {
                        stack.ResetRetVar();
                        stack.Handler.ThrowException(UError.ObjectNull, "%s() could not create obj '%s'", FunctionName, name);
                        return;
                    }
                    UDynamicStaticWrapper staticObj = new UDynamicStaticWrapper(st);
                    retVar = new UDynamic((object)staticObj);
                    break;
                case UDynamicObjTypes.Normal: default:
                    retVar = new UDynamic(name);
                    break;
            }

            // Construction failures are reported through Error and ErrorStr, and the reason text
            // is appended to the script error.
            if(retVar.Error)
            {
                stack.ResetRetVar();
                stack.Handler.ThrowException(UError.ObjectNull, "%s() could not create obj '%s'\nReason:%s", FunctionName, name, retVar.ErrorStr);
                return;
            }

            stack.SetRetVar((object)retVar, true);
        }
    }
}
