/*
 * Adds per-update hooks to an inventory. One pass updates stacks carried by an entity, and the
 * other updates stacks sitting in the inventory. After each update, a stack whose size has dropped
 * to zero or below is removed from its slot.
 */
using SputnikGame.LInterfaces;

namespace SputnikGame.LInventorySystem.LInventories;

public class UInventoryWithUpdates : UInventory
{
    public UInventoryWithUpdates()
    {
    }

    public UInventoryWithUpdates(int size) : base(size)
    {
    }

    public UInventoryWithUpdates(UItemStack[] predefine) : base(predefine)
    {
    }

    public virtual void OnUpdateEntityItems(IGame game, IEntity entity)
    {
        for (var i = 0; i < Size; i++)
        {
            var itemStack = GetStack(i);
            if (itemStack == null)
            {
                continue;
            }

            itemStack.OnUpdate(game, entity);

            // Checked after the update, so a stack that its own update used up frees its slot in
            // the same pass.
            if (itemStack.StackSize <= 0)
            {
                SetStack(i, null);
            }
        }
    }

    public virtual void OnUpdateItems(IGame game)
    {
        for (var i = 0; i < Size; i++)
        {
            var itemStack = GetStack(i);
            if (itemStack == null)
            {
                continue;
            }

            itemStack.OnUpdateInInventory(game, this, i);

            if (itemStack.StackSize <= 0)
            {
                SetStack(i, null);
            }
        }
    }
}
