/*
 * Stores key-value pairs in one bucket array using open addressing with linear probing. A key's
 * 64-bit hash picks a start slot, and lookups step one slot at a time until they find the key or a
 * never-used slot. Delete marks an entry as a tombstone so probe chains stay unbroken, and inserts
 * reuse the first tombstone on the chain. When Used reaches 70 percent of capacity, the next
 * insert rebuilds the table. The rebuild drops tombstones and doubles the capacity as needed.
 */
using System;
using Sputnik.LInterfaces;
using Sputnik.LUtils;

namespace Sputnik.LGenerics.LHashMap
{
    public class UHashMap<TKey, TValue>
    {
        public const int InitSize = 16;
        public const int HighWatermark = 70;
        public const int LowWatermark = 50;

        public UHashEntryArray<TKey, TValue> Buckets;
        /// <summary>
        /// Counts slots that have ever been claimed, whether live or tombstoned. Delete does not
        /// lower it, so tombstones push the table toward a rebuild.
        /// </summary>
        public int Used;

        public UHashMap()
        {
            Buckets = null;
            Used = 0;
        }

        public int Capacity
        {
            get
            {
                return Buckets?.Length ?? 0;
            }
        }

        /// <summary>
        /// Both maps then refer to the same bucket array, so a change made through either one is
        /// seen by the other.
        /// </summary>
        public void Assign(UHashMap<TKey, TValue> value)
        {
            Buckets = value.Buckets;
            Used = value.Used;
        }

        public void Clear()
        {
            Buckets = new UHashEntryArray<TKey, TValue>();
            Buckets.EnsureCapacity(InitSize);
            Used = 0;
        }

        public int CalcIndex(ulong hash, int index)
        {
            // Probe i looks at the slot i past the hash and wraps at Capacity. With hash 37 and
            // capacity 16, probes 0 and 1 hit slots 5 and 6.
            var ret = (int)((ulong)(hash + (ulong)index) % (ulong)Capacity);
            return ret;
        }

        ulong GenHash(TKey s)
        {
            switch (s)
            {
                case string s1:
                    return GenHash(s1);

                case IUProvidesHash s2:
                    return s2.GetHash64();

                default:
                    // A negative hash code becomes a large ulong, and the modulo in CalcIndex
                    // still maps it into range.
                    return (ulong)s.GetHashCode();
            }
        }

        ulong GenHash(string str)
        {
            var len = str.Length;
            var h = 14695981039346656037UL;

            // Each character multiplies the running value by a fixed constant and then xors the
            // character in. The empty string gives the start value.
            for (var i = 0; i < len; i++)
            {
                h *= 1099511628211UL;
                h ^= str[i];
            }

            return h;
        }

        public void Rehash()
        {
            var numFilledBuckets = 0;
            for (var i = 0; i < Capacity; i++)
            {
                if (!Buckets[i].IsTombstone && Buckets[i].HasKey)
                    numFilledBuckets++;
            }

            // Choose a new capacity suitable for storing `used` elements.
            var newCapacity = Capacity;
            // Doubles until live entries fill less than half. For example, 12 live entries in 16
            // slots is 75 percent, so 32 slots are chosen, giving 37 percent. Staying under the 70
            // percent mark means the re-adds through AddObject cannot start another rebuild.
            while (numFilledBuckets * 100 / newCapacity >= LowWatermark)
                newCapacity *= 2;

            var oldBuckets = Buckets;
            Buckets = new UHashEntryArray<TKey, TValue>();
            Buckets.EnsureCapacity(newCapacity);
            // Only live entries are re-added below, so this is where tombstones disappear.
            Used = 0;

            foreach (var e in oldBuckets)
            {
                if (!e.IsTombstone && e.HasKey)
                    AddObject(e.Key, e.Val);
            }
        }

        public bool Match(UHashEntry<TKey, TValue> ent, TKey key)
        {
            return !ent.IsTombstone && ent.HasKey && ent.Key.Equals(key);
        }

        public UHashEntry<TKey, TValue> GetEntry(TKey key)
        {
            if (Buckets == null)
                return null;

            var hash = GenHash(key);
            // A tombstone keeps HasKey set, so the probe walks past it. Only a never-used slot
            // ends the chain, since an insert would have placed the key there. The loop bound
            // stops a full table from looping forever.
            for (var i = 0; i < Capacity; i++)
            {
                var ent = Buckets[CalcIndex(hash, i)];
                if (Match(ent, key))
                    return ent;
                if (!ent.HasKey)
                    return null;
            }

            return null;
        }

        private UHashEntry<TKey, TValue> GetOrInsertEntry(TKey key)
        {
            if (Buckets == null)
            {
                Buckets = new UHashEntryArray<TKey, TValue>();
                Buckets.EnsureCapacity(InitSize);
            } else if ((Used * 100 / Capacity) >= HighWatermark)
            {
                Rehash();
            }

            // The key must be looked up first. Otherwise the tombstone reuse below could store a
            // second copy ahead of the existing entry on the chain.
            var existing = GetEntry(key);
            if (existing != null)
                return existing;

            var hash = GenHash(key);
            for (var i = 0; i < Capacity; i++)
            {
                var ent = Buckets[CalcIndex(hash, i)];
                if (Match(ent, key))
                    return ent;
                if (ent.IsTombstone)
                {
                    ent.Key = key;
                    ent.IsTombstone = false;
                    ent.HasKey = true;
                    // leave Val as is, the caller will update it.
                    // tombstones are counted in Used, so don't change that either
                    return ent;
                }
                if (!ent.HasKey)
                {
                    ent.Key = key;
                    ent.HasKey = true;
                    // leave Val as is, the caller will update it.
                    Used++;
                    return ent;
                }
            }

            return null;
        }

        public bool HasObject(TKey key)
        {
            var ent = GetEntry(key);
            return ent != null && !ent.IsTombstone;
        }

        public TValue GetObject(TKey key)
        {
            var ent = GetEntry(key);
            if (ent != null)
                return ent.Val;
            // A missing key and a key stored with the default value both return default(TValue).
            return default(TValue);
        }

        public bool ReplaceObject(TKey key, TValue val)
        {
            // Only a live key is updated; a missing key is not inserted.
            var ent = GetEntry(key);
            if (ent == null)
                return false;

            ent.Val = val;
            return true;
        }

        public void AddObject(TKey key, TValue val)
        {
            var ent = GetOrInsertEntry(key);
            ent.Val = val;
        }

        public void Delete(TKey key)
        {
            var ent = GetEntry(key);
            if (ent != null)
                ent.IsTombstone = true;
        }

        /// <summary>
        /// Exercises growth, deletion, tombstone reuse for keys 1500 to 1599, and overwriting of
        /// keys 6000 to 6999. It prints OK without checking any stored values.
        /// </summary>
        public static void Test()
        {
            var hm = new UHashMap<string, int>();

            for (var i = 0; i < 5000; i++)
                hm.AddObject(UStringUtils.Sprintf("key %d", i), i);

            for (var i = 1000; i < 2000; i++)
                hm.Delete(UStringUtils.Sprintf("key %d", i));

            for (var i = 1500; i < 1600; i++)
                hm.AddObject(UStringUtils.Sprintf("key %d", i), i);

            for (var i = 6000; i < 7000; i++)
                hm.AddObject(UStringUtils.Sprintf("key %d", i), i);

            for (var i = 6000; i < 7000; i++)
                hm.AddObject(UStringUtils.Sprintf("key %d", i), i);

            Console.WriteLine("OK");
        }
    }
}
