using Sputnik.BSNParser.Semantic;
using Sputnik.UParser.LSpk;

namespace Sputnik.UParser
{
    /// <summary>
    /// Result of UParser.Parse: the parsed nodes as one flat list ready to execute. It stays
    /// empty when the parse failed.
    /// </summary>
    public class UParserReturn<T>
        where T : SemanticToken
    {
        public USpkComputableList ComputableList;

        public UParserReturn()
        {
            ComputableList = new USpkComputableList();
        }

        /// <summary>
        /// Adds the nodes of a parsed token. List-holding nodes such as USpkDecls are opened up
        /// into their children, so a script's top-level declarations become the entries of
        /// ComputableList; a token that is not a USpkComputable adds nothing.
        /// </summary>
        public void AddToken(T token)
        {
            if (token is USpkComputable computable)
            {
                ComputableList.Add(USpkComputableList.Parse(computable));
            }
        }
    }
}
