/*
 * Holds the name of one function argument along with five flags describing how it is passed. The
 * constructor sets every flag to false, so callers set the ones that apply.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LBinary;
using Sputnik.BSNParser.Semantic;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Lexer;

namespace Sputnik.UParser.LSpk
{
    public class USpkFunctionArg
    {
        public string Name;
        public bool IsRef;
        public bool IsRefResolver;
        public bool IsKey;
        public bool IsVariadic;
        public bool HasDefault;
        
        public USpkFunctionArg(string name)
        {
            Name = name;
            IsRef = false;
            IsRefResolver = false;
            IsKey = false;
            IsVariadic = false;
            HasDefault = false;
        }
    }
}
