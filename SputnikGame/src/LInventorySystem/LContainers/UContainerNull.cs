using SputnikGame.LInterfaces;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LInventorySystem.LContainers
{
	/// <summary>
	/// A null container that can not open/does nothing
	/// </summary>
	public class UContainerNull : UContainer
	{
		/// <summary>
		/// Construct with reference to the game object for
		/// client/server use of the container
		/// </summary>
		public UContainerNull(IGame game) : base(game)
		{
		}

		/// <summary>
		/// Called to determine if the player can open the inventory from an object
		/// in the world or a inventory item such as a chest
		/// </summary>
		public override bool CanInteractWith(UEntityPlayer player)
		{
			// Always false, so GetIsValid and any base check that uses this reject every player.
			return false;
		}

		/// <summary>
		/// Called when the inventory is changed to rebuild dynamic updates
		/// such as the crafting table
		/// </summary>
		public override void OnCraftMatrixChanged(IInventory inventory)
		{
		}
	}
}
