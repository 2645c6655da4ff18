namespace SputnikGame.LInventorySystem.LEnums;

/// <summary>
/// Stored as a byte. Normal is 0, so an unset value reads as Normal.
/// </summary>
public enum UGIveItemType : byte
{
	Normal,
	PrioritizeInventory,
	PrioritizeHotBar,
	Inventory,
	HotBar,
	/// <summary>
	/// The three below take the default path of GiveStack: merge into partial stacks in the hot
	/// bar and the inventory first, then use empty slots in either.
	/// </summary>
	Automatic,
	/// <summary>
	/// Named for the order it fills in: merge first, then empty slots.
	/// </summary>
	MergeEmpty,
	/// <summary>
	/// Anywhere in the player's hot bar or inventory.
	/// </summary>
	Player,
}
