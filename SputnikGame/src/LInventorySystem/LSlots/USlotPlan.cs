/*
 * Defines a slot that accepts only plan stacks, blank or full, as judged by UPlanUtils.
 */
using SputnikGame.LInterfaces;
using SputnikGame.LUtils;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LInventorySystem.LSlots
{
    public class USlotPlan : USlot
    {
        public USlotPlan(IInventory inventory, int slotIndex, int displayPosX, int displayPosY) : base(inventory, slotIndex, displayPosX, displayPosY)
        {
        }

        public override bool IsItemValid(UEntityPlayer player, UItemStack stack) => UPlanUtils.IsBlankPlan(stack) || UPlanUtils.IsFullPlan(stack);

        /// <summary>
        /// Caps the slot at one plan regardless of the inventory's limit.
        /// </summary>
        public override long GetSlotStackLimit() => 1;
    }
}
