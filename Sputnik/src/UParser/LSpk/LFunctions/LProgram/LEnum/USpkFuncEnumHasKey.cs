/*
 * Implements enumhaskey(name, key), which answers whether a named enum on the running script
 * contains a given key. Both arguments go through ToStringLc. The name is resolved in
 * stack.Spk.EnumList and the key is then tested against that enum's Vars; nothing is modified.
 */
using Sputnik.LInterfaces;
using Sputnik.LEngine;
using Sputnik.LEnums;


namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LEnum
{
    public class USpkFuncEnumHasKey : IUFunction
    {
        public string FunctionName { get { return "enumhaskey"; } }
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
        /// Exactly two arguments are required; any other count raises FunctionWrongParamCount and
        /// resets the return variable.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            string enumName = args[0].GetSv(paramStack).ToStringLc();
            string enumKey = args[1].GetSv(paramStack).ToStringLc();

            // An unknown enum name and an entry that does not yield a USpkEnum both give false, so
            // from the result alone a caller cannot tell a missing enum from a missing key.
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

            stack.SetRetVar(spkEnum.Vars.KeyExists(enumKey));
        }
    }
}
