/*
 * Holds a string literal whose text is pushed unchanged. The constructors strip the surrounding
 * quotes or take the text directly, and Serialize and Unserialize store it as one string.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LString;
using Sputnik.LUtils;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
      [Terminal("StaticStringLiteral")]
    public class USpkStaticStringLiteral : USpkComputable
    {
        public string Value; //escaped
        public USpkStaticStringLiteral()
        {
        }
        /// <summary>
        /// Cuts the first and last characters, the quotes, which needs a token of at least two
        /// characters.
        /// </summary>
        public USpkStaticStringLiteral(string value)
        {
            //strip quotes
            Value = value.Substring(1, value.Length - 2);
        }
        /// <summary>
        /// With direct set to true the text is taken as it is; otherwise it is stripped like the
        /// one-argument constructor does.
        /// </summary>
        public USpkStaticStringLiteral(string value, bool direct)
        {
            //string stripping
            if(direct)
                Value = value;
            else
                Value = value.Substring(1, value.Length - 2);
        }
        //////////////
        public override BSNParser.Parser.IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        public override void Execute(UStack stack)
        {
            // Value is pushed as stored, with no unescaping at run time, unlike the string literal
            // class.
            stack.SetRetVar(Value);
        }
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPStringN(Value);
        }
        public override void Unserialize(UByteBuffer stream)
        {
            Value = stream.ReadPStringN();
        }
    }
}
