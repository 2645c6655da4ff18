/*
 * Implements a growable byte buffer with a read cursor. New bytes go in through Append, at the
 * logical end, or through Insert, at an index, which shifts the later bytes right. Read methods
 * consume bytes from the cursor, and each Peek method restores the cursor afterwards. Typed values
 * are encoded and decoded by UBitConverter.PackSingle and UnpackSingle using format letters, and
 * binary or string payloads can carry a 1-, 2- or 4-byte length prefix. Reads past the end return
 * zero bytes rather than failing. The class also round-trips its whole state through Serialize and
 * Unserialize and exposes hex, raw-string and hash views of the unread bytes.
 */
using System;

using Sputnik.UParser.LSpk.LReflection.LAttributes;
using Sputnik.LNbt;
using Sputnik.LUtils;
using Sputnik.LEngine;
using Sputnik.LInterfaces;

namespace Sputnik.LBinary
{
    /// <summary>
    /// Valid data occupies _buffer[0.._length); the rest of the backing array is spare capacity and
    /// may hold old bytes. Most cursor setters clamp _pos to [0, _length], so Size() is the count
    /// of bytes left to read.
    /// </summary>
    public class UByteBuffer : IUDisposable, IUHandlesSvPrint, IUHandlesSvPrintDump, IUObjSerializable, IUCloneable
    {
        /// <summary>
        /// Backing array. It only grows, through EnsureCapacity, and can be longer than _length.
        /// </summary>
        private byte[] _buffer;
        /// <summary>
        /// Read cursor. It is the index of the next byte Read returns, and bytes before it count as
        /// consumed.
        /// </summary>
        private int _pos;
        /// <summary>
        /// Logical end of the data. Append writes here, and reads stop here.
        /// </summary>
        private int _length;
        /// <summary>
        /// Cursor position saved by Mark and restored by Reset.
        /// </summary>
        private int _mark;

        /// <summary>
        /// _buffer is set to the empty array before SetData because EnsureCapacity reads
        /// _buffer.Length, so a null field would throw. SetData then raises the capacity to 2048
        /// with a length of 0.
        /// </summary>
        public UByteBuffer()
        {
            _mark = 0;
            _buffer = UBinaryUtils.EmptyArray;
            SetData(UBinaryUtils.EmptyArray);

            IsDisposed = false;
        }

        /// <summary>
        /// Preallocates max(2048, size) zero bytes but then sets _length to 0, so the buffer starts
        /// empty with that capacity. Example: new UByteBuffer(5000) gives Capacity() 5000 and
        /// Size() 0.
        /// </summary>
        public UByteBuffer(int size)
        {
            _mark = 0;
            _buffer = UBinaryUtils.EmptyArray;
            SetData(UBinaryUtils.NewZeroByteArray(size));
            _length = 0;

            IsDisposed = false;
        }

        /// <summary>
        /// Copies data into a backing array of at least 2048 bytes, with the cursor at 0, so all of
        /// data is readable at once.
        /// </summary>
        public UByteBuffer(byte[] data)
        {
            _mark = 0;
            _buffer = UBinaryUtils.EmptyArray;
            SetData(data);

            IsDisposed = false;
        }

        public bool IsDisposed { get; set; }
        /// <summary>
        /// Calling Dispose a second time does nothing. The buffer drops its backing array and
        /// becomes an empty buffer; later writes grow it again through EnsureCapacity.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed) return;
            IsDisposed = true;

            _buffer = UBinaryUtils.EmptyArray;
            _pos = 0;
            _length = 0;
            _mark = 0;
        }

        /// <summary>
        /// Reads go through Get and so see only the unread range. Writes go through Set, which can
        /// extend the data.
        /// </summary>
        public byte this[int i]
        {
            get { return Get(i); }
            set { Set(i, value); }
        }

        /// <summary>
        /// Unread byte count, _length - _pos, floored at 0. Example: length 10 with the cursor at 4
        /// gives 6.
        /// </summary>
        public int Size() 
        {
            int diff = _length - _pos;
            if (diff < 0)
                diff = 0;
            return diff;
        }

        /// <summary>
        /// Size of the backing array, not the amount of data. Example: a fresh buffer reports 2048
        /// here while Size() is 0.
        /// </summary>
        public int Capacity()
        {
            return _buffer.Length;
        }

        public bool HasRemaining()
        {
            return (Size() > 0);
        }

        /// <summary>
        /// Resets length, cursor and mark to zero but keeps the existing backing array, so capacity
        /// is not released.
        /// </summary>
        public void Clear()
        {
            SetData(UBinaryUtils.EmptyArray);
            _mark = 0;
        }

        /// <summary>
        /// Requests at or below the current capacity do nothing. Otherwise the array at least
        /// doubles. Example: capacity 2048 asked for 2049 becomes 4096, and asked for 10000 becomes
        /// 10000.
        /// </summary>
        public void EnsureCapacity(int capacity)
        {
            if (capacity <= _buffer.Length)
                return;

            int newCapacity = Math.Max((_buffer.Length * 2), capacity);
            byte[] newBytes = UBinaryUtils.NewZeroByteArray(newCapacity);
            // The whole old array is copied, including bytes past _length, so spare-capacity bytes
            // survive the growth.
            for (int i = 0; i < _buffer.Length; ++i)
                newBytes[i] = _buffer[i];

            _buffer = newBytes;
        }

        /// <summary>
        /// Returns 0 for any index outside [_pos, _length), so bytes already consumed read as 0
        /// even though they are still in the array.
        /// </summary>
        public byte Get(int index)
        {
            if ((index < _pos) || (index >= _length))
                return 0;

            byte result = _buffer[index];
            return result;
        }

        /// <summary>
        /// Negative indices are ignored. An index at or beyond _length extends the data to index +
        /// 1. The bytes between the old end and index keep whatever the backing array held.
        /// </summary>
        public void Set(int index, byte ch)
        {
            if (index < 0)
                return;

            EnsureCapacity(index + 1);
            _buffer[index] = ch;

            if (_length <= index)
                _length = index + 1;
        }

        /// <summary>
        /// Replaces the contents with a copy of data and moves the cursor and mark to 0. A null
        /// argument is treated as empty. Old bytes beyond data.Length stay in the backing array but
        /// fall outside _length.
        /// </summary>
        public void SetData(byte[] data)
        {
            if (data == null)
                data = UBinaryUtils.EmptyArray;

            // Capacity never drops below 2048 here, even for short data.
            int bufSize = Math.Max(2048, data.Length);

            EnsureCapacity(bufSize);
            for (int i = 0; i < data.Length; ++i)
                _buffer[i] = data[i];

            _length = data.Length;
            _pos = 0;
            _mark = 0;
        }

