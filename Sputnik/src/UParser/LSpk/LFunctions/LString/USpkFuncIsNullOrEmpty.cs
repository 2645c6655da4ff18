/*
 * Implements isnullorempty, which decides emptiness by the argument's script type: null and error
 * values are empty, arrays and binaries by their length, objects by what they wrap, numeric and
 * char values by truthiness, and anything else by its string form. Exactly one argument is
 * required.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncIsNullOrEmpty : IUFunction
    {
        public string FunctionName => "isnullorempty";
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if(IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }
        
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                    "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var arg1 = args[0].GetSv(paramStack);
            switch (arg1.Type)
            {
                case USvType.Null:
                case USvType.Error:
                    stack.SetRetVar(true);
                    break;
                case USvType.Array:
                    stack.SetRetVar(arg1.GetArray().Count <= 0);
                    break;
                case USvType.Binary:
                    stack.SetRetVar(arg1.ToBinary().Length <= 0);
                    break;
                case USvType.Object:
                    // A wrapped script class takes precedence: when GetObject<IUClass> yields one,
                    // the result is true only when IsClass reports false, and the remaining object
                    // checks are skipped.
                    var cls = arg1.GetObject<IUClass>();
                    if (cls != null)
                    {
                        if (!cls.IsClass()) stack.SetRetVar(true);
                        else stack.SetRetVar(false);
                        return;
                    }

                    // For other objects, a missing wrapper and a wrapper whose Object() is null
                    // both count as empty; only a live object is judged by its string conversion.
                    var ov = arg1.GetObject();
                    if (ov == null)
                    {
                        stack.SetRetVar(true);
                        return;
                    }
                    var obj = ov.Object();
                    if (obj == null)
                    {
                        stack.SetRetVar(true);
                        return;
                    }
                    stack.SetRetVar(string.IsNullOrEmpty(arg1.ToString()));
                    break;
                
                case USvType.Char:
                case USvType.Int64:
                case USvType.UInt64:
                case USvType.Float:
                case USvType.Double:
                case USvType.IntPtr:
                case USvType.UIntPtr:
                    // Numeric and char values are judged by negated IsTrue rather than by their
                    // text, so a value whose string form is not empty can still count as empty
                    // when IsTrue reports false.
                    stack.SetRetVar(!arg1.IsTrue());
                    break;
                
                default:
                    // Strings and every type not listed above fall back to their string
                    // conversion, so "" returns true and " " returns false.
                    stack.SetRetVar(string.IsNullOrEmpty(arg1.ToString()));
                    break;
            }
        }
    }
}
