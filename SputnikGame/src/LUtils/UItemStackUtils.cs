/*
 * Reads and writes expiry data and item meta on an item stack's tag. Expiry is stored under
 * "@ExpireTime" as an absolute time: the moment it was set plus the given duration, on
 * UDateTime.Epoch's clock. Both readers compare that stored time with the current time and record
 * "@CheckedExpireTime" whenever they look.
 */
using Sputnik.LUtils;
using SputnikGame.LInventorySystem;
using SputnikGame.LInventorySystem.LItemGenerator;

namespace SputnikGame.LUtils;

public static class UItemStackUtils
{
    public static bool HasExpireTime(UItemStack stack)
    {
        return stack?.Tag != null && stack.Tag.GetStackTagNbt().HasKey("@ExpireTime");
    }

    public static void SetExpireTime(UItemStack stack, ulong expireTime)
    {
        // The stored value is absolute, so a duration of 60 set when Epoch() reads 1000 stores
        // 1060.
        stack.TagForced.GetStackTagNbt().SetULong("@ExpireTime", Sputnik.LDateTime.UDateTime.Epoch() + expireTime);
    }

    public static ulong GetExpireTime(UItemStack stack)
    {
        if(stack?.Tag == null || !stack.Tag.GetStackTagNbt().HasKey("@ExpireTime"))
        {
            return 0;
        }
        ulong now = Sputnik.LDateTime.UDateTime.Epoch();
        stack.Tag.GetStackTagNbt().SetULong("@CheckedExpireTime", now);
        ulong expireTime = stack.Tag.GetStackTagNbt().GetULong("@ExpireTime");
        // Returns the time left and never goes negative. A stored 1060 read at 1040 gives 20; read
        // at or after 1060 it gives 0, the same as a stack with no expiry.
        if (now >= expireTime) return 0;
        return expireTime - now;
    }

    public static bool HasExpired(UItemStack stack)
    {
        // Unlike the helpers that use ?., this guards only against a null tag, not a null stack.
        if (stack.Tag == null || !stack.Tag.GetStackTagNbt().HasKey("@ExpireTime")) return false;
        ulong expireTime = stack.Tag.GetStackTagNbt().GetULong("@ExpireTime");
        ulong now = Sputnik.LDateTime.UDateTime.Epoch();
        stack.Tag.GetStackTagNbt().SetULong("@CheckedExpireTime", now);
        return now >= expireTime;
    }

    public static bool HasItemMeta(UItemStack stack)
    {
        return stack?.Tag is UItemMeta;
    }

    public static void SetItemMeta(UItemStack stack, UItemMeta meta)
    {
        if (stack == null) return;
        // The assignment replaces the whole Tag object instead of merging into it.
        stack.Tag = meta;
    }

    public static UItemMeta? GetItemMeta(UItemStack stack) {
        return stack?.Tag as UItemMeta;
    }
}
