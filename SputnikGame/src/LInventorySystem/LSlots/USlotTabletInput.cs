/*
 * Defines the transmutation input slot, which holds one item with EMC value and charges a Klein
 * star placed in it from the stored EMC. Every change refreshes the outputs. When the container
 * can save, it also saves and flags a sync.
 */
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LInventorySystem.LEmc;
using SputnikGame.LUtils;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LInventorySystem.LSlots
{
    public class USlotTabletInput : USlot
    {
        private readonly UContainerTransmute _container;

        public USlotTabletInput(UContainerTransmute container, int slotIndex, int displayPosX, int displayPosY) : base(container.TransData, slotIndex, displayPosX, displayPosY) => _container = container;

        public override void OnPickupFromSlot(UEntityPlayer player, UItemStack stack)
        {
            // When saving isn't possible, the base change notification is skipped and only the
            // outputs are refreshed.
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

        public override void PutStack(UItemStack stack)
        {
            // The stack is stored before charging, and that same object is then filled with
            // energy.
            base.PutStack(stack);

            if (stack == null) return;
            if (!_container.CanSave()) return;
            if (!UKleinStarUtils.IsKleinStar(stack)) return;

            _container.TransData.DumpEnergyToKleinStar(stack);
            _container.UpdateOutputs();
            _container.SaveData();
            _container.SyncFlag = true;
        }

        public override bool IsItemValid(UEntityPlayer player, UItemStack stack)
        {
            if (!_container.CanSave()) return false;
            // Only an empty slot accepts an item.
            if (GetHasStack()) return false;

            return UEmcRegistry.Emc.GetEmc(stack) > 0;
        }
    }
}
