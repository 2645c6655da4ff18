using System.Drawing;
using Sputnik.LDateTime;
using Sputnik.LGenerics;
using Sputnik.LNbt;
using SputnikGame.LEnums;
using SputnikGame.LGraphics;
using SputnikGame.LInventorySystem.LEmc;
using SputnikGame.LInventorySystem.LEnums;
using SputnikGame.LInventorySystem.LSlots;
using SputnikGame.LInterfaces;
using SputnikGame.LUtils;
using SputnikGame.LWidgitSystem.LRenderItems;
using SputnikGame.LWidgitSystem.LWidgits;
using SputnikGame.LWorld.LEntities.LTypes;
using SputnikGame.LWorld.LTileEntities.LTypes;
using SputnikWin.LInput;
using UNetwork = SputnikGame.LNetwork.UGameServerPackets;

namespace SputnikGame.LInventorySystem.LContainers
{
	/// <summary>
	/// Container for a transmute interface
	/// </summary>
	public sealed class UContainerTransmute : UContainer
	{
		/// <summary>
		/// Stored reference to the transstone object
		/// </summary>
		public UTileEntityTransmutation TransInterface;

		/// <summary>
		/// Stored reference to the trans tablet item
		/// </summary>
		public UItemStack TransStack;

		/// <summary>
		/// Stored reference to the data set we sync from
		/// </summary>
		public UTransTabletData TransData;

		/// <summary>
		/// True if the container is not an interface item
		/// </summary>
		public bool IsTablet;

		/// <summary>
		/// Owner of the tablet
		/// </summary>
		public UEntityPlayer TabletPlayer;

		/// <summary>
		/// Gets the TransStack or the stack item
		/// </summary>
		private UItemStack Stack
		{
			get
			{
				// Tablet mode reads the held stack; interface mode reads the tablet inside the
				// tile entity, which must be set.
				return IsTablet ? TransStack : TransInterface.TransmuteTablet;
			}
		}

		/// <summary>
		/// When set to true, the container will sync the client 
		/// </summary>
		public bool SyncFlag;

		// Sync values
		private long _lastEmc;
		/// <summary>
		/// Last page, learn time and filter mirror TransData so packets are sent only when a value
		/// changes.
		/// </summary>
		private int _lastPage;
		private ulong _lastLearnTime;
		private string _lastFilter;

		/// <summary>
		/// Construct default
		/// </summary>
		public UContainerTransmute(IGame game, UEntityPlayer player) : base(game)
		{
			ClearSlots();

			TransStack = null;
			TransInterface = null;
			TabletPlayer = player;

			_lastEmc = 0;
			_lastPage = 0;
			_lastLearnTime = 0;
			// An empty filter start means a nonempty filter is sent on the first sync, while an
			// empty one is not.
			_lastFilter = "";

			SyncFlag = false;
		}

		/// <summary>
		/// Construct with interface
		/// </summary>
		public UContainerTransmute(IGame game, UEntityPlayer player, UTileEntityTransmutation transStone) : this(game, player)
		{
			TransInterface = transStone;
			TransData = transStone.TransData;
			IsTablet = false;

			// Assign slots
			AssignSlots();
		}

		/// <summary>
		/// Construct with item
		/// </summary>
		public UContainerTransmute(IGame game, UEntityPlayer player, UItemStack tablet) : this(game, player)
		{
			// Get stack
			TransStack = tablet;

			// Create data
			TransData = new UTransTabletData(game);
			IsTablet = true;

			// Load tablet data
			UItemStack stack = Stack;
			if (stack != null)
			{
				// The stack's guid is copied so CanSave can later detect that a different tablet
				// is held.
				TransData.Guid = UItemUtils.HasGuid(stack) ? UItemUtils.GetGuid(stack) : null;

				// Check we can load the data
				if (!CanSave())
				{
					// Can't work with tablet, sorry dude
					CloseTransTablet();
					// Returning here skips reading data and assigning slots, so a rejected tablet
					// gets no slots.
					return;
				}

				// Read in
				NbtTagCompound stackTag = stack.TagForced.GetStackTagNbt();
				TransData.ReadFromNbt(stackTag);
			}
			else
			{
				CloseTransTablet();
			}

			// Assign slots
			AssignSlots();
		}

