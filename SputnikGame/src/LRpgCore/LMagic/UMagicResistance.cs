/*
 * Reduces incoming damage by a percentage stored per magic type in the inherited list, and defines
 * UMagicId, which is issued in sequence the same way as UPropId.
 */
namespace SputnikGame.LRpgCore.LMagic
{
    using Sputnik.LGenerics;

    public class UMagicResistance : UMagicList
    {
        public int ResolveDamage(UMagicId type, int minDam, int maxDam)
        {
            // Picks a value through IntInclusive over the span maxDam - minDam, then shifts it up
            // by minDam before resistance is applied.
            int dam = Sputnik.LMath.URng.Rng.IntInclusive(maxDam - minDam) + minDam;
            return ResolveDamage(type, dam);
        }
        public int ResolveDamage(UMagicId type, int dam)
        {
            int resistance = Get(type);
            if (resistance > 0)
            {
                // Integer math truncates the reduction: 57 damage at 30 resistance loses 1710/100
                // = 17, leaving 40. A resistance of zero or below leaves the damage unchanged.
                dam -= dam * resistance / 100;
            }
            return dam;
        }
    }

    public class UMagicId : SputnikGame.LMath.UIntId
    {
        public static int Count { get; private set; }
        public static UMagicId NextId
        {
            get
            {
                UMagicId id = new UMagicId(Count++);
                Types.Add(id);
                return id;
            }
        }
        public static explicit operator UMagicId(int v)
        {
            return new UMagicId(v);
        }
        public bool IsInvalid { get { return Value == -1; } }

        /// <summary>
        /// The registered name of this magic type, or "" when it is not registered.
        /// </summary>
        public string GetMagicName() => UMagicDatabase.GetMagicName(this);

        public static USafeList<UMagicId> Types = new USafeList<UMagicId>();
        public static UMagicId Invalid = new UMagicId(-1);

        /***********************************************************************/
        public UMagicId()
        {
        }
        public UMagicId(int v) : base(v)
        {
        }
    }
}
