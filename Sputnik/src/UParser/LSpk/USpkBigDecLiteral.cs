/*
 * Turns a big decimal literal token into a UBigInt. Execute hands a clone of that value to the
 * stack, and Serialize and Unserialize carry it through the byte buffer as one binary block made
 * from the number's bytes.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LMath;
using Sputnik.LExtensions;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
    [Terminal("BigDecLiteral")]
    public class USpkBigDecLiteral : USpkComputable
    {
        public UBigInt Value;
        public USpkBigDecLiteral()
        {
        }
        public USpkBigDecLiteral(string value)
        {
            // Cuts the last character, the suffix, and removes underscore separators before
            // building the UBigInt, so the digits 1_000 plus the suffix become 1000.
            Value = new UBigInt(value.Substring(0, value.Length - 1).Replace("_", ""));
        }
        //////////////
        public override BSNParser.Parser.IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        public override void Execute(UStack stack)
        {
            stack.SetRetVar((string)Value.Clone(), cloned:true);
        }
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(this.Value.ToByteArray());
        }
        public override void Unserialize(UByteBuffer stream)
        {
            // Rebuilds the number from the same byte array that Serialize wrote, so the two
            // methods must keep the same single field.
            this.Value = new UBigInt(stream.ReadPBinaryN());
        }
    }
}
