/*
 * Holds a minimum and a maximum damage for each magic type in two UMagicLists and turns them into
 * rolled values. A single roll picks a number for one type from its min/max pair. The
 * parameterless and resistance overloads add such rolls over every key in UMagicDatabase.Magics.
 * The resistance versions pass each type's roll through the target's ResolveDamage before summing.
 * Types that were never set read as 0 in both lists.
 */
using System.Linq;
using Sputnik.LInterfaces;
using Sputnik.LMath;
using Sputnik.LNbt;
using Sputnik.LUtils;

namespace SputnikGame.LRpgCore.LMagic
{
    public class UMagicDamage : IUNbtSerializable
    {
        private UMagicList _minDamages;
        private UMagicList _maxDamages;

        public UMagicDamage()
        {
            Clear();
        }

        public void Clear()
        {
            _minDamages = new UMagicList();
            _maxDamages = new UMagicList();
        }

        public int GetResolvedDamage()
        {
            // Each type is rolled separately, so the total is a sum of independent rolls.
            return UMagicDatabase.Magics.Keys.Sum(GetResolvedDamage);
        }

        public int GetResolvedDamage(UMagicId type)
        {
            var (minDamage, maxDamage) = GetDamage(type);
            // Passes the span max − min to IntInclusive and shifts the draw by min; e.g. min 3 and
            // max 7 pass 4 and add 3.
            return URng.Rng.IntInclusive(maxDamage - minDamage) + minDamage;
        }

        public int GetResolvedDamage(UMagicResistance target)
        {
            return UMagicDatabase.Magics.Keys.Sum(c => GetResolvedDamage(c, target));
        }

        /// <summary>
        /// Resistance applies to each type's roll on its own, before the types are summed.
        /// </summary>
        public int GetResolvedDamage(UMagicId type, UMagicResistance target)
        {
            return target.ResolveDamage(type, GetResolvedDamage(type));
        }

        public (int, int) GetDamage(UMagicId type)
        {
            return (_minDamages[type], _maxDamages[type]);
        }

        public void Set(UMagicId type, int min, int max)
        {
            _minDamages[type] = min;
            _maxDamages[type] = max;
        }

        public void Set(UMagicId type, int dam)
        {
            _minDamages[type] = dam;
            _maxDamages[type] = dam;
        }

        /// <summary>
        /// The indexer reads a missing type as 0, so adding to an unset type just stores the
        /// amounts.
        /// </summary>
        public void Add(UMagicId type, int min, int max)
        {
            _minDamages[type] += min;
            _maxDamages[type] += max;
        }

        public void Add(UMagicId type, int dam)
        {
            _minDamages[type] += dam;
            _maxDamages[type] += dam;
        }

        public void Sub(UMagicId type, int min, int max)
        {
            _minDamages[type] -= min;
            _maxDamages[type] -= max;
        }

        public void Sub(UMagicId type, int dam)
        {
            _minDamages[type] -= dam;
            _maxDamages[type] -= dam;
        }

        /// <summary>
        /// Sums the unrolled bounds over every registered magic to give the total range; types set
        /// here but not registered are left out.
        /// </summary>
        public (int, int) GetDamages()
        {
            var min = 0;
            var max = 0;

            foreach (var c in UMagicDatabase.Magics.Values.Select(c => c.Id))
            {
                var (a, b) = GetDamage(c);
                min += a;
                max += b;
            }

            return (min, max);
        }

        public void WriteToNbt(NbtTagCompound nbt)
        {
            nbt.SetCompoundTag("MinDamages", _minDamages.ToNbt());
            nbt.SetCompoundTag("MaxDamages", _maxDamages.ToNbt());
        }

        /// <summary>
        /// Each UMagicList.ReadFromNbt clears its own entries, so loading replaces rather than
        /// merges.
        /// </summary>
        public void ReadFromNbt(NbtTagCompound nbt)
        {
            _minDamages.ReadFromNbt(nbt.GetCompoundTag("MinDamages"));
            _maxDamages.ReadFromNbt(nbt.GetCompoundTag("MaxDamages"));
        }
    }
}
