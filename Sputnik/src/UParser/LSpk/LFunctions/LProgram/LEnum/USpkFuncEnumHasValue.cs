/*
 * Implements enumhasvalue(name, value). The value argument is converted to a 64-bit integer and
 * compared against the entries of the named enum's Vars, each also converted with ToInt64. The
 * result is true if some entry matches. It is false otherwise, including when the enum is missing
 * or its entry is not a USpkEnum.
 */
using System.Linq;

using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;


namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LEnum
{
    public class USpkFuncEnumHasValue : IUFunction
    {
        public string FunctionName { get { return "enumhasvalue"; } }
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
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string enumName = args[0].GetSv(paramStack).ToStringLc();
            // Despite its name, enumKey holds the value being searched for, and it is converted
            // before the enum is looked up.
            long enumKey = args[1].GetSv(paramStack).ToInt64();

            if (!stack.Spk.EnumList.KeyExists(enumName))
            {
                stack.SetRetVar(false);
                return;
            }

            USpkEnum spkEnum = stack.Spk.EnumList.Get(enumName).GetObject<USpkEnum>();
            if (spkEnum == null)
            {
                stack.SetRetVar(false);
                return;
            }

            // Any stops at the first match. Only the ToInt64 results are compared, so stored
            // values that convert to the same integer cannot be told apart here.
            if(spkEnum.Vars.GetHash().Any(c=>c.Value.ToInt64() == enumKey))
                stack.SetRetVar(true);
            else
                stack.SetRetVar(false);
        }
    }
}
