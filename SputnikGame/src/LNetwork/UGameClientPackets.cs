/*
 * Builds and reads the keyed-field packets the game exchanges with a client. Each Create method
 * makes a fresh UParameters whose Id field holds a UGamePacketType, then adds the fields that type
 * needs. ReadPacket reads the Id back and dispatches to the player, its client or one of its
 * containers. Item stacks and GUI state travel as NBT compounds compressed into binary fields by
 * UNbtUtils, so a sender's Compress and a receiver's Decompress have to pair up. Slot packets name
 * their target container by a small number that ReadPacket maps to the player's open, main or
 * hotbar container.
 */
using Sputnik.LBinary;
using Sputnik.LNbt;
using Sputnik.LUtils;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem;
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LUtils;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LNetwork;

public class UGameClientPackets
{
    public static UParameters CreatePacketRefreshInventory(IClient client, uint id)
    {
        UParameters Parameters = new();
        // Every builder writes the Id field first, and ReadPacket keys its whole dispatch on that
        // field.
        Parameters.AddUInt32((ushort)UGamePacketField.Id, (uint)UGamePacketType.RefreshInventory);
        Parameters.AddUInt32((ushort)UGamePacketField.InventoryId, id);
        return Parameters;
    }

    public static UParameters CreatePacketMessage(IClient client, string message)
    {
        UParameters Parameters = new();
        Parameters.AddUInt32((ushort)UGamePacketField.Id, (uint)UGamePacketType.Message);
        Parameters.AddString((ushort)UGamePacketField.MessageValue, message);
        return Parameters;
    }

    public static UParameters CreatePacketGuiUpdate(IClient client, NbtTagCompound nbt)
    {
        UParameters Parameters = new();
        Parameters.AddUInt32((ushort)UGamePacketField.Id, (uint)UGamePacketType.GuiUpdate);
        // The NBT tree is compressed before sending. ReadPacket's GuiUpdate branch undoes this
        // with Decompress before passing the tag to the open container.
        Parameters.AddBinary((ushort)UGamePacketField.Tag, UNbtUtils.Compress(nbt));
        return Parameters;
    }

    public static UParameters CreatePacketOpenInventory(IClient client, uint id)
    {
        UParameters Parameters = new();
        Parameters.AddUInt32((ushort)UGamePacketField.Id, (uint)UGamePacketType.OpenInventory);
        Parameters.SetUInt32((ushort)UGamePacketField.InventoryId, id);
        return Parameters;
    }

    public static UParameters CreatePacketCloseInventory(IClient client)
    {
        UParameters Parameters = new();
        Parameters.AddUInt32((ushort)UGamePacketField.Id, (uint)UGamePacketType.CloseInventory);
        return Parameters;
    }

    public static UParameters CreatePacketSlotClick(IClient client, int slot, int argument, int function)
    {
        UParameters Parameters = new();
        Parameters.AddUInt32((ushort)UGamePacketField.Id, (uint)UGamePacketType.SlotClick);
        // A single slot index goes into Value, while CreatePacketSlotsClick carries several in the
        // Values array. Both click packets share the Argument and Function fields.
        Parameters.AddInt32((ushort)UGamePacketField.Value, slot);
        Parameters.AddInt32((ushort)UGamePacketField.Argument, argument);
        Parameters.AddInt32((ushort)UGamePacketField.Function, function);
        return Parameters;
    }

    public static UParameters CreatePacketSlotsClick(IClient client, int[] slots, int argument, int function)
    {
        UParameters Parameters = new();
        Parameters.AddUInt32((ushort)UGamePacketField.Id, (uint)UGamePacketType.SlotsClick);
        Parameters.AddInt32Array((ushort)UGamePacketField.Values, slots);
        Parameters.AddInt32((ushort)UGamePacketField.Argument, argument);
        Parameters.AddInt32((ushort)UGamePacketField.Function, function);
        return Parameters;
    }

    public static UParameters CreatePacketShiftDrag(IClient client, int[] slots, int action)
    {
        UParameters Parameters = new();
        // Shift-drag sends an Action value in place of the Argument and Function pair used by the
        // click packets.
        Parameters.AddUInt32((ushort)UGamePacketField.Id, (uint)UGamePacketType.SlotShiftDrag);
        Parameters.AddInt32Array((ushort)UGamePacketField.Values, slots);
        Parameters.AddInt32((ushort)UGamePacketField.Action, action);
        return Parameters;
    }

