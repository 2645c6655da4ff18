/*
 * Defines a single-item slot that accepts only plans UPlanUtils judges full; blank plans are
 * refused.
 */
using SputnikGame.LInterfaces;
using SputnikGame.LUtils;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LInventorySystem.LSlots
{
    public class USlotPlanFull : USlot
    {
        public USlotPlanFull(IInventory inventory, int slotIndex, int displayPosX, int displayPosY) : base(inventory, slotIndex, displayPosX, displayPosY)
        {
        }

        public override bool IsItemValid(UEntityPlayer player, UItemStack stack)
        {
            return UPlanUtils.IsFullPlan(stack);
        }

        /// <summary>
        /// Holds one plan at most, whatever the inventory allows.
        /// </summary>
        public override long GetSlotStackLimit() => 1;
    }
}
