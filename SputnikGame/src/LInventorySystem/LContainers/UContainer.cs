/*
 * Holds an ordered list of slots that view item inventories, tracks which players have this
 * container's GUI open, and applies player clicks that move, split, merge, drop or trash stacks
 * between the held stack and the slots. A cache of stack clones, indexed like the slots, lets
 * DetectAndSendChanges send viewers only the slots whose contents changed since the last sync.
 * Shift-click transfers route stacks between the player inventory, the hot bar and any open
 * container, and MergeItemStack fills matching stacks before empty slots. Subclasses override the
 * virtual hooks to add slot layouts, validity rules, custom transfers and GUI drawing.
 */
using System;
using System.Linq;
using System.Drawing;

using Sputnik.LGenerics;
using Sputnik.LNbt;

using SputnikGame.LInterfaces;
using SputnikGame.LEnums;
using SputnikGame.LNetwork;
using SputnikGame.LWorld.LEntities.LTypes;
using SputnikGame.LInventorySystem.LSlots;

namespace SputnikGame.LInventorySystem.LContainers;

public class UContainer
{
	/// <summary>
	/// Pseudo slot indices that SlotClick handles in its plain click path instead of indexing the
	/// slot list: drop throws the held stack into the world, release merges it back into this
	/// container, and trash destroys it.
	/// </summary>
	public const Int32 SlotDrop = 999;
	public const Int32 SlotRelease = 998;
	public const Int32 SlotTrash = 997;
	public const Int32 ReservedSlotStart = 980;

	/// <summary>
	/// Values of SlotClick's argument for the click-based functions; FuncPickupXOfStack and
	/// FuncDropXOfStack read the argument as an item count instead.
	/// </summary>
	public const Int32 ArgLeftClick = 0;
	public const Int32 ArgRightClick = 1;

	public const Int32 FuncNone = 0;
	public const Int32 FuncShiftToTargetInventory = 1;
	public const Int32 FuncShiftHeldTypesToTargetInventory = 2;
	public const Int32 FuncCreative = 3;
	public const Int32 FuncDropSlotStack = 4;
	public const Int32 FuncTrashSlotStack = 5;
	public const Int32 FuncUseItem = 6;
	public const Int32 FuncPickupXOfStack = 7;
	public const Int32 FuncDropXOfStack = 8;

	public IGame Game;
	
	/// <summary>
	/// Last known clone of each slot's stack, at the same index as its slot in _inventorySlots;
	/// DetectAndSendChanges compares against it to find changed slots.
	/// </summary>
	private readonly USafeArray<UItemStack> _inventoryItemStacks;
	private readonly USafeArray<USlot> _inventorySlots;
	/// <summary>
	/// Players with this container's GUI open, keyed by player id; they receive slot updates and
	/// server-side GUI packets.
	/// </summary>
	private readonly USafeDictionary<UInt32, UEntityPlayer> _playerList;
	/// <summary>
	/// Raised at the end of DetectAndSendChanges, and only when at least one slot changed.
	/// </summary>
	public event UUpdateHandler OnUpdate;

	public UEntityPlayer[] Players => _playerList.Values;

	public USlot[] Slots => _inventorySlots.Items;
	
	public Int32 SlotCount => _inventorySlots.Count;
	
	public Int32 StackCount => _inventoryItemStacks.Count;
	
	/// <summary>
	/// Enumerable.Min and Max throw on an empty sequence, so these bounds need at least one slot.
	/// </summary>
	public Int32 SlotMinX => _inventorySlots.Items.Min(c => c.DisplayPosX);
	
	public Int32 SlotMinY => _inventorySlots.Items.Min(c => c.DisplayPosY);
	
	public Int32 SlotMaxX => _inventorySlots.Items.Max(c => c.DisplayPosX);
	
	public Int32 SlotMaxY => _inventorySlots.Items.Max(c => c.DisplayPosY);
	
	/// <summary>
	/// Spans slot origins only, so slots at x 0 and 72 give a width of 72 whatever the slot size.
	/// </summary>
	public Rectangle Bounds => new Rectangle(
		SlotMinX, 
		SlotMinY, 
		SlotMaxX - SlotMinX, 
		SlotMaxY - SlotMinY
	);
	
	
	public UContainer(IGame game)
	{
		Game = game;
		_inventoryItemStacks = new USafeArray<UItemStack>();
		_inventorySlots = new USafeArray<USlot>();
		_playerList = new USafeDictionary<UInt32, UEntityPlayer>();
	}
	
	
	public virtual String GetName(IGame game) { return ""; }
	
