using SputnikGame.LInterfaces;

namespace SputnikGame.LWorld.LTileEntities.LTypes
{
    /// <summary>
    /// Level 0 of the advanced furnace: 8 input and 8 output store slots.
    /// </summary>
    public class UTileEntityFurnaceAdvanced : UTileEntityFurnaceAdvancedBase
    {
        public override string Name => "furnaceAdvanced";

        public UTileEntityFurnaceAdvanced() : base(0)
        {
        }

        public UTileEntityFurnaceAdvanced(IGame game) : this()
        {
            Game = game;
        }

        public override string GetDisplayName()
        {
            return "Furnace (Advanced)";
        }
    }
}
