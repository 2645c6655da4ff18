/*
 * Wraps a class declaration marked Embedded so it can stand as a statement. Executing it does not
 * run the class; it puts the class in a one-element list and registers it through the engine's
 * AddTokens with the current stack. The class is stored as a nested binary blob.
 */
using Sputnik.LEngine;
using Sputnik.LBinary;
using Sputnik.BSNParser.Semantic;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Lexer;

namespace Sputnik.UParser.LSpk
{
    public class USpkEmbeddedClass : USpkComputable
    {
        public USpkClass VClass;

        public override IToken Token => this;
        public override USpkComputableType Type => USpkComputableType.Generic;

        [Rule("<Normal Stm> ::= ~Embedded <Class Decl>")]
        public USpkEmbeddedClass(USpkClass vClass)
        {
            VClass = vClass;
        }
        /// <summary>
        /// Used before Unserialize, which fills VClass from the blob written by Serialize.
        /// </summary>
        public USpkEmbeddedClass()
        {
            VClass = null;
        }
        public override void Execute(UStack stack)
        {
            var tokens = new USpkComputableList();
            tokens.Add(VClass);
            stack.Spk.AddTokens(tokens, stack);
        }
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(VClass.ToBinary());
        }
        public override void Unserialize(UByteBuffer stream)
        {
            VClass = FromBinary<USpkClass>(stream.ReadPBinaryN());
        }
    }
}
