/*
 * Turns an unsigned binary literal token into an unsigned 64-bit value that Execute places on the
 * stack. Serialize and Unserialize carry it with the 'Q' pack code.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LExtensions;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
      [Terminal("UBinLiteral")]
    public class USpkUBinLiteral : USpkComputable
    {
        public ulong Value;
        public USpkUBinLiteral()
        {
        }
        public USpkUBinLiteral(string value)
        {
            //parse: binary
            string valueN = value.Substring(0, value.Length - 1);

            try
            {
                // The suffix was already cut, and the two-character prefix is cut here, so the
                // digits 1010 give 10. Up to 64 digits fit; more digits, or any text Convert
                // rejects, end in the catch with 0.
                Value = System.Convert.ToUInt64(valueN.Substring(2), 2);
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
            stream.AppendPack('Q', Value);
        }
        public override void Unserialize(UByteBuffer stream)
        {
            Value = stream.ReadUnpack('Q').ToUInt64();
        }
    }
}
