/*
 * Implements the two null-test operators. '??' yields the left value unless it is null. '!!'
 * yields the right value only when the left is not null, and otherwise the null left value. The
 * right operand is evaluated only in the case that needs it. Init derives Style from the operator
 * token and must run whenever VType changes, which the parsing constructor and Unserialize both
 * do.
 */
using System;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LEngine;

namespace Sputnik.UParser.LSpk
{
    public class USpkOpAssignIf : USpkComputable
    {
        /// <summary>
        /// True for '??', false for '!!'; set only by Init, so it stays false on a bare instance
        /// until Unserialize runs.
        /// </summary>
        public bool Style;
        public USpkToken VType;
        public USpkComputable VCmp;
        public USpkComputable VStm;

        [Rule("<Op Unary> ::= <Op Pointer> '!!' <Op Unary>")]
        [Rule("<Op Unary> ::= <Op Pointer> '??' <Op Unary>")]
        public USpkOpAssignIf(USpkComputable vCmp, USpkToken vType, USpkComputable vStm)
        {
            VCmp = vCmp;
            VType = vType;
            VStm = vStm;
            Init();
        }

        public USpkOpAssignIf()
        {
            VCmp = null;
            VType = null;
            VStm = null;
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

        public override void Execute(UStack stack)
        {

            if (Style) {
                USv sv = VCmp.GetSv(stack);
                // Example: 'a ?? b' with a null gives b; with a holding 5 it gives 5, and b is
                // never evaluated.
                stack.SetRetVar(!sv.IsNull() ? sv : VStm.GetSv(stack));
            }
            else {
                USv sv = VCmp.GetSv(stack);
                // Example: 'a !! b' with a null returns that null value; with a holding 5 it
                // returns b.
                stack.SetRetVar(sv.IsNull() ? sv : VStm.GetSv(stack));
            }
        }
        public void Init()
        {
            Style = VType.Value == "??";
        }

        public override void Serialize(UByteBuffer stream)
        {
            // The order VCmp, VType, VStm must match Unserialize.
            stream.AppendPBinaryN(VCmp.ToBinary());
            stream.AppendPBinaryN(VType.ToBinary());
            stream.AppendPBinaryN(VStm.ToBinary());
        }
        public override void Unserialize(UByteBuffer stream)
        {
            VCmp = USpkComputable.FromBinary(stream.ReadPBinaryN());
            VType = (USpkToken)USpkComputable.FromBinary(stream.ReadPBinaryN());
            VStm = USpkComputable.FromBinary(stream.ReadPBinaryN());
            Init();
        }
    }
}