	/// <summary>
	/// Registers the player once and sends it every slot, then runs DetectAndSendChanges, which
	/// updates the cache and sends any pending differences to every viewer.
	/// </summary>
	public virtual void OnGuiOpened(UEntityPlayer player)
	{
		if (!_playerList.ContainsKey(player.Id)) _playerList.Add(player.Id, player);
		Refresh(player);
		DetectAndSendChanges();
	}
	
	/// <summary>
	/// A stack still held on the cursor is handed to MergeItemStack on the player's own inventory
	/// container, not this one, and is dropped in the world only when that merges nothing or the
	/// player has no container; the held stack is cleared either way.
	/// </summary>
	public virtual void OnGuiClosed(UEntityPlayer player)
	{
		if (player.GetItemStack() != null)
		{
			UContainer container = player.Container;
			
			if (container == null || !container.MergeItemStack(player, player.GetItemStack(), 0, container.SlotCount, false))
				player.DropItemStack(player.GetItemStack());
			
			player.SetItemStack(null);
		}
		
		if (_playerList.ContainsKey(player.Id)) 
			_playerList.Remove(player.Id);
	}
	
	/// <summary>
	/// Sends every slot's current stack, empty ones as null, to all viewers without touching the
	/// change cache; an empty container sends nothing.
	/// </summary>
	public virtual void Refresh()
	{
		USafeList<Int32> slots = new USafeList<Int32>();
		USafeList<UItemStack> slotStacks = new USafeList<UItemStack>();
		
		for (Int32 i = 0; i < _inventorySlots.Count; ++i)
		{
			UItemStack itemStack = _inventorySlots[i].GetStack();
			
			slots.Add(i);
			slotStacks.Add(itemStack);
		}
		
		if (slots.Count <= 0) return;
		
		foreach (var player in _playerList.Values) player.SendSlotsContents(this, slots.Content, slotStacks.Content);
		
		slots.Clear();
		slotStacks.Clear();
	}
	
	/// <summary>
	/// The same full snapshot as Refresh(), sent only to the given player.
	/// </summary>
	public virtual void Refresh(UEntityPlayer player)
	{
		USafeList<Int32> slots = new USafeList<Int32>();
		USafeList<UItemStack> slotStacks = new USafeList<UItemStack>();
		
		for (Int32 i = 0; i < _inventorySlots.Count; ++i)
		{
			UItemStack itemStack = _inventorySlots[i].GetStack();
			
			slots.Add(i);
			slotStacks.Add(itemStack);
		}
		
		if (slots.Count <= 0) return;
		
		player.SendSlotsContents(this, slots.Content, slotStacks.Content);
		
		slots.Clear();
		slotStacks.Clear();
	}
	
	/// <summary>
	/// True only when the player is not already registered, which gives each player at most one
	/// open GUI per container.
	/// </summary>
	public virtual Boolean GetCanOpenGui(UEntityPlayer player) { return !_playerList.ContainsKey(player.Id); }
    
    public virtual Boolean GetHasOpenGui(UEntityPlayer player) { return _playerList.ContainsKey(player.Id); }
	
	public virtual Boolean GetIsValid(IGame game, UEntityPlayer player) { return true; }
	
	public virtual Boolean CanInteractWith(UEntityPlayer player) { return true; }
	
	/// <summary>
	/// Clears slots and cache together so their indices stay aligned.
	/// </summary>
	public virtual void ClearSlots()
	{
		_inventorySlots.Clear();
		_inventoryItemStacks.Clear();
	}
	
	/// <summary>
	/// The slot number is its index in this container; the null cache entry makes the next
	/// DetectAndSendChanges report the slot if it holds anything.
	/// </summary>
	public virtual USlot AddSlotToContainer(USlot slot)
	{
		slot.SlotNumber = _inventorySlots.Count;
		_inventorySlots.Add(slot);
		_inventoryItemStacks.Add(null);
		return slot;
	}
	
