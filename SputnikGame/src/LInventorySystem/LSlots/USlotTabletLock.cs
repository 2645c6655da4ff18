/*
 * Defines the transmutation lock slot, a one-item slot for any item with EMC value. When the
 * container can save, its changes refresh the outputs, save the data and flag a sync.
 */
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LInventorySystem.LEmc;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LInventorySystem.LSlots
{
    public class USlotTabletLock : USlot
    {
        private readonly UContainerTransmute _container;

        public USlotTabletLock(UContainerTransmute container, int slotIndex, int displayPosX, int displayPosY) : base(container.TransData, slotIndex, displayPosX, displayPosY) => _container = container;

        public override long GetSlotStackLimit() => 1;

        public override bool IsItemValid(UEntityPlayer player, UItemStack stack)
        {
            if (!_container.CanSave()) return false;

            return UEmcRegistry.Emc.GetEmc(stack) > 0;
        }

        public override void PutStack(UItemStack stack)
        {
            // Storing happens even when saving isn't possible; only the refresh, save and sync are
            // then skipped.
            base.PutStack(stack);

            if (stack == null) return;
            if (!_container.CanSave()) return;

            _container.UpdateOutputs();
            _container.SaveData();
            _container.SyncFlag = true;
        }

        public override void OnPickupFromSlot(UEntityPlayer player, UItemStack stack)
        {
            // Without save rights, the pickup skips the base change notification and only
            // refreshes the outputs.
            if (!_container.CanSave())
            {
                _container.UpdateOutputs();
                return;
            }

            base.OnPickupFromSlot(player, stack);
            _container.UpdateOutputs();
            _container.SaveData();
            _container.SyncFlag = true;
        }
    }
}
