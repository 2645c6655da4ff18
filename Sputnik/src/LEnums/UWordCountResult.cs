/*
 * Selects the form of a word count result: a count, the words, or a position-to-word map.
 */
namespace Sputnik.LEnums {
	public enum UWordCountResult {
		WordCount,
		WordsArray,
		PositionsToWordsMapping
	}
}