	/// <summary>
	/// Removes the first slot equal by reference together with its cache entry; if nothing matches,
	/// nothing changes.
	/// </summary>
	public virtual void DeleteSlotFromContainer(USlot slot)
	{
		for (Int32 i = 0; i < _inventorySlots.Count; ++i)
		{
			if (_inventorySlots[i] == slot) 
			{
				_inventorySlots.RemoveAt(i);
				_inventoryItemStacks.RemoveAt(i);
				break;
			}
		}
	}
	
	public virtual void DeleteSlotFromContainer(Int32 slotIndex)
	{
		_inventorySlots.RemoveAt(slotIndex);
		_inventoryItemStacks.RemoveAt(slotIndex);
	}
	
	/// <summary>
	/// Each slot whose current stack differs from its cached clone, by
	/// UItemStack.IsItemStacksEqual, gets a fresh clone (or null) cached and is queued. Only queued
	/// slots are sent, to every viewer, and OnUpdate fires only when the queue is not empty, so
	/// repeated calls with no changes send nothing.
	/// </summary>
	public virtual void DetectAndSendChanges()
	{
		USafeList<Int32> slots = new USafeList<Int32>();
		USafeList<UItemStack> slotStacks = new USafeList<UItemStack>();
		
		for (Int32 i = 0; i < _inventorySlots.Count; i++)
		{
			UItemStack itemStackInventory = _inventoryItemStacks[i];
			UItemStack itemStack = _inventorySlots[i].GetStack();
			
			if (!UItemStack.IsItemStacksEqual(itemStackInventory, itemStack))
			{
				itemStackInventory = itemStack == null ? null : itemStack.Clone;
				_inventoryItemStacks[i] = itemStackInventory;
				
				slots.Add(i);
				slotStacks.Add(itemStackInventory);
			}
		}
		
		if (slots.Count <= 0) return;
		foreach (var player in _playerList.Values) player.SendSlotsContents(this, slots.Content, slotStacks.Content);
		
		slots.Clear();
		slotStacks.Clear();
		
		if (OnUpdate != null) OnUpdate();
	}
	
	public virtual void DetectAndSendGuiChanges() { }
	
	/// <summary>
	/// Builds a new list of whatever GetStack returns for each slot, nulls included, in slot order.
	/// </summary>
	public virtual USafeList<UItemStack> GetInventory()
	{
		USafeList<UItemStack> list = new USafeList<UItemStack>();
		
		for (Int32 i = 0; i < _inventorySlots.Count; ++i)
			list.Add(_inventorySlots[i].GetStack());

		return list;
	}
	
	/// <summary>
	/// Returns the first slot whose IsHere matches the given inventory and index, or null.
	/// </summary>
	public virtual USlot GetSlotFromInventory(IInventory inv, Int32 slotIndex)
	{
		for (Int32 i = 0; i < _inventorySlots.Count; ++i)
		{
			USlot slot = _inventorySlots[i];
			if (slot.IsHere(inv, slotIndex)) return slot;
		}
	
		return null;
	}
	
	public virtual USlot GetSlot(Int32 slotIndex)
	{
		return _inventorySlots[slotIndex];
	}
	
	public virtual void PutStackInSlot(Int32 slotIndex, UItemStack stack)
	{
		USlot slot = GetSlot(slotIndex);
		if (slot != null) slot.PutStack(stack);
	}
	
