using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
    /// <summary>
    /// A variable reference with the scope written before it: `my $x` (local), `global $x`,
    /// `const $x` (a global constant) or a plain `$x`, which looks in the locals first and then
    /// in the globals. Reading a variable that does not exist creates it empty in that scope, so
    /// the node always returns the stored variable object itself and an assignment can write
    /// through it. A constant is the exception: only the reference that creates it gets the
    /// stored object (so `const $x = 5` sets it); every later read gets a copy, so writes to it
    /// are lost.
    /// </summary>
    public class USpkSvScope : USpkComputable
    {
        /// <summary>
        /// The scope token as parsed: a USpkToken holding "my", "global" or "const", or
        /// USpkEmptyScope when no scope was written.
        /// </summary>
        public USpkComputable Scope;
        public USpkSv Sv;

        //computed on initialization or deserialization:
        public USpkVarScope VarScope;
        /// <summary>
        /// True only for `my $x`: the reference declares a local of its own.
        /// </summary>
        public bool IsDeclaration;
        /// <summary>
        /// True for `const $x`.
        /// </summary>
        public bool IsConst;

        [Rule("<Value> ::= <Scope> SV")]
        public USpkSvScope(USpkComputable scope, USpkSv sv)
        {
            this.Scope = scope;
            this.Sv = sv;
            this.Init();
        }

        public USpkSvScope()
        {
            this.Scope = null;
            this.Sv = null;
            this.VarScope = USpkVarScope.Any;
            this.IsDeclaration = false;
            this.IsConst = false;
        }

        public override IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        /// <summary>
        /// The lowercase name as written, without the leading dollars. For a variable variable
        /// (`$$x`) this is the innermost name; GetName gives the name actually used at run time.
        /// </summary>
        public string Name => this.Sv.ValueLower;

        /// <summary>
        /// Works out VarScope from the scope token; anything but "my", "global" or "const"
        /// (including no token at all) searches locals first, then globals.
        /// </summary>
        public void Init()
        {
            this.VarScope = USpkVarScope.Any;
            this.IsDeclaration = false;
            this.IsConst = false;
            USpkToken token = this.Scope as USpkToken;
            if (token != null && token.Value != null)
            {
                switch (token.Value.ToLower())
                {
                    case "my":
                        this.VarScope = USpkVarScope.Local;
                        this.IsDeclaration = true;
                        break;
                    case "global":
                        this.VarScope = USpkVarScope.Global;
                        break;
                    case "const":
                        this.VarScope = USpkVarScope.Global;
                        this.IsConst = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Resolves variable variables: every dollar after the first reads the variable named so
        /// far and takes its value (lowercased) as the next name, so with $a = "b" and $b = "c",
        /// `$$$a` names the variable "c". The intermediate names are looked up locals first, then
        /// globals.
        /// </summary>
        public string GetName(UStack stack)
        {
            string name = this.Sv.ValueLower;
            for (int i = 1; i < this.Sv.SymCount; i++)
            {
                name = UVariableTable.GetSv(USpkVarScope.Any, name, stack).ToString().ToLower();
            }
            return name;
        }

        /// <summary>
        /// Returns the variable object in this node's scope, creating it empty first when it does
        /// not exist yet.
        /// </summary>
        public USv GetVar(UStack stack)
        {
            string name = this.GetName(stack);
            if (this.IsConst)
            {
                lock (stack.Spk.VariableLock)
                {
                    if (!UVariableTable.GlobalExists(name, stack))
                    {
                        USv sv = new USv();
                        UVariableTable.SetSvGlobalRef(name, sv, stack);
                        UVariableTable.AddConst(name, stack);
                        return sv;
                    }
                }
                // An existing constant is read as a copy.
                return UVariableTable.GetSvGlobal(name, stack);
            }
            if (!UVariableTable.Exists(this.VarScope, name, stack))
            {
                UVariableTable.SetSv(this.VarScope, name, new USv(), UOperationType.Eq, stack);
            }
            return UVariableTable.GetSv(this.VarScope, name, stack);
        }

        /// <summary>
        /// True when this reference declares a local (`my $x`) and the frame already holds a local
        /// of that name, so a plain assignment should start a fresh variable instead of writing
        /// into the old one (whose object may be shared with an array or another variable). A
        /// reference without `my` always answers false: `$x = ...` must write through to the
        /// variable a reference parameter is bound to.
        /// </summary>
        public bool VarExistsLocal(UStack stack)
        {
            if (!this.IsDeclaration)
            {
                return false;
            }
            return UVariableTable.LocalExists(this.GetName(stack), stack);
        }

        /// <summary>
        /// Drops the local of this name from the frame; the value object itself is left alone, so
        /// whatever still holds it keeps it.
        /// </summary>
        public void DeleteVarLocal(UStack stack)
        {
            UVariableTable.DelSvLocal(this.GetName(stack), stack);
        }

        public override void Execute(UStack stack)
        {
            // Returns the stored variable object, not a copy.
            stack.SetRetVar(this.GetVar(stack));
        }

        /// <summary>
        /// The field order here must match the read order in Unserialize: scope token, then the
        /// variable.
        /// </summary>
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(ToBinarySafe(this.Scope));
            stream.AppendPBinaryN(this.Sv.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            this.Scope = FromBinarySafe(stream.ReadPBinaryN());
            this.Sv = FromBinary<USpkSv>(stream.ReadPBinaryN());
            // VarScope is not saved, so it is rebuilt from the scope token.
            this.Init();
        }
    }
}
