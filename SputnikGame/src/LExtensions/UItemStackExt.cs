/*
 * Extension methods that read and write item meta as calls on a UItemStack. Both pass straight to
 * UItemStackUtils, so that is where the behaviour and its rules are.
 */
using SputnikGame.LInventorySystem;
using SputnikGame.LInventorySystem.LItemGenerator;
using SputnikGame.LUtils;

namespace SputnikGame.LExtensions;

public static class UItemStackExt
{
    public static UItemMeta GetItemMeta(this UItemStack stack)
    {
        return UItemStackUtils.GetItemMeta(stack);
    }

    public static void SetItemMeta(this UItemStack stack, UItemMeta itemMeta)
    {
        UItemStackUtils.SetItemMeta(stack, itemMeta);
    }
}
