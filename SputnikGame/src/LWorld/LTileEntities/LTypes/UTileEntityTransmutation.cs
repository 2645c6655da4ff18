using Sputnik.LNbt;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem;
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LInventorySystem.LEmc;
using SputnikGame.LUtils;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LWorld.LTileEntities.LTypes
{
    /// <summary>
    /// The transmutation interface: a fixed tablet of its own, opened without holding a tablet
    /// item. Its EMC and knowledge are kept in the inner tablet's tag, the same way a carried
    /// tablet keeps them, and are saved with the interface.
    /// </summary>
    public class UTileEntityTransmutation : UTileEntity
    {
        public override string Name => "transmutation";

        /// <summary>
        /// The inner tablet; its Guid ties it to TransData.
        /// </summary>
        public UItemStack TransmuteTablet;

        public UTransTabletData TransData;

        public UTileEntityTransmutation() : base()
        {
            TransmuteTablet = new UItemStack(UItems.TransmutationTablet);
            TransData = new UTransTabletData(null);
            TransData.Guid = UItemUtils.CreateGuid(TransmuteTablet);
        }

        public UTileEntityTransmutation(IGame game) : base(game)
        {
            TransmuteTablet = new UItemStack(UItems.TransmutationTablet);
            TransData = new UTransTabletData(game);
            TransData.Guid = UItemUtils.CreateGuid(TransmuteTablet);
        }

        public override string GetDisplayName()
        {
            return "Transmutation Interface";
        }

        public override void OnOpenGui(UEntityPlayer player)
        {
            player.OpenProviderInventory(Id, new UContainerTransmute(Game, player, this));
        }

        /// <summary>
        /// Stores the inner tablet, with the tablet data written into its tag first.
        /// </summary>
        public override void WriteToNbt(NbtTagCompound nbt)
        {
            TransData.WriteToNbt(TransmuteTablet.TagForced.GetStackTagNbt());
            nbt.SetTag("Tablet", TransmuteTablet.ToNbt());
            base.WriteToNbt(nbt);
        }

        public override void ReadFromNbt(NbtTagCompound nbt)
        {
            if (nbt.HasKey("Tablet"))
            {
                TransmuteTablet = UItemStack.FromNbt(nbt.GetCompoundTag("Tablet"));
                if (!UItemUtils.HasGuid(TransmuteTablet))
                    UItemUtils.CreateGuid(TransmuteTablet);
                TransData.Guid = UItemUtils.GetGuid(TransmuteTablet);
                TransData.ReadFromNbt(TransmuteTablet.TagForced.GetStackTagNbt());
            }
            base.ReadFromNbt(nbt);
        }
    }
}
