/*
 * Contract for a tokenizer tied to a compiled grammar that returns one token of type T per call,
 * along with a status.
 */
using Sputnik.BSNParser.Grammar;

namespace Sputnik.BSNParser.Parser {
	public interface ITokenizer<T> {
		CompiledGrammar Grammar { get; }

		ParseMessage NextToken(out T token);
	}
}
