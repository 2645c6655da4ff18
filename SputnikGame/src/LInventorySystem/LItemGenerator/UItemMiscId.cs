/*
 * Numbers miscellaneous item kinds in declaration order through NextId, Scroll 0 up to Unique 7,
 * adding each to Types so Count ends at 8; Invalid is -1 and stays out of Types. Inserting or
 * reordering a field changes the number of every kind declared after it.
 */
using SputnikGame.LMath;
using Sputnik.LGenerics;

namespace SputnikGame.LInventorySystem.LItemGenerator
{
    public class UItemMiscId : UIntId
    {
        public static USafeList<UItemMiscId> Types = new USafeList<UItemMiscId>();
        public static int Count { get; private set; } = 0;

        public static UItemMiscId NextId { get { var j = new UItemMiscId(Count++); Types.Add(j); return j; } }

        public bool IsInvalid => Value == -1;

        public UItemMiscId()
        {
        }

        public UItemMiscId(int value) : base(value)
        {
        }

        public static UItemMiscId Scroll = NextId;
        public static UItemMiscId ScrollTarget = NextId;
        public static UItemMiscId Staff = NextId;
        public static UItemMiscId Book = NextId;
        public static UItemMiscId Ring = NextId;
        public static UItemMiscId Amulet = NextId;
        public static UItemMiscId Diadem = NextId;
        public static UItemMiscId Unique = NextId;
        public static UItemMiscId Invalid = new UItemMiscId(-1);

        public static explicit operator UItemMiscId(int v)
        {
            return new UItemMiscId(v);
        }
    }
}
