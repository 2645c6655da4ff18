using SputnikGame.LInterfaces;

namespace SputnikGame.LWorld.LTileEntities.LTypes
{
    /// <summary>
    /// Level 1 of the advanced furnace: 12 input and 12 output store slots, and faster cooking.
    /// </summary>
    public class UTileEntityFurnaceSuper : UTileEntityFurnaceAdvancedBase
    {
        public override string Name => "furnaceSuper";

        public UTileEntityFurnaceSuper() : base(1)
        {
        }

        public UTileEntityFurnaceSuper(IGame game) : this()
        {
            Game = game;
        }

        public override string GetDisplayName()
        {
            return "Furnace (Super)";
        }
    }
}
