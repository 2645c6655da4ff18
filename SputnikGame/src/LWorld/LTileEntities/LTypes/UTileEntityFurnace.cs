using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LWorld.LTileEntities.LTypes
{
    /// <summary>
    /// Basic furnace with three slots: 0 is the item to smelt, 1 the fuel and 2 the output. An item
    /// is done after 200 ticks of burning.
    /// </summary>
    public class UTileEntityFurnace : UTileEntityFurnaceBase
    {
        public override string Name => "furnace";

        public const int TotalSlots = 3;

        public override int InputSlot => 0;
        public override int FuelSlot => 1;
        public override int OutputSlot => 2;
        public override int CookTime => 200;

        public UTileEntityFurnace() : base(TotalSlots)
        {
        }

        public UTileEntityFurnace(IGame game) : this()
        {
            Game = game;
        }

        public override string GetDisplayName()
        {
            return "Furnace (Basic)";
        }

        public override void OnOpenGui(UEntityPlayer player)
        {
            player.OpenProviderInventory(Id, new UContainerFurnaceBasic(Game, this));
        }
    }
}
