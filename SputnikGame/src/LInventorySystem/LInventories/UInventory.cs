/*
 * Holds a fixed array of item-stack slots, where null means an empty slot, and offers slot access,
 * stack-merging insertion, lookups by item id and NBT save and load. The indexer, GetStack and
 * SetStack check bounds through IsSlotValid, while DecrStackSize indexes Items directly. Clear,
 * SetStack, PutStack and ReadFromNbt mark the inventory dirty through the overridable
 * OnInventoryChange, whereas EnforceSize sets Changed itself. WriteToNbt writes one compound per
 * slot, empty for an empty slot, so ReadFromNbt can put stacks back in the same positions.
 */
using Sputnik.LGenerics;
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using SputnikGame.LInterfaces;
using System.Linq;

namespace SputnikGame.LInventorySystem.LInventories
{
	public class UInventory : IInventory, IUNbtSerializable
	{
		/// <summary>
		/// Slot array. EnforceSize replaces it, and so does ReadFromNbt when not keeping size, so
		/// an array reference taken earlier stops tracking the inventory.
		/// </summary>
		public UItemStack[] Items;
		public int Size => Items.Length;

		/// <summary>
		/// Scans every slot on each call, so 3 filled slots out of 9 gives 3.
		/// </summary>
		public int Used => Items.Count(c => c != null);
		
		/// <summary>
		/// Only defaulted and persisted here. PutStack checks each existing stack's own
		/// MaxStackSize, not this value.
		/// </summary>
		public long MaxStackSize
		{
			get; 
			set;
		}
		
		public bool Changed
		{
			get; 
			set;
		}

		/// <summary>
		/// Goes through GetStack and SetStack, so an invalid key reads null and a write to it is
		/// ignored.
		/// </summary>
		public UItemStack this[int key]
		{
			get{return GetStack(key);}
			set{SetStack(key,value);}
		}

		public UInventory()
		{
			Items = new UItemStack[0];
			Changed = false;
			MaxStackSize = UGameConstants.DefaultInventorySlotSize;
		}
        public UInventory(int size)
        {
            Items = new UItemStack[size];
            for (int i = 0; i < Size; i++)
            {
				Items[i] = null;
            }
            Changed = false;
			MaxStackSize = UGameConstants.DefaultInventorySlotSize;
		}
        /// <summary>
        /// Keeps the given array itself rather than a copy, so Size is its length and writes
        /// through either reference are shared. Changed keeps its default of false.
        /// </summary>
        public UInventory(UItemStack[] predefine)
        {
            Items = predefine;
			MaxStackSize = UGameConstants.DefaultInventorySlotSize;
		}
        public virtual bool IsSlotValid(int slot)
		{
			return slot >= 0 && slot < Size;
		}
		public virtual bool CanExtractFrom(int slot)
		{
			return IsSlotValid(slot);
		}
		public virtual bool CanInsertInto(int slot, UItemStack stack)
		{
			return IsSlotValid(slot);
		}
		/// <summary>
		/// Keeps the overlapping prefix of slots. Shrinking from 4 to 2 keeps slots 0 and 1 and
		/// drops 2 and 3, while growing from 2 to 4 copies 0 and 1 and leaves 2 and 3 empty.
		/// </summary>
		public virtual void EnforceSize(int size)
		{
			if (Size == size) return;
            var old = Items;
			
			Items = new UItemStack[size];
			for (int i = 0; i < Size; i++)
			{
				Items[i] = null;
			}
            for (int i = 0; i < Size && i < old.Length; i++)
			{
				Items[i] = old[i];
			}
            Changed = true;
        }

		public virtual void Clear()
		{
            for (int i = 0; i < Size; i++)
            {
                Items[i] = null;
            }
            OnInventoryChange();
		}
		public virtual void SetStack(int slot, UItemStack stack)
		{
			if (!IsSlotValid(slot)) return;
			Items[slot] = stack;
			OnInventoryChange();
		}
		public virtual UItemStack GetStack(int slot)
		{
			if (!IsSlotValid(slot)) return null;
			return Items[slot];
		}

		/// <summary>
		/// Returns the non-null stacks packed together in slot order, so slots 0, 2 and 5 filled
		/// give a 3-element array without their slot positions.
		/// </summary>
		public virtual UItemStack[] GetItems()
		{
            var lst = new USafeList<UItemStack>();
            for (int i = 0; i < Size; i++)
			{
				UItemStack itm = Items[i];
				if (itm != null)
                {
                    lst.Add(itm);
                }
			}
			var payload = lst.Content;
			lst.Clear();
			return payload;
		}
		
