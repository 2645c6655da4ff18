/*
 * Defines the project table's result slot, which refills the crafting grid from the table's main
 * inventory after each craft. OnPickupFromSlot snapshots the nine grid cells and asks IsLastUse
 * whether the grid can be refilled. It then pulls plan ingredients for cells that were empty
 * before the base slot consumes one item per cell. Unless it was the last use, it restores each
 * non-plan cell from inventory. In every case it ends by telling the container that the matrix
 * changed.
 */
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LInventorySystem.LInventories;
using SputnikGame.LUtils;
using SputnikGame.LWorld.LEntities.LTypes;
using SputnikGame.LWorld.LTileEntities.LTypes;

namespace SputnikGame.LInventorySystem.LSlots
{
    public class USlotCraftOutputProj : USlotCraftOutput
    {
        private readonly UTileEntityCraftingAdvanced _projTable;
        private readonly IInventory _allSlots;
        private readonly UInventoryCrafting _craftingMatrix;
        private readonly UContainerCraftingAdvanced _eventHandler;

        public USlotCraftOutputProj(UInventoryCrafting craftingMatrix, IInventory craftResult, UTileEntityCraftingAdvanced projTable, UContainerCraftingAdvanced projectTable, int slotIndex, int displayPosX, int displayPosY) : base(craftingMatrix, craftResult, slotIndex, displayPosX, displayPosY)
        {
            _projTable = projTable;
            // The table is also read as a plain inventory, so grid cells 0 to 8 and main inventory
            // slots share its index space.
            _allSlots = projTable;
            _craftingMatrix = craftingMatrix;
            _eventHandler = projectTable;
        }

        /// <summary>
        /// Returns the first main inventory slot holding a non-empty stack that crafts like stack,
        /// or -1 when none does.
        /// </summary>
        private int FindMatch(UItemStack stack)
        {
            foreach (int slot in _projTable.SlotsMainInventory)
            {
                UItemStack slotStack = _allSlots.GetStack(slot);

                if (slotStack == null) continue;
                if (slotStack.StackSize == 0) continue;
                if (!UItemStack.IsCraftingItemEqual(stack, slotStack)) continue;

                return slot;
            }

            return -1;
        }

        /// <summary>
        /// Builds a nine-bit mask of grid cells that can survive the craft: empty cells,
        /// unstackable stacks and stacks of more than one. Cells holding a single item are then
        /// marked while some inventory stack can stand in for them, each inventory stack covering
        /// at most as many cells as it has items. For example, two cells each holding one plank and
        /// a single inventory stack of one plank leave one cell unmarked, so the result is true.
        /// </summary>
        public bool IsLastUse()
        {
            int slotsFilled = 0;

            //check main crafting
            for (int i = 0; i < 9; ++i)
            {
                UItemStack stack = _allSlots.GetStack(i);

                if (stack == null)
                {
                    slotsFilled |= 1 << i;
                    continue;
                }

                if (!stack.IsStackable)
                {
                    slotsFilled |= 1 << i;
                    continue;
                }

                if (stack.StackSize > 1)
                {
                    slotsFilled |= 1 << i;
                    continue;
                }
            }

            // Every cell survives on its own, so no inventory lookup is needed.
            if (slotsFilled == UPlanUtils.Perfect) return false;

            //check main inv
            foreach (int slot in _projTable.SlotsMainInventory)
            {
                UItemStack checking = _allSlots.GetStack(slot);

                if (checking == null) continue;
                if (checking.StackSize == 0) continue;

                long count = checking.StackSize;

                for (int i = 0; i < 9; ++i)
                {
                    if ((slotsFilled & 1 << i) > 0) continue;

                    UItemStack stack = _allSlots.GetStack(i);

                    if (stack == null) continue;

                    if (!UItemStack.IsCraftingItemEqual(stack, checking)) continue;

                    slotsFilled |= 1 << i;
                    --count;

                    if (count == 0) break;
                }
            }

            return slotsFilled != UPlanUtils.Perfect;
        }

        public override void OnPickupFromSlot(UEntityPlayer player, UItemStack stack)
        {
            // May be null; when present it is indexed by grid cell below.
            UItemStack[] items = _eventHandler.GetPlanItems();

            // Clones of the grid before the craft, used afterwards to know what each cell held.
            UItemStack[] stacksOld = new UItemStack[9];

            for (int i = 0; i < 9; ++i)
            {
                UItemStack set = _allSlots.GetStack(i);

                stacksOld[i] = set == null ? null : set.Clone;
            }

            // Checked before anything is consumed, since the answer depends on the current grid
            // and inventory.
            bool last = IsLastUse();

            if (items != null)
            {
                for (int i = 0; i < 9; ++i)
                {
                    // Only handles cells that were empty but where the plan expects an item. The
                    // ingredient is taken straight from inventory because the grid can't supply
                    // it.
                    if (stacksOld[i] != null) continue;
                    if (items[i] == null) continue;

                    int index = FindMatch(items[i]);

                    if (index < 0) continue;

                    UItemStack match = _allSlots.GetStack(index);

                    if (match == null) continue;

                    _allSlots.DecrStackSize(index, 1);

                    if (!match.HasContainerItem()) continue;

                    UItemStack newStack = match.GetContainerItemStack().ValidatedStack;

                    // The container item takes the slot only once its stack is used up; while
                    // units remain, it is dropped at the player, as the grid does.
                    if (_allSlots.GetStack(index) == null)
                        _allSlots.SetStack(index, newStack?.Clone);
                    else if (newStack != null)
                        player.DropItemStack(newStack.Clone);
                }
            }

            // The base consumes one item per occupied grid cell and handles their container items.
            base.OnPickupFromSlot(player, stack);

            if (last)
            {
                _eventHandler.OnCraftMatrixChanged(_craftingMatrix);
                return;
            }

            for (int i = 0; i < 9; ++i)
            {
                if (stacksOld[i] == null) continue;

                UItemStack inCrafting = _allSlots.GetStack(i);

                // Plan cells were already served from inventory above.
                if (items != null && items[i] != null) continue;

                // If the cell now holds its old stack's container item instead of a matching item,
                // that item is swapped with an inventory stack matching the old one. This puts a
                // fresh ingredient back in the grid.
                if (inCrafting != null)
                {
                    if (UItemStack.IsCraftingItemEqual(inCrafting, stacksOld[i])) continue;
                    if (!stacksOld[i].HasContainerItem()) continue;

                    UItemStack itemCheck = stacksOld[i].GetContainerItemStack();

                    if (itemCheck == null) continue;
                    if (itemCheck.ItemId != inCrafting.ItemId) continue;

                    int index2 = FindMatch(stacksOld[i]);

                    if (index2 < 0) continue;

                    UItemStack inInv = _allSlots.GetStack(index2);

                    _allSlots.SetStack(index2, inCrafting);
                    _allSlots.SetStack(i, inInv);
                }
                else
                {
                    // An emptied cell takes one matching item split from the inventory.
                    int index2 = FindMatch(stacksOld[i]);

                    if (index2 < 0) continue;

                    _allSlots.SetStack(i, _allSlots.DecrStackSize(index2, 1));
                }
            }

            _eventHandler.OnCraftMatrixChanged(_craftingMatrix);
        }
    }
}
