using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.UParser.LSpk;

namespace Sputnik.LEngine
{
	/// <summary>
	/// A script array: an ordered map from string keys to values that serves both as a list and
	/// as a hash. Keys that are the plain decimal text of a whole number ("0", "12", "-3") are
	/// integer keys and form the list side; every other key ("a", "007", "1.5") is a hash key.
	/// Entries keep the order in which their keys were first stored; replacing a value keeps its
	/// place. Push gives the next integer key after the highest one ever used (TopLevel), so keys
	/// stay unique. Values are stored as the USv instances handed in; copying is up to the caller
	/// (or Clone).
	/// </summary>
	public class UAv : IUDisposable
	{
		/// <summary>
		/// One stored key and value. Pos is the entry's slot in _entries.
		/// </summary>
		private sealed class UAvEntry
		{
			public string Key;
			public USv Value;
			public bool IsInt;
			public long IntKey;
			public int Pos;
		}

		/// <summary>
		/// The enumerable GetHash hands out: a snapshot of the pairs in array order. The order is
		/// already total, so a further ThenBy leaves it as it is.
		/// </summary>
		private sealed class UAvHashView : IOrderedEnumerable<KeyValuePair<string, USv>>
		{
			private readonly KeyValuePair<string, USv>[] _items;

			public UAvHashView(KeyValuePair<string, USv>[] items)
			{
				_items = items;
			}

			public IOrderedEnumerable<KeyValuePair<string, USv>> CreateOrderedEnumerable<TKey>(
				Func<KeyValuePair<string, USv>, TKey> keySelector, IComparer<TKey> comparer, bool descending)
			{
				return this;
			}

			public IEnumerator<KeyValuePair<string, USv>> GetEnumerator()
			{
				return ((IEnumerable<KeyValuePair<string, USv>>)_items).GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}

		// Removed entries leave a null slot until the list is compacted.
		private List<UAvEntry> _entries;
		private Dictionary<string, UAvEntry> _map;
		private int _holes;
		private int _intCount;
		private long _top;
		private long _bottom;

		#region Constructors

		public UAv()
		{
			_entries = new List<UAvEntry>();
			_map = new Dictionary<string, UAvEntry>();
			IsDisposed = false;
		}

		/// <summary>
		/// A list of the values given, stored as they are, under keys 0, 1, 2 ...
		/// </summary>
		public UAv(params USv[] values) : this()
		{
			if (values == null)
			{
				return;
			}
			foreach (var value in values)
			{
				Push(value ?? new USv());
			}
		}

		/// <summary>
		/// From one value: an array value gives its entries (keys and value instances taken over as
		/// they are, so pass a clone to get an independent array), anything else becomes the only
		/// element.
		/// </summary>
		public UAv(USv value) : this()
		{
			if (value is null)
			{
				return;
			}
			if (value.Type == USvType.Array)
			{
				var source = value.GetArray();
				foreach (var entry in source.Live())
				{
					Set(entry.Key, entry.Value);
				}
				_top = Math.Max(_top, source._top);
				_bottom = Math.Min(_bottom, source._bottom);
				return;
			}
			Push(value);
		}

		/// <summary>
		/// A list of strings under keys 0, 1, 2 ...; null strings become empty ones.
		/// </summary>
		public UAv(IEnumerable<string> values) : this()
		{
			if (values == null)
			{
				return;
			}
			foreach (var value in values)
			{
				Push(new USv(value));
			}
		}

		#endregion

		#region State

		public bool IsDisposed { get; set; }

		/// <summary>
		/// Number of entries.
		/// </summary>
		public int Count => _map.Count;

		/// <summary>
		/// The lowest integer key in use since the array was last renumbered (0 when there is none
		/// below 0). Shift moves it up past the key it removes.
		/// </summary>
		public long BottomLevel => _bottom;

		/// <summary>
		/// The key the next Push gets: one past the highest integer key used since the array was
		/// last renumbered. Deleting keys does not lower it, except Pop of the last key.
		/// </summary>
		public long TopLevel => _top;

