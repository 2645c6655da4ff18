using Sputnik.LNbt;
using Sputnik.LUtils;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem;
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LInventorySystem.LCrafting.LFurnace;
using SputnikGame.LInventorySystem.LInventories;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LWorld.LTileEntities.LTypes
{
    /// <summary>
    /// Basic furnace with three slots: 0 is the item to smelt, 1 the fuel and 2 the output. Each
    /// tick a burning furnace spends one tick of fuel, and an item is done after CookTime ticks of
    /// burning; fuel is only lit while there is something it can smelt.
    /// </summary>
    public class UTileEntityFurnace : UTileEntity, IInventory
    {
        public override string Name => "furnace";

        public const int InputSlot = 0;
        public const int FuelSlot = 1;
        public const int OutputSlot = 2;
        public const int TotalSlots = 3;

        /// <summary>
        /// Ticks of burning needed to smelt one item.
        /// </summary>
        public const int CookTime = 200;

        /// <summary>
        /// Ticks the current item has cooked so far.
        /// </summary>
        public int FurnaceCookTime;

        /// <summary>
        /// Ticks of fuel left burning.
        /// </summary>
        public int FurnaceBurnTime;

        /// <summary>
        /// Ticks the fuel item now burning gave in all, for the burn gauge.
        /// </summary>
        public int CurrentItemBurnTime;

        public readonly UInventoryWithUpdates Inventory;

        public UTileEntityFurnace() : base()
        {
            Inventory = new UInventoryWithUpdates(TotalSlots);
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

        public bool IsBurning()
        {
            return FurnaceBurnTime > 0;
        }

        /// <summary>
        /// Cook progress in 0..scale: halfway through CookTime gives scale / 2.
        /// </summary>
        public int GetCookProgressScaled(int scale)
        {
            return FurnaceCookTime * scale / CookTime;
        }

        /// <summary>
        /// Fuel left in 0..scale, measured against what the burning item gave.
        /// </summary>
        public int GetBurnTimeRemainingScaled(int scale)
        {
            int total = CurrentItemBurnTime > 0 ? CurrentItemBurnTime : CookTime;
            return FurnaceBurnTime * scale / total;
        }

        /// <summary>
        /// Burning goes on on every side, so a client's gauge keeps moving between updates; only
        /// the server lights fuel and smelts.
        /// </summary>
        public override void OnUpdate(UWorld world, int x, int y, int z)
        {
            if (FurnaceBurnTime > 0)
                FurnaceBurnTime--;

            if (Game != null && Game.Side == USide.Server)
            {
                Inventory.OnUpdateItems(Game);

                if (FurnaceBurnTime == 0 && CanSmelt())
                {
                    UItemStack fuel = GetStack(FuelSlot);
                    CurrentItemBurnTime = FurnaceBurnTime = fuel == null ? 0 : UFurnaceRecipes.Smelting().GetItemBurnTime(fuel);
                    if (FurnaceBurnTime > 0)
                        ConsumeFuel();
                }

                if (IsBurning() && CanSmelt())
                {
                    FurnaceCookTime++;
                    if (FurnaceCookTime >= CookTime)
                    {
                        FurnaceCookTime = 0;
                        SmeltItem();
                    }
                }
                else
                {
                    FurnaceCookTime = 0;
                }
            }

            base.OnUpdate(world, x, y, z);
        }

        /// <summary>
        /// True when the input has a smelting result and the output slot can take all of it.
        /// </summary>
        public bool CanSmelt()
        {
            UItemStack input = GetStack(InputSlot);
            if (input == null || input.StackSize <= 0)
                return false;

            UItemStack result = UFurnaceRecipes.Smelting().GetSmeltingResult(input);
            if (result == null)
                return false;

            UItemStack output = GetStack(OutputSlot);
            if (output == null)
                return true;
            if (!output.IsItemEqual(result) || !UItemStack.IsItemStackTagsEqual(output, result))
                return false;

            long total = output.StackSize + result.StackSize;
            return total <= output.MaxStackSize && total <= MaxStackSize;
        }

        /// <summary>
        /// Turns one input item into its result in the output slot.
        /// </summary>
        public void SmeltItem()
        {
            if (!CanSmelt())
                return;

            UItemStack result = UFurnaceRecipes.Smelting().GetSmeltingResult(GetStack(InputSlot));
            UItemStack output = GetStack(OutputSlot);
            if (output == null)
                SetStack(OutputSlot, result.Clone);
            else
            {
                output.StackSize += result.StackSize;
                OnInventoryChange();
            }

            DecrStackSize(InputSlot, 1);
            OnInventoryChange();
        }

        /// <summary>
        /// Uses one fuel item; a fuel with a container item (a bucket) leaves that container behind.
        /// </summary>
        private void ConsumeFuel()
        {
            UItemStack fuel = GetStack(FuelSlot);
            if (fuel == null)
                return;

            if (fuel.HasContainerItem())
                SetStack(FuelSlot, fuel.GetContainerItemStack()?.ValidatedStack?.Clone);
            else
                DecrStackSize(FuelSlot, 1);
            OnInventoryChange();
        }

        #region IInventory

        public int Size => Inventory.Size;
        public int Used => Inventory.Used;
        public long MaxStackSize => Inventory.MaxStackSize;

        public UItemStack this[int key]
        {
            get => Inventory[key];
            set => Inventory[key] = value;
        }

        public void OnInventoryChange() => Inventory.OnInventoryChange();
        public void Clear() => Inventory.Clear();
        public bool IsSlotValid(int slot) => Inventory.IsSlotValid(slot);
        public bool PutStack(UItemStack stack) => Inventory.PutStack(stack);
        public void SetStack(int slot, UItemStack stack) => Inventory.SetStack(slot, stack);
        public UItemStack GetStack(int slot) => Inventory.GetStack(slot);
        public bool CanExtractFrom(int slot) => Inventory.CanExtractFrom(slot);

        /// <summary>
        /// Nothing is inserted into the output slot from outside.
        /// </summary>
        public bool CanInsertInto(int slot, UItemStack stack) => slot != OutputSlot && Inventory.CanInsertInto(slot, stack);

        public UItemStack FindItem(ulong itemId) => Inventory.FindItem(itemId);
        public UItemStack FindItem(ulong itemId, long metadata) => Inventory.FindItem(itemId, metadata);
        public UItemStack[] FindItems(ulong itemId) => Inventory.FindItems(itemId);
        public UItemStack[] FindItems(ulong itemId, long metadata) => Inventory.FindItems(itemId, metadata);
        public UItemStack DecrStackSize(int slot, long size) => Inventory.DecrStackSize(slot, size);

        #endregion

        public override void WriteToNbt(NbtTagCompound nbt)
        {
            nbt.SetTag("Inventory", Inventory.ToNbt());
            nbt.SetInt("CookTime", FurnaceCookTime);
            nbt.SetInt("BurnTime", FurnaceBurnTime);
            nbt.SetInt("ItemBurnTime", CurrentItemBurnTime);
            base.WriteToNbt(nbt);
        }

        public override void ReadFromNbt(NbtTagCompound nbt)
        {
            Inventory.ReadFromNbt(nbt.GetCompoundTag("Inventory"), true);
            FurnaceCookTime = nbt.GetInt("CookTime");
            FurnaceBurnTime = nbt.GetInt("BurnTime");
            CurrentItemBurnTime = nbt.GetInt("ItemBurnTime");
            base.ReadFromNbt(nbt);
        }
    }
}
