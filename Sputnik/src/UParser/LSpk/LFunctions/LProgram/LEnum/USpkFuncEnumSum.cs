/*
 * Implements enumsum(name), which adds up the values of the entries in a named enum, converting
 * each with ToInt64, and returns the total as a long. A missing enum or an entry that does not
 * yield a USpkEnum resets the return variable without raising an error.
 */
using System.Linq;

using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;


namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LEnum
{
    public class USpkFuncEnumSum : IUFunction
    {
        public string FunctionName { get { return "enumsum"; } }
        public bool IsFunction { get { return true; } }
        public USpkFunctionArgs FunctionArgs { get { return new USpkFunctionArgs(); } }
        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

        #region Disposable Destructors

        public bool IsFunctionDisposed { get; set; }
        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;

            IsFunctionDisposed = true;
        }

        #endregion

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            USv retVal = new USv();

            return retVal;
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if(args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string enumName = args[0].GetSv(paramStack).ToStringLc();

            if (!stack.Spk.EnumList.KeyExists(enumName))
            {
                stack.ResetRetVar();
                return;
            }

            USpkEnum spkEmum = stack.Spk.EnumList.Get(enumName).GetObject<USpkEnum>();

            if(spkEmum == null)
            {
                stack.ResetRetVar();
                return;
            }

            // LINQ Sum over long values uses checked arithmetic, so a total outside the long range
            // throws OverflowException rather than wrapping around. An enum with no entries sums
            // to 0, and values 1, 2 and 4 give 7.
            long sum = spkEmum.Vars.GetHash().Sum(a => a.Value.ToInt64());

            stack.SetRetVar(sum);
        }
    }
}