		/// <summary>
		/// Restores BottomLevel, e.g. after reading a saved array.
		/// </summary>
		public long SetBottomLevel
		{
			set => _bottom = value;
		}

		/// <summary>
		/// Restores TopLevel, e.g. after reading a saved array. Push still never reuses a key
		/// that is taken.
		/// </summary>
		public long SetTopLevel
		{
			set => _top = value;
		}

		/// <summary>
		/// Entries whose key is a hash key.
		/// </summary>
		public int HashCount => _map.Count - _intCount;

		/// <summary>
		/// Entries whose key is an integer key.
		/// </summary>
		public int NonHashCount => _intCount;

		/// <summary>
		/// Length of the list side: the integer keys, taken in array order, as far as they run 0,
		/// 1, 2 ... without a gap. Hash keys in between do not break the run; for ["a" => 1, 5, 6]
		/// it is 2.
		/// </summary>
		public int ListCount
		{
			get
			{
				var n = 0;
				foreach (var entry in Live())
				{
					if (!entry.IsInt)
					{
						continue;
					}
					if (entry.IntKey != n)
					{
						break;
					}
					n++;
				}
				return n;
			}
		}

		/// <summary>
		/// True when the whole array is a plain list with keys 0, 1, 2 ... in order (an empty
		/// array included).
		/// </summary>
		public bool IsList => _intCount == _map.Count && ListCount == Count;

		/// <summary>
		/// Same test as IsList: the array can be used as a plain list.
		/// </summary>
		public bool IsArray => IsList;

		/// <summary>
		/// True when at least one key is an integer key.
		/// </summary>
		public bool IsListAny => _intCount > 0;

		/// <summary>
		/// True when the array has entries and every key is a hash key.
		/// </summary>
		public bool IsHash => _map.Count > 0 && _intCount == 0;

		/// <summary>
		/// True when at least one key is a hash key.
		/// </summary>
		public bool IsHashAny => HashCount > 0;

		/// <summary>
		/// The one kind shared by every value, nested arrays looked into (see GetHashRecursive);
		/// Null when the values differ or there are none.
		/// </summary>
		public USvType SameType
		{
			get
			{
				var type = USvType.Null;
				var first = true;
				foreach (var pair in GetHashRecursive())
				{
					if (first)
					{
						type = pair.Value.Type;
						first = false;
					}
					else if (pair.Value.Type != type)
					{
						return USvType.Null;
					}
				}
				return type;
			}
		}

		/// <summary>
		/// True when there is at least one value and all values, nested arrays looked into, are of
		/// one kind.
		/// </summary>
		public bool IsSameType
		{
			get
			{
				var leaves = GetHashRecursive();
				return leaves.Count > 0 && leaves.All(c => c.Value.Type == leaves[0].Value.Type);
			}
		}

		/// <summary>
		/// The values converted to text, in array order.
		/// </summary>
		public string[] ValuesAsString => Live().Select(c => c.Value.ToString()).ToArray();

		/// <summary>
		/// A snapshot of the pairs in array order.
		/// </summary>
		public KeyValuePair<string, USv>[] Array => Snapshot();

		/// <summary>
		/// The keys in array order.
		/// </summary>
		public string[] Keys => Live().Select(c => c.Key).ToArray();

		/// <summary>
		/// The value instances in array order.
		/// </summary>
		public USv[] Values => Live().Select(c => c.Value).ToArray();

		#endregion

		#region Access

		/// <summary>
		/// The value stored under key. A missing key gives a new Null value that is not stored, so
		/// lookups can be chained (Get(name).GetObject&lt;T&gt;() gives default when name is absent);
		/// use KeyExists to tell a missing key from a stored Null.
		/// </summary>
		public USv Get(string key)
		{
			return Find(key) ?? new USv();
		}

		public USv Get(long key)
		{
			return Get(KeyText(key));
		}

		/// <summary>
		/// The value under key, or defaultValue when the key is not there; with clone a copy of
		/// whichever it is, so the caller may change it freely.
		/// </summary>
		public USv Get(string key, USv defaultValue, bool clone)
		{
			var value = Find(key) ?? defaultValue;
			if (value is null)
			{
				return null;
			}
			return clone ? value.Clone() : value;
		}

