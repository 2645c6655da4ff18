/*
 * Defines a plain item with a display name, an icon from the resources image folder, an optional
 * fuel burn time and an optional stack limit. The icon name also serves as the item's Name.
 */
using Sputnik;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LWorld.LEntities.LTypes;
using Sputnik.LUtils;

namespace SputnikGame.LInventorySystem.LItems
{
    public class UItemResource : UItemBase
    {
        public override string Name { get; }
        public override bool IsDisposed { get; set; }

        private readonly string _displayName;
        private readonly string _iconName;
        private readonly int _burnTime;

        /// <summary>
        /// Without a burn time the item isn't fuel, and the stack limit isn't changed here.
        /// </summary>
        public UItemResource(string displayName, string iconName)
        {
            Name = iconName;
            _displayName = displayName;
            _iconName = iconName;
            _burnTime = 0;
        }

        public UItemResource(string displayName, string iconName, int burnTime)
        {
            Name = iconName;
            _displayName = displayName;
            _iconName = iconName;
            _burnTime = burnTime;
        }

        /// <summary>
        /// With an int third argument, C# picks the burnTime overload over this long maxStack one,
        /// so a stack limit must be passed as a long.
        /// </summary>
        public UItemResource(string displayName, string iconName, long maxStack)
        {
            Name = iconName;
            _displayName = displayName;
            _iconName = iconName;
            SetMaxStackSize(null, maxStack);
            _burnTime = 0;
        }

        public UItemResource(string displayName, string iconName, long maxStack, int burnTime)
        {
            Name = iconName;
            _displayName = displayName;
            _iconName = iconName;
            _burnTime = burnTime;
            SetMaxStackSize(null, maxStack);
        }

        public override string GetDisplayName(IGame game, IEntity entity, UItemStack stack) => "&6" + _displayName;

        public override void RegisterTextures(IGame game)
        {
            if (game.Side == USide.Server) return;

            ItemTexture = UBitmapUtils.ByteArrayToBitmap(UResourceGrabber.GetResource("./LImages/Interface/Items/Resources/" + _iconName + ".png", false, false));
        }

        /// <summary>
        /// A burn time of zero or below means the item doesn't burn.
        /// </summary>
        public override bool HasItemBurnTime(UItemStack stack) => _burnTime > 0;

        public override int GetItemBurnTime(UItemStack stack) => _burnTime;
    }
}
