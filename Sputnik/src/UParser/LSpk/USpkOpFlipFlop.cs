/*
 * Wraps two operands in a UFlipFlop and makes its value the expression's result. The token
 * argument of the constructor is accepted but not stored. The parameterless constructor leaves
 * FlipFlop null until Unserialize restores both operands and runs Init.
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
    public class USpkOpFlipFlop : USpkComputable
    {
        public USpkComputable VLeft, VRight;
		public UFlipFlop FlipFlop;
        
        [Rule("<Op FlipFlop> ::= <Op BinOR> ff <Op BinOR>")]
        public USpkOpFlipFlop(USpkComputable left, USpkToken type, USpkComputable right)
        {
            VLeft = left;
            VRight = right;

            Init();
        }

        public USpkOpFlipFlop()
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
			// A new UFlipFlop is made each time Init runs, including after Unserialize.
			FlipFlop = new UFlipFlop(VLeft,VRight);
        }
        
        public override void Execute(UStack stack)
        {
			// Each execution asks the same UFlipFlop instance for its value.
			stack.SetRetVar(FlipFlop.GetSv(stack));
        }

        public override void Serialize(UByteBuffer stream)
        {
			// Only the operands are written; FlipFlop itself is rebuilt from them when loading.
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
