/*
 * Implements binaryexpandprintln. It takes the same one to three arguments as binaryexpand and
 * builds the same string. It writes that string to the engine's console with WriteLine, so a line
 * break follows. No return value is set on success.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LUtils;
using System;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LCore
{
    public class USpkFuncBinaryExpandPrintLn : LInterfaces.IUFunction
    {
        public USpkFuncBinaryExpandPrintLn()
        {
        }

        public string FunctionName
        {
            get
            {
                return "binaryexpandprintln";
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
        /// Repeat calls return at once after the first sets IsFunctionDisposed.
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
        /// Each call returns a new empty USv, so no argument has a default here.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, LEngine.UStack stack)
        {
            // Counts outside 1 to 3 raise FunctionWrongParamCount and reset the return value.
            if (args.Count != 1 &&
                args.Count != 2 &&
                args.Count != 3
                )
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1, 2 or 3 params", FunctionName);
                stack.ResetRetVar();
                return;
            }

            UByteString init = args[0].GetSv(paramStack).ToBinary();
            // Missing arguments default to a start of 0 and a length of 0.
            int startIdx = args.Count > 1 ? args[1].GetSv(paramStack).ToInt32() : 0;
            int   length = args.Count > 2 ? args[2].GetSv(paramStack).ToInt32() : 0;

            // Only a three-argument call sets the offsets flag. With two arguments the start is
            // passed but the flag is false.
            bool useOffsets = args.Count >= 3;

            String s = UByteStringUtils.BinaryExpand(init, startIdx, useOffsets, length);

            // WriteLine on the engine's console ends the output with a line break, which is the
            // only difference from binaryexpandprint.
            stack.Spk.Console.WriteLine(s);
        }

    }
}
