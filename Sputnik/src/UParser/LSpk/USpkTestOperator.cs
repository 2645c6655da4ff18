/*
 * Holds the letters of a file-test operator for USpkOpTest, which walks them one by one. Execute
 * does nothing, since the node is only read, never evaluated.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
    [Terminal("TestOperator")]
    public class USpkTestOperator : USpkComputable
    {
        public string Value;
        public USpkTestOperator()
        {
        }
        public USpkTestOperator(string value)
        {
            // Drops the operator's first character and leaves only the test letters. A
            // single-character token leaves an empty string, which USpkOpTest treats as a passing
            // test.
            this.Value = value.Substring(1);
        }
        //////////////
        public override BSNParser.Parser.IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        public override void Execute(UStack stack)
        {
        }
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPStringN(Value);
        }
        public override void Unserialize(UByteBuffer stream)
        {
            Value = stream.ReadPStringN();
        }
    }
}
