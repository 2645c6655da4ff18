/*
 * Exposes a fixed-length window of a parent inventory that starts at an index. Each slot call is
 * forwarded with that index added, and the linked container is told its craft matrix changed after
 * each modifying call. Slot numbers are not range-checked here; any key is passed on as key plus
 * the start index. The find methods search the whole parent.
 */
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LInterfaces;

namespace SputnikGame.LInventorySystem.LInventories;

public class UInventorySubUpdate : IInventory
{
    public int Size { get; }

    public int Used { get; }

    public long MaxStackSize => _parent.MaxStackSize;

    public UItemStack this[int key]
    {
        get => _parent[key + _start];
        set => _parent[key + _start] = value;
    }

    public UInventorySubUpdate(UContainer con, IInventory inv, int index, int length)
    {
        _linked = con;
        _parent = inv;
        _start = index;
        Size = length;

        Used = 0;
    }

    /// <summary>
    /// Notifies the container first and then the parent.
    /// </summary>
    public void OnInventoryChange()
    {
        _linked.OnCraftMatrixChanged(this);
        _parent.OnInventoryChange();
    }

    public UItemStack DecrStackSize(int slot, long size)
    {
        // Notifies the container only when a stack was actually removed.
        var stackInSlot = _parent.DecrStackSize(slot + _start, size);
        if (stackInSlot != null)
        {
            _linked.OnCraftMatrixChanged(this);
        }

        return stackInSlot;
    }

    public void SetStack(int slot, UItemStack stack)
    {
        _parent.SetStack(slot + _start, stack);
        _linked.OnCraftMatrixChanged(this);
    }

    public UItemStack GetStack(int slot)
    {
        return _parent.GetStack(slot + _start);
    }

    public void Clear()
    {
        // This clears only the slots in this slice.
        for (var i = 0; i < Size; i++)
        {
            _parent.SetStack(i + _start, null);
        }
        // Raises one notification after all slots are cleared, because the parent SetStack calls
        // above do not notify the container.
        _linked.OnCraftMatrixChanged(this);
    }

    public bool IsSlotValid(int slot)
    {
        return _parent.IsSlotValid(slot + _start);
    }

    public bool PutStack(UItemStack stack)
    {
        // Placement is chosen by the parent over all of its slots, and the container is notified
        // whether or not the stack was stored.
        var success = _parent.PutStack(stack);
        _linked.OnCraftMatrixChanged(this);
        return success;
    }

    public bool CanExtractFrom(int slot)
    {
        return _parent.CanExtractFrom(slot + _start);
    }

    public bool CanInsertInto(int slot, UItemStack stack)
    {
        return _parent.CanInsertInto(slot + _start, stack);
    }

    public UItemStack FindItem(ulong itemId)
    {
        return _parent.FindItem(itemId);
    }

    public UItemStack FindItem(ulong itemId, long metadata)
    {
        return _parent.FindItem(itemId, metadata);
    }

    public UItemStack[] FindItems(ulong itemId)
    {
        return _parent.FindItems(itemId);
    }

    public UItemStack[] FindItems(ulong itemId, long metadata)
    {
        return _parent.FindItems(itemId, metadata);
    }

    private readonly int _start;
    private readonly IInventory _parent;
    private readonly UContainer _linked;
}
