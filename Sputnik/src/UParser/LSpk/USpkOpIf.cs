/*
 * Implements the conditional operator in two forms: 'c ? a : b' picks a when c is true, and 'c !?
 * a : b' picks a when c is false. Only the chosen branch is evaluated, and the condition is judged
 * by IsTrue. Init maps the operator token to EquateTrue and must run after VType is set, as the
 * parsing constructor and Unserialize do.
 */
using System;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LEngine;

namespace Sputnik.UParser.LSpk
{
    public class USpkOpIf : USpkComputable
    {
        public USpkToken VType;
        public USpkComputable VCmp;
        public USpkComputable VIf;
        public USpkComputable VOr;
        /// <summary>
        /// True for '?', false for '!?'; derived by Init and not serialized.
        /// </summary>
        public bool EquateTrue;

        [Rule("<Op If> ::= <Op Or> '!?' <Op If> ~':' <Op If>")]
        [Rule("<Op If> ::= <Op Or> '?' <Op If> ~':' <Op If>")]
        public USpkOpIf(USpkComputable vCmp, USpkToken vType, USpkComputable vIf, USpkComputable vOr)
        {
            VCmp = vCmp;
            VType = vType;
            VIf = vIf;
            VOr = vOr;
            Init();
        }

        public USpkOpIf()
        {
            VCmp = null;
            VType = null;
            VIf = null;
            VOr = null;
        }

        public override IToken Token {
            get {
                return this;
            }
        }

        public override USpkComputableType Type {
            get {
                return USpkComputableType.Generic;
            }
        }

        public void Init()
        {
            EquateTrue = VType.Value == "?";
        }

        public override void Execute(UStack stack)
        {

            USv vif = VCmp.GetSv(stack);
            // Example: with c false, 'c ? 1 : 2' yields 2, while 'c !? 1 : 2' yields 1.
            if (EquateTrue)
                stack.SetRetVar(vif.IsTrue() ? VIf.GetSv(stack) : VOr.GetSv(stack));
            else
                stack.SetRetVar(!vif.IsTrue() ? VIf.GetSv(stack) : VOr.GetSv(stack));
        }

        

        public override void Serialize(UByteBuffer stream)
        {
            // The four fields are written in the order Unserialize reads them back.
            stream.AppendPBinaryN(VCmp.ToBinary());
            stream.AppendPBinaryN(VType.ToBinary());
            stream.AppendPBinaryN(VIf.ToBinary());
            stream.AppendPBinaryN(VOr.ToBinary());
        }
        public override void Unserialize(UByteBuffer stream)
        {
            VCmp = USpkComputable.FromBinary(stream.ReadPBinaryN());
            VType = (USpkToken)USpkComputable.FromBinary(stream.ReadPBinaryN());
            VIf = USpkComputable.FromBinary(stream.ReadPBinaryN());
            VOr = USpkComputable.FromBinary(stream.ReadPBinaryN());
            Init();
        }
    }
}
