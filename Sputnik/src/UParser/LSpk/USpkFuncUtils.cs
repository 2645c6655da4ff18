/*
 * Wraps native delegates, reflected methods and statement lists as IUFunction objects, and runs or
 * describes any IUFunction. Execute clears the return slot on the result stack, runs the function,
 * reads the slot, then clears it again. GetInfo turns a function's name, state, declared arguments
 * and set flags into a map, adding keys only for facts that hold. The four nested classes differ
 * only in FunctionExecute: one runs a statement list, one calls a delegate with the evaluated
 * arguments, and two call a delegate or a reflected method on the class instance found in the
 * '@this' local. Each reports IsFunction as true, a freshly built argument description and a new
 * default value for any index.
 */
using System;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.UParser.LSpk.LReflection;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk;

public static class USpkFuncUtils
{
    /// <summary>
    /// Evaluates arguments on, and takes the result from, the same stack. Resetting the return slot
    /// before the call keeps a value left by an earlier call from being read as this call's result;
    /// resetting it after the read leaves the slot empty for whatever runs next.
    /// </summary>
    public static USv Execute(IUFunction func, USpkComputableList args, UStack stack)
    {
        stack.ResetRetVar();
        func.FunctionExecute(args, stack, stack);
        USv tmp = stack.GetRetVar();
        stack.ResetRetVar();
        return tmp;
    }

    /// <summary>
    /// Same sequence as the overload above, except that arguments are evaluated against paramStack
    /// while the return slot is reset, read and reset on stack.
    /// </summary>
    public static USv Execute(IUFunction func, USpkComputableList args, UStack paramStack, UStack stack)
    {
        stack.ResetRetVar();
        func.FunctionExecute(args, paramStack, stack);
        USv tmp = stack.GetRetVar();
        stack.ResetRetVar();
        return tmp;
    }

    /// <summary>
    /// Optional facts such as IsInvalid, IsDisposed, the per-argument IsRef, IsRefResolver, IsKey,
    /// IsVariadic and HasDefault, and every Flag key are written only when true, so a reader must
    /// treat a missing key as false.
    /// </summary>
    public static UAv GetInfo(IUFunction func)
    {
        UAv map = new UAv();
        map.Set("Name", func.FunctionName);
        if (func.IsFunction == false)
        {
            map.Set("IsInvalid", true);
        }
        if (func.IsFunctionDisposed)
        {
            map.Set("IsDisposed", func.IsFunctionDisposed);
        }
        // When the argument base is null or empty the loop is skipped entirely: ArgsBase becomes
        // the empty string and Args is an empty array, whatever the argument count.
        if (!string.IsNullOrEmpty(func.FunctionArgs.Base()))
        {
            map.Set("ArgsBase", func.FunctionArgs.Base());
            UAv args = new UAv();
            for (int i = 0; i < func.FunctionArgs.Count(); i++)
            {
                var arg = func.FunctionArgs.GetArg(i);
                // Each argument becomes its own array-valued USv, pushed in index order so that
                // position i in Args matches GetArg(i).
                USv tmp3 = new USv();
                tmp3.SetValueArray();
                UAv element = tmp3.GetArray();
                element.Set("Name", arg.Name);
                if (arg.IsRef)
                {
                    element.Set("IsRef", arg.IsRef);
                }
                if (arg.IsRefResolver)
                {
                    element.Set("IsRefResolver", arg.IsRefResolver);
                }
                if (arg.IsKey)
                {
                    element.Set("IsKey", arg.IsKey);
                }
                if (arg.IsVariadic)
                {
                    element.Set("IsVariadic", arg.IsVariadic);
                }
                if (arg.HasDefault)
                {
                    element.Set("HasDefault", arg.HasDefault);
                }
                args.Push(tmp3);
            }
            map.Set("Args", args);
        }
        else
        {
            map.Set("ArgsBase", "");
            map.Set("Args", new UAv());
        }
        // Walks every named member of UFunctionFlags; for each member named X other than None that
        // is set on the function, the map gets the key "FlagX" set to true.
        foreach (var flag in UEnumUtils.ToDictionary(typeof(UFunctionFlags)).GetHash())
        {
            // The enum value is read back through ToInt32, so every UFunctionFlags member must fit
            // in an int for this cast to match.
            UFunctionFlags cmp = (UFunctionFlags)flag.Value.ToInt32();
            // None is skipped so it never shows up as a Flag key.
            if (cmp == UFunctionFlags.None) continue;
            if (UEnumUtils.HasFlag(func.FunctionFlags, cmp) == true)
            {
                map.Set("Flag" + flag.Key, true);
            }
        }
        return map;
    }
    
    /// <summary>
    /// The overloads without a name produce functions whose FunctionName is the empty string, and
    /// those without flags use UFunctionFlags.None.
    /// </summary>
    public static IUFunction GenerateFunction(string name, USpkComputableList decls) => new GeneratedFunction(name, decls);
    public static IUFunction GenerateFunction(USpkComputableList decls) => new GeneratedFunction(decls);
    public static IUFunction GenerateFunction(USpkComputableList decls, UFunctionFlags flags) 
        => new GeneratedFunction(decls, flags);

