/*
 * Runs the GUI container for an advanced crafting bench tile entity. It shows a 3x3 grid, a plan
 * slot, an output slot and the bench's main inventory. The grid, plan and main inventory live in
 * the provider, while the output is held in a local one-slot inventory. Whenever the grid changes,
 * OnCraftMatrixChanged builds a scratch grid that fills empty cells from the main inventory
 * according to the loaded plan, and shows a recipe result only when the plan is fully satisfied.
 * Shift-clicks route plans into the plan slot, move outputs into the main inventory through
 * repeated crafts, and otherwise fall back to the base container. Client buttons send numbered
 * actions, which GuiReadPacket carries out on the server to write or clear plans and to empty the
 * grid.
 */
namespace SputnikGame.LInventorySystem.LContainers
{
    using SputnikGame.LInventorySystem.LCrafting;
    using SputnikGame.LInventorySystem.LInventories;
    using SputnikGame.LInventorySystem.LSlots;
    using SputnikGame.LWidgitSystem.LRenderItems;
    using SputnikGame.LWidgitSystem.LWidgits;
    using SputnikGame.LWorld.LTileEntities;
    using SputnikGame.LWorld.LTileEntities.LTypes;
    using SputnikGame.LUtils;
    using System;
    using Sputnik.LGenerics;
    using Sputnik.LUtils;
    using SputnikWin.LInput;
    using Sputnik.LString;
    using SputnikGame.LEnums;
    using SputnikGame.LInterfaces;
    using Sputnik.LNbt;
    using SputnikGame.LNetwork;
    using SputnikGame.LWorld.LEntities.LTypes;
    using System.Drawing;
    using SputnikGame.LGraphics;

    public sealed class UContainerCraftingAdvanced : UContainer
    {
        #region Constructor

        /// <summary>
        /// Slots are added in a fixed order that the rest of the class relies on: nine grid cells
        /// first, then the plan slot, then the output slot (the eleventh added, checked as index 10
        /// in TransferStackInSlot and GuiDrawBody), then the main inventory rows.
        /// </summary>
        public UContainerCraftingAdvanced(IGame game, UTileEntityCraftingAdvanced provider) : base(game)
        {
            _provider = provider;

            // Create Internal Inventories
            _craftMatrix = new UInventorySubCraft(this, _provider, 3, 3);     // Crafting(3x3)
            _craftResult = new UInventory(1);                      // Result

            // Crafting Matrix Slots
            int xStart = ((UWindowInventory.MaxColumns * UWindowInventory.TileSize) + 2) / 2 - (3 * UWindowInventory.TileSize) / 2;
            int xCraftStart = xStart - UWindowInventory.TileSize * 2;
            for (int row1 = 0; row1 < 3; row1++)
            {
                for (int col1 = 0; col1 < 3; col1++)
                {
                    // Columns are offset by one extra tile, so with xCraftStart two tiles left of
                    // xStart the first grid column sits one tile left of xStart.
                    int imageX = (1 + col1) * UWindowInventory.TileSize;
                    int imageY = row1 * UWindowInventory.TileSize;
                    // Cell index is row-major: row 1, column 2 maps to 2 + 1 * 3 = 5.
                    AddSlotToContainer(new USlot(_craftMatrix, col1 + row1 * 3, xCraftStart + imageX, imageY));
                }
            }

            // Crafting Plan
            int planOffset = 3 * UWindowInventory.TileSize;
            int planY = UWindowInventory.TileSize * 1;
            // The plan slot views a one-slot window of the provider starting at CraftPlanSlot and
            // is placed three tiles left of xStart and one tile down.
            AddSlotToContainer(new USlotPlan(new UInventorySubUpdate(this, _provider, _provider.CraftPlanSlot, 1), 0, xStart - planOffset, planY));

            // Craft Result Slot
            int xOffset = 3 * UWindowInventory.TileSize;
            int yOffset = UWindowInventory.TileSize * 1;
            // The output slot reads from _craftResult but is also given the grid, the provider and
            // this container; it sits three tiles right of xStart and one tile down, level with
            // the plan slot.
            _slotCraft = new USlotCraftOutputProj(_craftMatrix, _craftResult, _provider, this, 0, xStart + xOffset, yOffset);
            AddSlotToContainer(_slotCraft);

            // Main Inventory Slots
            UInventorySubUpdate mainInv = new UInventorySubUpdate(this, _provider, _provider.MainInvStart, _provider.MainInvEnd);
            // There is one row per 15 main inventory slots, starting at the fifth tile row because
            // rows 0 to 2 hold the grid; with integer division 45 slots give 3 rows, and slots
            // past the last full row of 15 get no container slot.
            for (int mainRow = 0; mainRow < _provider.SlotsMainInventory.Length / 15; mainRow++)
            {
                for (int mainCol = 0; mainCol < 15; mainCol++)
                {
                    int xPosImg = mainCol * UWindowInventory.TileSize;
                    int yPosImg = (4 + mainRow) * UWindowInventory.TileSize;
                    AddSlotToContainer(new USlot(mainInv, mainCol + mainRow * 15, xPosImg, yPosImg));
                }
            }

            // The scratch 3x3 grid is owned by a separate null container; OnCraftMatrixChanged
            // fills it for recipe lookup without touching the provider's own slots.
            _fakeInv = new UInventoryCrafting(new UContainerNull(game), 3, 3);
            // Runs once so the output and the satisfy mask reflect whatever the bench already
            // holds when the GUI opens.
            OnCraftMatrixChanged(_craftMatrix);
        }

