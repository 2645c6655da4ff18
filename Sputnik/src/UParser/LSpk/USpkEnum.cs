/*
 * Models an enum declaration: an optional option string, an optional name and a list of members,
 * each either a bare variable or a parameter that may have a default. Init(stack) parses the
 * options and gives each member a running integer, storing it in Vars and as a local variable so
 * later default expressions can refer to earlier members; it then removes or restores those
 * locals. Execute evaluates only anonymous enums, and named ones return at once. The parameterless
 * Init, used by the flagged constructors and after Unserialize, resets Vars and reads only the f
 * and r options, computing no values.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LBinary;
using Sputnik.LUtils;
using Sputnik.BSNParser.Semantic;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Lexer;
using System.Collections.Generic;

namespace Sputnik.UParser.LSpk
{
    public class USpkEnum : USpkComputable
    {
        /// <summary>
        /// Comma-separated option string such as "f", "r", "#" or "i:N", lower-cased before use;
        /// null when the declaration has none.
        /// </summary>
        public USpkStaticStringLiteral Flags;
        public USpkIdentifier Id;
        public USpkComputableList Args;
        /// <summary>
        /// Name text of Id, or empty for an anonymous enum.
        /// </summary>
        public string EName;
		/// <summary>
		/// Maps each lower-case member name to its integer value; filled by Init(stack).
		/// </summary>
		public UAv Vars;
        public bool OptFlags;
        public bool OptReplace;
        public bool OptIncremental;
        /// <summary>
        /// Step for the "i" option: 1 for a bare "i", otherwise the number after the colon, so
        /// "i:5" gives 5.
        /// </summary>
        public int IncrementalBy;

        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Enum;

        [Rule("<Enum Decl> ::= ~Enum Identifier ~'{' <Params> ~'}'")]
        public USpkEnum(USpkIdentifier identifier, USpkComputable args)
        {
            // Unlike the flagged forms, this constructor does not call Init, so Vars stays unset
            // until Init(stack) runs.
            Id = identifier;
            Args = USpkComputableList.Parse(args);
            EName = Id.GetValue();
            Flags = null;
        }

        [Rule("<Enum Decl> ::= ~Enum ~'{' <Params> ~'}'")]
        public USpkEnum(USpkComputable args)
        {
            Id = null;
            Args = USpkComputableList.Parse(args);
            EName = "";
            Flags = null;
        }

        [Rule("<Enum Decl> ::= StaticStringLiteral ~Enum Identifier ~'{' <Params> ~'}'")]
        public USpkEnum(USpkStaticStringLiteral flags, USpkIdentifier identifier, USpkComputable args)
        {
            Flags = flags;
            Id = identifier;
            Args = USpkComputableList.Parse(args);
            Init();
        }

        [Rule("<Enum Decl> ::= StaticStringLiteral ~Enum ~'{' <Params> ~'}'")]
        public USpkEnum(USpkStaticStringLiteral flags, USpkComputable args)
        {
            Flags = flags;
            Id = null;
            Args = USpkComputableList.Parse(args);
            Init();
        }

        public USpkEnum()
        {
            Flags = null;
            Id = null;
            Args = new USpkComputableList();
            Init();
        }
        public void Init()
        {
            // Only EName, Vars and the f and r options are set here. OptIncremental and
            // IncrementalBy keep their values until Init(stack) runs.
            EName = Id != null ? Id.GetValue() : "";
            Vars = new UAv();
            var flags = Flags != null ? Flags.Value.ToLower() : "";
            OptFlags = false;
            OptReplace = false;
            foreach (string opt in flags.SimpleCsv(','))
            {
                if (opt == "f")
                {
                    OptFlags = true;
                }
                if (opt == "r")
                {
                    OptReplace = true;
                }
            }
        }
        public void Init(UStack stack)
        {
            var flags = Flags != null ? Flags.Value.ToLower() : "";
            OptFlags = false;
            OptReplace = false;
            OptIncremental = false;
            IncrementalBy = 0;
            // Set by the "#" option.
            bool sameScope = false;
            foreach (string opt in flags.SimpleCsv(','))
            {
                switch (opt)
                {
                    case "f":
                        OptFlags = true;
                        break;
                    case "r":
                        OptReplace = true;
                        break;
                    case "#":
                        sameScope = true;
                        break;
                    default:
                        // Any option starting with i selects incremental numbering, and in the
                        // step below it takes priority over f.
                        if (opt.StartsWith("i"))
                        {
                            var vals = opt.Split(':');
                            IncrementalBy = vals.Length == 2 ? vals[1].StringToInt32(false) : 1;
                            OptIncremental = true;
                        }
                        break;
                }
            }
            // With "#" the method stops here, so Vars keeps its earlier contents and no member
            // values or locals are written.
            if (sameScope)
            {
                return;
            }
            Vars = new UAv();
            // locals records names that were not locals before and must be removed at the end,
            // which happens only for named enums. lrefs saves a name's earlier local so it can be
            // put back.
            var locals = new Dictionary<string, bool>();
            var lrefs = new Dictionary<string, USv>();
            // Running value given to the next member; it starts at 0.
            long currentInteger = 0;
            for (int i = 0; i < Args.Computables.Length; i++)
            {
                USpkComputable arg = Args.Computables[i];
                if (arg is USpkSv)
                {
                    var sv = arg as USpkSv;
                    var val = new USv(currentInteger);
                    Vars.Set(sv.ValueLower, val);
                    // An existing local is saved once and deleted, and then the member value is
                    // set as a local so default expressions later in the list can see it. The
                    // ContainsKey checks keep the first saved entry when a name appears twice.
                    bool local_val_existed = UVariableTable.LocalExists(sv.ValueLower, stack);
                    if (Id != null && !local_val_existed && !locals.ContainsKey(sv.ValueLower))
                    {
                        locals.Add(sv.ValueLower, false);
                    }
                    if (local_val_existed && !lrefs.ContainsKey(sv.ValueLower))
                    {
                        lrefs.Add(sv.ValueLower, UVariableTable.GetSvLocal(sv.ValueLower, stack));
                        UVariableTable.DelSvLocal(sv.ValueLower, stack);
                    }
                    UVariableTable.SetSvLocal(sv.ValueLower, val, UOperationType.Eq, stack);
                    // Step rules: incremental adds IncrementalBy; f doubles a positive value, and
                    // a value of 0 or below goes up by one; otherwise one is added. With f the
                    // members get 0, 1, 2, 4, 8, and with "i:5" they get 0, 5, 10.
                    if (OptIncremental)
                    {
                        currentInteger += IncrementalBy;
                    }
                    else if (OptFlags)
                    {
                        if (currentInteger > 0)
                        {
                            currentInteger *= 2;
                        }
                        else
                        {
                            currentInteger++;
                        }
                    }
                    else
                    {
                        currentInteger++;
                    }
                }
                else if (arg is USpkParam)
                {
                    var param = arg as USpkParam;
                    if (param.HasDefault)
                    {
                        // A default replaces the running value, so { $a = 10, $b } gives 10 and
                        // then 11. The expression is evaluated now, against locals that already
                        // include the earlier members.
                        currentInteger = (long)param.ExprDefault.GetSv(stack);
						var val = new USv(currentInteger);
                        Vars.Set(param.Sv.ValueLower, val);
                        bool local_val_existed = UVariableTable.LocalExists(param.Sv.ValueLower, stack);
                        if (Id != null && !local_val_existed && !locals.ContainsKey(param.Sv.ValueLower))
                        {
                            locals.Add(param.Sv.ValueLower, false);
                        }
                        if (local_val_existed && !lrefs.ContainsKey(param.Sv.ValueLower))
                        {
                            lrefs.Add(param.Sv.ValueLower, UVariableTable.GetSvLocal(param.Sv.ValueLower, stack));
                            UVariableTable.DelSvLocal(param.Sv.ValueLower, stack);
                        }
                        UVariableTable.SetSvLocal(param.Sv.ValueLower, val, UOperationType.Eq, stack);
                        if (OptIncremental)
                        {
                            currentInteger += IncrementalBy;
                        }
                        else if (OptFlags)
                        {
                            if (currentInteger > 0)
                            {
                                currentInteger *= 2;
                            }
                            else
                            {
                                currentInteger++;
                            }
                        }
                        else
                        {
                            currentInteger++;
                        }
                    }
                    else
                    {
                        // A parameter without a default behaves like a bare member and takes the
                        // running value.
                        var val = new USv(currentInteger);
                        Vars.Set(param.Sv.ValueLower, val);
                        bool local_val_existed = UVariableTable.LocalExists(param.Sv.ValueLower, stack);
                        if (Id != null && !local_val_existed && !locals.ContainsKey(param.Sv.ValueLower))
                        {
                            locals.Add(param.Sv.ValueLower, false);
                        }
                        if (local_val_existed && !lrefs.ContainsKey(param.Sv.ValueLower))
                        {
                            lrefs.Add(param.Sv.ValueLower, UVariableTable.GetSvLocal(param.Sv.ValueLower, stack));
                            UVariableTable.DelSvLocal(param.Sv.ValueLower, stack);
                        }
                        UVariableTable.SetSvLocal(param.Sv.ValueLower, val, UOperationType.Eq, stack);
                        if (OptIncremental)
                        {
                            currentInteger += IncrementalBy;
                        }
                        else if (OptFlags)
                        {
                            if (currentInteger > 0)
                            {
                                currentInteger *= 2;
                            }
                            else
                            {
                                currentInteger++;
                            }
                        }
                        else
                        {
                            currentInteger++;
                        }
                    }
                }
            }
            // Names created here are removed, which happens only for named enums, so an anonymous
            // enum leaves its members as locals. Every name that was already a local gets its
            // saved value back.
            foreach (var kvp in locals)
            {
                UVariableTable.DelSvLocal(kvp.Key, stack);
            }
            foreach (var kvp in lrefs)
            {
                UVariableTable.SetSvLocalRef(kvp.Key, kvp.Value, stack);
            }
        }
        public override void Execute(UStack stack)
        {
            // Named enums are not evaluated here; USpkEmbeddedEnum hands them to the engine's
            // AddTokens instead.
            if (Id != null)
            {
                return;
            }
            Init(stack);
        }
        public override void Serialize(UByteBuffer stream)
        {
            // Flags and Id may be null, hence the Safe helpers. Unserialize reads in the same
            // order: Flags, Id, then the member list.
            stream.AppendPBinaryN(ToBinarySafe(Flags));
            stream.AppendPBinaryN(ToBinarySafe(Id));
            Args.Serialize(stream);
        }
        public override void Unserialize(UByteBuffer stream)
        {
            Flags = FromBinarySafe<USpkStaticStringLiteral>(stream.ReadPBinaryN());
            Id = FromBinarySafe<USpkIdentifier>(stream.ReadPBinaryN());
            Args.Unserialize(stream);
            // Only the parameterless Init runs after loading, so Vars is empty until Init(stack)
            // is called.
            Init();
        }
    }
}