        /// <summary>
        /// The backing array is copied in full. The constructor first sets _length to that array's
        /// length, and the object initializer then runs after the constructor to restore the
        /// original length, cursor and mark.
        /// </summary>
        public UByteBuffer Clone()
        {
            byte[] newBuffer = UBinaryUtils.Copy(_buffer);
            UByteBuffer copy = new UByteBuffer(newBuffer) {
                _length = _length,
                _mark = _mark,
                _pos = _pos
            };
            return copy;
        }

        /// <summary>
        /// Moves the cursor relative to its current place, clamped to [0, _length]. Example: cursor
        /// 5 and length 8 with ModPos(10) ends at 8; ModPos(-7) from 5 ends at 0.
        /// </summary>
        public void ModPos(int newPos)
        {
            if (newPos > 0)
                _pos += newPos;
            if (newPos < 0)
                _pos -= Math.Abs(newPos);
            if (_pos < 0)
                _pos = 0;

            if (_pos > _length)
                _pos = _length;
        }

        /// <summary>
        /// Absolute move with the same [0, _length] clamp as ModPos.
        /// </summary>
        public void SetPos(int newPos)
        {
            _pos = newPos;
            if (_pos < 0)
                _pos = 0;

            if (_pos > _length)
                _pos = _length;
        }

        public int GetPos()
        {
            return _pos;
        }

        /// <summary>
        /// Clamps at 0 only; the cursor cannot already be past _length through the clamped setters.
        /// </summary>
        public void DecPos()
        {
            _pos -= 1;
            if (_pos < 0)
                _pos = 0;
        }

        /// <summary>
        /// Only the lower bound is clamped here, so the amount is meant to be non-negative.
        /// </summary>
        public void DecPosBy(int amount)
        {
            _pos -= amount;
            if (_pos < 0)
                _pos = 0;
        }

        /// <summary>
        /// Advances one byte but never past _length. Read relies on this for each byte it copies
        /// out.
        /// </summary>
        public void IncPos()
        {
            _pos += 1;
            if (_pos > _length)
                _pos = _length;
        }

        public void IncPosBy(int amount)
        {
            _pos += amount;
            if (_pos > _length)
                _pos = _length;
        }

        /// <summary>
        /// Records the cursor so Reset can return to it. For example, Mark before a speculative
        /// read, then Reset to undo it.
        /// </summary>
        public void Mark()
        {
            _mark = _pos;
        }

        /// <summary>
        /// Restores the saved position without clamping. Mark is not updated by Remove, so a mark
        /// taken before shrinking the data can exceed the new length.
        /// </summary>
        public void Reset()
        {
            _pos = _mark;
        }

        /// <summary>
        /// Makes every byte from index 0 readable again, including bytes already consumed.
        /// </summary>
        public void Rewind()
        {
            _pos = 0;
        }

        /// <summary>
        /// Discards consumed bytes by copying the unread tail to the front. Example: length 10 with
        /// the cursor at 4 becomes length 6 with the cursor and mark at 0.
        /// </summary>
        public void Chop()
        {
            SetData(ReadAll());
        }

        /// <summary>
        /// Deletes up to length bytes at startIndex by shifting later bytes left. Zero or negative
        /// lengths and starts at or past the end do nothing.
        /// </summary>
        public void Remove(int startIndex, int length)
        {
            if (length <= 0)
                return;

            if (startIndex >= _length)
                return;

            // realRemove counts only bytes that existed, so it ends as min(length, _length -
            // startIndex). Example: length 10 with Remove(8, 5) removes 2 bytes.
            int realRemove = 0;
            for (int i = startIndex; (i < _buffer.Length) && (i < _length); i++)
            {
                if (i >= startIndex)
                {
                    if ((i >= startIndex) && (i < (startIndex + length)))
                    {
                        realRemove++;
                    }

                    // Each slot takes the byte length positions later. Sources past _length but
                    // inside the array bring spare bytes into the freed tail, which then lies
                    // beyond the new _length. Example: "ABCDEFGHIJ" with Remove(2, 3) gives
                    // "ABFGHIJ".
                    int j = i + length;
                    if ((j >= 0) && (j < _buffer.Length))
                    {
                        _buffer[i] = _buffer[j];
                    }
                }
            }

            // The cursor is only clamped, not shifted. If it sat after the removed range, it now
            // points at different bytes.
            _length -= realRemove;
            if (_pos > _length)
                _pos = _length;
        }

        /// <summary>
        /// An empty or null replacement becomes a pure removal, and a one-for-one swap writes the
        /// byte in place with Set. Other cases remove the old range and insert the new bytes at the
        /// same index, so the lengths may differ.
        /// </summary>
        public void Replace(int startIndex, int length, byte[] replacement)
        {
            if ((replacement == null) || (replacement.Length == 0))
            {
                Remove(startIndex, length);
                return;
            }

            if ((length == 1) && (replacement.Length == 1))
            {
                Set(startIndex, replacement[0]);
                return;
            }

            Remove(startIndex, length);
            Insert(startIndex, replacement);
        }

        /// <summary>
        /// Converts the string with UBinaryUtils.Tb, packs the result with format "N" and inserts
        /// the packed bytes at index. The other Tb/Bt insert overloads follow the same pattern with
        /// their own converter and format.
        /// </summary>
        public void InsertTb(int index, string value)
        {
            byte[] output = UBitConverter.PackSingle("N", UBinaryUtils.Tb(value));
            Insert(index, output);
        }

        public void InsertTb(int index, uint value)
        {
            byte[] output = UBitConverter.PackSingle("N", value);
            Insert(index, output);
        }

        public void InsertTb64(int index, string value)
        {
            byte[] output = UBitConverter.PackSingle("K", UBinaryUtils.Tb64(value));
            Insert(index, output);
        }

        public void InsertTb64(int index, ulong value)
        {
            byte[] output = UBitConverter.PackSingle("K", value);
            Insert(index, output);
        }

        public void InsertBt(int index, byte[] value)
        {
            byte[] output = UBitConverter.PackSingle("z0", UBinaryUtils.Bt(value));
            Insert(index, output);
        }

        public void InsertBt(int index, uint value)
        {
            byte[] output = UBitConverter.PackSingle("z0", UBinaryUtils.Bt(value));
            Insert(index, output);
        }

        public void InsertBt64(int index, byte[] value)
        {
            byte[] output = UBitConverter.PackSingle("z0", UBinaryUtils.Bt64(value));
            Insert(index, output);
        }

        public void InsertBt64(int index, ulong value)
        {
            byte[] output = UBitConverter.PackSingle("z0", UBinaryUtils.Bt64(value));
            Insert(index, output);
        }

