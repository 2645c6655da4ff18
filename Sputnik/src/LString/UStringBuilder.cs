/*
 * A growable char buffer that works both as a string builder and as a forward reader. Edits such
 * as Append, Insert, Replace, Remove and Set work on absolute indices into _buffer up to _length.
 * Read, Peek, ToString and the hashes see only the chars from the cursor _pos to _length. The
 * typed overloads turn their value into text and funnel into Append(string, int, int), Insert(int,
 * string) or Replace(int, int, string). The interface members expose the same operations to the
 * engine's USv values for casting, indexing, concatenation and hashing.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Globalization;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using Sputnik.UParser.LSpk.LReflection.LAttributes;
using static Sputnik.LUtils.UCharUtils;

namespace Sputnik.LString;

public class UStringBuilder : IUDisposable, IUCastable, IUIndexAccessor, IUConcatable, IUProvidesHash
{
  /// <summary>
  /// Backing storage whose length is Capacity(); only indices below _length hold text, and
  /// EnsureCapacity only ever replaces it with a larger array.
  /// </summary>
  private char[] _buffer;
  /// <summary>
  /// Read cursor: chars before it count as consumed, Read advances it, and edits leave it in place
  /// apart from clamping it to _length.
  /// </summary>
  private int _pos;
  /// <summary>
  /// Logical end of the text, usually smaller than the buffer, which is at least 2048 chars after
  /// any SetData call.
  /// </summary>
  private int _length;
  /// <summary>
  /// Position saved by Mark and restored by Reset; SetData and Clear set it back to 0.
  /// </summary>
  private int _mark;
  /// <summary>
  /// Text added by the AppendLine family; the LineBreak setter stores "" instead of null.
  /// </summary>
  private string? _lineBreak;

  public UStringBuilder()
  {
    _mark = 0;
    LineBreak = "\n";
    // The buffer must be non-null before SetData runs, because SetData's EnsureCapacity reads
    // _buffer.Length.
    _buffer = EmptyArray;
    SetData(EmptyArray);
    IsDisposed = false;
  }

  public UStringBuilder(int size)
  {
    _mark = 0;
    LineBreak = "\n";
    _buffer = EmptyArray;
    SetData(UCharUtils.NewArray(size));
    // SetData took the new array's length as the text length; resetting it to 0 leaves an empty
    // builder with max(2048, size) capacity.
    _length = 0;
    IsDisposed = false;
  }

  public UStringBuilder(char[] data)
  {
    _mark = 0;
    LineBreak = "\n";
    _buffer = EmptyArray;
    SetData(data);
    IsDisposed = false;
  }

  public UStringBuilder(string data)
  {
    _mark = 0;
    LineBreak = "\n";
    _buffer = EmptyArray;
    SetData(data.ToCharArray());
    IsDisposed = false;
  }

  public UStringBuilder(string data, int start)
  {
    _mark = 0;
    LineBreak = "\n";
    _buffer = EmptyArray;
    // Substring throws for a start outside the string, so no range check is done here.
    SetData(data.Substring(start).ToCharArray());
    IsDisposed = false;
  }

  public UStringBuilder(string data, int start, int length)
  {
    _mark = 0;
    LineBreak = "\n";
    _buffer = EmptyArray;
    SetData(data.Substring(start, length).ToCharArray());
    IsDisposed = false;
  }

  public UStringBuilder(string data, int start, int length, int size)
  {
    _mark = 0;
    LineBreak = "\n";
    _buffer = EmptyArray;
    // Here size only sets the capacity, and the text comes from the appended slice: ("hello", 1,
    // 3, 100) gives "ell" in a 2048-char buffer.
    SetData(UCharUtils.NewArray(size));
    _length = 0;
    IsDisposed = false;
    Append(data.Substring(start, length));
  }

  public UStringBuilder(char ch, int size)
  {
    _mark = 0;
    LineBreak = "\n";
    _buffer = EmptyArray;
    SetData(UCharUtils.NewArray(ch, size));
    IsDisposed = false;
  }

  public bool IsDisposed { get; set; }

  /// <summary>
  /// Null reads and writes become "", and an empty line break makes AppendLine add nothing.
  /// </summary>
  public string LineBreak
  {
    get => _lineBreak ?? "";
    set => _lineBreak = value ?? "";
  }

  /// <summary>
  /// Repeated calls do nothing. No method here checks IsDisposed, so a later edit regrows the
  /// buffer through EnsureCapacity.
  /// </summary>
  public void Dispose()
  {
    if (IsDisposed) return;

    IsDisposed = true;
    _buffer = EmptyArray;
    _pos = 0;
    _length = 0;
    _mark = 0;
    LineBreak = "\n";
  }

  /// <summary>
  /// Indices are absolute, so a read below the cursor returns '\0' through Get.
  /// </summary>
  public char this[int i]
  {
    get => Get(i);
    set => Set(i, value);
  }

  /// <summary>
  /// This is the unread count, not the total text length: "hello" after Read(2) has Size() 3. It is
  /// clamped at 0 so a cursor past the end reports nothing left.
  /// </summary>
  public int Size()
  {
    var size = _length - _pos;
    if (size < 0) size = 0;
    return size;
  }

  public int Capacity()
  {
    return _buffer.Length;
  }

  public bool HasRemaining()
  {
    return Size() > 0;
  }

  /// <summary>
  /// EnsureCapacity never shrinks, so the existing buffer is kept; only the length, cursor and mark
  /// go back to 0.
  /// </summary>
  public void Clear()
  {
    SetData(EmptyArray);
    _mark = 0;
  }

  /// <summary>
  /// Growth is to double the current size or to the requested size, whichever is larger: with 2048
  /// chars, asking for 3000 gives 4096, and asking for 9000 gives 9000. Old content is copied over.
  /// </summary>
  public void EnsureCapacity(int capacity)
  {
    if (capacity <= _buffer.Length) return;

    var newsize = _buffer.Length * 2;
    newsize = Math.Max(newsize, capacity);
    var newbuf = UCharUtils.NewArray(newsize);
    for (var i = 0; i < _buffer.Length; i++) newbuf[i] = _buffer[i];

    _buffer = newbuf;
  }

  /// <summary>
  /// This is negative when startIndex is past _length, and Remove then does nothing.
  /// </summary>
  public int CalcLen(int startIndex)
  {
    return _length - startIndex;
  }

  public char Get()
  {
    return Get(_pos);
  }

  public char Get(int index)
  {
    // Indices before the read cursor count as consumed and read as '\0'; index at or past length
    // also reads as '\0'.
    if (index < _pos || index >= _length) return '\0';
    var ch = _buffer[index];
    return ch;
  }

  public void Set(char ch)
  {
    Set(_pos, ch);
  }

  /// <summary>
  /// Negative indices are ignored. Writing at or past the end grows the buffer and moves _length to
  /// index + 1. The cursor is not checked, so a char written below _pos is stored but Get still
  /// reads '\0' there.
  /// </summary>
  public void Set(int index, char ch)
  {
    if (index < 0) return;
    EnsureCapacity(index + 1);
    _buffer[index] = ch;
    if (_length <= index) _length = index + 1;
  }

  /// <summary>
  /// The chars are copied into the buffer, so later changes to the caller's array do not reach this
  /// builder. The text replaces all old content and the cursor and mark restart at 0.
  /// </summary>
  public void SetData(char[] data)
  {
    if (data == null) data = EmptyArray;

    var capacity = Math.Max(2048, data.Length);
    EnsureCapacity(capacity);

    for (var i = 0; i < data.Length; i++)
      _buffer[i] = data[i];

    _length = data.Length;
    _pos = 0;
    _mark = 0;
  }

  public UStringBuilder Clone()
  {
    // The object initializer can set private fields because it runs inside this class; it
    // overwrites the state of a fresh empty instance, including the disposed flag.
    var clone = new UStringBuilder
    {
      _buffer = UCharUtils.Copy(_buffer),
      _pos = _pos,
      _length = _length,
      _mark = _mark,
      _lineBreak = _lineBreak,
      IsDisposed = IsDisposed
    };
    return clone;
  }

  /// <summary>
  /// The cursor is clamped into 0.._length, so SetPos(-3) gives 0 and SetPos(99) on 5 chars gives
  /// 5.
  /// </summary>
  public void SetPos(int newPos)
  {
    _pos = newPos;
    if (_pos < 0) _pos = 0;
    if (_pos > _length) _pos = _length;
  }

  public int GetPos()
  {
    return _pos;
  }

  /// <summary>
  /// The argument is a signed offset: with _pos 3 and _length 5, ModPos(4) clamps to 5 and
  /// ModPos(-10) clamps to 0.
  /// </summary>
  public void ModPos(int newPos)
  {
    if (newPos > 0) _pos += newPos;
    if (newPos < 0) _pos -= Math.Abs(newPos);
    if (_pos < 0) _pos = 0;
    if (_pos > _length) _pos = _length;
  }

  public void DecPos()
  {
    _pos--;
    if (_pos < 0) _pos = 0;
  }

  public void IncPos()
  {
    _pos++;
    if (_pos > _length) _pos = _length;
  }

  /// <summary>
  /// Only the lower bound is enforced here.
  /// </summary>
  public void DecPosBy(int value)
  {
    _pos -= value;
    if (_pos < 0) _pos = 0;
  }

  /// <summary>
  /// Only the upper bound is enforced here.
  /// </summary>
  public void IncPosBy(int value)
  {
    _pos += value;
    if (_pos > _length) _pos = _length;
  }

  public void Mark()
  {
    _mark = _pos;
  }

  public void Reset()
  {
    // The saved mark is restored without clamping against the current _length.
    _pos = _mark;
  }

  public void Rewind()
  {
    // Reading never erases chars, so rewinding makes every consumed char readable again.
    _pos = 0;
  }

  public void Remove(int startIndex)
  {
    Remove(startIndex, CalcLen(startIndex));
  }

  /// <summary>
  /// Chars after the removed range shift left by length: with "abcdef", Remove(1, 2) gives "adef".
  /// The count is capped at the text end, so Remove(4, 10) on those 6 chars leaves 4.
  /// </summary>
  public void Remove(int startIndex, int length)
  {
    if (length <= 0) return;
    if (startIndex >= _length) return;


    // Counts only the indices inside the range, so removed becomes min(length, _length -
    // startIndex).
    var removed = 0;
    for (var i = startIndex; i < _buffer.Length && i < _length; i++)
      if (i >= startIndex)
      {
        if (i >= startIndex && i < startIndex + length)
          removed += 1;

        var n = i + length;
        if (n >= 0 && n < _buffer.Length) _buffer[i] = _buffer[n];
      }

    _length -= removed;
    // The cursor is clamped but not shifted, so removing text before it moves later text under it.
    if (_pos > _length) _pos = _length;
  }

  /// <summary>
  /// The overloads without a length replace everything from startIndex to the end with the value's
  /// text. When startIndex is past the end, Remove does nothing and only the Insert takes effect.
  /// </summary>
  public void Replace(int startIndex, object value)
  {
    Replace(startIndex, CalcLen(startIndex), value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, char value)
  {
    Replace(startIndex, CalcLen(startIndex), value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, byte value)
  {
    Replace(startIndex, CalcLen(startIndex), value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, sbyte value)
  {
    Replace(startIndex, CalcLen(startIndex), value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, short value)
  {
    Replace(startIndex, CalcLen(startIndex), value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, int value)
  {
    Replace(startIndex, CalcLen(startIndex), value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, long value)
  {
    Replace(startIndex, CalcLen(startIndex), value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, ushort value)
  {
    Replace(startIndex, CalcLen(startIndex), value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, uint value)
  {
    Replace(startIndex, CalcLen(startIndex), value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, ulong value)
  {
    Replace(startIndex, CalcLen(startIndex), value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, IntPtr value)
  {
    Replace(startIndex, CalcLen(startIndex), value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, UIntPtr value)
  {
    Replace(startIndex, CalcLen(startIndex), value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, float value)
  {
    // Floats and doubles use the invariant culture, so the decimal separator is always '.'.
    Replace(startIndex, CalcLen(startIndex), value.ToString(CultureInfo.InvariantCulture)); // APPENDER!
  }

  public void Replace(int startIndex, double value)
  {
    Replace(startIndex, CalcLen(startIndex), value.ToString(CultureInfo.InvariantCulture)); // APPENDER!
  }

  public void Replace(int startIndex, List<char> value)
  {
    Replace(startIndex, CalcLen(startIndex), new string(value.ToArray())); // APPENDER!
  }

  public void Replace(int startIndex, char[] value)
  {
    Replace(startIndex, CalcLen(startIndex), new string(value)); // APPENDER!
  }

  public void Replace(int startIndex, string value)
  {
    Replace(startIndex, CalcLen(startIndex), value); // APPENDER!
  }

  public void Replace(int startIndex, int length, object value)
  {
    Replace(startIndex, length, value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, int length, char value)
  {
    Replace(startIndex, length, value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, int length, byte value)
  {
    Replace(startIndex, length, value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, int length, sbyte value)
  {
    Replace(startIndex, length, value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, int length, short value)
  {
    Replace(startIndex, length, value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, int length, int value)
  {
    Replace(startIndex, length, value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, int length, long value)
  {
    Replace(startIndex, length, value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, int length, ushort value)
  {
    Replace(startIndex, length, value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, int length, uint value)
  {
    Replace(startIndex, length, value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, int length, ulong value)
  {
    Replace(startIndex, length, value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, int length, IntPtr value)
  {
    Replace(startIndex, length, value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, int length, UIntPtr value)
  {
    Replace(startIndex, length, value.ToString()); // APPENDER!
  }

  public void Replace(int startIndex, int length, float value)
  {
    Replace(startIndex, length, value.ToString(CultureInfo.InvariantCulture)); // APPENDER!
  }

  public void Replace(int startIndex, int length, double value)
  {
    Replace(startIndex, length, value.ToString(CultureInfo.InvariantCulture)); // APPENDER!
  }

  public void Replace(int startIndex, int length, List<char> value)
  {
    Replace(startIndex, length, new string(value.ToArray())); // APPENDER!
  }

  public void Replace(int startIndex, int length, char[] value)
  {
    Replace(startIndex, length, new string(value)); // APPENDER!
  }

  /// <summary>
  /// Null or empty replacement text means plain removal.
  /// </summary>
  public void Replace(int startIndex, int length, string replacement)
  {
    if (string.IsNullOrEmpty(replacement))
    {
      Remove(startIndex, length);
      return;
    }

    // A one-for-one swap is written in place with no shifting. Set also extends the text when
    // startIndex is at the end.
    if (length == 1 && replacement.Length == 1)
    {
      Set(startIndex, replacement[0]);
      return;
    }

    Remove(startIndex, length);
    Insert(startIndex, replacement);
  }


  public void Insert(int index, object value)
  {
    Insert(index, value.ToString()); // APPENDER!
  }

  public void Insert(int index, char value)
  {
    Insert(index, value.ToString()); // APPENDER!
  }

  public void Insert(int index, byte value)
  {
    Insert(index, value.ToString()); // APPENDER!
  }

  public void Insert(int index, sbyte value)
  {
    Insert(index, value.ToString()); // APPENDER!
  }

  public void Insert(int index, short value)
  {
    Insert(index, value.ToString());
  } // APPENDER!

  public void Insert(int index, int value)
  {
    Insert(index, value.ToString()); // APPENDER!
  }

  public void Insert(int index, long value)
  {
    Insert(index, value.ToString()); // APPENDER!
  }

  public void Insert(int index, ushort value)
  {
    Insert(index, value.ToString()); // APPENDER!
  }

  public void Insert(int index, uint value)
  {
    Insert(index, value.ToString()); // APPENDER!
  }

  public void Insert(int index, ulong value)
  {
    Insert(index, value.ToString()); // APPENDER!
  }

  public void Insert(int index, IntPtr value)
  {
    Insert(index, value.ToString()); // APPENDER!
  }

  public void Insert(int index, UIntPtr value)
  {
    Insert(index, value.ToString()); // APPENDER!
  }

  public void Insert(int index, float value)
  {
    Insert(index, value.ToString(CultureInfo.InvariantCulture)); // APPENDER!
  }

  public void Insert(int index, double value)
  {
    Insert(index, value.ToString(CultureInfo.InvariantCulture)); // APPENDER!
  }

  public void Insert(int index, List<char> value)
  {
    Insert(index, new string(value.ToArray())); // APPENDER!
  }

  public void Insert(int index, char[] value)
  {
    Insert(index, new string(value)); // APPENDER!
  }

  /// <summary>
  /// Negative indices are ignored. With "abc", Insert(1, "XY") gives "aXYbc".
  /// </summary>
  public void Insert(int index, string value)
  {
    if (index < 0) return;

    EnsureCapacity(Math.Max(_length, index) + value.Length + 1);


    // PeekAll reads from _pos, so the cursor is moved to index to capture the tail and then
    // restored. Direct assignment skips clamping, so an index past _length just yields an empty
    // tail.
    var oldpos = _pos;
    _pos = index;
    var a = PeekAll();
    _pos = oldpos;

    _length += value.Length;

    // Inserting past the old end stretches the length to cover the new text: Insert(5, "Z") on
    // "abc" ends with _length 6.
    if (_length < index + value.Length)
      _length = index + value.Length;

    for (var i = 0; i < value.Length; i++) _buffer[index + i] = value[i];
    // The tail goes back right after the new text, and the cursor itself is not shifted.
    for (var i = 0; i < a.Length; i++) _buffer[index + i + value.Length] = a[i];
  }

  /// <summary>
  /// A null or empty format appends nothing. The text comes from UStringUtils.Sprintf.
  /// </summary>
  public void Appendf(string format, params USv[] args)
  {
    if (format == null || format.Length <= 0) return;
    var n = UStringUtils.Sprintf(format, args);
    Append(n);
  }

  public void Appendf(string format, params object[] args)
  {
    if (format == null || format.Length <= 0) return;
    var n = UStringUtils.Sprintf(format, args);
    Append(n);
  }

  /// <summary>
  /// The line break is appended even when the format is empty and Appendf returned early.
  /// </summary>
  public void AppendLinef(string format, params USv[] args)
  {
    Appendf(format, args);
    Append(_lineBreak);
  }

  public void AppendLinef(string format, params object[] args)
  {
    Appendf(format, args);
    Append(_lineBreak);
  }

  /// <summary>
  /// This overload appends the value's text followed by the line break.
  /// </summary>
  public void AppendLine(object value)
  {
    AppendLine(value.ToString());
  }

  public void AppendLine(char value)
  {
    AppendLine(value.ToString());
  }

  public void AppendLine(byte value)
  {
    AppendLine(value.ToString());
  }

  public void AppendLine(sbyte value)
  {
    AppendLine(value.ToString());
  }

  public void AppendLine(short value)
  {
    AppendLine(value.ToString());
  }

  public void AppendLine(int value)
  {
    AppendLine(value.ToString());
  }

  public void AppendLine(long value)
  {
    AppendLine(value.ToString());
  }

  public void AppendLine(ushort value)
  {
    AppendLine(value.ToString());
  }

  public void AppendLine(uint value)
  {
    AppendLine(value.ToString());
  }

  public void AppendLine(ulong value)
  {
    AppendLine(value.ToString());
  }

  public void AppendLine(IntPtr value)
  {
    AppendLine(value.ToString());
  }

  public void AppendLine(UIntPtr value)
  {
    AppendLine(value.ToString());
  }

  public void AppendLine(float value)
  {
    AppendLine(value.ToString(CultureInfo.InvariantCulture));
  }

  public void AppendLine(double value)
  {
    AppendLine(value.ToString(CultureInfo.InvariantCulture));
  }

  /// <summary>
  /// Null or empty data is skipped by Append, but the line break is still added.
  /// </summary>
  public void AppendLine(string data)
  {
    Append(data);
    Append(_lineBreak);
  }

  public void AppendLine(string data, int offset, int length)
  {
    // The slice is taken from data with the line break joined on, so length must count the break:
    // with "\n", AppendLine("abc", 0, 3) adds "abc" and length 4 adds "abc\n".
    Append(data + _lineBreak, offset, length);
  }

  public void AppendLine()
  {
    Append(_lineBreak);
  }

  public void Append(object value)
  {
    Append(value.ToString());
  }

  public void Append(char value)
  {
    Append(value.ToString());
  }

  public void Append(byte value)
  {
    Append(value.ToString());
  }

  public void Append(sbyte value)
  {
    Append(value.ToString());
  }

  public void Append(short value)
  {
    Append(value.ToString());
  }

  public void Append(int value)
  {
    Append(value.ToString());
  }

  public void Append(long value)
  {
    Append(value.ToString());
  }

  public void Append(ushort value)
  {
    Append(value.ToString());
  }

  public void Append(uint value)
  {
    Append(value.ToString());
  }

  public void Append(ulong value)
  {
    Append(value.ToString());
  }

  public void Append(IntPtr value)
  {
    Append(value.ToString());
  }

  public void Append(UIntPtr value)
  {
    Append(value.ToString());
  }

  public void Append(float value)
  {
    Append(value.ToString(CultureInfo.InvariantCulture));
  }

  public void Append(double value)
  {
    Append(value.ToString(CultureInfo.InvariantCulture));
  }

  public void Append(string data)
  {
    // Null or empty text leaves the builder unchanged.
    if (data == null || data.Length <= 0) return;
    Append(data, 0, data.Length);
  }

  public void Append(List<char> value)
  {
    Append(new string(value.ToArray()));
  }

  public void Append(List<char> value, int offset, int length)
  {
    Append(new string(value.ToArray()), offset, length);
  }

  public void Append(char[] value)
  {
    Append(new string(value));
  }

  public void Append(char[] value, int offset, int length)
  {
    // The whole array becomes a string first, and only then is the slice taken.
    Append(new string(value), offset, length);
  }

  /// <summary>
  /// Text always goes at _length, whatever the cursor position. offset + length must not exceed
  /// data.Length, or the string indexer throws midway. Appending ("hello", 1, 3) to "ab" gives
  /// "abell".
  /// </summary>
  public void Append(string data, int offset, int length)
  {
    if (length <= 0) return;
    if (data == null || data.Length <= 0) return;
    // An offset at or past the end of data appends nothing.
    if (data.Length - offset <= 0) return;

    EnsureCapacity(_length + length);
    var pos = _length;
    for (var i = offset; i < offset + length; i++)
      _buffer[pos++] = data[i];

    _length += length;
  }

  public bool CanRead(int length)
  {
    return Size() >= length;
  }

  /// <summary>
  /// The result is always size chars long. With 2 chars left, Read(5) returns those 2, advances the
  /// cursor by 2, and pads with three '\0'.
  /// </summary>
  public string Read(int size)
  {
    if (size <= 0) return "";
    var array = new char[size];
    for (var i = 0; i < size; i++)
      if (_pos >= _length)
      {
        array[i] = '\0';
      }
      else
      {
        array[i] = _buffer[_pos];
        IncPos();
      }

    return new string(array);
  }

  public string ReadAll()
  {
    // Consumes the rest of the text, leaving the cursor at _length.
    if (Size() > 0) return Read(Size());
    return "";
  }

  public string Peek(int size)
  {
    // Only the chars left are read, so the result carries no '\0' padding.
    var n = Math.Min(size, Size());
    if (n <= 0) return "";

    var oldpos = GetPos();
    var r = Read(n);

    SetPos(oldpos);
    return r;
  }

  public string PeekAll()
  {
    // The cursor is restored after reading, so the rest of the text is returned without being
    // consumed.
    var oldpos = GetPos();
    var r = ReadAll();

    SetPos(oldpos);
    return r;
  }

  public override string ToString()
  {
    // Only the unread part is returned: "hello" after Read(2) prints "llo".
    return PeekAll();
  }

  public string ToString(int length)
  {
    return Peek(length);
  }

  /// <summary>
  /// An index below the cursor or past the end returns "". A length of -1 means everything from
  /// index on, and other lengths are capped at what remains. The cursor is restored afterwards.
  /// </summary>
  public string ToString(int index, int length)
  {
    var oldpos = _pos;
    if (index < _pos || index > _length) return "";
    _pos = index;
    var result = length == -1 ? PeekAll() : Peek(length);
    _pos = oldpos;
    return result;
  }

  [USpkIgnored]
  public bool IsCastable(UCastType castType)
  {
    return castType == UCastType.String;
  }

  [USpkIgnored]
  public USv CastTo(UCastType castType)
  {
    // Any cast other than to a string yields a default USv.
    return castType == UCastType.String ? new USv(ToString()) : new USv();
  }

  [USpkIgnored]
  public bool HasIndexAccessor()
  {
    return true;
  }

  [USpkIgnored]
  public void SetIndex(int index, USv value)
  {
    // Like the indexer, this writes at an absolute index.
    Set(index, value.ToChar());
  }

  [USpkIgnored]
  public USv GetIndex(int index)
  {
    return new USv(Get(index));
  }

  [USpkIgnored]
  public void SetIndexFromEnd(int index, USv value)
  {
    // Counts back from Size(), the unread count: with the cursor at 0, "abcd" and index 1 address
    // Get(3), which is 'd'.
    Set(Size() - index, value.ToChar());
  }

  [USpkIgnored]
  public USv GetIndexFromEnd(int index)
  {
    return new USv(Get(Size() - index));
  }

  [USpkIgnored]
  public bool IsConcatableLeft()
  {
    return true;
  }

  [USpkIgnored]
  public bool IsConcatableRight()
  {
    return true;
  }

  [USpkIgnored]
  public void ConcatLeft(USv value)
  {
    // Inserts at absolute index 0, in front of any consumed chars as well.
    Insert(0, value.ToString());
  }

  [USpkIgnored]
  public void ConcatRight(USv value)
  {
    Append(value.ToString());
  }

  public uint GetHash32()
  {
    // Both hashes cover only the unread text, so builders with the same unread text hash alike
    // whatever their consumed prefix or capacity.
    return UStringUtils.Hash32(PeekAll());
  }

  public ulong GetHash64()
  {
    return UStringUtils.Hash64(PeekAll());
  }
}