        #endregion

        #region Variables

        private readonly USlotCraftOutputProj _slotCraft;
        private readonly UTileEntityCraftingAdvanced _provider;
        private readonly UInventorySubCraft _craftMatrix;
        private readonly IInventory _craftResult;
        /// <summary>
        /// Grid copy used only for recipe matching; it mixes the real grid stacks with main
        /// inventory stacks chosen for empty cells.
        /// </summary>
        private readonly UInventoryCrafting _fakeInv;
        /// <summary>
        /// Bit i set means plan cell i counts as satisfied, which GuiDrawBody uses to tint shadow
        /// items; the whole value is compared to UPlanUtils.Perfect to decide whether a result is
        /// shown.
        /// </summary>
        private int _satisfyMask;

        #endregion

        #region Container Info and Setup

        public override bool GetIsValid(IGame game, UEntityPlayer player)
        {
            // On the server the player must also have this GUI open; on the client only
            // CanInteractWith is checked.
            bool hasOpenGui = (game.Side == USide.Server && GetHasOpenGui(player)) || (game.Side == USide.Client);
            return CanInteractWith(player) && hasOpenGui;
        }

        public override string GetName(IGame game)
        {
            return "&a" + _provider.GetDisplayName();
        }

        #endregion

        #region Container Update

        /// <summary>
        /// Ignores the inventory argument and always rebuilds from the provider, using the plan's
        /// shadow items, the provider's nine grid stacks and the main inventory.
        /// </summary>
        public override void OnCraftMatrixChanged(IInventory inventory)
        {
            // Get and update the mask
            UItemStack planStack = _provider.GetStack(_provider.CraftPlanSlot);
            UItemStack[] planItems = null;
            if (planStack != null)
            {
                planItems = UPlanUtils.GetShadowItems(planStack);
            }

            for (int i = 0; i < 9; i++)
            {
                UItemStack stack = _provider.GetStack(i);
                // An empty grid cell that the plan expects is filled in the scratch grid with a
                // matching main inventory stack, so the recipe lookup sees what a plan-driven
                // craft would use; the provider's grid slot itself is left unchanged.
                if (stack == null && planItems != null && planItems[i] != null)
                {
                    int invSlot = FindMatch(planItems[i]);
                    if (invSlot > 0)
                    {
                        stack = _provider.GetStack(invSlot);
                    }
                }
                // Null cells are written too, which clears whatever an earlier call stored in that
                // scratch cell.
                _fakeInv.SetStack(i, stack);
            }
            // The mask is computed from the plan and both slot groups, independently of the
            // scratch grid built above.
            _satisfyMask = UPlanUtils.GetSatisfyMask(_provider, planItems, _provider.SlotsCraftMatrix, _provider.SlotsMainInventory);

            // Any shortfall clears the output, so with a plan loaded a result appears only when
            // every requirement is met.
            if (_satisfyMask == UPlanUtils.Perfect)
            {
                _craftResult.SetStack(0, UCraftingManager.CraftingMan.FindMatchingRecipe(_fakeInv));
            }
            else
            {
                _craftResult.SetStack(0, null);
            }
        }

