using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Runtime.ConstrainedExecution;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk
{
    public static class USpkClassUtils
    {
        public static UAv GetInfo(USpkClassInstance cls)
        {
            UAv info = new UAv();
            info.Set("Name", cls.Template.CName);
            return info;
        }

        public static UAv GetInfo(IUClass cls)
        {
            UAv info = new UAv();
            info.Set("Name", cls.GetClassName());
            info.Set("Id", cls.GetClassId());

            if (!cls.IsClass())
            {
                info.Set("IsInvalid", true);
            }

            // For a class instance, only the base's name is reported in "Base".
            USpkClassInstance inherited = (cls as USpkClassInstance);

            if (inherited != null)
            {
                info.Set("HasBase", true);
                info.Set("Base", new USv(USpkClassUtils.GetInfo(inherited)));
            }
            else
            {
                info.Set("HasBase", false);
            }

            IUFunctionProvider funcProviderCls = (cls as IUFunctionProvider);

            if (funcProviderCls != null)
            {
                info.Set("HasFuncProvider", true);
                UAv indexes = new UAv();

                IUFunction[] functions = funcProviderCls.ProviderGetFunctions();
                foreach (IUFunction func in functions)
                {
                    indexes.Push(new USv(USpkFuncUtils.GetInfo(func)));
                }

                // The count is stored as a long.
                info.Set("ProvidedFunctionCount", new USv((long)functions.Count()));
                info.Set("ProvidedFunctions", new USv(indexes));
            }
            else
            {
                info.Set("HasFuncProvider", false);
            }

            return info;
        }

        public static USpkClassInstance GetClass(USv sv)
        {
            USpkClassInstance cls = sv.GetObject<USpkClassInstance>();
            return cls;
        }

        public static IUFunction GetClassFunction(USv sv, string name)
        {
            USpkClassInstance cls = sv.GetObject<USpkClassInstance>();

            if (cls == null)
                return null;

            IUFunction func = USpkClassUtils.GetFunction(cls, name);
            return func;
        }

        public static IUFunction GetFunction(IUClass cls, string name)
        {
            if (cls == null)
                return null;

            IUFunctionProvider provFuncCls = (cls as IUFunctionProvider);

            if (provFuncCls == null || !provFuncCls.IsFunctionProvider())
                return null;

            IUFunction func = provFuncCls.ProviderGetFunction(name);

            // A function that is disposed, or no longer reports itself as a function, is treated
            // as absent.
            if (func == null || !func.IsFunction || func.IsFunctionDisposed)
                return null;

            return func;
        }

        /// <summary>
        /// Every public method of the class object whose shape matches the delegate becomes a
        /// script function bound to that object.
        /// </summary>
        public static void AddFuncs(USpkClass cls, UAv renames = null)
        {
            bool alias = (renames != null);

            Type type = typeof(Func<USpkClassInstance, USv[], USv>);
            MethodInfo[] methods = cls.GetType().GetMethods();

            foreach (MethodInfo method in methods)
            {
                if (!UTypeUtils.IsMethodCompatibleWithDelegate(type, method))
                    continue;

                Func<USpkClassInstance, USv[], USv> func
                    = (Func<USpkClassInstance, USv[], USv>)Delegate.CreateDelegate(type, cls, method);

                // Script names are lowercased. Keys in renames must match the method name's exact
                // case, and the new name is lowercased as well.
                string funcName = method.Name.ToLower();

                if (alias && renames.KeyExists(method.Name))
                    funcName = renames.Get(method.Name).ToString().ToLower();

                // An existing entry is deleted first, so a method replaces a function of the same
                // name.
                if (cls.FuncList.KeyExists(funcName))
                    cls.FuncList.Delete(funcName, true);

                IUFunction sFunc = USpkFuncUtils.GenerateClassFunction(funcName, func);
                cls.FuncList.Set(funcName, new USv(new UOv(sFunc)));
            }
        }

        public static bool IsClass(IUClass cls)
        {
            return (cls != null && cls.IsClass());
        }

        public static USv ToSv(IUClass cls)
        {
            return new USv(new UOv(cls));
        }

        public static UOv ToOv(IUClass cls)
        {
            return new UOv(cls);
        }
    }

    public class USpkClassInstance 
        : IUClass
        , IUDisposable
        , IUOverloadsIndex, IUOverloadable
        , IUCastable, IUOperable
        , IUObjSerializable
        , IUComparable
        , IUBitwiseComplement
        , IUNegate
        , IUIsTrue, IUFunction
        , IUIterator, IUCountable, IUBounds
        , IUFunctionProvider 
        , IUArrayAccessor
    {
        #region Constructor

        public USpkClassInstance()
        {
            this.Template = null;
            this.Stack = null;
        }
        #endregion

        #region Generation

        static ulong _uniqueIds = 0;

        public USpkClass Template;
        public ulong Id;
        public UStack Stack;

        private IUFunction _callFunc;

        /// <summary>
        /// Returns the current counter and then increments it, so the first instance gets id 0, the
        /// next 1, and so on.
        /// </summary>
        public static ulong NextUniqueId()
        {
            ulong r = _uniqueIds;
            _uniqueIds++;
            return r;
        }

        public static IUClass New(USpkClass template, UStack stack)
        {
            // The instance gets a fresh stack from the interpreter, so its variables never share a
            // scope with the caller's stack.
            USpkClassInstance cls = new USpkClassInstance();
            cls.FromTemplate(template, stack.Spk.NewStack());
            return cls;
        }

        public void FromTemplate(USpkClass template, UStack stack)
        {
            this.Id       = NextUniqueId();
            this.Stack    = stack;
            this.Template = template;

            USv vThis = new USv(new UOv(this));
            // "@this" is bound by reference to a value wrapping this instance, so class code
            // reaches the instance itself rather than a copy.
            UVariableTable.SetSvLocalRef("@this", vThis, this.Stack);

            stack.Spk.Execute(this.Stack, template.Decls);
        }
        #endregion

        public bool IsClass() 
        { 
            return (this.Template != null && this.Stack != null && !this.IsDisposed); 
        }

        public ulong GetClassId()
        {
            return this.Id;
        }

        public string GetClassName()
        {
            if (this.Template == null)
                return null;

            return this.Template.CName;
        }

        public bool HasInheritedClass(string name)
        {
            return (this.Template != null && this.Template.InheritList.KeyExists(name));
        }

        public UAv GetClassInherited()
        {
            if (this.Template == null)
                return new UAv();

            return this.Template.InheritList;
        }

        public UStack GetStack()
        {
            return Stack;
        }

        public bool SetStack(UStack stack)
        {
            Stack = stack;
            return true;
        }

        public UAv GetLocals()
        {
            if (this.Stack == null)
                return new UAv();

            return this.Stack.GetLocals();
        }

        public bool SetLocals(UAv locals)
        {
            if (this.Stack == null)
                return false;

            this.Stack.SetLocals(locals);
            return true;
        }

        public USv GetLocalVar(string name)
        {
            if (this.Stack == null)
                return new USv();

            return this.Stack.GetLocalVar(name);
        }

        public bool SetLocalVar(string name, USv value)
        {
            if (this.Stack == null)
                return false;

            this.Stack.SetLocalVar(name, value);
            return true;
        }

        public bool SetLocalVar(string name, USv value, UOperationType op)
        {
            if (this.Stack == null)
                return false;

            this.Stack.SetLocalVar(name, value, op);
            return true;
        }

        public void ClassSleep(UStack stack)
        {
            IUFunction func = this.ProviderGetFunction("__sleep");

            if (func != null)
                this.Stack.Spk.CallFunction(func, new USpkComputableList(), this.Stack, this.Stack);
        }

        public void ClassWakeUp(UStack stack)
        {
            if (stack == null)
                return;

            this.Stack.SetSpk(stack.Spk);

            // The return variable carries the class name stored by UnserializeObj. It is read here
            // and reset further down so it is not taken as a function result.
            string _classname = this.Stack.GetRetVar().ToString();
            // An unknown class name falls back to the "incompleteclass" template, so the saved
            // variables are kept even when the class is no longer defined.
            USpkClass cls = stack.Spk.ClassList.KeyExists(_classname)
                ? stack.Spk.ClassList.Get(_classname).GetObject<USpkClass>()
                : stack.Spk.ClassList.Get("incompleteclass").GetObject<USpkClass>();

            if (cls == null)
            {
                stack.Handler.Warning("Class '%s' does not exist!", _classname);
                return;
            }

            // The template is only attached here. Until then an unserialized instance has a stack
            // but no template, so IsClass reports false.
            this.Template = cls;

            USv vThis = new USv(new UOv(this));
            UVariableTable.SetSvLocalRef("@this", vThis, this.Stack);
            // Clears the class name that UnserializeObj left in the return variable before
            // "__wakeup" runs.
            this.Stack.ResetRetVar();

            IUFunction func = this.ProviderGetFunction("__wakeup");

            if (func != null)
                this.Stack.Spk.CallFunction(func, new USpkComputableList(), this.Stack, this.Stack);
        }

        #region IUDisposable

        public bool IsDisposed { get; set; }

        public void Dispose()
        {
            // A second Dispose does nothing, so "__destruct" runs at most once.
            if (this.IsDisposed)
                return;

            // "__destruct" runs before the disposed flag is set and before the stack is disposed,
            // so the destructor can still read the instance's variables.
            IUFunction destruct = this.ProviderGetFunction("__destruct");

            if (destruct != null)
                this.Stack.Spk.CallFunction(destruct, new USpkComputableList(), this.Stack, this.Stack);

            // Once this flag is set, IsClass returns false.
            this.IsDisposed = true;

            this.Stack.Dispose();
        }

        #endregion

        #region IUOverloadsIndex
        public USv this[USv i] 
        { 
            get
            {
                return new USv();
            } 
            set
            {
            }
        }

        public bool OverloadsIndex() 
        {
            return false;
        }
        #endregion

        #region IUOverloadable
        public bool IsOverloaded(UOperationType type)
        {
            return false;
        }

        public USv HandleOverload(UOperationType type, USv value)
        {
            return new USv();
        }

        #endregion

        #region IUCastable

        /// <summary>
        /// The overload name is "__to" plus the lowercased cast type, e.g. UCastType.String looks
        /// for "__tostring".
        /// </summary>
        public bool IsCastable(UCastType castType)
        {
            string name = ("__to" + castType.ToString().ToLower());

            if (this.ProviderHasFunction(name))
                return true;

            // A cast to string is always possible, even without "__tostring", because CastTo has a
            // built-in text form.
            if (castType == UCastType.String)
                return true;

            return false;
        }

        public USv CastTo(UCastType castType)
        {
            string name = ("__to" + castType.ToString().ToLower());
            IUFunction func = this.ProviderGetFunction(name);

            if (func != null)
            {
                this.Stack.Spk.CallFunction(func, new USpkComputableList(), this.Stack, this.Stack);
                USv r = this.Stack.GetRetVar();
                // The result is taken before the return variable is reset, so the caller gets the
                // value and the stack does not keep it.
                this.Stack.ResetRetVar();
                return r;
            }
            else if (castType == UCastType.String)
            {
                // Built-in text form, e.g. a class named point with id 3 gives
                // "{CLASS;point;ID:3}".
                return new USv("{CLASS;" + this.Template.CName + ";ID:" + this.Id.ToString() + "}");
            }

            return new USv();
        }
        #endregion

        #region IUObjSerializable

        public string SerializableNameObj()
        {
            return "Class";
        }

        public string SerializeObj(UStack stack)
        {
            UAv avSerialized = new UAv();
            avSerialized.Set("Name", this.Template.CName);
            // Works on a clone so the live locals keep "@this". "@this" is left out because it
            // points back at the instance itself.
            UAv v = this.Stack.GetLocals().Clone();
            v.Delete("@this", true);
            avSerialized.Set("Vars", new USv(v));
            return avSerialized.Serialize(stack);
        }

        public void UnserializeObj(string data, UStack stack)
        {
            // Only the variables and the name are restored here. The interpreter, "@this" and the
            // template are connected later in ClassWakeUp.
            UAv avSerialized = UAv.Unserialize(data, stack);
            this.Stack = new UStack(avSerialized.Get("Vars").GetArray());
            this.Stack.SetRetVar(avSerialized.Get("Name").ToString(), true);
        }

        #endregion

        #region IUBitwiseComplement

        public bool OverloadsBitwiseComplement()
        {
            if (this.Template == null) return false;
            return this.ProviderHasFunction("__bitwisecomplement");
        }

        public void HandleBitwiseComplement()
        {
            if (this.Template == null || this.Stack == null)
                return;

            IUFunction func = this.ProviderGetFunction("__bitwisecomplement");

            if (func == null || (!func.IsFunction && func.IsFunctionDisposed))
                return;

            this.Stack.ResetRetVar();
            this.Stack.Spk.CallFunction(func, this.Stack, this.Stack);
            USv retVar = this.Stack.GetRetVar();
            this.Stack.ResetRetVar();
        }
        #endregion

        #region IUIsTrue

        public bool OverloadsIsTrue()
        {
            if (this.Template == null) return false;
            return this.ProviderHasFunction("__istrue");
        }

        public bool HandleIsTrue()
        {
            if (this.Template == null || this.Stack == null)
                return false;

            IUFunction func = this.ProviderGetFunction("__istrue");

            if (func == null || (!func.IsFunction && func.IsFunctionDisposed))
                return false;

            // Without an "__istrue" result the return variable stays reset, and ToBool is applied
            // to that.
            this.Stack.ResetRetVar();
            this.Stack.Spk.CallFunction(func, this.Stack, this.Stack);
            USv retVar = this.Stack.GetRetVar();
            this.Stack.ResetRetVar();
            return retVar.ToBool();
        }
        #endregion

        #region IUNegate

        public bool OverloadsNegate()
        {
            if (this.Template == null) return false;
            return this.ProviderHasFunction("__negate");
        }

        public void HandleNegate()
        {
            if (this.Template == null || this.Stack == null)
                return;

            IUFunction func = this.ProviderGetFunction("__negate");

            if (func == null || (!func.IsFunction && func.IsFunctionDisposed))
                return;

            this.Stack.Spk.CallFunction(func, this.Stack, this.Stack);
        }
        #endregion

        #region IUComparable

        public bool IsComparable(UCompareType type)
        {
            if (this.Template == null) return false;
            // Comparison overloads are named "__op" plus the lowercased compare type.
            string name = ("__op" + type.ToString().ToLower());
            return this.ProviderHasFunction(name);
        }

        public USv Compare(UCompareType castType, USv sv)
        {
            if (this.Template == null || this.Stack == null)
                return new USv();

            string name = ("__op" + castType.ToString().ToLower());
            IUFunction func = this.ProviderGetFunction(name);

            if (func == null || (!func.IsFunction && func.IsFunctionDisposed))
                return new USv();

            using (USpkComputableList args = new USpkComputableList())
            {
                args.Add(new USpkSvLink(sv));
                // The return variable is reset before the call, so a value left over from earlier
                // code cannot pass for this call's result.
                this.Stack.ResetRetVar();
                this.Stack.Spk.CallFunction(func, args, this.Stack, this.Stack);
                USv retVar = this.Stack.GetRetVar();
                this.Stack.ResetRetVar();
                // The overload's exception lands on this instance's stack; the operation stops and
                // the statement or call evaluating it takes the exception over.
                if (this.Stack.Handler.ExceptionTriggered)
                {
                    throw new USpkUnwind(this.Stack);
                }
                return retVar;
            }
        }
        #endregion

        #region IUOperable

        public bool IsOperable(UOperationType opType)
        {
            if (this.Template == null) return false;
            string name = ("__op" + opType.ToString().ToLower());
            return this.ProviderHasFunction(name);
        }

        public USv Operate(UOperationType opType, USv value, bool modifySelf)
        {
            if (this.Template == null || this.Stack == null)
                return new USv();

            string name = ("__op" + opType.ToString().ToLower());
            IUFunction func = this.ProviderGetFunction(name);

            if (func == null || (!func.IsFunction && func.IsFunctionDisposed))
                return new USv();

            // The argument list is disposed when the call finishes.
            using (USpkComputableList args = new USpkComputableList())
            {
                // The overload receives two arguments in this order: the other operand, then a
                // boolean that says whether the instance should change itself.
                args.Add(new USpkSvLink(value));
                args.Add(new USpkSvLink(new USv(modifySelf)));

                this.Stack.ResetRetVar();
                this.Stack.Spk.CallFunction(func, args, this.Stack, this.Stack);
                USv retVar = this.Stack.GetRetVar();
                this.Stack.ResetRetVar();
                // The overload's exception lands on this instance's stack; the operation stops and
                // the statement or call evaluating it takes the exception over.
                if (this.Stack.Handler.ExceptionTriggered)
                {
                    throw new USpkUnwind(this.Stack);
                }
                return retVar;
            }
        }
        #endregion

        #region IUIterator

        public bool IsIterator()
        {
            return false;
        }

        public USv IteratorKey()
        {
            return new USv();
        }

        public bool IteratorValid()
        {
            return false;
        }

        public USv IteratorNext()
        {
            return new USv();
        }

        public void IteratorRewind()
        {
        }

        /// <summary>
        /// With useKeys the key is read before IteratorNext, because IteratorNext moves the
        /// iterator on. Values are cloned so the array does not share them with the iterator.
        /// </summary>
        public UAv IteratorToArray(bool rewind = true, bool useKeys = false)
        {
            UAv arr = new UAv();

            if (rewind)
                this.IteratorRewind();

            while (this.IteratorValid())
            {
                if (useKeys)
                {
                    string key = this.IteratorKey().ToString();
                    USv value = this.IteratorNext();
                    arr.Set(key, value.Clone());
                }
                else
                {
                    USv value = this.IteratorNext();
                    arr.Push(value.Clone());
                }
            }

            return arr;
        }
        #endregion

        #region IUCountable

        public bool IsCountable()
        {
            return this.ProviderHasFunction("__count");
        }

        public long Count()
        {
            IUFunction func = this.ProviderGetFunction("__count");
            this.Stack.Spk.CallFunction(func, new USpkComputableList(), this.Stack, this.Stack);
            long r = this.Stack.GetRetVar().ToInt64();
            return r;
        }
        #endregion

        #region IUBounds

        public bool HasLBound()
        {
            return this.ProviderHasFunction("__lbound");
        }

        public bool HasUBound()
        {
            return this.ProviderHasFunction("__ubound");
        }

        public long LBound()
        {
            IUFunction func = this.ProviderGetFunction("__lbound");
            this.Stack.Spk.CallFunction(func, new USpkComputableList(), this.Stack, this.Stack);
            long r = this.Stack.GetRetVar().ToInt64();
            return r;
        }

        public long UBound()
        {
            IUFunction func = this.ProviderGetFunction("__ubound");
            this.Stack.Spk.CallFunction(func, new USpkComputableList(), this.Stack, this.Stack);
            long r = this.Stack.GetRetVar().ToInt64();
            return r;
        }

        #endregion

        #region IUFunction
        /// <summary>
        /// Calling an instance as a function goes to the class's "__invoke" method.
        /// </summary>
        public string FunctionName { get { return "__invoke"; } }

        public bool IsFunction
        {
            get
            {
                // The "__invoke" lookup is cached and fetched again whenever the cached function
                // is missing or has stopped being a function. The other IUFunction members below
                // follow the same rule.
                if (this._callFunc == null || !this._callFunc.IsFunction)
                {
                    this._callFunc = this.Template.FuncList.Get(this.FunctionName).GetObject<IUFunction>();
                }
                return (this._callFunc != null);
            }
        }
        public USpkFunctionArgs FunctionArgs
        {
            get
            {
                if (this._callFunc == null || !this._callFunc.IsFunction)
                {
                    this._callFunc = this.Template.FuncList.Get(this.FunctionName).GetObject<IUFunction>();
                }
                if (this._callFunc != null)
                {
                    return this._callFunc.FunctionArgs;
                }
                return null;
            }
        }

        public UFunctionFlags FunctionFlags
        {
            get
            {
                if (this._callFunc == null || !this._callFunc.IsFunction)
                {
                    this._callFunc = this.Template.FuncList.Get(this.FunctionName).GetObject<IUFunction>();
                }
                if (this._callFunc != null)
                {
                    return this._callFunc.FunctionFlags;
                }
                return UFunctionFlags.None;
            }
        }

        public bool IsFunctionDisposed { get; set; }

        /// <summary>
        /// The flag is set before Dispose is called, so a repeated FunctionDispose returns at once.
        /// </summary>
        public void FunctionDispose()
        {
            if (this.IsFunctionDisposed) return;

            this.IsFunctionDisposed = true;
            this.Dispose();
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            if (this._callFunc == null || !this._callFunc.IsFunction)
            {
                this._callFunc = this.Template.FuncList.Get(this.FunctionName).GetObject<IUFunction>();
            }

            if (this._callFunc != null)
            {
                return this._callFunc.FunctionGetDefaultArg(index, paramStack, stack);
            }

            return new USv();
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            if (this._callFunc == null || !this._callFunc.IsFunction)
            {
                this._callFunc = this.Template.FuncList.Get(this.FunctionName).GetObject<IUFunction>();
            }

            // Without "__invoke" the call only clears the return variable, so the caller gets an
            // empty result.
            if (this._callFunc == null)
            {
                stack.ResetRetVar();
                return;
            }

            this._callFunc.FunctionExecute(args, paramStack, stack);
        }
        #endregion

        #region IUFunctionProvider
        public bool IsFunctionProvider()
        {
            return true;
        }

        public bool ProviderHasFunction(string name)
        {
            // Function names are looked up as given. AddFuncs stores its names in lower case.
            return (this.Template.FuncList.KeyExists(name));
        }

        /// <summary>
        /// Functions are stored on the template, so adding or deleting one affects every instance
        /// made from that template.
        /// </summary>
        public bool ProviderAddFunction(string name, IUFunction func)
        {
            if (this.Template.FuncList.KeyExists(name))
                this.Template.FuncList.Delete(name, true);

            this.Template.FuncList.Set(name, new USv(new UOv(func)));
            return true;
        }

        public bool ProviderDelFunction(string name)
        {
            if (this.Template.FuncList.KeyExists(name))
                this.Template.FuncList.Delete(name, true);

            return true;
        }

        public IUFunction ProviderGetFunction(string name)
        {
            return (this.Template.FuncList.Get(name).GetObject<IUFunction>());
        }

        public IUFunction[] ProviderGetFunctions()
        {
            // Entries that do not hold a function are filtered out, so the array contains only
            // non-null functions.
            IOrderedEnumerable<KeyValuePair<string, USv>> hash = this.Template.FuncList.GetHash();

            return hash.Select(h => {
                return h.Value.GetObject<IUFunction>();
            }).Where(f => { return (f != null); }).ToArray();
        }
        #endregion

        #region Array Accessor Shim

        public bool HasArrayAccessor()
        {
            // True when the class is named "arrayaccessor" or inherits from it, and the instance
            // has a stack.
            return (this.Stack != null && (this.Template.CName == "arrayaccessor" || this.HasInheritedClass("arrayaccessor")));
        }

        public UAv AccessArray()
        {
            if (this.Stack == null)
                return null;

            // Returns the live locals table, not a copy, so writes through it change the
            // instance's variables.
            return this.Stack.GetLocals();
        }
        #endregion

        #region Conversion Shim
        public USv ToSv()
        {
            return USpkClassUtils.ToSv(this);
        }

        public UOv ToOv()
        {
            return USpkClassUtils.ToOv(this);
        }
        #endregion
    }

    public static class USpkTokenUtils
    {
        /// <summary>
        /// Builds a signature string. An empty list gives null, not an empty string. A variadic
        /// reference param a with a default, followed by b, gives ".&amp;a=,b".
        /// </summary>
        public static string ParamsToString(USpkComputableList args)
        {
            string r = (args.Computables.Length == 0 ? null : "");

            for (int i = 0; i < args.Computables.Length; i++)
            {
                USpkComputable c = args.Computables[i];

                if (c is USpkSv)
                {
                    USpkSv sv = (c as USpkSv);
                    r += sv.ValueLower;
                }
                else if (c is USpkParam)
                {
                    USpkParam param = (c as USpkParam);

                    // Markers always come in the order ".", "&", "*", "@", whatever order the
                    // flags are in.
                    if (param.Variadic)
                        r += ".";
                    if (param.Flags.IndexOf('&') >= 0)
                        r += "&";
                    if (param.Flags.IndexOf('*') >= 0)
                        r += "*";
                    if (param.Flags.IndexOf('@') >= 0)
                        r += "@";

                    r += param.Sv.ValueLower;

                    if (param.HasDefault)
                        r += "=";
                }

                if ((i + 1) < args.Computables.Length)
                {
                    r += ",";
                }
            }

            return r;
        }

        /// <summary>
        /// True only for literal tokens and null, whose value can be known without running code.
        /// Any other token, including null input, gives false.
        /// </summary>
        public static bool IsVariableStatic(USpkComputable token)
        {
            if (token == null)
                return false;


            if (token is USpkBinLiteral) return true;
            if (token is USpkBooleanLiteral) return true;
            if (token is USpkCharLiteral) return true;
            if (token is USpkDecLiteral) return true;
            if (token is USpkFloatLiteral) return true;
            if (token is USpkHexLiteral) return true;
            if (token is USpkNull) return true;
            if (token is USpkOctLiteral) return true;
            if (token is USpkStaticStringLiteral) return true;
            if (token is USpkUBinLiteral) return true;
            if (token is USpkUDecLiteral) return true;
            if (token is USpkUHexLiteral) return true;
            if (token is USpkUOctLiteral) return true;
            if (token is USpkBigDecLiteral) return true;

            return false;
        }
    }
}