		public bool KeyExists(string key)
		{
			return key != null && _map.ContainsKey(key);
		}

		/// <summary>
		/// By position in array order, whatever the keys: reading past the end gives a new Null
		/// value; writing replaces the value at that position, or pushes when the position is the
		/// end.
		/// </summary>
		public USv this[int position]
		{
			get
			{
				Compact();
				if (position < 0 || position >= _entries.Count)
				{
					return new USv();
				}
				return _entries[position].Value;
			}
			set
			{
				Compact();
				if (position >= 0 && position < _entries.Count)
				{
					_entries[position].Value = value ?? new USv();
				}
				else if (position == _entries.Count)
				{
					Push(value ?? new USv());
				}
			}
		}

		/// <summary>
		/// A snapshot of the pairs in array order; changing the array while walking it is safe.
		/// </summary>
		public IOrderedEnumerable<KeyValuePair<string, USv>> GetHash()
		{
			return new UAvHashView(Snapshot());
		}

		/// <summary>
		/// The pairs in array order with nested arrays opened up: an array value is replaced by its
		/// own pairs, at any depth, so only non-array values come out (each with the key it has in
		/// its own array). An array met again inside itself is skipped.
		/// </summary>
		public List<KeyValuePair<string, USv>> GetHashRecursive()
		{
			var result = new List<KeyValuePair<string, USv>>();
			CollectLeaves(this, result, new HashSet<UAv>());
			return result;
		}

		private static void CollectLeaves(UAv av, List<KeyValuePair<string, USv>> result, HashSet<UAv> path)
		{
			if (!path.Add(av))
			{
				return;
			}
			foreach (var entry in av.Live())
			{
				if (entry.Value.Type == USvType.Array)
				{
					CollectLeaves(entry.Value.GetArray(), result, path);
				}
				else
				{
					result.Add(new KeyValuePair<string, USv>(entry.Key, entry.Value));
				}
			}
			path.Remove(av);
		}

		#endregion

		#region Storing

		/// <summary>
		/// Stores the value instance under key. An existing key keeps its place and gets the new
		/// value (the old one is not disposed); a new key goes to the end.
		/// </summary>
		public void Set(string key, USv value)
		{
			if (key == null)
			{
				key = "";
			}
			if (value is null)
			{
				value = new USv();
			}
			if (_map.TryGetValue(key, out var entry))
			{
				entry.Value = value;
				return;
			}
			Append(key, value);
		}

		public void Set(long key, USv value)
		{
			Set(KeyText(key), value);
		}

		/// <summary>
		/// Stores a host value converted by the USv(object) constructor, which copies arrays and
		/// values rather than sharing them.
		/// </summary>
		public void Set(string key, object value)
		{
			Set(key, value as USv ?? new USv(value));
		}

		/// <summary>
		/// Adds the value instance at the end under the next integer key (TopLevel).
		/// </summary>
		public void Push(USv value)
		{
			var key = _top;
			while (_map.ContainsKey(KeyText(key)) && key < long.MaxValue)
			{
				key++;
			}
			Append(KeyText(key), value ?? new USv());
		}

		/// <summary>
		/// Pushes a host value converted by the USv(object) constructor.
		/// </summary>
		public void Push(object value)
		{
			Push(value as USv ?? new USv(value));
		}

		/// <summary>
		/// Puts the value instance in front of every entry and renumbers the integer keys from 0 in
		/// array order, so it becomes key 0.
		/// </summary>
		public void Unshift(USv value)
		{
			InsertFront(new[] { value ?? new USv() });
		}

		/// <summary>
		/// Adds the entries of another array: values under integer keys are pushed (renumbered),
		/// values under hash keys are set under the same key. With clone the values are copied,
		/// otherwise the instances are shared.
		/// </summary>
		public void Append(UAv other, bool clone)
		{
			if (other is null)
			{
				return;
			}
			foreach (var entry in other.Live().ToList())
			{
				var value = clone ? entry.Value.Clone() : entry.Value;
				if (entry.IsInt)
				{
					Push(value);
				}
				else
				{
					Set(entry.Key, value);
				}
			}
		}