        public UItemStack[] GetPlanItems()
        {
            UItemStack planStack = _provider.GetStack(_provider.CraftPlanSlot);
            if (planStack != null)
            {
                return UPlanUtils.GetShadowItems(planStack);
            }
            return null;
        }

        /// <summary>
        /// Linear scan in SlotsMainInventory order; it returns the first provider slot index that
        /// holds a non-empty, crafting-equal stack, or -1 when none does.
        /// </summary>
        private int FindMatch(UItemStack stack)
        {
            foreach (int slot in _provider.SlotsMainInventory)
            {
                UItemStack stackInv = _provider.GetStack(slot);
                if (stackInv != null && stackInv.StackSize != 0 && UItemStack.IsCraftingItemEqual(stack, stackInv))
                {
                    return slot;
                }
            }
            return -1;
        }
        #endregion

        #region ShiftLeftClickHandling

        /// <summary>
        /// Three cases run before the base shift-click: a plan from any slot is swapped into the
        /// plan slot, a stack in the plan slot is moved out to the main inventory, and the output
        /// slot crafts repeatedly into the main inventory.
        /// </summary>
        public override UItemStack TransferStackInSlot(UEntityPlayer player, int slotIndex)
        {
            USlot slot = GetSlot(slotIndex);
            if (slot == null || slot.GetHasStack() == false)
            {
                return null;
            }

            UItemStack itemStack = slot.GetStack();
            // A plan replaces the current one; the old plan is moved out first, and if it cannot
            // fit, nothing changes at all.
            if (UPlanUtils.IsPlan(itemStack))
            {
                USlot planSlot = GetSlot(_provider.CraftPlanSlot);
                if (planSlot == null)
                {
                    return null;
                }
                UItemStack oldStack = planSlot.GetStack();
                if (oldStack != null)
                {
                    // The main inventory range is passed with an exclusive end, matching the loops
                    // in CanFit and FitItem.
                    if (CanFit(oldStack, _provider.MainInvStart + 1, _provider.MainInvEnd + 1) == false)
                    {
                        return null;
                    }
                    FitItem(oldStack, _provider.MainInvStart + 1, _provider.MainInvEnd + 1);
                    planSlot.PutStack(null);
                }
                planSlot.PutStack(itemStack);
                slot.PutStack(null);
                return null;
            }

            // Only non-plan stacks reach this point; a stack in the plan slot is moved out only if
            // all of it fits.
            if (slotIndex == _provider.CraftPlanSlot)
            {
                if (CanFit(itemStack, _provider.MainInvStart + 1, _provider.MainInvEnd + 1) == false)
                {
                    return null;
                }
                FitItem(itemStack, _provider.MainInvStart + 1, _provider.MainInvEnd + 1);
                slot.PutStack(null);
                return null;
            }

            // Slot 10 is the output slot because of the order in which the constructor adds slots.
            if (slotIndex == 10)
            {
                MergeCrafting(player, slot, _provider.MainInvStart + 1, _provider.MainInvEnd + 1);
                return null;
            }

            return base.TransferStackInSlot(player, slotIndex);
        }

