using System;

namespace Sputnik.LString
{
    /// <summary>
    /// A C style "char *": a position inside a shared, NUL terminated character buffer. Adding or
    /// subtracting moves the position and gives a new pointer into the same buffer, so writes
    /// through the indexer are seen by every pointer into that buffer. Reads before the start or
    /// past the end of the buffer give '\0', like running into the terminator. Null points
    /// nowhere.
    /// </summary>
    public class UCharStar
    {
        private readonly char[] _data;
        private readonly int _index;

        /// <summary>
        /// The pointer that points nowhere; its text is empty and every read gives '\0'.
        /// </summary>
        public static readonly UCharStar Null = new UCharStar(null, 0);

        private UCharStar(char[] data, int index)
        {
            _data = data;
            _index = index;
        }

        /// <summary>
        /// Copies the text into a new buffer with a terminating '\0'. A null string gives a
        /// pointer that is Null.
        /// </summary>
        public UCharStar(string text)
        {
            if (text == null)
            {
                _data = null;
                _index = 0;
                return;
            }

            _data = new char[text.Length + 1];
            text.CopyTo(0, _data, 0, text.Length);
            _data[text.Length] = '\0';
            _index = 0;
        }

        /// <summary>
        /// True when the pointer points nowhere.
        /// </summary>
        public bool IsNull => _data == null;

        /// <summary>
        /// A second pointer to the same position of the same buffer. Moving the copy leaves this
        /// pointer where it is, while writes through either one change the shared buffer.
        /// </summary>
        public UCharStar Shadow => IsNull ? Null : new UCharStar(_data, _index);

        /// <summary>
        /// Reads or writes the character at this position plus index. Reads outside the buffer
        /// give '\0'; writes outside it throw, as there is nothing there to change.
        /// </summary>
        public char this[int index]
        {
            get
            {
                if (_data == null)
                {
                    return '\0';
                }

                int at = _index + index;
                return at >= 0 && at < _data.Length ? _data[at] : '\0';
            }
            set
            {
                int at = _index + index;
                if (_data == null || at < 0 || at >= _data.Length)
                {
                    throw new IndexOutOfRangeException("UCharStar write outside its buffer");
                }

                _data[at] = value;
            }
        }

        /// <summary>
        /// True when both pointers point into the same buffer, so their offsets can be compared
        /// and subtracted.
        /// </summary>
        public bool SameBuffer(UCharStar other)
        {
            return other is not null && _data != null && ReferenceEquals(_data, other._data);
        }

        /// <summary>
        /// True when the text from this position up to the first '\0' equals text.
        /// </summary>
        public bool IsSame(string text)
        {
            if (text == null)
            {
                return IsNull;
            }

            for (int i = 0; i < text.Length; i++)
            {
                if (this[i] != text[i] || text[i] == '\0')
                {
                    return false;
                }
            }

            return this[text.Length] == '\0';
        }

        /// <summary>
        /// A new pointer to a copy of length characters from start; the copy ends at a '\0' met
        /// earlier, like strndup.
        /// </summary>
        public UCharStar SubStr(int start, int length)
        {
            if (IsNull)
            {
                return Null;
            }

            return StrNDup(this + start, length);
        }

        /// <summary>
        /// The text from this position up to the first '\0'; empty for Null.
        /// </summary>
        public override string ToString()
        {
            return ToString(int.MaxValue);
        }

        /// <summary>
        /// At most length characters from this position, ending early at a '\0'.
        /// </summary>
        public string ToString(int length)
        {
            if (_data == null || _index < 0 || _index >= _data.Length || length <= 0)
            {
                return string.Empty;
            }

            int end = _index;
            int max = (int)Math.Min((long)_index + length, _data.Length);
            while (end < max && _data[end] != '\0')
            {
                end++;
            }

            return new string(_data, _index, end - _index);
        }

        public static implicit operator UCharStar(string text)
        {
            return text == null ? Null : new UCharStar(text);
        }

        public static UCharStar operator +(UCharStar ptr, int count)
        {
            return ptr.IsNull ? Null : new UCharStar(ptr._data, ptr._index + count);
        }

        public static UCharStar operator -(UCharStar ptr, int count)
        {
            return ptr.IsNull ? Null : new UCharStar(ptr._data, ptr._index - count);
        }

        /// <summary>
        /// Distance between two pointers into the same buffer.
        /// </summary>
        public static int operator -(UCharStar end, UCharStar start)
        {
            if (!end.SameBuffer(start))
            {
                throw new InvalidOperationException("UCharStar pointers into different buffers");
            }

            return end._index - start._index;
        }

        public static UCharStar operator --(UCharStar ptr)
        {
            return ptr - 1;
        }

        /// <summary>
        /// strndup: a new buffer holding at most count characters of ptr (fewer when a '\0' comes
        /// first) and a terminating '\0'.
        /// </summary>
        public static UCharStar StrNDup(UCharStar ptr, int count)
        {
            if (ptr is null || ptr.IsNull)
            {
                return Null;
            }

            return new UCharStar(ptr.ToString(count));
        }

        /// <summary>
        /// memcmp: compares exactly count characters, '\0' included, and returns the difference
        /// of the first pair that differs, or 0.
        /// </summary>
        public static int MemCmp(UCharStar left, UCharStar right, int count)
        {
            for (int i = 0; i < count; i++)
            {
                int diff = left[i] - right[i];
                if (diff != 0)
                {
                    return diff;
                }
            }

            return 0;
        }

        /// <summary>
        /// strncmp: like MemCmp, but stops after a '\0' that both sides share.
        /// </summary>
        public static int StrNCmp(UCharStar left, UCharStar right, int count)
        {
            for (int i = 0; i < count; i++)
            {
                char a = left[i];
                char b = right[i];
                if (a != b)
                {
                    return a - b;
                }

                if (a == '\0')
                {
                    return 0;
                }
            }

            return 0;
        }

        /// <summary>
        /// True when the character at ptr is not c (the "*p != c" test).
        /// </summary>
        public static bool IfNotComp(UCharStar ptr, int c)
        {
            return ptr[0] != c;
        }
    }
}
