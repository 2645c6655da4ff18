/*
 * Implements `if` and `unless` statements with an optional else branch. The condition is evaluated
 * once and compared against RequiresTrue. The matching branch then runs through stack.Spk.Execute
 * after Breaks and Flag on the handler are cleared. The else branch runs only when the main branch
 * did not. Any flag the executed branch leaves behind, such as a break or continue, stays on the
 * handler for the code around it.
 */
namespace Sputnik.UParser.LSpk
{
    using System;
    using LBinary;

    using LEnums;
    using LEngine;

    using LInterfaces;

    using BSNParser.Parser;
    using BSNParser.Semantic;

    public class USpkIf : USpkComputable
    {
        public USpkToken VType;

        public USpkComputable VCmp;
        public USpkComputableList VStm;
        public USpkComputableList VElse;
        /// <summary>
        /// Init sets this to true for `if` and false for any other keyword, which in the grammar
        /// means `unless`; the keyword is compared without regard to case.
        /// </summary>
        public bool RequiresTrue;

        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<Stm> ::= If ~'(' <Expression> ~')' <Stm>")]
        [Rule("<Stm> ::= Unless ~'(' <Expression> ~')' <Stm>")]
        public USpkIf(USpkToken type, USpkComputable expr, USpkComputable stm)
        {
            VType = type;
            VCmp = expr;
            VStm = USpkComputableList.Parse(stm);
            VElse = new USpkComputableList();
            Init();
        }

        [Rule("<Stm> ::= Unless ~'(' <Expression> ~')' <Then Stm> ~Else <Stm>")]
        [Rule("<Then Stm> ::= If ~'(' <Expression> ~')' <Then Stm> ~Else <Then Stm>")]
        [Rule("<Then Stm> ::= Unless ~'(' <Expression> ~')' <Then Stm> ~Else <Then Stm>")]
        [Rule("<Stm> ::= If ~'(' <Expression> ~')' <Then Stm> ~Else <Stm>")]
        public USpkIf(USpkToken type, USpkComputable expr, USpkComputable thenStm, USpkComputable stm)
            : this(type, expr, thenStm)
        {
            // Runs the three-argument constructor first, then replaces its empty else list with
            // the parsed else branch.
            VElse = USpkComputableList.Parse(stm);
        }

        public USpkIf()
        {
            VType = null;
            VCmp = null;
            VStm = new USpkComputableList();
            VElse = new USpkComputableList();
        }

        public void Init()
        {
            switch (VType.Value.ToLower())
            {
                case "if":
                    RequiresTrue = true;
                    break;
                default:
                    RequiresTrue = false;
                    break;
            }
        }

        public override void Execute(UStack stack)
        {
            var test = VCmp.GetSv(stack).IsTrue();

            bool haventrun = true;

            // Example: `unless (0)` gives test false with RequiresTrue false, so the main branch
            // runs.
            if (RequiresTrue ? test : !test)
            {
                haventrun = false;
                // Clearing Breaks and Flag first keeps a flag left over from earlier statements
                // from cutting the branch short.
                stack.Handler.Breaks = 0;
                stack.Handler.Flag = UStackFlag.None;
                stack.Spk.Execute(stack, VStm);

                if (stack.Handler.ExceptionTriggered)
                    return;

                // These flags end the statement at once. Every other flag also ends it, through
                // the haventrun check below, since the else branch must not run after the main
                // one.
                switch (stack.Handler.Flag)
                {
                    case UStackFlag.Except:
                    case UStackFlag.Return:
                    case UStackFlag.Redo:
                    case UStackFlag.RedoAll:
                        return;
                }
            }

            if (!haventrun)
                return;

            // An empty else list, as the shorter constructor builds, means there is nothing more
            // to do.
            if (VElse.Count <= 0)
                return;

            if (stack.Handler.ExceptionTriggered)
                return;

            stack.Handler.Breaks = 0;
            stack.Handler.Flag = UStackFlag.None;
            stack.Spk.Execute(stack, VElse);
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream
                .AppendPBinaryN(VType.ToBinary())
                .AppendPBinaryN(VCmp.ToBinary())
                ;
            VStm.Serialize(stream);
            VElse.Serialize(stream);
        }

        public override void Unserialize(UByteBuffer stream)
        {
            // Fields are read back in the order Serialize wrote them. Init then recomputes
            // RequiresTrue, which is not stored.
            VType = (USpkToken)FromBinary(stream.ReadPBinaryN());
            VCmp = FromBinary(stream.ReadPBinaryN());
            VStm.Unserialize(stream);
            VElse.Unserialize(stream);

            Init();
        }
    }
}
