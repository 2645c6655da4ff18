/*
 * Implements logical '!': the operand's truthiness, as judged by IsTrue, is inverted and stored as
 * a boolean return value. No clone is needed because the operand's value is only read.
 * Serialization covers only the operand.
 */
using System;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LEngine;

namespace Sputnik.UParser.LSpk
{
    public class USpkOpNot : USpkComputable
    {
        public USpkComputable Expr;

        [Rule("<Op Unary> ::= ~'!' <Op Unary>")]
        public USpkOpNot(USpkComputable expr)
        {
            Expr = expr;
        }

        public USpkOpNot()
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
            USv sv = Expr.GetSv(stack);
            // Example: an operand for which IsTrue is false yields true.
            bool val = !sv.IsTrue();
            stack.SetRetVar(val);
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
