/*
 * Models a placed advanced crafting station as a 70-slot inventory holder. Slots 0–8 form the
 * crafting matrix, slot 9 is CraftPlanSlot, and slots 10–69 are general storage. Every IInventory
 * member forwards to one UInventoryWithUpdates, so all slot reads and writes go to the same store.
 * On the server, each tick pushes item updates through that inventory. Opening the GUI hands a
 * crafting container over this object. The inventory is saved and restored under an "Inventory"
 * NBT tag.
 */
using Sputnik.LNbt;
using Sputnik.LUtils;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem;
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LInventorySystem.LInventories;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LWorld.LTileEntities.LTypes
{
    public class UTileEntityCraftingAdvanced : UTileEntity, IInventory
    {
        /// <summary>
        /// The registry Id is the hash of this string, and saved worlds store that Id. Renaming it
        /// would leave existing saves unable to recreate this tile entity, because unknown Ids are
        /// skipped on load.
        /// </summary>
        public override string Name => "craftingAdvanced";

        /// <summary>
        /// These index fields describe the layout of Inventory. Each Start/End pair is inclusive,
        /// so 0..8 covers nine slots and 10..69 covers sixty.
        /// </summary>
        public int CraftMatrixIndexStart = 0;
        public int CraftMatrixIndexEnd = 8; // 9x
        public int CraftPlanSlot = 9;
        public int MainInvStart = 10;
        public int MainInvEnd = 69; // 60x
        /// <summary>
        /// Must be the highest index above (69) plus one. It sizes Inventory at construction and is
        /// enforced again after loading.
        /// </summary>
        public int TotalSlots = 70;

        public readonly UInventoryWithUpdates Inventory;

        private readonly int[] _slots;

        public int[] SlotsCraftMatrix;
        public int[] SlotsMainInventory;

        public UTileEntityCraftingAdvanced() : base()
        {
            // Field initializers run before the constructor body, so TotalSlots is already 70 when
            // Inventory is built from it.
            Inventory = new UInventoryWithUpdates(TotalSlots);
            _slots = GetSlots(UDirection.Unknown, MainInvStart, MainInvEnd);
            // The second GetSlots call finds UDirection.Unknown already cached in Slots. It
            // returns that stored entry and ignores its start and size arguments.
            SlotsMainInventory = GetSlots(UDirection.Unknown, MainInvStart, MainInvEnd);
            // This array is written out literally, so it must be changed together with
            // CraftMatrixIndexStart and CraftMatrixIndexEnd.
            SlotsCraftMatrix = new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
        }

        /// <summary>
        /// The parameterless constructor is the one CreateTileEntity uses through
        /// Activator.CreateInstance, and it assigns Game afterwards. This overload is for direct
        /// construction with a game.
        /// </summary>
        public UTileEntityCraftingAdvanced(IGame game) : this()
        {
            Game = game;
        }

        public override string GetDisplayName()
        {
            return "Crafting (Advanced)";
        }

        public override void OnOpenGui(UEntityPlayer player)
        {
            // Passes Id, which is the type hash shared by every advanced crafting station, not a
            // per-instance value.
            player.OpenProviderInventory(Id, new UContainerCraftingAdvanced(Game, this));
        }

        public override void OnUpdate(UWorld world, int x, int y, int z)
        {
            // Item updates run only on the server; on a client the tick falls straight through to
            // the base no-op.
            if (Game.Side == USide.Server)
                Inventory.OnUpdateItems(Game);

            base.OnUpdate(world, x, y, z);
        }

        /// <summary>
        /// Size, the indexer and every IInventory method below forward unchanged to Inventory, so
        /// the tile entity keeps no slot state of its own.
        /// </summary>
        public int Size => Inventory.Size;
        public int Used => Inventory.Used;

        public long MaxStackSize => Inventory.MaxStackSize;

        public UItemStack this[int key]
        {
            get => Inventory[key];
            set => Inventory[key] = value;
        }

        public void OnInventoryChange()
        {
            Inventory.OnInventoryChange();
        }

        public void Clear()
        {
            Inventory.Clear();
        }

        public bool IsSlotValid(int slot)
        {
            return Inventory.IsSlotValid(slot);
        }

        public bool PutStack(UItemStack stack)
        {
            return Inventory.PutStack(stack);
        }

        public void SetStack(int slot, UItemStack stack)
        {
            Inventory.SetStack(slot, stack);
        }

        public UItemStack GetStack(int slot)
        {
            return Inventory.GetStack(slot);
        }

        public bool CanExtractFrom(int slot)
        {
            return Inventory.CanExtractFrom(slot);
        }

        public bool CanInsertInto(int slot, UItemStack stack)
        {
            return Inventory.CanInsertInto(slot, stack);
        }

        public UItemStack FindItem(ulong itemId)
        {
            return Inventory.FindItem(itemId);
        }

        public UItemStack FindItem(ulong itemId, long metadata)
        {
            return Inventory.FindItem(itemId, metadata);
        }

        public UItemStack[] FindItems(ulong itemId)
        {
            return Inventory.FindItems(itemId);
        }

        public UItemStack[] FindItems(ulong itemId, long metadata)
        {
            return Inventory.FindItems(itemId, metadata);
        }

        public UItemStack DecrStackSize(int slot, long size)
        {
            return Inventory.DecrStackSize(slot, size);
        }

        public override void WriteToNbt(NbtTagCompound nbt)
        {
            // Written under the same "Inventory" key that ReadFromNbt reads back.
            nbt.SetTag("Inventory", Inventory.ToNbt());
            base.WriteToNbt(nbt);
        }

        public override void ReadFromNbt(NbtTagCompound nbt)
        {
            // The inventory is loaded before base.ReadFromNbt. EnforceSize is then called with
            // TotalSlots, the count the index fields above are laid out over.
            Inventory.ReadFromNbt(nbt.GetCompoundTag("Inventory"), true);
            Inventory.EnforceSize(TotalSlots);
            base.ReadFromNbt(nbt);
        }
    }
}
