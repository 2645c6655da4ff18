namespace SputnikGame.LEnums;

/// <summary>
/// Field ids of game packets as the client side names them. The numbers are the wire ids of
/// UGamePacketFieldType, the same keys UGameServerPackets writes and reads, so a packet built on
/// either side is read by the other. MessageValue and Tag share id 2: a packet carries one or the
/// other.
/// </summary>
public enum UGamePacketField : ushort
{
    Id           = (ushort)UGamePacketFieldType.Packet,
    MessageValue = (ushort)UGamePacketFieldType.Data,
    Tag          = (ushort)UGamePacketFieldType.Data,
    Sound        = (ushort)UGamePacketFieldType.Sound,
    TagValue     = (ushort)UGamePacketFieldType.ItemStack,
    Value        = (ushort)UGamePacketFieldType.SlotIndex,
    Values       = (ushort)UGamePacketFieldType.SlotIndexes,
    Argument     = (ushort)UGamePacketFieldType.Argument,
    Function     = (ushort)UGamePacketFieldType.Function,
    Action       = (ushort)UGamePacketFieldType.Action,
    ContainerId  = (ushort)UGamePacketFieldType.Container,
    InventoryId  = (ushort)UGamePacketFieldType.InventoryId,
}
