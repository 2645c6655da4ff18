/*
 * Turns a boolean literal token into a bool that Execute places on the stack. The value is stored
 * in the byte buffer as a single byte, and the constructor never throws on unexpected text.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LExtensions;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
      [Terminal("BooleanLiteral")]
    public class USpkBooleanLiteral : USpkComputable
    {
        // "remember" in stack: object
        // left on stack: X normal return value (equals stack object afterwards)

        public bool Value;
        public USpkBooleanLiteral()
        {
        }
        public USpkBooleanLiteral(string value)
        {
            // Lowercasing makes the match case-insensitive, so TRUE and True both give true, and
            // any other text falls to the default and gives false.
            switch(value.ToLower())
            {
                case "true":    Value = true;   break;
                case "false":   Value = false;  break;
                default:        Value = false;  break;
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
            // Written as a 'C' byte of 1 or 0; Unserialize treats any nonzero byte as true, so the
            // pair round-trips exactly.
            stream.AppendPack('C', Value ? 1 : 0);
        }
        public override void Unserialize(UByteBuffer stream)
        {
            Value = stream.ReadUnpack('C').ToByte() != 0;
        }
    }
}
