/*
 * Enumerates item classes as sequential UIntId values: each NextId read takes the current Count,
 * increments it and adds the new value to Types, so Misc is 0 through Quest 4 and Count ends at 5.
 */
using SputnikGame.LMath;
using Sputnik.LGenerics;

namespace SputnikGame.LInventorySystem.LItemGenerator
{
    public class UItemClass : UIntId
    {
        public static USafeList<UItemClass> Types = new USafeList<UItemClass>();
        public static int Count { get; private set; } = 0;

        public static UItemClass NextId { get { var j = new UItemClass(Count++); Types.Add(j); return j; } }

        public bool IsInvalid => Value == -1;

        public UItemClass()
        {
        }

        public UItemClass(int value) : base(value)
        {
        }

        public static UItemClass Misc = NextId;
        public static UItemClass Weapon = NextId;
        public static UItemClass Armor = NextId;
        public static UItemClass Gold = NextId;
        public static UItemClass Quest = NextId;
        /// <summary>
        /// Invalid is built directly, so it is neither counted nor added to Types.
        /// </summary>
        public static UItemClass Invalid = new UItemClass(-1);

        public static explicit operator UItemClass(int v)
        {
            return new UItemClass(v);
        }
    }
}
