/*
 * Implements isleapyear: it reads the first argument as an unsigned 32-bit year, passes it to
 * UDateTime.IsLeapYear and returns the bool. The argument count is not checked, so extra arguments
 * are ignored.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LDateTime;

namespace Sputnik.UParser.LSpk.LFunctions.LTime
{
    public class USpkFuncIsLeapYear : IUFunction
    {
        public USpkFuncIsLeapYear()
        {
        }

        public string FunctionName
        {
            get { return "isleapyear"; }
        }

        public bool IsFunction
        {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs
        {
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags
        {
            get { return UFunctionFlags.None; }
        }

        public bool IsFunctionDisposed
        {
            get;
            set;
        }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
                return;

            IsFunctionDisposed = true;
        }

        /// <summary>
        /// Returns an empty USv whatever the index.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // With no argument the year becomes 0, and 0 is then tested like any other year.
            uint year = (uint)(args.Count >= 1 ? args[0].GetSv(paramStack).ToUInt32() : 0);
            bool leap = UDateTime.IsLeapYear(year);
            stack.SetRetVar(leap);
        }
    }
}
