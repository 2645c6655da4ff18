/*
 * An item, one per stack, that opens a transmutation container for the player who uses it.
 */
using Sputnik;
using Sputnik.LUtils;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LUtils;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LInventorySystem.LItems
{
    public class UItemTransmutationTablet : UItemBase
    {
        public override string Name => "transmutationTablet";

        public override bool IsDisposed { get; set; }

        public UItemTransmutationTablet()
        {
            SetMaxStackSize(null, 1L);
        }

        public override string GetDisplayName(IGame game, IEntity entity, UItemStack stack) => "&6Transmutation Tablet";

        public override void RegisterTextures(IGame game)
        {
            if (game.Side == SputnikGame.LEnums.USide.Server) return;
            ItemTexture =
              UBitmapUtils.ByteArrayToBitmap(
                UResourceGrabber.GetResource("./LImages/Interface/Items/transmutationTablet.png", false, false)
              );
        }

        public override UItemStack UseItem(IGame game, IEntity entity, UItemStack stack, int argument)
        {
            // The guid is created before the container is built, so the stack already has one when
            // UContainerTransmute receives it; users that are not players get a guid too.
            if (UItemUtils.HasGuid(stack) == false) UItemUtils.CreateGuid(stack);
            // Only players get the container, but for every user the result still comes from
            // base.UseItem.
            if (entity is UEntityPlayer player) player.OpenItemInventory(new UContainerTransmute(game, player, stack));
            return base.UseItem(game, entity, stack, argument);
        }
    }
}
