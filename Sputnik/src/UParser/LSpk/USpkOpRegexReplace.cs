/*
 * Applies a regex substitution to an expression's value and yields a copy of the value after
 * replacement. As with matching, old captures are wiped first and the new ones are pushed
 * afterwards. The replacer's own Captures list is reused across executions and emptied after each
 * push.
 */
using System;
using LumenWorks.Framework.IO.Csv;
using Newtonsoft.Json.Linq;
using System.Data.SQLite;
using System.Data;
using LumenWorks.Framework.IO.Csv;
using System.Text.RegularExpressions;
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
    public class USpkOpRegexReplace : USpkComputable
    {
        public USpkComputable Expr;
        public USpkRegexReplace Regex;

        
        [Rule("<Op Unary> ::= <Op Pointer> ~'=~' RegexReplace")]
        public USpkOpRegexReplace(USpkComputable expr, USpkRegexReplace regex)
        {
            Expr = expr;
			Regex = regex;
        }

        public USpkOpRegexReplace()
        {
            Expr = null;
			Regex = null;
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
            stack.Spk.WipeRegexCaptures(stack);

			USv sv = Expr.GetSv(stack);
			
			// The stack is set before recompiling, so compilation sees the current stack.
			Regex.Replacer.Stack = stack;
			Regex.Replacer.Recompile();
			// The value is passed to the replacer itself, and the result below is a clone of it
			// taken afterwards.
			Regex.Replacer.DoReplace(sv);
			
            stack.Spk.PushRegexCaptures(Regex.Replacer.Captures,stack);
            // Emptied without disposal, ready for the next execution.
            Regex.Replacer.Captures.ClearNoDispose();

            stack.SetRetVar(sv.Clone());
        }

         public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(Expr.ToBinary());
            stream.AppendPBinaryN(Regex.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Expr = (USpkComputable)FromBinary(stream.ReadPBinaryN());
            Regex = FromBinary<USpkRegexReplace>(stream.ReadPBinaryN());
        }
    }
}
