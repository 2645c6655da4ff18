/*
 * Defines a crafting result slot that accepts no items. When its result is picked up, it uses up
 * one item from each occupied grid cell and deals with any container items those cells leave
 * behind.
 */
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem.LEnums;
using SputnikGame.LInventorySystem.LInventories;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LInventorySystem.LSlots
{
    public class USlotCraftOutput : USlot
    {
        public readonly UInventoryCrafting CraftMatrix;

        public USlotCraftOutput(UInventoryCrafting matrix, IInventory inventory, int slotIndex, int displayPosX, int displayPosY) : base(inventory, slotIndex, displayPosX, displayPosY) => CraftMatrix = matrix;

        public override bool IsItemValid(UEntityPlayer player, UItemStack stack) => false;

        public override void OnPickupFromSlot(UEntityPlayer player, UItemStack stack)
        {
            for (int i = 0; i < CraftMatrix.Size; ++i)
            {
                UItemStack stackInCraftingMatrix = CraftMatrix.GetStack(i);

                if (stackInCraftingMatrix == null) continue;

                // The reference fetched above is still used after decrementing, to ask about the
                // cell's container item.
                CraftMatrix.DecrStackSize(i, 1);

                if (!stackInCraftingMatrix.HasContainerItem()) continue;

                UItemStack itemStack = stackInCraftingMatrix.GetContainerItemStack().ValidatedStack?.Clone;
                if (itemStack == null) continue;

                // Container items that leave the grid go to the player first. If that fails, or
                // the item stays in the grid, it fills the cell when the cell has emptied and is
                // otherwise dropped at the player.
                if (stackInCraftingMatrix.DoesContainerItemLeaveCraftingGrid())
                    if (player.GiveStack(itemStack, UGIveItemType.Player)) continue;

                if (CraftMatrix.GetStack(i) == null)
                    CraftMatrix.SetStack(i, itemStack);
                else
                    player.DropItemStack(itemStack);
            }

            base.OnPickupFromSlot(player, stack);
        }
    }
}
