/*
 * Presents part of a parent inventory as an inventory of its own: each local slot is turned into a
 * parent slot, and reads, writes and permission checks are passed on to the parent, which holds
 * all the stacks. A contiguous slice uses an offset and a length, while a sided view uses an
 * explicit slot list tied to a direction. ResolveSlot does the slot translation and returns -1 for
 * an out-of-range slot. Accessors turn that -1 into null, false or no action.
 */
using System.Linq;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;

namespace SputnikGame.LInventorySystem.LInventories;

public class UInventorySub : IInventory
{
    /// <summary>
    /// Behaves like GetStack and SetStack: a slot outside the view reads as null, and writes to it
    /// are dropped without any notice.
    /// </summary>
    public UItemStack this[int slot]
    {
        get
        {
            slot = ResolveSlot(slot);
            return slot == -1 ? null : _parent[slot + _start];
        }
        set
        {
            slot = ResolveSlot(slot);
            if (slot == -1)
            {
                return;
            }

            _parent[slot + _start] = value;
        }
    }

    /// <summary>
    /// Size comes from the slot list, which both constructors set.
    /// </summary>
    public int Size => _invSlots.Length;

    /// <summary>
    /// Counts occupied parent slots over the listed slots. For example, with offset 4 and length 3,
    /// stacks at parent slots 4 and 6 give 2.
    /// </summary>
    public int Used
    {
        get
        {
            var used = 0;
            for (var i = 0; i < _invSlots.Length; i++)
            {
                if (_parent.GetStack(_invSlots[i] + _start) is not null)
                {
                    used++;
                }
            }

            return used;
        }
    }

    public long MaxStackSize => _parent.MaxStackSize;

    public UInventorySub(IInventory inv, int offset, int length)
    {
        _parent = inv;
        _start = offset;
        _sidedInv = false;
        _invSide = UDirection.Unknown;
        // The slot list holds local indices, which _start turns into parent indices.
        _invSlots = Enumerable.Range(0, length).ToArray();
        _invSlotsMap = UInventoryUtils.GetSlots(offset, length);
    }

    /// <summary>
    /// _start stays at 0 here, so each entry of slots is used directly as a parent index. _invSlots
    /// holds the caller's array itself, so later changes to that array change the slots that Clear,
    /// Used and PutStack touch.
    /// </summary>
    public UInventorySub(IInventory inv, int[] slots, UDirection side)
    {
        _parent = inv;
        _sidedInv = true;
        _invSide = side;
        _invSlots = slots;
        _invSlotsMap = new int[_invSlots.Length];

        for (var i = 0; i < _invSlots.Length; i++)
        {
            _invSlotsMap[i] = _invSlots[i];
        }
    }

    /// <summary>
    /// Contiguous view with offset 4 and length 3: local 2 stays 2, and callers add _start to reach
    /// parent 6, while local 3 gives -1. Sided view with slots {7, 9}: local 1 gives 9, and local 2
    /// gives -1.
    /// </summary>
    private int ResolveSlot(int slot)
    {
        if (!_sidedInv)
        {
            return slot < 0 || slot >= _invSlots.Length ? -1 : slot;
        }

        return slot < 0 || slot >= _invSlotsMap.Length ? -1 : _invSlotsMap[slot];
    }

    public void Clear()
    {
        // Walks the slot list directly rather than going through ResolveSlot, so every listed slot
        // is cleared. No change notification is raised here.
        foreach (var t1 in _invSlots)
        {
            _parent.SetStack(t1 + _start, null);
        }
    }

    public void OnInventoryChange()
    {
        _parent.OnInventoryChange();
    }

    public UItemStack DecrStackSize(int slot, long size)
    {
        slot = ResolveSlot(slot);
        return slot == -1 ? null : _parent.DecrStackSize(slot + _start, size);
    }

    public void SetStack(int slot, UItemStack stack)
    {
        slot = ResolveSlot(slot);
        if (slot == -1)
        {
            return;
        }

        _parent.SetStack(slot + _start, stack);
    }

    public UItemStack GetStack(int slot)
    {
        slot = ResolveSlot(slot);
        return slot == -1 ? null : _parent.GetStack(slot + _start);
    }

    public bool IsSlotValid(int slot)
    {
        return ResolveSlot(slot) != -1;
    }

    /// <summary>
    /// The first pass merges only when the whole incoming stack fits. A slot holding 60 of a
    /// maximum of 64 is skipped for 10 more, and that stack goes to an empty slot instead. A merge
    /// grows the slot's stack in place and leaves the incoming stack unchanged. Returns false with
    /// nothing stored when neither pass finds room.
    /// </summary>
    public bool PutStack(UItemStack stack)
    {
        for (var i = 0; i < _invSlots.Length; i++)
        {
            var stackInSlot = _parent.GetStack(_invSlots[i] + _start);
            if (stackInSlot != null && stackInSlot.IsStackable && stackInSlot.IsItemEqual(stack) &&
                UItemStack.IsItemStackTagsEqual(stackInSlot, stack) &&
                stackInSlot.StackSize + stack.StackSize <= stackInSlot.MaxStackSize)
            {
                stackInSlot.StackSize += stack.StackSize;
                OnInventoryChange();
                return true;
            }
        }

        for (var i = 0; i < _invSlots.Length; i++)
        {
            if (_parent.GetStack(_invSlots[i] + _start) == null)
            {
                _parent.SetStack(_invSlots[i] + _start, stack);
                OnInventoryChange();
                return true;
            }
        }

        return false;
    }

    public bool CanExtractFrom(int slot)
    {
        slot = ResolveSlot(slot);
        return slot != -1 && _parent.CanExtractFrom(slot + _start);
    }

    public bool CanInsertInto(int slot, UItemStack stack)
    {
        slot = ResolveSlot(slot);
        return slot != -1 && _parent.CanInsertInto(slot + _start, stack);
    }

    public UItemStack FindItem(ulong itemId)
    {
        return null;
    }

    public UItemStack FindItem(ulong itemId, long metadata)
    {
        return null;
    }

    public UItemStack[] FindItems(ulong itemId)
    {
        return null;
    }

    public UItemStack[] FindItems(ulong itemId, long metadata)
    {
        return null;
    }

    private readonly IInventory _parent;
    private readonly int _start;
    private readonly bool _sidedInv;
    private readonly UDirection _invSide;
    private readonly int[] _invSlots;
    private readonly int[] _invSlotsMap;
}
