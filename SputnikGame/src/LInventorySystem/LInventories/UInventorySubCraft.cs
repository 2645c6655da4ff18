/*
 * Provides a crafting grid whose slots read from and write to a parent inventory under the same
 * slot numbers, so the grid and the parent share stacks. The owning container is told of changes
 * after removals.
 */
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LInterfaces;

namespace SputnikGame.LInventorySystem.LInventories;

public class UInventorySubCraft : UInventoryCrafting
{
    public UInventorySubCraft(UContainer eventHandler, IInventory parent, int rows, int columns) : base(eventHandler,
        rows, columns)
    {
        _parent = parent;
        _eventHandler = eventHandler;
    }

    public override UItemStack GetStackInRowAndColumn(int x, int y)
    {
        // Both the column and the row are bounds-checked against this grid.
        if (x < 0 || x >= Width || y < 0 || y >= Size / Width)
        {
            return null;
        }

        // Row-major slot number: with Width 3, x = 2 and y = 1 gives slot 5.
        var id = x + y * Width;
        return GetStack(id);
    }

    public override UItemStack GetStack(int slot)
    {
        // Slots 9 and above read as empty whatever the grid size is.
        return slot < 9 ? _parent.GetStack(slot) : null;
    }

    public override UItemStack DecrStackSize(int slot, long size)
    {
        var stack = _parent.DecrStackSize(slot, size);
        if (stack != null)
        {
            _eventHandler.OnCraftMatrixChanged(this);
        }

        return stack;
    }

    public override void SetStack(int slot, UItemStack stack)
    {
        // Each write goes to the parent and also through the base class SetStack.
        _parent.SetStack(slot, stack);
        base.SetStack(slot, stack);
    }

    private readonly UContainer _eventHandler;
    private readonly IInventory _parent;
}
