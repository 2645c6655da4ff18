/*
 * Implements enumexists(name). It returns true only when the script's EnumList holds an entry
 * under the ToStringLc form of the name and that entry yields a USpkEnum object; otherwise it
 * returns false.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;


namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LEnum
{
    public class USpkFuncEnumExists : IUFunction
    {
        public string FunctionName { get { return "enumexists"; } }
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

        /// <summary>
        /// Exactly one argument is required; any other count raises FunctionWrongParamCount and
        /// resets the return variable.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string enumName = args[0].GetSv(paramStack).ToStringLc();

            // The key check comes before Get so that an unknown name gives false directly. A known
            // name whose stored value is not a USpkEnum also gives false, through the null
            // comparison below.
            if(!stack.Spk.EnumList.KeyExists(enumName))
            {
                stack.SetRetVar(false);
                return;
            }

            USpkEnum spkEnum = stack.Spk.EnumList.Get(enumName).GetObject<USpkEnum>();
            stack.SetRetVar(spkEnum != null);
        }
    }
}
