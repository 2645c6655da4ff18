/*
 * Extension methods that write a compass direction or block info into an NBT compound under a
 * name, and read it back. A direction is stored as a two-int array of its offset X and Y. Block
 * info is stored as its ulong Mask.
 */
using Sputnik.LMath;
using Sputnik.LNbt;
using SputnikGame.LMath;
using SputnikGame.LWorld.LBlocks;

namespace SputnikGame.LExtensions;

public static class UNbtExt
{
    public static void SetCompassDirection(this NbtTagCompound nbt, string name, UCompassDirection p)
    { nbt.SetIntArray(name, [p.Offset.X, p.Offset.Y]); }

    public static UCompassDirection GetCompassDirection(this NbtTagCompound nbt, string name)
    {
        // Short arrays are padded with 0: an empty array gives offset (0,0), and [3] gives (3,0).
        int[] data = nbt.GetIntArray(name);
        int   x    = data.Length > 0 ? data[0] : 0;
        int   y    = data.Length > 1 ? data[1] : 0;

        return new UCompassDirection(new UVec2i(x, y));
    }

    public static void SetBlockInfo(this NbtTagCompound nbt, string name, UBlockInfo p)
    { nbt.SetULong(name, p.Mask); }

    public static UBlockInfo GetBlockInfo(this NbtTagCompound nbt, string name)
    { return new UBlockInfo(nbt.GetULong(name)); }
}
