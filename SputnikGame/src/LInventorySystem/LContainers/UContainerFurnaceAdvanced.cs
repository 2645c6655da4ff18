/*
 * Lays out the slots and screen for an advanced furnace whose layout depends on its Level, and
 * mirrors its three timing values to the client. The constructor builds a left grid, a right grid
 * and three single slots, with more grid slots at Level 1, then moves every position.
 * DetectAndSendGuiChanges sends each changed timing value as a typed NBT packet, and GuiReadPacket
 * applies it on the client, where GuiDrawBody uses the values for the progress arrow and burn
 * indicator.
 */
using System;
using System.Drawing;
using Sputnik;
using Sputnik.LGenerics;
using SputnikGame.LEnums;
using SputnikGame.LGraphics;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem.LSlots;
using SputnikGame.LWidgitSystem.LRenderItems;
using SputnikGame.LWidgitSystem.LWidgits;
using SputnikGame.LWorld.LEntities.LTypes;
using SputnikGame.LWorld.LTileEntities.LTypes;

namespace SputnikGame.LInventorySystem.LContainers
{
    public sealed class UContainerFurnaceAdvanced : UContainer
    {
        private readonly UTileEntityFurnaceAdvancedBase _furnace;

        private int _lastCookTime;
        private int _lastBurnTime;
        private int _lastItemBurnTime;

        /// <summary>
        /// Level 1 gets the "Super" name and any other level gets "Advanced"; it serves as both the
        /// window title and the container name.
        /// </summary>
        public String FurnName
        {
            get
            {
                if (_furnace.Level == 1) { return "Furnace (Super)"; }
                else { return "Furnace Advanced"; }
            }
        }

        public String FurnHeader
        {
            get
            {
                if (_furnace.Level == 1) { return "Super Smelting"; }
                else { return "Advanced Smelting"; }
            }
        }

        public UContainerFurnaceAdvanced(IGame game, UTileEntityFurnaceAdvancedBase furnace) : base(game)
        {
            _furnace = furnace;
            ClearSlots();

            _lastCookTime = 0;
            _lastBurnTime = 0;
            _lastItemBurnTime = 0;

            _furnace = furnace;

            // Level 1 uses 3x4 grids: tile indexes 2 to 13 on the left, 14 as a single slot and 15
            // to 26 on the right. Other levels use 2x4 grids: 2 to 9, then 10, then 11 to 18.
            if (furnace.Level == 1)
            {
                // Slots are added in ascending tile index order, so container slot numbers line up
                // with the tile indexes that GuiDrawBody passes to GetSlot.
                AddSlotToContainer(new USlot(furnace, 0, 130, 106));
                AddSlotToContainer(new USlot(furnace, 1, 130, 34));
                for (var i = 0; i <= 2; i++)
                {
                    for (var j = 0; j <= 3; j++)
                    {
                        // Column-major order: i is the column and j the row. For example, i = 1
                        // and j = 2 gives tile index 8 at ((11 + 18) * 2, (8 + 36) * 2) = (58,
                        // 88).
                        AddSlotToContainer(new USlot(furnace, i * 4 + j + 2, (11 + (i * 18)) * 2, (8 + (j * 18)) * 2));
                    }
                }

                AddSlotToContainer(new USlot(furnace, 14, 250, 70));
                for (var i = 0; i <= 2; i++)
                {
                    for (var j = 0; j <= 3; j++)
                    {
                        AddSlotToContainer(new USlot(furnace, i * 4 + j + 15, (147 + (i * 18)) * 2, (8 + (j * 18)) * 2));
                    }
                }
            }
            else
            {
                AddSlotToContainer(new USlot(furnace, 0, 98, 106));
                AddSlotToContainer(new USlot(furnace, 1, 98, 34));
                for (var i = 0; i <= 1; i++)
                {
                    for (var j = 0; j <= 3; j++)
                    {
                        AddSlotToContainer(new USlot(furnace, i * 4 + j + 2, (13 + (i * 18)) * 2, (8 + (j * 18)) * 2));
                    }
                }

                AddSlotToContainer(new USlot(furnace, 10, 218, 70));
                for (var i = 0; i <= 1; i++)
                {
                    for (var j = 0; j <= 3; j++)
                    {
                        AddSlotToContainer(new USlot(furnace, i * 4 + j + 11, (131 + (i * 18)) * 2, (8 + (j * 18)) * 2));
                    }
                }

            }

            // After layout, every slot moves right by one tile and down by 10.
            foreach (var slot in Slots)
            {
                slot.DisplayPosX += UWindowInventory.TileSize;
                slot.DisplayPosY += 10;
            }
        }

        /// <summary>
        /// The player must be able to interact; the server also requires the player to have this
        /// screen open.
        /// </summary>
        public override Boolean GetIsValid(IGame game, UEntityPlayer player)
        {
            var serverValid = ((game.Side == USide.Server) && (GetHasOpenGui(player)));
            var clientValid = (game.Side == USide.Client);
            return ((CanInteractWith(player)) && (serverValid || clientValid));
        }

        public override String GetName(IGame game)
        {
            return $"&a{FurnName}";
        }

