/*
 * Numbers the sounds the game can play. It is stored as a ushort, so values run from 0 to 65535.
 * None is 0, and the rest cover GUI, window, inventory and item events.
 */
namespace SputnikGame.LEnums;

/// <summary>
/// IClient.PlaySound takes a value of this type.
/// </summary>
public enum UGameSoundType : ushort
{
    None                   = 0,
    GuiSuccess             = 1,
    GuiError               = 2,
    WindowOpen             = 3,
    WindowClose            = 4,
    InventoryTrashItem     = 5,
    InventoryEjectItem     = 6,
    InventoryPlace         = 7,
    InventoryPickup        = 8,
    InventoryDrag          = 9,
    InventorySlotChange    = 10,
    InventorySlotHover     = 11,
    ItemBreak              = 12,
    ItemChargeDown         = 13,
    ItemChargeUp           = 14,
    ItemDestruct           = 15,
    ItemFail               = 16,
    ItemMode               = 17,
    ItemTransmute          = 18,
    PickupItem             = 19
}
