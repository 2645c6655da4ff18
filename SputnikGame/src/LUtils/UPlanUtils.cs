/*
 * Helpers for plan items, whose stack tag holds a "result" stack and a "requires" list of
 * ingredients, each tagged with a crafting-matrix slot. GetShadowItems lays those ingredients out
 * in a nine-entry array. GetSatisfyMask checks that array against an inventory's crafting matrix
 * and spare slots, setting one bit for each matrix position that is filled or could be filled.
 */
using Sputnik.LNbt;
using Sputnik.LString;
using Sputnik.LUtils;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem;
using SputnikGame.LRpgCore;
using System.Drawing;

namespace SputnikGame.LUtils;

public class UPlanUtils
{
    /// <summary>
    /// The nine low bits all set (2^9 - 1), meaning every matrix position is satisfied.
    /// </summary>
    public static int Perfect = 511; // Bit 0 to 8
    public static Color ShadowItem { get { return Color.FromArgb(128, Color.White); } }
    /// <summary>
    /// The literal 025 is plain decimal 25 in C#, which gives a translucent red.
    /// </summary>
    public static Color ShadowItemFailSatisfy { get { return Color.FromArgb(153, 255, 025, 025); } }

    public static UItemStack? GetResult(UItemStack stack)
    {
        if(stack.Tag == null) return null;
        return stack.Tag.GetStackTagNbt().GetCompoundTag("result").FromNbt<UItemStack>();
    }

    /// <summary>
    /// Returns the shadow items of the given plan.
    /// These are the items that would normally appear in the plan inventory's crafting matrix.
    /// </summary>
    public static UItemStack?[]? GetShadowItems(UItemStack stack)
    {
        if(stack.Tag == null) return null;
        NbtTagList? list = stack.Tag.GetStackTagNbt().GetTagList("requires");
        if(list == null) return null;
        // The array always has nine entries, and positions with no listed ingredient stay null.
        UItemStack?[] shadowItems = new UItemStack[9];
        for (int i = 0; i < list.TagCount(); i++)
        {
            NbtTagCompound nbt = (NbtTagCompound)list.TagAt(i);
            UItemStack item = nbt.FromNbt<UItemStack>();
            byte slot = nbt.GetByte("Slot");
            // Entries whose Slot byte is 9 or more are dropped, and a later entry with the same
            // slot overwrites an earlier one.
            if (slot < 9) shadowItems[slot] = item;
        }
        return shadowItems;
    }

    /// <summary>
    /// Gets a mask representing the slots that satisfy the given plan.
    /// Bit 0 to 8 represent the slots in the crafting matrix.
    /// </summary>
    public static int GetSatisfyMask(IInventory inv, UItemStack?[]? shadowItems, int[] craftMatrix, int[] inventory)
    {
        int mask = 0;
        for (int i = 0; i < craftMatrix.Length; i++)
        {
            int slot = craftMatrix[i];
            // Any stack in a matrix position counts as satisfied, whatever its item. A position
            // with no required ingredient also counts.
            if (inv.GetStack(slot) != null) mask |= (1 << i);
            else if (shadowItems == null || shadowItems[i] == null) mask |= (1 << i);
        }
        // A full mask skips the inventory scan.
        if (mask == Perfect) return Perfect;
        foreach (int slot in inventory)
        {
            UItemStack? stack = inv.GetStack(slot);
            if (stack == null || stack.StackSize == 0) continue;
            // itemsLeft is only a local count, and nothing is removed from the inventory. Each
            // matching open position uses up one item, so a single ingot can satisfy only one of
            // two positions that need it, and the second bit stays clear.
            long itemsLeft = stack.StackSize;
            for (int i = 0; i < craftMatrix.Length; i++)
            {
                int slot2 = craftMatrix[i];
                if ((mask & (1 << i)) > 0) continue;
                UItemStack? stack2 = inv.GetStack(slot2);
                if (stack2 != null) continue;
                if (shadowItems != null)
                {
                    stack2 = shadowItems[i];
                }
                if (stack2 == null) continue;
                // Ingredients match by crafting equality, not by reference.
                if (!UItemStack.IsCraftingItemEqual(stack2, stack)) continue;
                mask |= (1 << i);
                itemsLeft--;
                if (itemsLeft == 0) break;
            }
        }
        return mask;
    }

    public static bool IsBlankPlan(UItemStack? stack)
    {
        if (stack == null) return false;
        if (stack.ItemId != UItems.Plan.Id) return false;
        if(stack.Tag == null) return true;
        // A plan with a tag but no "result" key still counts as blank. A plan whose "result" reads
        // back as null is neither blank nor full.
        if (!stack.Tag.GetStackTagNbt().HasKey("result")) return true;
        return false;
    }

    public static bool IsFullPlan(UItemStack? stack)
    {
        if (stack == null) return false;
        if (stack.ItemId != UItems.Plan.Id) return false;
        if(stack.Tag == null) return false;
        if (!stack.Tag.GetStackTagNbt().HasKey("result")) return false;
        NbtTagCompound? result = stack.Tag.GetStackTagNbt().GetCompoundTag("result");
        if (result == null) return false;
        return result.FromNbt<UItemStack>() != null;
    }

    public static bool IsPlan(UItemStack? stack)
    {
        if (stack == null) return false;
        return stack.ItemId == UItems.Plan.Id;
    }
}
