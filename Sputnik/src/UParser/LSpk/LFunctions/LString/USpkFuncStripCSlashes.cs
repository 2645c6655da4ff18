using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.UParser.LSpk.LFunctions.LString
{
    public class USpkFuncStripCSlashes : IUFunction
    {
        #region Public Props

        public string FunctionName => "stripcslashes";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new();

        public UFunctionFlags FunctionFlags => UFunctionFlags.None;

        public bool IsFunctionDisposed { get; set; }

        #endregion

        #region Public Methods

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            if (args.Count != 1 && args.Count != 2) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount,"%s() requires 1 or 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var str = args[0].GetSv(paramStack).ToString();
            switch (args.Count)
            {
                case 1:
                    stack.SetRetVar(Sputnik.LUtils.UStringUtils.StripCSlashes(str), true);
                    break;
                case 2:
                    // The USv itself is kept, not just its number, so it can be updated after the
                    // call.
                    var v = args[1].GetSv(paramStack);

                    // The value is read as a 32-bit integer before the call, and the utility may
                    // change it through ref.
                    var lenResult = v.ToInt32();
                    stack.SetRetVar(Sputnik.LUtils.UStringUtils.StripCSlashes(str, ref lenResult), true);
                    // The write-back happens after the return value is set, storing the possibly
                    // updated integer as a 64-bit value in the argument object.
                    v.SetValueInt64(lenResult);
                    break;
            }

        }
        #endregion

    }

}
