/*
 * Finds short registered patterns of 2 to 8 characters in text fed one symbol at a time. The
 * window holds the last eight symbols, and the low byte of each is packed into a 64-bit key. Each
 * class keeps three things: a dictionary from a pattern's packed key to the pattern, ring buffers
 * with the window's symbols and their positions, and the running key. Step shifts one symbol in
 * and probes the dictionary once per pattern length, always starting at the oldest window slot. A
 * pattern is found only once its first character becomes the oldest in the window, so callers must
 * feed EndSteps flush steps after the input, as Find and FindAll do.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    namespace LString
    {
        /// <summary>
        /// Positions are references of type TK that the caller supplies. A match yields the TV
        /// registered for the longest pattern found.
        /// </summary>
        public class URabinKarp<TK, TV> where TK : class where TV : class
        {
            /// <summary>
            /// Window length in symbols, and also the longest pattern accepted, because a 64-bit
            /// key holds exactly eight 8-bit bytes.
            /// </summary>
            private const int Size = 8;
            /// <summary>
            /// Keyed by GetKey of the pattern, so two patterns whose characters agree in their low
            /// bytes share one key.
            /// </summary>
            private readonly Dictionary<ulong, USubstring> _substrings;
            /// <summary>
            /// _starts, _ends and _simbols form parallel ring buffers, all written at _pointer on
            /// each Step.
            /// </summary>
            private readonly TK[] _starts;
            private readonly TK[] _ends;
            private readonly char[] _simbols;
            /// <summary>
            /// Next slot to write. Once a Step has advanced it, it indexes the oldest symbol in the
            /// window.
            /// </summary>
            private int _pointer;
            /// <summary>
            /// Holds the low bytes of the last eight symbols, with the newest in the lowest byte
            /// and the oldest in the highest.
            /// </summary>
            private ulong _key;

            public URabinKarp()
            {
                _substrings = new Dictionary<ulong, USubstring>();
                _starts = new TK[Size];
                _ends = new TK[Size];
                _simbols = new char[Size];

                _pointer = 0;
            }

            /// <summary>
            /// Flush steps needed after the input. When a 2-character pattern ends on the last
            /// input symbol, its first character sits at offset 6 of the window and needs 6 more
            /// shifts to reach offset 0.
            /// </summary>
            public int EndSteps => Size - 2;

            public int MaxLength => Size;

            /// <summary>
            /// Zeroes the key so earlier input leaves no bytes in it, and moves each stored start
            /// and end one slot toward index 0. The symbols and _pointer are kept as they are.
            /// </summary>
            public void Reset()
            {
                _key = 0;
                for (var a = 1; a < _starts.Length; a++)
                {
                    _starts[a - 1] = _starts[a];
                    _ends[a - 1] = _ends[a];
                }
            }

            /// <summary>
            /// Patterns shorter than 2 or longer than Size are ignored. Dictionary.Add throws if
            /// another pattern already has the same key.
            /// </summary>
            public void Add(string subString, TV data)
            {
                if (subString.Length < 2 || subString.Length > Size)
                    return;

                _substrings.Add(GetKey(subString), new USubstring(subString, data));
            }

            /// <summary>
            /// Only the first eight characters go into the key. A key that is not present is
            /// ignored.
            /// </summary>
            public void Remove(string subString)
            {
                var key = GetKey(subString);
                if (!_substrings.ContainsKey(key))
                    return;

                _substrings.Remove(key);
            }

            public void Clear()
            {
                _substrings.Clear();
            }

            /// <summary>
            /// Looks up by key alone, so any string with the same low bytes finds the same entry.
            /// Lengths outside 2..8 give null.
            /// </summary>
            public TV Get(string pattern)
            {
                if (pattern.Length < 2 || pattern.Length > Size)
                    return null;

                if (_substrings.TryGetValue(GetKey(pattern), out var value))
                    return value.Data;

                return null;
            }

            /// <summary>
            /// Feeds a '\0' with null positions, used to flush the window after input ends.
            /// </summary>
            public bool Step(out TV data, out TK start, out TK end)
            {
                return Step('\0', null, null, out data, out start, out end);
            }

            /// <summary>
            /// Shifts one symbol into the window and reports a match that begins at the oldest
            /// slot. Returns true only when the matched pattern's data is not null.
            /// </summary>
            public bool Step(char simbol, TK simbolStart, TK simbolEnd, out TV data, out TK start, out TK end)
            {
                // The oldest byte falls off the top of the key as the new byte enters at the
                // bottom.
                _key <<= 8;
                _key |= simbol & 0xffU;

                _starts[_pointer] = simbolStart;
                _ends[_pointer] = simbolEnd;
                _simbols[_pointer] = simbol;

                // After this, (_pointer + i) % Size walks the window from the oldest symbol (i =
                // 0) to the newest (i = 7).
                _pointer = (_pointer + 1) % Size;

                // The outputs are cleared on every call, so a step without a match reports null
                // and default positions.
                data = null;
                start = end = default;

                var found = false;
                var includeEnd = 0;
                USubstring moreSearch = null;
                // Iteration a keeps the top 8 - a bytes and zeroes the rest, matching GetKey's
                // zero padding. For example, a = 0 probes 8-character keys and a = 6 probes the
                // key a 2-character pattern has.
                for (var a = 0; a < Size; a++)
                {
                    // The key carries only low bytes, so Compare checks the full characters
                    // against the window before a hit counts.
                    if (_substrings.TryGetValue(_key & (ulong) (0xFFFFFFFFFFFFFFFF << a * 8), out var substring) &&
                        Compare(substring.Value))
                    {
                        // Zeroes the matched bytes, so later lookups in this loop and on following
                        // steps cannot start inside the matched span.
                        _key &= ~(ulong) (0xFFFFFFFFFFFFFFFF << a * 8);
                        // Keeps the longest pattern matched in this step, while includeEnd keeps
                        // the a of the last match.
                        if (moreSearch != null)
                        {
                            if (substring.Value.Length > moreSearch.Value.Length)
                                moreSearch = substring;
                        }
                        else
                            moreSearch = substring;

                        found = true;
                        includeEnd = a;
                    }
                }

                // No probe matched, so data is still null and this returns false.
                if (!found)
                    return data != null;

                data = moreSearch.Data;
                // Start is taken from the oldest slot, and end from the slot Size - includeEnd - 1
                // past it. For a match at a = 6, that is the second symbol of the window.
                start = _starts[_pointer % Size];
                end = _ends[(_pointer + Size - includeEnd - 1) % Size];

                return data != null;
            }

            /// <summary>
            /// Compares the pattern with the window from its oldest symbol onward. Stored patterns
            /// are at most Size long, so the Math.Min bound never cuts one short.
            /// </summary>
            private bool Compare(string substring)
            {
                for (var a = 0; a < Math.Min(Size, substring.Length); a++)
                    if (_simbols[(_pointer + a) % Size] != substring[a])
                        return false;

                return true;
            }

            /// <summary>
            /// Packs the low bytes of the first eight characters with the first character in the
            /// highest byte, padding on the right with zero bytes. For example, "ab" gives
            /// 0x6162000000000000.
            /// </summary>
            private static ulong GetKey(string subString)
            {
                ulong key = 0;

                for (var a = 0; a < Size; a++)
                {
                    key <<= 8;

                    if (a < subString.Length)
                        key |= subString[a] & 0xffU;
                }

                return key;
            }

            /// <summary>
            /// Pairs a registered pattern with its data, so Step can run Compare on the full
            /// characters and compare match lengths.
            /// </summary>
            private class USubstring
            {
                public readonly string Value;
                public readonly TV Data;

                public USubstring(string value, TV data)
                {
                    Value = value;
                    Data = data;
                }
            }
        }

        /// <summary>
        /// Same window search as the TK version, but with int positions, and flush steps record
        /// position 0. Adds Find and FindAll over a whole string, which pass each character's index
        /// as its start and index + 1 as its end.
        /// </summary>
        public class URabinKarp<TV> where TV : class
        {
            private const int Size = 8;
            private readonly Dictionary<ulong, USubstring> _substrings;
            private readonly int[] _starts;
            private readonly int[] _ends;
            private readonly char[] _simbols;
            private int _pointer;
            private ulong _key;

            public URabinKarp()
            {
                _substrings = new Dictionary<ulong, USubstring>();
                _starts = new int[Size];
                _ends = new int[Size];
                _simbols = new char[Size];

                _pointer = 0;
            }

            public int EndSteps => Size - 2;

            public int MaxLength => Size;

            public void Reset()
            {
                _key = 0;
                for (var a = 1; a < _starts.Length; a++)
                {
                    _starts[a - 1] = _starts[a];
                    _ends[a - 1] = _ends[a];
                }
            }

            public void Add(string subString, TV data)
            {
                if (subString.Length < 2 || subString.Length > Size)
                    return;

                _substrings.Add(GetKey(subString), new USubstring(subString, data));
            }

            public void Remove(string subString)
            {
                var key = GetKey(subString);
                if (!_substrings.ContainsKey(key))
                    return;

                _substrings.Remove(key);
            }

            public void Clear()
            {
                _substrings.Clear();
            }

            public TV Get(string pattern)
            {
                if (pattern.Length < 2 || pattern.Length > Size)
                    return null;

                if (_substrings.TryGetValue(GetKey(pattern), out var value))
                    return value.Data;

                return null;
            }

            /// <summary>
            /// Int counterpart of the flush step: '\0' is fed with both positions set to 0.
            /// </summary>
            public bool Step(out TV data, out int start, out int end)
            {
                return Step('\0', 0, 0, out data, out start, out end);
            }

            /// <summary>
            /// Works the same way as the TK version's Step. When called from Find, start is the
            /// index of the first matched character.
            /// </summary>
            public bool Step(char simbol, int simbolStart, int simbolEnd, out TV data, out int start, out int end)
            {
                _key <<= 8;
                _key |= simbol & 0xffU;

                _starts[_pointer] = simbolStart;
                _ends[_pointer] = simbolEnd;
                _simbols[_pointer] = simbol;

                _pointer = (_pointer + 1) % Size;

                data = null;
                start = end = 0;

                var found = false;
                var includeEnd = 0;
                USubstring moreSearch = null;
                for (var a = 0; a < Size; a++)
                {
                    if (_substrings.TryGetValue(_key & (ulong) (0xFFFFFFFFFFFFFFFF << a * 8), out var substring) &&
                        Compare(substring.Value))
                    {
                        _key &= ~(ulong) (0xFFFFFFFFFFFFFFFF << a * 8);
                        if (moreSearch != null)
                        {
                            if (substring.Value.Length > moreSearch.Value.Length)
                                moreSearch = substring;
                        }
                        else
                            moreSearch = substring;

                        found = true;
                        includeEnd = a;
                    }
                }

                if (!found)
                    return data != null;

                data = moreSearch.Data;
                start = _starts[_pointer % Size];
                end = _ends[(_pointer + Size - includeEnd - 1) % Size];

                return data != null;
            }

            private bool Compare(string substring)
            {
                for (var a = 0; a < Math.Min(Size, substring.Length); a++)
                    if (_simbols[(_pointer + a) % Size] != substring[a])
                        return false;

                return true;
            }

            private static ulong GetKey(string subString)
            {
                ulong key = 0;

                for (var a = 0; a < Size; a++)
                {
                    key <<= 8;

                    if (a < subString.Length)
                        key |= subString[a] & 0xffU;
                }

                return key;
            }

            private class USubstring
            {
                public readonly string Value;
                public readonly TV Data;

                public USubstring(string value, TV data)
                {
                    Value = value;
                    Data = data;
                }
            }

            /// <summary>
            /// Resets, feeds every character of subject, then runs EndSteps flush steps and returns
            /// the first match, or (-1, -1, null) if none. For example, with "ab" registered and
            /// subject "xab", nothing is reported while reading; the sixth flush step brings 'a' to
            /// the oldest slot and reports a start of 1.
            /// </summary>
            public (int, int, TV) Find(string subject)
            {
                Reset();

                for (var a = 0; a < subject.Length; a++)
                {
                    if (Step(subject[a], a, a + 1, out var data, out var start, out var end))
                        return (start, end, data);
                }

                for (var a = 0; a < EndSteps; a++)
                {
                    if (Step(out var data, out var start, out var end))
                        return (start, end, data);
                }

                return (-1, -1, null);
            }

            /// <summary>
            /// Replaces all registered patterns with hayStack alone, then searches subject for it.
            /// A hayStack outside 2..8 characters leaves the table empty, so the result is (-1, -1,
            /// null).
            /// </summary>
            public (int, int, TV) Find(string subject, string hayStack, TV data)
            {
                Reset();
                Clear();
                Add(hayStack, data);

                return Find(subject);
            }

            /// <summary>
            /// Like Find, but collects every step that reports a match, flush steps included, in
            /// the order they are found.
            /// </summary>
            public (int, int, TV)[] FindAll(string subject)
            {
                Reset();

                var found = new List<(int, int, TV)>();

                for (var a = 0; a < subject.Length; a++)
                {
                    if (Step(subject[a], a, a + 1, out var data, out var start, out var end))
                        found.Add((start, end, data));
                }

                for (var a = 0; a < EndSteps; a++)
                {
                    if (Step(out var data, out var start, out var end))
                        found.Add((start, end, data));
                }

                var result = found.ToArray();
                found.Clear();
                return result;
            }

             /// <summary>
             /// Replaces the table the same way as Find(subject, hayStack, data), then calls
             /// FindAll.
             /// </summary>
             public (int, int, TV)[] FindAll(string subject, string hayStack, TV data)
            {
                Reset();
                Clear();
                Add(hayStack, data);
                return FindAll(subject);
            }
        }

        /// <summary>
        /// Same search, but it stores only the pattern strings. A match yields the matched pattern
        /// as data, and Find and FindAll return only the positions.
        /// </summary>
        public class URabinKarp
        {
            private const int Size = 8;
            /// <summary>
            /// Maps each packed key to the pattern itself, which serves both as Compare's input and
            /// as the reported data.
            /// </summary>
            private readonly Dictionary<ulong, string> _substrings;
            private readonly int[] _starts;
            private readonly int[] _ends;
            private readonly char[] _simbols;
            private int _pointer;
            private ulong _key;

            public URabinKarp()
            {
                _substrings = new Dictionary<ulong, string>();
                _starts = new int[Size];
                _ends = new int[Size];
                _simbols = new char[Size];

                _pointer = 0;
            }

            public int EndSteps => Size - 2;

            public int MaxLength => Size;

            public void Reset()
            {
                _key = 0;
                for (var a = 1; a < _starts.Length; a++)
                {
                    _starts[a - 1] = _starts[a];
                    _ends[a - 1] = _ends[a];
                }
            }

            public void Add(string subString)
            {
                if (subString.Length < 2 || subString.Length > Size)
                    return;

                _substrings.Add(GetKey(subString), subString);
            }

            public void Remove(string subString)
            {
                var key = GetKey(subString);
                if (!_substrings.ContainsKey(key))
                    return;

                _substrings.Remove(key);
            }

            public void Clear()
            {
                _substrings.Clear();
            }

            public string Get(string pattern)
            {
                if (pattern.Length < 2 || pattern.Length > Size)
                    return null;

                if (_substrings.TryGetValue(GetKey(pattern), out var value))
                    return value;

                return null;
            }

            public bool Step(out string data, out int start, out int end)
            {
                return Step('\0', 0, 0, out data, out start, out end);
            }

            /// <summary>
            /// Same steps as the other Step methods. Data is the longest pattern string matched,
            /// and stored patterns are never null, so any match returns true.
            /// </summary>
            public bool Step(char simbol, int simbolStart, int simbolEnd, out string data, out int start, out int end)
            {
                _key <<= 8;
                _key |= simbol & 0xffU;

                _starts[_pointer] = simbolStart;
                _ends[_pointer] = simbolEnd;
                _simbols[_pointer] = simbol;

                _pointer = (_pointer + 1) % Size;

                data = null;
                start = end = 0;

                var found = false;
                var includeEnd = 0;
                string moreSearch = null;
                for (var a = 0; a < Size; a++)
                {
                    if (_substrings.TryGetValue(_key & (ulong) (0xFFFFFFFFFFFFFFFF << a * 8), out var substring) &&
                        Compare(substring))
                    {
                        _key &= ~(ulong) (0xFFFFFFFFFFFFFFFF << a * 8);
                        if (moreSearch != null)
                        {
                            if (substring.Length > moreSearch.Length)
                                moreSearch = substring;
                        }
                        else
                            moreSearch = substring;

                        found = true;
                        includeEnd = a;
                    }
                }

                if (!found)
                    return data != null;

                data = moreSearch;
                start = _starts[_pointer % Size];
                end = _ends[(_pointer + Size - includeEnd - 1) % Size];

                return data != null;
            }

            private bool Compare(string substring)
            {
                for (var a = 0; a < Math.Min(Size, substring.Length); a++)
                    if (_simbols[(_pointer + a) % Size] != substring[a])
                        return false;

                return true;
            }

            private static ulong GetKey(string subString)
            {
                ulong key = 0;

                for (var a = 0; a < Size; a++)
                {
                    key <<= 8;

                    if (a < subString.Length)
                        key |= subString[a] & 0xffU;
                }

                return key;
            }

            /// <summary>
            /// Returns the first match's start and end, or (-1, -1) if none. at and data only give
            /// Step somewhere to write.
            /// </summary>
            public (int, int) Find(string subject)
            {
                Reset();

                int start, end, at;
                string data;

                for (at = 0; at < subject.Length; at++)
                {
                    if (Step(subject[at], at, at + 1, out data, out start, out end))
                        return (start, end);
                }

                for (var a = 0; a < EndSteps; a++)
                {
                    if (Step(out data, out start, out end))
                        return (start, end);
                }

                return (-1, -1);
            }

            /// <summary>
            /// Makes hayStack the only registered pattern, then searches subject for it.
            /// </summary>
            public (int, int) Find(string subject, string hayStack)
            {
                Reset();
                Clear();
                Add(hayStack);

                return Find(subject);
            }

            /// <summary>
            /// Collects the positions of every match, including those reported during the EndSteps
            /// flush steps.
            /// </summary>
            public (int, int)[] FindAll(string subject)
            {
                Reset();

                var found = new List<(int, int)>();

                int start, end, at;
                string data;

                for (at = 0; at < subject.Length; at++)
                {
                    if (Step(subject[at], at, at + 1, out data, out start, out end))
                        found.Add((start, end));
                }

                for (var a = 0; a < EndSteps; a++)
                {
                    if (Step(out data, out start, out end))
                        found.Add((start, end));
                }

                var result = found.ToArray();
                found.Clear();
                return result;
            }

            /// <summary>
            /// Replaces the table with hayStack alone, then calls FindAll on subject.
            /// </summary>
            public (int, int)[] FindAll(string subject, string hayStack)
            {
                Reset();
                Clear();
                Add(hayStack);
                return FindAll(subject);
            }
        }
    }
}
