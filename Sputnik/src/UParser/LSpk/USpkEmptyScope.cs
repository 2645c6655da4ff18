/*
 * Stands for an empty scope produced by the empty grammar rule. It does nothing when executed and
 * writes or reads no bytes, so its serialized form is empty.
 */
using Sputnik.LEngine;
using Sputnik.LBinary;
using Sputnik.BSNParser.Semantic;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Lexer;

namespace Sputnik.UParser.LSpk
{
    public class USpkEmptyScope : USpkComputable
    {

        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<Scope> ::=")]
        public USpkEmptyScope()
        {
        }
        public override void Execute(UStack stack) { }
        public override void Serialize(UByteBuffer stream) { }
        public override void Unserialize(UByteBuffer stream) { }
    }
}
