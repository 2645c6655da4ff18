/*
 * Keeps a map from item stacks to values of any type and exposes its entries, keys and values as
 * arrays. Each array is built on first read and reused until Add, Remove or Clear drops it.
 * Contains looks up the exact key, while HasMatch, GetMatch and TryGetMatch scan every entry with
 * the crafting equality of UItemStack, so a stack that is not the stored key can still find a
 * value.
 */
using System.Collections.Generic;
using Sputnik.LGenerics;
using System.Linq;

namespace SputnikGame.LInventorySystem
{
    public class UItemStackDictionary<T>
    {
        private readonly USafeDictionary<UItemStack, T> _dict;
        /// <summary>
        /// Cached snapshots, where null means stale; each of the three is refilled on its own next
        /// read and is then returned unchanged until a mutation resets it.
        /// </summary>
        private KeyValuePair<UItemStack, T>[] _cachedDict;
        private UItemStack[] _cachedKeys;
        private T[] _cachedValues;

        public UItemStackDictionary()
        {
            _dict = new USafeDictionary<UItemStack, T>();

            _cachedDict = null;
            _cachedKeys = null;
            _cachedValues = null;
        }

        public void Clear()
        {
            _dict.Clear();
            _cachedDict = null;
            _cachedKeys = null;
            _cachedValues = null;
        }

        public int Count => _dict.Count;

        public KeyValuePair<UItemStack, T>[] Content => _cachedDict ?? (_cachedDict = _dict.Content);

        public UItemStack[] Keys => _cachedKeys ?? (_cachedKeys = _dict.Keys.ToArray());

        public T[] Values => _cachedValues ?? (_cachedValues = _dict.Values.ToArray());

        /// <summary>
        /// Adding a key that is already present overwrites its value instead of failing, so Add
        /// also works as a set.
        /// </summary>
        public void Add(UItemStack stack, T value)
        {
            if (!_dict.ContainsKey(stack))
            {
                _dict.Add(stack, value);
            }
            else
            {
                _dict[stack] = value;
            }

            _cachedDict = null;
            _cachedKeys = null;
            _cachedValues = null;
        }

        public bool Contains(UItemStack stack)
        {
            return _dict.ContainsKey(stack);
        }

        public void Remove(UItemStack stack)
        {
            if (!_dict.ContainsKey(stack))
            {
                return;
            }

            _dict.Remove(stack);
            _cachedDict = null;
            _cachedKeys = null;
            _cachedValues = null;
        }

        public bool HasMatch(UItemStack stack)
        {
            return _dict.Content.Any(w => IsMatch(w.Key, stack));
        }

        public T GetMatch(UItemStack stack)
        {
            // With no match, FirstOrDefault yields a default KeyValuePair, so the result is
            // default(T), for example null for a reference type or 0 for int; TryGetMatch can tell
            // that apart from a stored default.
            return _dict.Content.FirstOrDefault(w => IsMatch(w.Key, stack)).Value;
        }

        public bool TryGetMatch(UItemStack stack, out T match)
        {
            // The first crafting-equal entry in Content order wins, even if later entries also
            // match.
            foreach (var entry in _dict.Content)
            {
                if (UItemStack.IsCraftingItemEqual(entry.Key, stack))
                {
                    match = entry.Value;
                    return true;
                }
            }

            match = default(T);
            return false;
        }

        private static bool IsMatch(UItemStack target, UItemStack input)
        {
            return UItemStack.IsCraftingItemEqual(target, input);
        }
    }
}
