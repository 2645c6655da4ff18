/*
 * Collects the declarations inside a class body into one list, built through a right-recursive
 * grammar rule. Executing it runs the list through the engine's Spk.Execute, and serialization is
 * just the list.
 */
using Sputnik.LEngine;
using Sputnik.LBinary;
using Sputnik.BSNParser.Semantic;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Lexer;

namespace Sputnik.UParser.LSpk
{
    public class USpkClassDecls : USpkComputable
    {
        public USpkComputableList ComputableList;

        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<ClassDecls> ::= <ClassDecl> <ClassDecls>")]
        public USpkClassDecls(USpkComputable decl, USpkClassDecls decls)
        {
            // The tail's list is reused rather than copied, and each declaration is inserted at
            // the front. For A B C the reductions go C, then B, then A, so the list ends as A, B,
            // C in source order. A null declaration adds nothing.
            ComputableList = decls == null ? new USpkComputableList() : decls.ComputableList;
            if (decl != null)
            {
                ComputableList.Insert(0, decl);
            }
        }

        [Rule("<ClassDecls> ::=")]
        public USpkClassDecls()
        {
            ComputableList = new USpkComputableList();
        }
        public override void Execute(UStack stack)
        {
            stack.Spk.Execute(stack, ComputableList);
        }
        public override void Serialize(UByteBuffer stream)
        {
            ComputableList.Serialize(stream);
        }
        public override void Unserialize(UByteBuffer stream)
        {
            ComputableList.Unserialize(stream);
        }
    }
}
