/*
 * Static helpers that read and change an LInterfaces.IInventory through its Size, GetStack,
 * SetStack, indexer, DecrStackSize and MaxStackSize members. The counting, searching and emptiness
 * checks only read slots. PushStack, MergeToInventory, AddToInventory, ClearInventory and the
 * collect methods write back through SetStack or DecrStackSize, and MergeToInventory and
 * AddToInventory also shrink the caller's stack as they place items. AddToInventory runs
 * MergeToInventory first and only then fills empty slots. The collect methods use CompareItem to
 * decide which slots match. Range overloads take a start and a count, but the loops also stop at
 * inv.Size, so a count that runs past the end is cut off there.
 */
using System;
using System.Linq;

namespace SputnikGame.LInventorySystem {
    public static class UInventoryUtils {
        /// <summary>
        /// Totals the item count over every slot. Null slots and stacks with zero or negative
        /// StackSize add nothing, so the result is never negative.
        /// </summary>
        public static long GetStackSize(LInterfaces.IInventory inv) {
            long size = 0;
            for (int n = 0; n < inv.Size; n++) {
                UItemStack stack = inv.GetStack(n);
                if (stack == null) continue;
                if (stack.StackSize > 0) {
                    size += stack.StackSize;
                }
            }
            return size;
        }

        /// <summary>
        /// Same total as the overload above, but only slots whose stack IsItemEqual to the given
        /// one are counted. Tags are not compared here.
        /// </summary>
        public static long GetStackSize(LInterfaces.IInventory inv, UItemStack stack) {
            long size = 0;
            for (int n = 0; n < inv.Size; n++) {
                UItemStack stack_ = inv.GetStack(n);
                if (stack_ == null) continue;
                if (stack_.StackSize > 0 && stack_.IsItemEqual(stack)) {
                    size += stack_.StackSize;
                }
            }
            return size;
        }

        /// <summary>
        /// Sums only the positive sizes in the array. Enumerable.Sum over long values throws
        /// OverflowException if the total does not fit.
        /// </summary>
        public static long GetStackSize(UItemStack[] stacks) {
            long val = stacks.Where(sd => sd.StackSize > 0).Sum(sd => sd.StackSize);
            if (val < 0)
                val = 0;
            return val;
        }

