/*
 * Turns an unsigned hex literal token into an unsigned 64-bit value that Execute places on the
 * stack. Serialize and Unserialize carry it with the 'Q' pack code.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LUtils;
using Sputnik.LExtensions;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
      [Terminal("UHexLiteral")]
    public class USpkUHexLiteral : USpkComputable
    {
        public ulong Value;
        public USpkUHexLiteral()
        {
        }
        public USpkUHexLiteral(string value)
        {
            //parse: hex, suf u
            string valueN = value.Substring(0, value.Length - 1);

            // The suffix was already removed above, so cutSuffix is false and UStringUtils
            // receives the prefix and digits only.
            Value = UStringUtils.StringToUInt64(valueN, cutSuffix:false);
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
            stream.AppendPack('Q', Value);
        }
        public override void Unserialize(UByteBuffer stream)
        {
            Value = stream.ReadUnpack('Q').ToUInt64();
        }
    }
}
