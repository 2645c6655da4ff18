/*
 * Resolves a reference to an enum member, written as Identifier -> SV, at run time. The
 * constructor and Unserialize both call Init, which copies the lowercased enum name into Key and
 * the lowercased member name into Value. Execute uses those two strings to look up the enum in the
 * engine's enum list and then the member among that enum's variables. Only Id and Sv go into the
 * stream, so Key and Value have to be rebuilt by Init after those two are set.
 */
using System;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
    public class USpkEnumKey : USpkComputable
    {
        //------------------------------------------------------------------------------
        /// <summary>
        /// <Value> ::= Identifier ~'->' SV
        /// </summary>
        public USpkIdentifier Id;
        public USpkSv Sv;

        //computed on initialization or deserialization:
        public string Key;
        public string Value;
        [Rule("<Value> ::= Identifier ~'->' SV")]
        public USpkEnumKey(USpkIdentifier id, USpkSv sv)
        {
            this.Id = id;
            this.Sv = sv;
            this.Init();
        }
        /// <summary>
        /// Leaves Key and Value null as well; they are filled only when Unserialize runs Init.
        /// </summary>
        public USpkEnumKey()
        {
            this.Id = null;
            this.Sv = null;
        }
        public override BSNParser.Parser.IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        public void Init()
        {
            this.Key = Id.GetValue();
            this.Value = Sv.ValueLower;
        }
        //////////////
        public override void Execute(UStack stack)
        {
            // Each failed step, an unknown enum name, an entry that is not a USpkEnum, or a
            // missing member, resets the return variable and returns early.
            if (!stack.Spk.EnumList.KeyExists(Key))
            {
                stack.ResetRetVar();
                return;
            }
            USpkEnum e = stack.Spk.EnumList.Get(Key).GetObject<USpkEnum>();
            if (e == null)
            {
                stack.ResetRetVar();
                return;
            }
            if (!e.Vars.KeyExists(this.Value))
            {
                stack.ResetRetVar();
                return;
            }
            USv enumVal = e.Vars.Get(this.Value);
            // The clone is passed on, not the USv held in the enum's variable table.
            stack.SetRetVar(enumVal.Clone());
        }
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(Id.ToBinary());
            stream.AppendPBinaryN(Sv.ToBinary());
        }
        public override void Unserialize(UByteBuffer stream)
        {
            // Id and Sv are read back in the order Serialize wrote them, each from its own binary
            // block.
            Id = FromBinary<USpkIdentifier>(stream.ReadPBinaryN());
            Sv = FromBinary<USpkSv>(stream.ReadPBinaryN());
            // Key and Value are not in the stream, so they are recomputed here from the freshly
            // read Id and Sv.
            Init();
        }
    }
}
