using System.Drawing;
using Sputnik.LGenerics;
using Sputnik.LNbt;
using SputnikGame.LEnums;
using SputnikGame.LGraphics;
using SputnikGame.LInventorySystem.LEnums;
using SputnikGame.LInventorySystem.LSlots;
using SputnikGame.LInterfaces;
using SputnikGame.LWidgitSystem.LRenderItems;
using SputnikGame.LWidgitSystem.LWidgits;
using SputnikGame.LWorld.LEntities.LTypes;
using SputnikGame.LWorld.LTileEntities.LTypes;
using SputnikWin.LInput;
using UNetwork = SputnikGame.LNetwork.UGameServerPackets;

namespace SputnikGame.LInventorySystem.LContainers
{
    /// <summary>
    /// Container for a furnace interface
    /// </summary>
    public sealed class UContainerFurnaceBasic : UContainer
    {
		/// <summary>
		/// Stored interface object reference
		/// </summary>
		private readonly UTileEntityFurnace _furnace;

		// Values to track for a gui sync between server and client
		private int _lastCookTime;
		/// <summary>
		/// Last burn time sent to the client, compared each tick so a packet goes out only on
		/// change.
		/// </summary>
		private int _lastBurnTime;
		private int _lastItemBurnTime;

		/// <summary>
		/// Construct with reference to the first inventory of the interface
		/// </summary>
		public UContainerFurnaceBasic(IGame game, UTileEntityFurnace furnace) : base(game)
		{
			// Starting at zero means the first DetectAndSendGuiChanges sends every nonzero furnace
			// value to the client.
			_lastCookTime = 0;
			_lastBurnTime = 0;
			_lastItemBurnTime = 0;

			_furnace = furnace;

			// Slots are cleared before adding so the container indices used by GetSlot start at 0.
			ClearSlots();

			// Assign starting shared positions
			int cx = (UWindowInventory.MaxColumns * UWindowInventory.TileSize + 2) / 2 -
					(UWindowInventory.TileSize * 2) / 2 - (UWindowInventory.TileSize * 3);
			// cy is a row offset in tiles from the top of the container area, cox a column offset
			// from cx.
			int cy = 0;
			int cox = 0;

			// Furnace input slot
			cox = 2 * UWindowInventory.TileSize;
			cy = 0 * UWindowInventory.TileSize;
			// Slot order fixes container indices: input is container slot 0 on furnace index 0,
			// output is 1 on furnace index 2, fuel is 2 on furnace index 1.
			AddSlotToContainer(new USlot(_furnace, 0, cx + cox, cy));

			// Furnace output slot
			cox = 4 * UWindowInventory.TileSize;
			cy = 1 * UWindowInventory.TileSize;
			// The output uses USlotFurnace and gets the game reference, unlike the plain input and
			// fuel slots.
			AddSlotToContainer(new USlotFurnace(game, _furnace, 2, cx + cox, cy));

			// Furnace fuel slot
			cox = 2 * UWindowInventory.TileSize;
			cy = 2 * UWindowInventory.TileSize;
			AddSlotToContainer(new USlot(_furnace, 1, cx + cox, cy));
		}

		/// <summary>
		/// Called every tick to validate the inventory is valid from either the client or the server
		/// </summary>
		public override bool GetIsValid(IGame game, UEntityPlayer player)
		{
			// Server has to be player who opened it
			bool serverValid = game.Side == USide.Server && GetHasOpenGui(player) || game.Side == USide.Client;
			return CanInteractWith(player) && serverValid;
		}

		/// <summary>
		/// Called to get the name of the inventory
		/// </summary>
		public override string GetName(IGame game)
		{
			return "&a" + _furnace.GetDisplayName();
		}

		/// <summary>
		/// Called to get the title string for the form
		/// </summary>
		public override string GuiTitleName()
		{
			return "Furnace (Basic)";
		}

		/// <summary>
		/// Called to determine if the tool tray should be hidden on the form
		/// </summary>
		public override bool GuiHideHeaderTools()
		{
			return true;
		}

		/// <summary>
		/// Called to draw the form header, returns true, if we should draw the
		/// default header caption of the title using the title text
		/// </summary>
		public override bool GuiDrawHeader(Graphics g, Rectangle rect)
		{
			string title = "&6Basic Smelting";
			Size titleSize = USpriteFont.MeasureStringC(USpriteFont.FontArial10B, title);
			int titleX = rect.X + rect.Width / 2 - titleSize.Width / 2;
			USpriteFont.DrawStringC(g, USpriteFont.FontArial10B, title, titleX, rect.Y + 15);
			return true; // draw base
		}

