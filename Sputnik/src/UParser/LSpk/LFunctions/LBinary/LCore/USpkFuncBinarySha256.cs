/*
 * Implements binarysha256. It reads one argument as a UByteString and returns the SHA-256 hash
 * string produced by UByteString.GetSha256.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LUtils;
using System;
using Sputnik.LEnums;

namespace Sputnik.UParser.LSpk.LFunctions.LBinary.LCore
{
    public class USpkFuncBinarySha256 : LInterfaces.IUFunction
    {
        public USpkFuncBinarySha256()
        {
        }

        public string FunctionName
        {
            get
            {
                return "binarysha256";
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
        /// Each call returns a new empty USv, so no argument has a default.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, LEngine.UStack stack)
        {
            // Exactly one argument is required. Other counts raise FunctionWrongParamCount and
            // reset the return value.
            if (args.Count != 1)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 1 param", FunctionName);
                stack.ResetRetVar();
                return;
            }

            // ToBinary is applied directly, with no type check or ChangeToBinary call.
            UByteString bin = args[0].GetSv(paramStack).ToBinary();

            // GetSha256 returns a String, so the script receives text and not binary data.
            String hash = bin.GetSha256();

            stack.SetRetVar(hash);
        }

    }
}
