/*
 * Implements the combinehash64 script function, which forwards its arguments to
 * UMathUtils.CombineHash64 and returns that utility's result. A lone array argument is unpacked so
 * that its elements are combined. Any other combination of arguments is first collected into an
 * array of script values.
 */
using System;
using Sputnik.LInterfaces;
using Sputnik.LEnums;
using Sputnik.LEngine;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LMath
{
    public class USpkFuncCombineHash64 : IUFunction
    {
        #region IUFunction

        public string FunctionName
        {
            get { return "combinehash64"; }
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

        /// <summary>
        /// Only sets the disposed flag; a second call returns at once, so disposing twice does
        /// nothing extra.
        /// </summary>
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
            // Any count of one or more is accepted; with none, the return variable is reset and a
            // parameter-count error is reported.
            if (args.Count < 1)
            {
                stack.ResetRetVar();
                stack.Handler.ThrowException(
                                 UError.FunctionWrongParamCount,
                                 "%s() requires at least 1 param",
                                 FunctionName);
                return;
            }

            //in case we pass only 1 array
            if (args.Count == 1)
            {
                USv sv1 = args[0].GetSv(paramStack);
                if (sv1.Type == USvType.Array)
                {
                    stack.SetRetVar(UMathUtils.CombineHash64(sv1.GetArray()));
                    return;
                }
            }

            //convert everything to a sv array to check for precise type
            stack.SetRetVar(UMathUtils.CombineHash64(args.ToSvArray(paramStack)));
        }
        #endregion
    }
}
