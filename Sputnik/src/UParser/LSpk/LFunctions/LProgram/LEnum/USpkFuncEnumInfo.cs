/*
 * Implements enuminfo(name), which resolves a named enum on the running script and returns
 * whatever USpkEnumUtils.GetInfo builds for it. Unlike the boolean enum queries, a missing enum or
 * an entry that does not yield a USpkEnum resets the return variable instead of returning false,
 * and no error is raised in those cases.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;


namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LEnum
{
    public class USpkFuncEnumInfo : IUFunction
    {
        public string FunctionName { get { return "enuminfo"; } }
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
            // Only a single argument is accepted; any other count raises FunctionWrongParamCount.
            if (args.Count != 1)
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

            if (spkEmum == null)
            {
                stack.ResetRetVar();
                return;
            }

            // GetInfo alone decides the shape of the result; this method only finds the enum and
            // passes it on.
            stack.SetRetVar(USpkEnumUtils.GetInfo(spkEmum));
        }
    }
}
