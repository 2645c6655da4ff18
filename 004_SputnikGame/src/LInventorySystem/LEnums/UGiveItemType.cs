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
}
