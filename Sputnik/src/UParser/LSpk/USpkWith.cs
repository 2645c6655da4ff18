/*
 * Implements `with (expr) statement`. The expression must evaluate to a class object, and the body
 * then runs against that object's own stack instead of the caller's. Any other value clears the
 * return slot and skips the body.
 */
namespace Sputnik.UParser.LSpk
{
    using LBinary;

    using LEngine;
    using LInterfaces;

    using BSNParser.Parser;
    using BSNParser.Semantic;

    public class USpkWith : USpkComputable
    {
        public USpkComputable Expr;
        public USpkComputableList ComputableList;
        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<Normal Stm> ::= ~With '(' ~')' <Then Stm>")]
        [Rule("<Normal Stm> ::= ~With ~'(' <Expression> ~')' <Then Stm>")]
        public USpkWith(USpkComputable expr, USpkComputable decls)
        {
            Expr = expr;
            ComputableList = USpkComputableList.Parse(decls);
        }

        public USpkWith()
        {
            Expr = null;
            ComputableList = new USpkComputableList();
        }

        public override void Execute(UStack stack)
        {
            USv sv = Expr.GetSv(stack);
            IUClass clss = sv.GetObject<IUClass>();

            if (clss == null || !clss.IsClass())
            {
                stack.ResetRetVar();
                return;
            }

            // Passing the object's stack makes the statements run in the object's scope; the
            // caller's stack is not used for the body.
            stack.Spk.Execute(clss.GetStack(), ComputableList);
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream
                .AppendPBinaryN(Expr.ToBinary())
                ;
            ComputableList.Serialize(stream);
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Expr = FromBinary(stream.ReadPBinaryN());
            // Read back in the order Serialize wrote them: the expression first, then the
            // statement list.
            ComputableList.Unserialize(stream);
        }
    }
}
