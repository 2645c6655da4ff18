/*
 * Runs a crafting GUI container with a square grid of size by size cells and one output slot, held
 * entirely in the container with no tile entity behind it. Every grid change looks up a matching
 * recipe and puts it into the output slot, which comes right after the grid cells at index size *
 * size. When the GUI closes on the server, each grid stack is removed and dropped at the player,
 * so nothing stays in the grid.
 */
using System;
using System.Drawing;
using Sputnik.LGenerics;
using Sputnik.LString;
using SputnikGame.LEnums;
using SputnikGame.LGraphics;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem.LCrafting;
using SputnikGame.LInventorySystem.LInventories;
using SputnikGame.LInventorySystem.LSlots;
using SputnikGame.LWidgitSystem.LRenderItems;
using SputnikGame.LWidgitSystem.LWidgits;
using SputnikGame.LWorld.LEntities.LTypes;
using SputnikWin.LInput;

namespace SputnikGame.LInventorySystem.LContainers
{
    public sealed class UContainerCraftingBasic : UContainer
    {
        #region Constructor

        /// <summary>
        /// ClearSlots runs before any slot is added, so grid cells get container indices 0 to size
        /// * size - 1 and the output gets size * size, the index used by OnCraftMatrixChanged and
        /// GuiDrawBody.
        /// </summary>
        public UContainerCraftingBasic(IGame game, int size) : base(game)
        {
            _size = size;
            _craftMatrix = new UInventoryCrafting(this, size, size);
            UInventory craftResult = new UInventory(1);
            ClearSlots();

            // Centers a block size tiles wide, then starts the grid two tiles left of that
            // position.
            int xStart = ((UWindowInventory.MaxColumns * UWindowInventory.TileSize) + 2) / 2 - (size * UWindowInventory.TileSize) / 2;
            int xCraftStart = xStart - UWindowInventory.TileSize * 2;
            int index = 0;
            for (int row1 = 0; row1 < size; row1++)
            {
                for (int col1 = 0; col1 < size; col1++)
                {
                    int imageX = col1 * UWindowInventory.TileSize;
                    int imageY = row1 * UWindowInventory.TileSize;

                    AddSlotToContainer(new USlot(_craftMatrix, index, xCraftStart + imageX, imageY));
                    index += 1;
                }
            }

            // With the grid ending at xStart + (size - 2) tiles, the output leaves one tile of
            // gap, where GuiDrawBody draws the arrow.
            int xOffset = (size - 1) * UWindowInventory.TileSize;
            // Centers the output vertically on the grid; with an even TileSize T, size 2 gives T -
            // T/2 = half a tile down and size 3 gives 3T/2 - T/2 = one tile down.
            int yOffset = size * UWindowInventory.TileSize / 2 - UWindowInventory.TileSize / 2;
            AddSlotToContainer(new USlotCraftOutput(_craftMatrix, craftResult, 0, xStart + xOffset, yOffset));
        }

        #endregion

        #region Variables

        private readonly UInventoryCrafting _craftMatrix;
        private readonly int _size;

        #endregion

        #region Container Info and Setup

        public override bool GetIsValid(IGame game, UEntityPlayer player)
        {
            bool hasOpenGui = (game.Side == USide.Server && GetHasOpenGui(player)) || (game.Side == USide.Client);
            return CanInteractWith(player) && hasOpenGui;
        }

        public override string GetName(IGame game)
        {
            return "&aCrafting (Basic)";
        }
        #endregion

        #region Container Update

        public override void OnCraftMatrixChanged(IInventory inventory)
        {
            // Writes whatever FindMatchingRecipe returns for the grid into the output slot, then
            // lets the base handler run.
            PutStackInSlot((_size * _size), UCraftingManager.CraftingMan.FindMatchingRecipe(_craftMatrix));

            base.OnCraftMatrixChanged(inventory);
        }

        public override void OnGuiClosed(UEntityPlayer player)
        {
            // Only the server empties and drops the grid; each cell is cleared before its stack is
            // dropped.
            if (Game.Side == USide.Server)
            {
                for (int i = 0; i < _craftMatrix.Size; i++)
                {
                    UItemStack stack = _craftMatrix.GetStack(i);
                    _craftMatrix.SetStack(i, null);
                    if (stack != null)
                    {
                        player.DropItemStack(stack);
                    }
                }
            }
            base.OnGuiClosed(player);
        }
        #endregion

        #region GUI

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
            string tag1 = "&6Crafting (Basic)";
            Size size1 = USpriteFont.MeasureStringC(USpriteFont.FontArial10B, tag1);
            int pos1X = rect.X + (rect.Width / 2 - (size1.Width / 2));
            USpriteFont.DrawStringC(g, USpriteFont.FontArial10B, tag1, pos1X, rect.Y + 15, Color.White);
            return true;
        }

        public override void GuiDrawBody(Graphics g, Rectangle rect)
        {
            // Draw Progress Arrow
            USlot slot = GetSlot(_size * _size);
            int offsetX = UWindowInventory.ContainerOffset.X + slot.DisplayPosX;
            int offsetY = UWindowInventory.ContainerOffset.Y + slot.DisplayPosY;
            offsetX -= UWindowInventory.TileSize;
            UProgressArrow.Draw(g, offsetX, offsetY);
        }

        public override USafeDictionary<string, IWidgit> GuiGetWidgits(IWidgit parent, Rectangle bodyRect)
        {
            USafeDictionary<string, IWidgit> widgits = new USafeDictionary<string, IWidgit>();

            UControlButton btnHelp = new UControlButton(Game, parent, bodyRect.X + 3, bodyRect.Y + 16, "Help");
            btnHelp.OnClick += (widgit, mouse) =>
            {
                using (UStringBuilder msg = new UStringBuilder())
                {
                    msg.AppendLine("You can craft items here by dragging items into the " + _size + "x" + _size + " grid.");
                    msg.AppendLine("Once you find a correct recipe it will appear in the output slot.");
                    // Grids smaller than 3x3 add a note recommending a 3x3 window.
                    if (_size < 3)
                    {
                        msg.AppendLine(" ");
                        msg.AppendLine("This is just for basis crafting and simple recipes");
                        msg.AppendLine("It is recommended to use a 3x3 crafting window to craft properly");
                    }

                    UWindowMsgBox win = new UWindowMsgBox(Game, "Crafting Help",
                        "Crafting Items", msg.ToString(),
                        UMsgBoxIconType.Information, UMsgBoxButtonType.Ok, null);
                    Game.Client.OpenWidgit(win);
                }
            };
            widgits.Add("CBenchHelp", btnHelp);
            return widgits;
        }
        #endregion
    }
}
