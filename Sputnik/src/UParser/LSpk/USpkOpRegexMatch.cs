/*
 * Runs a regex match against an expression's value and yields true or false. Previous captures are
 * wiped before the match, and the captures found by this match are pushed afterwards. The matcher
 * is given the current stack and recompiled on every execution before matching.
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
    public class USpkOpRegexMatch : USpkComputable
    {
        public USpkComputable Expr;
        public USpkRegexMatch Regex;

        
        [Rule("<Op Unary> ::= <Op Pointer> ~'=~' RegexMatch")]
        public USpkOpRegexMatch(USpkComputable expr, USpkRegexMatch regex)
        {
            Expr = expr;
			Regex = regex;
        }

        public USpkOpRegexMatch()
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
            // Wiping first means a failed match leaves no captures from an earlier match.
            stack.Spk.WipeRegexCaptures(stack);

			USv sv = Expr.GetSv(stack);
			
			USv lsv = new USv();
			// Temporary array that receives the capture values during the match.
			lsv.SetValueArray();
			UAv reglst = lsv.GetArray();

			// The stack is set before Recompile, so compilation sees the current stack.
			Regex.Matcher.Stack = stack;
			Regex.Matcher.Recompile();
			
			bool ismatch = Regex.Matcher.DoMatch(reglst,sv);
			
            stack.SetRetVar(new USv(ismatch));
            // Captures are pushed after the boolean result has been set.
            stack.Spk.PushRegexCaptures(reglst,stack);			
            // The list is emptied without disposing its entries before the list itself is
            // disposed, so disposal does not reach the captures just handed to PushRegexCaptures.
            reglst.ClearNoDispose();
			reglst.Dispose();
        }

         public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(Expr.ToBinary());
            stream.AppendPBinaryN(Regex.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Expr = (USpkComputable)FromBinary(stream.ReadPBinaryN());
            Regex = FromBinary<USpkRegexMatch>(stream.ReadPBinaryN());
        }
    }
}
