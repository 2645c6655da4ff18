/*
 * Wraps a List in one private lock object, so that nearly every member reads or changes it as one
 * locked step. Scanning members such as Any, Find and ForEach call the caller's delegate while
 * that lock is held. Each successful change clears the cached array, which Content rebuilds on its
 * next read, except Sort, which stores its sorted array as the new cache. Most index-based members
 * report a bad position by returning false or default(TValue) instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik.LGenerics
{
    /// <summary>
    /// List wrapper whose members all take _lock, except UFunctorComparer. _cachedList
    /// holds an array snapshot of _list for Content, and every change sets it back to null so the
    /// next read rebuilds it.
    /// </summary>
    public class USafeList<TValue> : IEnumerable<TValue>
    {
        private readonly List<TValue> _list;
        /// <summary>
        /// Null means the cache is stale; otherwise the same array instance is handed to every
        /// Content caller until the next change.
        /// </summary>
        private TValue[] _cachedList;
        /// <summary>
        /// A private object rather than this, so outside code cannot take the same lock.
        /// </summary>
        private readonly object _lock;

        public USafeList()
        {
            _list = new List<TValue>();
            _cachedList = null;
            _lock = new object();
        }

        /// <summary>
        /// Appends the arguments in order through Add, so USafeList(1, 2, 3) holds [1, 2, 3].
        /// </summary>
        public USafeList(params TValue[] args)
        {
            _list = new List<TValue>();
            _cachedList = null;
            _lock = new object();

            foreach (var arg in args)
            {
                Add(arg);
            }
        }

        public int Count
        {
            get
            {
                lock (_lock)
                {
                    return _list.Count;
                }
            }
        }

        /// <summary>
        /// Callers share the returned array until the list changes, so writing into it changes what
        /// other readers of Content see.
        /// </summary>
        public TValue[] Content
        {
            get
            {
                TValue[] d;
                lock (_lock)
                {
                    var g = _cachedList;
                    // A null cache means the list changed since the last build, so a fresh copy is
                    // made and kept.
                    if (g == null)
                    {
                        _cachedList = d = _list.ToArray();
                        g = d;
                    }
                    d = g;
                }
                return d;
            }
        }

        public TValue this[int i]
        {
            get => Get(i);
            set => Set(i, value);
        }

        public bool Clear()
        {
            lock (_lock)
            {
                _list.Clear();
                _cachedList = null;
                return true;
            }
        }
        /// <summary>
        /// A null comparison, or a list of zero or one items, leaves the list as it is. Count takes
        /// the lock on its own before the sort takes it again.
        /// </summary>
        public void Sort(Comparison<TValue> comparison)
        {
            if (comparison == null)
            {
                return;
            }
            if (Count <= 1)
            {
                return;
            }

            // Sorts a fresh copy of _list and rebuilds _list from it. The sorted array is then kept
            // as the cache, so Content returns it without another copy.
            lock (_lock)
            {
                var array = _list.ToArray();
                // The Array.Sort overload with a range needs an IComparer, so the delegate is
                // wrapped.
                var comparer = new UFunctorComparer<TValue>(comparison);
                Array.Sort(array, 0, array.Length, comparer);
                _list.Clear();
                _list.AddRange(array);
                _cachedList = array;
            }
        }

        public bool Any(Predicate<TValue> match)
        {
            lock (_lock)
            {
                foreach (var value in _list)
                {
                    if (match(value))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public int CountMatches(Predicate<TValue> match)
        {
            lock (_lock)
            {
                var count = 0;
                foreach (var value in _list)
                {
                    if (match(value))
                    {
                        count++;
                    }
                }
                return count;
            }
        }
        /// <summary>
        /// Gives the same result as Find. When nothing matches it returns default(TValue), which
        /// looks the same as a stored default value.
        /// </summary>
        public TValue FirstOrDefault(Predicate<TValue> match)
        {
            lock (_lock)
            {
                foreach (var value in _list)
                {
                    if (match(value))
                    {
                        return value;
                    }
                }
                return default(TValue);
            }
        }

        /// <summary>
        /// Walks from the end, so it returns the last match: for [1, 4, 6] with an even test it
        /// gives 6.
        /// </summary>
        public TValue LastOrDefault(Predicate<TValue> match)
        {
            lock (_lock)
            {
                for (var i = _list.Count - 1; i >= 0; i--)
                {
                    var value = _list[i];
                    if (match(value))
                    {
                        return value;
                    }
                }
                return default(TValue);
            }
        }

        public TValue Find(Predicate<TValue> match)
        {
            lock (_lock)
            {
                foreach (var value in _list)
                {
                    if (match(value))
                    {
                        return value;
                    }
                }
                return default(TValue);
            }
        }

        
        /// <summary>
        /// Returns -1 when no item matches.
        /// </summary>
        public int FindIndex(Predicate<TValue> match)
        {
            lock (_lock)
            {
                for (var i = 0; i < _list.Count; i++)
                {
                    var value = _list[i];
                    if (match(value))
                    {
                        return i;
                    }
                }
                return -1;
            }
        }

        /// <summary>
        /// The action runs under the lock. A call from the action back into this list on the same
        /// thread enters the lock again, but a change then makes the List enumerator throw
        /// InvalidOperationException.
        /// </summary>
        public void ForEach(Action<TValue> action)
        {
            lock (_lock)
            {
                foreach (var value in _list)
                {
                    action(value);
                }
            }
        }

        public bool Add(TValue value)
        {
            lock (_lock)
            {
                _list.Add(value);
                _cachedList = null;
                return true;
            }
        }

        public bool AddRange(IEnumerable<TValue> value)
        {
            lock (_lock)
            {
                _list.AddRange(value);
                _cachedList = null;
                return true;
            }
        }

        /// <summary>
        /// Behaves like Add, so Push and Pop together use the end of the list as a stack.
        /// </summary>
        public bool Push(TValue value)
        {
            lock (_lock)
            {
                _list.Add(value);
                _cachedList = null;
                return true;
            }
        }

        /// <summary>
        /// On an empty list it returns default(TValue), and the cache is cleared in both cases.
        /// </summary>
        public TValue Pop()
        {
            lock (_lock)
            {
                TValue result;
                if (_list.Count > 0)
                {
                    result = _list[_list.Count - 1];
                    _list.RemoveAt(_list.Count - 1);
                }
                else
                {
                    result = default(TValue);
                }
                _cachedList = null;
                return result;
            }
        }

        /// <summary>
        /// Takes from the front, so every later item moves down one index.
        /// </summary>
        public TValue Shift()
        {
            lock (_lock)
            {
                TValue result;
                if (_list.Count > 0)
                {
                    result = _list[0];
                    _list.RemoveAt(0);
                }
                else
                {
                    result = default(TValue);
                }
                _cachedList = null;
                return result;
            }
        }

        public bool Unshift(TValue value)
        {
            lock (_lock)
            {
                _list.Insert(0, value);
                _cachedList = null;
                return true;
            }
        }

        /// <summary>
        /// Index may equal Count, which appends: with three items, Insert(3, x) appends and
        /// Insert(4, x) returns false.
        /// </summary>
        public bool Insert(int index, TValue value)
        {
            lock (_lock)
            {
                if (index < 0 || index > _list.Count)
                {
                    return false;
                }
                _list.Insert(index, value);
                _cachedList = null;
                return true;
            }
        }

        /// <summary>
        /// Removes only the first equal item, so duplicates stay.
        /// </summary>
        public bool Remove(TValue value)
        {
            lock (_lock)
            {
                if (!_list.Contains(value))
                {
                    return false;
                }
                _list.Remove(value);
                _cachedList = null;
                return true;
            }
        }
        /// <summary>
        /// Each Remove call takes the lock again on the same thread, which a Monitor allows. Each
        /// value removes at most one occurrence.
        /// </summary>
        public bool RemoveAll(TValue[] values)
        {
            lock (_lock)
            {
                var removed = false;
                foreach (var value in values)
                {
                    Remove(value);
                    removed = true;
                }
                return removed;
            }
        }
        public bool RemoveAll(Predicate<TValue> match)
        {
            lock (_lock)
            {
                var removed = false;
                // Matches are collected first because removing from _list during its foreach would
                // throw.
                var list = new USafeList<TValue>();
                foreach (var value in _list)
                {
                    if (match(value))
                    {
                        list.Add(value);
                        removed = true;
                    }
                }
                // Remove takes out one occurrence per collected copy: for [2, 2, 3] with an even
                // test, two 2s are collected and both are removed.
                foreach (var value in list._list)
                {
                    Remove(value);
                }
                return removed;
            }
        }

        public bool RemoveAt(int index)
        {
            lock (_lock)
            {
                if (index < 0 || index >= _list.Count)
                {
                    return false;
                }
                _list.RemoveAt(index);
                _cachedList = null;
                return true;
            }
        }

        /// <summary>
        /// Index must point at an existing item, so an empty list, or index equal to Count, returns
        /// false even when count is 0. With five items, (3, 2) succeeds and (3, 3) returns false.
        /// </summary>
        public bool RemoveRange(int index, int count)
        {
            lock (_lock)
            {
                if (index < 0 || index >= _list.Count)
                {
                    return false;
                }
                if (index + count > _list.Count)
                {
                    return false;
                }
                _list.RemoveRange(index, count);
                _cachedList = null;
                return true;
            }
        }

        public bool Reverse()
        {
            lock (_lock)
            {
                _list.Reverse(0, _list.Count);
                _cachedList = null;
                return true;
            }
        }

        public bool Reverse(int index, int count)
        {
            lock (_lock)
            {
                if (index < 0)
                {
                    return false;
                }
                if (count < 0)
                {
                    return false;
                }
                // This keeps the range inside the list: with five items, index 3 and count 3 gives
                // 5 - 3 = 2 < 3, so it returns false.
                if (_list.Count - index < count)
                {
                    return false;
                }
                _list.Reverse(index, count);
                _cachedList = null;
                return true;
            }
        }

        public bool Contains(TValue value)
        {
            lock (_lock)
            {
                return _list.Contains(value);
            }
        }

        public bool Contains(Predicate<TValue> match)
        {
            lock (_lock)
            {
                foreach (var value in _list)
                {
                    if (match(value))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Copies the first count items into a new list with its own lock. A count of zero or less
        /// gives an empty list, and a count above Count copies every item.
        /// </summary>
        public USafeList<TValue> Take(int count)
        {
            lock (_lock)
            {
                var list = new USafeList<TValue>();
                foreach (var value in _list)
                {
                    if (count <= 0)
                    {
                        return list;
                    }
                    list.Add(value);
                    count--;
                }
                return list;
            }
        }

        /// <summary>
        /// Returns false when out of range. The indexer setter drops this result, so a bad index
        /// there does nothing.
        /// </summary>
        public bool Set(int index, TValue value)
        {
            lock (_lock)
            {
                if (index < 0 || index >= _list.Count)
                {
                    return false;
                }
                _list[index] = value;
                _cachedList = null;
                return true;
            }
        }

        /// <summary>
        /// Out of range gives default(TValue), and the indexer getter returns the same.
        /// </summary>
        public TValue Get(int index)
        {
            lock (_lock)
            {
                if (index < 0 || index >= _list.Count)
                {
                    return default(TValue);
                }
                return _list[index];
            }
        }

        /// <summary>
        /// The lock is taken on the first MoveNext and held until enumeration ends or is disposed.
        /// Count is read again on each step, which enters the held lock again.
        /// </summary>
        public IEnumerator<TValue> GetEnumerator()
        {
            lock (_lock)
            {
                for (int i = 0; i < Count; i++)
                {
                    yield return _list[i];
                }
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Adapts a Comparison delegate to IComparer so that Sort can pass it to Array.Sort.
        /// </summary>
        internal sealed class UFunctorComparer<T> : IComparer<T>
        {
            private readonly Comparison<T> _comparison;
            
            public UFunctorComparer(Comparison<T> c)
            {
                _comparison = c;
            }

            public int Compare(T x, T y)
            {
                return _comparison(x, y);
            }
        }
    }
}
