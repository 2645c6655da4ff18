/*
 * A resource item that also carries a dye index, and loads its icon from the dyes image folder
 * instead of the resources folder its base class uses.
 */
using Sputnik;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LWorld.LEntities.LTypes;
using Sputnik.LUtils;

namespace SputnikGame.LInventorySystem.LItems
{
    public class UItemDye : UItemResource
    {
        public int DyeIndex { get; }

        private readonly string _dyeIconName;

        public UItemDye(string displayName, string iconName, int dyeIndex) : base(displayName, iconName)
        {
            DyeIndex = dyeIndex;
            _dyeIconName = iconName;
        }

        public override void RegisterTextures(IGame game)
        {
            if (game.Side == USide.Server) return;

            // Only the client loads the bitmap. The icon name is kept in its own field because the
            // base class keeps its copy private.
            ItemTexture = UBitmapUtils.ByteArrayToBitmap(UResourceGrabber.GetResource("./LImages/Interface/Items/Dyes/" + _dyeIconName + ".png", false, false));
        }
    }
}
