/*
 * Implements `using`, `ifusing` and `unlessusing` blocks. Execute evaluates every header
 * expression in order and decides whether to run the body. It then disposes every evaluated value
 * through USpk.DisposeSv, whether or not the body ran. Plain `using` always runs the body; the
 * other two forms run it depending on whether the values are true.
 */
namespace Sputnik.UParser.LSpk
{
    using System;
    using System.Linq;
    using LBinary;

    using LEnums;
    using LEngine;

    using LInterfaces;

    using BSNParser.Parser;
    using BSNParser.Semantic;

    public class USpkUsing : USpkComputable
    {
        public USpkToken TokType;
        /// <summary>
        /// Init sets this for `ifusing`: the body runs if at least one value is true.
        /// </summary>
        public bool UseIf;
        /// <summary>
        /// Init sets this for `unlessusing`: the body runs if at least one value is false.
        /// </summary>
        public bool UseRevIf;
        public USpkComputableList Exprs;
        public USpkComputableList Stms;
        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<Normal Stm> ::= UnlessUsing ~'(' <Expressions> ~')' <Then Stm>")]
        [Rule("<Normal Stm> ::= IfUsing ~'(' <Expressions> ~')' <Then Stm>")]
        [Rule("<Normal Stm> ::= Using ~'(' <Expressions> ~')' <Then Stm>")]
        public USpkUsing(USpkToken tokType, USpkComputable exprs, USpkComputable stms)
        {
            TokType = tokType;
            Exprs = USpkComputableList.Parse(exprs);
            Stms = USpkComputableList.Parse(stms);
            Init();
        }

        public USpkUsing()
        {
            Exprs = new USpkComputableList();
            Stms = new USpkComputableList();
            Init();
        }

        public override void Execute(UStack stack)
        {
            USv[] sv = new USv[Exprs.Count];
            for (int i = 0; i < Exprs.Count; i++)
            {
                sv[i] = Exprs[i].GetSv(stack);
            }

            bool run = true;

            if (UseIf || UseRevIf)
            {
                // Example: `ifusing(a, b)` with a false and b true runs the body, while
                // `unlessusing(a, b)` with both true skips it. With no expressions Any finds
                // nothing, so neither conditional form runs.
                run = sv.Select(c => c.IsTrue()).Any(isTrue => UseRevIf ? !isTrue : isTrue);
            }

            if (run)
            {
                stack.Spk.Execute(stack, Stms);
            }
            // Disposal happens after the body has run, and also when the body was skipped.
            for (int i = 0; i < sv.Length; i++)
            {
                if (sv[i] != null)
                {
                    USpk.DisposeSv(sv[i]);
                    sv[i] = null;
                }
            }
        }

        public void Init()
        {
            // A null TokType, as the parameterless constructor leaves it, yields null here and
            // falls through to plain `using`. The keyword is compared in lower case.
            switch (TokType?.Value.ToLower())
            {
                case "ifusing":
                    UseIf = true;
                    UseRevIf = false;
                    break;
                case "unlessusing":
                    UseIf = false;
                    UseRevIf = true;
                    break;
                default:
                    UseIf = false;
                    UseRevIf = false;
                    break;
            }
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream
                .AppendPBinaryN(TokType.ToBinary())
                ;
            Exprs.Serialize(stream);
            Stms.Serialize(stream);
        }

        public override void Unserialize(UByteBuffer stream)
        {
            TokType = FromBinary<USpkToken>(stream.ReadPBinaryN());

            Exprs.Unserialize(stream);
            Stms.Unserialize(stream);

            // The flags are not stored, so Init recomputes them from the restored token.
            Init();
        }
    }
}
