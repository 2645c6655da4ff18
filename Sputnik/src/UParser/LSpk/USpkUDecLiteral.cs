/*
 * Turns an unsigned decimal literal token into an unsigned 64-bit value that Execute places on the
 * stack. Serialize and Unserialize carry it with the 'Q' pack code.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LExtensions;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
      [Terminal("UDecLiteral")]
    public class USpkUDecLiteral : USpkComputable
    {
        public ulong Value;
        public USpkUDecLiteral()
        {
        }
        public USpkUDecLiteral(string value)
        {
            string valueN = value.Substring(0, value.Length - 1);
            // After the suffix and the underscores are removed, ulong.TryParse rejects a minus
            // sign and anything above ulong.MaxValue, and Value becomes 0 in those cases.
            bool res = ulong.TryParse(valueN.Replace("_", ""), out Value);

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
            stream.AppendPack('Q', Value);
        }
        public override void Unserialize(UByteBuffer stream)
        {
            Value = stream.ReadUnpack('Q').ToUInt64();
        }
    }
}
