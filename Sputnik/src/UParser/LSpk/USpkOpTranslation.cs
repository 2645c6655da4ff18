/*
 * Runs a character translation over an expression's value and yields how many characters it
 * counted. The translator gets the current stack and is recompiled on each execution. In
 * non-destructive mode the value is cloned first, and the result is a two-element array of the
 * count and the translated copy.
 */
using System;
using LumenWorks.Framework.IO.Csv;
using Newtonsoft.Json.Linq;
using System.Data.SQLite;
using System.Data;
using LumenWorks.Framework.IO.Csv;
using System.Collections.Generic;
using Sputnik.BSNParser.Semantic;
using Sputnik.BSNParser.Parser;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LMath;
using Sputnik.LEngine;

namespace Sputnik.UParser.LSpk
{
    public class USpkOpTranslation : USpkComputable
    {
        public USpkComputable Expr;
        public USpkTranslation Trans;

        
        [Rule("<Op Unary> ::= <Op Pointer> ~'=~' Translation")]
        public USpkOpTranslation(USpkComputable expr, USpkTranslation trans)
        {
            Expr = expr;
			Trans = trans;
        }

        public USpkOpTranslation()
        {
            Expr = null;
			Trans = null;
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
			USv sv = Expr.GetSv(stack);
			Trans.Transer.Stack = stack;
			Trans.Transer.Recompile();
			
			// Cloning before translating keeps the original value unchanged in non-destructive
			// mode.
			if (Trans.Transer.NonDestructive) {
				sv = sv.Clone();
			}
			
			long count = Trans.Transer.DoTranslation(sv);
			
			if (Trans.Transer.NonDestructive) {
				// Result layout: index 0 holds the count, index 1 holds the translated copy.
				UAv a = new UAv();
				a.Push(new USv(count));
				a.Push(sv);
				stack.SetRetVar(a);
			} else {
				// Destructive mode returns only the count; the translation applies to the
				// evaluated value itself.
				stack.SetRetVar(new USv(count));
			}
        }

         public override void Serialize(UByteBuffer stream)
        {
            // Expr first, then the translation; Unserialize reads them back in that order.
            stream.AppendPBinaryN(Expr.ToBinary());
            stream.AppendPBinaryN(Trans.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Expr = (USpkComputable)FromBinary(stream.ReadPBinaryN());
            Trans = FromBinary<USpkTranslation>(stream.ReadPBinaryN());
        }
    }
}