		/// <summary>
		/// Called to assign slots into the container
		/// </summary>
		public void AssignSlots()
		{
			// Input slots
			AddSlotToContainer(new USlotTabletInput(this, 0, 86, 46));
			AddSlotToContainer(new USlotTabletInput(this, 1, 68, 82));
			AddSlotToContainer(new USlotTabletInput(this, 2, 104, 82));
			AddSlotToContainer(new USlotTabletInput(this, 3, 32, 100));
			AddSlotToContainer(new USlotTabletInput(this, 4, 140, 100));
			AddSlotToContainer(new USlotTabletInput(this, 5, 68, 118));
			AddSlotToContainer(new USlotTabletInput(this, 6, 104, 118));
			AddSlotToContainer(new USlotTabletInput(this, 7, 86, 154));

			// Lock slot
			AddSlotToContainer(new USlotTabletLock(this, 8, 316, 100));

			// Consume slot
			AddSlotToContainer(new USlotTabletConsume(this, 9, 214, 194));

			// Output slots
			// From top left
			AddSlotToContainer(new USlotTabletOutput(this, 10, 246, 60));
			AddSlotToContainer(new USlotTabletOutput(this, 11, 280, 26));
			AddSlotToContainer(new USlotTabletOutput(this, 12, 316, 18));
			AddSlotToContainer(new USlotTabletOutput(this, 13, 352, 26));
			AddSlotToContainer(new USlotTabletOutput(this, 14, 386, 60));
			AddSlotToContainer(new USlotTabletOutput(this, 15, 398, 100));
			AddSlotToContainer(new USlotTabletOutput(this, 16, 386, 140));
			AddSlotToContainer(new USlotTabletOutput(this, 17, 352, 174));
			AddSlotToContainer(new USlotTabletOutput(this, 18, 316, 182));
			AddSlotToContainer(new USlotTabletOutput(this, 19, 280, 174));
			AddSlotToContainer(new USlotTabletOutput(this, 20, 246, 140));
			AddSlotToContainer(new USlotTabletOutput(this, 21, 232, 100));
			AddSlotToContainer(new USlotTabletOutput(this, 22, 316, 62));
			AddSlotToContainer(new USlotTabletOutput(this, 23, 278, 100));
			AddSlotToContainer(new USlotTabletOutput(this, 24, 354, 100));
			AddSlotToContainer(new USlotTabletOutput(this, 25, 316, 138));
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
			return "&a" + (IsTablet ? "Transmutation Tablet" : "Transmutation Interface");
		}

		/// <summary>
		/// Called to check for any changes that are needed to be pushed to the client
		/// </summary>
		public override void DetectAndSendGuiChanges()
		{
			// Check if any change happened
			if (IsTablet)
			{
				// Check if we can save
				if (!CanSave())
				{
					CloseTransTablet();
				}
			}

			// Mode update syncs
			if (SyncFlag)
			{
                // Packet handled below to sync the data on the client
                SyncFlag = false;
			}

			// Check if any change happened to the emc
			if (_lastEmc != TransData.GetStoredInternalEmc())
			{
				// Send new packet
				NbtTagCompound nbt = new NbtTagCompound();
				nbt.SetInt("Type", 0);
				nbt.SetLong("Value", TransData.GetStoredInternalEmc());
				GuiSendPacket(nbt);
			}

			// Check if any change happened to the learn time
			if (_lastLearnTime != TransData.LastLearnTime)
			{
				// Send new packet
				NbtTagCompound nbt = new NbtTagCompound();
				nbt.SetInt("Type", 1);
				nbt.SetULong("Value", TransData.LastLearnTime);
				GuiSendPacket(nbt);
			}

			// Check if any change happened to the filter page
			if (_lastPage != TransData.GetFilterPage())
			{
				// Send new packet
				NbtTagCompound nbt = new NbtTagCompound();
				nbt.SetInt("Type", 2);
				nbt.SetInt("Value", TransData.GetFilterPage());
				GuiSendPacket(nbt);
			}

			// Check if any change happened to the filter string
			if (_lastFilter != TransData.GetFilter())
			{
				// Send new packet
				NbtTagCompound nbt = new NbtTagCompound();
				// Filter changes are sent as type 3 here, while the client's own filter request
				// uses type 2, because the two directions use different type tables.
				nbt.SetInt("Type", 3);
				nbt.SetString("Value", TransData.GetFilter());
				GuiSendPacket(nbt);
			}

			// Set Values
			_lastEmc = TransData.GetStoredInternalEmc();
			_lastPage = TransData.GetFilterPage();
			_lastLearnTime = TransData.LastLearnTime;
			_lastFilter = TransData.GetFilter();

			// Continue with base task
			base.DetectAndSendGuiChanges();
		}