	/// <summary>
	/// Shift-click move. The destination depends on this container: the player inventory sends to
	/// the open container, else to the hot bar; the hot bar sends to the open container, else to
	/// the player inventory; any other container sends to the player inventory. Returns a clone of
	/// the stack as it was before moving, or null when nothing merged, which is what stops the
	/// retry recursion in SlotClick.
	/// </summary>
	public virtual UItemStack TransferStackInSlot(UEntityPlayer player, Int32 slotIndex)
	{
		USlot slot = GetSlot(slotIndex);
			
		if (slot == null || !slot.GetHasStack()) return null;
		
		UItemStack itemStack = slot.GetStack();
		UItemStack itemStackBeingShift = itemStack.Clone;
		UContainer containerPlayer = player.Container;
		UContainer containerHotBar = player.ContainerHotBar;
		UContainer containerOpen = player.OpenContainer;
			
		UContainer containerTo;
		
		Boolean isInPlayerInv = this == containerPlayer;
		Boolean isInHotBar = this == containerHotBar;
		
		if (isInPlayerInv)
		{
			containerTo = (containerOpen != null) ? (containerOpen) : (containerHotBar);
		}
		else if (isInHotBar)
		{
			containerTo = (containerOpen != null) ? (containerOpen) : (containerPlayer);
		}
		else
		{
			containerTo = containerPlayer;
		}
		
		if (containerTo == null) return null;

		// When moving out of the player's own containers into an open one, the open container may
		// take over the transfer; the base hook declines, so the generic merge runs.
		if ((isInPlayerInv || isInHotBar) && containerOpen != null)
		{
			Boolean handled;
			UItemStack result = containerOpen.TransferStackInSlotFromPlayer(player, this, slotIndex, out handled);
			if (handled) return result;
		}
		
		// MergeItemStack shrinks itemStack in place; a partial merge still returns true and leaves
		// the rest in the slot.
		if (!containerTo.MergeItemStack(player, itemStack, 0, containerTo.SlotCount, false))
			return null;
		
		// A fully moved stack is left at size zero, so the slot is emptied; otherwise the slot is
		// told its stack changed.
		if (itemStack.StackSize == 0)
			slot.PutStack(null);
		else
			slot.OnSlotChanged();
		
		// Taking from a crafting output counts as a pickup, and the destination container's
		// OnCraftMatrixChanged runs with that slot's matrix.
		USlotCraftOutput slotCraftOutput = slot as USlotCraftOutput;
		if (slotCraftOutput != null)
		{
			slotCraftOutput.OnPickupFromSlot(player, null);
			containerTo.OnCraftMatrixChanged(slotCraftOutput.CraftMatrix);
		}
		
		return itemStackBeingShift;
	}

	/// <summary>
	/// Hook for containers that take shift-clicks from the player's inventory or hot bar
	/// themselves; setting handled to true skips the default merge in TransferStackInSlot.
	/// </summary>
	public virtual UItemStack TransferStackInSlotFromPlayer(UEntityPlayer player, UContainer container, Int32 slotIndex, out Boolean handled)
	{
		handled = false;
		return null;
	}
	
