using System;
using Sputnik.LGenerics;
using Sputnik.LInterfaces;

namespace Sputnik.LMath
{
    /// <summary>
    /// A small seedable generator for game rolls. Its whole state is one 32-bit seed, so
    /// SetRndSeed(s) followed by the same calls in the same order always gives the same results;
    /// that is what lets a generated item be rebuilt from the seed stored with it. Every draw
    /// advances the seed once with a linear congruential step.
    /// </summary>
    public class URng
    {
        private const uint Multiplier = 1664525u;
        private const uint Increment = 1013904223u;

        private readonly object _lock = new object();
        private uint _seed;

        /// <summary>
        /// The shared generator used where no generator of its own is passed around.
        /// </summary>
        public static URng Rng { get; } = new URng();

        /// <summary>
        /// Starts from a seed taken from the clock and a fresh Guid, so two generators made at the
        /// same moment still differ.
        /// </summary>
        public URng()
        {
            _seed = (uint)Environment.TickCount ^ (uint)Guid.NewGuid().GetHashCode();
        }

        /// <summary>
        /// Sets the state; the next draw is the first one of the sequence for this seed.
        /// </summary>
        public void SetRndSeed(int seed)
        {
            lock (_lock)
                _seed = (uint)seed;
        }

        /// <summary>
        /// Advances the state and returns it as a non-negative seed, suitable for SetRndSeed.
        /// </summary>
        public int GetRndSeed()
        {
            return (int)(Next() >> 1);
        }

        /// <summary>
        /// 0 to max - 1; a max of zero or less gives 0 without drawing.
        /// </summary>
        public int Int(int max)
        {
            if (max <= 0)
                return 0;
            // The high bits of the state are the best mixed, so the 32-bit draw is scaled into the
            // range rather than reduced with %.
            return (int)(((ulong)Next() * (ulong)max) >> 32);
        }

        /// <summary>
        /// 0 to max - 1 like Int(max), salted with a number naming the kind of roll: the draw is
        /// mixed with source, so rolls of different sources made from the same seed differ, while
        /// the same seed and source still give the same result. A max of zero or less gives 0
        /// without drawing.
        /// </summary>
        public int Int(int source, int max)
        {
            if (max <= 0)
                return 0;
            // Xor with a fixed value keeps the draw uniform; the odd multiplier spreads small
            // source numbers into the high bits that the scaling below uses.
            uint draw = Next() ^ unchecked((uint)source * 0x9E3779B9u);
            return (int)(((ulong)draw * (ulong)max) >> 32);
        }

        /// <summary>
        /// 0 to max, both included: IntInclusive(4) gives 0..4. A max below zero gives 0.
        /// </summary>
        public int IntInclusive(int max)
        {
            return max < 0 ? 0 : Int(max + 1);
        }

        /// <summary>
        /// One entry picked with equal chance. An empty or null list gives default(T).
        /// </summary>
        public T Item<T>(T[] items)
        {
            if (items == null || items.Length == 0)
                return default;
            return items[Int(items.Length)];
        }

        public T Item<T>(USafeList<T> items)
        {
            return items == null ? default : Item(items.Content);
        }

        /// <summary>
        /// One entry picked with a chance proportional to its WeightedValue. Entries weighing zero
        /// or less are never picked; if none weighs more than zero, default(T) is returned. With
        /// weights 1 and 3 the second entry comes up three times in four.
        /// </summary>
        public T ItemWeighted<T>(T[] items) where T : IUWeighted
        {
            if (items == null || items.Length == 0)
                return default;

            double total = 0;
            foreach (T item in items)
            {
                if (item.WeightedValue > 0)
                    total += item.WeightedValue;
            }

            if (total <= 0)
                return default;

            // A draw in [0, total): the entry whose running sum first passes it is the pick.
            double roll = Next() / 4294967296.0 * total;
            double sum = 0;
            T last = default;
            foreach (T item in items)
            {
                if (item.WeightedValue <= 0)
                    continue;
                sum += item.WeightedValue;
                last = item;
                if (roll < sum)
                    return item;
            }

            // Only reached through rounding at the very top of the range.
            return last;
        }

        private uint Next()
        {
            lock (_lock)
            {
                _seed = unchecked(_seed * Multiplier + Increment);
                return _seed;
            }
        }
    }
}
