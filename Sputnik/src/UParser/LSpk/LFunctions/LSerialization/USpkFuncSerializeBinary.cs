/*
 * Implements serializebinary. It takes one argument, serializes it with USv.SerializeOctets using
 * the current stack, and returns the Data of the serialized result.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LSerialization
{
    public class USpkFuncSerializeBinary : LInterfaces.IUFunction
    {
        public USpkFuncSerializeBinary()
        {
        }

        public string FunctionName
        {
            get
            {
                return "serializebinary";
            }
        }

        public bool IsFunction
        {
            get
            {
                return true;
            }
        }

        public USpkFunctionArgs FunctionArgs
        {
            get
            {
                return new USpkFunctionArgs();
            }
        }

        public UFunctionFlags FunctionFlags { get { return UFunctionFlags.None; } }

        public bool IsFunctionDisposed { get; set; }

        /// <summary>
        /// Only the first call sets IsFunctionDisposed.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
            {
                return;
            }
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// No argument has a default; any index gets a new empty USv.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, LEngine.UStack stack)
        {
            // Any count other than one raises FunctionWrongParamCount and resets the return value.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            USv item = args[0].GetSv(paramStack);

            // The stack is passed to SerializeOctets as well as used for the result, and only the
            // Data member of that result is returned.
            stack.SetRetVar(item.SerializeOctets(stack).Data);
        }

    }
}
