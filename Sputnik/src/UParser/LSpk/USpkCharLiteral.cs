/*
 * Turns a character literal token into one char that Execute places on the stack. The constructor
 * strips the surrounding syntax, resolves escapes with UStringParser and keeps a single character,
 * and the 'W' pack code carries that char through the byte buffer.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LString;
using Sputnik.LExtensions;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
      [Terminal("CharLiteral")]
    public class USpkCharLiteral : USpkComputable
    {
        public char Value;
        public USpkCharLiteral()
        {
        }
        public USpkCharLiteral(string value)
        {
            // remember: terminal names are not unique, so order of termns does matter!

            //single inner quotes are literaly doubled - unescape
            string valueIn = value.Substring(2, value.Length - 3).Replace("''", "'");

            // valueIn excludes the token's first two characters and its last one. Parse then
            // resolves escape sequences in it, with no stack passed, because the literal is
            // resolved once at construction.
            string valueInUnescaped = UStringParser.Parse(valueIn, false, true, false, false, null); 

            // Only the first character of the unescaped text is kept, so longer text is cut to one
            // char and empty text yields '\0'.
            Value = (valueInUnescaped.Length > 0) ? valueInUnescaped[0] : '\0';
        }
        //////////////
        public override BSNParser.Parser.IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        public override void Execute(UStack stack)
        {
            stack.SetRetVar(Value);
        }
        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPack('W', Value);
        }
        public override void Unserialize(UByteBuffer stream)
        {
            Value = stream.ReadUnpack('W').ToChar();
        }
    }
}
