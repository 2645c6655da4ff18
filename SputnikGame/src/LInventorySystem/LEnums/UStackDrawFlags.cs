/*
 * Options for drawing a stack; DoNotShowAmount is bit 0, value 1.
 */
namespace SputnikGame.LInventorySystem.LEnums;

public enum UStackDrawFlags
{
	None,
	DoNotShowAmount = 1 << 0,
}
