/*
 * Represents a parsed class declaration and merges it with its parent classes when the program
 * runs. The grammar-rule constructors and Unserialize fill the options, name, parent list and
 * body, then call Init(), which builds the function table and the lowercased parent names.
 * Init(stack) then runs once and looks each parent up in the runtime class list. HandleInherit
 * merges each parent's methods and other declarations, checks abstract overrides and recurses into
 * grandparents, using InheritPath to report inheritance loops. PostInit runs the static
 * constructor once; it finds an inherited one only if Init(stack) has already run.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LBinary;
using Sputnik.LUtils;
using Sputnik.BSNParser.Semantic;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Lexer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik.UParser.LSpk
{
    public class USpkClass : USpkComputable
    {
        public USpkStaticStringLiteral Options;
        public USpkIdentifier Id;
        public USpkComputableList Decls;
        public USpkStaticStringLiteral Inherits;
        /// <summary>
        /// Keeps the name's case as declared, while parent names in InheritList are lowercased, so
        /// loop checks compare against CName.ToLower().
        /// </summary>
        public string CName;
		/// <summary>
		/// Maps each function name to its function object: the class's own functions first, then
		/// functions merged in by HandleInherit.
		/// </summary>
		public UAv FuncList;
        public bool OptReplace;
        /// <summary>
        /// Keys are lowercased parent names, each with the value true; HandleInherit adds
        /// grandparent names, so the list grows to the whole ancestry.
        /// </summary>
        public UAv InheritList;
        /// <summary>
        /// These two flags make Init(stack) and PostInit run only once; Init() clears both, so a
        /// rebuild after Unserialize merges parents again.
        /// </summary>
        public bool DoneInit;
        public bool DonePostInit;
        public UAv StaticVars;
        /// <summary>
        /// Holds the class names on the current HandleInherit recursion chain only, not every class
        /// visited.
        /// </summary>
        private readonly HashSet<string> InheritPath = new HashSet<string>();

        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Class;

        [Rule("<Class Decl> ::= ~Class Identifier ~'{' <ClassDecls> ~'}'")]
        public USpkClass(USpkIdentifier id, USpkComputable decls)
        {
            Options = null;
            Id = id;
            Decls = USpkComputableList.Parse(decls);
            Inherits = null;
            Init();
        }

        [Rule("<Class Decl> ::= ~Class Identifier ~Inherits StaticStringLiteral ~'{' <ClassDecls> ~'}'")]
        public USpkClass(USpkIdentifier id, USpkStaticStringLiteral inherits, USpkComputable decls)
        {
            Options = null;
            Id = id;
            Decls = USpkComputableList.Parse(decls);
            Inherits = inherits;
            Init();
        }

        [Rule("<Class Decl> ::= StaticStringLiteral ~Class Identifier ~'{' <ClassDecls> ~'}'")]
        public USpkClass(USpkStaticStringLiteral options, USpkIdentifier id, USpkComputable decls)
        {
            Options = options;
            Id = id;
            Decls = USpkComputableList.Parse(decls);
            Inherits = null;
            Init();
        }

        [Rule("<Class Decl> ::= StaticStringLiteral ~Class Identifier ~Inherits StaticStringLiteral ~'{' <ClassDecls> ~'}'")]
        public USpkClass(USpkStaticStringLiteral options, USpkIdentifier id, USpkStaticStringLiteral inherits, USpkComputable decls)
        {
            Options = options;
            Id = id;
            Decls = USpkComputableList.Parse(decls);
            Inherits = inherits;
            Init();
        }

        public USpkClass(USpkIdentifier id)
        {
            Options = null;
            Id = id;
            Decls = new USpkComputableList();
            Inherits = null;
            Init();
        }

        /// <summary>
        /// Leaves the derived fields unset and skips Init(), because Id is still null; Unserialize
        /// fills the fields and then calls Init().
        /// </summary>
        public USpkClass()
        {
            Options = null;
            Id = null;
            Decls = new USpkComputableList();
            Inherits = null;
        }
        /// <summary>
        /// Rebuilds every derived field from Options, Id, Inherits and Decls, so Id must be set
        /// before this is called.
        /// </summary>
        public void Init()
        {
            StaticVars = new UAv();
            DoneInit = false;
            DonePostInit = false;
            FuncList = new UAv();
            CName = Id.GetValue();
            var flags = Options != null ? Options.Value.ToLower() : "";
            OptReplace = false;
            // Only the flag "r" sets OptReplace; any other option is ignored.
            foreach (string opt in flags.SimpleCsv(','))
            {
                if (opt == "r")
                {
                    OptReplace = true;
                }
            }
            foreach (USpkComputable computable in Decls.Computables)
            {
                if (computable.Type == USpkComputableType.Function)
                {
                    USpkFunction function = computable as USpkFunction;
                    if (function != null)
                    {
                        // When two functions share a name, the later one replaces the earlier:
                        // with two "foo" declarations, only the second stays in FuncList.
                        if (FuncList.KeyExists(function.FName))
                        {
                            FuncList.Delete(function.FName, true);
                        }
 
                        FuncList.Set(function.FName, new USv(new UOv(function)));
                    }
                }
            }
            InheritList = new UAv();
            // For example, "Base, Mixin" yields the keys "base" and "mixin"; an empty segment, as
            // in "a,,b", is skipped.
            var inherits = Inherits != null ? Inherits.Value.ToLower() : "";
            if (!string.IsNullOrEmpty(inherits))
            {
                foreach (string inherit in inherits.Split(','))
                {
                    var i = inherit.Trim();
                    if (!string.IsNullOrEmpty(i))
                    {
                        InheritList.Set(i, true);
                    }
                }
            }
        }

        /// <summary>
        /// Links direct parents to the runtime class list; it must run before PostInit so that an
        /// inherited __constructstatic is found.
        /// </summary>
        public void Init(UStack stack)
        {
            if (DoneInit)
            {
                return;
            }
            // The flag is set before any merging, so a repeated call returns at once.
            DoneInit = true;
            foreach (var kvp in InheritList.GetHash())
            {
                USpkClass cls = stack.Spk.ClassList.Get(kvp.Key).GetObject<USpkClass>();
                if (cls == null)
                {
                    // If the handler returns here, the loop goes on to the next parent.
                    stack.Handler.ThrowException(UError.ClassNotDefined, "Class '%s' cannot inherit class '%s' since '%s' does not exist!", CName, kvp.Key, kvp.Key);
                }
                else
                {
                    HandleInherit(stack, kvp.Key, cls);
                }
            }
        }

        public void PostInit(UStack stack)
        {
            if (DonePostInit)
            {
                return;
            }
            DonePostInit = true;

            IUFunction function_construct_static = FuncList.Get("__constructstatic").GetObject<IUFunction>();
            if (function_construct_static != null)
            {
                stack.Spk.CallFunction(function_construct_static, stack, stack);
            }
        }

        /// <summary>
        /// Merges the parent cls, known as name, into this class, then merges its ancestors
        /// recursively.
        /// </summary>
        public void HandleInherit(UStack stack, string name, USpkClass cls)
        {
            // A loop shows up as the class's own name or as a name already on the path. For A
            // inheriting B and B inheriting A: B's list leads back to "a", which equals A's
            // lowercased name.
            if (name == CName.ToLower() || !InheritPath.Add(name))
            {
                stack.Handler.ThrowException(UError.ClassNotDefined, "Class '%s' has a circular inheritance through class '%s'!", CName, name);
                return;
            }
            // Marks where the next non-method declaration of the parent is inserted, so the
            // parent's declarations keep their order.
            int at = 0;
            foreach (USpkComputable computable in cls.Decls.Computables)
            {
                if (computable.Type == USpkComputableType.Function)
                {
                    USpkFunction function = computable as USpkFunction;
                    if (function != null)
                    {
                        if (FuncList.KeyExists(function.FName))
                        {
                            // With this flag, the parent's version replaces the class's own
                            // function.
                            if (function.OptForceReplaceIfInherited)
                            {
                                FuncList.Delete(function.FName, true);
                                FuncList.Set(function.FName, new USv(new UOv(function)));
                            }
                            else
                            {
                                // The parent's statements are added to the front of the existing
                                // function body; the suffix option adds them at the end. A
                                // function can have both options.
                                if (function.OptAppendAsPrefixIfFuncExists)
                                {
                                    USpkFunction function_i = FuncList.Get(function.FName).GetObject<USpkFunction>();
                                    if (function_i == null)
                                    {
                                        // If the existing entry is not a USpkFunction, this parent
                                        // function is dropped, and its suffix option is never
                                        // checked.
                                        continue;
                                    }
                                    function_i.Block.StmList.ComputableList.Insert(0, function.Block.StmList.ComputableList);
                                }
                                if (function.OptAppendAsSuffixIfFuncExists)
                                {
                                    USpkFunction function_i = FuncList.Get(function.FName).GetObject<USpkFunction>();
                                    if (function_i != null)
                                    {
                                        function_i.Block.StmList.ComputableList.Add(function.Block.StmList.ComputableList);
                                    }
                                }
                            }
                        }
                        else
                        {
                            FuncList.Set(function.FName, new USv(new UOv(function)));
                        }
                    }
                }
                else
                {
                    // Non-method declarations of the parent go before this class's own, in the
                    // parent's order, so they run first and the class's own initial values win
                    // (a grandparent's, inserted later, run before the parent's).
                    Decls.Insert(at++, computable);
                }
            }
            // Checks every live function in the parent's table, which also holds functions the
            // parent itself inherited.
            foreach (var funcList in cls.FuncList.GetHash().Select(fv => fv.Value.GetObject<IUFunction>()).Where(fv => fv != null && fv.IsFunction && !fv.IsFunctionDisposed))
            {
                if (UEnumUtils.HasFlag(funcList.FunctionFlags, UFunctionFlags.Abstract))
                {
                    var fname = funcList.FunctionName;
                    var funcListThis = FuncList.Get(fname).GetObject<IUFunction>();
                    // If the class has no function with that name, the loop above has already
                    // copied in the parent's abstract function. That function has no
                    // AbstractOverride flag, so the error is raised.
                    if (funcListThis == null || !funcListThis.IsFunction || !UEnumUtils.HasFlag(funcListThis.FunctionFlags, UFunctionFlags.AbstractOverride))
                    {
                        stack.Handler.ThrowException(UError.ClassNotDefined, "Class '%s' inherited class '%s' but not override its abstract function '%s'", CName, name, fname);
                    }
                }
            }
            foreach (var kvp in cls.InheritList.GetHash())
            {
                // Unknown grandparent names are skipped silently here, unlike direct parents in
                // Init(stack). A known one is listed as inherited too, so is-a checks such as
                // throw and catch see the whole chain; one listed already is merged again only
                // when it lies on the current path, so that a loop is still reported.
                var cls2 = stack.Spk.ClassList.Get(kvp.Key).GetObject<USpkClass>();
                if (cls2 != null && (!InheritList.KeyExists(kvp.Key) || InheritPath.Contains(kvp.Key)))
                {
                    InheritList.Set(kvp.Key, true);
                    HandleInherit(stack, kvp.Key, cls2);
                }
            }
            // Removing the name on the way out lets a later, separate route reach this class
            // without being reported as a loop.
            InheritPath.Remove(name);
        }
        /// <summary>
        /// Executing the declaration does nothing; the class takes effect through Init(stack) and
        /// PostInit.
        /// </summary>
        public override void Execute(UStack stack)
        {
        }
        /// <summary>
        /// The write order (options, name, parents, body) must match the read order in Unserialize.
        /// </summary>
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(ToBinarySafe(Options));
            stream.AppendPBinaryN(ToBinarySafe(Id));
            stream.AppendPBinaryN(ToBinarySafe(Inherits));
            Decls.Serialize(stream);
        }
        public override void Unserialize(UByteBuffer stream)
        {
            Options = FromBinarySafe<USpkStaticStringLiteral>(stream.ReadPBinaryN());
            Id = FromBinarySafe<USpkIdentifier>(stream.ReadPBinaryN());
            Inherits = FromBinarySafe<USpkStaticStringLiteral>(stream.ReadPBinaryN());
            // The body is read into the existing Decls list. Init() then rebuilds the function
            // table and the parent list, and clears both flags.
            Decls.Unserialize(stream);
            Init();
        }
    }
}
