/*
 * Presents the player's main inventory as a container, with one slot per inventory index laid out
 * on the inventory window's grid. It is valid on the client always, and on the server only while
 * the player has it open.
 */
using System;

using Sputnik.LGenerics;

using SputnikGame.LInterfaces;
using SputnikGame.LEnums;
using SputnikGame.LWorld.LEntities.LTypes;
using SputnikGame.LWidgitSystem.LWidgits;
using SputnikGame.LInventorySystem.LSlots;

namespace SputnikGame.LInventorySystem.LContainers;

public sealed class UContainerClient : UContainer
{
	public UContainerClient(IGame game, UEntityPlayer player) : base(game) { Reinit(player); }
	
	/// <summary>
	/// Rebuilds from scratch row by row, placing slot i at column x and row y, each scaled by
	/// TileSize; indices beyond MaxRows times MaxColumns get no slot.
	/// </summary>
	public void Reinit(UEntityPlayer player)
	{
		ClearSlots();
		
		Int32 size = player.Inventory.Size;
		Int32 maxRows = UWindowInventory.MaxRows;
		Int32 maxColumns = UWindowInventory.MaxColumns;
		Int32 tileSize = UWindowInventory.TileSize;
		
		for (Int32 i = 0, y = 0; y < maxRows && i < size; ++y)
		{
			for (Int32 x = 0; x < maxColumns && i < size; ++i, ++x)
			{
				Int32 posX = x * tileSize;
				Int32 posY = y * tileSize;
				AddSlotToContainer(new USlot(player.Inventory, i, posX, posY));
			}
		}
	}

	public override Boolean GetIsValid(IGame game, UEntityPlayer player)
	{
		return CanInteractWith(player) && ((game.Side == USide.Server && GetHasOpenGui(player)) || game.Side == USide.Client);
	}

	public override String GetName(IGame game) { return "&aInventory";}

}
