/*
 * Builds an array of N copies of the left operand, where N is the right operand converted to an
 * int. An array on the left is evaluated once and cloned N times. Any other left operand is
 * evaluated again for each element after the first.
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
    public class USpkOpRepetitionAsArray : USpkComputable
    {
        public USpkComputable VLeft, VRight;

        [Rule("<Op Unary> ::= <Op Pointer> ~xx <Op Unary>")]
        public USpkOpRepetitionAsArray(USpkComputable left, USpkComputable right)
        {
            VLeft = left;
            VRight = right;
        }

        public USpkOpRepetitionAsArray()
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


        public override void Execute(UStack stack)
        {
           USv retsv = new USv();
			USv lsv = VLeft.GetSv(stack);
			
			// Array left side: evaluated once, so [1,2] xx 3 gives three separate clones of the
			// same array.
			if (lsv.Type == USvType.Array) {
				retsv.SetValueArray ();
				UAv ar = retsv.GetArray();
				ar.Clear (false);
				// A count of zero or less leaves the result empty.
				int num = (int)VRight.GetSv(stack);
				
				for (int i = 0; i < num; i++) {
					ar.Push (lsv.Clone ());
				}
			} else {
				// Non-array left side: with a count of 3 the left expression is evaluated three
				// times in total, once above and twice in the loop.
				retsv.SetValueArray();
				UAv ar = retsv.GetArray();
				ar.Clear (false);
				int num = (int)VRight.GetSv(stack);
				
				if (num > 0) {
					ar.Push (lsv.Clone ());
				}
				
				// When num is 0 or less the loop does not run; the left side has still been
				// evaluated once.
				num--;
				
				for (int i = 0; i < num; i++) {
					ar.Push (VLeft.GetSv(stack).Clone());
				}
			}
            
            stack.SetRetVar(retsv);
        }
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(VLeft.ToBinary());
            stream.AppendPBinaryN(VRight.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            VLeft = (USpkComputable)FromBinary(stream.ReadPBinaryN());
            VRight = (USpkComputable)FromBinary(stream.ReadPBinaryN());
        }
    }
}
