/*
 * Script function that builds a struct instance from a definition registered under a name, and
 * returns it wrapped as an object value. With one argument it calls the manager's Create overload
 * that takes no pointer. With a second argument, that argument is converted to a pointer and the
 * overload taking a pointer is used instead. On either path, a null result or a non-null error
 * string counts as failure: the message goes to the stack's handler and the return value is
 * cleared.
 */
using Sputnik.LEngine;
using Sputnik.LMarshal;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using static Sputnik.LMarshal.UDllStructManager;

namespace Sputnik.UParser.LSpk.LFunctions.LMemory.DllStruct
{
    public class USpkFuncDllStructCreate : IUFunction
    {
        public string FunctionName => @"dllstructcreate";
        public bool IsFunction => true;
        /// <summary>
        /// Expression-bodied, so each read hands out a fresh empty USpkFunctionArgs rather than a
        /// shared one.
        /// </summary>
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
            // Only one or two arguments are accepted; any other count reports a parameter-count
            // error and leaves the return value cleared.
            if (args.Count != 1 && args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, @"%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var structName = args[0].GetSv(paramStack).ToString();
            // Only the number of arguments picks the branch; the second argument's value is not
            // checked, so whatever ToIntPtr yields is passed on unchanged.
            var hasPointer = args.Count >= 2;
            string err;
            if (hasPointer)
            {
                var pointer = args[1].GetSv(paramStack).ToIntPtr();
                var def = stack.Spk.DllStructs.Create(structName, pointer, out err);
                // Either signal alone is failure, so an instance that comes back together with an
                // error string is dropped, and err fills the second %s of the message.
                if (def == null || err != null)
                {
                    stack.Handler.ThrowException(UError.ObjectNull, 
                        @"%s() Could not create struct reason: %s", FunctionName, err);
                    stack.ResetRetVar();
                    return;
                }

                // Wrapping in UOv and then USv gives scripts an object value, which the other
                // dllstruct functions unwrap again with GetObject<UDllStruct>.
                stack.SetRetVar(new USv(new UOv(def)));
                return;
            }
            else
            {
                // The same failure test and wrapping as the pointer branch.
                var def = stack.Spk.DllStructs.Create(structName, out err);
                if (def == null || err != null)
                {
                    stack.Handler.ThrowException(UError.ObjectNull, 
                        @"%s() Could not create struct reason: %s", FunctionName, err);
                    stack.ResetRetVar();
                    return;
                }

                stack.SetRetVar(new USv(new UOv(def)));
                return;
            }
        }
    }

}
