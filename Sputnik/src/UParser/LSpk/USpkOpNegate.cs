/*
 * Implements unary minus: the operand's value is cloned, negated and set as the return value,
 * leaving the operand untouched. Only the operand is serialized.
 */
using System;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LEngine;

namespace Sputnik.UParser.LSpk
{
    public class USpkOpNegate : USpkComputable
    {
        public USpkComputable Expr;

        [Rule("<Op Unary>  ::= ~'-' <Op Unary>")]
        public USpkOpNegate(USpkComputable expr)
        {
            Expr = expr;
        }

        public USpkOpNegate()
        {
            Expr = null;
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
            // Without the clone, negating a variable operand would change the variable itself.
            USv sv = Expr.GetSv(stack).Clone();
            sv.Negate();
            stack.SetRetVar(sv);
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(Expr.ToBinary());
        }
        public override void Unserialize(UByteBuffer stream)
        {
            Expr = USpkComputable.FromBinary(stream.ReadPBinaryN());
        }
    }
}
