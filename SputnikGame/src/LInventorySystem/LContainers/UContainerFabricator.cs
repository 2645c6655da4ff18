/*
 * Builds the slot layout and screen for an auto-crafting tile entity and keeps its state in step
 * between server and client. The constructor maps the tile's 3x3 craft matrix, five colored side
 * groups, upgrade slots, the craft output and the plan slot into container slots, then scales and
 * shifts every display position. DetectAndSendGuiChanges compares cached copies of the satisfy
 * mask and the push and pull flags with the tile, and sends a typed NBT packet for each one that
 * changed; the client's GuiReadPacket applies them. In the other direction, the client's button
 * and check boxes send packets with the same Type numbers, which the server reads as a grid clear
 * or a flag change.
 */
using System;
using System.Drawing;
using Sputnik;
using Sputnik.LGenerics;
using Sputnik.LGraphics;
using SputnikGame.LEnums;
using SputnikGame.LGraphics;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem.LSlots;
using SputnikGame.LUtils;
using SputnikGame.LWidgitSystem.LRenderItems;
using SputnikGame.LWidgitSystem.LWidgits;
using SputnikGame.LWorld.LEntities.LTypes;
using SputnikGame.LWorld.LTileEntities.LTypes;

namespace SputnikGame.LInventorySystem.LContainers
{
    public sealed class UContainerFabricator : UContainer
    {
        /// <summary>
        /// Cached copies of the tile values last sent to the client, so DetectAndSendGuiChanges
        /// only sends what changed.
        /// </summary>
        private readonly UTileEntityFabricator _fabricator;
        private bool _allowPushOutput;
        private bool _allowPullInput;
        private int _satisfyMask;
        /// <summary>
        /// Container slot numbers, not tile indexes, because GetSlot in GuiDrawBody looks slots up
        /// by container number.
        /// </summary>
        private readonly int _craftOutputSlot;
        private readonly int _planSlot;
        /// <summary>
        /// Each holds the first slot added for its side group; GuiDrawBody draws that group's color
        /// bar over it.
        /// </summary>
        private readonly USlot _slotTop;
        private readonly USlot _slotNorth;
        private readonly USlot _slotSouth;
        private readonly USlot _slotEast;
        private readonly USlot _slotWest;
        private UControlCheckBox _pushOutput;
        private UControlCheckBox _pullInput;

        public UContainerFabricator(IGame game, UTileEntityFabricator fabricator) : base(game)
        {
            // The grid is added before anything else; ClearCraftingGrid and GuiDrawBody address
            // the grid as container slots 0 to 8.
            ClearSlots();
            _fabricator = fabricator;
            _satisfyMask = 0;
            _allowPushOutput = false;
            _allowPullInput = false;

            for (var j = 0; j < 3; j++)
            {
                for (var k = 0; k < 3; k++)
                {
                    // Row-major mapping: j is the row and k the column, so j = 1, k = 2 binds tile
                    // index CraftMatrixIndexStart + 5 at raw position (84, 35).
                    AddSlotToContainer(new USlot(_fabricator, k + j * 3 + _fabricator.CraftMatrixIndexStart, 48 + k * 18, 17 + j * 18));
                }
            }

            // Each side group is a vertical column starting at y 76 with 18 between slots, and the
            // columns sit at x 30, 48, 66, 84 and 102; only the first slot of each column is kept.
            for (var i = 0; i < _fabricator.SlotsTop.Length; i++) { var slot = AddSlotToContainer(new USlot(_fabricator, _fabricator.SlotsTop[i], 30, 76 + i * 18)); if (_slotTop == null) { _slotTop = slot; } }
            for (var i = 0; i < _fabricator.SlotsNorth.Length; i++) { var slot = AddSlotToContainer(new USlot(_fabricator, _fabricator.SlotsNorth[i], (7 * 6) + 6, 76 + i * 18)); if (_slotNorth == null) { _slotNorth = slot; } }
            for (var i = 0; i < _fabricator.SlotsSouth.Length; i++) { var slot = AddSlotToContainer(new USlot(_fabricator, _fabricator.SlotsSouth[i], 66, 76 + i * 18)); if (_slotSouth == null) { _slotSouth = slot; } }
            for (var i = 0; i < _fabricator.SlotsEast.Length; i++) { var slot = AddSlotToContainer(new USlot(_fabricator, _fabricator.SlotsEast[i], 84, 76 + i * 18)); if (_slotEast == null) { _slotEast = slot; } }
            for (var i = 0; i < _fabricator.SlotsWest.Length; i++) { var slot = AddSlotToContainer(new USlot(_fabricator, _fabricator.SlotsWest[i], 102, 76 + i * 18)); if (_slotWest == null) { _slotWest = slot; } }
            // Upgrade slots form their own column at x 8, to the left of the colored groups.
            for (var i = 0; i < _fabricator.SlotsUpgrades.Length; i++) { AddSlotToContainer(new USlot(_fabricator, _fabricator.SlotsUpgrades[i], 8, 76 + i * 18)); }

            _craftOutputSlot = AddSlotToContainer(new USlot(_fabricator, _fabricator.CraftOutputIndex, 140, 34)).SlotNumber;
            _planSlot = AddSlotToContainer(new USlotPlanFull(_fabricator, _fabricator.CraftPlanSlot, 17, 36)).SlotNumber;

            // Every raw position is doubled, then moved right by three tiles and up by one. For
            // example the output's (140, 34) becomes (280 + 3 * TileSize, 68 - TileSize).
            foreach (var slot in Slots)
            {
                slot.DisplayPosX *= 2;
                slot.DisplayPosY *= 2;

                slot.DisplayPosX += UWindowInventory.TileSize * 3;
                slot.DisplayPosY -= UWindowInventory.TileSize;
            }
        }