    /// <summary>
    /// Applies one click to a slot. Returns a clone of what the clicked slot held before a plain
    /// click, or of what a shift transfer moved, and null otherwise. Sends nothing to viewers
    /// itself.
    /// </summary>
    public virtual UItemStack SlotClick(Int32 slotIndex, Int32 argument, Int32 function, UEntityPlayer player)
    {
		UItemStack itemStackNew = null;
		Int64 quantity;

		if (player.Inventory == null) return null;

        if (function == FuncNone || function == FuncShiftToTargetInventory || function == FuncShiftHeldTypesToTargetInventory)
		{
			if (argument == ArgLeftClick || argument == ArgRightClick)
			{
				switch (slotIndex)
				{
					case SlotTrash:
						if (player.GetItemStack() == null) break;
						switch (argument) 
						{
							case ArgLeftClick:
								player.SetItemStack(null);
								break;
							case ArgRightClick:
								player.GetItemStack().SplitStack(1);
								if (player.GetItemStack().StackSize == 0) player.SetItemStack(null);
								break;
						}
						break;
					case SlotDrop:
						if (player.GetItemStack() == null) break;
						switch (argument) 
						{
							case ArgLeftClick:
								player.DropItemStack(player.GetItemStack());
								player.SetItemStack(null);
								break;
							case ArgRightClick:
								player.DropItemStack(player.GetItemStack().SplitStack(1));
								if (player.GetItemStack().StackSize == 0) player.SetItemStack(null);
								break;
						}
						break;
					case SlotRelease:
						if (player.GetItemStack() == null) break;
						if (!MergeItemStack(player, player.GetItemStack(), 0, SlotCount, false))
							player.DropItemStack(player.GetItemStack());
						player.SetItemStack(null);
						break;
					default:
						// Moves every slot holding the same item as the clicked one, and only
						// while something is held. A slot that still holds that item id after a
						// transfer is retried as a shift click.
						if (function == FuncShiftHeldTypesToTargetInventory)
						{
							if (player.HeldStack != null)
							{
								USlot slot2 = _inventorySlots[slotIndex];
								UItemStack itemStack = slot2.GetStack()?.Clone;
								
								if (itemStack != null)
								{
									for (Int32 i = 0; i < _inventorySlots.Count; ++i)
									{
										slot2 = _inventorySlots[i];
										
										if (slot2 != null)
										{
											UItemStack itemStack3 = slot2.GetStack();
											
											if (itemStack3 != null && itemStack3.IsItemEqual(itemStack) && slot2.CanTakeStack(player))
											{
												itemStack = TransferStackInSlot(player, i);
												
												if (itemStack != null)
												{
													UInt32 itemId = itemStack.ItemId;
													itemStackNew = itemStack.Clone;
													
													if (slot2.GetStack() != null && slot2.GetStack().ItemId == itemId)
														RetrySlotClick(i, argument, true, player);
												}
											}
										}
									}
								}
							}
						}
						else if (function == FuncShiftToTargetInventory)
						{
							// Single shift click; if part of the stack stayed behind with the same
							// item id, RetrySlotClick shifts again, recursing until
							// TransferStackInSlot returns null or the slot no longer holds that
							// item.
							USlot slot2 = _inventorySlots[slotIndex];
							if (slot2 == null || !slot2.CanTakeStack(player)) break;
							
							UItemStack itemStack = TransferStackInSlot(player, slotIndex);
							
							if (itemStack != null)
							{
								UInt32 itemId = itemStack.ItemId;
								itemStackNew = itemStack.Clone;
								
								if (slot2.GetStack() != null && slot2.GetStack().ItemId == itemId)
									RetrySlotClick(slotIndex, argument, true, player);
							}
						}
						else
						{
							if (slotIndex < 0) return null;
							
							USlot slot2 = _inventorySlots[slotIndex];
							if (slot2 == null) break;
							
							UItemStack itemStack = slot2.GetStack();
							UItemStack itemStack2 = player.GetItemStack();
							
							if (itemStack != null) itemStackNew = itemStack.Clone;
							
							// Empty slot: a left click places the whole held stack and a right
							// click one item, capped at the slot limit.
							if (itemStack == null)
							{
								if (itemStack2 != null && slot2.IsItemValid(player, itemStack2))
								{
									quantity = (argument == ArgLeftClick ? itemStack2.StackSize : 1);
									if (quantity > slot2.GetSlotStackLimit()) quantity = slot2.GetSlotStackLimit();
									
									slot2.PutStack(itemStack2.SplitStack(quantity));
									if (itemStack2.StackSize == 0) player.SetItemStack(null);
								}
							}
							else if (slot2.CanTakeStack(player))
							{
								if (itemStack2 == null)
								{
									// Empty hand: a left click takes all, a right click half
									// rounded up, so 5 items take 3 and leave 2.
									quantity = (argument == ArgLeftClick ? itemStack.StackSize : (itemStack.StackSize + 1) / 2);
									
									UItemStack itemStack3 = slot2.DecrStackSize(quantity);
									player.SetItemStack(itemStack3);
									
									if (itemStack.StackSize == 0) slot2.PutStack(null);
									
									slot2.OnPickupFromSlot(player, player.GetItemStack());
								}
								else
								{
									// The held item may handle the drop itself; this path returns
									// at once and skips OnSlotChanged below.
									if (itemStack2.HandlesStackDrop(player, slot2))
									{
										itemStack2 = itemStack2.StackDrop(player, slot2);
										player.SetItemStack(itemStack2);
										return null;
									}
									
									if (slot2.IsItemValid(player, itemStack2))
									{
										// Same item and tags: add to the slot, capped by the room
										// under the slot limit and under the max stack size.
										// Example: slot 60, held 10, both limits 64, left click:
										// 10 is cut to 4, the slot becomes 64 and 6 stay held.
										if (itemStack.IsItemEqual(itemStack2) && UItemStack.IsItemStackTagsEqual(itemStack, itemStack2))
										{
											quantity = (argument == ArgLeftClick ? itemStack2.StackSize : 1);
											
											if (quantity > slot2.GetSlotStackLimit() - itemStack.StackSize)
												quantity = slot2.GetSlotStackLimit() - itemStack.StackSize;
											
											if (quantity > itemStack2.MaxStackSize - itemStack.StackSize)
												quantity = itemStack2.MaxStackSize - itemStack.StackSize;
											
											itemStack2.SplitStack(quantity);
											if (itemStack2.StackSize == 0) player.SetItemStack(null);
											
											itemStack.StackSize += quantity;
										}
										else if (itemStack2.StackSize <= slot2.GetSlotStackLimit())
										{
											slot2.PutStack(itemStack2);
											player.SetItemStack(itemStack);
										}
									}
									else if (itemStack.ItemId == itemStack2.ItemId && itemStack2.MaxStackSize > 1 
										 && itemStack.Metadata == itemStack2.Metadata && UItemStack.IsItemStackTagsEqual(itemStack, itemStack2))
									{
										// Held stack not valid for this slot but a stackable match
										// in id, metadata and tags: the whole slot stack moves
										// into the hand, and only if it all fits under the max
										// stack size.
										quantity = itemStack.StackSize;
										
										if (quantity > 0 && quantity + itemStack2.StackSize <= itemStack2.MaxStackSize)
										{
											itemStack2.StackSize += quantity;
											itemStack = slot2.DecrStackSize(quantity);
											
											if (itemStack.StackSize == 0) slot2.PutStack(null);
											
											slot2.OnPickupFromSlot(player, player.GetItemStack());
										}
									}
								}
							}

							// Runs for every plain click that gets this far, whether or not
							// anything moved.
							slot2.OnSlotChanged();
						}
						break;
				}
			}
		}
		else if (function == FuncCreative && player.IsInventoryCreativeMode && slotIndex >= 0)
		{
			// Creative with an empty hand copies the slot's stack at full max size into the hand;
			// with a held stack, a copy goes into an empty slot and the hand keeps its stack.
			if (player.GetItemStack() == null)
			{
				USlot slot2 = _inventorySlots[slotIndex];
				if (slot2 == null || !slot2.GetHasStack()) return null;

				UItemStack itemStack = slot2.GetStack().Clone;
				itemStack.StackSize = itemStack.MaxStackSize;
				player.SetItemStack(itemStack);
			}
			else
			{
				USlot slot2 = _inventorySlots[slotIndex];
				if (slot2 == null || slot2.GetHasStack()) return null;

				slot2.PutStack(player.GetItemStack().Clone);
			}
		}
		else if ((function == FuncDropSlotStack || function == FuncTrashSlotStack) && slotIndex >= 0)
		{
			// Drop and trash both empty the whole slot; only drop first passes the slot's stack to
			// DropItemStack.
			USlot slot2 = _inventorySlots[slotIndex];
			if (slot2 == null || !slot2.GetHasStack() || !slot2.CanTakeStack(player)) return null;
			UItemStack itemStack = slot2.GetStack();
			if (itemStack == null) return null;
			
			switch (function)
			{
				case FuncDropSlotStack:
					player.DropItemStack(slot2.GetStack());
					itemStack = slot2.DecrStackSize(itemStack.StackSize);
					if (itemStack.StackSize == 0) slot2.PutStack(null);
					slot2.OnPickupFromSlot(player, player.GetItemStack());
					break;
				case FuncTrashSlotStack:
					itemStack = slot2.DecrStackSize(itemStack.StackSize);
					if (itemStack.StackSize == 0) slot2.PutStack(null);
					slot2.OnPickupFromSlot(player, player.GetItemStack());
					break;
			}
		}
		else if (function == FuncPickupXOfStack)
		{
			// Here the argument is an item count, and the slot must hold at least that many.
			if (slotIndex < 0 || slotIndex >= _inventorySlots.Count || argument <= 0) return null;
			
			USlot slot2 = _inventorySlots[slotIndex];
			if (slot2 == null || !slot2.CanTakeStack(player)) return null;

			UItemStack itemStack2 = player.GetItemStack();
			if (!slot2.GetHasStack()) return null;
			UItemStack itemStack = slot2.GetStack();
			if (itemStack.StackSize < argument) return null;
			
			if (itemStack2 == null)
			{
				quantity = argument;
				UItemStack itemStack3 = slot2.DecrStackSize(quantity);
				player.SetItemStack(itemStack3);
				
				if (itemStack.StackSize == 0) slot2.PutStack(null);
				
				slot2.OnPickupFromSlot(player, player.GetItemStack());
			}
			else if (slot2.IsItemValid(player, itemStack2))
			{
				// Holding the same item and tags: the taken part absorbs the held count and
				// becomes the new held stack, refused if the total would pass the max stack size.
				// Example: held 60, max 64, argument 5 gives 65 and is refused; argument 4 yields
				// a held stack of 64.
				if (!itemStack.IsItemEqual(itemStack2) 
					|| !UItemStack.IsItemStackTagsEqual(itemStack, itemStack2)) return null;
				
				UItemStack itemStack4 = player.GetItemStack();
				
				if (itemStack4.StackSize >= itemStack4.MaxStackSize) return null;
				quantity = Math.Min(argument, itemStack4.MaxStackSize);
				
				if (itemStack4.StackSize + quantity > itemStack4.MaxStackSize) return null;
				
				UItemStack itemStack3 = slot2.DecrStackSize(quantity);
				itemStack3.StackSize = itemStack3.StackSize + player.GetItemStack().StackSize;
				player.SetItemStack(itemStack3);
				player.ItemStackChanged();
				
				if (itemStack.StackSize == 0) slot2.PutStack(null);
				
				slot2.OnPickupFromSlot(player, player.GetItemStack());
			}
		}
		else if (function == FuncDropXOfStack)
		{
			// Here the argument is the number of held items to put into the slot.
			if (slotIndex < 0 || slotIndex >= _inventorySlots.Count || argument <= 0) return null;
			
			USlot slot2 = _inventorySlots[slotIndex];
			if (slot2 == null || !slot2.CanTakeStack(player)) return null;
			UItemStack itemStack = player.GetItemStack();
			
			if (slot2.GetHasStack())
			{
				if (itemStack == null) return null;
				UItemStack itemStack2 = slot2.GetStack();
				
				// Occupied slot: only a stackable match with equal id, metadata and tags, and only
				// if the whole count fits and is held. Example: slot 10, held 8, max 16, argument
				// 5 leaves 15 in the slot and 3 in hand.
				if (itemStack2.ItemId != itemStack.ItemId || itemStack.MaxStackSize <= 1 
					|| itemStack2.Metadata != itemStack.Metadata || !UItemStack.IsItemStackTagsEqual(itemStack2, itemStack)) return null;
				
				quantity = argument;
				
				if (quantity <= 0 || quantity + itemStack2.StackSize > itemStack2.MaxStackSize || quantity > itemStack.StackSize) return null;
				
				itemStack.StackSize -= quantity;
				itemStack2.StackSize += quantity;
				slot2.PutStack(itemStack2);
				if (itemStack.StackSize == 0) player.SetItemStack(null);
			}
			else
			{
				// Empty slot: the count is first capped at the slot limit, then refused if it is
				// more than is held.
				if (itemStack == null) return null;
				if (!slot2.IsItemValid(player, itemStack)) return null;
				quantity = argument;
				if (quantity > slot2.GetSlotStackLimit()) quantity = slot2.GetSlotStackLimit();
				if (quantity > itemStack.StackSize) return null;
				
				slot2.PutStack(itemStack.SplitStack(quantity));
				if (itemStack.StackSize == 0) player.SetItemStack(null);
			}
		}
		
		return itemStackNew;
    }
	
