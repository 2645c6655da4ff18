/*
 * Represents a parenthesised call argument list. The parser's expression node is flattened into a
 * USpkComputableList, and "()" gives an empty list. Executing the block hands that list to the
 * engine's Spk.Execute. Serialize and Unserialize only write or read the list, so the binary form
 * of the block is exactly the list's own.
 */
using Sputnik.LEngine;
using Sputnik.LBinary;
using Sputnik.BSNParser.Semantic;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Lexer;

namespace Sputnik.UParser.LSpk
{
    public class USpkCallBlock : USpkComputable
    {
        public USpkComputableList ComputableList;

        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<CallBlock> ::= ~'(' <Expressions> ~')'")]
        public USpkCallBlock(USpkComputable exprs)
        {
            ComputableList = USpkComputableList.Parse(exprs);
        }

        [Rule("<CallBlock> ::= ~'(' ~')'")]
        public USpkCallBlock()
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
