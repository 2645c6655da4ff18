/*
 * Defines the transmutation slot that turns placed items into stored EMC instead of keeping them.
 * Placed stacks are consumed unit by unit into the container's transmutation data, which is then
 * saved and flagged for sync.
 */
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LInventorySystem.LEmc;
using SputnikGame.LUtils;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LInventorySystem.LSlots
{
    public class USlotTabletConsume : USlot
    {
        private readonly UContainerTransmute _container;

        public USlotTabletConsume(UContainerTransmute container, int slotIndex, int displayPosX, int displayPosY) : base(container.TransData, slotIndex, displayPosX, displayPosY) => _container = container;

        /// <summary>
        /// The stack is never stored in the inventory. Its StackSize is lowered in place, so
        /// leftover units remain in that same object.
        /// </summary>
        public override void PutStack(UItemStack stack)
        {
            UEmcRegistry emcRegistry = UEmcRegistry.Emc;

            if (stack == null) return;
            if (!_container.CanSave()) return;

            bool isTome = stack.ItemId == UItems.AlchemyTome.Id;
            long emcAdd = 0;

            while (!_container.TransData.HasMaxedEmc())
            {
                if (stack.StackSize <= 0) break;

                long emcValue = emcRegistry.GetEmc(stack);
                long spaceLeft = _container.TransData.GetSpaceLeft() - emcAdd;

                // Stops once the next unit would fill the remaining space or more. With 100 free
                // and 30 per unit, three units add 90 and the fourth stops at 10 left. A tome adds
                // nothing, so the space never shrinks for it.
                if (spaceLeft <= emcValue) break;

                if (!isTome) emcAdd += emcValue;
                stack.StackSize--;
            }

            _container.TransData.AddEmc(emcAdd);
            _container.TransData.HandleKnowledge(stack);

            _container.UpdateOutputs();
            _container.SyncFlag = true;
            _container.SaveData();

            base.OnSlotChanged();
        }

        public override bool IsItemValid(UEntityPlayer player, UItemStack stack)
        {
            UEmcRegistry emc = UEmcRegistry.Emc;

            if (!_container.CanSave()) return false;
            // A stack bearing the same guid as the container's data is refused.
            if (_container.TransData.Guid.Equals(UItemUtils.GetGuid(stack))) return false;
            if (stack.ItemId == UItems.AlchemyTome.Id) return true;
            if (emc.GetEmc(stack) <= 0) return false;
            if (_container.TransData.HasMaxedEmc()) return false;
            if (emc.GetEmc(stack) > _container.TransData.GetSpaceLeft()) return false;

            return true;
        }
    }
}
