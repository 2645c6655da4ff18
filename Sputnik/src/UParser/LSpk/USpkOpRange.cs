/*
 * Builds a URange from two operands and yields its value when executed. The same Range object is
 * read directly by USpkOpArrayIndex when slicing, which inspects its pattern type and bounds
 * instead of executing this node. The parameterless constructor leaves Range null until
 * Unserialize restores the operands and runs Init.
 */
using System;
using LumenWorks.Framework.IO.Csv;
using Newtonsoft.Json.Linq;
using System.Data.SQLite;
using System.Data;
using LumenWorks.Framework.IO.Csv;
using Sputnik.BSNParser.Semantic;
using Sputnik.BSNParser.Parser;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LMath;
using Sputnik.LEngine;

namespace Sputnik.UParser.LSpk
{
    public class USpkOpRange : USpkComputable
    {
        public USpkComputable VLeft, VRight;
		public URange Range;
        
        [Rule("<Op Range> ::= <Op FlipFlop> ~rr <Op FlipFlop>")]
        public USpkOpRange(USpkComputable left, USpkComputable right)
        {
            VLeft = left;
            VRight = right;

            Init();
        }

        public USpkOpRange()
        {
            VLeft = null;
            VRight = null;
        }

        public override IToken Token
        {
            get
            {
                return this;
            }
        }

        public override USpkComputableType Type
        {
            get
            {
                return USpkComputableType.Generic;
            }
        }
        
        public void Init()
        {
			// Range depends only on the operand nodes, so it is rebuilt whenever they change.
			Range = new URange(VLeft,VRight);
        }
        
        public override void Execute(UStack stack)
        {
			stack.SetRetVar(Range.GetSv(stack));
        }

        public override void Serialize(UByteBuffer stream)
        {
			// Left operand first, then right; Unserialize reads them in the same order.
			stream.AppendPBinaryN(VLeft.ToBinary());
            stream.AppendPBinaryN(VRight.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
			VLeft = (USpkComputable)FromBinary(stream.ReadPBinaryN());
            VRight = (USpkComputable)FromBinary(stream.ReadPBinaryN());
			
			Init();
        }
    }
}
