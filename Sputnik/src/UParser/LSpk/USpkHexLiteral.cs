/*
 * Turns a signed hex literal token into a 64-bit value that Execute places on the stack. Serialize
 * and Unserialize carry it with the 'q' pack code.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LUtils;
using Sputnik.LExtensions;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
      [Terminal("HexLiteral")]
    public class USpkHexLiteral : USpkComputable
    {
        public long Value;
        public USpkHexLiteral()
        {
        }
        /// <summary>
        /// The whole token goes to UStringUtils.StringToInt64 with cutSuffix false and nothing cut
        /// beforehand, unlike the unsigned hex literal, which drops its last character first.
        /// </summary>
        public USpkHexLiteral(string value)
        {
            //parse: hex
            Value = UStringUtils.StringToInt64(value, cutSuffix:false);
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
