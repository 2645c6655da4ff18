/*
 * Builds outgoing game packets and dispatches incoming ones, each packet being a UParameters set
 * of fields keyed by the ushort constants below, with the packet kind stored under KeyPacketType.
 * The Create methods fill in one packet kind each for the server to send to a client. ReadPacket
 * reads the kind back, then acts on the player's inventory, containers and held stack. Incoming
 * slot clicks carry a signed, offset index that picks the container as well as the slot.
 */
using System;
using Sputnik.LUtils;
using Sputnik.LBinary;
using Sputnik.LNbt;
using SputnikGame.LEnums;
using SputnikGame.LGraphics;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem;
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LInventorySystem.LSlots;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LNetwork
{
	/// <summary>
	/// Server-side packet building and handling; all members are static and no state is kept
	/// between calls.
	/// </summary>
	public class UGameServerPackets
	{
		/// <summary>
		/// Field keys shared by writers and readers; a packet must use the same key on both sides,
		/// so changing a value breaks that field's exchange.
		/// </summary>
		private const ushort KeyPacketType = 1;
		private const ushort KeyMessage = 2;
		private const ushort KeySound = 5;
		private const ushort KeyNbt = 10;
		private const ushort KeyClickIndex = 11;
		private const ushort KeyClickIndexArray = 12;
		private const ushort KeyButton = 13;
		private const ushort KeyClickMode = 14;
		private const ushort KeyDragMode = 15;
		private const ushort KeyContainerId = 16;
		private const ushort KeyInventoryId = 17;

		public static UParameters CreatePacketMessage(IClient client, string message)
		{
			UParameters p = new UParameters();
			p.AddUInt32(KeyPacketType, (uint)UGamePacketType.ChatMessage);
			p.AddString(KeyMessage, message);
			return p;
		}
		public static UParameters CreatePacketPlaySound(IClient client, UGameSoundType sound)
		{
			UParameters p = new UParameters();
			p.AddUInt32(KeyPacketType, (uint)UGamePacketType.PlaySound);
			p.AddUInt32(KeySound, (ushort)sound);
			return p;
		}
		public static UParameters CreatePacketAssignInventory(IClient client)
		{
			UParameters p = new UParameters();
			p.AddUInt32(KeyPacketType, (uint)UGamePacketType.InventoryAssignment);
			return p;
		}
		public static UParameters CreatePacketOpenInventory(IClient client, uint id)
		{
			UParameters p = new UParameters();
			p.AddUInt32(KeyPacketType, (uint)UGamePacketType.OpenInventory);
			p.SetUInt32(KeyInventoryId, id);
			return p;
		}
		public static UParameters CreatePacketCloseInventory(IClient client)
		{
			UParameters p = new UParameters();
			p.AddUInt32(KeyPacketType, (uint)UGamePacketType.CloseInventory);
			return p;
		}
		/// <summary>
		/// The NBT field is left out when no stack is held, so the packet then holds only its type.
		/// </summary>
		public static UParameters CreatePacketHeldStack(IClient client, UItemStack stack)
		{
			UParameters p = new UParameters();
			p.AddUInt32(KeyPacketType, (uint)UGamePacketType.HeldStack);
			if (stack != null) {
				p.AddBinary(KeyNbt, UNbtUtils.Compress(stack.ToNbt()));
			}
			return p;
		}
		public static UParameters CreatePacketSlotUpdate(IClient client, uint containerId, int slotIndex, UItemStack stack)
		{
			UParameters p = new UParameters();
			p.AddUInt32(KeyPacketType, (uint)UGamePacketType.SlotUpdate);
			if (stack != null) {
				p.AddBinary(KeyNbt, UNbtUtils.Compress(stack.ToNbt()));
			}
			p.AddUInt32(KeyContainerId, containerId);
			p.AddInt32(KeyClickIndex, slotIndex);
			return p;
		}
		/// <summary>
		/// Each slot is written as an NBT field followed by an index field under the same two keys,
		/// so the pairs are matched by order. Only as many pairs as the shorter array has are
		/// written.
		/// </summary>
		public static UParameters CreatePacketSlotsUpdate(IClient client, uint containerId, int[] slotIndexes, UItemStack[] stacks)
		{
			UParameters p = new UParameters();
			p.AddUInt32(KeyPacketType, (uint)UGamePacketType.SlotsUpdate);
			p.AddUInt32(KeyContainerId, containerId);
			
			for (int i = 0; i < slotIndexes.Length && i < stacks.Length; i++) {
				int clickIndex = slotIndexes[i];
				UItemStack stack = stacks[i];
				
				// An empty array stands in for a missing stack so that every index keeps its NBT
				// partner.
				p.AddBinary(KeyNbt, stack != null ? UNbtUtils.Compress(stack.ToNbt()) : UBinaryUtils.EmptyArray);
				p.AddInt32(KeyClickIndex, clickIndex);
			}
			
			return p;
		}
		public static UParameters CreatePacketGuiUpdate(IClient client, NbtTagCompound nbt)
		{
			UParameters p = new UParameters();
			p.AddUInt32(KeyPacketType, (uint)UGamePacketType.GuiUpdate);
			// The compressed GUI data goes under KeyMessage, the key the GuiUpdate case in
			// ReadPacket reads it from.
			p.AddBinary(KeyMessage, UNbtUtils.Compress(nbt));
			return p;
		}
		
		public static void ReadPacket(IGame game, UEntityPlayer player, UParameters p)
		{
			UGamePacketType type = (UGamePacketType)p.GetUInt32(KeyPacketType);
			
			switch (type) {
				case UGamePacketType.RefreshInventory:
					// A refresh is done only for id 0, on the open container if there is one;
					// other ids are ignored.
					uint invIndex = p.GetUInt32(KeyInventoryId);
					if (invIndex == 0) {
						player.OpenContainer?.Refresh();
					}
					break;
				case UGamePacketType.OpenInventory:
					uint val = p.GetUInt32(KeyInventoryId);
					player.HandleOpenInventory(val);
					break;
				case UGamePacketType.CloseInventory:
					player.CloseInventory(true);
					break;
				case UGamePacketType.SpawnStack: {
					byte[] nbtBin = p.GetBinary(KeyNbt);
					// A packet without the NBT field yields no stack and is dropped on the next
					// line.
					UItemStack stack = !p.FieldExists(KeyNbt) ? null : UNbtUtils.FromNbt<UItemStack>(UNbtUtils.Decompress(nbtBin));
					if (stack == null) break;
					if (!player.CanSpawnItems) break;
					if (stack.StackSize < 0) break;
					// An oversized request is clamped instead of refused, so 100 of an item with a
					// maximum of 64 gives 64.
					if (stack.StackSize > stack.MaxStackSize) {
						stack.StackSize = stack.MaxStackSize;
					}
					player.GiveStack(stack);
					
					string itemName = UChatColor.StripColor(stack.GetDisplayName(game, player));
					
					game.Server.ClientSendPacket(player.Client, CreatePacketMessage(player.Client, $"Spawned {itemName} x {stack.StackSize}"));
				} break;
				case UGamePacketType.SlotShiftDrag: {
					int[] clicks = p.GetInt32Array(KeyClickIndexArray);
					int extra = p.GetInt32(KeyDragMode);
					
					// Drags need a held stack of at least two items.
					if (player.Inventory == null) break;
					if (player.HeldStack == null) break;
					if (player.HeldStack.StackSize <= 1) break;
					
					UItemStack heldStack = player.HeldStack;
					// The starting amount is taken once, so in mode 0 every slot gets the same
					// share even as the held stack shrinks.
					long heldAmt = heldStack.StackSize;
					
					bool imodified = false;
					
					switch (extra) {
						// Mode 0 splits the held stack evenly over the dragged slots: 10 items
						// over 3 slots puts 3 in each and keeps 1 in hand.
						case 0:
							foreach (int clickVal in clicks) {
								// A negative value means the open container, 5000 and above the
								// hotbar, anything else the player's own container. Values are
								// one-based, so 5003 is hotbar slot 2 and -4 is open-container
								// slot 3.
								UContainer cont = clickVal >= 0 ? (clickVal >= 5000 ? player.ContainerHotBar : player.Container) : player.OpenContainer;
							
								if (cont != null && cont.CanInteractWith(player)) {
									int idx = Math.Abs(clickVal);
									if (idx >= 5000) idx -= 5000;
									idx--;
								
									USlot slot = cont.GetSlot(idx);
									// Only empty slots that can take the stack receive items;
									// occupied slots are passed over and keep their share in hand.
									if (slot != null && slot.CanTakeStack(player) && !slot.GetHasStack()) {
										long num = heldAmt / clicks.Length;
										// This break leaves the foreach, not the switch, so the
										// remaining slots are skipped once the held stack runs
										// out, and all of them when the share is zero.
										if (num <= 0 || heldStack.StackSize < num) break;
										UItemStack i = heldStack.Clone;
										i.StackSize = num;
										if (slot.IsItemValid(player, i)) {
											heldStack.StackSize -= num;
											slot.PutStack(i);
											imodified = true;
										}
									}
								}
							}
							break;
						// Mode 1 puts one item in each empty slot until the held stack runs out.
						case 1:
							foreach (int clickVal in clicks) {
								UContainer cont = clickVal >= 0 ? (clickVal >= 5000 ? player.ContainerHotBar : player.Container) : player.OpenContainer;
							
								if (cont != null && cont.CanInteractWith(player)) {
									int idx = Math.Abs(clickVal);
									if (idx >= 5000) idx -= 5000;
									idx--;
								
									USlot slot = cont.GetSlot(idx);
									if (slot != null && slot.CanTakeStack(player) && !slot.GetHasStack()) {
										int num = 1;
										if (heldStack.StackSize < num) break;
										UItemStack i = heldStack.Clone;
										i.StackSize = num;
										if (slot.IsItemValid(player, i)) {
											heldStack.StackSize -= num;
											slot.PutStack(i);
											imodified = true;
										}
									}
								}
							}
							break;
					}
					
					if (!imodified) break;
					
					// The held stack is cleared once it is used up, and left unchanged when no
					// slot took anything.
					player.SetItemStack(heldStack.StackSize <= 0 ? null : heldStack);
				} break;
				case UGamePacketType.SlotClick: {
					int slotClick = p.GetInt32(KeyClickIndex);
					int button = p.GetInt32(KeyButton);
					int mode = p.GetInt32(KeyClickMode);
					
					UContainer cont = slotClick >= 0 ? (slotClick >= 5000 ? player.ContainerHotBar : player.Container) : player.OpenContainer;
					if (cont == null) break;
								
					int idx = Math.Abs(slotClick);
					if (idx >= 5000) idx -= 5000;
					// Indexes at or above ReservedSlotStart are not one-based and keep their value
					// after the 5000 offset is removed.
					if (idx < UContainer.ReservedSlotStart) idx--;
					
					// Unlike the multi-click case, this path does not check CanInteractWith before
					// passing the click on.
					player.SlotClick(idx, button, mode, cont, true);
				} break;
				case UGamePacketType.SlotsClick: {
					int[] clicks = p.GetInt32Array(KeyClickIndexArray);
					int button = p.GetInt32(KeyButton);
					int mode = p.GetInt32(KeyClickMode);
					
					// Every click uses the same button and mode, and clicks on containers the
					// player cannot use are skipped.
					for (int i = 0; i < clicks.Length; i++) {
						int clickVal = clicks[i];
						
						UContainer cont = clickVal >= 0 ? (clickVal >= 5000 ? player.ContainerHotBar : player.Container) : player.OpenContainer;
						if (cont != null && cont.CanInteractWith(player)) {
							int idx = Math.Abs(clickVal);
							if (idx >= 5000) idx -= 5000;
							if (idx < UContainer.ReservedSlotStart) idx--;
                            
							player.SlotClick(idx, button, mode, cont, false, out _);
						}
					}
				} break;
				case UGamePacketType.GuiUpdate: {
					NbtTagCompound nbt = UNbtUtils.Decompress(p.GetBinary(KeyMessage));
					UContainer cont = player.OpenContainer;
					// GUI data is dropped when no container is open.
					if (cont == null) break;
					cont.GuiReadPacket(game, player, nbt);
				} break;
			}
		}
	}
}
