/*
 * Saves and loads a fixed-slot array of item stacks, where null marks an empty slot, as an NBT
 * compound holding the slot count under "Size" and one compound per slot under "Items".
 */
using System.Linq;
using Sputnik.LGenerics;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace SputnikGame.LInventorySystem
{
    public class UItemStackList : USafeArray<UItemStack>, IUNbtSerializable
    {
        public int Used => Items.Count(c => c != null);

        public NbtTagCompound ToNbt()
        {
            var rt = new NbtTagCompound();
            WriteToNbt(rt);
            return rt;
        }

        public static UItemStackList FromNbt(NbtTagCompound nbt)
        {
            var rt = new UItemStackList();
            rt.ReadFromNbt(nbt);
            return rt;
        }

        public void WriteToNbt(NbtTagCompound nbt)
        {
            nbt.SetInt("Size", Count);

            var items = new NbtTagList();
            for (var i = 0; i < Count; i++)
            {
                var tag = new NbtTagCompound();
                var stack = Get(i);

                // An empty compound is still appended for an empty slot, so list index i keeps
                // matching slot i.
                if (stack != null)
                {
                    stack.WriteToNbt(tag);
                }

                items.AppendTag(tag);
            }

            nbt.SetTag("Items", items);
        }

        public void ReadFromNbt(NbtTagCompound nbt)
        {
            Clear();

            var size = nbt.GetInt("Size");
            var items = nbt.GetTagList("Items");

            // The list is rebuilt to exactly Size slots, each starting as null and filled only
            // when Items has a non-empty compound at that index that UItemStack.FromNbt turns into
            // a stack. For example, Size 3 with Items holding one stack and one empty tag gives
            // [stack, null, null].
            for (var i = 0; i < size; i++)
            {
                Add(null);
                if (!items.IsValidId(i))
                {
                    continue;
                }

                var tag = items.TagAt(i) as NbtTagCompound;
                if (tag == null || tag.TagCount() <= 0)
                {
                    continue;
                }

                var stack = UItemStack.FromNbt(tag);
                if (stack == null)
                {
                    continue;
                }

                Set(i, stack);
            }
        }
    }
}