		/// <summary>
		/// Empties the array and refills it from pairs: integer keys are renumbered 0, 1, 2 ... in
		/// list order, hash keys are kept. The value instances are taken as they are.
		/// </summary>
		public void SetFromList(List<KeyValuePair<string, USv>> list)
		{
			ClearNoDispose();
			if (list == null)
			{
				return;
			}
			foreach (var pair in list)
			{
				if (IsIntKey(pair.Key, out _))
				{
					Push(pair.Value);
				}
				else
				{
					Set(pair.Key, pair.Value);
				}
			}
		}

		/// <summary>
		/// Evaluates each argument from start on and stores it. A `key => value` argument stores
		/// the value under the key's text; any other argument is pushed (Eq, AppendEq) or put in
		/// front (AppendBackEq, the arguments keeping their order). Other operations combine the
		/// argument into the value already under that key through USv.DoOperation. Unless byRef is
		/// set the values are stored as copies. Returns the number of entries afterwards.
		/// </summary>
		public int PopulateArray(USpkComputableList args, UOperationType op, UStack stack, bool byRef, int start = 0)
		{
			if (args == null)
			{
				return Count;
			}
			var front = new List<USv>();
			for (var i = Math.Max(start, 0); i < args.Count; i++)
			{
				var arg = args[i];
				if (arg is USpkKeyValue pair)
				{
					var key = pair.Key.GetSv(stack).ToString();
					var keyed = pair.Value.GetSv(stack);
					StoreArgument(key, byRef ? keyed : keyed.Clone(), op);
				}
				else
				{
					var value = arg.GetSv(stack);
					value = byRef ? value : value.Clone();
					if (op == UOperationType.AppendBackEq || op == UOperationType.ArrayUnshift)
					{
						front.Add(value);
					}
					else
					{
						Push(value);
					}
				}
				if (stack != null && stack.Handler.ExceptionTriggered)
				{
					break;
				}
			}
			if (front.Count > 0)
			{
				InsertFront(front);
			}
			return Count;
		}

		private void StoreArgument(string key, USv value, UOperationType op)
		{
			switch (op)
			{
				case UOperationType.None:
				case UOperationType.Eq:
				case UOperationType.AppendEq:
				case UOperationType.AppendBackEq:
				case UOperationType.ArrayPush:
				case UOperationType.ArrayUnshift:
					Set(key, value);
					return;
			}
			var existing = Find(key);
			if (existing is null)
			{
				Set(key, value);
				return;
			}
			USv.DoOperation(existing, value, op);
		}

		#endregion

		#region Removing

		/// <summary>
		/// Removes the key and reports whether it was there. The removed value is not disposed.
		/// With reindex, removing an integer key renumbers the integer keys 0, 1, 2 ... in array
		/// order (so a list closes the gap); without it the other keys stay as they are.
		/// </summary>
		public bool Delete(string key, bool reindex = false)
		{
			if (key == null || !_map.TryGetValue(key, out var entry))
			{
				return false;
			}
			Remove(entry);
			if (reindex && entry.IsInt)
			{
				Order();
			}
			return true;
		}

		/// <summary>
		/// Removes the key and nothing else: no renumbering, no disposing, so the value can be
		/// stored again under another key.
		/// </summary>
		public bool DeleteDirect(string key)
		{
			return Delete(key, false);
		}

		/// <summary>
		/// Takes the last entry out. Popping the highest integer key lowers TopLevel, so the next
		/// Push reuses it.
		/// </summary>
		public bool Pop(out USv value)
		{
			var entry = LastLive();
			if (entry == null)
			{
				value = null;
				return false;
			}
			Remove(entry);
			if (entry.IsInt && entry.IntKey == _top - 1)
			{
				_top = entry.IntKey;
			}
			value = entry.Value;
			return true;
		}

