using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LString;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
    /// <summary>
    /// A substitution literal such as `s/(\d+)/<$1>/g`. The operator letters before the first
    /// slash are dropped and the rest is handed to a URegexReplace, which splits it into search,
    /// replacement and flags on Recompile. Evaluated on its own the literal gives itself as an
    /// object, so it can be stored and passed to the functions that take a replacement.
    /// </summary>
    [Terminal("RegexReplace")]
    public class USpkRegexReplace : USpkComputable
    {
        public URegexReplace Replacer;

        public USpkRegexReplace()
        {
            Replacer = new URegexReplace("");
        }

        public USpkRegexReplace(string value)
        {
            Replacer = new URegexReplace(USpkRegexMatch.StripOperator(value));
        }

        public override IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        public override void Execute(UStack stack)
        {
            stack.SetRetVar((object)this, true);
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPStringN(Replacer.Value);
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Replacer = new URegexReplace(stream.ReadPStringN());
        }
    }
}