        /// <summary>
        /// Writes a one-byte length prefix followed by the payload, both starting at index. The
        /// prefix comes first, so the payload goes right after it.
        /// </summary>
        public void InsertPBinary(int index, byte[] data)
        {
            // The prefix holds at most 255, so a longer payload is cut. Example: 300 bytes of data
            // insert the prefix 255 followed by the first 255 bytes.
            byte size = (byte)Math.Min(255, (int)data.Length);
            byte[] octet1 = new byte[] { size };
            Insert(index, octet1);
            if (octet1.Length != 0)
                Insert(index + octet1.Length, data, (int)size);
        }

        public void InsertPBinaryn(int index, byte[] data)
        {
            // Two-byte prefix form; the payload is capped at 65535 bytes in the same way as
            // InsertPBinary.
            int size = Math.Min(65535, (int)data.Length);
            byte[] size1 = UBitConverter.PackSingle("n", size);
            Insert(index, size1);
            if (size1.Length != 0)
                Insert(index + size1.Length, data, (int)size);
        }

        public void InsertPBinaryN(int index, byte[] data)
        {
            // Four-byte prefix form. The 4294967295 cap never lowers the size, because an array's
            // Length is an int.
            long size = Math.Min(4294967295, (long)data.Length);
            byte[] size1 = UBitConverter.PackSingle("N", size);
            Insert(index, size1);
            if (size1.Length != 0)
                Insert(index + size1.Length, data, (int)size);
        }

        /// <summary>
        /// The string is first turned into bytes by UBinaryUtils.StringToBin, so the 255 cap
        /// applies to that byte count, not the character count. The n and N variants below differ
        /// only in prefix width.
        /// </summary>
        public void InsertPString(int index, string text)
        {
            byte[] data = UBinaryUtils.StringToBin(text);
            InsertPBinary(index, data);
        }

        public void InsertPStringn(int index, string text)
        {
            byte[] data = UBinaryUtils.StringToBin(text);
            InsertPBinaryn(index, data);
        }

        public void InsertPStringN(int index, string text)
        {
            byte[] data = UBinaryUtils.StringToBin(text);
            InsertPBinaryN(index, data);
        }

