/*
 * Defines a transmutation output slot that players can't place into, which pays for taken items
 * from stored EMC. Taking is allowed only when HackCheck finds enough stored EMC for the item
 * shown.
 */
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LInventorySystem.LEmc;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LInventorySystem.LSlots
{
    public class USlotTabletOutput : USlot
    {
        private readonly UContainerTransmute _container;

        public USlotTabletOutput(UContainerTransmute container, int slotIndex, int displayPosX, int displayPosY) : base(container.TransData, slotIndex, displayPosX, displayPosY) => _container = container;

        /// <summary>
        /// Hands out a clone of the shown stack, resized to size, and charges the GetEmc value of
        /// that clone as measured before resizing. The slot itself isn't decremented; UpdateOutputs
        /// runs afterwards. Returns null when saving isn't possible, the slot is empty or the check
        /// fails.
        /// </summary>
        public override UItemStack DecrStackSize(long size)
        {
            UEmcRegistry emcRegistry = UEmcRegistry.Emc;

            if (!_container.CanSave()) return null;

            UItemStack stack = GetStack();

            if (stack == null) return null;

            UItemStack output = stack.Clone;
            long emcValue = emcRegistry.GetEmc(output);

            if (!HackCheck()) return null;

            output.StackSize = size;
            _container.TransData.RemoveEmc(emcValue);
            _container.UpdateOutputs();
            _container.SaveData();
            _container.SyncFlag = true;

            return output;
        }

        public override bool IsItemValid(UEntityPlayer player, UItemStack stack) => false;

        public override bool CanTakeStack(UEntityPlayer player) => HackCheck();

        public bool HackCheck()
        {
            UEmcRegistry emcRegistry = UEmcRegistry.Emc;

            if (!_container.CanSave()) return false;

            UItemStack stack = GetStack();

            // An empty slot passes, since there is nothing to pay for.
            if (stack == null) return true;

            UItemStack output = stack.Clone;

            if (output == null) return true;

            long emcValue = emcRegistry.GetEmc(output);

            // Items with no EMC value, or costing more than is stored, can't be taken.
            if (emcValue <= 0) return false;

            long emcCur = _container.TransData.GetStoredEmc();
            if (emcValue > emcCur) return false;

            return true;
        }
    }
}
