namespace SputnikGame.LEnums;

/// <summary>
/// Numbers are explicit and not contiguous: 3, 4 and 6 to 9 are unassigned.
/// </summary>
public enum UGamePacketFieldType
{
    Packet      = 1,
    Data        = 2,
    Sound       = 5,
    ItemStack   = 10,
    SlotIndex   = 11,
    SlotIndexes = 12,
    Argument    = 13,
    Function    = 14,
    Action      = 15,
    Container   = 16,
    InventoryId = 17,
}

public enum UGamePacketType
{
    /// <summary>
    /// No packet; a packet without an id field reads as this.
    /// </summary>
    None = 0,
    /// <summary>
    /// AssignInventory is 1 and each following member counts up, so GuiUpdate is 12.
    /// </summary>
    AssignInventory = 1,
    OpenInventory,
    CloseInventory,
    RefreshInventory,
    HeldStack,
    SlotClick,
    SlotsClick,
    SlotShiftDrag,
    SpawnStack,
    SlotUpdate,
    SlotsUpdate,
    GuiUpdate,
    /// <summary>
    /// 13 to 19 are unassigned, and a member added after GuiUpdate would take 13 onward.
    /// </summary>
    PlaySound = 20,
    Message = 21,
    /// <summary>
    /// The names the server-side builders use. They are the same ids as Message and
    /// AssignInventory, so the client reads them with those cases.
    /// </summary>
    ChatMessage = Message,
    InventoryAssignment = AssignInventory,
}
