/*
 * Turns a binary literal token into a signed 64-bit value. Execute places that value on the stack,
 * and Serialize and Unserialize carry it with the 'q' pack code.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LExtensions;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
      [Terminal("BinLiteral")]
    public class USpkBinLiteral : USpkComputable
    {
        public long Value;
        public USpkBinLiteral()
        {
        }
        public USpkBinLiteral(string value)
        {
            //parse: binary
            try
            {
                // Skips the two-character prefix and reads the rest in base 2, so the digits 101
                // give 5. Sixty-four digits starting with 1 come out negative, and any text
                // Convert rejects lands in the catch and leaves 0.
                Value = System.Convert.ToInt64(value.Substring(2), 2);
            }
            catch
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
