/*
 * Describes a token that carries its symbol and source position and can test its name.
 */
using Sputnik.BSNParser.Grammar;
using System;

namespace Sputnik.BSNParser.Parser {
	public interface IToken {
		LineInfo Position { get; }

		Symbol Symbol { get; }

		Boolean NameIs(String name);
	}
}