		/// <summary>
		/// Take a stack from the inventory and store the emc, stting all the output items
		/// </summary>
		public override UItemStack TransferStackInSlot(UEntityPlayer player, int slotIndex)
		{
			// Get slot
			USlot slot = GetSlot(slotIndex);
			if (slot == null || !slot.GetHasStack())
			{
				return null;
			}

			// Stack
			UItemStack clickedStack = slot.GetStack().Clone;

			// Skip input slots
			if (slotIndex <= 7)
			{
				return null; // not possible
			}

			// Slots outside the output range are handled by the base
			if (slotIndex < 10 || slotIndex > 25)
			{
				return base.TransferStackInSlot(player, slotIndex);
			}

			// Check if it has emc
			long emc = UEmcRegistry.Emc.GetEmc(clickedStack);
			// Gives up to one full stack, one item at a time, while stored EMC covers the item's
			// cost. With 100 EMC, cost 30 and max stack 64, three items are given.
			for (int i = 0; TransData.GetStoredEmc() >= emc && i < clickedStack.MaxStackSize; i++)
			{
				UItemStack learnedStack = clickedStack.NormalizedStack; // stacksize 1

				// This puts the item in the inventory and might drop on the floor later
				if (player.GiveStack(learnedStack, UGIveItemType.MergeEmpty, true))
				{
					// How much emc is needed?
					TransData.RemoveEmc(emc);
					player.GiveStack(learnedStack, UGIveItemType.MergeEmpty);
				}
				else
				{
					// Stops once the player's inventory can't take another item, so no EMC is
					// spent for an item that isn't given.
					break;
				}
			}

			// Resync client
			TransData.UpdateOutputs();
			SyncFlag = true;
			// Saving after each transfer writes the new EMC back to the tablet so it persists.
			SaveData();

			return null;
		}

		/// <summary>
		/// Takes a stack from the player 
		/// </summary>
		public override UItemStack TransferStackInSlotFromPlayer(UEntityPlayer player, UContainer container, int slotIndex, out bool handled)
		{
			handled = false; // allow slots to process it

			// Get slot
			USlot slot = container.GetSlot(slotIndex);
			if (slot == null || !slot.GetHasStack())
			{
				return null;
			}

			// Get stack in slot
			UItemStack stack = slot.GetStack();
			// The clone is taken before the count goes down, so knowledge is learned from a copy
			// with the full stack.
			UItemStack clone = stack.Clone;

			// Test against work slot (1)
			long emc = UEmcRegistry.Emc.GetEmc(stack);
			// Items with no EMC value aren't consumed, and handled stays false so the slots can
			// process them.
			if (emc == 0)
			{
				return null;
			}
			// Consumes one item at a time until the store is full; items left over stay in the
			// player's slot.
			while (!TransData.HasMaxedEmc() && stack.StackSize > 0)
			{
				TransData.AddEmc(emc); // add emc
				stack.StackSize--; // 1
			}

			// Learn stack
			TransData.HandleKnowledge(clone);

			// Check the stack was deleted
			if (stack.StackSize == 0)
			{
				// A slot left with a stack size of zero is emptied.
				slot.PutStack(null);
			}

			// Resync client
			SyncFlag = true;
			SaveData();

			// Handled
			handled = true;
			return null;
		}