        /// <summary>
        /// The player must be able to interact with the container; on the server the player must
        /// also have this screen open, while the client adds no further condition.
        /// </summary>
        public override Boolean GetIsValid(IGame game, UEntityPlayer player)
        {
            var serverValid = ((game.Side == USide.Server) && (GetHasOpenGui(player)));
            var clientValid = (game.Side == USide.Client);
            return ((CanInteractWith(player)) && (serverValid || clientValid));
        }

        public override String GetName(IGame game)
        {
            return $"&a{_fabricator.GetDisplayName()}";
        }

        public override void DetectAndSendGuiChanges()
        {
            // Type 0 carries the satisfy mask, Type 1 the push flag and Type 2 the pull flag. The
            // caches start at zero and false, so the first call sends only values that differ from
            // those.
            if ((_satisfyMask != _fabricator.SatisfyMask))
            {
                var nbt = new Sputnik.LNbt.NbtTagCompound();
                nbt.SetInt("Type", 0);
                nbt.SetInt("Value", _fabricator.SatisfyMask);
                GuiSendPacket(nbt);
            }

            if ((_allowPushOutput != _fabricator.AllowPushOutput))
            {
                var nbt = new Sputnik.LNbt.NbtTagCompound();
                nbt.SetInt("Type", 1);
                nbt.SetBoolean("Value", _fabricator.AllowPushOutput);
                GuiSendPacket(nbt);
            }

            if ((_allowPullInput != _fabricator.AllowPullInput))
            {
                var nbt = new Sputnik.LNbt.NbtTagCompound();
                nbt.SetInt("Type", 2);
                nbt.SetBoolean("Value", _fabricator.AllowPullInput);
                GuiSendPacket(nbt);
            }

            // Caches are updated after the comparisons so the next call sends only newer changes.
            _satisfyMask = _fabricator.SatisfyMask;
            _allowPushOutput = _fabricator.AllowPushOutput;
            _allowPullInput = _fabricator.AllowPullInput;

            base.DetectAndSendGuiChanges();
        }

        /// <summary>
        /// Runs on the server when a Type 0 packet arrives; it moves each of the nine grid slots
        /// through TransferStackInSlot for that player, and a null player does nothing.
        /// </summary>
        public void ClearCraftingGrid(UEntityPlayer player)
        {
            if (player == null) { return; }

            for (var i = 0; i < 9; i++)
            {
                TransferStackInSlot(player, i);
            }
        }

        public override String GuiTitleName() { return "Fabricator"; }
        public override Boolean GuiHideHeaderTools() { return true; }

        public override Boolean GuiDrawHeader(Graphics g, Rectangle rect)
        {
            var headerText = "&6Auto Crafting";

            var size = USpriteFont.MeasureStringC(USpriteFont.FontArial10B, headerText);
            // Centers the text: with rect.X 0, a width of 300 and text 80 wide, headerX is 110.
            var headerX = rect.X + (rect.Width / 2) - (size.Width / 2);

            USpriteFont.DrawStringC(g, USpriteFont.FontArial10B, headerText, headerX, rect.Y + 8 + 7, Color.White);
            return true;
        }

