/*
 * Implements the unary '~' operator. It evaluates the operand, complements a clone of its value
 * and stores that as the return value, so the operand itself is unchanged. Serialization writes
 * and reads only the operand's binary form.
 */
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LEngine;
using System;

namespace Sputnik.UParser.LSpk
{
    public class USpkOpBitwiseComplement : USpkComputable
    {
        public USpkComputable Expr;

        [Rule("<Op Unary> ::= ~'~' <Op Unary>")]
        public USpkOpBitwiseComplement(USpkComputable expr)
        {
            Expr = expr;
        }

        public USpkOpBitwiseComplement()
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
            // Without the clone, a variable used as the operand would be complemented in place.
            USv sv = Expr.GetSv(stack).Clone();
            sv.BitwiseComplement();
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
