using Sputnik.LNbt;
using Sputnik.LUtils;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem;
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LInventorySystem.LCrafting.LFurnace;
using SputnikGame.LInventorySystem.LEmc;
using SputnikGame.LInventorySystem.LInventories;
using SputnikGame.LUtils;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LWorld.LTileEntities.LTypes
{
    /// <summary>
    /// Shared body of the advanced (level 0) and super (level 1) furnaces. Slot 0 is the fuel and
    /// slot 1 the item being smelted; then come the input store (8 slots at level 0, 12 at level 1),
    /// the output slot and an output store of the same size. Each tick the next input is pulled
    /// into slot 1 and the output is pushed into its store, so the furnace works through a whole
    /// store without help. Higher levels cook faster. Besides ordinary fuel, a charged Klein star
    /// burns: each light takes the EMC of one coal from it and burns as long as a coal.
    /// </summary>
    public class UTileEntityFurnaceAdvancedBase : UTileEntity, IInventory
    {
        /// <summary>
        /// EMC a Klein star pays for one coal's worth of burning when coal has no EMC value.
        /// </summary>
        public const long DefaultKleinFuelEmc = 128;

        public readonly int Level;
        public readonly UInventoryWithUpdates Inventory;

        public int FurnaceCookTime;
        public int FurnaceBurnTime;
        public int CurrentItemBurnTime;

        public int FuelSlot => 0;
        public int InputSlot => 1;
        public int InputStoreStart => 2;
        public int StoreSize => Level == 1 ? 12 : 8;
        public int OutputSlot => InputStoreStart + StoreSize;
        public int OutputStoreStart => OutputSlot + 1;
        public int TotalSlots => OutputStoreStart + StoreSize;

        /// <summary>
        /// Ticks of burning needed to smelt one item: 60 at level 0, 20 at level 1.
        /// </summary>
        public int CookTime => Level == 1 ? 20 : 60;

        public bool Burning => FurnaceBurnTime > 0;

        protected UTileEntityFurnaceAdvancedBase(int level) : base()
        {
            Level = level;
            Inventory = new UInventoryWithUpdates(TotalSlots);
        }

        public override void OnOpenGui(UEntityPlayer player)
        {
            player.OpenProviderInventory(Id, new UContainerFurnaceAdvanced(Game, this));
        }

        public int GetCookProgressScaled(int scale)
        {
            return FurnaceCookTime * scale / CookTime;
        }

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
                PullInput();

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

                PushOutput();
            }

            base.OnUpdate(world, x, y, z);
        }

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
        /// Burns one fuel item, or one coal's worth of a Klein star's EMC, and returns the ticks it
        /// gives; 0 when there is nothing to burn.
        /// </summary>
        private int LightFuel()
        {
            UItemStack fuel = GetStack(FuelSlot);
            if (fuel == null)
                return 0;

            if (UKleinStarUtils.IsKleinStar(fuel))
            {
                UItemStack coal = new UItemStack(UItems.Coal);
                long cost = UEmcRegistry.Emc?.GetEmc(coal) ?? 0;
                if (cost <= 0)
                    cost = DefaultKleinFuelEmc;
                if (!UKleinStarUtils.TakeKleinStarPoints(fuel, cost))
                    return 0;
                OnInventoryChange();
                return UFurnaceRecipes.Smelting().GetItemBurnTime(coal);
            }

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

        /// <summary>
        /// Moves the first stored input into the smelting slot when it is empty, or tops it up
        /// from stored stacks of the same item.
        /// </summary>
        private void PullInput()
        {
            for (int i = InputStoreStart; i < InputStoreStart + StoreSize; i++)
            {
                UItemStack stored = GetStack(i);
                if (stored == null)
                    continue;

                UItemStack current = GetStack(InputSlot);
                if (current == null)
                {
                    SetStack(InputSlot, stored);
                    SetStack(i, null);
                    continue;
                }

                if (!current.IsItemEqual(stored) || !UItemStack.IsItemStackTagsEqual(current, stored))
                    continue;

                long room = current.MaxStackSize - current.StackSize;
                long moved = room < stored.StackSize ? room : stored.StackSize;
                if (moved <= 0)
                    break;

                current.StackSize += moved;
                stored.StackSize -= moved;
                if (stored.StackSize <= 0)
                    SetStack(i, null);
                OnInventoryChange();
            }
        }

        /// <summary>
        /// Merges the output slot into the output store, filling partial stacks before empty slots.
        /// </summary>
        private void PushOutput()
        {
            UItemStack output = GetStack(OutputSlot);
            if (output == null)
                return;

            for (int i = OutputStoreStart; i < OutputStoreStart + StoreSize && output.StackSize > 0; i++)
            {
                UItemStack stored = GetStack(i);
                if (stored == null || !stored.IsItemEqual(output) || !UItemStack.IsItemStackTagsEqual(stored, output))
                    continue;

                long room = stored.MaxStackSize - stored.StackSize;
                long moved = room < output.StackSize ? room : output.StackSize;
                stored.StackSize += moved;
                output.StackSize -= moved;
            }

            for (int i = OutputStoreStart; i < OutputStoreStart + StoreSize && output.StackSize > 0; i++)
            {
                if (GetStack(i) != null)
                    continue;
                SetStack(i, output.Clone);
                output.StackSize = 0;
            }

            if (output.StackSize <= 0)
                SetStack(OutputSlot, null);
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
        /// The output slot and the output store take nothing from outside.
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
