/*
 * Lets an item give its own value for a stack, given the stack's value passed in.
 */
using SputnikGame.LInventorySystem;

namespace SputnikGame.LInterfaces;

public interface ICustomEmcValue
{
	long GetCustomEmcValue(UItemStack stack, long stackValue);
}
