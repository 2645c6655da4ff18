using System;
using System.Collections.Generic;
using System.Linq;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk
{
    public class USpkFunctionArgs
    {
        public bool IsInvalid;
        public string ErrorMsg;

        private string _base;
        private int _variadic;
        private readonly List<USpkFunctionArg> _args;

        public USpkFunctionArgs()
        {
            _base = "";
            _variadic = 0;
            _args = new List<USpkFunctionArg>();

            IsInvalid = false;
            ErrorMsg = "";
        }

        public int Count()
        {
            return _args.Count;
        }

        public int VariadicCount()
        {
            return _variadic;
        }

        public string Base()
        {
            return _base;
        }

        public USpkFunctionArg GetArg(string name)
        {
            return _args.FirstOrDefault(c => c.Name == name);
        }

        public USpkFunctionArg GetArg(int index)
        {
            if (index < 0 || index >= _args.Count)
            {
                return null;
            }

            var s = _args[index];
            return s;
        }

        public bool HasArg(USpkFunctionArg arg)
        {
            return _args.Contains(arg);
        }

        public bool HasArg(string name)
        {
            return _args.Any(c => c.Name == name);
        }

        public bool DelArg(USpkFunctionArg arg)
        {
            if (!_args.Contains(arg))
            {
                return false;
            }

            _args.Remove(arg);
            return true;
        }

        public bool DelArg(string name)
        {
            var i = -1;
            for (var x = 0; x < _args.Count; x++)
            {
                if (_args[x].Name != name)
                {
                    continue;
                }

                i = x;
                break;
            }

            if (i == -1)
            {
                return false;
            }

            _args.RemoveAt(i);
            return true;
        }

        public bool DelArg(int index)
        {
            if (index < 0 || index >= _args.Count)
            {
                return false;
            }

            _args.RemoveAt(index);
            return true;
        }

        /// <summary>
        /// A duplicate name replaces the earlier argument. The new one is appended at the end, so a
        /// redeclared name changes position.
        /// </summary>
        public void AddArg(USpkFunctionArg arg)
        {
            if (HasArg(arg.Name))
            {
                DelArg(arg.Name);
            }

            _args.Add(arg);
        }

        public void InsertArg(int index, USpkFunctionArg arg)
        {
            _args.Insert(index, arg);
        }

        public static USpkFunctionArgs Error(string format, params object[] args)
        {
            var error = UStringUtils.Sprintf(format, args);

            var r = new USpkFunctionArgs { IsInvalid = true, ErrorMsg = error };
            return r;
        }

        /// <summary>
        /// A null or empty string gives a valid list with no arguments. On the first rule broken,
        /// parsing stops and returns a fresh invalid instance holding only the error message, with
        /// none of the arguments parsed so far.
        /// </summary>
        public static USpkFunctionArgs Parse(string args)
        {
            var r = new USpkFunctionArgs();
            if (string.IsNullOrEmpty(args))
            {
                return r;
            }

            // Base keeps the raw text, including markers, so ToString can show the argument list
            // exactly as it was declared.
            r._base = args;

            var spl = args.Split(',');
            var ld = -1;
            for (var i = 0; i < spl.Length; i++)
            {
                var arg = spl[i];
                if (string.IsNullOrEmpty(arg))
                {
                    continue;
                }

                // only {str.},{str)&},*{str,}&@{str},{str=1},...{str}

                var amp = 0;
                var aster = 0;
                var at = 0;
                // Each '.' counts once, so "...x" gives dot == 3 and is rejected below as more
                // than one variadic marker. A variadic argument is accepted only with a single
                // leading dot.
                var dot = 0;
                var sepi = -1;

                // Only the leading run of marker characters is counted. The scan stops at the
                // first other character, so a marker appearing later inside the name is not
                // counted here.
                for (var c = 0; c < arg.Length; c++)
                {
                    var ch = arg[c];

                    var shouldBreak = false;

                    switch (ch)
                    {
                        case '&':
                            sepi = c;
                            amp++;
                            break;
                        case '*':
                            sepi = c;
                            aster++;
                            break;
                        case '@':
                            sepi = c;
                            at++;
                            break;
                        case '.':
                            sepi = c;
                            dot++;
                            break;
                        default:
                            shouldBreak = true;
                            break;
                    }

                    if (shouldBreak)
                    {
                        break;
                    }
                }

                var equal = 0;
                for (var c = 0; c < arg.Length; c++)
                {
                    var ch = arg[c];
                    if (ch == '=')
                    {
                        equal++;
                    }
                }

                // The parameter string ends each defaulted argument with a trailing '=' rather
                // than the default value itself, so "b=" means "b has a default". An empty piece
                // was skipped above, so indexing the last character is in range.
                var hasDefault = arg[arg.Length - 1] == '=';
                var argStripped = hasDefault ? arg.Substring(0, arg.Length - 1) : arg;
                // The name is whatever follows the last marker character in the leading run of
                // markers. For "*&x" the marker scan stops at 'x' with sepi at 1, giving the name
                // "x". The name is cut from argStripped, which only lost a trailing character, so
                // sepi still points at the same place.
                var argName = sepi >= 0 ? argStripped.Substring(sepi + 1) : argStripped;

                if (aster > 1)
                {
                    return Error("Arg '%s' has more than one ref resolver (* sym)", argName);
                }

                if (amp > 1)
                {
                    return Error("Arg '%s' has more than one ref (& sym)", argName);
                }

                if (at > 1)
                {
                    return Error("Arg '%s' has more than one key (@ sym)", argName);
                }

                if (dot > 1)
                {
                    return Error("Arg '%s' has more than one variadic (... sym)", argName);
                }

                if (equal > 1)
                {
                    return Error("Arg '%s' has more than one default (= sym)", argName);
                }

                // A variadic argument must be the last piece of the split. Trailing empty pieces
                // still count, so "...x," is rejected.
                if (dot > 0 && i + 1 < spl.Length)
                {
                    return Error("Arg '%s' is variadic (... sym) but is not the last arg", argName);
                }

                if (dot > 0 && equal > 0)
                {
                    return Error("Arg '%s' is variadic (... sym) and has a default (= sym) but is not allowed a default", argName);
                }

                // Once any argument has a default, every later argument must also have one. The
                // check uses the count of '=' anywhere in the argument, while ld is set only from
                // a trailing '='.
                if (equal <= 0 && ld != -1)
                {
                    return Error("Arg '%s' is does not have a default (= sym) but comes after one when it should not", argName);
                }

                if (hasDefault)
                {
                    ld = i;
                }

                var ca = new USpkFunctionArg(argName);
                // Markers are applied in priority order. Variadic wins over a default, and a
                // default wins over the '&' and '*' markers, so "&x=" becomes a plain defaulted
                // argument with IsRef unset. '@' is counted and limited to one but sets no flag.
                if (dot > 0)
                {
                    r._variadic++;

                    ca.IsVariadic = true;
                    r.AddArg(ca);
                }
                else if (hasDefault)
                {
                    ca.HasDefault = true;
                    r.AddArg(ca);
                }
                else if (aster > 0 && amp > 0)
                {
                    ca.IsRef = true;
                    ca.IsRefResolver = true;
                    r.AddArg(ca);
                }
                else if (amp > 0)
                {
                    ca.IsRef = true;
                    r.AddArg(ca);
                }
                else if (aster > 0)
                {
                    ca.IsRefResolver = true;
                    r.AddArg(ca);
                }
                else
                {
                    r.AddArg(ca);
                }
            }

            return r;
        }
    }

    public class USpkFunction : USpkComputable, IUFunction, IUCastable
    {
        public USpkStaticStringLiteral Options;
        public USpkIdentifier Id;
        public USpkComputableList Args;
        public USpkBlock Block;

        public string FName;
        public string FArgs;
        public USpkFunctionArgs FArgsResolved;
        public bool OptAppendAsPrefixIfFuncExists;
        public bool OptAppendAsSuffixIfFuncExists;
        public bool OptForceReplaceIfInherited;
        public bool OptAddToClassWhenEmbedded;
        public bool OptAddToSpecificClassWhenEmbedded;
        public bool OptReplace;
        public bool OptOverride;
        public bool OptSynchronized;
        public bool OptAbstract;
        public bool OptAbstractOverride;
        public bool OptGenerator;
        public bool OptDontSpawnStack;
        public string SpecificClass;
        public UFunctionFlags Flags;

        [Rule("<Func Decl> ::= ~Function Identifier ~'(' <Params> ~')' <Block>")]
        public USpkFunction(USpkIdentifier identifier, USpkComputable args, USpkBlock block)
        {
            Options = null;
            Id = identifier;
            Args = USpkComputableList.Parse(args);
            Block = block;
            Init();
        }

        [Rule("<Op Unary> ::= ~Function Identifier ~'(' <Params> ~')' ~'=>' <Op Unary>")]
        public USpkFunction(USpkIdentifier identifier, USpkComputable args, USpkComputable decl)
        {
            Options = null;
            Id = identifier;
            Args = USpkComputableList.Parse(args);
            Block = new USpkBlock();
            Block.StmList.ComputableList.Add(decl);
            Init();
        }

        [Rule("<Func Decl> ::= ~Function Identifier ~'(' ~')' <Block>")]
        public USpkFunction(USpkIdentifier identifier, USpkBlock block)
        {
            Options = null;
            Id = identifier;
            Args = new USpkComputableList();
            Block = block;
            Init();
        }

        [Rule("<Op Unary> ::= ~Function Identifier ~'(' ~')' ~'=>' <Op Unary>")]
        public USpkFunction(USpkIdentifier identifier, USpkComputable decl)
        {
            Options = null;
            Id = identifier;
            Args = new USpkComputableList();
            Block = new USpkBlock();
            Block.StmList.ComputableList.Add(decl);
            Init();
        }

        [Rule("<Func Decl> ::= StaticStringLiteral ~Function Identifier ~'(' <Params> ~')' <Block>")]
        public USpkFunction(USpkStaticStringLiteral options, USpkIdentifier identifier, USpkComputable args, USpkBlock block)
        {
            Options = options;
            Id = identifier;
            Args = USpkComputableList.Parse(args);
            Block = block;
            Init();
        }

        [Rule("<Op Unary> ::= StaticStringLiteral ~Function Identifier ~'(' <Params> ~')' ~'=>' <Op Unary>")]
        public USpkFunction(USpkStaticStringLiteral options, USpkIdentifier identifier, USpkComputable args, USpkComputable decl)
        {
            Options = options;
            Id = identifier;
            Args = USpkComputableList.Parse(args);
            Block = new USpkBlock();
            Block.StmList.ComputableList.Add(decl);
            Init();
        }

        [Rule("<Func Decl> ::= StaticStringLiteral ~Function Identifier ~'(' ~')' <Block>")]
        public USpkFunction(USpkStaticStringLiteral options, USpkIdentifier identifier, USpkBlock block)
        {
            Options = options;
            Id = identifier;
            Args = new USpkComputableList();
            Block = block;
            Init();
        }

        [Rule("<Op Unary> ::= StaticStringLiteral ~Function Identifier ~'(' ~')' ~'=>' <Op Unary>")]
        public USpkFunction(USpkStaticStringLiteral options, USpkIdentifier identifier, USpkComputable decl)
        {
            Options = options;
            Id = identifier;
            Args = new USpkComputableList();
            Block = new USpkBlock();
            Block.StmList.ComputableList.Add(decl);
            Init();
        }

        public USpkFunction()
        {
            Options = null;
            Id = null;
            Args = new USpkComputableList();
            Block = null;
        }

        public override IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Function;

        /// <summary>
        /// Init rebuilds every derived field from Options, Id and Args. It must run after those are
        /// set, both after construction and after Unserialize. The parameterless constructor skips
        /// it, so FName and FArgsResolved stay unset until Unserialize runs.
        /// </summary>
        public void Init()
        {
            FName = Id.GetValue();
            FArgs = USpkTokenUtils.ParamsToString(Args);
            FArgsResolved = USpkFunctionArgs.Parse(FArgs);

            IsFunctionDisposed = false;

            // Option letters are matched after lowercasing, so "G" and "g" are the same option.
            // The lowercased value is also what goes into SpecificClass.
            var opstr = (Options != null) ? Options.Value.ToLower() : "";

            Flags = UFunctionFlags.None;
            OptAppendAsPrefixIfFuncExists = false;
            OptAppendAsSuffixIfFuncExists = false;
            OptForceReplaceIfInherited = false;
            OptAddToClassWhenEmbedded = false;
            OptAddToSpecificClassWhenEmbedded = false;
            OptReplace = false;
            OptOverride = false;
            OptSynchronized = false;
            OptAbstract = false;
            OptAbstractOverride = false;
            OptGenerator = false;
            OptDontSpawnStack = false;
            SpecificClass = null;
            // Options is a comma list such as "g,s,c:Name". A "key:value" entry is handled only
            // through its key, and the whole entry is also tested against the single-letter names.
            // Repeated options are harmless, since flags are only ever set.
            foreach (var optstr in UStringUtils.SimpleCsv(opstr, ','))
            {
                var index = optstr.IndexOf(':');
                if (index != -1)
                {
                    var opt = optstr.Substring(0, index);
                    var value = optstr.Substring(index + 1);
                    switch (opt)
                    {
                        // "c:Name" targets one named class, which is looked up by that name when
                        // the embedded declaration runs. A bare "c" instead targets the current
                        // @this class.
                        case "c":
                            {
                                OptAddToSpecificClassWhenEmbedded = true;
                                SpecificClass = value;
                                break;
                            }
                    }
                }

                if (optstr == "g" && !OptGenerator)
                {
                    OptGenerator = true;
                    Flags |= UFunctionFlags.Generator;
                }

                if (optstr == "a" && !OptAbstract)
                {
                    OptAbstract = true;
                    Flags |= UFunctionFlags.Abstract;
                }

                if (optstr == "ao" && !OptAbstractOverride)
                {
                    OptAbstractOverride = true;
                    Flags |= UFunctionFlags.AbstractOverride;
                }

                if (optstr == "s" && !OptSynchronized)
                {
                    OptSynchronized = true;
                    Flags |= UFunctionFlags.Synchronized;
                }

                if (optstr == "r")
                {
                    OptReplace = true;
                }

                if (optstr == "o")
                {
                    OptOverride = true;
                }

                if (optstr == "c")
                {
                    OptAddToClassWhenEmbedded = true;
                }

                if (optstr == "f")
                {
                    OptForceReplaceIfInherited = true;
                }

                if (optstr == "^")
                {
                    OptAppendAsPrefixIfFuncExists = true;
                }

                if (optstr == "$")
                {
                    OptAppendAsSuffixIfFuncExists = true;
                }

                if (optstr == "m" && !OptDontSpawnStack)
                {
                    OptDontSpawnStack = true;
                    Flags |= UFunctionFlags.DontSpawnStack;
                }
            }
        }

        public override void Execute(UStack stack)
        {
        }

        public override void Serialize(UByteBuffer stream)
        {
            // The write order must match Unserialize: options (which may be null), identifier,
            // argument list, then block. The derived fields are not written, because Init rebuilds
            // them on read.
            stream.AppendPBinaryN(ToBinarySafe(Options));
            stream.AppendPBinaryN(Id.ToBinary());
            Args.Serialize(stream);
            stream.AppendPBinaryN(Block.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Options = FromBinarySafe<USpkStaticStringLiteral>(stream.ReadPBinaryN());
            Id = FromBinary<USpkIdentifier>(stream.ReadPBinaryN());
            Args.Unserialize(stream);
            Block = FromBinary<USpkBlock>(stream.ReadPBinaryN());

            Init();
        }

        public string FunctionName => FName;

        public bool IsFunction => true;

        public USpkFunctionArgs FunctionArgs => FArgsResolved;

        public UFunctionFlags FunctionFlags => Flags;

        public bool IsFunctionDisposed { get; set; }

        public void FunctionDispose()
        {
            if (IsFunctionDisposed)
            {
                return;
            }

            IsFunctionDisposed = true;
        }

        public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
        {
            if (!Args.Exists(index))
            {
                return new USv();
            }

            var arg = Args[index] as USpkParam;
            if (arg == null || !arg.HasDefault)
            {
                return new USv();
            }

            // The default expression is evaluated against paramStack, the caller's stack, on every
            // call that needs it. It is not cached at declaration time.
            var ret = arg.ExprDefault.GetSv(paramStack);
            return ret;
        }

        public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
        {
            stack.Spk.Execute(stack, Block.StmList.ComputableList);
        }

        public bool IsCastable(UCastType castType)
        {
            if (!IsFunction)
            {
                return false;
            }

            if (castType == UCastType.String)
            {
                return true;
            }

            return false;
        }

        public USv CastTo(UCastType castType)
        {
            if (!IsFunction)
            {
                return new USv();
            }

            if (castType == UCastType.String)
            {
                return new USv(ToString(), true);
            }

            return new USv();
        }

        public override string ToString()
        {
            var opstr = (Options != null) ? Options.Value.ToLower() : "";
            var ret = string.IsNullOrEmpty(opstr) ? UStringUtils.Sprintf("{Function %s (%s)}", this.FunctionName, FunctionArgs.Base() ?? "") : UStringUtils.Sprintf("{[%s] Function %s (%s)}", opstr, this.FunctionName, FunctionArgs.Base() ?? "");
            return ret;
        }
    }

    public class USpkEmbeddedFunction : USpkComputable
    {
        public USpkFunction Function;

        [Rule("<Normal Stm> ::= ~Embedded <Func Decl>")]
        public USpkEmbeddedFunction(USpkFunction function)
        {
            Function = function;
        }

        public USpkEmbeddedFunction()
        {
        }

        public override IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        public override void Execute(UStack stack)
        {
            // When "c" is set and @this exists, the function is attached to that class and the
            // method ends in every branch. It does not fall through to the specific-class step or
            // to global registration.
            if (Function.OptAddToClassWhenEmbedded)
            {
                if (stack.HasLocalVar("@this"))
                {
                    var cls = stack.GetLocalVar("@this").GetObject<IUClass>();
                    if (cls != null && cls.IsClass())
                    {
                        var fp = cls as IUFunctionProvider;
                        if (fp == null)
                        {
                            return;
                        }

                        var funcExists = fp.ProviderGetFunction(Function.FName) != null;
                        // With "r" an existing function of the same name is removed first. Without
                        // it, a name clash raises FunctionAlreadyExists and nothing is added.
                        if (funcExists && Function.OptReplace)
                        {
                            fp.ProviderDelFunction(Function.FName);
                            funcExists = false;
                        }

                        if (funcExists)
                        {
                            stack.Handler.ThrowException(UError.FunctionAlreadyExists, "Function '%s' already exists in class '%s'", Function.FName, cls.GetClassName());
                            return;
                        }

                        fp.ProviderAddFunction(Function.FName, Function);
                        return;
                    }

                    return;
                }
            }

            if (Function.OptAddToSpecificClassWhenEmbedded)
            {
                // "c:Name" adds the function to the class and then also falls through to global
                // registration below. If the class is not found, the function is not registered
                // anywhere.
                var cls = stack.Spk.ClassList.Get(Function.SpecificClass).GetObject<USpkClass>();
                if (cls != null)
                {
                    var funcExists = cls.FuncList.KeyExists(Function.FName);
                    if (funcExists && Function.OptReplace)
                    {
                        cls.FuncList.Delete(Function.FName);
                        funcExists = false;
                    }

                    if (funcExists)
                    {
                        stack.Handler.ThrowException(UError.FunctionAlreadyExists, "Function '%s' already exists in class '%s'", Function.FName, cls.CName);
                        return;
                    }

                    cls.FuncList.Set(Function.FName, new USv(new UOv(Function)));
                }
                else
                {
                    return;
                }
            }

            // Global registration is wrapped in a one-item list because AddTokens takes a list of
            // computables.
            var ncl = new USpkComputableList();
            ncl.Add(Function);
            stack.Spk.AddTokens(ncl, stack);
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(Function.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Function = FromBinary<USpkFunction>(stream.ReadPBinaryN());
        }
    }

    public class USpkSvFunction : USpkComputable
    {
        public class USpkSvFunctionWrapper : IUFunction, IUDisposable
        {
            public USpkFunction Function;
            public USpkSvFunctionWrapper(USpkFunction func)
            {
                Function = func;
            }

            public string FunctionName => Function.FunctionName;

            public bool IsFunction => true;

            public USpkFunctionArgs FunctionArgs => Function.FunctionArgs;

            public UFunctionFlags FunctionFlags => Function.FunctionFlags;

            public bool IsFunctionDisposed { get; set; }

            public bool IsDisposed { get { return IsFunctionDisposed; } set { IsFunctionDisposed = value; } }

            public void Dispose()
            {
                FunctionDispose();
            }

            public void FunctionDispose()
            {
                if (IsFunctionDisposed)
                {
                    return;
                }

                IsFunctionDisposed = true;
                // Disposing drops the reference to the function. After that, FunctionExecute and
                // FunctionGetDefaultArg would dereference null, so callers check
                // IsFunctionDisposed first, as USpkCall does.
                Function = null;
            }

            public USv FunctionGetDefaultArg(int index, UStack paramStack, UStack stack)
            {
                return Function.FunctionGetDefaultArg(index, paramStack, stack);
            }

            public void FunctionExecute(USpkComputableList args, UStack paramStack, UStack stack)
            {
                Function.FunctionExecute(args, paramStack, stack);
            }
        }

        public USpkFunction Func;

        [Rule("<Value> ::= ~Function ~'(' <Params> ~')' <Block>")]
        public USpkSvFunction(USpkComputable args, USpkBlock block)
        {
            // Anonymous functions use an empty identifier, so FName is empty and the function
            // cannot be reached through a name lookup.
            Func = new USpkFunction(new USpkIdentifier(""), args, block);
        }

        [Rule("<Op Unary> ::= ~Function ~'(' <Params> ~')' ~'=>' <Op Unary>")]
        public USpkSvFunction(USpkComputable args, USpkComputable decl)
        {
            var block = new USpkBlock();
            block.StmList.ComputableList.Add(decl);
            Func = new USpkFunction(new USpkIdentifier(""), args, block);
        }

        [Rule("<Value> ::= ~Function ~'(' ~')' <Block>")]
        public USpkSvFunction(USpkBlock block)
        {
            Func = new USpkFunction(new USpkIdentifier(""), block);
        }

        [Rule("<Op Unary> ::= ~Function ~'(' ~')' ~'=>' <Op Unary>")]
        public USpkSvFunction(USpkComputable decl)
        {
            var block = new USpkBlock();
            block.StmList.ComputableList.Add(decl);
            Func = new USpkFunction(new USpkIdentifier(""), block);
        }

        [Rule("<Value> ::= StaticStringLiteral ~Function ~'(' <Params> ~')' <Block>")]
        public USpkSvFunction(USpkStaticStringLiteral options, USpkComputable args, USpkBlock block)
        {
            Func = new USpkFunction(options, new USpkIdentifier(""), args, block);
        }

        [Rule("<Op Unary> ::= StaticStringLiteral ~Function ~'(' <Params> ~')' ~'=>' <Op Unary>")]
        public USpkSvFunction(USpkStaticStringLiteral options, USpkComputable args, USpkComputable decl)
        {
            var block = new USpkBlock();
            block.StmList.ComputableList.Add(decl);
            Func = new USpkFunction(options, new USpkIdentifier(""), args, block);
        }

        [Rule("<Value> ::= StaticStringLiteral ~Function ~'(' ~')' <Block>")]
        public USpkSvFunction(USpkStaticStringLiteral options, USpkBlock block)
        {
            Func = new USpkFunction(options, new USpkIdentifier(""), block);
        }

        [Rule("<Op Unary> ::= StaticStringLiteral ~Function ~'(' ~')' ~'=>' <Op Unary>")]
        public USpkSvFunction(USpkStaticStringLiteral options, USpkComputable decl)
        {
            var block = new USpkBlock();
            block.StmList.ComputableList.Add(decl);
            Func = new USpkFunction(options, new USpkIdentifier(""), block);
        }

        public USpkSvFunction()
        {
            Func = new USpkFunction();
        }

        public override IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Function;

        public override void Execute(UStack stack)
        {
            // Each evaluation creates a new wrapper around the same shared USpkFunction. Disposing
            // one wrapper leaves the function and every other wrapper usable.
            var wrapper = new USpkSvFunctionWrapper(Func);

            var retsv = new USv(new UOv(wrapper));
            stack.SetRetVar(retsv);
        }

        public override void Serialize(UByteBuffer stream)
        {
            Func.Serialize(stream);
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Func.Unserialize(stream);
        }
    }

    public class USpkCall : USpkComputable
    {
        public USpkIdentifier Id;
        public USpkComputableList ComputableList;
        public IUFunction Func;

        public string FName;

        [Rule("<Normal Stm> ::= ~Class ~';'")]
        public USpkCall()
        {
            Func = null;
            Id = new USpkIdentifier("Class");
            ComputableList = new USpkComputableList();
            Init();
        }

        [Rule("<Normal Stm> ::= Identifier ~';'")]
        public USpkCall(USpkIdentifier identifier)
        {
            Func = null;
            Id = identifier;
            ComputableList = new USpkComputableList(); ;
            Init();
        }

        [Rule("<Value> ::= Identifier <CallBlock>")]
        [Rule("<Normal Stm> ::= Identifier <Expressions> ~';'")]
        public USpkCall(USpkIdentifier identifier, USpkComputable expr)
        {
            Func = null;
            Id = identifier;
            ComputableList = USpkComputableList.Parse(expr);
            Init();
        }

        [Rule("<Normal Stm> ::= ~Class <Expressions> ~';'")]
        [Rule("<Value> ::= ~Class <CallBlock>")]
        public USpkCall(USpkComputable expr)
        {
            Func = null;
            Id = new USpkIdentifier("Class");
            ComputableList = USpkComputableList.Parse(expr);
            Init();
        }

        public USpkCall(USpkIdentifier identifier, USpkComputableList list)
        {
            Func = null;
            Id = identifier;
            ComputableList = list;
            Init();
        }

        public USpkCall(IUFunction function)
        {
            Func = function;
            Id = new USpkIdentifier(function.FunctionName);
            ComputableList = new USpkComputableList();
            Init();
        }

        public USpkCall(IUFunction function, USpkComputableList list)
        {
            Func = function;
            Id = new USpkIdentifier(function.FunctionName);
            ComputableList = list;
            Init();
        }

        public override IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        public void Init()
        {
            FName = Id.GetValue();
        }

        public override void Execute(UStack stack)
        {
            Execute(stack, stack);
        }

        public void Execute(UStack paramStack, UStack stack)
        {
            // The return slot is cleared first, so a warning or a lookup failure leaves no stale
            // value from an earlier call.
            paramStack.ResetRetVar();

            // A cached function is dropped once it has been disposed, and it is looked up again by
            // name.
            if (Func != null)
            {
                if (!Func.IsFunction || Func.IsFunctionDisposed)
                {
                    Func = null;
                }
            }

            if (Func == null)
            {
                // A successful lookup is cached in Func and reused on later runs of this same call
                // node.
                Func = paramStack.Spk.FindFunction(FName, stack);
            }

            if (Func == null)
            {
                // If the name is not found, the lookup falls back to a method on the current @this
                // object. After that it falls back to the object's __call handler, which receives
                // the called name as a quoted string in front of the original arguments.
                if (UVariableTable.LocalExists("@this", paramStack))
                {
                    var elocalThisSv = UVariableTable.GetSvLocal("@this", paramStack);

                    var elocalThis = elocalThisSv.GetObject<IUFunctionProvider>();
                    if (elocalThis != null)
                    {
                        if (elocalThis.IsFunctionProvider())
                        {
                            Func = elocalThis.ProviderGetFunction(FName);
                            if (Func == null)
                            {
                                var __call = elocalThis.ProviderGetFunction("__call");
                                if (__call != null)
                                {
                                    // The clone keeps the name argument inserted here out of this
                                    // node's own argument list, which is reused on later calls.
                                    var ncl = ComputableList.Clone();
                                    ncl.Insert(0, new USpkStaticStringLiteral("'" + FName + "'"));
                                    stack.Spk.CallFunction(__call, ncl, paramStack, stack);
                                    ncl.Clear();
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            // The function from the provider gets the same disposed check before it is used or
            // cached.
            if (Func != null)
            {
                if (!Func.IsFunction || Func.IsFunctionDisposed)
                {
                    Func = null;
                }
            }

            if (Func == null)
            {
                paramStack.Handler.Warning("Could not find a function named '%s'", FName);
                paramStack.ResetRetVar();
                return;
            }

            if (Func.FunctionFlags.HasFlag(UFunctionFlags.Generator))
            {
                // A generator call never runs the body here: it returns a "generator" object whose
                // locals hold the function and the unevaluated argument list, so the arguments are
                // evaluated only when that object runs them.
                var r = stack.Spk.NewSecretClass("generator", stack);
                var v = r.GetLocals();

                v.Set("func", new USv(new UOv(Func)));
                v.Set("funcargs", new USv(new UOv(ComputableList)));

                stack.SetRetVar(r, true);
                return;
            }

            paramStack.Spk.CallFunction(Func, ComputableList, paramStack, stack);
        }

        /// <summary>
        /// Func is not serialized. After Unserialize the call resolves by name again on its first
        /// run.
        /// </summary>
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(Id.ToBinary());
            ComputableList.Serialize(stream);
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Id = FromBinary<USpkIdentifier>(stream.ReadPBinaryN());
            ComputableList.Unserialize(stream);
            Init();
        }
    }
}
