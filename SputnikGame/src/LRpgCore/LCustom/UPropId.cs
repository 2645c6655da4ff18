/*
 * Typed integer id for properties, handed out in sequence from 0 by NextId, which also records
 * each issued id in Types; -1 is reserved for Invalid.
 */
namespace SputnikGame.LRpgCore.LCustom
{
    using global::Sputnik.LGenerics;

    public class UPropId : SputnikGame.LMath.UIntId
    {
        public static int Count { get; private set; }
        public static UPropId NextId
        {
            get
            {
                UPropId id = new UPropId(Count++);
                Types.Add(id);
                return id;
            }
        }
        /// <summary>
        /// Casting builds an id without advancing Count or adding it to Types.
        /// </summary>
        public static explicit operator UPropId(int v)
        {
            return new UPropId(v);
        }
        public bool IsInvalid { get { return Value == -1; } }

        public static USafeList<UPropId> Types = new USafeList<UPropId>();
        public static UPropId Invalid = new UPropId(-1);

        /***********************************************************************/
        public UPropId()
        {
        }
        public UPropId(int v) : base(v)
        {
        }
    }
}