		/// <summary>
		/// Called to draw the form body, starting after the inventory tray
		/// and ending at the close button of the form
		/// </summary>
		public override void GuiDrawBody(Graphics g, Rectangle rect)
		{
			USlot slot;

			// Smelt
			slot = GetSlot(1);
			// GetSlot(1) is the output slot; the cook arrow is drawn one tile to its left.
			int sx = UWindowInventory.ContainerOffset.X + slot.DisplayPosX;
			int sy = UWindowInventory.ContainerOffset.Y + slot.DisplayPosY;
			sx = sx - UWindowInventory.TileSize;
			UProgressArrow.Draw(g, sx, sy, _furnace.GetCookProgressScaled(UProgressArrow.ProgressMax));

			// Burn
			slot = GetSlot(2);
			sx = UWindowInventory.ContainerOffset.X + slot.DisplayPosX;
			sy = UWindowInventory.ContainerOffset.Y + slot.DisplayPosY;
			// The fuel shadow icon shows only while the fuel slot is empty.
			if (!slot.GetHasStack())
			{
				USlotShadow.DrawFuelIcon(g, Game, sx, sy); // fuel icon shadow
			}
			sy = sy - UWindowInventory.TileSize; // up one tile
			// When not burning the gauge is drawn empty instead of scaled from the remaining burn
			// time.
			if (_furnace.IsBurning())
			{
				UProgressBurn.Draw(g, sx, sy, _furnace.GetBurnTimeRemainingScaled(UProgressBurn.ProgressMax));
			}
			else
			{
				UProgressBurn.Draw(g, sx, sy); // empty
			}
		}

		/// <summary>
		/// Called to get the list of widget controls to add to the widget form
		/// </summary>
		public override USafeDictionary<string, IWidgit> GuiGetWidgits(IWidgit parent, Rectangle bodyRect)
		{
			// Create widgits
			USafeDictionary<string, IWidgit> widgits = new USafeDictionary<string, IWidgit>();

			// Help button
			UControlButton helpBtn = new UControlButton(Game, parent, bodyRect.X + 3, bodyRect.Y + 16, "Help");
			helpBtn.OnClick += (IWidgit widgit, UMouseState mouseState) =>
			{
				using (Sputnik.LString.UStringBuilder sb = new Sputnik.LString.UStringBuilder())
				{
					sb.AppendLine("You can smelt items here by dragging them into the top smelt slot.");
					sb.AppendLine("Then place fuel such as coal into the bottom burn slot.");
					sb.AppendLine(" ");
					sb.AppendLine("The output item appear in the output slot at the right"); 
					UWindowMsgBox msgBox = new UWindowMsgBox(Game, "Furnace Help", "Smelting Items",
						sb.ToString(), UMsgBoxIconType.Information, UMsgBoxButtonType.Ok, null);
					Game.Client.OpenWidgit(msgBox);
				}
			};
			widgits.Add("FurnHelp", helpBtn);

			// Return dictionary
			return widgits;
		}

		/// <summary>
		/// Called by the network code when the server sends a packet
		/// to update a gui control value
		/// </summary>
		public override void GuiReadPacket(IGame game, UEntityPlayer player, NbtTagCompound nbt)
		{
			// Received on the client
			if (game.Side == USide.Client)
			{
				// Type codes 0, 1 and 2 must match those written in DetectAndSendGuiChanges; other
				// codes are ignored.
				int type = nbt.GetInt("Type");
				switch (type)
				{
					case 0: // cook time
						_furnace.FurnaceCookTime = nbt.GetInt("Value");
						break;
					case 1: // burn time
						_furnace.FurnaceBurnTime = nbt.GetInt("Value");
						break;
					case 2: // current burn time
						_furnace.CurrentItemBurnTime = nbt.GetInt("Value");
						break;
				}
			}

			// The base handler runs on both sides after the furnace values are set.
			base.GuiReadPacket(game, player, nbt);
		}

		/// <summary>
		/// Called on the server to check for changes and send updates to the client
		/// </summary>
		public override void DetectAndSendGuiChanges()
		{
			// Check if any change happened
			if (_lastCookTime != _furnace.FurnaceCookTime)
			{
				// Send new packet
				NbtTagCompound nbt = new NbtTagCompound();
				// Type 0 carries cook time; the client applies it to FurnaceCookTime.
				nbt.SetInt("Type", 0);
				nbt.SetInt("Value", _furnace.FurnaceCookTime);
				GuiSendPacket(nbt);
			}

			// Check if any change happened
			if (_lastBurnTime != _furnace.FurnaceBurnTime)
			{
				// Send new packet
				NbtTagCompound nbt = new NbtTagCompound();
				nbt.SetInt("Type", 1);
				nbt.SetInt("Value", _furnace.FurnaceBurnTime);
				GuiSendPacket(nbt);
			}

			// Check if any change happened
			if (_lastItemBurnTime != _furnace.CurrentItemBurnTime)
			{
				// Send new packet
				NbtTagCompound nbt = new NbtTagCompound();
				nbt.SetInt("Type", 2);
				nbt.SetInt("Value", _furnace.CurrentItemBurnTime);
				GuiSendPacket(nbt);
			}

			// Set Values
			_lastCookTime = _furnace.FurnaceCookTime;
			_lastBurnTime = _furnace.FurnaceBurnTime;
			_lastItemBurnTime = _furnace.CurrentItemBurnTime;

			// Continue with base task
			base.DetectAndSendGuiChanges();
		}
	}
}
