/*
 * Implements microtime, which returns the current time from UDateTime in one of two forms chosen
 * by an optional flag. A truthy first argument gives MicroTimeAsDouble; otherwise MicroTime is
 * returned. More than one argument raises FunctionWrongParamCount and clears the return value.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LDateTime;

namespace Sputnik.UParser.LSpk.LFunctions.LTime
{
    public class USpkFuncMicroTime : IUFunction
    {
        public USpkFuncMicroTime()
        {
        }

        public string FunctionName
        {
            get { return "microtime"; }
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

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (args.Count != 0 && args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 0 or 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // A missing argument counts as false, so microtime() takes the MicroTime path.
            bool asDouble = (args.Count >= 1 ? args[0].GetSv(paramStack).ToBool() : false);

            if (asDouble)
            {
                // Returning here keeps the SetRetVar below from overwriting this value.
                stack.SetRetVar(UDateTime.MicroTimeAsDouble());
                return;
            }

            stack.SetRetVar(UDateTime.MicroTime(), true);
        }
    }
}
