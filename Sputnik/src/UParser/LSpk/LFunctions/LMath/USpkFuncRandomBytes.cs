/*
 * Implements the randombytes script function, which works in one of two modes. Given a binary
 * value, it passes that value's Data array by reference to UMathUtils.RandomBytes and returns
 * true. Given anything else, it converts the argument to Int32 and returns what
 * UMathUtils.RandomBytes(size) produces.
 */
using System;
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
    public class USpkFuncRandomBytes : IUFunction
    {
        #region IUFunction

        public string FunctionName
        {
            get { return "randombytes"; }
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

        public void FunctionExecute(
                     USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Exactly one argument is accepted; any other count resets the return variable and
            // reports an error.
            if (args.Count != 1)
            {
                stack.ResetRetVar();
                stack.Handler.ThrowException(
                                 UError.FunctionWrongParamCount,
                                 "%s() requires 1 param",
                                 FunctionName);
                return;
            }

            //get the param
            USv sv1 = args[0].GetSv(paramStack);

            //setting a buffer
            byte[] buffer;
            // The binary test comes first, so a binary argument is never read as a size.
            if (sv1.Type == USvType.Binary)
            {
                buffer = sv1.ToBinary().Data;
                UMathUtils.RandomBytes(ref buffer);
                // On this path the return value is only true; no bytes are returned.
                stack.SetRetVar(true);
                return;
            }

            //creating a buffer
            int size = sv1.ToInt32();
            var random = UMathUtils.RandomBytes(size);
            stack.SetRetVar(random);
        }
        #endregion
    }
}
