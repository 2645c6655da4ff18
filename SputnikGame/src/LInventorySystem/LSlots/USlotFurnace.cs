/*
 * Defines a slot that refuses every item a player tries to place, while still letting items be
 * taken.
 */
using SputnikGame.LInterfaces;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LInventorySystem.LSlots
{
    public class USlotFurnace : USlot
    {
        private IGame _game;

        public USlotFurnace(IGame game, IInventory inventory, int slotIndex, int displayPosX, int displayPosY) : base(inventory, slotIndex, displayPosX, displayPosY) => _game = game;

        public override bool IsItemValid(UEntityPlayer player, UItemStack stack) => false;
    }
}
