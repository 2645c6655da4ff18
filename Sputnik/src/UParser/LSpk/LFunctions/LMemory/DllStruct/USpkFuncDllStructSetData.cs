/*
 * Script function that writes a script value into a field of a struct instance. It unwraps the
 * first argument as a UDllStruct, then takes the field name and the value to write. An optional
 * fourth argument is converted to an int index and selects the indexed SetData overload. It
 * returns true when SetData gives no error string; otherwise it reports the error and clears the
 * return value.
 */
using Sputnik.LEngine;
using Sputnik.LMarshal;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using static Sputnik.LMarshal.UDllStructManager;

namespace Sputnik.UParser.LSpk.LFunctions.LMemory.DllStruct
{
    public class USpkFuncDllStructSetData : IUFunction
    {
        public string FunctionName => @"dllstructsetdata";
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => UFunctionFlags.None;
        public bool IsFunctionDisposed { get; set; }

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
            // Three arguments write a field; a fourth selects one element by index.
            if (args.Count != 3 && args.Count != 4)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, @"%s() requires 3 or 4 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            var sv = args[0].GetSv(paramStack);
            var dllStruct = sv.GetObject<UDllStruct>();
            if (dllStruct == null)
            {
                // Clearing here, with no error raised, means a script gets a cleared value rather
                // than false when the first argument is not a struct instance.
                stack.ResetRetVar();
                return;
            }

            var elementName = args[1].GetSv(paramStack).ToString();
            // The value is passed as the raw USv, so any conversion to the field's type is done by
            // SetData.
            var value = args[2].GetSv(paramStack);
            
            if (args.Count >= 4)
            {
                // ToInt32 converts the index; it is not range-checked here, so any checking is
                // left to SetData's error string.
                var index = args[3].GetSv(paramStack).ToInt32();
                dllStruct.SetData(elementName, value, index, out var err);
                // Failure is detected only through err, since SetData's result is not used.
                if (err != null)
                {
                     stack.Handler.ThrowException(UError.ObjectNull, @"%s() Could not set data reason: %s", FunctionName, err);
                     stack.ResetRetVar();
                     return;
                }
            }
            else
            {
                // The version without an index; failure is handled the same way as in the indexed
                // write.
                dllStruct.SetData(elementName, value, out var err);
                if (err != null)
                {
                     stack.Handler.ThrowException(UError.ObjectNull, @"%s() Could not set data reason: %s", FunctionName, err);
                     stack.ResetRetVar();
                     return;
                }
            }
            // Reached only when neither branch returned early on an error.
            stack.SetRetVar(true);
        }
    }

}
