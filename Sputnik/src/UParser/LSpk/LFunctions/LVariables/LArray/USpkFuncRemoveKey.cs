/*
 * Implements removekey(array, key, reindex = true). It deletes the element with the given key from
 * the array's own storage and returns true. A first argument that is not an array returns false
 * without deleting anything. Two or three arguments are required.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LUtils;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LArray
{
    public class USpkFuncRemoveKey : IUFunction
    {
        public USpkFuncRemoveKey() { }

        public string FunctionName { get { return "removekey"; } }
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
            if (args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var v = args[0].GetSv(paramStack);
            // The key is converted to a string, whatever the argument's type, before it reaches
            // Delete.
            var key = args[1].GetSv(paramStack).ToString();

            var array = v.GetArray();

            if (v.Type != USvType.Array)
            {
                stack.SetRetVar(false);
                return;
            }

            // reindex is true when the third argument is absent. Only a third argument that
            // converts to false turns it off; for example, removekey(a, "0", false) passes false
            // to Delete.
            var reindex = args.Count < 3 || args[2].GetSv(paramStack).ToBool();
            array.Delete(key, reindex);
            // True is returned whatever Delete did, because its outcome is not checked here.
            stack.SetRetVar(true);
        }
    }
}