		/// <summary>
		/// Takes the first entry out. The other keys are left as they are (Order renumbers them);
		/// shifting the lowest integer key raises BottomLevel past it.
		/// </summary>
		public bool Shift(out USv value)
		{
			var entry = FirstLive();
			if (entry == null)
			{
				value = null;
				return false;
			}
			Remove(entry);
			if (entry.IsInt && entry.IntKey == _bottom && _bottom < _top)
			{
				_bottom = entry.IntKey + 1;
			}
			value = entry.Value;
			return true;
		}

		/// <summary>
		/// Removes every entry and disposes the removed values, so other holders of those values
		/// see Null from then on. With recursive, nested arrays are emptied the same way first.
		/// Reports whether there was anything to remove.
		/// </summary>
		public bool Clear(bool recursive = false)
		{
			var removed = _map.Count > 0;
			var values = Live().Select(c => c.Value).ToList();
			ClearNoDispose();
			foreach (var value in values)
			{
				if (recursive && value.Type == USvType.Array)
				{
					var inner = value.GetArray();
					if (!ReferenceEquals(inner, this))
					{
						inner.Clear(true);
					}
				}
				value.Dispose();
			}
			return removed;
		}

		/// <summary>
		/// Removes every entry and leaves the values alone, for values still used elsewhere. The
		/// key counters start again from 0.
		/// </summary>
		public void ClearNoDispose()
		{
			_entries = new List<UAvEntry>();
			_map = new Dictionary<string, UAvEntry>();
			_holes = 0;
			_intCount = 0;
			_top = 0;
			_bottom = 0;
		}

		/// <summary>
		/// Empties the array and marks it disposed. The values are let go, not disposed: a stack
		/// frame's locals may hold variables passed by reference that still belong to the caller.
		/// </summary>
		public void Dispose()
		{
			if (IsDisposed)
			{
				return;
			}
			IsDisposed = true;
			ClearNoDispose();
		}

		#endregion

		#region Reordering

		/// <summary>
		/// Renumbers the integer keys 0, 1, 2 ... in array order; hash keys and the order stay.
		/// </summary>
		public void Order()
		{
			Compact();
			long next = 0;
			foreach (var entry in _entries)
			{
				if (!entry.IsInt)
				{
					continue;
				}
				_map.Remove(entry.Key);
			}
			foreach (var entry in _entries)
			{
				if (!entry.IsInt)
				{
					continue;
				}
				entry.IntKey = next;
				entry.Key = KeyText(next);
				_map[entry.Key] = entry;
				next++;
			}
			_top = next;
			_bottom = 0;
		}

		/// <summary>
		/// Reverses the order of the entries and renumbers the integer keys from 0 in the new
		/// order, so a list [a, b, c] becomes [c, b, a].
		/// </summary>
		public void Reverse()
		{
			Compact();
			_entries.Reverse();
			Renumber();
			Order();
		}

		#endregion

		#region Copying and searching

		/// <summary>
		/// A deep copy: every value is cloned (nested arrays too); an array that contains itself is
		/// copied once and the copy contains itself the same way.
		/// </summary>
		public UAv Clone()
		{
			return CloneInto(new Dictionary<UAv, UAv>());
		}

		private UAv CloneInto(Dictionary<UAv, UAv> done)
		{
			if (done.TryGetValue(this, out var existing))
			{
				return existing;
			}
			var copy = new UAv();
			done.Add(this, copy);
			foreach (var entry in Live())
			{
				var value = entry.Value;
				USv cloned;
				if (value.Type == USvType.Array && !value.IsDisposed)
				{
					cloned = new USv(value.GetArray().CloneInto(done));
					cloned.RawType = value.RawType;
				}
				else
				{
					cloned = value.Clone();
				}
				copy.Append(entry.Key, cloned);
			}
			copy._top = _top;
			copy._bottom = _bottom;
			return copy;
		}

