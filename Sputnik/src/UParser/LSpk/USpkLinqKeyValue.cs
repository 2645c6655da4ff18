using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
    /// <summary>
    /// The key-and-value binding of the LINQ functions: `[$k, $v] => expression`, as in
    /// `where($arr, [$k, $v] => $v > 1)`. For every entry the key is bound to the first variable,
    /// the value to the second, and then the expression runs (see USpkLinq); the value-only form
    /// `$v => expression` is a USpkKeyValue. On its own the binding gives no value.
    /// </summary>
    public class USpkLinqKeyValue : USpkComputable
    {
        public USpkComputable Key;
        public USpkComputable Value;
        public USpkComputable Decl;

        [Rule("<Op Special> ::= ~'[' <Op If> ~',' <Op If> ~']' ~'=>' <Op Special>")]
        public USpkLinqKeyValue(USpkComputable key, USpkComputable value, USpkComputable decl)
        {
            Key = key;
            Value = value;
            Decl = decl;
        }

        public USpkLinqKeyValue()
        {
            Key = null;
            Value = null;
            Decl = null;
        }

        public override IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        public override void Execute(UStack stack)
        {
            stack.ResetRetVar();
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(Key.ToBinary());
            stream.AppendPBinaryN(Value.ToBinary());
            stream.AppendPBinaryN(Decl.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            Key = FromBinary(stream.ReadPBinaryN());
            Value = FromBinary(stream.ReadPBinaryN());
            Decl = FromBinary(stream.ReadPBinaryN());
        }
    }
}
