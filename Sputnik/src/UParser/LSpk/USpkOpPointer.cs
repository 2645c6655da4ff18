/*
 * Provides the two reference operators. '&' evaluates its operand and returns a new value that
 * wraps the operand's value inside a UOv. '*' asks a value for the one it refers to through
 * GetRealSv and returns that. Each class serializes only its operand.
 */
using System;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;
using Sputnik.LEngine;

namespace Sputnik.UParser.LSpk
{
    public class USpkOpPointer : USpkComputable
    {
        public USpkComputable Expr;

        [Rule("<Op Unary> ::= ~'&' <Op Unary>")]
        public USpkOpPointer(USpkComputable expr)
        {
            Expr = expr;
        }

        public USpkOpPointer()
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
            USv result = Expr.GetSv(stack);
            // The result is placed in the UOv as obtained, without a Clone call first.
            stack.SetRetVar(new USv(new UOv(result)));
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
    /// <summary>
    /// Implements '*', the counterpart of '&amp;' above.
    /// </summary>
    public class USpkOpPointerResolve : USpkComputable
    {
        public USpkComputable Expr;

        [Rule("<Op Unary> ::= ~'*' <Op Unary>")]
        public USpkOpPointerResolve(USpkComputable expr)
        {
            Expr = expr;
        }

        public USpkOpPointerResolve()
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
            var real = sv.GetRealSv();
            // When nothing is referenced, the method returns without resetting or setting the
            // return value.
            if (real == null) {
                return;
            }
            stack.SetRetVar(real);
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
