/*
 * Turns a decimal literal token into a signed 64-bit value that Execute places on the stack.
 * Serialize and Unserialize carry it with the 'q' pack code, the same one the other signed integer
 * literals use.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LExtensions;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
      [Terminal("DecLiteral")]
    public class USpkDecLiteral : USpkComputable
    {
        public long Value;
        public USpkDecLiteral()
        {
        }
        public USpkDecLiteral(string value)
        {
            // Underscores are removed before parsing, so 1_000 gives 1000. long.TryParse uses the
            // current culture and accepts a leading sign.
            bool res = long.TryParse(value.Replace("_", ""), out Value);

            // A value outside the long range, or any other text TryParse rejects, sets Value to 0.
            if(!res)
            {
                Value = 0;
            }
        }
        //////////////
        public override BSNParser.Parser.IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        public override void Execute(UStack stack)
        {
            stack.SetRetVar(Value);
        }
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPack('q', Value);
        }
        public override void Unserialize(UByteBuffer stream)
        {
            Value = stream.ReadUnpack('q').ToInt64();
        }
    }
}
