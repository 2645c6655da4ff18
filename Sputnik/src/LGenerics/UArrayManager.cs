using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik.LGenerics
{
    /// <summary>
    /// A growable list of items with array-style helpers: positional access, slicing with Take,
    /// stack-style Pop and TakeAll. Every array it hands out (Content, ToArray, Take, TakeAll) is a
    /// copy, so callers may keep or change it without touching the manager.
    /// </summary>
    /// <typeparam name="T">Type of the items</typeparam>
    public class UArrayManager<T> : IEnumerable<T>
    {
        private readonly List<T> _items;

        public UArrayManager()
        {
            _items = new List<T>();
        }

        /// <summary>
        /// Starts with a copy of the given items; a null array starts empty.
        /// </summary>
        public UArrayManager(T[] values)
        {
            _items = values == null ? new List<T>() : new List<T>(values);
        }

        /// <summary>
        /// Number of items held.
        /// </summary>
        public int Length => _items.Count;

        /// <summary>
        /// A copy of the items in order.
        /// </summary>
        public T[] Content => _items.ToArray();

        /// <summary>
        /// Reads or replaces the item at a position; an index outside 0..Length-1 throws.
        /// </summary>
        public T this[int index]
        {
            get => _items[index];
            set => _items[index] = value;
        }

        public void Add(T item)
        {
            _items.Add(item);
        }

        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
            {
                return;
            }
            _items.AddRange(items);
        }

        /// <summary>
        /// Puts the item before the one at index; an index equal to Length appends.
        /// </summary>
        public void Insert(int index, T item)
        {
            _items.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            _items.RemoveAt(index);
        }

        /// <summary>
        /// Removes the first item equal to the given one and reports whether one was found.
        /// </summary>
        public bool Remove(T item)
        {
            return _items.Remove(item);
        }

        public bool Contains(T item)
        {
            return _items.Contains(item);
        }

        public void Clear()
        {
            _items.Clear();
        }

        public T[] ToArray()
        {
            return _items.ToArray();
        }

        /// <summary>
        /// Removes and returns the last item, or the default value when the manager is empty.
        /// </summary>
        public T Pop()
        {
            if (_items.Count == 0)
            {
                return default;
            }
            var last = _items[_items.Count - 1];
            _items.RemoveAt(_items.Count - 1);
            return last;
        }

        /// <summary>
        /// Hands out every item and leaves the manager empty.
        /// </summary>
        public T[] TakeAll()
        {
            var all = _items.ToArray();
            _items.Clear();
            return all;
        }

        /// <summary>
        /// The items from start to the end. A start past the end gives an empty array and a
        /// negative start is treated as 0.
        /// </summary>
        public T[] Take(int start)
        {
            return Take(start, _items.Count - Math.Max(start, 0));
        }

        /// <summary>
        /// Up to length items beginning at start; the range is clipped to the items held, so it
        /// never throws.
        /// </summary>
        public T[] Take(int start, int length)
        {
            if (start < 0)
            {
                length += start;
                start = 0;
            }
            if (start >= _items.Count || length <= 0)
            {
                return new T[0];
            }
            if (start + length > _items.Count)
            {
                length = _items.Count - start;
            }
            return _items.GetRange(start, length).ToArray();
        }

        /// <summary>
        /// Grows the manager to hold at least capacity items. New slots hold a fresh instance when
        /// T is a class with a public parameterless constructor, so each slot can be written into
        /// at once; otherwise they hold the default value.
        /// </summary>
        public void EnsureCapacity(int capacity)
        {
            if (_items.Capacity < capacity)
            {
                _items.Capacity = capacity;
            }
            while (_items.Count < capacity)
            {
                _items.Add(NewSlot());
            }
        }

        /// <summary>
        /// The item after index, or the default value when index is the last one or out of range.
        /// </summary>
        public virtual T NextElement(int index)
        {
            var next = index + 1;
            if (next < 0 || next >= _items.Count)
            {
                return default;
            }
            return _items[next];
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Walks a snapshot, so the loop body may add or remove items.
            return ((IEnumerable<T>)_items.ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private static T NewSlot()
        {
            var type = typeof(T);
            if (type.IsValueType || type.IsAbstract || type.IsInterface || type.GetConstructor(Type.EmptyTypes) == null)
            {
                return default;
            }
            return Activator.CreateInstance<T>();
        }
    }
}