    public static IUFunction GenerateFunction(string name, USpkComputableList decls, UFunctionFlags flags)
        => new GeneratedFunction(name, decls, flags);

    /// <summary>
    /// The delegate receives only the evaluated argument values, with no access to either stack.
    /// </summary>
    public static IUFunction GenerateRedirectFunction(string name, Func<USv[], USv> func)
        => new GeneratedRedirectFunction(name, func);
    public static IUFunction GenerateRedirectFunction(Func<USv[], USv> func)
        => new GeneratedRedirectFunction(func);
    public static IUFunction GenerateRedirectFunction(Func<USv[], USv> func, UFunctionFlags flags) 
        => new GeneratedRedirectFunction(func, flags);
    public static IUFunction GenerateRedirectFunction(string name, Func<USv[], USv> func, UFunctionFlags flags)
        => new GeneratedRedirectFunction(name, func, flags);

    public static IUFunction GenerateClassFunction(string name, Func<USpkClassInstance, USv[], USv> func)
        => new GeneratedClassFunction(name, func);
    public static IUFunction GenerateClassFunction(Func<USpkClassInstance, USv[], USv> func)
        => new GeneratedClassFunction(func);
    public static IUFunction GenerateClassFunction(Func<USpkClassInstance, USv[], USv> func, UFunctionFlags flags) 
        => new GeneratedClassFunction(func, flags);
    public static IUFunction GenerateClassFunction(string name, Func<USpkClassInstance, USv[], USv> func, UFunctionFlags flags)
        => new GeneratedClassFunction(name, func, flags);

    /// <summary>
    /// Takes its name from the reflected method and uses UFunctionFlags.None, since it calls the
    /// flagless constructor.
    /// </summary>
    public static IUFunction GenerateClassFunction<T>(UReflectionMethod<T> func) => new GeneratedClassReflectedFunction<T>(func);
    
    /// <summary>
    /// Runs a stored statement list on the result stack; the args and paramStack passed in are
    /// ignored, and the return slot holds whatever the statements themselves set.
    /// </summary>
    public class GeneratedFunction : IUFunction
    {
        private readonly string _name;
        private readonly USpkComputableList _decls;
        private readonly UFunctionFlags _flags;

        public GeneratedFunction(USpkComputableList decls)
        {
            _name = "";
            _decls = decls;
            _flags = UFunctionFlags.None;
        }
        
        public GeneratedFunction(USpkComputableList decls, UFunctionFlags flags)
        {
            _name = "";
            _decls = decls;
            _flags = flags;
        }

        public GeneratedFunction(string name, USpkComputableList decls)
        {
            _name = name;
            _decls = decls;
            _flags = UFunctionFlags.None;
        }
        
        public GeneratedFunction(string name, USpkComputableList decls, UFunctionFlags flags)
        {
            _name = name;
            _decls = decls;
            _flags = flags;
        }

