/*
 * Implements keypair(array, offset = 0). It returns a new two-element array holding the key, as a
 * string value, and a clone of the value of the element found at the given position in hash order.
 * The raw offset is first normalised against the element count by UMathUtils.OffsetCalc. An
 * invalid offset, a non-array argument, or no element at that position all clear the return value
 * instead of raising an error. A wrong argument count raises a script error.
 */
using System.Linq;
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LUtils;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LArray
{
    public class USpkFuncKeyPair : IUFunction
    {
        public USpkFuncKeyPair() { }

        public string FunctionName { get { return "keypair"; } }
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
            if (v.Type == USvType.Array)
            {
                var array = v.GetArray();
                var found = false;
                string key = null;
                USv value = null;
                var index = -1;
                // The offset is read as an Int32. A missing second argument means position 0,
                // which is the first pair.
                var offset = args.Count >= 2 ? args[1].GetSv(paramStack).ToInt32() : 0;
                // The pairs are copied into an array once, so the count and the loop below work on
                // the same sequence.
                var hash = array.GetHash().ToArray();
                var size = hash.Count();

                // OffsetCalc receives the element count and the raw offset. Its Start is used only
                // when IsValid is true.
                var offsetElem = UMathUtils.OffsetCalc(size, offset);
                if (!offsetElem.IsValid)
                {
                    stack.ResetRetVar();
                    return;
                }
                offset = offsetElem.Start;

                // Positions are counted from 0, and the first pair whose position is at or past
                // Start is taken. For example, with three pairs and Start 1 the loop stops at the
                // second pair. If Start lies past the last position, found stays false.
                foreach (var item in hash)
                {
                    index++;
                    if (index >= offset)
                    {
                        key = item.Key;
                        value = item.Value;
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    stack.ResetRetVar();
                    return;
                }

                // Pushing keeps the order fixed: the key comes first and the value second. The
                // value is passed through Clone() rather than pushed as the source element.
                var newArray = new UAv();
                newArray.Push(new USv(key));
                newArray.Push(value.Clone());

                stack.SetRetVar(newArray);
            }
            else
            {
                stack.ResetRetVar();
            }
        }
    }
}
