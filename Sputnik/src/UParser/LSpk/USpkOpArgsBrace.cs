/*
 * Evaluates a parenthesised, braced argument list as a sequence: each argument runs in order on
 * the shared stack, and only the last one's return value is left behind. The parser builds it
 * through the rule-tagged constructor, which wraps a single expression into a USpkArgs. The
 * parameterless constructor is there for deserialization. Serialize and Unserialize write and read
 * a presence flag followed by the arguments' binary form.
 */
using System;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LEngine;

namespace Sputnik.UParser.LSpk
{
    public class USpkOpArgsBrace : USpkComputable
    {
        public USpkArgs Args;

        [Rule("<Value> ::= ~'(' ~'{' <Args> ~'}' ~')'")]
        public USpkOpArgsBrace(USpkComputable expr)
        {
            if (expr is USpkArgs)
                Args = (USpkArgs)expr;
            else
                Args = new USpkArgs(expr);
        }

        public USpkOpArgsBrace()
        {
            Args = null;
        }

        public override IToken Token {
            get {
                return this;
            }
        }

        public override USpkComputableType Type {
            get {
                return USpkComputableType.Generic;
            }
        }

        public override void Execute(UStack stack)
        {
            // Clearing first means an absent or empty list yields a reset return value instead of
            // whatever an earlier expression left.
            stack.ResetRetVar();
            if (Args == null)
                return;
            var computables = Args.ComputableList.Computables.Length;
            if (computables == 0)
                return;
            for (int i = 0; i < computables; i++) {
                var arg = Args.ComputableList.Computables[i];
                arg.Execute(stack);
                // Every argument except the last has its result cleared, so for three arguments
                // only the third one's value survives.
                if (i + 1 < computables)
                    stack.ResetRetVar();
            }
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendBool(Args != null);
            if (Args != null)
            {
                stream.AppendPBinaryN(Args.ToBinary());
            }
        }
        public override void Unserialize(UByteBuffer stream)
        {
            // The flag is read first, matching the order Serialize writes, and the arguments are
            // read only when it is true.
            if (stream.ReadBool())
                Args = (USpkArgs)USpkComputable.FromBinary(stream.ReadPBinaryN());
            else
                Args = null;
        }
    }
}