        public override void GuiDrawBody(Graphics g, Rectangle rect)
        {
            var slot = GetSlot(_planSlot);
            // An empty plan slot shows a placeholder plan icon.
            if (slot.GetHasStack() == false)
            {
                var slotInvX = UWindowInventory.ContainerOffset.X + slot.DisplayPosX;
                var slotInvY = UWindowInventory.ContainerOffset.Y + slot.DisplayPosY;
                USlotShadow.DrawPlanIcon(g, Game, slotInvX, slotInvY);
            }

            slot = GetSlot(_craftOutputSlot);
            {
                var x = UWindowInventory.ContainerOffset.X + slot.DisplayPosX;
                var y = UWindowInventory.ContainerOffset.Y + slot.DisplayPosY;
                // The progress arrow is drawn one tile to the left of the output slot.
                x -= UWindowInventory.TileSize;
                UProgressArrow.Draw(g, x, y);
            }

            slot = GetSlot(_planSlot);
            var planStack = slot.GetStack();
            var isFull = UPlanUtils.IsFullPlan(planStack);

            // The result item and the grid ghosts are drawn only for a full plan.
            if ((planStack != null) & (isFull))
            {
                var resultStack = UPlanUtils.GetResult(planStack);
                if (resultStack != null)
                {
                    var x = UWindowInventory.ContainerOffset.X + slot.DisplayPosX;
                    var y = UWindowInventory.ContainerOffset.Y + slot.DisplayPosY;
                    // The plan's result item is drawn one tile above the plan slot.
                    y -= UWindowInventory.TileSize;
                    UWindowInventory.DrawItem(g, Game, resultStack, x, y, Color.White);
                }
            }

            if ((planStack != null) & (isFull))
            {
                var items = UPlanUtils.GetShadowItems(planStack);
                for (var i = 0; i < 9; i++)
                {
                    var stack = items[i];
                    if (stack == null) { continue; }

                    slot = GetSlot(i);
                    // Grid slots that already hold a real stack get no ghost item.
                    if (slot.GetHasStack()) { continue; }

                    var slotInvX = UWindowInventory.ContainerOffset.X + slot.DisplayPosX;
                    var slotInvY = UWindowInventory.ContainerOffset.Y + slot.DisplayPosY;

                    // Bit i of the satisfy mask picks the tint for grid slot i; a mask of 5
                    // (binary 101) gives the normal shadow to slots 0 and 2 and the fail tint to
                    // slot 1.
                    var c = ((_fabricator.SatisfyMask & (1 << i)) > 0) ? UPlanUtils.ShadowItem : UPlanUtils.ShadowItemFailSatisfy;
                    UWindowInventory.DrawItem(g, Game, stack, slotInvX, slotInvY, c);
                }
            }

            // Colored bars mark the output and the first slot of each side group, matching the
            // colors the help text refers to.
            DrawSlotColor(g, GetSlot(_craftOutputSlot), Color.FromArgb(53, 241, 255));
            DrawSlotColor(g, _slotTop, Color.FromArgb(58, 0, 0));
            DrawSlotColor(g, _slotNorth, Color.FromArgb(9, 66, 192));
            DrawSlotColor(g, _slotSouth, Color.FromArgb(9, 185, 23));
            DrawSlotColor(g, _slotEast, Color.FromArgb(186, 182, 13));
            DrawSlotColor(g, _slotWest, Color.FromArgb(122, 8, 189));
        }

        private void DrawSlotColor(Graphics g, USlot slot, Color color)
        {
            var slotInvX = UWindowInventory.ContainerOffset.X + slot.DisplayPosX;
            var slotInvY = UWindowInventory.ContainerOffset.Y + slot.DisplayPosY;

            var brush = UBrushFactory.Brushes.GetBrush(color);
            // A 4-pixel strip, one tile wide, drawn just above the slot.
            g.FillRectangle(brush, new Rectangle(slotInvX, slotInvY - 4, UWindowInventory.TileSize, 4));
        }

