using Sputnik.LNbt;
using Sputnik.LUtils;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem;
using SputnikGame.LInventorySystem.LCrafting.LFurnace;
using SputnikGame.LInventorySystem.LInventories;

namespace SputnikGame.LWorld.LTileEntities.LTypes
{
    /// <summary>
    /// What every furnace shares: an inventory with a fuel, an input and an output slot (each
    /// furnace says where they lie), and the smelting step. Each tick a burning furnace spends one
    /// tick of fuel, and an item is done after CookTime ticks of burning; fuel is only lit while
    /// there is something it can smelt. Burning goes on on every side, so a client's gauge keeps
    /// moving between updates; only the server lights fuel and smelts.
    /// </summary>
    public abstract class UTileEntityFurnaceBase : UTileEntity, IInventory
    {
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

        public abstract int FuelSlot { get; }
        public abstract int InputSlot { get; }

        /// <summary>
        /// Where results go; this slot and every slot after it take nothing from outside.
        /// </summary>
        public abstract int OutputSlot { get; }

        /// <summary>
        /// Ticks of burning needed to smelt one item.
        /// </summary>
        public abstract int CookTime { get; }

        public bool Burning => FurnaceBurnTime > 0;

        protected UTileEntityFurnaceBase(int totalSlots) : base()
        {
            Inventory = new UInventoryWithUpdates(totalSlots);
        }

        public bool IsBurning()
        {
            return Burning;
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

        public override void OnUpdate(UWorld world, int x, int y, int z)
        {
            if (FurnaceBurnTime > 0)
                FurnaceBurnTime--;

            if (Game != null && Game.Side == USide.Server)
            {
                Inventory.OnUpdateItems(Game);
                ServerTick();
            }

            base.OnUpdate(world, x, y, z);
        }

        /// <summary>
        /// The server's part of a tick: lights fuel when the last has burnt out and there is
        /// something to smelt, then cooks the input while burning.
        /// </summary>
        protected virtual void ServerTick()
        {
            if (FurnaceBurnTime == 0 && CanSmelt())
            {
                CurrentItemBurnTime = FurnaceBurnTime = LightFuel();
            }

            if (Burning && CanSmelt())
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
                output.StackSize += result.StackSize;

            DecrStackSize(InputSlot, 1);
            OnInventoryChange();
        }

        /// <summary>
        /// Burns one fuel item and returns the ticks it gives; 0 when there is nothing to burn. A
        /// fuel with a container item (a bucket) leaves that container behind.
        /// </summary>
        protected virtual int LightFuel()
        {
            UItemStack fuel = GetStack(FuelSlot);
            if (fuel == null)
                return 0;

            int burnTime = UFurnaceRecipes.Smelting().GetItemBurnTime(fuel);
            if (burnTime <= 0)
                return 0;

            if (fuel.HasContainerItem())
                SetStack(FuelSlot, fuel.GetContainerItemStack()?.ValidatedStack?.Clone);
            else
                DecrStackSize(FuelSlot, 1);
            OnInventoryChange();
            return burnTime;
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
        /// The output slot and any slot after it take nothing from outside.
        /// </summary>
        public bool CanInsertInto(int slot, UItemStack stack) => slot < OutputSlot && Inventory.CanInsertInto(slot, stack);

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
