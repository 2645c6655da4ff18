/*
 * Collects the cases of a switch or select body into one USpkComputableList in source order.
 * Executing it does nothing, and serialization passes straight to that list.
 */
using System;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;
using Sputnik.LEngine;

namespace Sputnik.UParser.LSpk
{
    public class USpkCaseList : USpkComputable
    {
        public USpkComputableList ComputableList;

        [Rule("<Case List> ::= <Case> <Case List>")]
        [Rule("<Case List> ::=")]
        public USpkCaseList(USpkComputable decl, USpkCaseList decls)
        {
            // The grammar is right-recursive, so the rest of the list is built first and its list
            // is reused here. The empty production gives a null rest, which starts a new list.
            this.ComputableList = ((decls == null) ? new USpkComputableList() : decls.ComputableList);
            if (decl != null)
            {
                // Prepending keeps source order. For "case A … case B …" the inner list is [B],
                // and inserting A at 0 gives [A, B].
                this.ComputableList.Insert(0, decl);
            }
        }

        public USpkCaseList()
        {
            this.ComputableList = new USpkComputableList();
        }

        public override IToken Token
        {
            get
            {
                return this;
            }
        }

        public override USpkComputableType Type
        {
            get
            {
                return USpkComputableType.Generic;
            }
        }

        public override void Execute(UStack stack)
        {
        }

        public override void Serialize(UByteBuffer stream)
        {
            this.ComputableList.Serialize(stream);
        }

        public override void Unserialize(UByteBuffer stream)
        {
            this.ComputableList.Unserialize(stream);
        }
    }
}
