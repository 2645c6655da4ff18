/*
 * Implements binaryexpandprint. It takes the same one to three arguments as binaryexpand and
 * builds the same string with UByteStringUtils.BinaryExpand. It writes that string to the script
 * engine's console with Write, without adding a line break. The return value is never set on
 * success.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LUtils;
using System;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LCore
{
    public class USpkFuncBinaryExpandPrint : LInterfaces.IUFunction
    {
        public USpkFuncBinaryExpandPrint()
        {
        }

        public string FunctionName
        {
            get
            {
                return "binaryexpandprint";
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
        /// No argument has a default here; a new empty USv is returned for any index.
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

            UByteString init     = args[0].GetSv(paramStack).ToBinary();
            // Without a second argument the start is 0. Without a third the length is 0.
            int         startIdx = args.Count > 1 ? args[1].GetSv(paramStack).ToInt32() : 0;
            int         length   = args.Count > 2 ? args[2].GetSv(paramStack).ToInt32() : 0;

            // The offsets flag is set only when the length argument is present, so a two-argument
            // call passes a start but leaves the flag false.
            bool useOffsets = args.Count >= 3;

            String s = UByteStringUtils.BinaryExpand(init, startIdx, useOffsets, length);

            // Output goes through stack.Spk.Console, the engine's console object, and not through
            // System.Console.
            stack.Spk.Console.Write(s);
        }

    }
}