        /// <summary>
        /// Only a null slot counts as empty; a slot holding a zero-size stack is skipped. Returns
        /// -1 when every slot is occupied.
        /// </summary>
        public static int GetFirstEmptySlot(LInterfaces.IInventory inv) {
            for (int i = 0; i < inv.Size; i++) {
                if (inv.GetStack(i) == null)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Follows the same slot order and conditions as PushStack, so a true result here means
        /// PushStack would succeed on the same inventory state. The merge test reads as existing +
        /// incoming &lt;= incoming MaxStackSize. For example, with a max of 64 and 10 incoming, a
        /// slot holding 54 passes and a slot holding 55 does not. The inventory's own MaxStackSize
        /// is not consulted.
        /// </summary>
        public static bool HasRoomFor(LInterfaces.IInventory inv, UItemStack stack) {
            if (stack == null) return false;
            for (int i = 0; i < inv.Size; i++) {
                UItemStack des = inv.GetStack(i);
                if (des == null)
                    return true;
                if (des.IsStackable && des.IsItemEqual(stack) && UItemStack.IsItemStackTagsEqual(des, stack) && des.StackSize <= (stack.MaxStackSize - stack.StackSize))
                    return true;
            }
            return false;
        }

        public static bool IsEmpty(LInterfaces.IInventory inv) {
            return IsEmpty(inv, 0, inv.Size);
        }
        /// <summary>
        /// Passing inv.Size as the count is enough to reach the end, because the loop in the
        /// three-argument overload also stops at inv.Size.
        /// </summary>
        public static bool IsEmpty(LInterfaces.IInventory inv, int start) {
            return IsEmpty(inv, start, inv.Size);
        }
        /// <summary>
        /// Null slots and zero-size stacks both count as empty. Any non-zero size, negative ones
        /// included, makes the range non-empty.
        /// </summary>
        public static bool IsEmpty(LInterfaces.IInventory inv, int start, int count) {
            for (int i = start; i < start + count && i < inv.Size; i++) {
                UItemStack stack = inv.GetStack(i);
                if (stack == null) continue;
                if (stack.StackSize != 0)
                    return false;
            }
            return true;
        }

        public static bool EmptyInventory(LInterfaces.IInventory inv) {
            return EmptyInventory(inv, 0, inv.Size);
        }
        public static bool EmptyInventory(LInterfaces.IInventory inv, int start) {
            return EmptyInventory(inv, start, inv.Size);
        }
        /// <summary>
        /// Runs the same read-only test as IsEmpty and changes no slots.
        /// </summary>
        public static bool EmptyInventory(LInterfaces.IInventory inv, int start, int count) {
            for (int i = start; i < start + count && i < inv.Size; i++) {
                UItemStack stack = inv.GetStack(i);
                if (stack == null) continue;
                if (stack.StackSize != 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Acts on the first slot that is either null or holds a compatible stack with room,
        /// whichever comes first. An earlier empty slot therefore wins over a later stack the item
        /// could have merged into. The caller's stack is never resized.
        /// </summary>
        public static bool PushStack(LInterfaces.IInventory inv, UItemStack stack) {
            if (stack == null)
                return false;

            for (int i = 0; i < inv.Size; i++) {
                UItemStack stk = inv.GetStack(i);
                // The empty slot receives stack.Clone rather than the caller's object.
                if (stk == null) {
                    stk = stack.Clone;
                    inv.SetStack(i, stk);
                    return true;
                }
                else {
                    // Takes the whole incoming amount or nothing. The room check uses the incoming
                    // stack's MaxStackSize, not inv.MaxStackSize.
                    if (stk.IsStackable && stk.IsItemEqual(stack) && UItemStack.IsItemStackTagsEqual(stk, stack) && stk.StackSize <= (stack.MaxStackSize - stack.StackSize)) {
                        stk.StackSize += stack.StackSize;
                        inv.SetStack(i, stk);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The overloads that omit start or count fill in 0 and inv.Size, and those that omit
        /// testOnly pass false.
        /// </summary>
        public static bool AddToInventory(LInterfaces.IInventory inv, UItemStack stack) {
            return AddToInventory(inv, stack, 0, inv.Size, false);
        }
        public static bool AddToInventory(LInterfaces.IInventory inv, UItemStack stack, bool testOnly) {
            return AddToInventory(inv, stack, 0, inv.Size, testOnly);
        }
        public static bool AddToInventory(LInterfaces.IInventory inv, UItemStack stack, int start) {
            return AddToInventory(inv, stack, start, inv.Size, false);
        }
        public static bool AddToInventory(LInterfaces.IInventory inv, UItemStack stack, int start, bool testOnly) {
            return AddToInventory(inv, stack, start, inv.Size, testOnly);
        }
        public static bool AddToInventory(LInterfaces.IInventory inv, UItemStack stack, int start, int count) {
            return AddToInventory(inv, stack, start, count, false);
        }
        /// <summary>
        /// In test mode this defers entirely to MergeToInventory, which returns true as soon as it
        /// finds one empty slot or one compatible stack with room. A true result therefore does not
        /// promise that the whole stack fits.
        /// </summary>
        public static bool AddToInventory(LInterfaces.IInventory inv, UItemStack stack, int start, int count, bool testOnly) {
            if (UInventoryUtils.MergeToInventory(inv, stack, start, count, testOnly))
                return true;
            else if (testOnly) return false;
            else {
                // This loop is reached with whatever MergeToInventory left in the stack, and it
                // only looks at null slots. For example, 150 items with a limit of 64 go 64 into
                // one empty slot, then 64 into the next, and the caller's stack object itself
                // takes the final 22.
                for (int i = start; i < start + count && i < inv.Size; i++) {
                    if (inv.GetStack(i) == null) {
                        // The smaller of the item's and the inventory's limit caps each slot.
                        long max = Math.Min(stack.MaxStackSize, inv.MaxStackSize);
                        if (max >= stack.StackSize) {
                            inv.SetStack(i, stack);
                            return true;
                        }
                        else {
                            // SplitStack takes off the smaller of the item's and the inventory's limit
                            // and shrinks the caller's stack. The loop keeps filling empty slots, and
                            // if it returns false part of the stack may already have been placed.
                            inv.SetStack(i, stack.SplitStack(max));
                        }
                    }
                }
                return false;
            }
        }

        public static bool MergeToInventory(LInterfaces.IInventory inv, UItemStack stack) {
            return MergeToInventory(inv, stack, 0, inv.Size, false);
        }
        public static bool MergeToInventory(LInterfaces.IInventory inv, UItemStack stack, bool testOnly) {
            return MergeToInventory(inv, stack, 0, inv.Size, testOnly);
        }
        public static bool MergeToInventory(LInterfaces.IInventory inv, UItemStack stack, int start) {
            return MergeToInventory(inv, stack, start, inv.Size, false);
        }
        public static bool MergeToInventory(LInterfaces.IInventory inv, UItemStack stack, int start, bool testOnly) {
            return MergeToInventory(inv, stack, start, inv.Size, testOnly);
        }
        public static bool MergeToInventory(LInterfaces.IInventory inv, UItemStack stack, int start, int count) {
            return MergeToInventory(inv, stack, start, count, false);
        }
        /// <summary>
        /// Without testOnly, this tops up compatible stacks in slot order and moves items out of
        /// the caller's stack. It returns true only once that stack reaches zero, so a false result
        /// can still mean some items were moved. Null slots are skipped unless testOnly is set. For
        /// example, a slot holding 60 with limits of 64 and 64 has room for 4, so a stack of 10
        /// drops to 6 and the scan continues.
        /// </summary>
        public static bool MergeToInventory(LInterfaces.IInventory inv, UItemStack stack, int start, int count, bool testOnly) {
            for (int i = start; i < (start + count) && i < inv.Size; i++) {
                UItemStack item = inv.GetStack(i);
                if (item == null) {
                    if (testOnly)
                        return true;
                }
                else if (item.IsStackable && stack.IsItemEqual(item) && UItemStack.IsItemStackTagsEqual(stack, item)) {
                    // The room left in a slot is the smaller of the two limits minus the slot's
                    // current size. A slot already at or over its limit gives zero or less and is
                    // passed over.
                    long z = Math.Min(item.MaxStackSize, inv.MaxStackSize);
                    z -= item.StackSize;
                    if (z > 0) {
                        long size = Math.Min(z, stack.StackSize);
                        // The test mode returns before anything is changed.
                        if (testOnly) return true;
                        item.StackSize += size;
                        inv.SetStack(i, item);
                        stack.StackSize -= size;
                        if (stack.StackSize == 0) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Empties every slot whose ItemId matches and returns how many items were removed. An int
        /// argument resolves to the long metadata overload below, not to this one, because C#
        /// prefers the signed long conversion over ulong.
        /// </summary>
        public static long ClearInventory(LInterfaces.IInventory inv, ulong idFilter) {
            long removed = 0;
            for (int i = 0; i < inv.Size; i++) {
                UItemStack stack = inv.GetStack(i);
                if (stack == null) continue;
                if (stack.ItemId == idFilter) {
                    removed += stack.StackSize;
                    inv.SetStack(i, null);
                }
            }
            return removed;
        }
        /// <summary>
        /// Matches on Metadata alone, so stacks of different items that share a metadata value are
        /// all cleared.
        /// </summary>
        public static long ClearInventory(LInterfaces.IInventory inv, long metaFilter) {
            long removed = 0;
            for (int i = 0; i < inv.Size; i++) {
                UItemStack stack = inv.GetStack(i);
                if (stack == null) continue;
                if (stack.Metadata == metaFilter) {
                    removed += stack.StackSize;
                    inv.SetStack(i, null);
                }
            }
            return removed;
        }
        /// <summary>
        /// A slot is cleared only when both its ItemId and its Metadata match.
        /// </summary>
        public static long ClearInventory(LInterfaces.IInventory inv, ulong idFilter, long metaFilter) {
            long removed = 0;
            for (int i = 0; i < inv.Size; i++) {
                UItemStack stack = inv.GetStack(i);
                if (stack == null) continue;
                if (stack.ItemId == idFilter && stack.Metadata == metaFilter) {
                    removed += stack.StackSize;
                    inv.SetStack(i, null);
                }
            }
            return removed;
        }

        /// <summary>
        /// Each Contains overload returns whether the matching IndexOf overload found a slot.
        /// </summary>
        public static bool Contains(LInterfaces.IInventory inv, UItemStack stack) {
            return IndexOf(inv, stack) != -1;
        }
        public static bool Contains(LInterfaces.IInventory inv, UItemStack stack, bool accurateStack) {
            return IndexOf(inv, stack, accurateStack) != -1;
        }
        public static bool Contains(LInterfaces.IInventory inv, ulong itemId) {
            return IndexOf(inv, itemId) != -1;
        }
        public static bool Contains(LInterfaces.IInventory inv, ulong itemId, long meta) {
            return IndexOf(inv, itemId, meta) != -1;
        }

        /// <summary>
        /// Returns the first slot whose stack IsItemEqual to the given one, or -1. These searches
        /// read slots through the indexer instead of GetStack.
        /// </summary>
        public static int IndexOf(LInterfaces.IInventory inv, UItemStack stack) {
            for (int i = 0; i < inv.Size; i++) {
                if (inv[i] != null && inv[i].IsItemEqual(stack))
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// When accurateStack is true, the comparison uses IsItemStackEqual instead of IsItemEqual.
        /// </summary>
        public static int IndexOf(LInterfaces.IInventory inv, UItemStack stack, bool accurateStack) {
            for (int i = 0; i < inv.Size; i++) {
                if (inv[i] != null) {
                    if (accurateStack ? inv[i].IsItemStackEqual(stack) : inv[i].IsItemEqual(stack))
                        return i;
                }
            }
            return -1;
        }
        public static int IndexOf(LInterfaces.IInventory inv, ulong itemId) {
            for (int i = 0; i < inv.Size; i++) {
                if (inv[i] != null && inv[i].ItemId == itemId)
                    return i;
            }
            return -1;
        }
        public static int IndexOf(LInterfaces.IInventory inv, ulong itemId, long meta) {
            for (int i = 0; i < inv.Size; i++) {
                if (inv[i] != null && inv[i].ItemId == itemId && inv[i].Metadata == meta)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Returns zero when two stacks count as the same item, and the collect methods rely only
        /// on that zero test. The nulls are ordered first: a null sorts before a non-null, and two
        /// nulls are equal. Different ItemIds return the difference of the ids cast to long.
        /// </summary>
        public static long CompareItem(UItemStack a, UItemStack b) {
            if (a == null && b == null)
                return 0;
            if (a != null && b == null)
                return 1;
            if (a == null)
                return -1;

            // item difference
            if (a.ItemId != b.ItemId)
                return (long)a.ItemId - (long)b.ItemId;

            // type mismatch
            if (a.Type != b.Type)
                return -1;

            // Item stacks with equal Metadata are equal. Otherwise each side is ranked by damage,
            // with ItemDamage of 1 or less giving -1, MaxDamage-1 giving 1 and anything else 0,
            // and the result is the difference of the ranks. For example, damage 0 against damage
            // MaxDamage-1 gives -1 - 1 = -2.
            switch (a.Type) {
                case LEnums.UStackType.Item: {

                    if (a.Metadata == b.Metadata)
                        return 0;

                    int A = a.ItemDamage <= 1 ? -1 : a.ItemDamage == (a.MaxDamage - 1) ? 1 : 0;
                    int B = (b.ItemDamage <= 1 ? -1 : b.ItemDamage == (b.MaxDamage - 1) ? 1 : 0);
                    return A - B;
                }
                // Block stacks compare their block Id first and then their block Meta, returning
                // the difference of whichever value differs first.
                case LEnums.UStackType.Block: {
                    LWorld.LBlocks.UBlockInfo ABlock = a.BlockInfo;
                    LWorld.LBlocks.UBlockInfo BBlock = b.BlockInfo;

                    long idA = ABlock.Id;
                    long idB = BBlock.Id;
                    if (idA != idB)
                        return idA - idB;

                    long meta1 = ABlock.Meta;
                    long meta2 = BBlock.Meta;
                    if (meta1 == meta2)
                        return 0;

                    if (meta1 != meta2) return meta1 - meta2;
                    return -1;
                }
            }

            return -1;
        }

        /// <summary>
        /// Builds consecutive slot indices, for example (3, 4) gives [3, 4, 5, 6]. A size of zero
        /// or less gives an empty array.
        /// </summary>
        public static int[] GetSlots(int start, int size) {
            if (size <= 0) return new int[0];
            int[] arr = new int[size];
            for (int i = 0; i < arr.Length; i++) arr[i] = start + i;
            return arr;
        }

        public static UItemStack CollectOneStack(LInterfaces.IInventory inv, UItemStack stack) {
            return CollectOneStack(inv, 0, inv.Size, stack);
        }
        public static UItemStack CollectOneStack(LInterfaces.IInventory inv, int start, UItemStack stack) {
            return CollectOneStack(inv, start, inv.Size, stack);
        }
        /// <summary>
        /// With a null template, this removes and returns the whole first non-empty stack in range.
        /// Otherwise it takes matching items until it has gathered the template's StackSize. The
        /// first DecrStackSize result becomes the returned stack, and later takes are added to it.
        /// For example, with a template of 10 and matching slots holding 4 and 8, it takes 4 and
        /// then 6. Returns null when nothing matched.
        /// </summary>
        public static UItemStack CollectOneStack(LInterfaces.IInventory inv, int start, int count, UItemStack stack) {
            UItemStack itemstack = null;
            long j = (stack != null) ? stack.StackSize : 1;

            for (int i = start; i < (start + count) && i < inv.Size; i++) {
                UItemStack stack1 = inv.GetStack(i);

                if (stack1 == null || stack1.StackSize == 0) continue;
                if (stack == null) {
                    inv.SetStack(i, null);
                    return stack1;
                }
                if (CompareItem(stack, stack1) == 0) {
                    long k = Math.Min(stack1.StackSize, j);
                    if (itemstack == null) {
                        itemstack = inv.DecrStackSize(i, k);
                    }
                    else {
                        inv.DecrStackSize(i, k);
                        itemstack.StackSize += k;
                    }

                    j -= k;

                    if (j <= 0L) break;
                }

            }
            return itemstack;
        }

        public static UItemStack CollectOneStackFuzzy(LInterfaces.IInventory inv, UItemStack stack) {
            return CollectOneStackFuzzy(inv, 0, inv.Size, stack);
        }
        public static UItemStack CollectOneStackFuzzy(LInterfaces.IInventory inv, int start, UItemStack stack) {
            return CollectOneStackFuzzy(inv, start, inv.Size, stack);
        }
        /// <summary>
        /// Works like CollectOneStack, except that the quota is the template's MaxStackSize instead
        /// of its StackSize, so it gathers up to a full stack.
        /// </summary>
        public static UItemStack CollectOneStackFuzzy(LInterfaces.IInventory inv, int start, int count, UItemStack stack) {
            UItemStack itemstack = null;
            long j = (stack == null) ? 1 : stack.MaxStackSize;

            for (int i = start; i < (start + count) && i < inv.Size; i++) {
                UItemStack stack1 = inv.GetStack(i);

                if (stack1 == null || stack1.StackSize == 0) continue;
                if (stack == null) {
                    inv.SetStack(i, null);
                    return stack1;
                }
                if (CompareItem(stack, stack1) == 0) {
                    long k = Math.Min(stack1.StackSize, j);
                    if (itemstack == null) {
                        itemstack = inv.DecrStackSize(i, k);
                    }
                    else {
                        inv.DecrStackSize(i, k);
                        itemstack.StackSize += k;
                    }

                    j -= k;

                    if (j <= 0L) break;
                }

            }
            return itemstack;
        }
    }
}
