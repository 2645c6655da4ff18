/*
 * Wraps a vault tile entity's inventory as a container, making one slot per inventory index and
 * placing the slots on a grid of tile-sized cells. Whether the container stays open depends on the
 * player being able to interact with it and on which side is running.
 */
using Sputnik;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem.LSlots;
using SputnikGame.LWidgitSystem.LWidgits;
using SputnikGame.LWorld.LBlocks;
using SputnikGame.LWorld.LEntities.LTypes;
using SputnikGame.LWorld.LTileEntities.LTypes;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SputnikGame.LInventorySystem.LContainers {
	public sealed class UContainerVault : UContainer {
		public UTileEntityVault Vault;
		
		public UContainerVault(IGame game, UTileEntityVault vault) : base(game) {
			this.Vault = vault;
			ClearSlots();
			
			int vaultSize = Vault.Inventory.Size;
			
			// Slots fill row by row, with i continuing across rows while x restarts each row. For
			// example, with 9 columns, index 11 lands at x=2, y=1. Indices past MaxRows times
			// MaxColumns get no slot.
			for (int i = 0, y = 0; y < UWindowInventory.MaxRows && i < vaultSize; y++) {
				for (int x = 0; x < UWindowInventory.MaxColumns && i < vaultSize; i++, x++) {
					int xOff = x * UWindowInventory.TileSize;
					int yOff = y * UWindowInventory.TileSize;
					
					AddSlotToContainer(new USlot(Vault.Inventory, i, xOff, yOff));
				}
			}
		}
		
		public override bool GetIsValid(IGame game, UEntityPlayer player) {
			// Because && binds tighter than ||, the server also requires the player's open GUI,
			// while the client always passes this check.
			bool isValidServerClient = game.Side == USide.Server && GetHasOpenGui(player) || game.Side == USide.Client;
			
			return CanInteractWith(player) && isValidServerClient;
		}
		
		public override string GetName(IGame game) {
			// "&a" is the lime chat code, so the vault's name shows in lime.
			return "&a" + Vault.GetDisplayName();
		}
	}
}
