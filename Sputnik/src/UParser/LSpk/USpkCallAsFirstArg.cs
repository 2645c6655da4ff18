/*
 * Implements the `=>>` and `->>` operators. Each runs the call on its right with the value on its
 * left put in as that call's first argument. Execute resolves the left side to its real variable,
 * puts a link to it at index 0 of the call's argument list, and runs the call. With `=>>` the
 * call's result is also written back into the left variable. With `->>` the variable is left
 * unchanged and the call's own return value remains. Init must run after VType is set; the parsing
 * constructor and Unserialize both do this.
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

    public class USpkCallAsFirstArg : USpkComputable
    {
        public USpkComputable VVar;
        public USpkToken VType;
        public USpkComputable VPar;

        /// <summary>
        /// Init sets this to true only for the `=&gt;&gt;` token text; any other text, including
        /// `-&gt;&gt;`, leaves it false.
        /// </summary>
        public bool Assignment;

        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<Op Pointer> ::= <Op Pointer> '=>>' <Value>")]
        [Rule("<Op Pointer> ::= <Op Pointer> '->>' <Value>")]
        public USpkCallAsFirstArg(USpkComputable vVar, USpkToken vType, USpkComputable vPar)
        {
            VVar = vVar;
            VType = vType;
            VPar = vPar;

            Init();
        }

        public USpkCallAsFirstArg()
        {
            VVar = null;
            VType = null;
            VPar = null;
        }

        public void Init()
        {
            switch (VType.Value)
            {
                case "=>>":
                    Assignment = true;
                    break;
                default:
                    Assignment = false;
                    break;
            }
        }

        public override void Execute(UStack stack)
        {
            USv sv = VVar.GetSv(stack).GetRealSv();

            // If evaluating the left side raised an exception, the call is skipped. `=>>` still
            // yields a copy of the variable, while `->>` yields an empty return value.
            if (stack.Handler.ExceptionTriggered)
            {
                if (Assignment)
                    stack.SetRetVar(sv.Clone());
                else
                    stack.ResetRetVar();
                return;
            }

            if (VPar is USpkCall call)
            {
                // The argument list is changed in place, so a link inserted on an earlier run is
                // reused and pointed at the new value rather than inserted again. For example,
                // arguments (a, b) become (link, a, b) on the first run and keep that length
                // afterwards.
                if (call.ComputableList.Count > 0)
                {
                    if (call.ComputableList[0] is USpkSvLink link)
                    {
                        link.Sv = sv;
                    }
                    else
                    {
                        call.ComputableList.Insert(0, new USpkSvLink(sv));
                    }
                }
                else
                {
                    call.ComputableList.Insert(0, new USpkSvLink(sv));
                }

                call.Execute(stack);

                if (Assignment)
                {
                    // The call's return value is stored into the left variable and also stays as
                    // this expression's result.
                    sv.SetValueSv(stack.GetRetVar());
                    return;
                }
            }

            // Reached when the right side is not a call: `->>` does nothing, and `=>>` returns a
            // copy of the left variable.
            if (!Assignment)
                return;

            stack.SetRetVar(sv.Clone());
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream
                .AppendPBinaryN(VVar.ToBinary())
                .AppendPBinaryN(VType.ToBinary())
                .AppendPBinaryN(VPar.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            VVar = FromBinary(stream.ReadPBinaryN());
            VType = FromBinary<USpkToken>(stream.ReadPBinaryN());
            VPar = FromBinary(stream.ReadPBinaryN());

            Init();
        }
    }
}