        public override void DetectAndSendGuiChanges()
        {
            // Type 0 is cook time, 1 is burn time and 2 is the current item's burn time. The
            // caches start at zero, so the first call sends only nonzero values.
            if (_lastCookTime != _furnace.FurnaceCookTime)
            {
                var nbt = new Sputnik.LNbt.NbtTagCompound();
                nbt.SetInt("Type", 0);
                nbt.SetInt("Value", _furnace.FurnaceCookTime);
                GuiSendPacket(nbt);
            }

            if (_lastBurnTime != _furnace.FurnaceBurnTime)
            {
                var nbt = new Sputnik.LNbt.NbtTagCompound();
                nbt.SetInt("Type", 1);
                nbt.SetInt("Value", _furnace.FurnaceBurnTime);
                GuiSendPacket(nbt);
            }

            if (_lastItemBurnTime != _furnace.CurrentItemBurnTime)
            {
                var nbt = new Sputnik.LNbt.NbtTagCompound();
                nbt.SetInt("Type", 2);
                nbt.SetInt("Value", _furnace.CurrentItemBurnTime);
                GuiSendPacket(nbt);
            }

            // Caches are refreshed after the comparisons so each change is sent once.
            _lastCookTime = _furnace.FurnaceCookTime;
            _lastBurnTime = _furnace.FurnaceBurnTime;
            _lastItemBurnTime = _furnace.CurrentItemBurnTime;

            base.DetectAndSendGuiChanges();
        }

        public override String GuiTitleName() { return FurnName; }
        public override Boolean GuiHideHeaderTools() { return true; }

        public override Boolean GuiDrawHeader(Graphics g, Rectangle rect)
        {
            var headerText = $"&6{FurnHeader}";

            var size = USpriteFont.MeasureStringC(USpriteFont.FontArial10B, headerText);
            var headerX = rect.X + (rect.Width / 2) - (size.Width / 2);

            USpriteFont.DrawStringC(g, USpriteFont.FontArial10B, headerText, headerX, rect.Y + 8 + 7, Color.White);
            return true;
        }

        public override void GuiDrawBody(Graphics g, Rectangle rect)
        {
            var slot = GetSlot(_furnace.OutputSlot);
            var x = UWindowInventory.ContainerOffset.X + slot.DisplayPosX;
            var y = UWindowInventory.ContainerOffset.Y + slot.DisplayPosY;
            x -= UWindowInventory.TileSize;
            // The arrow sits one tile left of the output slot, and its fill is the cook progress
            // scaled to the arrow's maximum.
            UProgressArrow.Draw(g, x, y, _furnace.GetCookProgressScaled(UProgressArrow.ProgressMax));

            slot = GetSlot(_furnace.FuelSlot);
            x = UWindowInventory.ContainerOffset.X + slot.DisplayPosX;
            y = UWindowInventory.ContainerOffset.Y + slot.DisplayPosY;

            if (slot.GetHasStack() == false)
            {
                // An empty fuel slot shows a placeholder fuel icon.
                USlotShadow.DrawFuelIcon(g, Game, x, y);
            }

            // The burn indicator sits one tile above the fuel slot; it shows the scaled remaining
            // burn time only while burning, and otherwise draws in its default state.
            y -= UWindowInventory.TileSize;
            if (_furnace.Burning)
            {
                UProgressBurn.Draw(g, x, y, _furnace.GetBurnTimeRemainingScaled(UProgressBurn.ProgressMax));
            }
            else
            {
                UProgressBurn.Draw(g, x, y);
            }
        }

        public override USafeDictionary<String, IWidgit> GuiGetWidgits(IWidgit parent, Rectangle bodyRect)
        {
            var result = new USafeDictionary<String, IWidgit>();

            var y = bodyRect.Y + 16;
            var button = new UControlButton(Game, parent, bodyRect.X + 3, y, "Help");
            button.OnClick += (s, m) =>
            {
                using (var builder = new Sputnik.LString.UStringBuilder())
                {
                    builder.AppendLine("You can smelt items here by dragging them into any of the left slots.");
                    builder.AppendLine("Then place fuel such as coal (or a Klein Star) into the bottom burn slot.");
                    builder.AppendLine(" ");
                    builder.AppendLine("The output item appear in the output slots at the right");
                    var window = new UWindowMsgBox(Game, "Furnace Help", "Smelting Items", builder.ToString(), UMsgBoxIconType.Information, UMsgBoxButtonType.Ok, null);
                    Game.Client.OpenWidgit(window);
                }
            };
            result.Add("MatterFurnHelp", button);

            return result;
        }

        public override void GuiReadPacket(IGame game, UEntityPlayer player, Sputnik.LNbt.NbtTagCompound nbt)
        {
            // Only the client applies timing packets; on the server every packet goes straight to
            // the base handler, since this screen sends none of its own.
            if (game.Side == USide.Client)
            {
                var type = nbt.GetInt("Type");
                switch (type)
                {
                    case 0: _furnace.FurnaceCookTime = nbt.GetInt("Value"); break;
                    case 1: _furnace.FurnaceBurnTime = nbt.GetInt("Value"); break;
                    case 2: _furnace.CurrentItemBurnTime = nbt.GetInt("Value"); break;
                }
            }
            base.GuiReadPacket(game, player, nbt);
        }
    }
}