		/// <summary>
		/// The first pass merges into the first stackable stack with an equal item and equal tags
		/// whose combined size fits that stack's MaxStackSize, e.g. 30 + 20 with a maximum of 64
		/// gives 50. The incoming stack object is left unchanged and not stored. Failing that, the
		/// second pass stores the object itself in the first empty slot. False means nothing
		/// changed.
		/// </summary>
		public virtual bool PutStack(UItemStack stack)
        {
            for (int j = 0; j < Size; j++)
            {
				UItemStack existing = Items[j];

                if (existing != null && existing.IsStackable && existing.IsItemEqual(stack) &&
                    UItemStack.IsItemStackTagsEqual(existing, stack) && existing.StackSize + stack.StackSize <= existing.MaxStackSize)
                {
                    existing.StackSize += stack.StackSize;
					OnInventoryChange();
                    return true;
                }
            }
            for (int j = 0; j < Size; j++)
            {
                if (Items[j] == null)
                {
                    Items[j] = stack;
					OnInventoryChange();
                    return true;
                }
            }
			return false;
		}

		public virtual UItemStack FindItem(ulong itemId)
		{
			for (int i = 0; i < Size; i++)
			{
				UItemStack itm = Items[i];
				if (itm != null && itm.ItemId == itemId)
				{
					return itm;
				}
			}
			return null;
		}
        public virtual UItemStack FindItem(ulong itemId, long metadata)
        {
            for (int i = 0; i < Size; i++)
            {
                UItemStack itm = Items[i];
                if (itm != null && itm.ItemId == itemId && itm.Metadata == metadata)
                {
                    return itm;
                }
            }
            return null;
        }

		public virtual UItemStack[] FindItems(ulong itemId)
		{
			var lst = new USafeList<UItemStack>();

			for (int i = 0; i < Size; i++)
			{
				UItemStack itm = Items[i];
				if (itm != null && itm.ItemId == itemId)
				{
					lst.Add(itm);
				}
			}
			var content = lst.Content;
			lst.Clear();
			return content;
        }
        public UItemStack[] FindItems(ulong itemId, long metadata)
        {
            var lst = new USafeList<UItemStack>();

            for (int i = 0; i < Size; i++)
            {
                UItemStack itm = Items[i];
                if (itm != null && itm.ItemId == itemId && itm.Metadata == metadata)
                {
                    lst.Add(itm);
                }
            }
            var content = lst.Content;
            lst.Clear();
            return content;
        }

        /// <summary>
        /// The slot must be in range because Items is indexed directly. A request at least as large
        /// as the stack removes and returns the whole stack, e.g. asking 10 of 10. Otherwise
        /// SplitStack takes the amount, and the slot is emptied only if its remainder reaches zero
        /// or less.
        /// </summary>
        public virtual UItemStack DecrStackSize(int slot, long size)
        {
			if (Items[slot] == null) return null;
			if (Items[slot].StackSize <= size)
			{
				UItemStack removed = Items[slot];
				Items[slot] = null;
				return removed;
			}
			UItemStack split = Items[slot].SplitStack(size);
			if (Items[slot].StackSize <= 0L)
			{
				Items[slot] = null;
			}
			return split;
		}
		public virtual void WriteToNbt(NbtTagCompound nbt)
		{
			nbt.SetLong("MaxStackSize", MaxStackSize);
			nbt.SetInt("Size",Size);
			var list = new NbtTagList();
			for (int i = 0; i < Size; ++i)
			{
                var tag = new NbtTagCompound();
                // An empty slot still gets an empty compound appended, which keeps list indexes
                // equal to slot indexes.
                if (Items[i] != null)
                {
                    UItemStack stack = Items[i];
                    if (stack != null)
                    {
                        stack.WriteToNbt(tag);
                    }
                }
				list.AppendTag(tag);
			}
			nbt.SetTag("Items", list);
		}
		public virtual void ReadFromNbt(NbtTagCompound nbt)
        {
            ReadFromNbt(nbt, false);
        }
        public virtual void ReadFromNbt(NbtTagCompound nbt, bool keepSize)
        {
			
            // A non-positive stored value, such as 0, falls back to the default.
            MaxStackSize = nbt.GetLong("MaxStackSize");
			if (MaxStackSize <= 0) 
			{
				MaxStackSize = UGameConstants.DefaultInventorySlotSize;
			}
			// With keepSize the current Size is kept: list entries past it are ignored and missing
			// ones leave slots empty.
			if (!keepSize)
            {
                int newSize = nbt.GetInt("Size");
                Items = new UItemStack[newSize];
            }
            else
            {
                Clear();
            }
            var list = nbt.GetTagList("Items");
			for (int i = 0; i < Size; ++i)
			{
				Items[i] = null;
				if (list.IsValidId(i))
				{
					var tag = list.TagAt(i) as NbtTagCompound;
					// Empty compounds, as written for empty slots, are read back as null slots.
					if (tag != null && tag.TagCount() > 0)
					{
						UItemStack stack = UItemStack.FromNbt(tag);
						if (stack != null)
						{
							// Clamp invalid stack sizes to zero
							if (stack.StackSize <= 0) 
							{
								stack.StackSize = 0;
							}
							Items[i] = stack;
						}
					}
				}
			}
            OnInventoryChange();
		}
		public virtual void OnInventoryChange()
		{
			Changed = true;
		}
    }
}
