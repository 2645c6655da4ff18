/*
 * Script functions that work on integer bit flags. unsetflags and setflags apply every argument
 * after the first to the first one, and setflag applies one flag, or every value of an array, with
 * an optional on/off switch. hasflag and hasflagany test flags without changing anything. Each
 * function picks an unsigned 64-bit path when the first argument IsUnsignedIntegerOnly and a
 * signed 64-bit path otherwise, and converts every flag to that same width. The three set
 * functions combine values through UEnumUtils.SetFlag, write the final value back into the USv
 * obtained for the first argument and also return it. The test functions use UEnumUtils.HasFlag.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LFunctions.LVariables.LEnums
{
    /// <summary>
    /// unsetflags(target, flag, ...) takes at least two arguments and passes each flag to SetFlag
    /// with false, in argument order.
    /// </summary>
    public class USpkFuncUnsetFlags : IUFunction
    {
        public USpkFuncUnsetFlags()
        {
        }

        public string FunctionName => "unsetflags";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new();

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
            // With fewer than two arguments there is no flag to apply, so the error is reported
            // and 0 is returned.
            if (args.Count < 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at least 2 params", FunctionName);
                stack.SetRetVar(0);
                return;
            }

            var sv = args[0].GetSv(paramStack);
            // p only serves to skip the first computable, which is the target: it moves from 0 to
            // 1 on the first pass and stays there.
            var p = 0;
            // The path is chosen once from the target. Every flag is then converted with the same
            // width, so a signed flag given for an unsigned target still goes through ToUInt64.
            if (sv.IsUnsignedIntegerOnly())
            {
                var val = sv.ToUInt64();
                // The loop walks all computables, including args[0], which is why the first one is
                // skipped.
                foreach (USpkComputable item in args.Computables)
                {
                    if (p == 0)
                    {
                        p++;
                        continue;
                    }

                    var flag = item.GetSv(paramStack).ToUInt64();
                    // Each call's result feeds the next, so unsetflags(x, 1, 4) applies flag 1
                    // first and then flag 4 to the updated value.
                    val = UEnumUtils.SetFlag(val, flag, false);
                }

                // The combined value is stored back into the target's USv and also returned as the
                // call's result.
                sv.SetValueUInt64(val);
                stack.SetRetVar(val);
            }
            else
            {
                // Any target that is not unsigned-only, including values that are not integers at
                // all, is converted with ToInt64 and handled as signed.
                var val = sv.ToInt64();
                foreach (USpkComputable item in args.Computables)
                {
                    if (p == 0)
                    {
                        p++;
                        continue;
                    }

                    var flag = item.GetSv(paramStack).ToInt64();
                    val = UEnumUtils.SetFlag(val, flag, false);
                }

                sv.SetValueInt64(val);
                stack.SetRetVar(val);
            }
        }
    }

    /// <summary>
    /// setflags(target, flag, ...) mirrors unsetflags exactly, except that each flag is passed to
    /// SetFlag with true.
    /// </summary>
    public class USpkFuncSetFlags : IUFunction
    {
        public USpkFuncSetFlags()
        {
        }

        public string FunctionName => "setflags";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new();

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
            if (args.Count < 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at least 2 params", FunctionName);
                stack.SetRetVar(0);
                return;
            }

            var sv = args[0].GetSv(paramStack);
            // As in unsetflags, p skips the target so that only the arguments after it are treated
            // as flags.
            var p = 0;
            if (sv.IsUnsignedIntegerOnly())
            {
                var val = sv.ToUInt64();
                foreach (USpkComputable item in args.Computables)
                {
                    if (p == 0)
                    {
                        p++;
                        continue;
                    }

                    var flag = item.GetSv(paramStack).ToUInt64();
                    // The accumulated value is threaded through every call, so the flags apply one
                    // after another in argument order.
                    val = UEnumUtils.SetFlag(val, flag, true);
                }

                sv.SetValueUInt64(val);
                stack.SetRetVar(val);
            }
            else
            {
                var val = sv.ToInt64();
                foreach (USpkComputable item in args.Computables)
                {
                    if (p == 0)
                    {
                        p++;
                        continue;
                    }

                    var flag = item.GetSv(paramStack).ToInt64();
                    val = UEnumUtils.SetFlag(val, flag, true);
                }

                sv.SetValueInt64(val);
                stack.SetRetVar(val);
            }
        }
    }

    /// <summary>
    /// setflag(target, flag or array, [set]) takes two or three arguments. It applies a single
    /// flag, or every value of an array, in one direction chosen by the optional third argument.
    /// </summary>
    public class USpkFuncSetFlag : IUFunction
    {
        public USpkFuncSetFlag()
        {
        }

        public string FunctionName => "setflag";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new();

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
            // Only two or three arguments are accepted; any other count reports the error and
            // returns 0.
            if (args.Count != 2 && args.Count != 3)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 or 3 params", FunctionName);
                stack.SetRetVar(0);
                return;
            }

            var sv0 = args[0].GetSv(paramStack);
            var sv1 = args[1].GetSv(paramStack);
            // set defaults to true when the third argument is absent. The short-circuit means
            // args[2] is only evaluated when it exists.
            var set = args.Count < 3 || args[2].GetSv(paramStack).ToBool();
            // When the second argument is an array, each element value is applied in turn in the
            // order GetHash yields them; the keys are ignored.
            if (sv1.Type == USvType.Array)
            {
                var av = sv1.GetArray();
                if (sv0.IsUnsignedIntegerOnly())
                {
                    var val = sv0.ToUInt64();
                    // The accumulated val is threaded through the loop. An empty array leaves the
                    // target unchanged, but that value is still written back and returned.
                    foreach (var item in av.GetHash())
                    {
                        var flag = item.Value.ToUInt64();
                        val = UEnumUtils.SetFlag(val, flag, set);
                    }

                    sv0.SetValueUInt64(val);
                    stack.SetRetVar(val);
                }
                else
                {
                    var val = sv0.ToInt64();
                    foreach (var item in av.GetHash())
                    {
                        var flag = item.Value.ToInt64();
                        val = UEnumUtils.SetFlag(val, flag, set);
                    }

                    sv0.SetValueInt64(val);
                    stack.SetRetVar(val);
                }
            }
            else
            {
                // A scalar second argument is converted to the target's width and applied once.
                if (sv0.IsUnsignedIntegerOnly())
                {
                    var flag = sv1.ToUInt64();
                    var val = sv0.ToUInt64();
                    var rVal = UEnumUtils.SetFlag(val, flag, set);
                    sv0.SetValueUInt64(rVal);
                    stack.SetRetVar(rVal);
                }
                else
                {
                    var flag = sv1.ToInt64();
                    var val = sv0.ToInt64();
                    var rVal = UEnumUtils.SetFlag(val, flag, set);
                    sv0.SetValueInt64(rVal);
                    stack.SetRetVar(rVal);
                }
            }
        }
    }

    /// <summary>
    /// hasflagany(value, flag, ...) returns true as soon as any one of the flags after the first
    /// argument is present in the value.
    /// </summary>
    public class USpkFuncHasFlagAny : IUFunction
    {
        public USpkFuncHasFlagAny()
        {
        }

        public string FunctionName => "hasflagany";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new();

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
            if (args.Count < 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires at least 2 params", FunctionName);
                stack.SetRetVar(0);
                return;
            }

            var sv = args[0].GetSv(paramStack);
            // p skips args[0], the value being tested, so only the later arguments are treated as
            // flags.
            var p = 0;
            foreach (USpkComputable item in args.Computables)
            {
                if (p == 0)
                {
                    p++;
                    continue;
                }

                // The unsigned check and conversion of sv are repeated on every pass. sv is not
                // changed here, so each pass picks the same path.
                if (sv.IsUnsignedIntegerOnly())
                {
                    var val = sv.ToUInt64();
                    var flag = item.GetSv(paramStack).ToUInt64();
                    var hasFlag = UEnumUtils.HasFlag(val, flag);
                    // A missing flag moves on to the next one. The first flag that is present
                    // returns true, and the remaining arguments are never evaluated.
                    if (!hasFlag)
                        continue;

                    stack.SetRetVar(true);
                    return;
                }
                else
                {
                    var val = sv.ToInt64();
                    var flag = item.GetSv(paramStack).ToInt64();
                    var hasFlag = UEnumUtils.HasFlag(val, flag);
                    if (!hasFlag)
                        continue;

                    stack.SetRetVar(true);
                    return;
                }
            }

            // Reached only when no flag argument was present in the value.
            stack.SetRetVar(false);
        }
    }

    /// <summary>
    /// hasflag(value, flag or array) takes exactly two arguments. With an array it requires every
    /// listed flag to be present.
    /// </summary>
    public class USpkFuncHasFlag : IUFunction
    {
        public USpkFuncHasFlag() { }

        public string FunctionName => "hasflag";

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => new();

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
            if (args.Count != 2)
            {
                stack.Handler.ThrowException(UError.FunctionWrongParamCount, "%s() requires 2 params", FunctionName);
                stack.SetRetVar(0);
                return;
            }

            var sv0 = args[0].GetSv(paramStack);
            var sv1 = args[1].GetSv(paramStack);
            // With an array, every element value must pass HasFlag. An empty array never enters
            // the loop and so returns true.
            if (sv1.Type == USvType.Array)
            {
                var av = sv1.GetArray();
                foreach (var item in av.GetHash())
                {
                    if (sv0.IsUnsignedIntegerOnly())
                    {
                        var val = sv0.ToUInt64();
                        var flag = item.Value.ToUInt64();
                        var hasFlag = UEnumUtils.HasFlag(val, flag);
                        // A present flag continues the loop; the first missing one returns false
                        // immediately.
                        if (hasFlag)
                            continue;

                        stack.SetRetVar(false);
                        return;
                    }
                    else
                    {
                        var val = sv0.ToInt64();
                        var flag = item.Value.ToInt64();
                        var hasFlag = UEnumUtils.HasFlag(val, flag);
                        if (hasFlag)
                            continue;

                        stack.SetRetVar(false);
                        return;
                    }
                }

                stack.SetRetVar(true);
            }
            else
            {
                // A scalar flag is tested once, at the width chosen by the value being tested.
                if (sv0.IsUnsignedIntegerOnly())
                {
                    var val = sv0.ToUInt64();
                    var flag = sv1.ToUInt64();
                    var hasFlag = UEnumUtils.HasFlag(val, flag);
                    stack.SetRetVar(hasFlag);
                }
                else
                {
                    var val = sv0.ToInt64();
                    var flag = sv1.ToInt64();
                    var hasFlag = UEnumUtils.HasFlag(val, flag);
                    stack.SetRetVar(hasFlag);
                }
            }
        }
    }
}
