/*
 * Holds a hex floating-point literal whose last character picks its width. The constructor leaves
 * the conversion of the digits to UConvUtils and stores the result in either DValue or FValue, and
 * Execute pushes whichever one IsDouble names. The serialized form holds the flag and both values,
 * so its layout is the same for either width.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LUtils;
using Sputnik.LExtensions;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
      [Terminal("FloatingPointHexLiteral")]
    public class USpkFloatingPointHexLiteral : USpkComputable
    {
        public bool IsDouble;
        public float FValue;
        public double DValue;
        public USpkFloatingPointHexLiteral()
        {
        }
        public USpkFloatingPointHexLiteral(string value)
        {
            // The suffix decides the type: uppercase P gives a double through DDec, lowercase p
            // gives a float through FDec, and the other field stays at 0.
            char c = value[value.Length-1];
            string valueN = value.Substring(0, value.Length - 1);

            if(c == 'P') //P suffix
            {
                IsDouble = true;
                DValue = UConvUtils.DDec(valueN);
            }
            else
            if(c == 'p') //p suffix
            {
                IsDouble = false;
                FValue = UConvUtils.FDec(valueN);
            }
            else
            { //this will never be.
                IsDouble = true;
                FValue = 0;
                DValue = 0;
            }
        }
        //////////////
        public override BSNParser.Parser.IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        public override void Execute(UStack stack)
        {
            // IsDouble alone decides which field reaches the stack; the other field is ignored
            // here.
            if(IsDouble)
                stack.SetRetVar(DValue);
            else
                stack.SetRetVar(FValue);
        }
        public override void Serialize(UByteBuffer stream)
        {
            // The order is flag byte, then double, then float, and Unserialize must read them in
            // exactly that order. The unused value is written too.
            stream.AppendPack('C', IsDouble ? 1 : 0);
            stream.AppendPack('d', DValue);
            stream.AppendPack('f', FValue);
        }
        public override void Unserialize(UByteBuffer stream)
        {
            IsDouble = stream.ReadUnpack('C').ToByte() != 0;
            DValue = stream.ReadUnpack('d').ToDouble();
            FValue = stream.ReadUnpack('f').ToFloat();
        }
    }
}