        /// <summary>
        /// Packs one value with a single format letter and inserts the packed bytes at index; a
        /// null or empty pack result inserts nothing. The char overload passes the character code
        /// as a ushort. The other overloads differ only in the value type.
        /// </summary>
        public void InsertPack(int index, char format, char data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), (ushort)data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Insert(index, outbuffer, (int)outbuffer.Length);
        }

        public void InsertPack(int index, char format, byte data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Insert(index, outbuffer, (int)outbuffer.Length);
        }

        public void InsertPack(int index, char format, sbyte data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Insert(index, outbuffer, (int)outbuffer.Length);
        }

        public void InsertPack(int index, char format, short data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Insert(index, outbuffer, (int)outbuffer.Length);
        }

        public void InsertPack(int index, char format, int data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Insert(index, outbuffer, (int)outbuffer.Length);
        }

        public void InsertPack(int index, char format, long data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Insert(index, outbuffer, (int)outbuffer.Length);
        }

        public void InsertPack(int index, char format, ushort data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Insert(index, outbuffer, (int)outbuffer.Length);
        }

        public void InsertPack(int index, char format, uint data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Insert(index, outbuffer, (int)outbuffer.Length);
        }

        public void InsertPack(int index, char format, ulong data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Insert(index, outbuffer, (int)outbuffer.Length);
        }

        public void InsertPack(int index, char format, float data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Insert(index, outbuffer, (int)outbuffer.Length);
        }

        public void InsertPack(int index, char format, double data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Insert(index, outbuffer, (int)outbuffer.Length);
        }

        public void InsertPack(int index, char format, string data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Insert(index, outbuffer, (int)outbuffer.Length);
        }

        public void InsertPack(int index, char format, USv data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Insert(index, outbuffer, (int)outbuffer.Length);
        }

        /// <summary>
        /// Inserts count zero bytes at index, shifting later bytes right; the next overload repeats
        /// value instead.
        /// </summary>
        public void InsertBytes(int index, int count)
        {
            byte[] zeroBytes = UBinaryUtils.NewZeroByteArray(count);
            Insert(index, zeroBytes, (int)zeroBytes.Length);
        }

        public void InsertBytes(int index, byte value, int count)
        {
            byte[] zeroBytes = UBinaryUtils.NewByteArray(value, count);
            Insert(index, zeroBytes, (int)zeroBytes.Length);
        }

        /// <summary>
        /// The conditional yields an int, so the int overload of InsertPack runs with format 'C'.
        /// InsertByte uses the same letter with a byte.
        /// </summary>
        public void InsertBool(int index, bool value) { InsertPack(index, 'C', (value ? 1 : 0)); }
        public void InsertChar(int index, char value) { InsertPack(index, 'W', (char)value); }
        public void InsertByte(int index, byte value) { InsertPack(index, 'C', (byte)value); }
        public void InsertSByte(int index, sbyte value) { InsertPack(index, 'c', (sbyte)value); }
        public void InsertShort(int index, short value) { InsertPack(index, 's', (short)value); }
        public void InsertInt(int index, int value) { InsertPack(index, 'i', (int)value); }
        public void InsertLong(int index, long value) { InsertPack(index, 'q', (long)value); }
        public void InsertUShort(int index, ushort value) { InsertPack(index, 'S', (ushort)value); }
        public void InsertUInt(int index, uint value) { InsertPack(index, 'I', (uint)value); }
        public void InsertULong(int index, ulong value) { InsertPack(index, 'Q', (ulong)value); }
        public void InsertFloat(int index, float value) { InsertPack(index, 'f', (float)value); }
        public void InsertDouble(int index, double value) { InsertPack(index, 'd', (double)value); }
        /// <summary>
        /// Strings are stored with the four-byte length prefix, the same form ReadString expects.
        /// </summary>
        public void InsertString(int index, string value) { InsertPStringN(index, value); }

        /// <summary>
        /// The bytes from UOctets.ToBinary are inserted as they are, without a length prefix.
        /// </summary>
        [USpkIgnored]
        public void InsertOctets(int index, byte[] value) { Insert(index, (new UOctets(value)).ToBinary()); }

        [USpkIgnored]
        public void InsertOctets(int index, UOctets value) { Insert(index, value.ToBinary()); }

        [USpkIgnored]
        public void InsertOctets(int index, string octets) { Insert(index, (new UOctets(octets)).ToBinary()); }

        [USpkIgnored]
        public void InsertOctets(int index, string str, bool isOctetString) { Insert(index, (new UOctets(str, isOctetString)).ToBinary()); }

        /// <summary>
        /// Serializes the compound with UNbtUtils.Write and stores it with a four-byte length
        /// prefix, the form ReadNbt and PeekNbt decode.
        /// </summary>
        public void InsertNbt(int index, NbtTagCompound value)
        {
            byte[] nbtData = UNbtUtils.Write(value);
            InsertPBinaryN(index, nbtData);
        }

        public void Insert(int index, byte data)
        {
            Insert(index, new byte[] { data }, 1);
        }

        public void Insert(int index, byte[] data)
        {
            Insert(index, data, (int)data.Length);
        }

        /// <summary>
        /// Core insert that the other Insert methods route through. Negative indices are ignored.
        /// The length is clamped to [0, data.Length], so a longer request inserts only the bytes
        /// that exist.
        /// </summary>
        public void Insert(int index, byte[] data, int length)
        {
            if (index < 0)
                return;

            length = Math.Max(0, Math.Min(length, data.Length));

            // One spare byte beyond the inserted range is reserved; capacity also covers the old
            // length plus length, so the tail copy below stays inside the buffer.
            EnsureCapacity(Math.Max(_length, index) + length + 1);
            // PeekAll reads from the cursor, so the cursor is moved to index to capture every byte
            // from index to the end as the tail, then put back. The cursor itself is not shifted
            // by the insert.
            int tempPos = _pos;
            _pos = index;
            byte[] tail = PeekAll();
            _pos = tempPos;

            // Normally the length grows by the inserted count. If index lies past the old end, the
            // check below moves the end to index + length; the gap keeps whatever the backing
            // array held, and the tail is empty.
            _length += length;

            if (_length < (index + length))
                _length = index + length;

            for (int i = 0; i < length; ++i)
                _buffer[index + i] = data[i];
            // The tail is rewritten after the new bytes. Example: "ABCDE" with Insert(2, "xy")
            // gives tail "CDE" and result "ABxyCDE", length 7.
            for (int i = 0; i < tail.Length; ++i)
                _buffer[index + i + length] = tail[i];
        }

        /// <summary>
        /// Appending mirrors the InsertTb family: the value is converted, packed and added at
        /// _length, leaving the cursor alone.
        /// </summary>
        public void AppendTb(string value)
        {
            byte[] output = UBitConverter.PackSingle("N", UBinaryUtils.Tb(value));
            Append(output);
        }

        public void AppendTb(uint value)
        {
            byte[] output = UBitConverter.PackSingle("N", value);
            Append(output);
        }

        public void AppendTb64(string value)
        {
            byte[] output = UBitConverter.PackSingle("K", UBinaryUtils.Tb64(value));
            Append(output);
        }

        public void AppendTb64(ulong value)
        {
            byte[] output = UBitConverter.PackSingle("K", value);
            Append(output);
        }

        public void AppendBt(byte[] value)
        {
            byte[] output = UBitConverter.PackSingle("z0", UBinaryUtils.Bt(value));
            Append(output);
        }

        public void AppendBt(uint value)
        {
            byte[] output = UBitConverter.PackSingle("z0", UBinaryUtils.Bt(value));
            Append(output);
        }

        public void AppendBt64(byte[] value)
        {
            byte[] output = UBitConverter.PackSingle("z0", UBinaryUtils.Bt64(value));
            Append(output);
        }

        public void AppendBt64(ulong value)
        {
            byte[] output = UBitConverter.PackSingle("z0", UBinaryUtils.Bt64(value));
            Append(output);
        }

        /// <summary>
        /// Appends a one-byte length prefix then the payload, capped at 255 bytes. This pairs with
        /// ReadPBinary, PeekPBinary and CanReadPBinary.
        /// </summary>
        public void AppendPBinary(byte[] data)
        {
            byte size = (byte)Math.Min(255, (int)data.Length);
            byte[] sizeOctet = new byte[] { size };
            Append(sizeOctet);
            if (sizeOctet.Length > 0)
                Append(data, 0, (int)size);
        }

        public void AppendPBinaryn(byte[] data)
        {
            int size = Math.Min(65535, (int)data.Length);
            byte[] size2 = UBitConverter.PackSingle("n", size);
            Append(size2);
            if (size2.Length > 0)
                Append(data, 0, (int)size);
        }

        /// <summary>
        /// Four-byte prefix form, used by AppendString, AppendBinary and AppendNbt. It is the only
        /// append method that returns the buffer, which allows chained calls.
        /// </summary>
        public UByteBuffer AppendPBinaryN(byte[] data)
        {
            long size = Math.Min(4294967295, (long)data.Length);
            byte[] size4 = UBitConverter.PackSingle("N", size);
            Append(size4);
            if (size4.Length > 0)
                Append(data, 0, (int)size);
            return this;
        }

        public void AppendPString(string text)
        {
            byte[] data = UBinaryUtils.StringToBin(text);
            AppendPBinary(data);
        }

        public void AppendPStringn(string text)
        {
            byte[] data = UBinaryUtils.StringToBin(text);
            AppendPBinaryn(data);
        }

        public void AppendPStringN(string text)
        {
            byte[] data = UBinaryUtils.StringToBin(text);
            AppendPBinaryN(data);
        }

        /// <summary>
        /// Packs one value with the format letter and appends it; a null or empty pack result
        /// appends nothing. The char overload passes the character code as a ushort.
        /// </summary>
        public void AppendPack(char format, char data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), (ushort)data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Append(outbuffer, 0, (int)outbuffer.Length);
        }

        public void AppendPack(char format, byte data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Append(outbuffer, 0, (int)outbuffer.Length);
        }

        public void AppendPack(char format, sbyte data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Append(outbuffer, 0, (int)outbuffer.Length);
        }

        public void AppendPack(char format, short data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Append(outbuffer, 0, (int)outbuffer.Length);
        }

        public void AppendPack(char format, int data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Append(outbuffer, 0, (int)outbuffer.Length);
        }

        public void AppendPack(char format, long data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Append(outbuffer, 0, (int)outbuffer.Length);
        }

        public void AppendPack(char format, ushort data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Append(outbuffer, 0, (int)outbuffer.Length);
        }

        public void AppendPack(char format, uint data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Append(outbuffer, 0, (int)outbuffer.Length);
        }

        public void AppendPack(char format, ulong data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Append(outbuffer, 0, (int)outbuffer.Length);
        }

        public void AppendPack(char format, float data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Append(outbuffer, 0, (int)outbuffer.Length);
        }

        public void AppendPack(char format, double data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Append(outbuffer, 0, (int)outbuffer.Length);
        }

        public void AppendPack(char format, string data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Append(outbuffer, 0, (int)outbuffer.Length);
        }

        public void AppendPack(char format, USv data)
        {
            byte[] outbuffer = UBitConverter.PackSingle(format.ToString(), data);
            if ((outbuffer == null) || (outbuffer.Length == 0))
                return;
            Append(outbuffer, 0, (int)outbuffer.Length);
        }

        public void AppendBytes(int count)
        {
            byte[] zeroBytes = UBinaryUtils.NewZeroByteArray(count);
            Append(zeroBytes, 0, (int)zeroBytes.Length);
        }

        public void AppendBytes(byte value, int count)
        {
            byte[] zeroBytes = UBinaryUtils.NewByteArray(value, count);
            Append(zeroBytes, 0, (int)zeroBytes.Length);
        }

        /// <summary>
        /// These helpers fix the format letter for each type, and the matching CanRead, Read and
        /// Peek helpers use the same letters. The bool case passes an int 1 or 0 to the int
        /// overload with 'C'.
        /// </summary>
        public void AppendBool(bool value) { AppendPack('C', (value ? 1 : 0)); }
        public void AppendChar(char value) { AppendPack('W', (char)value); }
        public void AppendByte(byte value) { AppendPack('C', (byte)value); }
        public void AppendSByte(sbyte value) { AppendPack('c', (sbyte)value); }
        public void AppendShort(short value) { AppendPack('s', (short)value); }
        public void AppendInt(int value) { AppendPack('i', (int)value); }
        public void AppendLong(long value) { AppendPack('q', (long)value); }
        public void AppendUShort(ushort value) { AppendPack('S', (ushort)value); }
        public void AppendUInt(uint value) { AppendPack('I', (uint)value); }
        public void AppendULong(ulong value) { AppendPack('Q', (ulong)value); }
        public void AppendFloat(float value) { AppendPack('f', (float)value); }
        public void AppendDouble(double value) { AppendPack('d', (double)value); }
        /// <summary>
        /// Strings and binary use the four-byte prefix form; the one- and two-byte forms are only
        /// reached through the PString and PBinary methods.
        /// </summary>
        public void AppendString(string value) { AppendPStringN(value); }
        public void AppendBinary(byte[] data) { AppendPBinaryN(data); }

        [USpkIgnored]
        public void AppendOctets(byte[] value) { Append((new UOctets(value)).ToBinary()); }

        [USpkIgnored]
        public void AppendOctets(UOctets value) { Append(value.ToBinary()); }

        [USpkIgnored]
        public void AppendOctets(string octets) { Append((new UOctets(octets)).ToBinary()); }

        [USpkIgnored]
        public void AppendOctets(string str, bool isOctetString) { Append((new UOctets(str, isOctetString)).ToBinary()); }

        public void AppendNbt(NbtTagCompound value)
        {
            byte[] nbtData = UNbtUtils.Write(value);
            AppendPBinaryN(nbtData);
        }

        /// <summary>
        /// Goes through the 'C' pack path rather than writing the byte directly.
        /// </summary>
        public void Append(byte data)
        {
            AppendByte(data);
        }

        public void Append(byte[] data)
        {
            if (data == null)
                return;

            if (data.Length == 0)
                return;

            Append(data, 0, (int)data.Length);
        }

        /// <summary>
        /// Copies data[offset .. offset + length) to the end of the data. Zero or negative lengths,
        /// null or empty data, and offsets at or past the array end do nothing. The cursor is
        /// unchanged, so appended bytes queue behind any unread ones.
        /// </summary>
        public void Append(byte[] data, int offset, int length)
        {
            if (length <= 0)
                return;

            if (data == null)
                return;

            if (data.Length == 0)
                return;

            if ((data.Length - offset) <= 0)
                return;

            // Capacity is checked against the end of the new data; EnsureCapacity may more than
            // double the array.
            EnsureCapacity(_length + length);
            int i = _length;
            for (int j = offset; j < (offset + length); j++)
            {
                _buffer[i++] = data[j];
            }
            _length += length;
        }

        /// <summary>
        /// Each check compares Size() with the byte width UBitConverter reports for the format
        /// letter, so it agrees with the matching Read call.
        /// </summary>
        public bool CanReadBool() { return CanReadUnpack('C'); }
        public bool CanReadChar() { return CanReadUnpack('W'); }
        public bool CanReadByte() { return CanReadUnpack('C'); }
        public bool CanReadSByte() { return CanReadUnpack('c'); }
        public bool CanReadShort() { return CanReadUnpack('s'); }
        public bool CanReadInt() { return CanReadUnpack('i'); }
        public bool CanReadLong() { return CanReadUnpack('q'); }
        public bool CanReadUShort() { return CanReadUnpack('S'); }
        public bool CanReadUInt() { return CanReadUnpack('I'); }
        public bool CanReadULong() { return CanReadUnpack('Q'); }
        public bool CanReadFloat() { return CanReadUnpack('f'); }
        public bool CanReadDouble() { return CanReadUnpack('d'); }
        public bool CanReadString() { return CanReadPBinaryN(); }
        public bool CanReadNbt() { return CanReadPBinaryN(); }

        /// <summary>
        /// Reads the prefix byte, tests whether that many bytes follow, and always restores the
        /// cursor. The check has no side effects, unlike ReadPBinary.
        /// </summary>
        public bool CanReadPBinary()
        {
            int savedPos = GetPos();
            if (Size() >= 1)
            {
                // The prefix must be consumed first so that Size() below counts only the payload.
                // Example: "03 AA BB" gives size 3 with 2 bytes left, so the result is false.
                byte size = Read(1)[0];
                if (Size() >= size)
                {
                    SetPos(savedPos);
                    return true;
                }
            }

            SetPos(savedPos);
            return false;
        }

        public bool CanReadPBinaryn()
        {
            int savedPos = GetPos();
            if (Size() >= 2)
            {
                ushort size = (ushort)UBitConverter.UnpackSingle("n", 0, Read(2));
                if (Size() >= size)
                {
                    SetPos(savedPos);
                    return true;
                }
            }

            SetPos(savedPos);
            return false;
        }

        /// <summary>
        /// Four-byte prefix variant. Size() is an int and size is a uint, so the comparison is done
        /// in long and a huge prefix simply fails it.
        /// </summary>
        public bool CanReadPBinaryN()
        {
            int savedPos = GetPos();
            if (Size() >= 4)
            {
                uint size = (uint)UBitConverter.UnpackSingle("N", 0, Read(4));
                if (Size() >= size)
                {
                    SetPos(savedPos);
                    return true;
                }
            }

            SetPos(savedPos);
            return false;
        }

        public bool CanReadPString() { return CanReadPBinary(); }
        public bool CanReadPStringn() { return CanReadPBinaryn(); }
        public bool CanReadPStringN() { return CanReadPBinaryN(); }
        /// <summary>
        /// These only check byte counts: 4 for the 32-bit Bt/Tb forms and 8 for the 64-bit forms.
        /// </summary>
        public bool CanReadBt() { return (Size() >= 4); }
        public bool CanReadTb() { return (Size() >= 4); }
        public bool CanReadBt64() { return (Size() >= 8); }
        public bool CanReadTb64() { return (Size() >= 8); }

        /// <summary>
        /// A format whose size is 0 or negative yields true, since Size() is never below 0.
        /// </summary>
        public bool CanReadUnpack(char format)
        {
            return CanRead(UBitConverter.SingleArgSize(format.ToString()));
        }

        /// <summary>
        /// True when at least length unread bytes remain; a zero or negative length is always true.
        /// </summary>
        public bool CanRead(int length)
        {
            return (Size() >= length);
        }

        /// <summary>
        /// With fewer than 4 bytes left it returns "" and consumes nothing. Otherwise it consumes 4
        /// bytes, unpacks them with "N" and converts the result with UBinaryUtils.Bt. The Tb and
        /// 64-bit readers below follow the same pattern with their own format and width.
        /// </summary>
        public string ReadBt()
        {
            if (Size() < 4)
                return "";

            uint rvalue = (uint)UBitConverter.UnpackSingle("N", 0, Read(4));
            return UBinaryUtils.Bt(rvalue);
        }

        public uint ReadTb()
        {
            if (Size() < 4)
                return 0;

            string rvalue = (string)UBitConverter.UnpackSingle("z0", 0, Read(4));
            return UBinaryUtils.Tb(rvalue);
        }

        public string ReadBt64()
        {
            if (Size() < 8)
                return "";

            ulong rvalue = (ulong)UBitConverter.UnpackSingle("K", 0, Read(8));
            return UBinaryUtils.Bt64(rvalue);
        }

        public ulong ReadTb64()
        {
            if (Size() < 8)
                return 0;

            string rvalue = (string)UBitConverter.UnpackSingle("z0", 0, Read(8));
            return UBinaryUtils.Tb64(rvalue);
        }

        /// <summary>
        /// Returns an empty array with nothing consumed when the buffer is empty. If a prefix is
        /// present but its payload is short, the prefix byte is still consumed; call CanReadPBinary
        /// first to avoid losing it.
        /// </summary>
        public byte[] ReadPBinary()
        {
            if (Size() < 1)
                return UBinaryUtils.EmptyArray;

            // Example: "02 41 42 43" reads the prefix 2, returns "41 42" and leaves the cursor on
            // 43.
            byte size = Read(1)[0];
            if (Size() < size)
                return UBinaryUtils.EmptyArray;

            // Read always returns exactly the requested number of bytes, so this length check
            // matches Read's contract.
            var buffer = Read((int)size);
            if (buffer.Length != size)
                return UBinaryUtils.EmptyArray;

            return buffer;
        }

        public byte[] ReadPBinaryn()
        {
            if (Size() < 2)
                return UBinaryUtils.EmptyArray;

            ushort size = (ushort)UBitConverter.UnpackSingle("n", 0, Read(2));
            if (Size() < size)
                return UBinaryUtils.EmptyArray;

            var buffer = Read((int)size);
            if (buffer.Length != size)
                return UBinaryUtils.EmptyArray;

            return buffer;
        }

        public byte[] ReadPBinaryN()
        {
            if (Size() < 4)
                return UBinaryUtils.EmptyArray;

            uint size = (uint)UBitConverter.UnpackSingle("N", 0, Read(4));
            if (Size() < size)
                return UBinaryUtils.EmptyArray;

            var buffer = Read((int)size);
            if (buffer.Length != size)
                return UBinaryUtils.EmptyArray;

            return buffer;
        }

        public string ReadPString()
        {
            byte[] data = ReadPBinary();
            string result = UBinaryUtils.BinToString(data);
            return result;
        }

        public string ReadPStringn()
        {
            byte[] data = ReadPBinaryn();
            string result = UBinaryUtils.BinToString(data);
            return result;
        }

        public string ReadPStringN()
        {
            byte[] data = ReadPBinaryN();
            string result = UBinaryUtils.BinToString(data);
            return result;
        }

        /// <summary>
        /// The byte width comes from UBitConverter for the format. A format with no positive width
        /// returns a default USv and consumes nothing.
        /// </summary>
        public USv ReadUnpack(char format)
        {
            int size = UBitConverter.SingleArgSize(format.ToString());
            if (size <= 0)
                return new USv();

            USv value = ReadUnpack(format, size);
            return value;
        }

        /// <summary>
        /// Read pads with zeros when the data runs out, so a short read still decodes. Example: a
        /// format needing four bytes with two left decodes those two followed by two zero bytes,
        /// and the cursor ends at _length.
        /// </summary>
        public USv ReadUnpack(char format, int size)
        {
            byte[] databytes = Read(size);
            if (databytes.Length != size)
                databytes = UBinaryUtils.NewZeroByteArray(size);

            return UBitConverter.UnpackSingle(format.ToString(), 0, databytes);
        }

        /// <summary>
        /// Any nonzero byte reads as true. The other helpers cast the decoded USv to the requested
        /// type.
        /// </summary>
        public bool ReadBool() { return (ReadUnpack('C').ToByte() != 0); }
        public char ReadChar() { return (char)ReadUnpack('W'); }
        public byte ReadByte() { return (byte)ReadUnpack('C'); }
        public sbyte ReadSByte() { return (sbyte)ReadUnpack('c'); }
        public short ReadShort() { return (short)ReadUnpack('s'); }
        public int ReadInt() { return (int)ReadUnpack('i'); }
        public long ReadLong() { return (long)ReadUnpack('q'); }
        public ushort ReadUShort() { return (ushort)ReadUnpack('S'); }
        public uint ReadUInt() { return (uint)ReadUnpack('I'); }
        public ulong ReadULong() { return (ulong)ReadUnpack('Q'); }
        public float ReadFloat() { return (float)ReadUnpack('f'); }
        public double ReadDouble() { return (double)ReadUnpack('d'); }
        public string ReadString() { return ReadPStringN(); }

        /// <summary>
        /// UOctets.FromBinary reads straight from this buffer starting at the cursor; PeekOctets
        /// restores the cursor around the same call.
        /// </summary>
        [USpkIgnored]
        public UOctets ReadOctets() { return UOctets.FromBinary(this); }

        public NbtTagCompound ReadNbt()
        {
            byte[] nbtData = ReadPBinaryN();
            NbtTagCompound result = UNbtUtils.Read(nbtData);
            return result;
        }

        /// <summary>
        /// Always returns exactly length bytes for a positive length. Positions past _length become
        /// 0 and do not move the cursor. Example: 3 bytes left with Read(5) gives those 3 followed
        /// by 0, 0, and the cursor ends at _length.
        /// </summary>
        public byte[] Read(int length)
        {
            if (length <= 0)
                return UBinaryUtils.EmptyArray;

            var result = new byte[length];
            for (int i = 0; i < length; ++i)
            {
                // Each real byte advances the cursor through IncPos, so the cursor stops at
                // _length.
                if (_pos >= _length)
                    result[i] = 0;
                else
                {
                    result[i] = _buffer[_pos];
                    IncPos();
                }
            }
            return result;
        }

        /// <summary>
        /// Reads from an absolute offset, which can lie before the cursor and so cover consumed
        /// bytes. The offset is not clamped. The cursor is restored afterwards, so this call does
        /// not consume.
        /// </summary>
        public byte[] Read(int offset, int length)
        {
            int savedPos = _pos;
            _pos = offset;
            byte[] result = Read(length);
            _pos = savedPos;
            return result;
        }

        /// <summary>
        /// Consumes every unread byte and leaves the cursor at _length; an exhausted buffer gives
        /// an empty array.
        /// </summary>
        public byte[] ReadAll()
        {
            if (Size() > 0)
                return Read(Size());
            return UBinaryUtils.EmptyArray;
        }

        /// <summary>
        /// Non-consuming counterpart of ReadBt. The Peek forms of Tb and the 64-bit values below
        /// work the same way.
        /// </summary>
        public string PeekBt()
        {
            if (Size() < 4)
                return "";

            uint rvalue = (uint)UBitConverter.UnpackSingle("N", 0, Peek(4));
            return UBinaryUtils.Bt(rvalue);
        }

        public uint PeekTb()
        {
            if (Size() < 4)
                return 0;

            string rvalue = (string)UBitConverter.UnpackSingle("z0", 0, Peek(4));
            return UBinaryUtils.Tb(rvalue);
        }

        public string PeekBt64()
        {
            if (Size() < 8)
                return "";

            ulong rvalue = (ulong)UBitConverter.UnpackSingle("K", 0, Peek(8));
            return UBinaryUtils.Bt64(rvalue);
        }

        public ulong PeekTb64()
        {
            if (Size() < 8)
                return 0;

            string rvalue = (string)UBitConverter.UnpackSingle("z0", 0, Peek(8));
            return UBinaryUtils.Tb64(rvalue);
        }

        /// <summary>
        /// The size byte is peeked but not consumed; the payload is peeked from just after that
        /// prefix byte, so the prefix is not included in the result.
        /// </summary>
        public byte[] PeekPBinary()
        {
            if (Size() < 1)
                return UBinaryUtils.EmptyArray;

            byte size = Peek(1)[0];
            if (Size() - 1 < size)
                return UBinaryUtils.EmptyArray;

            var buffer = Peek(_pos + 1, (int)size);
            if (buffer.Length != size)
                return UBinaryUtils.EmptyArray;

            return buffer;
        }

        /// <summary>
        /// The size is peeked at the cursor, and the payload starts two bytes after the cursor.
        /// Size() - 2 excludes the prefix from the remaining count.
        /// </summary>
        public byte[] PeekPBinaryn()
        {
            if (Size() < 2)
                return UBinaryUtils.EmptyArray;

            ushort size = (ushort)UBitConverter.UnpackSingle("n", 0, Peek(2));
            if (Size() - 2 < size)
                return UBinaryUtils.EmptyArray;

            var buffer = Peek(_pos + 2, (int)size);
            if (buffer.Length != size)
                return UBinaryUtils.EmptyArray;

            return buffer;
        }

        /// <summary>
        /// Same as PeekPBinaryn with a four-byte prefix. Example: "00 00 00 02 41 42" returns "41
        /// 42" with the cursor unchanged.
        /// </summary>
        public byte[] PeekPBinaryN()
        {
            if (Size() < 4)
                return UBinaryUtils.EmptyArray;

            uint size = (uint)UBitConverter.UnpackSingle("N", 0, Peek(4));
            if (Size() - 4 < size)
                return UBinaryUtils.EmptyArray;

            var buffer = Peek(_pos + 4, (int)size);
            if (buffer.Length != size)
                return UBinaryUtils.EmptyArray;

            return buffer;
        }

        public string PeekPString()
        {
            byte[] data = PeekPBinary();
            string result = UBinaryUtils.BinToString(data);
            return result;
        }

        public string PeekPStringn()
        {
            byte[] data = PeekPBinaryn();
            string result = UBinaryUtils.BinToString(data);
            return result;
        }

        public string PeekPStringN()
        {
            byte[] data = PeekPBinaryN();
            string result = UBinaryUtils.BinToString(data);
            return result;
        }

        /// <summary>
        /// Mirrors ReadUnpack, including the zero padding when fewer bytes remain than the format
        /// needs, but leaves the cursor in place.
        /// </summary>
        public USv PeekUnpack(char format)
        {
            int size = UBitConverter.SingleArgSize(format.ToString());
            if (size <= 0)
                return new USv();

            USv value = PeekUnpack(format, size);
            return value;
        }

        public USv PeekUnpack(char format, int size)
        {
            byte[] databytes = Peek( size);
            if (databytes.Length != size)
                databytes = UBinaryUtils.NewZeroByteArray(size);

            return UBitConverter.UnpackSingle(format.ToString(), 0, databytes);
        }

        public bool PeekBool() { return (PeekUnpack('C').ToByte() != 0); }
        public char PeekChar() { return (char)PeekUnpack('W'); }
        public byte PeekByte() { return (byte)PeekUnpack('C'); }
        public sbyte PeekSByte() { return (sbyte)PeekUnpack('c'); }
        public short PeekShort() { return (short)PeekUnpack('s'); }
        public int PeekInt() { return (int)PeekUnpack('i'); }
        public long PeekLong() { return (long)PeekUnpack('q'); }
        public ushort PeekUShort() { return (ushort)PeekUnpack('S'); }
        public uint PeekUInt() { return (uint)PeekUnpack('I'); }
        public ulong PeekULong() { return (ulong)PeekUnpack('Q'); }
        public float PeekFloat() { return (float)PeekUnpack('f'); }
        public double PeekDouble() { return (double)PeekUnpack('d'); }
        public string PeekString() { return PeekPStringN(); }
        public byte[] PeekBinary() { return PeekPBinaryN(); }

        /// <summary>
        /// FromBinary advances the cursor while parsing, so the saved position is put back
        /// afterwards.
        /// </summary>
        [USpkIgnored]
        public UOctets PeekOctets()
        {
            int savedPos = GetPos();
            UOctets result = UOctets.FromBinary(this);
            SetPos(savedPos);
            return result;
        }

        public NbtTagCompound PeekNbt()
        {
            byte[] nbtData = PeekPBinaryN();
            NbtTagCompound result = UNbtUtils.Read(nbtData);
            return result;
        }

        /// <summary>
        /// Implemented as Read followed by SetPos. The restore goes through SetPos, which clamps,
        /// so the saved cursor must already lie in [0, _length].
        /// </summary>
        public byte[] Peek(int length)
        {
            int savedPos = GetPos();
            byte[] result = Read(length);
            SetPos(savedPos);
            return result;
        }

        /// <summary>
        /// Peek(offset, length) gets its result from Read(offset, length), which restores the
        /// cursor itself; the extra save and restore here repeat that.
        /// </summary>
        public byte[] Peek(int offset, int length)
        {
            int savedPos = GetPos();
            byte[] result = Read(offset, length);
            SetPos(savedPos);
            return result;
        }

        public byte[] PeekAll()
        {
            int savedPos = GetPos();
            byte[] result = ReadAll();
            SetPos(savedPos);
            return result;
        }

        /// <summary>
        /// Output layout: the entire backing array with a four-byte length prefix, including spare
        /// capacity beyond _length, followed by _pos, _length and _mark packed with 'i'. The output
        /// size therefore tracks Capacity(), not Size().
        /// </summary>
        public byte[] Serialize()
        {
            using (var temp1 = new UByteBuffer())
            {
                // The whole array is written, rather than only the valid bytes, so positions such
                // as _pos and _mark stay meaningful after Unserialize.
                temp1.AppendPBinaryN(_buffer);
                temp1.AppendInt(_pos);
                temp1.AppendInt(_length);
                temp1.AppendInt(_mark);
                return temp1.ReadAll();
            }
        }

        /// <summary>
        /// Fields must be read in the same order Serialize wrote them. On truncated input,
        /// ReadPBinaryN yields an empty array and the ints decode from zero padding, and the clamps
        /// below then keep the state consistent.
        /// </summary>
        public void Unserialize(byte[] data)
        {
            using (UByteBuffer temp1 = new UByteBuffer(data)) {
                _buffer = temp1.ReadPBinaryN();
                _pos = temp1.ReadInt();
                _length = temp1.ReadInt();
                _mark = temp1.ReadInt();
            }

            // These clamps restore the invariants 0 ≤ _pos, _mark ≤ _length ≤ _buffer.Length.
            // Example: a stored length of 5000 with a 2048-byte array becomes 2048.
            if (_length < 0)
                _length = 0;
            if (_length > _buffer.Length)
                _length = _buffer.Length;

            if (_pos < 0)
                _pos = 0;
            if (_pos > _length)
                _pos = _length;

            if (_mark < 0)
                _mark = 0;
            if (_mark > _length)
                _mark = _length;
        }

        /// <summary>
        /// Base64 of Serialize(), so the text form carries the full backing array, cursor, length
        /// and mark; UnserializeStr reverses it.
        /// </summary>
        public string SerializeStr()
        {
            byte[] data = Serialize();
            return UBinaryUtils.Base64Encode(data);
        }

        public void UnserializeStr(string data)
        {
            byte[] data1 = UBinaryUtils.Base64Decode(data);
            Unserialize(data1);
        }

        /// <summary>
        /// Covers only the unread bytes, converted by BinToRawString; consumed bytes do not appear.
        /// FromString builds a new buffer from the reverse conversion.
        /// </summary>
        public override string ToString()
        {
            return UBinaryUtils.BinToRawString(PeekAll());
        }

        public static UByteBuffer FromString(string str)
        {
            byte[] data = UBinaryUtils.RawStringToBin(str);
            UByteBuffer o = new UByteBuffer(data);
            return o;
        }

        /// <summary>
        /// Hex of the unread bytes with no separator. A fully consumed buffer yields the empty hex
        /// form even though its array still holds data.
        /// </summary>
        public string ToHexString()
        {
            return UBinaryUtils.BinToHexString(PeekAll(), "");
        }

        public static UByteBuffer FromHexString(string hex)
        {
            byte[] data = UBinaryUtils.HexStringToBin(hex);
            UByteBuffer o = new UByteBuffer(data);
            return o;
        }

        [USpkIgnored]
        public bool HandlesSvPrint()
        {
            return true;
        }

        /// <summary>
        /// The print form writes the hex followed by the printer's newline; the dump form below
        /// wraps the hex as bytebuffer(...) with no newline.
        /// </summary>
        [USpkIgnored]
        public void HandleSvPrint(USvPrinter printer)
        {
            printer.Output.Write("{0}", ToHexString());
            printer.Output.Write(printer.NewLine);
        }

        [USpkIgnored]
        public bool HandlesSvPrintDump()
        {
            return true;
        }

        [USpkIgnored]
        public void HandleSvPrintDump(USvPrinter printer)
        {
            printer.Output.Write("bytebuffer({0})", ToHexString());
        }

        /// <summary>
        /// Name string used for this type by the object-serialization interface; the text itself
        /// comes from SerializeStr.
        /// </summary>
        [USpkIgnored]
        public string SerializableNameObj()
        {
            return "ByteBuffer";
        }

        /// <summary>
        /// The stack argument is not used; the object's text form is the Base64 string from
        /// SerializeStr.
        /// </summary>
        [USpkIgnored]
        public string SerializeObj(UStack stack)
        {
            return SerializeStr();
        }

        [USpkIgnored]
        public void UnserializeObj(string data, UStack stack)
        {
            UnserializeStr(data);
        }

        [USpkIgnored]
        public bool IsCloneable()
        {
            return true;
        }

        /// <summary>
        /// Returns an independent copy through Clone, with its own backing array and the same
        /// cursor, length and mark.
        /// </summary>
        [USpkIgnored]
        public object CloneObj()
        {
            return Clone();
        }

        [USpkIgnored]
        public Type CloneType()
        {
            return typeof(UByteBuffer);
        }

        /// <summary>
        /// Hashes only the unread bytes through UBinaryUtils.Crc32, so buffers with equal unread
        /// contents give equal hashes whatever they have consumed. GetHash64 does the same with
        /// Crc64.
        /// </summary>
        public uint GetHash32()
        {
            return (uint)UBinaryUtils.Crc32(PeekAll());
        }

        public ulong GetHash64()
        {
            return (ulong)UBinaryUtils.Crc64(PeekAll());
        }
    }
}
