/*
 * Hosts one Sputnik script interpreter instance. The constructor builds the parser from an
 * embedded grammar, the core function table, the macros and the built-in classes, and some of
 * those classes are themselves parsed and run from embedded script resources. Parsed declarations
 * go through AddTokens, which registers enums, classes and user functions in tables shared by
 * every stack that NewStack links back to this instance. Execute then walks statement lists and
 * obeys the break, continue and return flags left on the stack's handler. CallFunction binds
 * arguments into a fresh stack per call, runs the body, and copies the return value, flow state
 * and any exception back to the caller; fatal parse and core errors print to the console and go
 * through Terminate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using Sputnik.BSNParser.Parser;
using Sputnik.LBinary;
using Sputnik.LDateTime;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LMarshal;
using Sputnik.LMath;
using Sputnik.LThreading;
using Sputnik.LUtils;
using Sputnik.UParser.LSpk.LFunctions;
using Sputnik.UParser.LSpk.LInternalCode.LClasses;
using Sputnik.UParser.LSpk.LMacros;
using Sputnik.UParser.LSpk.UPlugins;

namespace Sputnik.UParser.LSpk{
    public class USpk : IUDisposable, IDisposable, IUCastable{
        /// <summary>
        /// A new key is made for each instance in the constructor, and CastTo prints it as the
        /// instance's string form.
        /// </summary>
        public UKey UniqueId;
        /// <summary>
        /// Packed by UVersionUtils.BuildVersion from the major, minor and patch numbers and the
        /// release type given in the constructor.
        /// </summary>
        public uint Version;
        public UOsCheck.Platform OsType;
        public UPluginList Plugins;
        public UDllStructManager DllStructs;
        /// <summary>
        /// Execute sets this before each statement it runs, whichever thread runs it, so with
        /// several script threads it holds the statement most recently started by any of them; it
        /// is null until the first statement.
        /// </summary>
        public IToken CurrentToken;
        /// <summary>
        /// When false, Terminate returns without exiting unless it is called with force set, so
        /// ShowException and the Throw*Exception methods then print and return to their callers.
        /// </summary>
        public bool AllowTerminate;
        public bool GuiMode;
        public bool InteractiveShellShowNulls;
        public IUConsole Console;
        /// <summary>
        /// These three tables are searched in this order by FindFunction and FunctionExists, so a
        /// core function hides a user or DLL-import function of the same name.
        /// </summary>
        public USpkFuncList CoreFuncList;
        public USpkFuncList UserFuncList;
        public USpkFuncList DllImportFuncs;
        public readonly object VariableLock;
        public readonly UAv GlobalVariables;
        public readonly UAv LocalVariables;
        public readonly UAv ConstVariables;
        public readonly UAv EnumList;
        /// <summary>
        /// Keyed by class name; NewClass(string), FindClass and AddTokens's duplicate check read
        /// this table, while SecretClassList is reachable only through NewSecretClass.
        /// </summary>
        public readonly UAv ClassList;
        public readonly UAv SecretClassList;
        public readonly USpkInternalMacros Macros;
        /// <summary>
        /// GetCurrentThread scans this table for the UThread running on the calling thread;
        /// ThreadLocks holds names that Execute waits on before it starts a statement list.
        /// </summary>
        public readonly UAv Threads;
        public readonly UAv ThreadLocks;
        public readonly UAv Options;
        public readonly UAv SpecialObjects;
        public readonly UAv IncludeOnce;
        public readonly UAv RequireOnce;
        public readonly UStack Stack;
        public readonly UParser<USpkComputable> Parser;
        /// <summary>
        /// While true, AddTokens rejects a user class whose name is listed in ReservedClassNames.
        /// LoadInternalClasses turns the check off so that the internal definitions themselves can
        /// register, and only classes loaded from script resources are added to the reserved list.
        /// </summary>
        public bool CheckReserveClassNames;
        public UAv ReservedClassNames;

        /// <summary>
        /// Static, so every instance in the process shares one encoding setting.
        /// </summary>
        public static Encoding SpkEncoding = Encoding.UTF8;

        public bool IsDisposed{ get; set; }
        /// <summary>
        /// Built from the platform separator, e.g. "./Include/" where the separator is '/' and
        /// ".\Include\" where it is '\'.
        /// </summary>
        public string IncludeFolder => "." + UIo.Path.DirectorySeparatorChar + "Include" + UIo.Path.DirectorySeparatorChar;
        public string NewLine{ get; set; }
        /// <summary>
        /// Starts as the working directory at construction time.
        /// </summary>
        public string ScriptDir{ get; set; }
        /// <summary>
        /// Searched by GetPluginType only after the name templates in PluginNamespaces fail to
        /// resolve through Type.GetType.
        /// </summary>
        public List<Assembly> PluginAssemblies = new List<Assembly>();

        /// <summary>
        /// Assembly-qualified name templates. GetPluginType replaces "%Name" with the requested
        /// plugin name; the first template looks for the bare name and the second looks for it
        /// under the Sputnik namespace.
        /// </summary>
        public List<string> PluginNamespaces = new List<string>(){
            "%Name, Sputnik, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
            "Sputnik.%Name, Sputnik, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"
        };

        public bool IsCompiled{ get; set; }
        /// <summary>
        /// True only when the symbol file and config file sit in the working directory and a
        /// debugger is attached; Terminate then waits for a key so that the console output stays
        /// visible.
        /// </summary>
        public bool IsInDesignMode{ get; private set; }

        /// <summary>
        /// The order of steps matters: AllowTerminate and Console are set before the parser is
        /// initialised so that an init failure can print and exit. Every table, the function lists
        /// and the macros must exist before LoadInternalClasses, because that step parses and
        /// executes script code through AddTokens and Execute.
        /// </summary>
        public USpk(){
            IsInDesignMode = UIo.File.Exists("Sputnik.pdb") && UIo.File.Exists("Sputnik.exe.config") && Debugger.IsAttached;
            IsDisposed = false;
            Version = UVersionUtils.BuildVersion(0, 9, 3, UVersionType.PreAlpha);

            UInit.Init();
            UniqueId = UKey.New();
            NewLine = "\n";
            IsCompiled = false;
            ScriptDir = UEnvironment.GetCurDir();
            // Created while most tables are still unset. NewStack only adds the back-link to this
            // instance.
            Stack = NewStack();
            ReservedClassNames = new UAv();

            OsType = UOsCheck.RunningPlatform();
            Plugins = new UPluginList();
            DllStructs = new UDllStructManager();

            AllowTerminate = true;
            GuiMode = false;
            InteractiveShellShowNulls = true;

            CheckReserveClassNames = true;

            Console = new UConsole();

            // The grammar is loaded from the named embedded resource. AllowTerminate is already
            // true here, so an init failure prints the error and ends the process.
            Parser = new UParser<USpkComputable>("Sputnik.UParser.LSpk.Spk.cgt", this);
            string error;
            if (!Parser.Init(out error)){
                Console.WriteLine("Init error: " + error);
                Terminate();
            }

            CurrentToken = null;
            VariableLock = new object();
            LocalVariables = new UAv();
            GlobalVariables = new UAv();
            ConstVariables = new UAv();
            EnumList = new UAv();
            ClassList = new UAv();
            SecretClassList = new UAv();
            Threads = new UAv();
            ThreadLocks = new UAv();

            CoreFuncList = new USpkFuncList();
            // Only the core table is filled at construction; the user and DLL-import tables start
            // empty and are filled by AddTokens and other callers.
            CoreFuncList.CoreInit(this);
            UserFuncList = new USpkFuncList();
            DllImportFuncs = new USpkFuncList();

            Macros = new USpkInternalMacros();
            Macros.Init(this);

            Options = new UAv();
            SpecialObjects = new UAv();

            IncludeOnce = new UAv();
            RequireOnce = new UAv();

            // Runs last, because loading the script-defined classes needs the parser, the class
            // tables, the function tables and the macros that were all set up above.
            LoadInternalClasses();
            InitSpecialObjects();
        }

        /// <summary>
        /// Safe to call more than once, since IsDisposed makes later calls return at once. Plugins
        /// are destructed first, while the tables they may touch are still alive, and the parser is
        /// disposed after every table.
        /// </summary>
        public void Dispose(){
            if (IsDisposed){
                return;
            }

            Plugins.ClearWithDestruct(this);
            DllStructs.Dispose();
            CoreFuncList.Clear();
            UserFuncList.Clear();
            DllImportFuncs.Clear();
            GlobalVariables.Dispose();
            LocalVariables.Dispose();
            ConstVariables.Dispose();
            EnumList.Dispose();
            ClassList.Dispose();
            SecretClassList.Dispose();
            Macros.Dispose();
            Threads.Dispose();
            ThreadLocks.Dispose();
            Options.Dispose();
            SpecialObjects.Dispose();
            IncludeOnce.Dispose();
            RequireOnce.Dispose();
            Parser.Dispose();
            PluginAssemblies.Clear();
            PluginNamespaces.Clear();
            IsDisposed = true;
        }

        public void InitSpecialObjects(){
        }

        /// <summary>
        /// Environment.Exit ends the whole process, not only the running script, and iCode becomes
        /// the process exit code. Passing force bypasses AllowTerminate; in design mode the method
        /// first waits for a key press.
        /// </summary>
        public void Terminate(int iCode = 0, bool force = false){
            if (!force && !AllowTerminate){
                return;
            }

            if (IsInDesignMode){
                Console.ReadKey();
            }

            Environment.Exit(iCode);
        }

        /// <summary>
        /// Every stack must be linked back to this instance through SetSpk, because the rest of
        /// this class reaches the shared tables through stack.Spk.
        /// </summary>
        public UStack NewStack(){
            UStack vStack = new UStack();
            vStack.SetSpk(this);
            return vStack;
        }

        /// <summary>
        /// Same as the overload above, but the new stack starts with the given table as its locals.
        /// </summary>
        public UStack NewStack(UAv locals){
            UStack vStack = new UStack(locals);
            vStack.SetSpk(this);
            return vStack;
        }

        /// <summary>
        /// The class is looked up by exact key in the ClassList of stack.Spk. A missing or
        /// non-class entry raises ClassNotDefined (when throwErrors is set), clears the stack's
        /// return value and yields null; otherwise the overload that runs the constructor does the
        /// work.
        /// </summary>
        public IUClass NewClass(string clsName, UStack stack, USpkComputableList constructorArgs = null,
            bool throwErrors = true){
            if (!stack.Spk.ClassList.KeyExists(clsName)){
                if (throwErrors){
                    stack.Handler.ThrowException(UError.ClassNotDefined, "Class '%s' does not exist", clsName);
                }

                stack.ResetRetVar();
                return null;
            }

            USpkClass cCore;
            cCore = stack.Spk.ClassList.Get(clsName).GetObject<USpkClass>();
            if (cCore == null){
                if (throwErrors){
                    stack.Handler.ThrowException(UError.ClassNotDefined, "Class '%s' is corrupted!", clsName);
                }

                stack.ResetRetVar();
                return null;
            }

            IUClass rClass = NewClass(cCore, stack, constructorArgs);
            return rClass;
        }

        public IUClass NewClass(USpkClass clsCore, UStack stack, USpkComputableList constructorArgs = null,
            bool throwErrors = true){
            IUClass rClass = USpkClassInstance.New(clsCore, stack);
            if (rClass == null){
                if (throwErrors){
                    stack.Handler.ThrowException(UError.ClassNotDefined, "Failed to create new instance of Class '%s'!",
                        clsCore.CName);
                }

                stack.ResetRetVar();
                return null;
            }
            else{
                IUFunction constructor = USpkClassUtils.GetFunction(rClass, "__construct");
                if (constructor != null){
                    if (constructorArgs != null){
                        stack.Spk.CallFunction(constructor, constructorArgs, rClass.GetStack(), stack);
                    }
                    else{
                        // Without constructor arguments an empty list is passed, so parameters
                        // with defaults get their defaults and the others get empty values; the
                        // list is disposed once the call returns.
                        using (USpkComputableList list = new USpkComputableList()){
                            stack.Spk.CallFunction(constructor, list, rClass.GetStack(), stack);
                        }
                    }
                }

                stack.SetRetVar(rClass);
                return rClass;
            }
        }

        /// <summary>
        /// The arguments are wrapped in a temporary list that is disposed after the instance is
        /// built; the constructor receives them in the given order. The next two overloads do the
        /// same for a list and for a script array.
        /// </summary>
        public IUClass NewClass(USpkClass clsCore, UStack stack, params object[] args){
            using (USpkComputableList list = new USpkComputableList(args)){
                return NewClass(clsCore, stack, list);
            }
        }

        public IUClass NewClass(USpkClass clsCore, UStack stack, IList<object> args){
            using (USpkComputableList list = new USpkComputableList(args)){
                return NewClass(clsCore, stack, list);
            }
        }

        public IUClass NewClass(USpkClass clsCore, UStack stack, UAv args){
            using (USpkComputableList list = new USpkComputableList(args)){
                return NewClass(clsCore, stack, list);
            }
        }

        /// <summary>
        /// Same as NewClass(string) but searches SecretClassList, and it always reports a missing
        /// or corrupted class as a script exception.
        /// </summary>
        public IUClass NewSecretClass(string clsName, UStack stack, USpkComputableList constructorArgs = null){
            if (!stack.Spk.SecretClassList.KeyExists(clsName)){
                stack.Handler.ThrowException(UError.ClassNotDefined, "Class '%s' does not exist", clsName);
                stack.ResetRetVar();
                return null;
            }

            USpkClass cCore;
            cCore = stack.Spk.SecretClassList.Get(clsName).GetObject<USpkClass>();
            if (cCore == null){
                stack.Handler.ThrowException(UError.ClassNotDefined, "Class '%s' is corrupted!", clsName);
                stack.ResetRetVar();
                return null;
            }

            IUClass rClass = NewClass(cCore, stack, constructorArgs);
            return rClass;
        }

        public void SetupArgs(string[] args){
            using (UStack stack = this.NewStack()){
                UVariableTable.SetSvGlobalRef("@argv", new USv(), stack);
                USv argv = UVariableTable.GetSvGlobal("@argv", stack);
                argv.SetValueArray();
                UAv avArgv = argv.GetArray();
                if (args != null && args.Length > 0){
                    foreach (string arg in args){
                        avArgv.Push(new USv(arg));
                    }
                }

                UVariableTable.SetSvGlobalRef("@argc", new USv(avArgv.Count), stack);
            }
        }

        public UThread GetCurrentThread(){
            // Entries that are not UThread objects are skipped; null means the caller is not a
            // script-managed thread.
            // Every running script thread asks this on each statement list while others may add or
            // remove threads, so the table is read under its own monitor (as the thread functions
            // change it).
            System.Collections.Generic.KeyValuePair<string, USv>[] entries;
            lock (Threads){
                entries = Threads.GetHash().ToArray();
            }

            // Only UThread entries are tested; if more than one reports the current thread, the
            // first in table order is returned.
            var enu = from c in entries.Select(c => c.Value.GetObject<UThread>()) where c != null select c;
            UThread th = enu.FirstOrDefault(c => c.IsCurrentThread());
            return th;
        }

        /// <summary>
        /// Uses the tables of stack.Spk and matches the name exactly as passed;
        /// CallFunction(string, ...) lowercases the name before it gets here.
        /// </summary>
        public IUFunction FindFunction(string name, UStack stack){
            IUFunction func = stack.Spk.CoreFuncList.Find(name) ?? stack.Spk.UserFuncList.Find(name) ??
                              stack.Spk.DllImportFuncs.Find(name);
            return func;
        }

        /// <summary>
        /// Only ClassList is searched, so classes registered as secret are not found here.
        /// </summary>
        public USpkClass FindClass(string clsName, UStack stack){
            var res = stack.Spk.ClassList.Get(clsName).GetObject<USpkClass>();
            return res;
        }

        /// <summary>
        /// The first group is defined by embedded script resources and marked reserved; the second
        /// group are host-implemented classes stored directly and never reserved. "Generator" is
        /// loaded both ways: the script version goes into ClassList and the host version into
        /// SecretClassList.
        /// </summary>
        public void LoadInternalClasses(){
            CheckReserveClassNames = false;

            LoadInternalClass("Exception");
            LoadInternalClass("StdClass");
            LoadInternalClass("IncompleteClass");
            LoadInternalClass("ArrayAccessor");
            LoadInternalClass("JsonSerializable");
            LoadInternalClass("SpkCompiler");
            LoadInternalClass("Generator");

            LoadInternalClass("BinHex", new USpkClassBinHex());
            LoadInternalClass("ByteBuffer", new USpkClassByteBuffer());
            LoadInternalClass("StringBuilder", new USpkClassStringBuilder());
            LoadInternalClass("Point", new USpkClassPoint());
            LoadInternalClass("Pointf", new USpkClassPointf());
            LoadInternalClass("Rect", new USpkClassRect());
            LoadInternalClass("Rectf", new USpkClassRectf());
            LoadInternalClass("BigInt", new USpkClassBigInt());
            LoadInternalClass("Bitmap", new USpkClassBitmap());
            LoadInternalClass("Generator", new USpkClassGenerator(), true);

            CheckReserveClassNames = true;
        }

        /// <summary>
        /// The key is lowercased and any existing entry under it is overwritten.
        /// </summary>
        public void LoadInternalClass(string s, USpkClass cls){
            string sLower = s.ToLower();
            ClassList.Set(sLower, new USv(new UOv(cls)));
        }

        /// <summary>
        /// The secret flag only chooses which table receives the class; the lowercased key and the
        /// overwrite rule are the same as above.
        /// </summary>
        public void LoadInternalClass(string s, USpkClass cls, bool secret){
            string sLower = s.ToLower();
            if (secret){
                SecretClassList.Set(sLower, new USv(new UOv(cls)));
            }
            else{
                ClassList.Set(sLower, new USv(new UOv(cls)));
            }
        }

        /// <summary>
        /// Returns an already loaded class without parsing again. Otherwise it runs the resource
        /// "LClasses.&lt;s&gt;.spk", which must register a class under the lowercased name; that
        /// name is then reserved. If nothing was registered, a core exception prints and
        /// terminates, and null is returned only when termination is suppressed.
        /// </summary>
        public USpkClass LoadInternalClass(string s){
            string sLower = s.ToLower();
            if (ClassList.KeyExists(sLower)){
                return ClassList.Get(sLower).GetObject<USpkClass>();
            }

            AddInternalCode("LClasses." + s + ".spk");

            if (ClassList.KeyExists(sLower)){
                ReservedClassNames.Set(sLower, true);
                return ClassList.Get(sLower).GetObject<USpkClass>();
            }

            string error = "Sputnik failed to add the internal class '" + s + "'.";
            ThrowCoreException(error);
            return null;
        }

        /// <summary>
        /// Prefixes the namespace path of the embedded resources; for example
        /// "LClasses.Exception.spk" is read as "UParser.LSpk.LInternalCode.LClasses.Exception.spk".
        /// </summary>
        public string GetInternalCode(string s){
            return UResourceGrabber.GetResourceText(null, "UParser.LSpk.LInternalCode." + s, false, false);
        }

        private void AddInternalCode(string s){
            string code = GetInternalCode(s);
            ExecInternalCode(code);
        }

        /// <summary>
        /// A parse failure is dropped silently here; LoadInternalClass notices afterwards that no
        /// class was registered. Declarations are registered with AddTokens before Execute runs the
        /// top-level statements, so that those statements can already use them.
        /// </summary>
        private void ExecInternalCode(string s){
            string error = "";
            UParserReturn<USpkDecls> result = Parser.Parse<USpkDecls>("(Init)", s, false, out error);
            if (result == null || error != null){
                return;
            }

            using (UStack stack = NewStack()){
                this.AddTokens(result.ComputableList, stack);
                this.Execute(stack, result.ComputableList);
            }
        }

        /// <summary>
        /// Registers the enums, classes and functions found in a parsed list and recurses into
        /// nested statement groups. Each "break" only leaves the switch, so after a failed
        /// declaration the loop still goes on with the next one; errors collected this way are
        /// shown, and the process terminated, once the whole list is done.
        /// </summary>
        public void AddTokens(USpkComputableList list, UStack stack){
            foreach (var comp in list.Computables){
                switch (comp.Type){
                    case USpkComputableType.Stms:{
                        USpkStms stms = comp as USpkStms;
                        if (stms == null){
                            break;
                        }

                        AddTokens(stms.ComputableList, stack);
                    }
                        break;
                    case USpkComputableType.Enum:{
                        USpkEnum _enum = comp as USpkEnum;
                        if (_enum == null){
                            break;
                        }

                        // An unnamed enum is initialised but never stored in EnumList.
                        if (string.IsNullOrEmpty(_enum.EName)){
                            _enum.Init(stack);
                            break;
                        }

                        bool eExists = EnumList.KeyExists(_enum.EName);
                        // With OptReplace the old enum is removed first, so the new definition
                        // takes its name instead of raising "already exists".
                        if (eExists && _enum.OptReplace){
                            EnumList.Delete(_enum.EName, true);
                            eExists = false;
                        }

                        if (eExists){
                            stack.Handler.ThrowException(UError.FunctionAlreadyExists, "Enum '%s' already exists",
                                _enum.EName);
                            break;
                        }

                        _enum.Init(stack);
                        EnumList.Set(_enum.EName, new USv(new UOv(_enum)));
                        break;
                    }
                    case USpkComputableType.Class:{
                        USpkClass cls = comp as USpkClass;
                        if (cls == null || string.IsNullOrEmpty(cls.CName)){
                            break;
                        }

                        // Only applies while the check is on; LoadInternalClasses switches it off
                        // so the reserved classes can register themselves.
                        if (CheckReserveClassNames && ReservedClassNames.KeyExists(cls.CName)){
                            stack.Handler.ThrowException(UError.FunctionAlreadyExists,
                                "You cannot call a class '%s' since it is reserved for an internal class", cls.CName);
                            break;
                        }

                        bool cIsInvalid = false;
                        // Any method whose argument list failed to resolve stops the whole class
                        // from registering; only the first such method is reported.
                        foreach (var func in cls.FuncList.GetHash().Select(f => f.Value.GetObject<IUFunction>())
                                     .Where(f => f != null).Where(f => f.FunctionArgs.IsInvalid)){
                            cIsInvalid = true;
                            stack.Handler.ThrowException(UError.InvalidFunctionArgs,
                                "Function '%s' (of class '%s') args error: %s", func.FunctionName, cls.CName,
                                func.FunctionArgs.ErrorMsg);
                            break;
                        }

                        if (cIsInvalid){
                            break;
                        }

                        bool cExists = ClassList.KeyExists(cls.CName);
                        if (cExists && cls.OptReplace){
                            ClassList.Delete(cls.CName, true);
                            cExists = false;
                        }

                        if (cExists){
                            stack.Handler.ThrowException(UError.FunctionAlreadyExists, "Class '%s' already exists",
                                cls.CName);
                            break;
                        }

                        // PostInit runs after the class is stored in ClassList, so a lookup by
                        // name made from it finds the class.
                        cls.Init(stack);
                        ClassList.Set(cls.CName, new USv(new UOv(cls)));
                        cls.PostInit(stack);
                        break;
                    }
                    case USpkComputableType.Function:{
                        USpkFunction func = comp as USpkFunction;
                        if (func != null){
                            if (func.FArgsResolved.IsInvalid){
                                stack.Handler.ThrowException(UError.InvalidFunctionArgs,
                                    "Function '%s' args error: %s", func.FName, func.FArgsResolved.ErrorMsg);
                                break;
                            }

                            bool uExists = UserFuncList.Exists(func.FName);
                            bool cExists = CoreFuncList.Exists(func.FName);

                            // OptOverride on a core name replaces the core entry and skips the
                            // user table entirely.
                            if (cExists && func.OptOverride){
                                CoreFuncList.Remove(func.FName);
                                CoreFuncList.Add(func);
                                break;
                            }

                            if (uExists && func.OptReplace){
                                UserFuncList.Remove(func.FName);
                                uExists = false;
                            }

                            // A clashing name can still be merged into an existing user function:
                            // a prefix's statements are inserted at the start of that function's
                            // body and a suffix's appended at the end. If the existing entry is
                            // not a user-defined function, for example only a core function has
                            // the name, the merge options raise errors instead.
                            if (uExists | cExists){
                                var origFunc = UserFuncList.Find(func.FName);
                                if (origFunc is USpkFunction origColFunc){
                                    if (func.OptAppendAsPrefixIfFuncExists){
                                        origColFunc.Block.StmList.ComputableList.Insert(0,
                                            func.Block.StmList.ComputableList);
                                        break;
                                    }
                                    else if (func.OptAppendAsSuffixIfFuncExists){
                                        origColFunc.Block.StmList.ComputableList.Add(func.Block.StmList.ComputableList);
                                        break;
                                    }
                                }

                                if (func.OptAppendAsPrefixIfFuncExists){
                                    stack.Handler.ThrowException(UError.FunctionAlreadyExists,
                                        "Cannot prefix to Function '%s' as it is a core function", func.FName);
                                    break;
                                }

                                if (func.OptAppendAsSuffixIfFuncExists){
                                    stack.Handler.ThrowException(UError.FunctionAlreadyExists,
                                        "Cannot suffix to Function '%s' as it is a core function", func.FName);
                                    break;
                                }

                                stack.Handler.ThrowException(UError.FunctionAlreadyExists,
                                    "Function '%s' already exists", func.FName);
                                break;
                            }

                            UserFunctionAdd(func);
                        }
                    }
                        break;
                }
            }

            if (stack.Handler.ExceptionTriggered){
                stack.Spk.ShowException(stack);
            }
        }

        /// <summary>
        /// Reverses AddTokens for the names declared in the list. Names that are not present are
        /// ignored, only user functions are removed, and a core entry replaced through OptOverride
        /// stays replaced.
        /// </summary>
        public void DelTokens(USpkComputableList list, UStack stack){
            foreach (USpkComputable comp in list.Computables){
                switch (comp.Type){
                    case USpkComputableType.Stms:{
                        USpkStms stms = comp as USpkStms;
                        if (stms == null){
                            break;
                        }

                        DelTokens(stms.ComputableList, stack);
                        break;
                    }
                    case USpkComputableType.Enum:{
                        USpkEnum _enum = comp as USpkEnum;
                        if (_enum == null || string.IsNullOrEmpty(_enum.EName)){
                            break;
                        }

                        bool eExists = EnumList.KeyExists(_enum.EName);
                        if (!eExists){
                            break;
                        }

                        EnumList.Delete(_enum.EName, true);
                        break;
                    }
                    case USpkComputableType.Class:{
                        USpkClass cls = comp as USpkClass;
                        if (cls == null || string.IsNullOrEmpty(cls.CName)){
                            break;
                        }

                        bool cExists = ClassList.KeyExists(cls.CName);
                        if (!cExists){
                            break;
                        }

                        ClassList.Delete(cls.CName, true);
                        break;
                    }
                    case USpkComputableType.Function:{
                        USpkFunction func = comp as USpkFunction;
                        if (func != null && !string.IsNullOrEmpty(func.FName)){
                            if (UserFuncList.Exists(func.FName)){
                                UserFunctionRemove(func);
                            }
                        }
                    }
                        break;
                }
            }
        }

        public void WipeRegexCaptures(UStack stack){
            UVariableTable.DelSvLocal("@groups", stack);
            UVariableTable.DelSvLocal("@matches", stack);
            for (int i = 0;; i++){
                string s = i.ToString();
                if (!UVariableTable.LocalExists(s, stack)){
                    break;
                }

                UVariableTable.DelSvLocal(s, stack);
            }
        }

        public void PushRegexCaptures(UAv captures, UStack stack){
            USv groups = new USv((long)captures.ListCount);
            UVariableTable.SetSvLocalRef("@groups", groups, stack);
            foreach (var capture in captures.GetHash()){
                UVariableTable.SetSvLocalRef(capture.Key, capture.Value, stack);
            }

            UVariableTable.SetSvLocalRef("@matches", new USv(captures.Clone()), stack);
        }

        /// <summary>
        /// Builds the value of a multi-value return. No arguments give an empty value and one
        /// argument gives a clone of its value. Several arguments give an array built by
        /// PopulateArray, and if that array holds just one element, the element itself is returned.
        /// </summary>
        public USv PopulateReturn(USpkComputableList args, UStack stack){
            if (args.Count <= 0){
                return new USv();
            }

            if (args.Count == 1){
                return args[0].GetSv(stack).Clone();
            }

            USv sv = new USv();
            sv.SetValueArray();
            UAv avToReturn = sv.GetArray();
            avToReturn.Clear(false);
            avToReturn.PopulateArray(args, UOperationType.Eq, stack, false);
            long iKeysAndVals = avToReturn.Count;
            USv sv2;
            if (iKeysAndVals == 1){
                if (avToReturn.Shift(out sv2)){
                    avToReturn.Clear(false);
                }

                return sv2;
            }

            return (sv);
        }

        /// <summary>
        /// Wraps a class body in a declaration; for example the name "Foo" with body "function
        /// bar(){}" becomes "class Foo\n{\nfunction bar(){}\n}".
        /// </summary>
        public USpkWrappedClass CreateClass(string className, string code, bool addToken = false){
            code = "class " + className + "\n{\n" + code + "\n}";
            return CreateClass(code, addToken);
        }

        /// <summary>
        /// The parse must yield exactly one class declaration, or null is returned. The class is
        /// registered globally only when addToken is set, but an instance is always built through
        /// NewClass, which runs its constructor, and that instance is what gets wrapped.
        /// </summary>
        public USpkWrappedClass CreateClass(string code, bool addToken = false){
            using (UStack stack = NewStack()){
                string error = "";
                UParserReturn<USpkDecls> result = Parser.Parse<USpkDecls>("(CreateClass)", code, false, out error);
                if (result == null || error != null){
                    return null;
                }

                if (result.ComputableList.Count != 1){
                    return null;
                }

                if (!(result.ComputableList[0] is USpkClass cls)){
                    return null;
                }

                if (addToken){
                    AddTokens(result.ComputableList, stack);
                }

                IUClass execClass = NewClass(cls, stack);
                USpkWrappedClass result2 = new USpkWrappedClass(this, execClass as USpkClassInstance);
                return result2;
            }
        }

        /// <summary>
        /// Like CreateClass, the source must parse to exactly one function; it is added to the user
        /// function table only when addToken is set.
        /// </summary>
        public USpkWrappedFunction CreateFunction(string code, bool addToken = false){
            using (UStack stack = NewStack()){
                string error = "";
                UParserReturn<USpkDecls> result = Parser.Parse<USpkDecls>("(CreateFunction)", code, false, out error);
                if (result == null || error != null){
                    return null;
                }

                if (result.ComputableList.Count != 1){
                    return null;
                }

                if (!(result.ComputableList[0] is USpkFunction func)){
                    return null;
                }

                if (addToken){
                    AddTokens(result.ComputableList, stack);
                }

                USpkWrappedFunction result2 = new USpkWrappedFunction(this, func);
                return result2;
            }
        }

        /// <summary>
        /// On a parse failure the stack's return value is set to false, then the parse exception
        /// prints and ends the process unless termination is suppressed.
        /// </summary>
        public void Execute(UStack stack, string source){
            string error = "";
            var parserRes = stack.Spk.Parser.Parse<USpkDecls>("(Execute)", source, false, out error);

            if (parserRes == null || error != null){
                stack.SetRetVar(false);
                stack.Spk.ThrowParseException("Execute() Failed to parse source:\n" + error);
                return;
            }

            Execute(stack, parserRes.ComputableList);
        }

        /// <summary>
        /// An exception left over on the stack is cleared first; otherwise the check after the
        /// first statement would stop this run at once.
        /// </summary>
        public void Execute(UStack stack, USpkComputableList computableList){
            if (stack.Handler.ExceptionTriggered){
                stack.Handler.ResetException();
            }

            long count = computableList.Computables.Length;
            if (count <= 0){
                return;
            }

            // Waits in 1 ms steps while the stack's lock name is still present in ThreadLocks.
            string thWait = stack.Handler.LockThread;
            while (!string.IsNullOrEmpty(thWait) && ThreadLocks.KeyExists(thWait)){
                UDateTime.Sleep(1);
            }

            // The thread is looked up once per list; before each statement a script thread that is
            // not running (for example a paused one) waits here.
            UThread thisThread = GetCurrentThread();
            bool gotThread = thisThread != null;

            int i = 0;
            while (i < count){
                USpkComputable comp = computableList[i];
                if (comp.Type == USpkComputableType.NonExecute){
                    i++;
                    continue;
                }

                // RedoAll sends execution back to the first statement of this list.
                if (comp.Type == USpkComputableType.RedoAll){
                    i = 0;
                    continue;
                }

                CurrentToken = comp.Token;
                while (gotThread && !thisThread.IsRunning()){
                    UDateTime.Sleep(1);
                }

                try{
                    comp.Execute(stack);
                }
                catch (USpkUnwind unwind){
                    // An exception raised inside an expression ended the statement there; it is
                    // handled below like one raised by the statement itself.
                    unwind.MoveTo(stack);
                }

                // A break or continue without a label, or with a label that is not a named block
                // in this list, returns with the flag still set, so an enclosing loop or list
                // handles it. With a found label, a break resumes after the block, e.g. a block at
                // index 3 resumes at 4 (or returns if 4 reaches the count), and a continue re-runs
                // the block itself.
                switch (stack.Handler.Flag){
                    case UStackFlag.Break:{
                        string breakTo = stack.Handler.BreakTo;
                        if (string.IsNullOrEmpty(breakTo)){
                            return;
                        }

                        int newPos = computableList.IndexOfNamedBlock(breakTo);
                        if (newPos == -1){
                            return;
                        }

                        stack.Handler.ResetBreak();
                        i = newPos + 1;
                        if (i >= count){
                            return;
                        }

                        continue;
                    }
                    case UStackFlag.Continue:{
                        string continueTo = stack.Handler.ContinueTo;
                        if (string.IsNullOrEmpty(continueTo)){
                            return;
                        }

                        int newPos = computableList.IndexOfNamedBlock(continueTo);
                        if (newPos == -1){
                            return;
                        }

                        stack.Handler.ResetContinue();
                        i = newPos;
                        continue;
                    }
                    case UStackFlag.Return:
                    case UStackFlag.Redo:
                        return;
                }

                if (stack.Handler.ExceptionTriggered){
                    return;
                }

                i++;
            }
        }

        /// <summary>
        /// Array elements are disposed recursively, then the array is emptied with ClearNoDispose
        /// so the elements are not disposed again; the array case returns early because it has
        /// already disposed the holder.
        /// </summary>
        public static void DisposeSv(USv sv){
            if (sv == null){
                return;
            }

            switch (sv.Type){
                case USvType.Array:{
                    UAv avRef = sv.GetArray();
                    foreach (var pair in avRef.GetHashRecursive()){
                        DisposeSv(pair.Value);
                    }

                    avRef.ClearNoDispose();
                    sv.Dispose();
                    return;
                }
                case USvType.Binary:{
                    UByteString bsBin = sv.ToBinary();
                    bsBin.Dispose();
                    break;
                }
                case USvType.Object:{
                    UOv ovObj = sv.GetObject();
                    // The held object is disposed as well (a class instance runs "__destruct", a
                    // file or stream closes); the holder alone only drops its reference.
                    (ovObj.Object() as IDisposable)?.Dispose();
                    ovObj.Dispose();
                    break;
                }
            }

            sv.Dispose();
        }

        #region Functions

        /// <summary>
        /// Same search order as FindFunction, but on this instance's tables instead of those
        /// reached through a stack.
        /// </summary>
        public bool FunctionExists(string name){
            IUFunction func = CoreFuncList.Find(name) ??
                              UserFuncList.Find(name) ??
                              DllImportFuncs.Find(name);
            return func != null;
        }

        public bool CoreFunctionExists(string name){
            IUFunction func = CoreFuncList.Find(name);
            return func != null;
        }

        public bool UserFunctionExists(string name){
            IUFunction func = UserFuncList.Find(name);
            return func != null;
        }

        public void CoreFunctionAdd(IUFunction func){
            CoreFuncList.Add(func);
        }

        public void CoreFunctionRemove(IUFunction func){
            CoreFuncList.Remove(func.FunctionName);
        }

        public void UserFunctionAdd(IUFunction func){
            UserFuncList.Add(func);
        }

        public void UserFunctionRemove(IUFunction func){
            UserFuncList.Remove(func.FunctionName);
        }

        public USv CallFunction(string name, UStack stack, params object[] args){
            return CallFunction(name, stack, stack, args);
        }

        /// <summary>
        /// The name is lowercased before the lookup. An unknown function returns an empty value
        /// with no error. Otherwise the result is read from the calling stack's return value, which
        /// is then reset so it does not linger for the next statement.
        /// </summary>
        public USv CallFunction(string name, UStack paramStack, UStack stack, params object[] args){
            name = name.ToLower();
            IUFunction func = FindFunction(name, stack);
            if (func == null){
                return new USv();
            }

            using (USpkComputableList list = new USpkComputableList(args)){
                CallFunction(func, list, paramStack, stack);
                USv rVar = stack.GetRetVar();
                stack.ResetRetVar();
                return rVar;
            }
        }

        public void CallFunction(IUFunction func, UStack paramStack, UStack st){
            CallFunction(func, new USpkComputableList(), paramStack, st);
        }

        /// <summary>
        /// Arguments are evaluated on the caller's stack and bound as locals of stThis. A variadic
        /// parameter collects everything from its position onward into an array, so f($a, ...$rest)
        /// called with (1,2,3) gives $a=1 and $rest=[2,3]. A missing argument takes the function's
        /// default when one is declared, and an empty value when not. By-reference parameters bind
        /// the same value object, and the others are assigned with Eq.
        /// </summary>
        void BindArgsAndExecute(IUFunction func, USpkFunctionArgs fArgs, long fArgCount, USpkComputableList args, UStack st, UStack stThis){
            if (fArgCount > 0){
                for (int i = 0; i < fArgCount; i++){
                    USpkFunctionArg fArg = fArgs.GetArg(i);
                    if (fArg.IsVariadic){
                        USv sVariadic = new USv();
                        sVariadic.SetValueArray();
                        UAv avVariadic = sVariadic.GetArray();
                        for (int j = i; j < args.Computables.Length; j++){
                            USpkComputable comp = args.Computables[j];
                            USv svArg = comp.GetSv(st);
                            if (fArg.IsRefResolver && svArg.IsRef()){
                                svArg = svArg.GetRef();
                            }

                            avVariadic.Push(fArg.IsRef ? svArg : svArg.Clone());
                        }

                        UVariableTable.SetSvLocalRef(fArg.Name, sVariadic, stThis);
                    }
                    else if (fArg.HasDefault){
                        USv sArg = args.Exists(i) ? args[i].GetSv(st) : func.FunctionGetDefaultArg(i, st, stThis);
                        if (fArg.IsRefResolver && sArg.IsRef()){
                            sArg = sArg.GetRef();
                        }

                        if (fArg.IsRef){
                            UVariableTable.SetSvLocalRef(fArg.Name, sArg, stThis);
                        }
                        else{
                            UVariableTable.SetSvLocal(fArg.Name, sArg, UOperationType.Eq, stThis);
                        }
                    }
                    else{
                        USv sArg = args.Exists(i) ? args[i].GetSv(st) : new USv();
                        if (fArg.IsRefResolver && sArg.IsRef()){
                            sArg = sArg.GetRef();
                        }

                        if (fArg.IsRef){
                            UVariableTable.SetSvLocalRef(fArg.Name, sArg, stThis);
                        }
                        else{
                            UVariableTable.SetSvLocal(fArg.Name, sArg, UOperationType.Eq, stThis);
                        }
                    }
                }
            }

            // A Synchronized function locks on its own function object, so at most one thread at a
            // time runs its body, whoever the callers are.
            if (Sputnik.LUtils.UEnumUtils.HasFlag(func.FunctionFlags, UFunctionFlags.Synchronized)){
                lock (func){
                    func.FunctionExecute(args, st, stThis);
                }
            }
            else{
                func.FunctionExecute(args, st, stThis);
            }
        }

        /// <summary>
        /// A non-function or disposed function just clears the return value, and invalid arguments
        /// raise an error before anything is bound. Unless DontSpawnStack is set, the call gets its
        /// own stack, so the callee's locals stay separate from the caller's; with the flag set,
        /// the body runs directly on the caller's stack.
        /// </summary>
        public void CallFunction(IUFunction func, USpkComputableList args, UStack paramStack, UStack st){
            if (!func.IsFunction || func.IsFunctionDisposed){
                st.ResetRetVar();
                return;
            }

            USpkFunctionArgs fArgs = func.FunctionArgs;
            long fArgCount = fArgs.Count();
            if (fArgs.IsInvalid){
                st.ResetRetVar();
                st.Handler.ThrowException(UError.InvalidFunctionArgs, "Function '%s' args error: %s", func.FunctionName,
                    fArgs.ErrorMsg);
                return;
            }

            bool spawnStack = !Sputnik.LUtils.UEnumUtils.HasFlag(func.FunctionFlags, UFunctionFlags.DontSpawnStack);
            UStack stThis = spawnStack ? this.NewStack() : st;
            // "@this" comes from the parameter stack, which lets NewClass pass the instance's
            // stack here so the constructor sees its own object.
            USv sThisExternal = UVariableTable.GetSvLocal("@this", paramStack);
            USpkClassInstance clsExternal = sThisExternal.GetObject<USpkClassInstance>();
            bool hasThis = clsExternal != null;
            if (spawnStack && hasThis){
                stThis.TakeThis(paramStack);
            }

            try{
                BindArgsAndExecute(func, fArgs, fArgCount, args, st, stThis);
            }
            catch (Exception e) when (!(e is System.Threading.ThreadAbortException)){
                // A script exception raised while an argument is bound stops the call before the
                // body runs, one raised inside the body ends it there (USpkUnwind); a host (.NET)
                // exception thrown by a built-in or an internal-class method becomes a script
                // exception the caller can catch, or that is reported when uncaught.
                if (e is USpkUnwind unwind){
                    // An unwind that already belongs to the caller's stack is left there; any
                    // other is moved onto stThis so that TakeException copies it back below.
                    if (unwind.Stack != st){
                        unwind.MoveTo(stThis);
                    }
                }
                else if (!stThis.Handler.ExceptionTriggered){
                    stThis.Handler.ThrowException(UError.Exception, "%s", e.Message);
                }
            }

            #region Run Generator func end

            // After a generator-flagged method, an instance that provides "__generatorfuncend"
            // receives the function name, the function object and the return value, on a fresh
            // stack that carries the same "@this".
            if (hasThis && (func.FunctionFlags & UFunctionFlags.Generator) == UFunctionFlags.Generator){
                IUFunctionProvider provider = clsExternal;
                if (provider.IsFunctionProvider()){
                    IUFunction genEndFunc = provider.ProviderGetFunction("__generatorfuncend");
                    if (genEndFunc != null && genEndFunc.IsFunction && !genEndFunc.IsFunctionDisposed){
                        using (USpkComputableList list = new USpkComputableList()){
                            list.Add(new USpkSvLink(new USv(func.FunctionName, true)));
                            list.Add(new USpkSvLink(new USv(new UOv(func))));
                            list.Add(new USpkSvLink(stThis.GetRetVar()));
                            using (UStack stVargen = st.Spk.NewStack()){
                                stVargen.TakeThis(paramStack);
                                // Called through CallFunction so that a script hook gets the three
                                // values bound to its parameters.
                                CallFunction(genEndFunc, list, stVargen, stVargen);
                            }
                        }
                    }
                }
            }

            #endregion

            // The return value and flow state are copied from stThis to the caller. An exception
            // is copied only if the caller has none yet, so the first error is kept.
            st.TakeRetVar(stThis);
            st.TakeFlowState(stThis);
            if (!st.Handler.ExceptionTriggered && stThis.Handler.ExceptionTriggered){
                st.TakeException(stThis);
            }

            // A return flag raised inside the callee stops at the call boundary, except when the
            // callee is the built-in "return", which must end the caller.
            if (func.FunctionName != "return" && st.Handler.Flag == UStackFlag.Return){
                st.Handler.Flag = UStackFlag.None;
            }

            // The spawned stack is disposed only after its return value, flow state and exception
            // have been taken.
            if (spawnStack){
                stThis.Dispose();
            }
        }

        #endregion

        #region Plugins

        /// <summary>
        /// Each template is first tried with "%Name" replaced and resolved through Type.GetType;
        /// for the name "Foo" the second template gives "Sputnik.Foo, Sputnik, ...". Failing that,
        /// the loaded plugin assemblies are scanned for a type whose simple name equals the name
        /// and whose assembly-qualified name matches a template. Any exception, such as a type-load
        /// failure in GetTypes, yields null.
        /// </summary>
        public Type GetPluginType(string name){
            lock (PluginNamespaces){
                try{
                    lock (PluginNamespaces){
                        foreach (Type type in PluginNamespaces
                                     .Select(c => c.Replace("%Name", name))
                                     .Select(Type.GetType)
                                     .Where(t => t != null)){
                            return type;
                        }

                        foreach (Type type in PluginAssemblies.SelectMany(asm =>
                                     asm.GetTypes().Where(t => PluginNamespaces.Any(c =>
                                         t.Name == name && t.AssemblyQualifiedName == c.Replace("%Name", name))))){
                            return type;
                        }
                    }
                }
                catch{
                    return null;
                }

                return null;
            }
        }

        #endregion

        #region Errors/Exceptions

        /// <summary>
        /// Does nothing without a pending exception; otherwise it prints the code and message and
        /// terminates. When termination is suppressed, the exception stays flagged on the stack.
        /// </summary>
        public void ShowException(UStack stack){
            if (!stack.Handler.ExceptionTriggered){
                return;
            }

            Console.WriteLine("Exception (" + stack.Handler.ExceptionCode + "):");
            Console.WriteLine(stack.Handler.ExceptionMsg);
            Terminate();
        }

        /// <summary>
        /// Nothing is flagged on any stack here; the message is formatted with %-style
        /// placeholders, printed, and the process ends unless termination is suppressed.
        /// ThrowCoreException below works the same way with a different heading.
        /// </summary>
        public void ThrowParseException(string fmt, params object[] args){
            string msg = UStringUtils.Sprintf(fmt, args);
            Console.WriteLine("Parser Exception:");
            Console.WriteLine(msg);
            Terminate();
        }

        public void ThrowCoreException(string fmt, params object[] args){
            string msg = UStringUtils.Sprintf(fmt, args);
            Console.WriteLine("Core Exception:");
            Console.WriteLine(msg);
            Terminate();
        }

        #endregion

        /// <summary>
        /// Only a string cast is supported; CastTo returns an empty value for any other type and a
        /// text carrying UniqueId for a string.
        /// </summary>
        public bool IsCastable(UCastType castType){
            return castType == UCastType.String;
        }

        public USv CastTo(UCastType castType){
            if (castType != UCastType.String){
                return new USv();
            }

            string res = UStringUtils.Sprintf("{Sputnik, InstanceId=%s}", UniqueId);
            return new USv(res, true);
        }
    }
}
