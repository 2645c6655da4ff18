/*
 * Stores one named integer value inside an enum that already exists in the interpreter's enum
 * list. It returns true once the value is stored, and false when no enum has that name or the
 * stored entry holds no USpkEnum. A wrong argument count raises a FunctionWrongParamCount error
 * through the stack handler and resets the return value.
 */
namespace Sputnik.UParser.LSpk.LFunctions.LProgram.LEnum {
    using System;
    using Sputnik.LEngine;
    using Sputnik.LEnums;
    using Sputnik.LInterfaces;

    /// <summary>
    /// Class USpkFuncEnumAdd
    /// </summary>
    public class USpkFuncEnumAdd : IUFunction {

        public USpkFuncEnumAdd() {
        }

        public String FunctionName {
            get { return "enumadd" ; }
        }

        public bool IsFunction {
            get { return true; }
        }

        public USpkFunctionArgs FunctionArgs {
            get { return new USpkFunctionArgs(); }
        }

        public UFunctionFlags FunctionFlags {
            get { return UFunctionFlags.None; }
        }
 
        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose() {
            if (IsFunctionDisposed) {
                return;
            }
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack) {
            return new USv();
        }

        /// <summary>
        /// Takes the enum name, the key name and the value, in that order. The value goes through
        /// ToInt64 before it is stored, so the enum always keeps a 64-bit integer under the key.
        /// </summary>
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack) {
            if (args.Count != 3) {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }
            String enumName = args[0].GetSv(paramStack).ToStringLc();
            String keyName = args[1].GetSv(paramStack).ToStringLc();
            long keyValue = args[2].GetSv(paramStack).ToInt64();
            // The KeyExists check comes before Get, so an unknown enum name returns false and
            // never reaches GetObject.
            if (!stack.Spk.EnumList.KeyExists(enumName)) {
                stack.SetRetVar(false);
                return;
            }
            USpkEnum enumerator = stack.Spk.EnumList.Get(enumName).GetObject<USpkEnum>();
            // GetObject yields null when the list entry does not wrap a USpkEnum; that case also
            // returns false, not an error.
            if (enumerator == null) {
                stack.SetRetVar(false);
                return;
            }
            enumerator.Vars.Set(keyName, keyValue);
            stack.SetRetVar(true);
        }
    }
}
