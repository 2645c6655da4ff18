using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LCasting
{
    /// <summary>
    /// Script function classof(className, value): casts value to a named class the same way a cast
    /// expression would.
    /// </summary>
    public class USpkFuncClassOf : IUFunction
    {
        public string FunctionName => "classof";
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose() { if (IsFunctionDisposed) return; IsFunctionDisposed = true; }
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new USv();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 2)
            {
                // This function raises the error before clearing the return value, the reverse of
                // the encryption functions.
                stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                    "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // The class name is lowercased before lookup, so names match regardless of case.
            var classType = args[0].GetSv(paramStack).ToStringLc();
            // The second argument is evaluated in the caller's frame (this function runs on a frame of
            // its own) and handed to the cast node as a value.
            var cast = new USpkCast(new USpkIdentifier(classType), new USpkSvLink(args[1].GetSv(paramStack)));

            // The cast node must be initialized before it runs; its execution sets the return
            // value on the stack.
            cast.Init();
            cast.Execute(stack);
        }
    }
}
