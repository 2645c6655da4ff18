using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;
using Sputnik.LBinary;
using Sputnik.LEngine;

namespace Sputnik.UParser.LSpk
{
    /// <summary>
    /// A `key => value` pair. Its users read Key and Value themselves: array building stores Value
    /// under the key's text, foreach binds both sides as loop variables, and the LINQ functions
    /// take Key as the element variable and Value as the expression. Evaluated on its own, it
    /// gives a one-entry array holding a copy of the value under the key.
    /// </summary>
    public class USpkKeyValue : USpkComputable
    {
        public USpkComputable Key;
        public USpkComputable Value;

        [Rule("<Op Special> ::= <Op If> ~'=>' <Op Special>")]
        public USpkKeyValue(USpkComputable key, USpkComputable value)
        {
            Key = key;
            Value = value;
        }

        public USpkKeyValue()
        {
            Key = null;
            Value = null;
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
            // The key is read first, so a key expression with side effects runs before the value.
            var key = Key.GetSv(stack).ToString();
            var value = Value.GetSv(stack);
            var pair = new UAv();
            pair.Set(key, value.Clone());
            stack.SetRetVar(pair);
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(Key.ToBinary());
            stream.AppendPBinaryN(Value.ToBinary());
        }

        /// <summary>
        /// Reads the two sides back in the order Serialize wrote them: key, then value.
        /// </summary>
        public override void Unserialize(UByteBuffer stream)
        {
            Key = USpkComputable.FromBinary(stream.ReadPBinaryN());
            Value = USpkComputable.FromBinary(stream.ReadPBinaryN());
        }
    }
}
