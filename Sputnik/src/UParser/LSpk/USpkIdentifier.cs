/*
 * Represents a bare identifier, keeping both the spelling as written and a lowercased form.
 * Lookups elsewhere, such as enum and static class references, take the lowercased form through
 * GetValue, so names match regardless of case. GetValueOrig returns the spelling as written, and
 * Execute pushes the lowercased name as a string.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LExtensions;
using Sputnik.LString;
using Sputnik.LUtils;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
      [Terminal("Identifier")]
    public class USpkIdentifier : USpkComputable
    {
        public string ValueOrig; //string
        public string ValueLower; //for comparisons
        public USpkIdentifier()
        {
        }
        public USpkIdentifier(string value)
        {
            ValueOrig = value; //string
            ValueLower = value.ToLower(); //for comparisons
        }
        //////////////
        public override BSNParser.Parser.IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        public string GetValue()
        {
            return ValueLower;
        }
        public string GetValueOrig()
        {
            return ValueOrig;
        }
        //////////////
        public override void Execute(UStack stack)
        {
            stack.SetRetVar(ValueLower);
        }
        public override void Serialize(UByteBuffer stream)
        {
            // Both forms are written, and read back in the same order, so the lowercase copy is
            // restored from the stream rather than recomputed.
            stream.AppendPStringN(ValueOrig);
            stream.AppendPStringN(ValueLower);
        }
        public override void Unserialize(UByteBuffer stream)
        {
            ValueOrig = stream.ReadPStringN();
            ValueLower = stream.ReadPStringN();
        }
    }
}
