using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LString;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
    /// <summary>
    /// A match pattern literal such as `m/ab+c/i`. The operator letters before the first slash are
    /// dropped and the rest ("/ab+c/i") is handed to a URegexMatch, which compiles it on Recompile.
    /// Evaluated on its own the literal gives itself as an object, so it can be stored in a
    /// variable and passed to the functions that take a pattern.
    /// </summary>
    [Terminal("RegexMatch")]
    public class USpkRegexMatch : USpkComputable
    {
        public URegexMatch Matcher;

        public USpkRegexMatch()
        {
            Matcher = new URegexMatch("");
        }

        public USpkRegexMatch(string value)
        {
            Matcher = new URegexMatch(StripOperator(value));
        }

        /// <summary>
        /// Removes the leading operator letters ("m", "s", "tr", "y" ...), so "m/a/i" gives "/a/i".
        /// Text that does not start with letters is returned as it is.
        /// </summary>
        public static string StripOperator(string value)
        {
            if (value == null)
            {
                return "";
            }
            int i = 0;
            while (i < value.Length && char.IsLetter(value[i]))
            {
                i++;
            }
            return value.Substring(i);
        }

        public override IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        public override void Execute(UStack stack)
        {
            stack.SetRetVar((object)this, true);
        }

        /// <summary>
        /// Only the pattern text is stored; the compiled state is rebuilt by the next Recompile.
        /// </summary>
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPStringN(Matcher.Value);
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Matcher = new URegexMatch(stream.ReadPStringN());
        }
    }
}
