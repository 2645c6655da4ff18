/*
 * Turns an octal literal token into a signed 64-bit value that Execute places on the stack.
 * Serialize and Unserialize carry it with the 'q' pack code.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LExtensions;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
      [Terminal("OctLiteral")]
    public class USpkOctLiteral : USpkComputable
    {
        public long Value;
        public USpkOctLiteral()
        {
        }
        public USpkOctLiteral(string value)
        {
            //parse: octal
            try
            {
                string valueN = value.Replace("_", "");
                // Parses the digits in base 8 into a long, then passes that long through its
                // decimal string back to a long, which gives the same number: 17 becomes 15, then
                // "15", then 15. A digit 8 or 9 or other bad text throws and is caught, leaving 0.
                Value = System.Convert.ToInt64(System.Convert.ToString(System.Convert.ToInt64(valueN, 8), 10));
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
