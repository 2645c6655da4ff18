/*
 * Turns an unsigned octal literal token into an unsigned 64-bit value that Execute places on the
 * stack. Serialize and Unserialize carry it with the 'Q' pack code.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LExtensions;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
      [Terminal("UOctLiteral")]
    public class USpkUOctLiteral : USpkComputable
    {
        public ulong Value;
        public USpkUOctLiteral()
        {
        }
        public USpkUOctLiteral(string value)
        {
            try
            {
                // Cuts the trailing suffix character, then removes the underscore separators.
                string valueN = value.Substring(0, value.Length - 1);

                //parse: octal
                valueN = valueN.Replace("_", "");
                // Reads the digits in base 8 as a signed long, then converts them through their
                // decimal string into a ulong: 777 gives 511, then "511", then 511. Any exception
                // in the chain, such as from an 8 or a 9, is caught and leaves 0.
                Value = System.Convert.ToUInt64(System.Convert.ToString(System.Convert.ToInt64(valueN.Replace("_", ""), 8), 10));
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
