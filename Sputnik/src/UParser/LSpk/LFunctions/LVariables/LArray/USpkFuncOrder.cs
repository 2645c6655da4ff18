/*
 * Implements order(array, returnArray = false). When returnArray is false, it calls UAv.Order on
 * the argument's own array and returns true. When returnArray is true, it leaves the argument
 * untouched and returns a new array built from its pairs in hash order. A non-array argument gives
 * false, or an empty return value when returnArray is set.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LUtils;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LArray
{
    public class USpkFuncOrder : IUFunction
    {
        public USpkFuncOrder() { }

        public string FunctionName { get { return "order"; } }
        public bool IsFunction { get { return true; } }
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }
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
            if (args.Count != 1 && args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var v = args[0].GetSv(paramStack);
            // The second argument is evaluated only when present. A missing second argument means
            // false, which selects the in-place mode.
            var returnArray = args.Count >= 2 && args[1].GetSv(paramStack).ToBool();

            var array = v.GetArray();

            // The failure value follows the mode: callers expecting an array get an empty value,
            // and callers of the in-place form get false.
            if (v.Type != USvType.Array)
            {
                if (returnArray)
                    stack.ResetRetVar();
                else
                    stack.SetRetVar(false);
                return;
            }

            if (returnArray)
            {
                // Only this fresh UAv is written to; the pairs of the source array are read and
                // their values cloned, not moved. For example, keys "5", "name", "9" give two
                // pushed values, 5's before 9's, plus "name" set by name.
                var ret = new UAv();
                foreach (var item in array.GetHash())
                {
                    // Digit keys are pushed so that they are renumbered in sequence, while all
                    // other keys keep their names; each value is cloned with its own type.
                    if (UStringUtils.IsDigit(item.Key))
                        ret.Push(item.Value.Clone());
                    else
                        ret.Set(item.Key, item.Value.Clone());
                }
                stack.SetRetVar(ret);
            }
            else
            {
                // The array object held by the first argument is the one reordered.
                array.Order();
                stack.SetRetVar(true);
            }
        }
    }
}
