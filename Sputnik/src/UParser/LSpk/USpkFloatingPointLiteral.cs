/*
 * Turns a plain floating-point literal token into a double that Execute places on the stack.
 * Serialize and Unserialize carry it with the 'd' pack code.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LExtensions;
using Sputnik.BSNParser.Semantic;
using System.Globalization;

namespace Sputnik.UParser.LSpk
{
      [Terminal("FloatingPointLiteral")]
    public class USpkFloatingPointLiteral : USpkComputable
    {
        public double Value;
        public USpkFloatingPointLiteral()
        {
        }
        public USpkFloatingPointLiteral(string value)
        {
            // Unlike the double and float literal classes, nothing is cut from the end. The whole
            // token, with underscores removed, goes to double.TryParse under the invariant
            // culture, so 3.14 and 1,000.5 both parse, and a failed parse leaves 0.
            bool res = double.TryParse(value.Replace("_", ""), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out Value);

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
            stream.AppendPack('d', Value);
        }
        public override void Unserialize(UByteBuffer stream)
        {
            Value = stream.ReadUnpack('d').ToDouble();
        }
    }
}