		/// <summary>
		/// Called to check if the stack state can be saved
		/// </summary>
		public bool CanSave()
		{
			// Get stack
			UItemStack stack = Stack;
			if (stack == null)
			{
				return false; // no stack
			}

			// Not a tablet anymore
			if (stack.ItemId != UItems.TransmutationTablet.Id)
			{
				return false;
			}

			// Get guid
			if (!UItemUtils.HasGuid(stack))
			{
				return false; // no guid
			}

			// Check guid
			if (!TransData.Guid.Equals(UItemUtils.GetGuid(stack)))
			{
				return false; // guid has changed
			}

			// Can save
			return true;
		}

		/// <summary>
		/// Called to save the data to the tablet
		/// </summary>
		public void SaveData()
		{
			// Check we can save
			if (CanSave())
			{
				// Get stack
				UItemStack stack = Stack;
				// Writes into the existing tag of the stack; CanSave has already made sure the
				// stack is present.
				TransData.WriteToNbt(stack.Tag.GetStackTagNbt());
			}
		}

		/// <summary>
		/// Called by the client or server to update the outputs
		/// </summary>
		public void UpdateOutputs()
		{
			// Update files
			TransData.UpdateOutputs();
			SyncFlag = true;
		}

		/// <summary>
		/// Kick's player out of the transtablet
		/// </summary>
		public void CloseTransTablet()
		{
			// Close out
			foreach (UEntityPlayer plyr in Players)
			{
				// Close out
				if (Game.Side == USide.Client)
				{
					// Set player open container
					Game.Client.CloseInventory();
				}
				else if (Game.Side == USide.Server)
				{
					// Close container
					plyr.OpenContainer?.OnGuiClosed(plyr);
					// The container is cleared on the server before the client is told to close
					// its inventory.
					plyr.OpenContainer = null;

					// Tell client inv is closed
					Game.Server.ClientSendPacket(plyr.Client, UNetwork.CreatePacketCloseInventory(plyr.Client));
				}
			}
		}

		/// <summary>
		/// Called on the server when the gui / container is opened
		/// </summary>
		public override void OnGuiOpened(UEntityPlayer player)
		{
			// Update output regardless of tablet or not
			TransData.UpdateOutputs();
			base.OnGuiOpened(player);
		}

		/// <summary>
		/// Called on the server when the gui is closed
		/// </summary>
		public override void OnGuiClosed(UEntityPlayer player)
		{
			// Saves before the base close so the tablet keeps its data when the screen is closed.
			SaveData();
			base.OnGuiClosed(player);
		}

		/// <summary>
		/// Called to get the title string for the form
		/// </summary>
		public override string GuiTitleName()
		{
			return "Transmutation";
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
			string title = IsTablet ? "Transmutation Tablet" : "Transmutation Interface";
			string emc = $"(EMC: {UKleinStarUtils.FormatEmc(TransData.GetStoredEmc())})";
			string text = $"&6{title} {emc}";
			Size titleSize = USpriteFont.MeasureStringC(USpriteFont.FontArial10B, text);
			int titleX = rect.X + rect.Width / 2 - titleSize.Width / 2;
			USpriteFont.DrawStringC(g, USpriteFont.FontArial10B, text, titleX, rect.Y + 15, Color.White);
			return true; // draw base
		}

