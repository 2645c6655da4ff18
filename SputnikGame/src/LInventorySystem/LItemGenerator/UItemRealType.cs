/*
 * Numbers item real types in declaration order with NextId, Gold 0 and Book 1, adding each to
 * Types so Count is 2; Invalid is -1, kept outside Types, and is the only value IsInvalid reports.
 */
using SputnikGame.LMath;
using Sputnik.LGenerics;

namespace SputnikGame.LInventorySystem.LItemGenerator
{
    public class UItemRealType : UIntId
    {
        public static USafeList<UItemRealType> Types = new USafeList<UItemRealType>();
        public static int Count { get; private set; } = 0;

        public static UItemRealType NextId { get { var j = new UItemRealType(Count++); Types.Add(j); return j; } }

        public bool IsInvalid => Value == -1;

        public UItemRealType()
        {
        }

        public UItemRealType(int value) : base(value)
        {
        }

        public static UItemRealType Gold = NextId;
        public static UItemRealType Book = NextId;
        public static UItemRealType Invalid = new UItemRealType(-1);

        public static explicit operator UItemRealType(int v)
        {
            return new UItemRealType(v);
        }
    }
}
