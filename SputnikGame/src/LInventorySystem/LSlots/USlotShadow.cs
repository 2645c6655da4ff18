using System.Drawing;
using SputnikGame.LInterfaces;
using SputnikGame.LUtils;
using SputnikGame.LWidgitSystem.LWidgits;

namespace SputnikGame.LInventorySystem.LSlots
{
    /// <summary>
    /// Faint hints drawn into empty slots to show what belongs there: a coal in a fuel slot, a
    /// blank plan in a plan slot. The icon is centred on the slot at item size, half transparent.
    /// </summary>
    public static class USlotShadow
    {
        private const int IconSize = 18;

        public static void DrawFuelIcon(Graphics g, IGame game, int x, int y)
        {
            DrawIcon(g, game, new UItemStack(UItems.Coal), x, y);
        }

        public static void DrawPlanIcon(Graphics g, IGame game, int x, int y)
        {
            DrawIcon(g, game, new UItemStack(UItems.Plan), x, y);
        }

        /// <summary>
        /// (x, y) is the slot's top left corner.
        /// </summary>
        private static void DrawIcon(Graphics g, IGame game, UItemStack stack, int x, int y)
        {
            int left = x + UWindowInventory.TileSize / 2 - IconSize / 2;
            int top = y + UWindowInventory.TileSize / 2 - IconSize / 2;
            UItemUtils.DrawRenderedTexture(game, game?.Player, stack, g, new Rectangle(left, top, IconSize, IconSize), UPlanUtils.ShadowItem);
        }
    }
}
