/*
 * Extension methods that copy a sequence into an array manager or into a lock-guarded dictionary,
 * plus that dictionary. Every dictionary member takes one private lock around a plain Dictionary.
 * Arrays of pairs, keys and values are built on first read and reused until a write discards them,
 * so repeated reads between writes return the same array instances. Duplicate or missing keys
 * never throw: adding replaces the entry, and reading a missing key yields the default value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik.LGenerics;

public static class UGenerics
{
    /// <summary>
    /// Starts from an empty manager and appends every element of source in enumeration order.
    /// </summary>
    public static UArrayManager<TSource> ToArrayManager<TSource>(this IEnumerable<TSource> source)
    {
        UArrayManager<TSource> _arrayManager = new UArrayManager<TSource>([]);
        _arrayManager.AddRange(source);
        return _arrayManager;
    }

    /// <summary>
    /// Each element goes through Add, so a key repeated in source keeps its last element; for keys
    /// a, b, a the value from the third item wins.
    /// </summary>
    public static USafeDictionary<TKey, TElement> ToSafeDictionary<TSource, TKey, TElement>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector)
    {
        USafeDictionary<TKey, TElement> _arrayManager = new USafeDictionary<TKey, TElement>();
        foreach (TSource _source in source)
        {
            _arrayManager.Add(keySelector(_source), elementSelector(_source));
        }
        return _arrayManager;
    }
}

public class USafeDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
{
    private readonly Dictionary<TKey, TValue> _dict;
    /// <summary>
    /// A null cache means it is stale and is rebuilt on the next read of the matching property.
    /// </summary>
    private KeyValuePair<TKey, TValue>[]? _cachedDict;
    private TKey[]? _cachedKeys;
    private TValue[]? _cachedValues;
    private readonly object _lock;

    public USafeDictionary()
    {
        _dict = new Dictionary<TKey, TValue>();
        _cachedDict = null;
        _cachedKeys = null;
        _cachedValues = null;
        _lock = new object();
    }

    public int Count
    {
        get
        {
            lock (_lock)
            {
                return _dict.Count;
            }
        }
    }

    public KeyValuePair<TKey, TValue>[] Content
    {
        get
        {
            lock (_lock)
            {
                if (_cachedDict == null)
                {
                    // The order follows the dictionary's enumeration, the same order the Keys and
                    // Values arrays use.
                    _cachedDict = _dict.ToArray();
                }
                return _cachedDict;
            }
        }
    }

    public TKey[] Keys
    {
        get
        {
            lock (_lock)
            {
                if (_cachedKeys == null)
                {
                    _cachedKeys = _dict.Keys.ToArray();
                }
                return _cachedKeys;
            }
        }
    }

    public TValue[] Values
    {
        get
        {
            lock (_lock)
            {
                if (_cachedValues == null)
                {
                    _cachedValues = _dict.Values.ToArray();
                }
                return _cachedValues;
            }
        }
    }

    public TValue this[TKey i]
    {
        get
        {
            return Get(i);
        }
        set
        {
            Set(i, value);
        }
    }

    public void Clear()
    {
        lock (_lock)
        {
            _dict.Clear();
            _cachedDict = null;
            _cachedKeys = null;
            _cachedValues = null;
        }
    }

    /// <summary>
    /// Unlike Dictionary.Add, an existing key is removed first, so the call replaces its entry
    /// instead of throwing; all three caches are then cleared.
    /// </summary>
    public void Add(TKey key, TValue value)
    {
        lock (_lock)
        {
            if (_dict.ContainsKey(key))
            {
                _dict.Remove(key);
            }
            _dict.Add(key, value);
            _cachedDict = null;
            _cachedKeys = null;
            _cachedValues = null;
        }
    }

    /// <summary>
    /// A missing key is ignored and leaves the caches intact.
    /// </summary>
    public void Remove(TKey key)
    {
        lock (_lock)
        {
            if (_dict.ContainsKey(key))
            {
                _dict.Remove(key);
                _cachedDict = null;
                _cachedKeys = null;
                _cachedValues = null;
            }
        }
    }

    public bool ContainsKey(TKey key)
    {
        lock (_lock)
        {
            return _dict.ContainsKey(key);
        }
    }

    public bool ContainsValue(TValue value)
    {
        lock (_lock)
        {
            return _dict.ContainsValue(value);
        }
    }

    public bool TryGetValue(TKey key, out TValue value)
    {
        lock (_lock)
        {
            return _dict.TryGetValue(key, out value);
        }
    }

    public void Set(TKey key, TValue value)
    {
        lock (_lock)
        {
            // Overwriting an existing key leaves the key set unchanged, so the cached key array
            // stays valid and only the pair and value caches are cleared.
            if (_dict.ContainsKey(key))
            {
                _dict[key] = value;
                _cachedDict = null;
                _cachedValues = null;
            }
            else
            {
                _dict.Add(key, value);
                _cachedDict = null;
                _cachedKeys = null;
                _cachedValues = null;
            }
        }
    }

    /// <summary>
    /// A missing key returns default(TValue), for example 0 for int, which callers cannot tell
    /// apart from a stored default; TryGetValue reports the difference.
    /// </summary>
    public TValue Get(TKey key)
    {
        lock (_lock)
        {
            if (!_dict.TryGetValue(key, out TValue value))
            {
                return default!;
            }
            return value;
        }
    }

    /// <summary>
    /// Walks the Content array and holds the lock until enumeration ends or the enumerator is
    /// disposed. The nested lock taken by Content succeeds because Monitor locks are reentrant for
    /// the same thread.
    /// </summary>
    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
    {
        lock (_lock)
        {
            for (int i = 0; i < Content.Length; i++)
            {
                KeyValuePair<TKey, TValue> loopVariable = Content[i];
                yield return loopVariable;
            }
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
