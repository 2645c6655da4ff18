/*
 * Holds a string literal whose escapes are resolved each time it runs. The constructor strips the
 * quotes but keeps the escaped text, and Serialize stores that escaped form. Execute turns it into
 * the final string.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LString;
using Sputnik.LUtils;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
      [Terminal("StringLiteral")]
    public class USpkStringLiteral : USpkComputable
    {
        public string Value; //escaped
        public USpkStringLiteral()
        {
        }
        /// <summary>
        /// The token needs at least two characters, because the first and last, the quotes, are
        /// cut.
        /// </summary>
        public USpkStringLiteral(string value)
        {
            //strip quotes
            string valueN = value.Substring(1, value.Length - 2);
            Value = valueN;
        }
        //////////////
        public override BSNParser.Parser.IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        public override void Execute(UStack stack)
        {
            //directly generating new objects!
            string valueUe = UStringParser.Parse(this.Value, false, true, true, true, stack);
            // The escaped text is parsed on every Execute with the current stack passed to
            // UStringParser, rather than once at construction, and the new string is handed over
            // with cloned set.
            stack.SetRetVar(valueUe, cloned: true);
        }
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPStringN(Value);
        }
        public override void Unserialize(UByteBuffer stream)
        {
            Value = stream.ReadPStringN();
        }
    }
}
