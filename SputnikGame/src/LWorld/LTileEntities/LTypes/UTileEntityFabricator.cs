/*
 * Runs an automatic crafting block. A 35-slot inventory holds a plan item, a 3x3 craft matrix,
 * twenty storage slots, upgrade slots and one output slot, and on server ticks the block crafts
 * the plan's recipe from stored ingredients. The plan item is turned into nine shadow items that
 * say what each matrix cell must hold, and SetStack or DecrStackSize on the plan slot rebuilds
 * them. Each crafting pass fills the matrix from storage and mirrors it into a private 3x3 grid.
 * It then asks the crafting manager for a result, consumes the matrix and adds the result to the
 * output. Shadow items and the satisfy mask are derived state, rebuilt after loading rather than
 * saved.
 */
using Sputnik.LNbt;
using Sputnik.LUtils;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem;
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LInventorySystem.LCrafting;
using SputnikGame.LInventorySystem.LInventories;
using SputnikGame.LUtils;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LWorld.LTileEntities.LTypes {
    /// <summary>
    /// Default slot layout: output at CraftOutputIndex, which is never assigned and so stays 0;
    /// storage in 1–20; matrix cells 21–29 in row order; plan at 30; upgrades in 31–34.
    /// </summary>
    public class UTileEntityFabricator : UTileEntity, ISidedInventory {

        public override string Name { get { return "fabricator"; } }

        public UInventoryWithUpdates Inventory;

        /// <summary>
        /// Recomputed by UPlanUtils from shadow items, matrix and storage whenever the inventory or
        /// plan changes; it is not written to NBT.
        /// </summary>
        public int SatisfyMask;
        public bool AllowPushOutput;
        public bool AllowPullInput;
        public int CraftOutputIndex;

        public readonly UInventorySub MainInv;

        public int[] SlotsCraftMatrix;
        public int[] SlotsMainInventory;
        public int[] SlotsUpgrades;
        public int[] SlotsTop;
        public int[] SlotsBottom;
        public int[] SlotsNorth;
        public int[] SlotsSouth;
        public int[] SlotsEast;
        public int[] SlotsWest;

        public int CraftMatrixIndexStart = 21;
        public int CraftMatrixIndexEnd = 29;
        public int CraftPlanSlot = 30;
        public int MainInvStart = 1;
        public int MainInvEnd = 20;
        public int TotalSlots = 35;

        /// <summary>
        /// Created on the first OnUpdate and used only as a scratch 3x3 grid that
        /// FindMatchingRecipe inspects.
        /// </summary>
        UInventoryCrafting _fakeCraftInv;

        /// <summary>
        /// Nine expected stacks, one per matrix cell, derived from the plan item; null when there
        /// is no plan, which stops all crafting.
        /// </summary>
        UItemStack[] _shadowItems;

        public UTileEntityFabricator() {
            AllowPushOutput = true;
            AllowPullInput = true;
            SatisfyMask = 0;

            Inventory = new UInventoryWithUpdates(TotalSlots);

            SlotsCraftMatrix = new int[] {
                21, 22, 23, 24,
                25, 26, 27, 28,
                29
            };
            SlotsTop = new int[] { 1, 6, 11, 16 };
            // Takes CraftOutputIndex as it is at construction, which is 0, so the bottom face
            // exposes only the output slot.
            SlotsBottom = new int[] { CraftOutputIndex };
            SlotsNorth = new int[] { 2, 7, 12, 17 };
            SlotsSouth = new int[] { 3, 8, 13, 18 };
            SlotsEast = new int[] { 4, 9, 14, 19 };
            SlotsWest = new int[] { 5, 10, 15, 20 };
            // Storage is grouped by face (top, north, south, east, west), and FindMatchInSelf
            // searches in this order, so a match in a top-face slot is taken first.
            SlotsMainInventory = new int[] {
                1,6,11,16,     2,7,12,17,
                3,8,13,18,     4,9,14,19,
                5,10,15,20,
            };
            SlotsUpgrades = new int[] { 31, 32, 33, 34 };
            MainInv = new UInventorySub(this, SlotsMainInventory, UDirection.All);

            _shadowItems = null;
        }

        public UTileEntityFabricator(IGame game)
            : this() {
            Game = game;
        }

        public override string GetDisplayName() {
            return "Fabricator";
        }

        public override void OnOpenGui(UEntityPlayer player) {
            player.OpenProviderInventory(Id, new UContainerFabricator(Game, this));
        }

        public int Size { get { return Inventory.Size; } }
        public int Used { get { return Inventory.Used; } }
        public long MaxStackSize { get { return Inventory.MaxStackSize; } }

        /// <summary>
        /// Writes through the indexer go straight to Inventory and, unlike SetStack, do not rebuild
        /// shadow items when the plan slot changes.
        /// </summary>
        public UItemStack this[int key] { get { return Inventory[key]; } set { Inventory[key] = value; } }

        /// <summary>
        /// The mask is refreshed before the wrapped inventory handles the change.
        /// </summary>
        public void OnInventoryChange() {
            DoSatisfyMask();
            Inventory.OnInventoryChange();
        }

        public void Clear() {
            Inventory.Clear();
        }

        public bool IsSlotValid(int slot) {
            return Inventory.IsSlotValid(slot);
        }

        public bool PutStack(UItemStack stack) {
            return Inventory.PutStack(stack);
        }

        /// <summary>
        /// Replacing the plan item rebuilds the shadow items and, through DoShadowItems, the
        /// satisfy mask.
        /// </summary>
        public void SetStack(int slot, UItemStack stack) {
            Inventory.SetStack(slot, stack);

            if(slot == CraftPlanSlot) {
                DoShadowItems();
            }
        }

        public UItemStack GetStack(int slot) {
            return Inventory.GetStack(slot);
        }

        public bool CanExtractFrom(int slot) {
            return Inventory.CanExtractFrom(slot);
        }

        public bool CanInsertInto(int slot, UItemStack stack) {
            // The output slot accepts insertion only when it already holds a non-empty stack
            // matching the incoming one; an empty output slot refuses everything.
            if(slot == CraftOutputIndex) {
                return Inventory[slot] != null && IsMatch(Inventory[slot], stack);
            }

            return Inventory.CanInsertInto(slot, stack);
        }

        public UItemStack FindItem(ulong itemId) {
            return Inventory.FindItem(itemId);

        }

        public UItemStack FindItem(ulong itemId, long metadata) {
            return Inventory.FindItem(itemId, metadata);
        }

        public UItemStack[] FindItems(ulong itemId) {
            return Inventory.FindItems(itemId);
        }

        public UItemStack[] FindItems(ulong itemId, long metadata) {
            return Inventory.FindItems(itemId, metadata);
        }

        /// <summary>
        /// Taking from the plan slot can remove the plan, so shadow items are rebuilt after the
        /// decrement.
        /// </summary>
        public UItemStack DecrStackSize(int slot, long size) {
            UItemStack ret = Inventory.DecrStackSize(slot, size);

            if(slot == CraftPlanSlot) {
                DoShadowItems();
            }

            return ret;
        }

        /// <summary>
        /// The top and the four horizontal faces each expose four storage slots, and the bottom
        /// exposes the output; any other direction gets an empty array.
        /// </summary>
        public int[] GetSideSlots(UDirection side) {
            switch(side) {
                case UDirection.Up: return SlotsTop;
                case UDirection.Down: return SlotsBottom;
                case UDirection.North: return SlotsNorth;
                case UDirection.South: return SlotsSouth;
                case UDirection.East: return SlotsEast;
                case UDirection.West: return SlotsWest;
            }

            // slotsEmpty
            return new int[] { };
        }

        public override void WriteToNbt(NbtTagCompound nbt) {
            nbt.SetTag("Inventory",
                UNbtUtils.ToNbt(Inventory));
            nbt.SetBoolean("AllowPushOutput", AllowPushOutput);
            nbt.SetBoolean("AllowPullInput", AllowPullInput);

            base.WriteToNbt(nbt);
        }

        /// <summary>
        /// Shadow items and the mask are not stored, so they are derived here after loading;
        /// DoShadowItems computes the mask again once the plan has been read.
        /// </summary>
        public override void ReadFromNbt(NbtTagCompound nbt) {
            Inventory.ReadFromNbt(nbt.GetCompoundTag("Inventory"), true);
            AllowPushOutput = nbt.GetBoolean("AllowPushOutput");
            AllowPullInput = nbt.GetBoolean("AllowPullInput");

            base.ReadFromNbt(nbt);

            DoSatisfyMask();

            DoShadowItems();
        }

        public override void OnUpdate(UWorld world, int x, int y, int z) {
            if(_fakeCraftInv == null) {
                _fakeCraftInv = new UInventoryCrafting(new UContainerNull(Game), 3, 3);
            }


            // Item updates run only on the server, before crafting.
            if(Game.Side == USide.Server) {
                Inventory.OnUpdateItems(Game);
            }

            // Clients only run the base update; crafting happens on the server.
            if(Game.Side != USide.Server) {
                base.OnUpdate(world, x, y, z);
                return;
            }

            // Counts upgrade slots holding a speed upgrade, not item counts: a stack of any size
            // counts once.
            int numSpeedUpgrades = 0;
            for(int i = 0; i < SlotsUpgrades.Length; ++i) {
                int slot = SlotsUpgrades[i];
                UItemStack stack = GetStack(slot);
                
                if(stack == null) continue;
                if(stack.ItemId == UItems.UpgradeFabricatorSpeed.Id) {
                    ++numSpeedUpgrades;
                }
            }

            if(numSpeedUpgrades > 0) {
                // Each speed upgrade allows 64 passes per tick, so three upgrades allow up to 192;
                // the loop stops at the first pass that crafts nothing. Without upgrades one pass
                // runs.
                int numTimes = (64 * numSpeedUpgrades);
                while(numTimes > 0) {
                    --numTimes;

                    if(!UpdateCrafting()) {
                        break;
                    }
                }
            }
            else {
                UpdateCrafting();
            }
            

            base.OnUpdate(world, x, y, z);
        }

        public virtual void ShiftOutputToChest() {
        }

        /// <summary>
        /// One crafting pass; returns true only when a result was added to the output, which is
        /// what keeps the speed loop going.
        /// </summary>
        bool UpdateCrafting() {
            if(Game.Side != USide.Server) return false;

            DoSatisfyMask();

            // Overridable hook that runs before the output space check; it does nothing here.
            ShiftOutputToChest();
            if(!DoCraftMatrix()) return false;


            UItemStack matchResult = UCraftingManager.CraftingMan.FindMatchingRecipe(_fakeCraftInv);
            if(matchResult == null) return false;

            UItemStack outputStack = GetStack(CraftOutputIndex);
            // A different item in the output blocks crafting, and so does overflow: with 60 of 64
            // held, a recipe giving 4 proceeds and one giving 8 does not.
            if(outputStack != null && !IsMatch(outputStack, matchResult)) return false;
            if(outputStack != null && outputStack.StackSize + matchResult.StackSize > outputStack.MaxStackSize) return false;

            // Ingredients are consumed only after every check passes, so a failed pass leaves the
            // matrix filled for the next try.
            ConsumeCraftMatrix();

            if(outputStack != null) {
                outputStack.StackSize += matchResult.StackSize;
                SetStack(CraftOutputIndex, outputStack);
            }
            else {
                SetStack(CraftOutputIndex, matchResult);
            }

            return true;
        }

        bool DoCraftMatrix() {
            // Without a plan of exactly nine shadow items nothing is crafted.
            if(_shadowItems == null || _shadowItems.Length != 9) return false;

            int numErrors = 0;
            // All nine cells are handled even after an error, so every cell is filled or cleared
            // in the same pass.
            for(int i = 0; i < 9; ++i) {
                UItemStack shadowItem = _shadowItems[i];

                if(!DoCraftMatrixSlot(shadowItem, i)) {
                    ++numErrors;
                }
            }

            if(numErrors > 0) return false;

            return true;
        }

        // Returns false if a real item does not equal shadow.
        bool DoCraftMatrixSlot(UItemStack shadowItem, int matrixSlot) {
            // Also returns false when an empty cell cannot be filled from storage; on success the
            // cell's stack is placed in the scratch grid at the same index.
            UItemStack craftStack = GetStack(CraftMatrixIndexStart + matrixSlot);
            if(shadowItem != null) {
                if(craftStack != null && !IsMatch(craftStack, shadowItem)) {
                    // dump stack, error.
                    DumpCraftMatrixSlot(matrixSlot);
                    return false;
                }

                if(craftStack == null) {
                    int matchInvSlot = FindMatch(shadowItem);
                    if(matchInvSlot == -1) return false; // No requirements found in inventory.

                    // Moves one item from the found slot into the empty cell, then reads the cell
                    // back to check what landed.
                    UItemStack foundStack = DecrStackSize(matchInvSlot, 1);
                    SetStack(CraftMatrixIndexStart + matrixSlot, foundStack);
                    craftStack = GetStack(CraftMatrixIndexStart + matrixSlot);

                    if(craftStack != null && !IsMatch(craftStack, shadowItem)) {
                        // dump stack, error.
                        DumpCraftMatrixSlot(matrixSlot);
                        return false;
                    }
                }

                _fakeCraftInv.SetStack(matrixSlot, craftStack);
            }
            else {
                // A cell the plan leaves empty must stay empty; any item there is sent back to
                // storage and the pass fails.
                if(craftStack != null) {
                    // dump stack, error.
                    DumpCraftMatrixSlot(matrixSlot);
                    return false;
                }

                _fakeCraftInv.SetStack(matrixSlot, null);
            }

            return true;
        }

        void DumpCraftMatrixSlot(int matrixSlot) {
            UItemStack stack = GetStack(CraftMatrixIndexStart + matrixSlot);
            if(stack == null) return;

            // Check if there is any room whatsoever in our inv for this dump action.
            if(!UInventoryUtils.AddToInventory(MainInv, stack)) return;

            // The cell is cleared only when AddToInventory reports success; otherwise the item
            // stays and this cell keeps failing on later passes.
            SetStack(CraftMatrixIndexStart + matrixSlot, null);
        }

        void ConsumeCraftMatrix() {
            for(int i = 0; i < 9; ++i) {
                UItemStack stack = GetStack(CraftMatrixIndexStart + i);

                if(stack == null) continue;

                // Items with a container item leave that container in the cell instead of losing
                // one item; a null validated stack empties the cell.
                if(stack.HasContainerItem()) {
                    UItemStack cStack = stack.GetContainerItemStack().ValidatedStack;
                    SetStack(CraftMatrixIndexStart + i, cStack?.Clone);
                }
                else {
                    // Other stacks lose one item per craft, and the cell is emptied when the count
                    // reaches zero.
                    stack.StackSize--;

                    if(stack.StackSize <= 0) {
                        SetStack(CraftMatrixIndexStart + i, null);
                    }
                    else {
                        SetStack(CraftMatrixIndexStart + i, stack);
                    }
                }
            }
        }

        // FIND A MATCH FOR "stack" IN OUR INVENTORY
        // FIND A MATCH FIST IN SELF, THEN IF NONE, FIND IN SURROUDNING CHEST IF IN RANGE.
        public int FindMatch(UItemStack stack) {
            // The result is a slot index in this inventory, or -1 when nothing matches.
            int foundSlot = FindMatchInSelf(stack);
            if(foundSlot != -1) return foundSlot;

            foundSlot = FindMatchInSurroundingChest(stack);
            if(foundSlot != -1) return foundSlot;

            return -1;
        }

        public int FindMatchInSelf(UItemStack stack) {
            for(int i = 0; i < SlotsMainInventory.Length; ++i) {
                int slotId = SlotsMainInventory[i];

                UItemStack sStack = GetStack(slotId);

                if(IsMatch(sStack, stack)) {
                    return slotId;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns -1 here, so FindMatch finds items only in the storage slots.
        /// </summary>
        public virtual int FindMatchInSurroundingChest(UItemStack stack) {
            return -1;
        }


        /// <summary>
        /// Both stacks must be present and the first must hold at least one item; item equality is
        /// left to IsCraftingItemEqual, called with stack2 first.
        /// </summary>
        public bool IsMatch(UItemStack stack1, UItemStack stack2) {
            return (stack1 != null && stack2 != null)
                && stack1.StackSize >= 1
                && UItemStack.IsCraftingItemEqual(stack2, stack1);
        }

        void DoSatisfyMask() {
            SatisfyMask = UPlanUtils.GetSatisfyMask(this, _shadowItems, SlotsCraftMatrix, SlotsMainInventory);
        }

        /// <summary>
        /// Reads the plan slot and rebuilds the shadow items, then the mask that depends on them.
        /// </summary>
        void DoShadowItems() {
            UItemStack craftPlanStack = GetStack(CraftPlanSlot);

            _shadowItems = (craftPlanStack != null)
                ? UPlanUtils.GetShadowItems(craftPlanStack)
                : null;

            DoSatisfyMask();
        }
    }
}