        public override USafeDictionary<String, IWidgit> GuiGetWidgits(IWidgit parent, Rectangle bodyRect)
        {
            var result = new USafeDictionary<String, IWidgit>();

            // Controls stack downward from 16 below the body top, each placed 4 pixels below the
            // previous control's height.
            var y = bodyRect.Y + 16;
            var button = new UControlButton(Game, parent, bodyRect.X + 3, y, "Help");
            button.OnClick += (s, m) =>
            {
                using (var builder = new Sputnik.LString.UStringBuilder())
                {
                    builder.AppendLine("This device requires a plan made in the advanced crafting window.");
                    builder.AppendLine("Place the plan in the plan slot and then feed it resources.");
                    builder.AppendLine(" ");
                    builder.AppendLine("Items will be automatically crafted the second resources are available.");
                    builder.AppendLine("Colors represent north/south etc this shows you where to take/put items.");
                    builder.AppendLine(" ");
                    builder.AppendLine("The slots to the left of the colors are for upgrade items.");
                    builder.AppendLine(" ");
                    builder.AppendLine("If enabled 'Pull Input' pulls items from adjacent inventories.");
                    builder.AppendLine("If enabled 'Push Output' pushes items to the below inventory.");
                    var window = new UWindowMsgBox(Game, "Fabricator Help", "Auto Crafting", builder.ToString(), UMsgBoxIconType.Information, UMsgBoxButtonType.Ok, null);
                    Game.Client.OpenWidgit(window);
                }
            };
            result.Add("FabricatorHelp", button);

            y += button.Height + 4;
            var button2 = new UControlButton(Game, parent, bodyRect.X + 3, y, "Clear Grid");
            button2.OnClick += (s, m) =>
            {
                // Only the client sends the request; the server does the clearing in GuiReadPacket
                // under Type 0. The sound plays on sending, not on any reply.
                if (Game.Side != USide.Client) { return; }

                var nbt = new Sputnik.LNbt.NbtTagCompound();
                nbt.SetInt("Type", 0);
                GuiSendPacket(nbt);
                Game.Client.PlaySound(UGameSoundType.GuiSuccess);
            };
            result.Add("FabricatorClear", button2);

            y += button2.Height + 4;
            _pushOutput = new UControlCheckBox(Game, parent, bodyRect.X + 3, y, "Push Output");
            // The new state goes to the server as Type 1; the server sets the flag, and
            // DetectAndSendGuiChanges later sends it back, which GuiReadPacket applies through
            // CheckedSilent.
            _pushOutput.OnCheckedChanged += (s, state) =>
            {
                if (Game.Side != USide.Client) { return; }

                var nbt = new Sputnik.LNbt.NbtTagCompound();
                nbt.SetInt("Type", 1);
                nbt.SetBoolean("Value", state);
                GuiSendPacket(nbt);
            };
            result.Add("FabricatorPushOutput", _pushOutput);

            y += _pushOutput.Height + 4;
            _pullInput = new UControlCheckBox(Game, parent, bodyRect.X + 3, y, "Pull Input");
            _pullInput.OnCheckedChanged += (s, state) =>
            {
                if (Game.Side != USide.Client) { return; }

                var nbt = new Sputnik.LNbt.NbtTagCompound();
                nbt.SetInt("Type", 2);
                nbt.SetBoolean("Value", state);
                GuiSendPacket(nbt);
            };
            y += _pullInput.Height + 4;
            result.Add("FabricatorPullInput", _pullInput);

            return result;
        }

        /// <summary>
        /// Type numbers mean different things by direction: from server to client, 0 is the satisfy
        /// mask, while from client to server, 0 is a grid-clear request. Types 1 and 2 set the
        /// flags on both sides, and the client also updates its check boxes. The base handler runs
        /// after either side.
        /// </summary>
        public override void GuiReadPacket(IGame game, UEntityPlayer player, Sputnik.LNbt.NbtTagCompound nbt)
        {
            switch (game.Side)
            {
                case USide.Client:
                    var type = nbt.GetInt("Type");
                    switch (type)
                    {
                        case 0: _fabricator.SatisfyMask = nbt.GetInt("Value"); break;
                        case 1: _fabricator.AllowPushOutput = nbt.GetBoolean("Value"); _pushOutput.CheckedSilent = _fabricator.AllowPushOutput; break;
                        case 2: _fabricator.AllowPullInput = nbt.GetBoolean("Value"); _pullInput.CheckedSilent = _fabricator.AllowPullInput; break;
                    }
                    break;
                case USide.Server:
                    type = nbt.GetInt("Type");
                    switch (type)
                    {
                        case 0: ClearCraftingGrid(player); break;
                        case 1: _fabricator.AllowPushOutput = nbt.GetBoolean("Value"); break;
                        case 2: _fabricator.AllowPullInput = nbt.GetBoolean("Value"); break;
                    }
                    break;
            }
            base.GuiReadPacket(game, player, nbt);
        }

    }
}