		/// <summary>
		/// Looks for a value. By default values are compared with loose equality (==); Strict
		/// compares with ===; String compares the text, IgnoreCase the text without regard to
		/// case; Recursive also looks inside nested arrays.
		/// </summary>
		public bool InArray(USv search, UInArrayFlags flags)
		{
			if (search is null)
			{
				search = new USv();
			}
			return InArray(search, flags, new HashSet<UAv>());
		}

		private bool InArray(USv search, UInArrayFlags flags, HashSet<UAv> path)
		{
			if (!path.Add(this))
			{
				return false;
			}
			var recursive = (flags & UInArrayFlags.Recursive) != 0;
			var ignoreCase = (flags & UInArrayFlags.IgnoreCase) != 0;
			var asString = ignoreCase || (flags & UInArrayFlags.String) != 0;
			var strict = (flags & UInArrayFlags.Strict) != 0;
			var searchText = asString ? search.ToString() : null;
			foreach (var entry in Live().ToList())
			{
				var value = entry.Value;
				if (recursive && value.Type == USvType.Array && search.Type != USvType.Array)
				{
					if (value.GetArray().InArray(search, flags, path))
					{
						return true;
					}
					continue;
				}
				bool hit;
				if (asString)
				{
					hit = string.Equals(value.ToString(), searchText,
						ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
				}
				else
				{
					hit = USv.Compare(strict ? UCompareType.EquateStrict : UCompareType.Equate, value, search).IsTrue();
				}
				if (hit)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The values as text joined with the separator, in array order.
		/// </summary>
		public string JoinArray(string separator)
		{
			return string.Join(separator ?? "", Live().Select(c => c.Value.ToString()));
		}

		/// <summary>
		/// The keys joined with the separator, in array order. With a key/value separator each
		/// item is key, that separator and the value's text instead.
		/// </summary>
		public string JoinHash(string separator, string keyValueSeparator = null)
		{
			if (keyValueSeparator == null)
			{
				return string.Join(separator ?? "", Live().Select(c => c.Key));
			}
			return string.Join(separator ?? "", Live().Select(c => c.Key + keyValueSeparator + c.Value.ToString()));
		}

		#endregion

		#region Serialization

		/// <summary>
		/// The array in the text form of USerializer.
		/// </summary>
		public string Serialize(UStack stack)
		{
			using (var serializer = new USerializer(stack))
			{
				return serializer.Serialize(new USv(this));
			}
		}

		/// <summary>
		/// Reads text made by Serialize; anything that is not an array gives an empty array.
		/// </summary>
		public static UAv Unserialize(string serialization, UStack stack)
		{
			using (var serializer = new USerializer(stack))
			{
				var sv = serializer.Unserialize(serialization);
				return sv != null && sv.Type == USvType.Array ? sv.GetArray() : new UAv();
			}
		}

		/// <summary>
		/// The array in the byte form of USerializerOctets.
		/// </summary>
		public UOctets SerializeOctets(UStack stack = null)
		{
			using (var serializer = new USerializerOctets(stack))
			{
				return serializer.Serialize(new USv(this));
			}
		}

		/// <summary>
		/// Reads bytes made by SerializeOctets; anything that is not an array gives an empty array.
		/// </summary>
		public static UAv UnserializeOctets(UOctets serialization, UStack stack = null)
		{
			using (var serializer = new USerializerOctets(stack))
			{
				var sv = serializer.Unserialize(serialization);
				return sv != null && sv.Type == USvType.Array ? sv.GetArray() : new UAv();
			}
		}

		#endregion

		public override string ToString()
		{
			return "{Array;Elements:" + Count + ",Bottom:" + BottomLevel + ",Top:" + TopLevel + "}";
		}

		#region Internals

		/// <summary>
		/// The text of an integer key, e.g. 5 gives "5" and -3 gives "-3".
		/// </summary>
		private static string KeyText(long key)
		{
			return key.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// True for the plain decimal text of a whole number: no sign other than a leading '-',
		/// no leading zeros, no spaces, and within the range of a long. "0" and "-3" are integer
		/// keys; "007", "+1", "-0" and "1.0" are not.
		/// </summary>
		private static bool IsIntKey(string key, out long value)
		{
			value = 0;
			if (string.IsNullOrEmpty(key) || key.Length > 20)
			{
				return false;
			}
			var first = key[0];
			if (first != '-' && (first < '0' || first > '9'))
			{
				return false;
			}
			if (!long.TryParse(key, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value))
			{
				return false;
			}
			return KeyText(value) == key;
		}

		/// <summary>
		/// The value stored under key, or null when the key is not there.
		/// </summary>
		internal USv Find(string key)
		{
			if (key == null)
			{
				return null;
			}
			return _map.TryGetValue(key, out var entry) ? entry.Value : null;
		}

		/// <summary>
		/// The live entries in array order.
		/// </summary>
		private IEnumerable<UAvEntry> Live()
		{
			for (var i = 0; i < _entries.Count; i++)
			{
				var entry = _entries[i];
				if (entry != null)
				{
					yield return entry;
				}
			}
		}

		private KeyValuePair<string, USv>[] Snapshot()
		{
			var items = new KeyValuePair<string, USv>[_map.Count];
			var n = 0;
			foreach (var entry in _entries)
			{
				if (entry != null)
				{
					items[n++] = new KeyValuePair<string, USv>(entry.Key, entry.Value);
				}
			}
			return items;
		}

		private UAvEntry FirstLive()
		{
			foreach (var entry in _entries)
			{
				if (entry != null)
				{
					return entry;
				}
			}
			return null;
		}

		private UAvEntry LastLive()
		{
			for (var i = _entries.Count - 1; i >= 0; i--)
			{
				if (_entries[i] != null)
				{
					return _entries[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Adds a new key at the end; the key must not be stored yet.
		/// </summary>
		private void Append(string key, USv value)
		{
			var entry = new UAvEntry { Key = key, Value = value, Pos = _entries.Count };
			if (IsIntKey(key, out var intKey))
			{
				entry.IsInt = true;
				entry.IntKey = intKey;
				_intCount++;
				if (intKey >= _top)
				{
					_top = intKey == long.MaxValue ? long.MaxValue : intKey + 1;
				}
				if (intKey < _bottom)
				{
					_bottom = intKey;
				}
			}
			_entries.Add(entry);
			_map.Add(key, entry);
		}

		private void Remove(UAvEntry entry)
		{
			_map.Remove(entry.Key);
			if (entry.IsInt)
			{
				_intCount--;
			}
			if (entry.Pos == _entries.Count - 1)
			{
				// Trailing slots are dropped at once, which keeps Pop cheap.
				_entries.RemoveAt(entry.Pos);
				while (_entries.Count > 0 && _entries[_entries.Count - 1] == null)
				{
					_entries.RemoveAt(_entries.Count - 1);
					_holes--;
				}
			}
			else
			{
				_entries[entry.Pos] = null;
				_holes++;
				if (_holes > 32 && _holes * 2 > _entries.Count)
				{
					Compact();
				}
			}
		}

		/// <summary>
		/// Closes the slots left by removed entries.
		/// </summary>
		private void Compact()
		{
			if (_holes == 0)
			{
				return;
			}
			_entries = Live().ToList();
			_holes = 0;
			Renumber();
		}

		private void Renumber()
		{
			for (var i = 0; i < _entries.Count; i++)
			{
				_entries[i].Pos = i;
			}
		}

		/// <summary>
		/// Puts the values, in their given order, in front of all entries and renumbers the
		/// integer keys from 0.
		/// </summary>
		private void InsertFront(IList<USv> values)
		{
			Compact();
			var rest = _entries;
			_entries = new List<UAvEntry>(values.Count + rest.Count);
			foreach (var value in values)
			{
				// A temporary key outside the integer keys; Order gives it its number.
				var entry = new UAvEntry { Key = "\0front" + _entries.Count, Value = value, IsInt = true };
				_entries.Add(entry);
				_map[entry.Key] = entry;
				_intCount++;
			}
			_entries.AddRange(rest);
			Renumber();
			Order();
		}

		#endregion
	}
}
