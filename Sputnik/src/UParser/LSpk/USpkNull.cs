/*
 * Represents the null literal. Execute resets the stack's return variable, and since the node
 * holds no data, Serialize and Unserialize write and read nothing.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LExtensions;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
      [Terminal("Null")]
    public class USpkNull : USpkComputable
    {
        public USpkNull()
        {
        }
        //////////////
        public override BSNParser.Parser.IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        public override void Execute(UStack stack)
        {
            stack.ResetRetVar();
        }
        public override void Serialize(UByteBuffer stream)
        {
        }
        /// <summary>
        /// Reads nothing, matching Serialize, so the stream position after this node is unchanged.
        /// </summary>
        public override void Unserialize(UByteBuffer stream)
        {
        }
    }
}
