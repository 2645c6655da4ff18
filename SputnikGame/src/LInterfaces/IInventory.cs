/*
 * A slotted inventory of item stacks. It gives slot count, used count and a stack limit, and reads
 * and writes stacks by slot. It also has insert and extract checks, search by item id with
 * optional metadata, and removal of part of a stack.
 */
using SputnikGame.LInventorySystem;

namespace SputnikGame.LInterfaces;

public interface IInventory
{
	int         Size         { get; }
	int         Used         { get; }
	long        MaxStackSize { get; }
	void        OnInventoryChange();

	void        Clear();
	bool        IsSlotValid(int slot);
	bool        PutStack(UItemStack stack);
	void        SetStack(int slot, UItemStack stack);
	UItemStack  GetStack(int slot);
	bool        CanExtractFrom(int slot);
	bool        CanInsertInto(int slot, UItemStack stack);

	UItemStack          FindItem(ulong itemId);
	UItemStack          FindItem(ulong itemId, long metadata);
	UItemStack[]        FindItems(ulong itemId);
	UItemStack[]        FindItems(ulong itemId, long metadata);
	UItemStack          DecrStackSize(int slot, long size);

	UItemStack this[int key] { get; set; }
}
