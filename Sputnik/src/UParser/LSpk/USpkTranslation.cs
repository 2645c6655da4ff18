using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LString;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
    /// <summary>
    /// A character translation literal such as `tr/a-z/A-Z/` (or `y/a-z/A-Z/`). The operator
    /// letters before the first slash are dropped and the rest is handed to a UTr, which builds
    /// the search and replace lists on Recompile. Evaluated on its own the literal gives itself as
    /// an object, so it can be stored and passed to tr().
    /// </summary>
    [Terminal("Translation")]
    public class USpkTranslation : USpkComputable
    {
        public UTr Transer;

        public USpkTranslation()
        {
            Transer = new UTr("");
        }

        public USpkTranslation(string value)
        {
            Transer = new UTr(USpkRegexMatch.StripOperator(value));
        }

        public override IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        public override void Execute(UStack stack)
        {
            stack.SetRetVar((object)this, true);
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPStringN(Transer.Value);
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Transer = new UTr(stream.ReadPStringN());
        }
    }
}
