/*
 * assign(name, value, [flags]) stores a value under a name given as a string, and the flags choose
 * where it goes. The name is lowercased first. Bit 8 demands that the name already exist locally
 * or globally, and bits 1, 2 and 4 write to the caller's local scope, the global scope and the
 * locals of the class held in @this. The bits are tested independently, so one call can write to
 * several targets, and the last target tried decides the returned boolean.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LMisc
{
    public class USpkFuncAssign : IUFunction
    {
        public USpkFuncAssign()
        {
        }

        public string FunctionName => "assign";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new();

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
            if (args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var sv0 = args[0].GetSv(paramStack); // Name
            var sv1 = args[1].GetSv(paramStack); // Value
            // Without a third argument the flags are 0.
            var flags = args.Count >= 3 ? (int)args[2].GetSv(paramStack) : 0;
            var varName = ((string)sv0).ToLower();

            // The existence check uses the caller's local and global tables. For example, flags 9
            // (8 plus 1) on a name found in neither table returns false before anything is
            // written.
            if ((flags & 8) > 0 &&
                !UVariableTable.LocalExists(varName, paramStack) && !UVariableTable.GlobalExists(varName, paramStack))
            {
                stack.SetRetVar(false);
                return;
            }

            if ((flags & 1) > 0)
            {
                UVariableTable.SetSvLocal(varName, sv1, UOperationType.Eq, paramStack);
                stack.SetRetVar(true);
            }

            if ((flags & 2) > 0)
            {
                // A global write is refused when a constant of that name exists; that check is
                // made against stack rather than paramStack.
                if (UVariableTable.HasConst(varName, stack))
                {
                    stack.SetRetVar(false);
                }
                else
                {
                    UVariableTable.SetSvGlobal(varName, sv1, UOperationType.Eq, paramStack);
                    stack.SetRetVar(true);
                }
            }

            if ((flags & 4) > 0)
            {
                // @this is read from the function's own stack. If it holds no object, or the
                // object is not a class, the class target returns false.
                var thisClass = UVariableTable.GetSvLocal("@this", stack).GetObject<IUClass>();
                if (thisClass is null || !thisClass.IsClass())
                    stack.SetRetVar(false);
                else
                {
                    // For the class target, bit 8 checks the class's own local table instead of
                    // the caller's scopes.
                    if ((flags & 8) > 0 && !UVariableTable.LocalExists(varName, thisClass.GetStack()))
                    {
                        stack.SetRetVar(false);
                    }
                    else
                    {
                        UVariableTable.SetSvLocal(varName, sv1, UOperationType.Eq, thisClass.GetStack());
                        stack.SetRetVar(true);
                    }
                }
            }
        }
    }
}
