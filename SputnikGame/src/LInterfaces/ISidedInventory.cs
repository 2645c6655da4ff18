/*
 * An inventory that lists the slot indexes reachable from each side.
 */
using SputnikGame.LEnums;

namespace SputnikGame.LInterfaces;

public interface ISidedInventory : IInventory
{
	int[] GetSideSlots(UDirection side);
}
