using System.Collections.Generic;

namespace Sputnik.LGenerics
{
    /// <summary>
    /// A variable-size Array of objects that can be accessed by multiple Threads
    /// </summary>
    /// <typeparam name="T">Type of Items stored in the Array</typeparam>
    public class USafeArray<T>
    {
        readonly List<T> _list;

        /// <summary>
        /// Private and readonly, so every locked member shares one monitor that outside code cannot
        /// take.
        /// </summary>
        readonly object _lock;

        /// <summary>
        /// Creates a new instance of the USafeArray class
        /// </summary>
        public USafeArray()
        {
            _list = new List<T>();

            _lock = new object();
        }

        /// <summary>
        /// Creates a new instance of the USafeArray class
        /// </summary>
        /// <param name="capacity">The initial Capacity of the new USafeArray instance</param>
        /// <exception cref="System.ArgumentOutOfRangeException"/>
        public USafeArray(int capacity)
        {
            // A negative capacity throws ArgumentOutOfRangeException.
            _list = new List<T>(capacity);

            _lock = new object();
        }

        /// <summary>
        /// Gets the Capacity of the USafeArray
        /// </summary>
        public int Capacity => _list.Capacity;

        /// <summary>
        /// Returns an array of all items within the USafeArray
        /// </summary>
        public T[] Items
        {
            get
            {
                lock (_lock)
                {
                    return _list.ToArray();
                }
            }
        }

        /// <summary>
        /// Gets or sets the Item at the specified Index
        /// </summary>
        /// <param name="key">The Index of the Item</param>
        public T this[int key]
        {
            get => Get(key);
            set => Set(key, value);
        }

        /// <summary>
        /// Gets the Number of Items within the USafeArray
        /// </summary>
        public int Count => _list.Count;

        /// <summary>
        /// Clears all Items from the USafeArray
        /// </summary>
        public void Clear()
        {
            lock (_lock)
            {
                _list.Clear();
            }
        }

        /// <summary>
        /// Removes the first Item of the specified value from the USafeArray
        /// </summary>
        /// <param name="value">The Value to remove from the USafeArray</param>
        public void Remove(T value)
        {
            lock (_lock)
            {
                // Only the first item equal under the default comparer is removed; an absent value
                // leaves the list unchanged.
                if (_list.Contains(value))
                    _list.Remove(value);
            }
        }

        /// <summary>
        /// Removes the Item at the specified Index from the USafeArray
        /// </summary>
        /// <param name="index">The Index of the Item to remove</param>
        public void RemoveAt(int index)
        {
            lock (_lock)
            {
                // Count is read inside the lock, so the bounds check and the removal see the same
                // list; an out-of-range index returns without removing anything or throwing.
                if ((index < 0) || (index >= Count))
                    return;

                _list.RemoveAt(index);
            }
        }

        /// <summary>
        /// Adds an item to the USafeArray
        /// </summary>
        /// <param name="value">The Value to add to the USafeArray</param>
        public void Add(T value)
        {
            lock (_lock)
            {
                _list.Add(value);
            }
        }

        /// <summary>
        /// Sets the value of the Item at the specified Index to the specified value
        /// </summary>
        /// <param name="index">The Index of the Item to modify</param>
        /// <param name="value">The value to assign to the Item</param>
        public void Set(int index, T value)
        {
            lock (_lock)
            {
                // An out-of-range index is ignored; setting index Count does not append, so Add
                // must be used to grow the list.
                if ((index < 0) || (index >= Count))
                    return;

                _list[index] = value;
            }
        }

        /// <summary>
        /// Gets the Value of the Item at the specified Index
        /// </summary>
        /// <param name="index">The Index of the requested item</param>
        /// <returns>The Value of the Item at the specified Index</returns>
        public T Get(int index)
        {
            lock (_lock)
            {
                // An out-of-range index yields default(T), such as null or zero, so a stored
                // default value cannot be told apart from a miss.
                return ((index < 0) || (index >= Count)) ? default(T) : _list[index];
            }
        }
    }
}
