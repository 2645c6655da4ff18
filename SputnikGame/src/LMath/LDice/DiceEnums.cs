/*
 * How a die roll is compared with a target, and the outcome stored for each die.
 */
namespace SputnikGame.LMath.LDice;

public enum UDiceHitType
{
	Exact,
	LowerOrExact,
	HigherOrExact,
	Lower,
	Higher,
}

public enum UDieType : byte
{
	Error = 0,
	Hit,
	Miss,
	Ignored,
}
