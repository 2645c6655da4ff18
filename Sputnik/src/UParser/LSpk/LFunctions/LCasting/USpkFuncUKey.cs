/*
 * Implements the script function ukey, which returns a UKey built in one of three ways. With no
 * argument it returns UKey.New(). With one argument it evaluates that argument in the caller's
 * frame and switches on its value type: null and error values give UKey.Zero(), binary values
 * build the key from their bytes, and every other type is turned into a string and passed to the
 * string constructor. Any other argument count raises FunctionWrongParamCount and clears the
 * return value.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LMath;

namespace Sputnik.UParser.LSpk.LFunctions.LCasting
{
    public class USpkFuncUKey : IUFunction
    {
        public string FunctionName => "ukey";
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose() { if (IsFunctionDisposed) return; IsFunctionDisposed = true; }
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) => new USv();

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 0 && args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount,
                    "%s() requires 0 or 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            if (args.Count == 0)
            {
                var newKey = UKey.New();
                stack.SetRetVar(newKey, true);
                return;
            }

            var param = args[0].GetSv(paramStack);

            switch (param.Type)
            {
                // Null and error inputs both map to the zero key rather than raising, so a failed
                // expression still yields a key value.
                case USvType.Null:
                case USvType.Error:
                    {
                        var zeroKey = UKey.Zero();
                        stack.SetRetVar(zeroKey, true);
                        return;
                    }
                case USvType.Binary:
                    {
                        var binKey = new UKey(param.ToBinary().Data);
                        stack.SetRetVar(binKey, true);
                        return;
                    }
                default:
                    {
                        // Numbers and other non-binary values are first formatted as text by
                        // ToString, so the UKey string constructor decides what that text becomes.
                        var hexKey = new UKey(param.ToString());
                        stack.SetRetVar(hexKey, true);
                        return;
                    }
            }
        }
    }
}
