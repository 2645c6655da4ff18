/*
 * Appends or prepends a new empty element to an array and yields that element. Init picks unshift
 * when the operator token starts with '!' and push otherwise. Execute gives overloadable objects
 * the operation first, and converts any other non-array value into an array before inserting.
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
    public class USpkOpArrayPush : USpkComputable
    {
        public USpkToken VType;
        public USpkComputable VValue;
		public UOperationType OpType;
        
        [Rule("<Op Pointer> ::= <Op Pointer> '[' ~']'")]
        [Rule("<Op Pointer> ::= <Op Pointer> '!' ~'[' ~']'")]
        public USpkOpArrayPush(USpkComputable value, USpkToken type)
        {
            VType = type;
            VValue = value;

            Init();
        }

        public USpkOpArrayPush()
        {
            VType = null;
            VValue = null;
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


		public void Init() {
			// Only the first character of the token is inspected.
			OpType = (VType.Value[0] == '!') ? UOperationType.ArrayUnshift : UOperationType.ArrayPush;
		}

		public override void Execute(UStack stack) {
			USv value = VValue.GetSv(stack);
			IUOverloadable ov = value.GetObject<IUOverloadable>();
			
			// An overloadable object that does not overload this operation gets a reset return
			// variable and no element is added.
			if (ov != null) {
				if (!ov.IsOverloaded(OpType)) {
					stack.ResetRetVar();
					return;
				}
				
				// The overload is called with a null argument, since no value is being inserted.
				USv retsv = ov.HandleOverload(OpType,null);
				stack.SetRetVar(retsv);
				return;
			}
			
			// The evaluated value is converted in place, so whatever it held before is replaced by
			// an empty array.
			if (value.Type != USvType.Array) {
				value.SetValueArray();
			}
			
			USv sv = new USv();
			UAv av = value.GetArray();
			
			switch (OpType) {
				case UOperationType.ArrayPush:
					av.Push(sv);
				break;
				
				case UOperationType.ArrayUnshift:
					av.Unshift(sv);
				break;
			}
			
			// The result is the new empty element rather than the array.
			stack.SetRetVar(sv);
		}
		

		
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(VType.ToBinary());
            stream.AppendPBinaryN(VValue.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            VType = USpkComputable.FromBinary<USpkToken>(stream.ReadPBinaryN());
            VValue = (USpkComputable)FromBinary(stream.ReadPBinaryN());

            // OpType is derived from the token, so it is rebuilt once VType has been read.
            Init();
        }
    }
}