		/// <summary>
		/// Called to draw the form body, starting after the inventory tray
		/// and ending at the close button of the form
		/// </summary>
		public override void GuiDrawBody(Graphics g, Rectangle rect)
		{
			// Recently learned notice
			if (UDateTime.Epoch(TransData.LastLearnTime) < 2)
			{
				const int SPACE = 16;
				const int X_OFFSET = 196;
				const int Y_OFFSET = 60;
				int xOffset = X_OFFSET;
				int yOffset = Y_OFFSET;

				USpriteFont.DrawString(g, USpriteFont.FontArial10B, "L", rect.X + xOffset, rect.Y + yOffset, Color.Lime);
				yOffset += SPACE;
				xOffset += 2;

				USpriteFont.DrawString(g, USpriteFont.FontArial10B, "e", rect.X + xOffset, rect.Y + yOffset, Color.Lime);
				yOffset += SPACE;
				xOffset += 2;

				USpriteFont.DrawString(g, USpriteFont.FontArial10B, "a", rect.X + xOffset, rect.Y + yOffset, Color.Lime);
				yOffset += SPACE;
				xOffset += 2;

				USpriteFont.DrawString(g, USpriteFont.FontArial10B, "r", rect.X + xOffset, rect.Y + yOffset, Color.Lime);
				yOffset += SPACE;
				xOffset += 2;

				USpriteFont.DrawString(g, USpriteFont.FontArial10B, "n", rect.X + xOffset, rect.Y + yOffset, Color.Lime);
				yOffset += SPACE;
				xOffset += 2;

				USpriteFont.DrawString(g, USpriteFont.FontArial10B, "e", rect.X + xOffset, rect.Y + yOffset, Color.Lime);
				yOffset += SPACE;
				xOffset += 2;

				USpriteFont.DrawString(g, USpriteFont.FontArial10B, "d", rect.X + xOffset, rect.Y + yOffset, Color.Lime);
				yOffset += SPACE;
				xOffset += 2;

				USpriteFont.DrawString(g, USpriteFont.FontArial10B, "!", rect.X + xOffset + 4, rect.Y + yOffset, Color.Lime);
			}

			// Page
			int page = TransData.GetFilterPage() + 1;
			string pageStr = $"Page {page}";
			int pageX = rect.X + 310;
			int pageY = rect.Y + 16;
			USpriteFont.DrawString(g, USpriteFont.FontArial10B, pageStr, pageX, pageY, Color.White);

			// Draw burn progress
			USlot middleSlot = GetSlot(UTransTabletData.BurnIndex);
			int middleX = UWindowInventory.ContainerOffset.X + middleSlot.DisplayPosX;
			int middleY = UWindowInventory.ContainerOffset.Y + middleSlot.DisplayPosY;
			// The burn icon is always drawn at full progress.
			UProgressBurnSmall.Draw(g, middleX, middleY, UProgressBurnSmall.ProgressMax);

			// Draw filter text below this
			if (TransData.HasFilter())
			{
				string filterTxt = $"Search: {TransData.GetFilter()}";
				Size filterTxtSize = USpriteFont.MeasureString(USpriteFont.FontArial10B, filterTxt);
				int filterTxtX = rect.X + rect.Width - filterTxtSize.Width - 4;
				middleSlot = GetSlot(UTransTabletData.BurnIndex);
				middleY = UWindowInventory.ContainerOffset.Y + middleSlot.DisplayPosY;
				middleY += UWindowInventory.TileSize;
				USpriteFont.DrawString(g, USpriteFont.FontArial10B, filterTxt, filterTxtX, middleY, Color.White);
			}
		}

