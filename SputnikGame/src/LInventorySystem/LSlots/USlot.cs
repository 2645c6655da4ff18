/*
 * Binds one index of an inventory to a position on screen and routes every read, write and split
 * through that inventory. Placement and removal rules can be overridden by subclasses or supplied
 * at run time through the two events. Each write ends with the inventory's change notification.
 */
using SputnikGame.LInterfaces;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LInventorySystem.LSlots
{
    public class USlot
    {
        /// <summary>
        /// When a handler is attached, its answer replaces the default of accepting everything.
        /// With several handlers, only the last one's return value is used.
        /// </summary>
        public delegate bool HSlotIsItemValidEvent(USlot slot, UEntityPlayer player, UItemStack stack);
        public delegate bool HSlotTakeEvent(USlot slot, UEntityPlayer player);

        public event HSlotIsItemValidEvent OnIsItemValid;
        public event HSlotTakeEvent OnCanTakeStack;

        public int SlotIndex { get; }
        public int SlotNumber { get; set; }
        public IInventory Inventory { get; set; }
        public int DisplayPosX { get; set; }
        public int DisplayPosY { get; set; }

        public USlot(IInventory inventory, int slotIndex, int displayPosX, int displayPosY)
        {
            SlotIndex = slotIndex;
            // Stays -1 until something assigns a number.
            SlotNumber = -1;
            Inventory = inventory;
            DisplayPosX = displayPosX;
            DisplayPosY = displayPosY;
        }

        public USlot(IInventory inventory, int slotIndex)
        {
            SlotIndex = slotIndex;
            SlotNumber = -1;
            Inventory = inventory;
            // -1 marks a slot with no screen position.
            DisplayPosX = -1;
            DisplayPosY = -1;
        }

        public virtual void OnPickupFromSlot(UEntityPlayer player, UItemStack stack) => OnSlotChanged();

        public virtual void OnSlotChanged() => Inventory.OnInventoryChange();

        public virtual bool IsItemValid(UEntityPlayer player, UItemStack stack)
        {
            if (OnIsItemValid != null) return OnIsItemValid(this, player, stack);

            return true;
        }

        public virtual UItemStack GetStack() => Inventory.GetStack(SlotIndex);

        public virtual bool GetHasStack() => GetStack() != null;

        /// <summary>
        /// Writes first, then notifies, so change handlers see the new stack.
        /// </summary>
        public virtual void PutStack(UItemStack stack)
        {
            Inventory.SetStack(SlotIndex, stack);
            OnSlotChanged();
        }

        public virtual long GetSlotStackLimit() => Inventory.MaxStackSize;

        public virtual UItemStack DecrStackSize(long size) => Inventory.DecrStackSize(SlotIndex, size);

        /// <summary>
        /// Matches by reference to the inventory together with the index.
        /// </summary>
        public virtual bool IsHere(IInventory inventory, int slotIndex) => inventory == Inventory && slotIndex == SlotIndex;

        public virtual bool CanTakeStack(UEntityPlayer player)
        {
            if (OnCanTakeStack != null) return OnCanTakeStack(this, player);

            return true;
        }
    }
}
