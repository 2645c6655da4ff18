/*
 * Turns an array into newline-joined text of either its keys or its values, selected by which of
 * the two bracket operators was parsed. Init maps the operator to a print mode and to the matching
 * overload operation. Execute first lets an overloadable object handle the operation, then returns
 * an empty string for any other non-array value.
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
    public class USpkOpArrayPrint : USpkComputable
    {
        public USpkComputable VExpr;
        public USpkOperator VType;
        public bool PrintKeys;
		public UOperationType OpType;
        
        [Rule("<Op Pointer> ::= <Op Pointer> ~'[' '<=>' ~']'")]
        [Rule("<Op Pointer> ::= <Op Pointer> ~'[' '<>' ~']'")]
        public USpkOpArrayPrint(USpkComputable expr, USpkOperator type)
        {
            VExpr = expr;
            VType = type;

            Init();
        }

        /// <summary>
        /// Leaves VType null and skips Init; Unserialize fills VType and then runs Init.
        /// </summary>
        public USpkOpArrayPrint()
        {
            VExpr = null;
            VType = null;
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
            // Keys are printed when the operator's comparison type is Cmp; any other operator
            // prints values.
            this.PrintKeys = VType.CmpType == UCompareType.Cmp;

			OpType = PrintKeys ? UOperationType.ArrayPrintKeys : UOperationType.ArrayPrintValues;
		}

        public override void Execute(UStack stack)
        {
            USv value = VExpr.GetSv(stack);
			IUOverloadable ov = value.GetObject<IUOverloadable>();
			
			// The overload receives the evaluated value and its result becomes the expression's
			// value.
			if (ov != null && ov.IsOverloaded(OpType)) {
				USv retsv = ov.HandleOverload(OpType,value);
				stack.SetRetVar(retsv);
				return;
			}
			
			if (value.Type != USvType.Array) {
				stack.SetRetVar(new USv(""));
				return;
			}
			
			UAv ar = value.GetArray();
			
			USv sv = new USv();
			// Entries are joined with "\n", so a three-element array gives two newlines and no
			// trailing newline.
			sv.SetValueStringRef(PrintKeys ? ar.JoinHash("\n") : ar.JoinArray("\n"));
			stack.SetRetVar(sv);
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(VExpr.ToBinary());
            stream.AppendPBinaryN(VType.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            VExpr = (USpkComputable)FromBinary(stream.ReadPBinaryN());
            VType = USpkComputable.FromBinary<USpkOperator>(stream.ReadPBinaryN());

            // OpType and PrintKeys are derived, so they are recomputed from the restored operator.
            Init();
        }
    }
}