		/// <summary>
		/// Called to get the list of widget controls to add to the widget form
		/// </summary>
		public override USafeDictionary<string, IWidgit> GuiGetWidgits(IWidgit parent, Rectangle bodyRect)
		{
			// Create widgits
			USafeDictionary<string, IWidgit> widgits = new USafeDictionary<string, IWidgit>();

			// Help
			int y = bodyRect.Y + 16;
			UControlButton helpBtn = new UControlButton(Game, parent, bodyRect.X + 3, y, "Help");
			helpBtn.OnClick += (IWidgit widgit, UMouseState mouseState) =>
			{
				using (Sputnik.LString.UStringBuilder sb = new Sputnik.LString.UStringBuilder())
				{
					sb.AppendLine("You transmute items from one type to another here.");
					UWindowMsgBox msgBox = new UWindowMsgBox(Game, "Transmutation Help", "Transmuting Items",
						sb.ToString(), UMsgBoxIconType.Information, UMsgBoxButtonType.Ok, null);
					Game.Client.OpenWidgit(msgBox);
				}
			};
			widgits.Add("TransHelp", helpBtn);

			// Search
			y += helpBtn.Height + 4;
			UControlButton searchBtn = new UControlButton(Game, parent, bodyRect.X + 386, y, "Search");
			searchBtn.OnClick += (IWidgit button, UMouseState mouseState) =>
			{
				// Show input box
				UWindowInputBox inputWindow = new UWindowInputBox(Game, "Transmutation Search", "Search for (leave empty to clear the search filter):",
					(IWidgit widgit, bool state, string input) =>
					{
						// Cancelling the box sends an empty string, which clears the filter.
						string result = state ? input : "";

						// Play sound
						Game.Client.PlaySound(UGameSoundType.GuiSuccess);

						// Send filter update
						NbtTagCompound nbt = new NbtTagCompound();
						// Client to server types are 0 previous page, 1 next page, 2 filter; these
						// differ from the server to client types.
						nbt.SetInt("Type", 2);
						nbt.SetString("Value", result);
						GuiSendPacket(nbt);
						return true;
					});
				// Open
				Game.Client.OpenWidgit(inputWindow);
			};
			widgits.Add("TransSearch", searchBtn);


			// Page Prev
			y = bodyRect.Y + 16;
			UControlButton prevBtn = new UControlButton(Game, parent, bodyRect.X + 200, y, "<");
			prevBtn.OnClick += (IWidgit widgit, UMouseState mouseState) =>
			{
				// Play sound
				Game.Client.PlaySound(UGameSoundType.GuiSuccess);

				// Send page update
				NbtTagCompound nbt = new NbtTagCompound();
				nbt.SetInt("Type", 0);
				GuiSendPacket(nbt);
			};
			widgits.Add("TransPrev", prevBtn);

			// Next btn
			y = bodyRect.Y + 16;
			UControlButton nextBtn = new UControlButton(Game, parent, bodyRect.X + 386, y, ">");
			nextBtn.OnClick += (IWidgit widgit, UMouseState mouseState) =>
			{
				// Play sound
				Game.Client.PlaySound(UGameSoundType.GuiSuccess);

				// Send page update
				NbtTagCompound nbt = new NbtTagCompound();
				nbt.SetInt("Type", 1);
				GuiSendPacket(nbt);
			};
			widgits.Add("TransNext", nextBtn);

			// Return dictionary
			return widgits;
		}

		/// <summary>
		/// Called by the network code when the server sends a packet
		/// to update a gui control value
		/// </summary>
		public override void GuiReadPacket(IGame game, UEntityPlayer player, NbtTagCompound nbt)
		{
			switch (game.Side)
			{
				// Received on the client
				case USide.Client:
					{
						int type = nbt.GetInt("Type");
						switch (type)
						{
							case 0: // stored emc bar
								TransData.SetStoredEmc(nbt.GetLong("Value"));
								break;
							case 1: // Last Update time for the arrow
								TransData.LastLearnTime = nbt.GetULong("Value");
								break;
							case 2: // filter page
								TransData.SetFilterPage(nbt.GetInt("Value"));
								break;
							case 3: // filter string
								TransData.SetFilter(nbt.GetString("Value"));
								break;
						}
					}
					break;

				// Received on the server
				case USide.Server:
					{
						int type = nbt.GetInt("Type");
						switch (type)
						{
							case 0: // prev page
								TransData.PrevFilterPage();
								TransData.UpdateOutputs();
								SyncFlag = true;
								break;
							case 1: // next page
								TransData.NextFilterPage();
								TransData.UpdateOutputs();
								SyncFlag = true;
								break;
							case 2: // filter
								TransData.SetFilter(nbt.GetString("Value"));

								// Reset page
								TransData.SetFilterPage(0);
								TransData.UpdateOutputs();
								SyncFlag = true;
								break;
						}
					}
					break;
			}

			// The base handler runs on both sides after this container's own handling.
			base.GuiReadPacket(game, player, nbt);
		}
	}
}
