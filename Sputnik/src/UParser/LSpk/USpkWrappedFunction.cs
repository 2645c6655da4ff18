/*
 * Lets host code call one script function and hand it to the engine's AddTokens and DelTokens.
 * Call wraps the C# arguments in a computable list and runs the function against the engine stack
 * Spk.Stack, with a fresh stack for its result. It returns that result, or an empty value when the
 * function is null, not a function, or disposed.
 */
using Sputnik.LEngine;
using Sputnik.LInterfaces;
using System;
using System.Collections.Generic;
namespace Sputnik.UParser.LSpk
{
    public class USpkWrappedFunction : IUDisposable
    {
        public USpkWrappedFunction(USpk spk, USpkFunction func)
        {
            Spk = spk;
            Func = func;
        }
        public USpk Spk { get; }
        public USpkFunction Func { get; }
        public USv Call(params object[] args)
        {
            if (Func != null && Func.IsFunction && !Func.IsFunctionDisposed)
            {
                using (var info = new USpkComputableList(args))
                {
                    using (var stack = Spk.NewStack())
                    {
                        Spk.CallFunction(Func, info, Spk.Stack, stack);
                        // The result is read, then reset on the temporary stack before that stack
                        // is disposed.
                        var ret = stack.GetRetVar();
                        stack.ResetRetVar();
                        return ret;
                    }
                }
            }
            return new USv();
        }
        public void AddToken()
        {
            using (var parameterInfo = new USpkComputableList())
            {
                using (var stack = Spk.NewStack())
                {
                    // The function itself is the single entry passed to AddTokens; DelToken passes
                    // it to DelTokens in the same way.
                    parameterInfo.Add(Func);
                    Spk.AddTokens(parameterInfo, stack);
                }
            }
        }
        public void DelToken()
        {
            using (var parameterInfo = new USpkComputableList())
            {
                using (var stack = Spk.NewStack())
                {
                    parameterInfo.Add(Func);
                    Spk.DelTokens(parameterInfo, stack);
                }
            }
        }

        public bool IsDisposed { get; set; }
        /// <summary>
        /// Only marks the wrapper disposed; repeated calls return early.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }
            IsDisposed = true;
        }
    }
}
