using SputnikGame.LInventorySystem;
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LInventorySystem.LCrafting.LFurnace;
using SputnikGame.LInventorySystem.LEmc;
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
    public class UTileEntityFurnaceAdvancedBase : UTileEntityFurnaceBase
    {
        /// <summary>
        /// EMC a Klein star pays for one coal's worth of burning when coal has no EMC value.
        /// </summary>
        public const long DefaultKleinFuelEmc = 128;

        public readonly int Level;

        public override int FuelSlot => 0;
        public override int InputSlot => 1;
        public int InputStoreStart => 2;
        public int StoreSize => StoreSizeAt(Level);
        public override int OutputSlot => InputStoreStart + StoreSize;
        public int OutputStoreStart => OutputSlot + 1;

        /// <summary>
        /// Ticks of burning needed to smelt one item: 60 at level 0, 20 at level 1.
        /// </summary>
        public override int CookTime => Level == 1 ? 20 : 60;

        /// <summary>
        /// The fuel, input and output slots and the two stores.
        /// </summary>
        protected UTileEntityFurnaceAdvancedBase(int level) : base(3 + 2 * StoreSizeAt(level))
        {
            Level = level;
        }

        private static int StoreSizeAt(int level)
        {
            return level == 1 ? 12 : 8;
        }

        public override void OnOpenGui(UEntityPlayer player)
        {
            player.OpenProviderInventory(Id, new UContainerFurnaceAdvanced(Game, this));
        }

        /// <summary>
        /// The next input is pulled into the smelting slot before the step and the output pushed
        /// into its store after it.
        /// </summary>
        protected override void ServerTick()
        {
            PullInput();
            base.ServerTick();
            PushOutput();
        }

        /// <summary>
        /// A charged Klein star pays one coal's worth of EMC and burns as long as a coal; any other
        /// fuel burns as in every furnace.
        /// </summary>
        protected override int LightFuel()
        {
            UItemStack fuel = GetStack(FuelSlot);
            if (fuel == null || !UKleinStarUtils.IsKleinStar(fuel))
                return base.LightFuel();

            UItemStack coal = new UItemStack(UItems.Coal);
            long cost = UEmcRegistry.Emc?.GetEmc(coal) ?? 0;
            if (cost <= 0)
                cost = DefaultKleinFuelEmc;
            if (!UKleinStarUtils.TakeKleinStarPoints(fuel, cost))
                return 0;
            OnInventoryChange();
            return UFurnaceRecipes.Smelting().GetItemBurnTime(coal);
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
    }
}
