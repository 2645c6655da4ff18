/*
 * Static state for the parse in progress, shared by all parsers and replaced by each Parse while
 * it holds ParserLock.
 */
using Sputnik.BSNParser.Parser;
using Sputnik.LEngine;
using Sputnik.UParser.LSpk;

namespace Sputnik.UParser
{
    public class UParserInfo
    {
        public static object ParserLock = new object();
        public static USpk Spk;
        public static USv UniqueName = new USv();
        public static UAv SourceLines = new UAv();
        public static IToken CurrentToken;
    }
}
