/*
 * Defines a slot whose stack players can never take, even if the OnCanTakeStack event would allow
 * it. Placement follows the base rules.
 */
using SputnikGame.LInterfaces;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LInventorySystem.LSlots
{
    public class USlotReadOnly : USlot
    {
        public USlotReadOnly(IInventory inventory, int slotIndex, int displayPosX, int displayPosY) : base(inventory, slotIndex, displayPosX, displayPosY)
        {
        }

        public override bool CanTakeStack(UEntityPlayer player) => false;
    }
}
