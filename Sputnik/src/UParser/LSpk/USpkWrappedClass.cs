/*
 * Lets host C# code work with one script class instance by calling its methods by name and reading
 * or writing its local and global variables. Calls and global lookups run against the instance's
 * stack from Cls.GetStack(), so script code sees that instance's variables, and variable names are
 * lowercased before use. Function lookups are cached per exact name in _funcCache. Each call gets
 * its own temporary stack, which is disposed when the call returns.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using System;
namespace Sputnik.UParser.LSpk
{
    public class USpkWrappedClass : IUDisposable
    {
        /// <summary>
        /// Maps a name, exactly as passed, to its function object. Keys are not lowercased, so
        /// "Run" and "run" become two entries for the same function.
        /// </summary>
        private readonly UAv _funcCache;
        public USpkWrappedClass(USpk spk, USpkClassInstance cls)
        {
            Spk = spk;
            Cls = cls;
            _funcCache = new UAv();
        }

        public USpk Spk { get; private set; }

        public USpkClassInstance Cls { get; private set; }

        /// <summary>
        /// Returns null when the class has no such function or it is not live; only live functions
        /// are cached, and a cached entry is returned without being checked again.
        /// </summary>
        public IUFunction GetFunc(string funcName)
        {
            if (_funcCache.KeyExists(funcName))
            {
                return _funcCache.Get(funcName).GetObject<IUFunction>();
            }
            var lfuncName = funcName.ToLower();
            var func = USpkClassUtils.GetFunction(Cls, lfuncName);
            if (func != null && func.IsFunction && !func.IsFunctionDisposed)
            {
                _funcCache.Set(funcName, new USv(new UOv(func)));
                return func;
            }
            return null;
        }

        /// <summary>
        /// Returns the function's result, or an empty value when no live function has that name.
        /// Cache hits go through Call(IUFunction), which checks again that the function is live.
        /// </summary>
        public USv Call(string funcName, params object[] args)
        {
            if (_funcCache.KeyExists(funcName))
            {
                return Call(_funcCache.Get(funcName).GetObject<IUFunction>(), args);
            }
            var lfuncName = funcName.ToLower();
            var func = USpkClassUtils.GetFunction(Cls, lfuncName);
            if (func != null && func.IsFunction && !func.IsFunctionDisposed)
            {
                _funcCache.Set(funcName, new USv(new UOv(func)));
                var ret = Call(func, args);
                return ret;
            }
            return new USv();
        }

        /// <summary>
        /// The arguments are wrapped in a computable list. The function runs with the instance
        /// stack as context and a fresh stack for its result, which is read and then reset before
        /// both the list and the stack are disposed.
        /// </summary>
        public USv Call(IUFunction func, params object[] args)
        {
            if (func != null && func.IsFunction && !func.IsFunctionDisposed)
            {
                using (var info = new USpkComputableList(args))
                {
                    using (var stack = Spk.NewStack())
                    {
                        stack.ResetRetVar();
                        Spk.CallFunction(func, info, Cls.GetStack(), stack);
                        var ret = stack.GetRetVar();
                        stack.ResetRetVar();
                        return ret;
                    }
                }
            }
            return new USv();
        }
        public USv Call(USpkWrappedFunction wrappedFunc, params object[] args)
        {
            return Call(wrappedFunc.Func, args);
        }
        public USv GetGlobalVar(string name)
        {
            var gname = name.ToLower();
            return UVariableTable.GetSvGlobal(gname, Cls.GetStack());
        }

        /// <summary>
        /// This overload and the one taking an operator also store the value as an instance local
        /// of the same name; the UAv, UOv and object overloads set only the global.
        /// </summary>
        public void SetGlobalVar(string name, USv value)
        {
            var gname = name.ToLower();
            Cls.SetLocalVar(gname, value);
            UVariableTable.SetSvGlobal(gname, value, UOperationType.Eq, Cls.GetStack());
        }
        public void SetGlobalVar(string name, USv value, UOperationType op)
        {
            var gname = name.ToLower();
            Cls.SetLocalVar(gname, value);
            UVariableTable.SetSvGlobal(gname, value, op, Cls.GetStack());
        }

        public void SetGlobalVar(string name, UAv value)
        {
            var gname = name.ToLower();
            UVariableTable.SetSvGlobal(gname, new USv(value), UOperationType.Eq, Cls.GetStack());
        }
        public void SetGlobalVar(string name, UAv value, UOperationType op)
        {
            var gname = name.ToLower();
            UVariableTable.SetSvGlobal(gname, new USv(value), op, Cls.GetStack());
        }

        public void SetGlobalVar(string name, UOv value)
        {
            var gname = name.ToLower();
            UVariableTable.SetSvGlobal(gname, new USv(value), UOperationType.Eq, Cls.GetStack());
        }
        public void SetGlobalVar(string name, UOv value, UOperationType op)
        {
            var gname = name.ToLower();
            UVariableTable.SetSvGlobal(gname, new USv(value), op, Cls.GetStack());
        }

        public void SetGlobalVar(string name, object value)
        {
            var gname = name.ToLower();
            UVariableTable.SetSvGlobal(gname, new USv(value), UOperationType.Eq, Cls.GetStack());
        }
        public void SetGlobalVar(string name, object value, UOperationType op)
        {
            var gname = name.ToLower();
            UVariableTable.SetSvGlobal(gname, new USv(value), op, Cls.GetStack());
        }

        /// <summary>
        /// Reads the instance local under the lowercased name.
        /// </summary>
        public USv GetLocalVar(string name)
        {
            var lname = name.ToLower();
            return Cls.GetLocalVar(lname);
        }

        public void SetLocalVar(string name, USv value)
        {
            var lname = name.ToLower();
            Cls.SetLocalVar(lname, value);
        }
        public void SetLocalVar(string name, USv value, UOperationType op)
        {
            var lname = name.ToLower();
            Cls.SetLocalVar(lname, value, op);
        }

        public void SetLocalVar(string name, UAv value)
        {
            var lname = name.ToLower();
            Cls.SetLocalVar(lname, new USv(value));
        }
        public void SetLocalVar(string name, UAv value, UOperationType op)
        {
            var lname = name.ToLower();
            Cls.SetLocalVar(lname, new USv(value), op);
        }

        public void SetLocalVar(string name, UOv value)
        {
            var lname = name.ToLower();
            Cls.SetLocalVar(lname, new USv(value));
        }
        public void SetLocalVar(string name, UOv value, UOperationType op)
        {
            var lname = name.ToLower();
            Cls.SetLocalVar(lname, new USv(value), op);
        }

        public void SetLocalVar(string name, object value)
        {
            var lname = name.ToLower();
            Cls.SetLocalVar(lname, new USv(value));
        }
        public void SetLocalVar(string name, object value, UOperationType op)
        {
            var lname = name.ToLower();
            Cls.SetLocalVar(lname, new USv(value), op);
        }

        /// <summary>
        /// Passes the instance's Template, as a one-element list, to the engine's AddTokens with a
        /// temporary stack; DelToken does the same with DelTokens.
        /// </summary>
        public void AddToken()
        {
            using (var parameterInfo = new USpkComputableList())
            {
                using (var runStack = Spk.NewStack())
                {
                    parameterInfo.Add(Cls.Template);
                    Spk.AddTokens(parameterInfo, runStack);
                }
            }
        }
        public void DelToken()
        {
            using (var parameterInfo = new USpkComputableList())
            {
                using (var stack = Spk.NewStack())
                {
                    parameterInfo.Add(Cls.Template);
                    Spk.DelTokens(parameterInfo, stack);
                }
            }
        }
        
        public bool IsDisposed { get; set; }
        /// <summary>
        /// Only sets IsDisposed; a second call returns at once.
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
