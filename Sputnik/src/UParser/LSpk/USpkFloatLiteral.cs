/*
 * Turns a float literal token into a float that Execute places on the stack. The constructor
 * removes the suffix and separators before parsing, and Serialize and Unserialize carry the value
 * with the 'f' pack code.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LExtensions;
using Sputnik.BSNParser.Semantic;
using System.Globalization;

namespace Sputnik.UParser.LSpk
{
      [Terminal("FloatLiteral")]
    public class USpkFloatLiteral : USpkComputable
    {
        public float Value;
        public USpkFloatLiteral()
        {
        }
        public USpkFloatLiteral(string value)
        {
            // Removes the trailing suffix character, so a token of the digits 2.5 followed by the
            // suffix leaves valueN as 2.5.
            string valueN = value.Substring(0, value.Length - 1);
            // Underscores are dropped and the invariant culture makes '.' the decimal point, while
            // commas pass as group separators. A failed parse leaves 0.
            bool res = float.TryParse(valueN.Replace("_", ""), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out Value);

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
            stream.AppendPack('f', Value);
        }
        public override void Unserialize(UByteBuffer stream)
        {
            Value = stream.ReadUnpack('f').ToFloat();
        }
    }
}
