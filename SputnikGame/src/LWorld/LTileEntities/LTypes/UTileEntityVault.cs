using Sputnik.LNbt;
using Sputnik.LUtils;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LInventorySystem.LInventories;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LWorld.LTileEntities.LTypes
{
    /// <summary>
    /// A plain store of 60 slots, kept with whatever owns it and saved with it.
    /// </summary>
    public class UTileEntityVault : UTileEntity
    {
        public override string Name => "vault";

        public const int TotalSlots = 60;

        public readonly UInventoryWithUpdates Inventory;

        public UTileEntityVault() : base()
        {
            Inventory = new UInventoryWithUpdates(TotalSlots);
        }

        public UTileEntityVault(IGame game) : this()
        {
            Game = game;
        }

        public override string GetDisplayName()
        {
            return "Vault";
        }

        public override void OnOpenGui(UEntityPlayer player)
        {
            player.OpenProviderInventory(Id, new UContainerVault(Game, this));
        }

        public override void OnUpdate(UWorld world, int x, int y, int z)
        {
            if (Game.Side == USide.Server)
                Inventory.OnUpdateItems(Game);

            base.OnUpdate(world, x, y, z);
        }

        public override void WriteToNbt(NbtTagCompound nbt)
        {
            nbt.SetTag("Inventory", Inventory.ToNbt());
            base.WriteToNbt(nbt);
        }

        /// <summary>
        /// A save of another size is brought back to 60 slots.
        /// </summary>
        public override void ReadFromNbt(NbtTagCompound nbt)
        {
            Inventory.ReadFromNbt(nbt.GetCompoundTag("Inventory"), true);
            Inventory.EnforceSize(TotalSlots);
            base.ReadFromNbt(nbt);
        }
    }
}