	/// <summary>
	/// Maps the flag to a shift click or a plain click and reruns SlotClick, discarding its result.
	/// </summary>
	public virtual void RetrySlotClick(Int32 slotIndex, Int32 argument, Boolean function, UEntityPlayer player)
	{
		SlotClick(slotIndex, argument, function ? FuncShiftToTargetInventory : FuncNone, player);
	}
	
	/// <summary>
	/// These overloads fill in the rest of the range, ending at SlotCount, front to back.
	/// </summary>
	public virtual Boolean MergeItemStack(UEntityPlayer player, UItemStack stack) { return MergeItemStack(player, stack, 0, SlotCount, false); }
	
	public virtual Boolean MergeItemStack(UEntityPlayer player, UItemStack stack, Int32 start) { return MergeItemStack(player, stack, start, SlotCount, false); }
	
	public virtual Boolean MergeItemStack(UEntityPlayer player, UItemStack stack, Int32 start, Int32 length) { return MergeItemStack(player, stack, start, length, false); }

	/// <summary>
	/// Moves stack into slots from start up to but not including length, which acts as an end
	/// index, or backwards when startFromEnd. It first tops up existing stacks with the same id,
	/// metadata and tags, then places a clone of the whole remainder in the first empty slot that
	/// accepts it. Shrinks stack in place and returns true if anything moved, even in part.
	/// </summary>
	public virtual Boolean MergeItemStack(UEntityPlayer player, UItemStack stack, Int32 start, Int32 length, Boolean startFromEnd)
	{
		Boolean result = false;
		Int32 currentIndex = start;
		
		if (startFromEnd) currentIndex = length - 1;
		
		if (stack.IsStackable)
		{
			for (; stack.StackSize > 0 && (!startFromEnd && currentIndex < length || startFromEnd && currentIndex >= start); currentIndex = startFromEnd ? currentIndex - 1 : currentIndex + 1)
			{
				USlot slot = _inventorySlots[currentIndex];

				if (slot != null)
				{
					UItemStack slotStack = slot.GetStack();

					if (slotStack != null && slotStack.ItemId == stack.ItemId && 
						stack.Metadata == slotStack.Metadata && UItemStack.IsItemStackTagsEqual(stack, slotStack))
					{
						// Example: max 64, slot 50, incoming 20: 70 does not fit, so 14 move, the
						// slot becomes 64 and the stack keeps 6 for later slots.
						Int64 size = (slotStack.StackSize + stack.StackSize);
						
						if (size <= stack.MaxStackSize)
						{
							stack.StackSize = 0;
							slotStack.StackSize = size;
							slot.OnSlotChanged();
							result = true;
						}
						else if (slotStack.StackSize < stack.MaxStackSize)
						{
							stack.StackSize -= stack.MaxStackSize - slotStack.StackSize;
							slotStack.StackSize = stack.MaxStackSize;
							slot.OnSlotChanged();
							result = true;
						}
					}
				}
			}
		}
		
		if (stack.StackSize > 0)
		{
			// The second pass looks only at empty slots, and the remainder is never split across
			// several of them.
			currentIndex = startFromEnd ? length - 1 : start;
			
			while ((!startFromEnd && currentIndex < length || startFromEnd && currentIndex >= start) && stack.StackSize > 0)
			{
				USlot slot = _inventorySlots[currentIndex];
				UItemStack slotStack = slot.GetStack();
				
				if (slotStack == null)
				{
					// The clone is checked with IsItemValid and stored only if accepted; stack is
					// then zeroed so the caller sees that everything moved.
					slotStack = stack.Clone;
					
					if (slot.IsItemValid(player, slotStack))
					{
						slot.PutStack(slotStack);
						slot.OnSlotChanged();
						stack.StackSize = 0;
						result = true;
						break;
					}
				}
				
				currentIndex = startFromEnd ? currentIndex - 1 : currentIndex + 1;
			}
		}
		
		return result;
	}

