/*
 * Wraps an enum declaration marked Embedded so it can stand as a statement, and stores it as a
 * nested binary blob when serialized.
 */
using Sputnik.LEngine;
using Sputnik.LBinary;
using Sputnik.BSNParser.Semantic;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Lexer;

namespace Sputnik.UParser.LSpk
{
    public class USpkEmbeddedEnum : USpkComputable
    {
        public USpkEnum VEnum;

        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<Normal Stm> ::= ~Embedded <Enum Decl>")]
        public USpkEmbeddedEnum(USpkEnum vEnum)
        {
            VEnum = vEnum;
        }
        /// <summary>
        /// Left empty for Unserialize, which sets VEnum.
        /// </summary>
        public USpkEmbeddedEnum()
        {
        }
        public override void Execute(UStack stack)
        {
            // An enum without a name has nothing to register, so it is evaluated right away and
            // its members are assigned as locals. A named enum is handed to the engine's AddTokens
            // as a one-element list, the same way an embedded class is.
            if (VEnum.Id == null)
            {
                VEnum.Execute(stack);
            }
            else
            {
                var tokens = new USpkComputableList();
                tokens.Add(VEnum);
                stack.Spk.AddTokens(tokens, stack);
            }
        }
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(VEnum.ToBinary());
        }
        public override void Unserialize(UByteBuffer stream)
        {
            VEnum = FromBinary<USpkEnum>(stream.ReadPBinaryN());
        }
    }
}