        public string FunctionName => _name;
        /// <summary>
        /// Always true, so GetInfo never adds IsInvalid for a generated function.
        /// </summary>
        public bool IsFunction => true;
        /// <summary>
        /// A new USpkFunctionArgs is built on every access rather than stored, so each caller gets
        /// its own instance.
        /// </summary>
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => _flags;
        /// <summary>
        /// The setter is public, so code outside FunctionDispose can also set or clear this flag.
        /// </summary>
        public bool IsFunctionDisposed { get; set; }
        /// <summary>
        /// Disposal only sets the flag; a repeat call returns at once and nothing else is released.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        /// <summary>
        /// Every index yields a new default USv, whatever the stacks hold.
        /// </summary>
        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Runs on stack rather than paramStack, so the statements see the caller's result
            // stack.
            stack.Spk.Execute(stack, _decls);
        }
    }
    
    /// <summary>
    /// Adapts a plain delegate over argument values into an IUFunction.
    /// </summary>
    public class GeneratedRedirectFunction : IUFunction
    {
        private readonly string _name;
        private readonly Func<USv[], USv> _func;
        private readonly UFunctionFlags _flags;

        public GeneratedRedirectFunction(Func<USv[], USv> func)
        {
            _name = "";
            _func = func;
            _flags = UFunctionFlags.None;
        }
        
        public GeneratedRedirectFunction(Func<USv[], USv> func, UFunctionFlags flags)
        {
            _name = "";
            _func = func;
            _flags = flags;
        }

        public GeneratedRedirectFunction(string name, Func<USv[], USv> func)
        {
            _name = name;
            _func = func;
            _flags = UFunctionFlags.None;
        }
        
        public GeneratedRedirectFunction(string name, Func<USv[], USv> func, UFunctionFlags flags)
        {
            _name = name;
            _func = func;
            _flags = flags;
        }

        public string FunctionName => _name;
        public bool IsFunction => true;
        /// <summary>
        /// A new USpkFunctionArgs is built on every access rather than stored.
        /// </summary>
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => _flags;
        public bool IsFunctionDisposed { get; set; }
        /// <summary>
        /// Disposal only sets the flag, and a repeat call returns at once.
        /// </summary>
        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }
        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // Arguments are evaluated against paramStack and the result is stored on stack. An
            // exception from the delegate propagates to USpk.CallFunction, which raises it as a
            // script exception.
            USv ret = _func(args.ToSvArray(paramStack));
            stack.SetRetVar(ret);
        }
    }
    
    public class GeneratedClassFunction : IUFunction
    {
        private readonly string _name;
        private readonly Func<USpkClassInstance, USv[], USv> _func;
        private readonly UFunctionFlags _flags;

        public GeneratedClassFunction(Func<USpkClassInstance, USv[], USv> func)
        {
            _name = "";
            _func = func;
            _flags = UFunctionFlags.None;
        }
        
        public GeneratedClassFunction(Func<USpkClassInstance, USv[], USv> func, UFunctionFlags flags)
        {
            _name = "";
            _func = func;
            _flags = flags;
        }

        public GeneratedClassFunction(string name, Func<USpkClassInstance, USv[], USv> func)
        {
            _name = name;
            _func = func;
            _flags = UFunctionFlags.None;
        }
        
        public GeneratedClassFunction(string name, Func<USpkClassInstance, USv[], USv> func, UFunctionFlags flags)
        {
            _name = name;
            _func = func;
            _flags = flags;
        }

        public string FunctionName => _name;
        /// <summary>
        /// Always true, so GetInfo never adds IsInvalid for these functions.
        /// </summary>
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => _flags;
        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            // The instance is looked up on stack, the result stack, not on paramStack.
            USv tmp = UVariableTable.GetSvLocal("@this", stack);
            USpkClassInstance instance = tmp.GetObject<USpkClassInstance>();
            if (instance is null || instance.IsClass() == false)
            {
                // Without a valid '@this' instance the delegate never runs and the call ends with
                // an empty return slot.
                stack.ResetRetVar();
                return;
            }
            // An exception already pending on the instance's stack is not this call's (e.g. one a
            // generator's arguments raised, still to be handed to its consumer) and stays there.
            UStack own = instance.GetStack();
            // Taken before the call. For example, if own already held an exception, pending is
            // true and the transfer below is skipped, so that exception stays on own.
            bool pending = own != null && own.Handler.ExceptionTriggered;
            USv ret = _func(instance, args.ToSvArray(paramStack));
            stack.SetRetVar(ret);
            // Native methods raise their errors on the instance's own stack; they are moved to the
            // calling stack so the caller's try/catch (or the uncaught report) sees them.
            if (own != null && own != stack && !pending && own.Handler.ExceptionTriggered)
            {
                // If the caller already has an exception of its own, that one is kept and the
                // instance's is dropped; either way own is reset, so the instance's stack ends
                // with none. When own is stack itself, nothing needs moving and this block does
                // not run.
                if (!stack.Handler.ExceptionTriggered)
                    stack.TakeException(own);
                own.Handler.ResetException();
            }
        }
    }
    
    /// <summary>
    /// Like GeneratedClassFunction, but calls a reflected method and moves no exception from the
    /// instance's stack to the caller's.
    /// </summary>
    public class GeneratedClassReflectedFunction<T> : IUFunction
    {
        private readonly string _name;
        private readonly UReflectionMethod<T> _func;
        private readonly UFunctionFlags _flags;
        
        public GeneratedClassReflectedFunction(UReflectionMethod<T> func)
        {
            _name = func.Name;
            _func = func;
            _flags = UFunctionFlags.None;
        }
        
        /// <summary>
        /// The factory methods above use only the flagless constructor, so this one is reached only
        /// by direct construction.
        /// </summary>
        public GeneratedClassReflectedFunction(UReflectionMethod<T> func, UFunctionFlags flags)
        {
            _name = func.Name;
            _func = func;
            _flags = flags;
        }

        public string FunctionName => _name;
        /// <summary>
        /// Always true, so GetInfo never adds IsInvalid for these functions.
        /// </summary>
        public bool IsFunction => true;
        public USpkFunctionArgs FunctionArgs => new USpkFunctionArgs();
        public UFunctionFlags FunctionFlags => _flags;
        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed) return;
            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            USv tmp = UVariableTable.GetSvLocal("@this", stack);
            USpkClassInstance instance = tmp.GetObject<USpkClassInstance>();
            // Same guard as the delegate variant: without a valid '@this' instance the return slot
            // is left empty and the method is not called.
            if (instance is null || instance.IsClass() == false)
            {
                stack.ResetRetVar();
                return;
            }
            // No exception check surrounds this call, unlike GeneratedClassFunction.
            USv ret = _func.Call(instance, args.ToSvArray(paramStack));
            stack.SetRetVar(ret);
        }
    }
}