        /// <summary>
        /// Handles shift-clicks that start in another container. Only plan items are taken,
        /// swapping any current plan into the main inventory, and handled is set true only in that
        /// case.
        /// </summary>
        public override UItemStack TransferStackInSlotFromPlayer(UEntityPlayer player, UContainer container, int slotIndex, out bool handled)
        {
            handled = false;

            USlot slot = container.GetSlot(slotIndex);
            if (slot == null || slot.GetHasStack() == false)
            {
                return null;
            }

            UItemStack itemStack = slot.GetStack();
            if (UPlanUtils.IsPlan(itemStack))
            {
                USlot planSlot = GetSlot(_provider.CraftPlanSlot);
                if (planSlot == null)
                {
                    return null;
                }
                UItemStack oldStack = planSlot.GetStack();
                if (oldStack != null)
                {
                    if (CanFit(oldStack, _provider.MainInvStart + 1, _provider.MainInvEnd + 1) == false)
                    {
                        return null;
                    }
                    FitItem(oldStack, _provider.MainInvStart + 1, _provider.MainInvEnd + 1);
                    planSlot.PutStack(null);
                }
                planSlot.PutStack(itemStack);
                slot.PutStack(null);
                handled = true;
                return null;
            }
            return null;
        }

        /// <summary>
        /// Returns true as soon as any empty slot appears in [start, end); otherwise it adds up the
        /// free room in slots holding the same item. Example: placing 20 into 64-max stacks holding
        /// 50 and 60, with no empty slot, gives 14 + 4 = 18, so it returns false.
        /// </summary>
        private bool CanFit(UItemStack stack, int start, int end)
        {
            long fit = 0;
            for (int i = start; i < end; i++)
            {
                USlot slot = GetSlot(i);
                UItemStack stack2 = slot.GetStack();
                if (stack2 == null)
                {
                    // Empty Slot = fits
                    return true;
                }
                if (UInventoryUtils.CompareItem(stack2, stack) == 0)
                {
                    fit += (stack2.MaxStackSize - stack2.StackSize);
                    if (fit >= stack.StackSize)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tops up matching stacks first (stackable items only), then puts whatever is left into
        /// the first empty slot as the same stack object; callers clear the source slot afterwards
        /// so the stack is not held twice.
        /// </summary>
        private void FitItem(UItemStack stack, int start, int end)
        {
            if (stack.IsStackable)
            {
                for (int i = start; i < end; i++)
                {
                    USlot slot = GetSlot(i);
                    UItemStack stack2 = slot.GetStack();
                    if (stack2 != null)
                    {
                        if (UInventoryUtils.CompareItem(stack2, stack) == 0)
                        {
                            // Moves the smaller of what is left and the free room; for example, 30
                            // left going into a 64-max stack holding 50 moves 14 and leaves 16.
                            long size = Math.Min(stack.StackSize, stack.MaxStackSize - stack2.StackSize);
                            if (size != 0)
                            {
                                stack.StackSize -= size;
                                stack2.StackSize += size;
                                slot.OnSlotChanged();
                                if (stack.StackSize == 0)
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            for (int i = start; i < end; i++)
            {
                USlot slot = GetSlot(i);
                UItemStack stack2 = slot.GetStack();
                if (stack2 == null)
                {
                    slot.PutStack(stack);
                    slot.OnSlotChanged();
                    return;
                }
            }
        }

        /// <summary>
        /// Crafts repeatedly from the output slot into [start, end). It stops when the target count
        /// is reached, space runs out, the plan output slot reports its last use, the output
        /// empties, or the output changes to a different item.
        /// </summary>
        private void MergeCrafting(UEntityPlayer player, USlot slot, int start, int end)
        {
            long crafted = 0;
            UItemStack stack = slot.GetStack();
            if (stack == null || stack.StackSize == 0)
            {
                return;
            }

            UItemStack stack2 = stack.Clone;
            // The target is one full stack of the result; items with a max stack size of 1 use 16
            // instead, so a non-stacking result is crafted up to 16 times.
            long expected = stack2.MaxStackSize;
            if (expected == 1)
            {
                expected = 16;
            }

            do
            {
                if (CanFit(stack, start, end) == false)
                {
                    return;
                }
                // Counted before FitItem because FitItem reduces stack.StackSize, possibly to
                // zero.
                crafted += stack.StackSize;

                // Fit & Perform Action
                FitItem(stack, start, end);
                // Pickup is reported after placement, passing the same stack object that FitItem
                // has just reduced.
                slot.OnPickupFromSlot(player, stack);

                if (crafted >= expected)
                {
                    return;
                }

                if (_slotCraft.IsLastUse())
                {
                    // Not crafted last iteration; if this is the last return
                    return;
                }

                // Shift from crafting output slot will just cause this to loop.
                stack = slot.GetStack();
                if (stack == null || stack.StackSize == 0)
                {
                    return;
                }
            } while (UInventoryUtils.CompareItem(stack, stack2) == 0);
        }

        #endregion

        #region Craft Matrix Movement

        /// <summary>
        /// Clears the crafting grid and fits the contents into the player's inventory.
        /// </summary>
        /// <param name="player"></param>
        private void ClearCraftingGrid(UEntityPlayer player)
        {
            if (player == null)
            {
                return;
            }

            for (int i = 0; i < 9; i++)
            {
                USlot slot = GetSlot(i);
                if (slot != null && slot.GetHasStack() == true)
                {
                    UItemStack stack = slot.GetStack();
                    // Each grid slot is first merged into the main inventory; when the merge fails
                    // or leaves a remainder, the slot falls back to TransferStackInSlot and the
                    // shift-click rules above.
                    if (MergeItemStack(player, stack, _provider.MainInvStart + 1, _provider.MainInvEnd + 1, false) == false)
                    {
                        TransferStackInSlot(player, i);
                    }
                    else
                    {
                        if (stack.StackSize == 0)
                        {
                            slot.PutStack(null);
                        }
                        else
                        {
                            TransferStackInSlot(player, i);
                        }
                    }
                }
            }

            // The success sound is sent even when some items stayed in the grid.
            player.Game.Server.ClientSendPacket(player.Client, UGameServerPackets.CreatePacketPlaySound(player.Client, UGameSoundType.GuiSuccess));
        }

        #endregion

        #region GUI

        public override void GuiReadPacket(IGame game, UEntityPlayer player, NbtTagCompound nbt)
        {
            if (game.Side == USide.Server)
            {
                // Actions arrive as an int under "Action" and match the numbers sent by the
                // buttons in GuiGetWidgits; other values are ignored here, and the base handler
                // always runs afterwards on either side.
                switch (nbt.GetInt("Action"))
                {
                    case 1: WritePlan(player); break;
                    case 2: ClearPlan(player); break;
                    case 3: ClearCraftingGrid(player); break;
                }
            }
            base.GuiReadPacket(game, player, nbt);
        }

        /// <summary>
        /// Attempts to write the crafting recipe to a plan.
        /// </summary>
        /// <param name="player"></param>
        public void WritePlan(UEntityPlayer player)
        {
            // Writing needs a blank plan in the plan slot and a current output; if either is
            // missing, an error sound is sent and nothing changes.
            if (UPlanUtils.IsBlankPlan(_provider.GetStack(_provider.CraftPlanSlot)) == false)
            {
                player.Game.Server.ClientSendPacket(player.Client, UGameServerPackets.CreatePacketPlaySound(player.Client, UGameSoundType.GuiError));
                return;
            }

            UItemStack result = _craftResult.GetStack(0);
            if (result == null)
            {
                player.Game.Server.ClientSendPacket(player.Client, UGameServerPackets.CreatePacketPlaySound(player.Client, UGameSoundType.GuiError));
                return;
            }

            UItemStack plan = new UItemStack(UItems.Plan);

            NbtTagCompound resultTag = result.ToNbt();
            plan.TagForced.GetStackTagNbt().SetTag("result", resultTag);
            // Requirements come from the real grid, not the scratch one: one normalized entry per
            // non-empty cell, tagged with its cell index under "Slot". Empty cells are left out,
            // so a recipe using cells 0, 1 and 4 stores three entries.
            NbtTagList requiresList = new NbtTagList();
            for (int c = 0; c < 9; c++)
            {
                UItemStack stackReq = _craftMatrix.GetStack(c);
                if (stackReq == null)
                {
                    continue;
                }
                NbtTagCompound req = stackReq.NormalizedStack.ToNbt();
                req.SetByte("Slot", (byte)c);
                requiresList.AppendTag(req);
            }
            plan.Tag.GetStackTagNbt().SetTag("requires", requiresList);

            // Stores the new plan in provider slot 9, replacing the stack there.
            _provider.SetStack(9, plan);
            player.Game.Server.ClientSendPacket(player.Client, UGameServerPackets.CreatePacketPlaySound(player.Client, UGameSoundType.GuiSuccess));
        }

        /// <summary>
        /// Resets the crafting plan.
        /// </summary>
        /// <param name="player"></param>
        public void ClearPlan(UEntityPlayer player)
        {
            UItemStack planStack = _provider.GetStack(_provider.CraftPlanSlot);
            // Only a full plan can be cleared, which drops the whole tag from the plan stack;
            // anything else, including an empty slot, gets an error sound.
            if (UPlanUtils.IsFullPlan(planStack))
            {
                planStack.Tag = null;
                player.Game.Server.ClientSendPacket(player.Client, UGameServerPackets.CreatePacketPlaySound(player.Client, UGameSoundType.GuiSuccess));
                return;
            }
            player.Game.Server.ClientSendPacket(player.Client, UGameServerPackets.CreatePacketPlaySound(player.Client, UGameSoundType.GuiError));
        }

        public override string GuiTitleName()
        {
            return "Crafting";
        }

        public override bool GuiHideHeaderTools()
        {
            return false;
        }

        public override bool GuiDrawHeader(Graphics g, Rectangle rect)
        {
            string tag1 = "&6" + _provider.GetDisplayName();
            Size size1 = USpriteFont.MeasureStringC(USpriteFont.FontArial10B, tag1);
            // Centers the bench name: its left edge is half the text width left of the rectangle's
            // midpoint.
            int pos1X = rect.X + rect.Width / 2 - size1.Width / 2;
            USpriteFont.DrawStringC(g, USpriteFont.FontArial10B, tag1, pos1X, rect.Y + 15, Color.White);
            return true;
        }

        /// <summary>
        /// Draws in layers: the plan icon on an empty plan slot, the arrow one tile left of the
        /// output, the plan's result one tile above the plan slot, then plan items as shadows in
        /// empty grid cells.
        /// </summary>
        public override void GuiDrawBody(Graphics g, Rectangle rect)
        {
            // Draw Plan
            USlot slot = GetSlot(_provider.CraftPlanSlot);
            if (slot.GetHasStack() == false)
            {
                int posX = UWindowInventory.ContainerOffset.X + slot.DisplayPosX;
                int posY = UWindowInventory.ContainerOffset.Y + slot.DisplayPosY;
                USlotShadow.DrawPlanIcon(g, Game, posX, posY);
            }

            // Draw Progress Arrow
            slot = GetSlot(10);
            int offsetX = UWindowInventory.ContainerOffset.X + slot.DisplayPosX;
            int offsetY = UWindowInventory.ContainerOffset.Y + slot.DisplayPosY;
            offsetX -= UWindowInventory.TileSize;
            UProgressArrow.Draw(g, offsetX, offsetY);

            // Recipe Result Preview
            UItemStack planStack = _provider.GetStack(_provider.CraftPlanSlot);
            bool isPlan = UPlanUtils.IsFullPlan(planStack);
            if (planStack != null && isPlan == true)
            {
                UItemStack result = UPlanUtils.GetResult(planStack);
                if (result != null)
                {
                    slot = GetSlot(_provider.CraftPlanSlot);
                    int posX = UWindowInventory.ContainerOffset.X + slot.DisplayPosX;
                    int posY = UWindowInventory.ContainerOffset.Y + slot.DisplayPosY;
                    posY -= UWindowInventory.TileSize;
                    UWindowInventory.DrawItem(g, Game, result, posX, posY);
                }
            }

            if (planStack != null && isPlan == true)
            {
                UItemStack[] shadow = UPlanUtils.GetShadowItems(planStack);
                for (int i = 0; i < 9; i++)
                {
                    UItemStack stack = shadow[i];
                    if (stack == null)
                    {
                        continue;
                    }

                    // Render Shadow Items in Crafting Grid
                    slot = GetSlot(i);
                    if (slot.GetHasStack() == false)
                    {
                        int posX = UWindowInventory.ContainerOffset.X + slot.DisplayPosX;
                        int posY = UWindowInventory.ContainerOffset.Y + slot.DisplayPosY;

                        // Bit i of _satisfyMask picks the color, so a mask of 5 (binary 101) draws
                        // cells 0 and 2 in the satisfied color and any other shadowed cells in the
                        // failure color.
                        Color color = ((_satisfyMask & (1 << i)) > 0) ? UPlanUtils.ShadowItem : UPlanUtils.ShadowItemFailSatisfy;

                        UWindowInventory.DrawItem(g, Game, stack, posX, posY, color);
                    }
                }
            }
        }

        /// <summary>
        /// Buttons stack down the left edge, each placed its own height plus 4 pixels below the one
        /// before. Help opens a local message box, and the other three only send their action
        /// number from the client.
        /// </summary>
        public override USafeDictionary<string, IWidgit> GuiGetWidgits(IWidgit parent, Rectangle bodyRect)
        {
            USafeDictionary<string, IWidgit> widgits = new USafeDictionary<string, IWidgit>();

            int posY2 = bodyRect.Y + 16;
            UControlButton btnHelp = new UControlButton(Game, parent, bodyRect.X + 3, posY2, "Help");
            btnHelp.OnClick += (widgit, mouse) =>
            {
                using (UStringBuilder msg = new UStringBuilder())
                {
                    msg.AppendLine("You can craft items here by dragging items into the 3x3 grid.");
                    msg.AppendLine("Once you find a correct recipe it will appear in the output slot.");
                    msg.AppendLine(" ");
                    msg.AppendLine("Once you have a working recipe you can encode it to a plan for easy access.");
                    msg.AppendLine("To do that place the plan in the plan slot and press the 'Write Plan' button.");

                    UWindowMsgBox win = new UWindowMsgBox(Game, "Crafting Help",
                        "Crafting Items", msg.ToString(),
                        UMsgBoxIconType.Information, UMsgBoxButtonType.Ok, null);
                    Game.Client.OpenWidgit(win);
                }
            };
            widgits.Add("ProjBenchHelp", btnHelp);

            posY2 += (btnHelp.Height + 4);
            UControlButton btnWrite = new UControlButton(Game, parent, bodyRect.X + 3, posY2, "Write Plan");
            btnWrite.OnClick += (widgit, mouse) =>
            {
                // On the server the click does nothing; the action is carried out when
                // GuiReadPacket receives the packet.
                if (Game.Side == USide.Server)
                {
                    return;
                }
                NbtTagCompound packet = new NbtTagCompound();
                packet.SetInt("Action", 1);
                GuiSendPacket(packet);
            };
            widgits.Add("ProjBenchWritePlan", btnWrite);

            posY2 += (btnWrite.Height + 4);
            UControlButton btnClear = new UControlButton(Game, parent, bodyRect.X + 3, posY2, "Clear Plan");
            btnClear.OnClick += (widgit, mouse) =>
            {
                if (Game.Side == USide.Server)
                {
                    return;
                }
                NbtTagCompound packet = new NbtTagCompound();
                packet.SetInt("Action", 2);
                GuiSendPacket(packet);
            };
            widgits.Add("ProjBenchClearPlan", btnClear);

            posY2 += (btnClear.Height + 4);
            UControlButton btnClearGrid = new UControlButton(Game, parent, bodyRect.X + 3, posY2, "Clear Grid");
            btnClearGrid.OnClick += (widgit, mouse) =>
            {
                if (Game.Side == USide.Server)
                {
                    return;
                }
                NbtTagCompound packet = new NbtTagCompound();
                packet.SetInt("Action", 3);
                GuiSendPacket(packet);
            };
            widgits.Add("ProjBenchClear", btnClearGrid);

            return widgits;
        }

        #endregion
    }
}
