/*
 * Marks a value either as a flip-flop or as an error.
 */
namespace Sputnik.LEnums {
	public enum UFlipFlopType {
		Error,
		FlipFlop
	}
}
