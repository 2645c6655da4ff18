using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LUtils;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LArray
{
    /// <summary>
    /// Script function removevalue(array, value, allValues = false, reindex = true): deletes the
    /// first element matching the value, or every matching element when allValues is set.
    /// </summary>
    public class USpkFuncRemoveValue : IUFunction
    {
        public USpkFuncRemoveValue() { }

        public string FunctionName { get { return "removevalue"; } }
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
            if (args.Count != 2 && args.Count != 3 && args.Count != 4)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2, 3 or 4 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var v = args[0].GetSv(paramStack);
            var value = args[1].GetSv(paramStack);

            var array = v.GetArray();

            if (v.Type != USvType.Array)
            {
                stack.SetRetVar(false);
                return;
            }

            var allValues = args.Count >= 3 && args[2].GetSv(paramStack).ToBool();
            var reindex = args.Count < 4 || args[3].GetSv(paramStack).ToBool();

            // The loop stops after the first delete unless allValues is set; then it starts
            // again on the keys as they are after that delete, until no element matches.
            bool again = true;
            while (again)
            {
                again = false;
                foreach (var item in array.GetHash())
                {
                    // When allValues is set, loose equality (Equate) is used; otherwise strict
                    // equality (EquateStrict).
                    if (allValues && !USv.Compare(UCompareType.Equate, item.Value, value).ToBool())
                        continue;
                    if (!allValues && !USv.Compare(UCompareType.EquateStrict, item.Value, value).ToBool())
                        continue;
                    array.Delete(item.Key, reindex);
                    again = allValues;
                    break;
                }
            }

            // True is returned whenever the input is an array, even if no element matched.
            stack.SetRetVar(true);
        }
    }
}