	public virtual void OnCraftMatrixChanged(IInventory inventory) { }
	
	public virtual void GuiReadPacket(IGame game, UEntityPlayer player, NbtTagCompound nbt) { }
	
	/// <summary>
	/// On a client the NBT goes to the server as one packet; on a server one packet is built for
	/// each viewing player's client. Any other side sends nothing.
	/// </summary>
	public virtual void GuiSendPacket(NbtTagCompound nbt)
	{
		switch (Game.Side)
		{
			case USide.Client:
				var client = Game.Client;
				client.SendPacket(UGameClientPackets.CreatePacketGuiUpdate(client, nbt));
				break;

			case USide.Server:
				var server = Game.Server;
				foreach (UEntityPlayer player in _playerList.Values)
				{
					var client2 = player.Client;
					server.ClientSendPacket(client2, UGameServerPackets.CreatePacketGuiUpdate(client2, nbt));
				}
				break;
		}
	}
	
	/// <summary>
	/// GUI hooks for subclasses; the base class supplies no widgets, title or custom drawing.
	/// </summary>
	public virtual USafeDictionary<String, IWidgit> GuiGetWidgits(IWidgit parent, Rectangle bodyRect) { return null; }
	
	public virtual String GuiTitleName() { return null; }
	
	public virtual Boolean GuiHideHeaderTools() { return false; }
	
	public virtual Int32 GuiGetExtraSpace() { return 0; }

	public virtual Boolean GuiDrawHeader(Graphics g, Rectangle rect) { return false; }
	
	public virtual void GuiDrawBody(Graphics g, Rectangle rect) { }
	
	public virtual Boolean GuiHasSlotOverride(Int32 slotIndex) { return false; }
	
	public virtual USlot GuiGetSlotOverride(Int32 slotIndex) { return null; }

	/// <summary>
	/// Signature for OnUpdate handlers.
	/// </summary>
	public delegate void UUpdateHandler();
}