    public static UParameters CreatePacketSpawnStack(IClient client, UItemStack stack)
    {
        UParameters Parameters = new();
        Parameters.AddUInt32((ushort)UGamePacketField.Id, (uint)UGamePacketType.SpawnStack);
        // A null stack yields a packet that holds only the Id, so a receiver must read a missing
        // TagValue as no stack.
        if (stack != null) Parameters.AddBinary((ushort)UGamePacketField.TagValue, UNbtUtils.Compress(stack.ToNbt()));
        return Parameters;
    }

    public static void ReadPacket(IGame game, UEntityPlayer player, UParameters p)
    {
        // An Id that matches no case below falls out of the switch, and the packet is ignored.
        var u = (UGamePacketType)p.GetUInt32((ushort)UGamePacketField.Id);
        switch (u)
        {
            case UGamePacketType.None:
                break;
            case UGamePacketType.AssignInventory:
                // Client and Player are dereferenced with the null-forgiving operator, so a player
                // without a client throws here instead of skipping the packet.
                player.Client!.Player!.AssignInventory();
                break;
            case UGamePacketType.PlaySound:
                UGameSoundType sound = (UGameSoundType)p.GetUInt32((ushort)UGamePacketField.Sound);
                player.Client!.PlaySound(sound);
                break;
            case UGamePacketType.GuiUpdate:
                NbtTagCompound tag = UNbtUtils.Decompress(p.GetBinary((ushort)UGamePacketField.Tag));
                // With no container open, the null-conditional call drops the update.
                player.OpenContainer?.GuiReadPacket(game, player, tag);
                break;
            case UGamePacketType.OpenInventory:
                uint invId = p.GetUInt32((ushort)UGamePacketField.InventoryId);
                player.HandleOpenInventory(invId);
                break;
            case UGamePacketType.CloseInventory:
                player.CloseInventory(false);
                break;
            case UGamePacketType.HeldStack:
                byte[] data = p.GetBinary((ushort)UGamePacketField.TagValue);
                // When the TagValue field is absent, the held stack is set to null, which clears
                // whatever the player held.
                UItemStack? heldStack = p.FieldExists((ushort)UGamePacketField.TagValue) ? UNbtUtils.Decompress(data).FromNbt<UItemStack>() : null;
                player.SetItemStack(heldStack);
                break;
            case UGamePacketType.SlotUpdate:
                byte[] data2 = p.GetBinary((ushort)UGamePacketField.TagValue);
                UItemStack? stack = p.FieldExists((ushort)UGamePacketField.TagValue) ? UNbtUtils.Decompress(data2).FromNbt<UItemStack>() : null;
                uint invId2 = p.GetUInt32((ushort)UGamePacketField.ContainerId);
                int slot = p.GetInt32((ushort)UGamePacketField.Value);
                UContainer? container = null;
                // Container id 0 is the open container, 1 the player's main container and 2 the
                // hotbar. Any other id leaves container null, and the update is dropped.
                switch(invId2)
                {
                    case 0: container = player.OpenContainer; break;
                    case 1: container = player.Container; break;
                    case 2: container = player.ContainerHotBar; break;
                }
                if (container == null) break;
                container.PutStackInSlot(slot, stack);
                break;
            case UGamePacketType.SlotsUpdate:
                uint invId3 = p.GetUInt32((ushort)UGamePacketField.ContainerId);
                int[] slots = p.GetInt32Fields((ushort)UGamePacketField.Value);
                byte[][] datas = p.GetFields((ushort)UGamePacketField.TagValue);
                // Slot indexes and stack blobs are parallel lists matched by position. If their
                // counts differ, the whole packet is discarded and no slot changes.
                if (slots.Length != datas.Length) break;
                for (int i = 0; i < slots.Length; i++)
                {
                    byte[] data3 = datas[i];
                    // An empty byte array stands for an empty slot, so slot 4 paired with a
                    // zero-length blob clears slot 4.
                    UItemStack? stack2 = data3.Length == 0 ? null : UNbtUtils.Decompress(data3).FromNbt<UItemStack>();
                    int slot2 = slots[i];
                    UContainer? container2 = null;
                    // The container is looked up again for each entry. An unknown id or a closed
                    // container skips only that entry, and the loop goes on.
                    switch (invId3)
                    {
                        case 0: container2 = player.OpenContainer; break;
                        case 1: container2 = player.Container; break;
                        case 2: container2 = player.ContainerHotBar; break;
                    }
                    if (container2 != null) container2.PutStackInSlot(slot2, stack2);
                }
                break;
            case UGamePacketType.Message:
                string mess = p.GetString((ushort)UGamePacketField.MessageValue);
                // The text is passed to the client's message handling.
                player.Client!.AddMessage(mess!);
                break;
        }
    }
}
