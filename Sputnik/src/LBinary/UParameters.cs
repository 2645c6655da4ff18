/*
 * Keeps an ordered list of fields, each a ushort type with a byte payload, and serializes the
 * whole list to bytes and back. Typed helpers encode scalars, strings and counted arrays into
 * payloads and decode them again. The list may hold the same type more than once: by-id getters
 * read the first match, scalar Set methods replace the first match in place, and the array Add and
 * Set methods first remove every entry of that id. One flag, HasLimitsRemoved, chooses between a
 * compact wire layout whose counts and lengths are capped at 65535 and a wider layout that starts
 * with a magic tag. FromBinary sets that flag before it parses any field, and ToBinary,
 * FieldToBinary and both BinaryToField overloads all read it, so the flag must match the data
 * being read or written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sputnik.LGenerics;
using Sputnik.LUtils;
using static Sputnik.LMarshal.UMarshalHelper;

namespace Sputnik.LBinary
{
    public class UParameters
    {
        /// <summary>
        /// Insertion order matters here. Serialization writes entries in list order, Equals
        /// compares them position by position, and the by-index methods address this list directly.
        /// Duplicate types are allowed.
        /// </summary>
        private readonly List<(ushort, byte[])> _fields;

        /// <summary>
        /// Written ahead of the serialized data only in removed-limits mode. FromBinary peeks for
        /// it to decide which layout to parse.
        /// </summary>
        private readonly string _magic = "PIT.PAR$";

        /// <summary>
        /// Starts empty with limits in place, so ToBinary produces the compact layout until
        /// RemoveLimits is called.
        /// </summary>
        public UParameters()
        {
            _fields = new List<(ushort, byte[])>();

            HasLimitsRemoved = false;
        }

        public UParameters(byte[] data)
        {
            _fields = new List<(ushort, byte[])>();

            HasLimitsRemoved = false;

            // The true or false result of FromBinary is dropped here. After bad input the new
            // object is simply empty, because FromBinary clears the list before it parses.
            FromBinary(data);
        }

        /// <summary>
        /// Sums payload lengths only; the count header and the per-field type and length headers
        /// are not included. For example, payloads of 2, 4 and 8 bytes give 14. ToBinary uses this
        /// value to size its initial buffer.
        /// </summary>
        public uint DataSize
        {
            get
            {
                var count = 0u;

                foreach (var (_, data) in _fields)
                {
                    count += (uint) data.Length;
                }

                return count;
            }
        }

        public uint FieldCount => (uint) _fields.Count;

        /// <summary>
        /// Selects the wire layout for serializing and parsing. It changes nothing stored in
        /// _fields.
        /// </summary>
        public bool HasLimitsRemoved { get; private set; }

        public void Clear()
        {
            _fields.Clear();
        }

        /// <summary>
        /// Each payload is copied with Copy before it is added, so changing the clone's byte arrays
        /// does not reach this instance. The clone comes from the parameterless constructor, so its
        /// HasLimitsRemoved is false no matter what this instance holds. ConfirmLimit relies on
        /// that and sets the mode on the clone afterwards.
        /// </summary>
        public UParameters Clone()
        {
            var parms = new UParameters();
            foreach (var (id, data) in _fields)
            {
                parms.AddField(id, data.Copy());
            }

            return parms;
        }

        /// <summary>
        /// Only sets the flag; stored payloads are untouched. The effect appears at the next
        /// ToBinary or BinaryToField call.
        /// </summary>
        public void RemoveLimits()
        {
            if (HasLimitsRemoved) return;

            HasLimitsRemoved = true;
        }

        public void RestoreLimits()
        {
            if (!HasLimitsRemoved) return;

            HasLimitsRemoved = false;
        }

        /// <summary>
        /// Returns an instance whose mode matches noLimit. When the mode already matches, this
        /// returns the same object, so callers must not assume they got a copy. Otherwise it
        /// returns a clone switched to the requested mode and leaves this instance unchanged. For
        /// example, noLimit true on an object with limits in place returns a clone with
        /// HasLimitsRemoved true.
        /// </summary>
        public UParameters ConfirmLimit(bool noLimit)
        {
            if (noLimit && !HasLimitsRemoved)
            {
                var parms = Clone();
                parms.RemoveLimits();
                return parms;
            }

            if (!noLimit && HasLimitsRemoved)
            {
                var parms = Clone();
                parms.RestoreLimits();
                return parms;
            }

            return this;
        }

        #region Add Fields methods

        public void AddField(ushort type, byte[] data)
        {
            // Appends without checking for an existing entry of the same type, so repeated calls
            // build duplicates. The array is stored as given, not copied.
            _fields.Add((type, data));
        }

        public void AddBoolean(ushort id, bool value)
        {
            // Stored as the integer 1 or 0 through UInt32ToBinary. Both values are small enough
            // for the 'n' form.
            _fields.Add((id, BooleanToBinary(value)));
        }

        /// <summary>
        /// The payload width depends on the value. UInt32ToBinary uses 'n' up to 65535 and 'N'
        /// above it, and BinaryToUInt32 tells the two apart by length, 2 or 4 bytes. Reading a
        /// small value back with GetInt32, which accepts only 4 bytes, therefore gives 0.
        /// </summary>
        public void AddUInt32(ushort id, uint value)
        {
            _fields.Add((id, UInt32ToBinary(value)));
        }

        public void AddInt32(ushort id, int value)
        {
            _fields.Add((id, Int32ToBinary(value)));
        }

        public void AddUInt64(ushort id, ulong value)
        {
            _fields.Add((id, UInt64ToBinary(value)));
        }

        public void AddInt64(ushort id, long value)
        {
            _fields.Add((id, Int64ToBinary(value)));
        }

        public void AddFloat(ushort id, float value)
        {
            _fields.Add((id, FloatToBinary(value)));
        }

        public void AddDouble(ushort id, double value)
        {
            _fields.Add((id, DoubleToBinary(value)));
        }

        /// <summary>
        /// An empty string becomes a zero-length payload, which GetString turns back into an empty
        /// string.
        /// </summary>
        public void AddString(ushort id, string value)
        {
            _fields.Add((id, StringToBinary(value)));
        }

        /// <summary>
        /// Each byte of the string's binary form is replaced by 255 minus itself. GetStringEnc
        /// applies the same inversion to restore the text.
        /// </summary>
        public void AddStringEnc(ushort id, string value)
        {
            _fields.Add((id, StringEncToBinary(value)));
        }

        /// <summary>
        /// Stored by reference, so later writes into the caller's array change this field.
        /// </summary>
        public void AddBinary(ushort id, byte[] value)
        {
            _fields.Add((id, value));
        }

        public void AddBooleanArray(ushort id, params bool[] value)
        {
            // Unlike the scalar Add methods, every array Add first removes all entries of this id.
            // The id then holds exactly one field, at the end of the list. The payload is an
            // element count packed with 'N', followed by each element packed with AppendPBinaryN,
            // and the Get*Array readers parse that same layout.
            DelFields(id);

            // This is only the initial buffer capacity, not the exact payload length.
            var size = 4 + value.Length * UInt32Size;
            using var buffer = new UByteBuffer(size);
            /* Pack Array Size */
            buffer.AppendPack('N', value.Length);
            /* Pack Array Data */
            foreach (var item in value)
            {
                buffer.AppendPBinaryN(BooleanToBinary(item));
            }

            _fields.Add((id, buffer.ReadAll()));
        }

        /// <summary>
        /// Each element keeps its own width, two or four bytes, inside its own slot. Mixed values
        /// such as {10, 70000} therefore each decode correctly through BinaryToUInt32.
        /// </summary>
        public void AddUInt32Array(ushort id, params uint[] value)
        {
            DelFields(id);

            var size = 4 + value.Length * UInt32Size;
            using var buffer = new UByteBuffer(size);
            /* Pack Array Size */
            buffer.AppendPack('N', value.Length);
            /* Pack Array Data */
            foreach (var item in value)
            {
                buffer.AppendPBinaryN(UInt32ToBinary(item));
            }

            _fields.Add((id, buffer.ReadAll()));
        }

        /// <summary>
        /// Int32ToBinary always uses the 'E' form, whatever the value. Each element therefore has a
        /// fixed width, unlike the unsigned variant.
        /// </summary>
        public void AddInt32Array(ushort id, params int[] value)
        {
            DelFields(id);

            var size = 4 + value.Length * Int32Size;
            using var buffer = new UByteBuffer(size);
            /* Pack Array Size */
            buffer.AppendPack('N', value.Length);
            /* Pack Array Data */
            foreach (var item in value)
            {
                buffer.AppendPBinaryN(Int32ToBinary(item));
            }

            _fields.Add((id, buffer.ReadAll()));
        }

        public void AddUInt64Array(ushort id, params ulong[] value)
        {
            DelFields(id);

            var size = 4 + value.Length * UInt64Size;
            using var buffer = new UByteBuffer(size);
            /* Pack Array Size */
            buffer.AppendPack('N', value.Length);
            /* Pack Array Data */
            foreach (var item in value)
            {
                buffer.AppendPBinaryN(UInt64ToBinary(item));
            }

            _fields.Add((id, buffer.ReadAll()));
        }

        public void AddInt64Array(ushort id, params long[] value)
        {
            DelFields(id);

            var size = 4 + value.Length * Int64Size;
            using var buffer = new UByteBuffer(size);
            /* Pack Array Size */
            buffer.AppendPack('N', value.Length);
            /* Pack Array Data */
            foreach (var item in value)
            {
                buffer.AppendPBinaryN(Int64ToBinary(item));
            }

            _fields.Add((id, buffer.ReadAll()));
        }

        public void AddFloatArray(ushort id, params float[] value)
        {
            DelFields(id);

            var size = 4 + value.Length * FloatSize;
            using var buffer = new UByteBuffer(size);
            /* Pack Array Size */
            buffer.AppendPack('N', value.Length);
            /* Pack Array Data */
            foreach (var item in value)
            {
                buffer.AppendPBinaryN(FloatToBinary(item));
            }

            _fields.Add((id, buffer.ReadAll()));
        }

        public void AddDoubleArray(ushort id, params double[] value)
        {
            DelFields(id);

            var size = 4 + value.Length * DoubleSize;
            using var buffer = new UByteBuffer(size);
            /* Pack Array Size */
            buffer.AppendPack('N', value.Length);
            /* Pack Array Data */
            foreach (var item in value)
            {
                buffer.AppendPBinaryN(DoubleToBinary(item));
            }

            _fields.Add((id, buffer.ReadAll()));
        }

        public void AddStringArray(ushort id, params string[] value)
        {
            DelFields(id);

            // Capacity guess of two bytes per character plus four per entry for its slot prefix.
            // It only sizes the buffer.
            var size = 4 + value.Sum(s => s.Length * 2) + value.Length * 4;
            using var buffer = new UByteBuffer(size);
            /* Pack Array Size */
            buffer.AppendPack('N', value.Length);
            /* Pack Array Data */
            foreach (var item in value)
            {
                buffer.AppendPBinaryN(StringToBinary(item));
            }

            _fields.Add((id, buffer.ReadAll()));
        }

        /// <summary>
        /// Each element is inverted on its own by StringEncToBinary. The count and the slot
        /// prefixes are not inverted, so GetStringEncArray can read the layout normally.
        /// </summary>
        public void AddStringEncArray(ushort id, params string[] value)
        {
            DelFields(id);

            var size = 4 + value.Sum(s => s.Length * 2) + value.Length * 4;
            using var buffer = new UByteBuffer(size);
            /* Pack Array Size */
            buffer.AppendPack('N', value.Length);
            /* Pack Array Data */
            foreach (var item in value)
            {
                buffer.AppendPBinaryN(StringEncToBinary(item));
            }

            _fields.Add((id, buffer.ReadAll()));
        }

        /// <summary>
        /// Elements go in the order of the params array, and GetBinaryArray returns them in that
        /// order.
        /// </summary>
        public void AddBinaryArray(ushort id, params byte[][] value)
        {
            DelFields(id);

            var size = 4 + value.Sum(s => s.Length) + value.Length * 4;
            using var buffer = new UByteBuffer(size);
            /* Pack Array Size */
            buffer.AppendPack('N', value.Length);
            /* Pack Array Data */
            foreach (var item in value)
            {
                buffer.AppendPBinaryN(item);
            }

            _fields.Add((id, buffer.ReadAll()));
        }

        #endregion

        #region Set Fields methods

        public void SetField(ushort id, byte[] data)
        {
            // Replaces only the first entry with this id and keeps its position; later duplicates
            // stay. For example, [(5,a),(5,b)] becomes [(5,x),(5,b)]. GetField then sees x because
            // it reads the first match. With no match, the entry is appended.
            var index = GetFieldIndex(id);
            if (index == -1)
            {
                _fields.Add((id, data));
            }
            else
            {
                _fields[index] = (id, data);
            }
        }

        public void SetBoolean(ushort id, bool value)
        {
            var index = GetFieldIndex(id);
            if (index == -1)
            {
                _fields.Add((id, BooleanToBinary(value)));
            }
            else
            {
                _fields[index] = (id, BooleanToBinary(value));
            }
        }

        /// <summary>
        /// A replacement can change the payload width: 100 is stored in two bytes, 70000 in four.
        /// DataSize and the serialized length follow the new width.
        /// </summary>
        public void SetUInt32(ushort id, uint value)
        {
            var index = GetFieldIndex(id);
            if (index == -1)
            {
                _fields.Add((id, UInt32ToBinary(value)));
            }
            else
            {
                _fields[index] = (id, UInt32ToBinary(value));
            }
        }

        public void SetInt32(ushort id, int value)
        {
            var index = GetFieldIndex(id);
            if (index == -1)
            {
                _fields.Add((id, Int32ToBinary(value)));
            }
            else
            {
                _fields[index] = (id, Int32ToBinary(value));
            }
        }

        public void SetUInt64(ushort id, ulong value)
        {
            var index = GetFieldIndex(id);
            if (index == -1)
            {
                _fields.Add((id, UInt64ToBinary(value)));
            }
            else
            {
                _fields[index] = (id, UInt64ToBinary(value));
            }
        }

        public void SetInt64(ushort id, long value)
        {
            var index = GetFieldIndex(id);
            if (index == -1)
            {
                _fields.Add((id, Int64ToBinary(value)));
            }
            else
            {
                _fields[index] = (id, Int64ToBinary(value));
            }
        }

        /// <summary>
        /// FloatToBinary uses the 'Y' form. GetFloat accepts only 4-byte payloads, so a float field
        /// should be read back with GetFloat rather than an integer getter.
        /// </summary>
        public void SetFloat(ushort id, float value)
        {
            var index = GetFieldIndex(id);
            if (index == -1)
            {
                _fields.Add((id, FloatToBinary(value)));
            }
            else
            {
                _fields[index] = (id, FloatToBinary(value));
            }
        }

        public void SetDouble(ushort id, double value)
        {
            var index = GetFieldIndex(id);
            if (index == -1)
            {
                _fields.Add((id, DoubleToBinary(value)));
            }
            else
            {
                _fields[index] = (id, DoubleToBinary(value));
            }
        }

        public void SetString(ushort id, string value)
        {
            var index = GetFieldIndex(id);
            if (index == -1)
            {
                _fields.Add((id, StringToBinary(value)));
            }
            else
            {
                _fields[index] = (id, StringToBinary(value));
            }
        }

        public void SetStringEnc(ushort id, string value)
        {
            var index = GetFieldIndex(id);
            if (index == -1)
            {
                _fields.Add((id, StringEncToBinary(value)));
            }
            else
            {
                _fields[index] = (id, StringEncToBinary(value));
            }
        }

        public void SetBinary(ushort id, byte[] value)
        {
            var index = GetFieldIndex(id);
            if (index == -1)
            {
                _fields.Add((id, value));
            }
            else
            {
                _fields[index] = (id, value);
            }
        }

        public void SetBooleanArray(ushort id, params bool[] value)
        {
            // As in the array Add methods, all existing entries of this id are removed first.
            DelFields(id);

            var size = 4 + value.Length * UInt32Size;
            using var buffer = new UByteBuffer(size);
            /* Pack Array Size */
            buffer.AppendPack('N', value.Length);
            /* Pack Array Data */
            foreach (var item in value)
            {
                buffer.AppendPBinaryN(BooleanToBinary(item));
            }
            
            // DelFields has already removed the id, so this lookup finds nothing and the packed
            // array is appended. A Set*Array call therefore moves the id to the end of the list
            // instead of keeping its old position.
            var index = GetFieldIndex(id);
            if (index == -1)
            {
                _fields.Add((id, buffer.ReadAll()));
            }
            else
            {
                _fields[index] = (id, buffer.ReadAll());
            }
        }

        public void SetUInt32Array(ushort id, params uint[] value)
        {
            DelFields(id);

            var size = 4 + value.Length * UInt32Size;
            using var buffer = new UByteBuffer(size);
            /* Pack Array Size */
            buffer.AppendPack('N', value.Length);
            /* Pack Array Data */
            foreach (var item in value)
            {
                buffer.AppendPBinaryN(UInt32ToBinary(item));
            }
            
            var index = GetFieldIndex(id);
            if (index == -1)
            {
                _fields.Add((id, buffer.ReadAll()));
            }
            else
            {
                _fields[index] = (id, buffer.ReadAll());
            }
        }

        public void SetInt32Array(ushort id, params int[] value)
        {
            DelFields(id);

            var size = 4 + value.Length * Int32Size;
            using var buffer = new UByteBuffer(size);
            /* Pack Array Size */
            buffer.AppendPack('N', value.Length);
            /* Pack Array Data */
            foreach (var item in value)
            {
                buffer.AppendPBinaryN(Int32ToBinary(item));
            }
            
            var index = GetFieldIndex(id);
            if (index == -1)
            {
                _fields.Add((id, buffer.ReadAll()));
            }
            else
            {
                _fields[index] = (id, buffer.ReadAll());
            }
        }

        public void SetUInt64Array(ushort id, params ulong[] value)
        {
            DelFields(id);

            var size = 4 + value.Length * UInt64Size;
            using var buffer = new UByteBuffer(size);
            /* Pack Array Size */
            buffer.AppendPack('N', value.Length);
            /* Pack Array Data */
            foreach (var item in value)
            {
                buffer.AppendPBinaryN(UInt64ToBinary(item));
            }
            
            var index = GetFieldIndex(id);
            if (index == -1)
            {
                _fields.Add((id, buffer.ReadAll()));
            }
            else
            {
                _fields[index] = (id, buffer.ReadAll());
            }
        }

        public void SetInt64Array(ushort id, params long[] value)
        {
            DelFields(id);

            var size = 4 + value.Length * Int64Size;
            using var buffer = new UByteBuffer(size);
            /* Pack Array Size */
            buffer.AppendPack('N', value.Length);
            /* Pack Array Data */
            foreach (var item in value)
            {
                buffer.AppendPBinaryN(Int64ToBinary(item));
            }
            
            var index = GetFieldIndex(id);
            if (index == -1)
            {
                _fields.Add((id, buffer.ReadAll()));
            }
            else
            {
                _fields[index] = (id, buffer.ReadAll());
            }
        }

        public void SetFloatArray(ushort id, params float[] value)
        {
            DelFields(id);

            var size = 4 + value.Length * FloatSize;
            using var buffer = new UByteBuffer(size);
            /* Pack Array Size */
            buffer.AppendPack('N', value.Length);
            /* Pack Array Data */
            foreach (var item in value)
            {
                buffer.AppendPBinaryN(FloatToBinary(item));
            }
            
            var index = GetFieldIndex(id);
            if (index == -1)
            {
                _fields.Add((id, buffer.ReadAll()));
            }
            else
            {
                _fields[index] = (id, buffer.ReadAll());
            }
        }

        public void SetDoubleArray(ushort id, params double[] value)
        {
            DelFields(id);

            var size = 4 + value.Length * DoubleSize;
            using var buffer = new UByteBuffer(size);
            /* Pack Array Size */
            buffer.AppendPack('N', value.Length);
            /* Pack Array Data */
            foreach (var item in value)
            {
                buffer.AppendPBinaryN(DoubleToBinary(item));
            }
            
            var index = GetFieldIndex(id);
            if (index == -1)
            {
                _fields.Add((id, buffer.ReadAll()));
            }
            else
            {
                _fields[index] = (id, buffer.ReadAll());
            }
        }

        public void SetStringArray(ushort id, params string[] value)
        {
            DelFields(id);

            var size = 4 + value.Sum(s => s.Length * 2) + value.Length * 4;
            using var buffer = new UByteBuffer(size);
            /* Pack Array Size */
            buffer.AppendPack('N', value.Length);
            /* Pack Array Data */
            foreach (var item in value)
            {
                buffer.AppendPBinaryN(StringToBinary(item));
            }
            
            var index = GetFieldIndex(id);
            if (index == -1)
            {
                _fields.Add((id, buffer.ReadAll()));
            }
            else
            {
                _fields[index] = (id, buffer.ReadAll());
            }
        }

        public void SetStringEncArray(ushort id, params string[] value)
        {
            DelFields(id);

            var size = 4 + value.Sum(s => s.Length * 2) + value.Length * 4;
            using var buffer = new UByteBuffer(size);
            /* Pack Array Size */
            buffer.AppendPack('N', value.Length);
            /* Pack Array Data */
            foreach (var item in value)
            {
                buffer.AppendPBinaryN(StringEncToBinary(item));
            }

            // SetBinary appends here for the same reason: DelFields has already removed the id.
            SetBinary(id, buffer.ReadAll());
        }

        public void SetBinaryArray(ushort id, params byte[][] value)
        {
            DelFields(id);

            var size = 4 + value.Sum(s => s.Length) + value.Length * 4;
            using var buffer = new UByteBuffer(size);
            /* Pack Array Size */
            buffer.AppendPack('N', value.Length);
            /* Pack Array Data */
            foreach (var item in value)
            {
                buffer.AppendPBinaryN(item);
            }
            
            var index = GetFieldIndex(id);
            if (index == -1)
            {
                _fields.Add((id, buffer.ReadAll()));
            }
            else
            {
                _fields[index] = (id, buffer.ReadAll());
            }
        }
        #endregion

        #region Get Fields methods

        /// <summary>
        /// Decodes every entry of this type in list order, one value per entry. A payload that is
        /// not 2 or 4 bytes long decodes as false.
        /// </summary>
        public bool[] GetBooleanFields(ushort type)
        {
            return _fields
                .Where(c => c.Item1 == type)
                .Select(v => BinaryToBoolean(v.Item2))
                .ToArray();
        }

        public uint[] GetUInt32Fields(ushort type)
        {
            return _fields
                .Where(c => c.Item1 == type)
                .Select(v => BinaryToUInt32(v.Item2))
                .ToArray();
        }

        public int[] GetInt32Fields(ushort type)
        {
            return _fields
                .Where(c => c.Item1 == type)
                .Select(v => BinaryToInt32(v.Item2))
                .ToArray();
        }

        public ulong[] GetUInt64Fields(ushort type)
        {
            return _fields
                .Where(c => c.Item1 == type)
                .Select(v => BinaryToUInt64(v.Item2))
                .ToArray();
        }

        public long[] GetInt64Fields(ushort type)
        {
            return _fields
                .Where(c => c.Item1 == type)
                .Select(v => BinaryToInt64(v.Item2))
                .ToArray();
        }

        /// <summary>
        /// Payloads that are not exactly 4 bytes decode as 0 instead of throwing.
        /// </summary>
        public float[] GetFloatFields(ushort type)
        {
            return _fields
                .Where(c => c.Item1 == type)
                .Select(v => BinaryToFloat(v.Item2))
                .ToArray();
        }

        public double[] GetDoubleFields(ushort type)
        {
            return _fields
                .Where(c => c.Item1 == type)
                .Select(v => BinaryToDouble(v.Item2))
                .ToArray();
        }

        public string[] GetStringFields(ushort type)
        {
            return _fields
                .Where(c => c.Item1 == type)
                .Select(v => BinaryToString(v.Item2))
                .ToArray();
        }

        public string[] GetStringEncFields(ushort type)
        {
            return _fields
                .Where(c => c.Item1 == type)
                .Select(v => BinaryToStringEnc(v.Item2))
                .ToArray();
        }

        /// <summary>
        /// Returns the stored arrays themselves, so writing into them changes the fields.
        /// </summary>
        public byte[][] GetBinaryFields(ushort type)
        {
            return _fields
                .Where(c => c.Item1 == type)
                .Select(v => v.Item2)
                .ToArray();
        }

        public ushort GetTypeByIndex(int index)
        {
            // Out of range returns 0, the same as a stored type-0 field. Compare the index with
            // FieldCount first when the difference matters.
            if (index < 0 || index >= _fields.Count)
            {
                return 0;
            }

            var field = _fields[index];

            return field.Item1;
        }

        public byte[] GetDataByIndex(int index)
        {
            if (index < 0 || index >= _fields.Count)
            {
                return new byte[0];
            }

            var field = _fields[index];

            return field.Item2;
        }

        public (ushort, byte[]) GetField(ushort id)
        {
            // Returns the first match only. A missing id gives (0, empty array), which looks like
            // a stored type-0 field with empty data; FieldExists tells the two apart.
            foreach (var (type, data) in _fields.Where(f => f.Item1 == id))
            {
                return (type, data);
            }

            return (0, new byte[0]);
        }

        public (ushort, byte[]) GetFieldByIndex(int index)
        {
            if (index >= 0 && index < _fields.Count)
                return _fields[index];

            return (0, new byte[0]);
        }

        public (ushort, byte[])[] GetFields()
        {
            // The returned array is new, but its byte arrays are the stored payloads.
            return _fields.ToArray();
        }

        public byte[][] GetFields(ushort type)
        {
            return _fields
                .Where(c => c.Item1 == type)
                .Select(v => v.Item2)
                .ToArray();
        }

        public ushort[] GetFieldTypes()
        {
            // The dictionary serves only as a set of the types seen; the true values are never
            // read. Each type appears once however many entries it has.
            var list = new USafeDictionary<ushort, bool>();
            foreach (var (type, _) in _fields)
            {
                if (list.ContainsKey(type)) continue;

                list.Add(type, true);
            }

            return list.Keys;
        }

        public byte[][] GetFieldDatas()
        {
            // Types are dropped, and the payloads come in list order.
            var list = new List<byte[]>();
            foreach (var (_, data) in _fields)
            {
                list.Add(data);
            }

            return list.ToArray();
        }

        public USafeDictionary<ushort, List<byte[]>> GetFieldGroups()
        {
            // Each list keeps the order its payloads have in _fields. For example,
            // [(1,a),(2,b),(1,c)] groups to 1→[a,c] and 2→[b].
            var dict = new USafeDictionary<ushort, List<byte[]>>();
            foreach (var (type, data) in _fields)
            {
                if (dict.TryGetValue(type, out var listOut))
                {
                    listOut.Add(data);
                }
                else
                {
                    dict.Add(type, new List<byte[]> {data});
                }
            }

            return dict;
        }

        public int GetFieldCount(ushort id)
        {
            var count = 0;
            foreach (var (type, _) in _fields)
            {
                if (type != id) continue;

                count += 1;
            }

            return count;
        }

        public USafeDictionary<ushort, int> GetFieldCounts()
        {
            // For example, types [3,3,9] give 3→2 and 9→1.
            var dict = new USafeDictionary<ushort, int>();
            foreach (var (type, _) in _fields)
            {
                if (dict.ContainsKey(type))
                {
                    dict[type] += 1;
                }
                else
                {
                    dict.Add(type, 1);
                }
            }

            return dict;
        }

        /// <summary>
        /// Returns the first position with this type, or -1. The Set methods use -1 to choose
        /// between appending and replacing.
        /// </summary>
        public int GetFieldIndex(ushort type)
        {
            for (var i = 0; i < _fields.Count; i++)
            {
                if (_fields[i].Item1 != type) continue;

                return i;
            }

            return -1;
        }

        public bool GetBoolean(ushort id)
        {
            // A missing id returns false, the same as a stored 0.
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                return BinaryToBoolean(data);
            }

            return false;
        }

        public bool GetBooleanByIndex(int index)
        {
            if (index < 0 || index >= _fields.Count) return false;

            var data = _fields[index].Item2;
            return BinaryToBoolean(data);
        }


        public uint GetUInt32(ushort id)
        {
            // A missing id and a stored zero both return 0, as does a payload that is not 2 or 4
            // bytes. Use FieldExists when the difference matters.
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                return BinaryToUInt32(data);
            }

            return 0;
        }

        public uint GetUInt32ByIndex(int index)
        {
            if (index < 0 || index >= _fields.Count) return 0;

            var data = _fields[index].Item2;
            return BinaryToUInt32(data);
        }

        public int GetInt32(ushort id)
        {
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                return BinaryToInt32(data);
            }

            return 0;
        }

        public int GetInt32ByIndex(int index)
        {
            if (index < 0 || index >= _fields.Count) return 0;

            var data = _fields[index].Item2;
            return BinaryToInt32(data);
        }

        public ulong GetUInt64(ushort id)
        {
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                return BinaryToUInt64(data);
            }

            return 0;
        }

        public ulong GetUInt64ByIndex(int index)
        {
            if (index < 0 || index >= _fields.Count) return 0;

            var data = _fields[index].Item2;
            return BinaryToUInt64(data);
        }

        public long GetInt64(ushort id)
        {
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                return BinaryToInt64(data);
            }

            return 0;
        }

        public long GetInt64ByIndex(int index)
        {
            if (index < 0 || index >= _fields.Count) return 0;

            var data = _fields[index].Item2;
            return BinaryToInt64(data);
        }

        public float GetFloat(ushort id)
        {
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                return BinaryToFloat(data);
            }

            return 0;
        }

        public float GetFloatByIndex(int index)
        {
            if (index < 0 || index >= _fields.Count) return 0;

            var data = _fields[index].Item2;
            return BinaryToFloat(data);
        }

        public double GetDouble(ushort id)
        {
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                return BinaryToDouble(data);
            }

            return 0;
        }

        public double GetDoubleByIndex(int index)
        {
            if (index < 0 || index >= _fields.Count) return 0;

            var data = _fields[index].Item2;
            return BinaryToDouble(data);
        }

        public string GetString(ushort id)
        {
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                return BinaryToString(data);
            }

            return "";
        }

        public string GetString(ushort id, uint maxLength)
        {
            // Truncates to maxLength characters after decoding. Stored "abcdef" with maxLength 3
            // gives "abc", and maxLength 0 gives "". The int cast runs only when the string is
            // longer than maxLength, so the value fits.
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                var val = BinaryToString(data);
                if (val.Length > maxLength)
                {
                    val = val.Substring(0, (int) maxLength);
                }

                return val;
            }

            return "";
        }

        public string GetStringByIndex(int index)
        {
            if (index < 0 || index >= _fields.Count) return "";

            var data = _fields[index].Item2;
            return BinaryToString(data);
        }

        public string GetStringByIndex(int index, uint maxLength)
        {
            if (index < 0 || index >= _fields.Count) return "";

            var data = _fields[index].Item2;
            var val = BinaryToString(data);
            if (val.Length > maxLength)
            {
                val = val.Substring(0, (int) maxLength);
            }

            return val;
        }

        public string GetStringEnc(ushort id)
        {
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                return BinaryToStringEnc(data);
            }

            return "";
        }

        public string GetStringEnc(ushort id, uint maxLength)
        {
            // The limit applies to the decoded text, not to the inverted bytes stored.
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                var val = BinaryToStringEnc(data);
                if (val.Length > maxLength)
                {
                    val = val.Substring(0, (int) maxLength);
                }

                return val;
            }

            return "";
        }

        public string GetStringEncByIndex(int index)
        {
            if (index < 0 || index >= _fields.Count) return "";

            var data = _fields[index].Item2;
            return BinaryToStringEnc(data);
        }

        public string GetStringEncByIndex(int index, uint maxLength)
        {
            if (index < 0 || index >= _fields.Count) return "";

            var data = _fields[index].Item2;
            var val = BinaryToStringEnc(data);
            if (val.Length > maxLength)
            {
                val = val.Substring(0, (int) maxLength);
            }

            return val;
        }

        public byte[] GetBinary(ushort id)
        {
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                return data;
            }

            return UBinaryUtils.EmptyArray;
        }

        public byte[] GetBinary(ushort id, uint maxLength)
        {
            // When the payload fits, the stored array itself is returned; otherwise a new
            // truncated copy is returned. Only the first case shares memory with the field. For
            // example, a 10-byte payload with maxLength 4 gives a new 4-byte array holding its
            // first four bytes.
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                if (data.Length <= maxLength)
                {
                    return data;
                }
                else
                {
                    var buf = new byte[maxLength];
                    Array.Copy(data, buf, (long) maxLength);
                    return buf;
                }
            }

            return UBinaryUtils.EmptyArray;
        }

        public byte[] GetBinaryByIndex(int index)
        {
            // Out of range returns a fresh empty array. In range, the result is the stored array
            // itself.
            if (index < 0 || index >= _fields.Count)
            {
                return new byte[0];
            }

            var field = _fields[index];

            return field.Item2;
        }

        public byte[] GetBinaryByIndex(int index, uint maxLength)
        {
            if (index < 0 || index >= _fields.Count)
            {
                return new byte[0];
            }

            var field = _fields[index];
            if (field.Item2.Length <= maxLength)
            {
                return field.Item2;
            }
            else
            {
                var buf = new byte[maxLength];
                Array.Copy(field.Item2, buf, (long) maxLength);
                return buf;
            }
        }

        public bool[] GetBooleanArray(ushort id)
        {
            // Decodes only the first entry with this id and expects the layout the array Add and
            // Set methods write. That layout is an 'N' element count followed by that many
            // length-prefixed elements, each decoded here by BinaryToBoolean. A missing id gives
            // an empty array.
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                using var buffer = new UByteBuffer(data);
                // The count read from the payload drives the loop below, so it has to come from
                // data written in the array layout.
                var count = buffer.ReadUnpack('N').ToUInt32();

                var list = new List<bool>();
                for (var i = 0; i < count; i++)
                {
                    list.Add(BinaryToBoolean(buffer.ReadPBinaryN()));
                }

                var arr = list.ToArray();
                list.Clear();
                
                return arr;
            }

            return new bool[0];
        }

        public uint[] GetUInt32Array(ushort id)
        {
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                using var buffer = new UByteBuffer(data);
                var count = buffer.ReadUnpack('N').ToUInt32();

                var list = new List<uint>();
                for (var i = 0; i < count; i++)
                {
                    list.Add(BinaryToUInt32(buffer.ReadPBinaryN()));
                }

                var arr = list.ToArray();
                list.Clear();
                
                return arr;
            }

            return new uint[0];
        }

        public int[] GetInt32Array(ushort id)
        {
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                using var buffer = new UByteBuffer(data);
                var count = buffer.ReadUnpack('N').ToUInt32();

                var list = new List<int>();
                for (var i = 0; i < count; i++)
                {
                    list.Add(BinaryToInt32(buffer.ReadPBinaryN()));
                }

                var arr = list.ToArray();
                list.Clear();
                
                return arr;
            }

            return new int[0];
        }

        public ulong[] GetUInt64Array(ushort id)
        {
            // Elements that are not exactly 8 bytes long become 0, as in GetUInt64.
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                using var buffer = new UByteBuffer(data);
                var count = buffer.ReadUnpack('N').ToUInt32();

                var list = new List<ulong>();
                for (var i = 0; i < count; i++)
                {
                    list.Add(BinaryToUInt64(buffer.ReadPBinaryN()));
                }

                var arr = list.ToArray();
                list.Clear();
                
                return arr;
            }

            return new ulong[0];
        }

        public long[] GetInt64Array(ushort id)
        {
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                using var buffer = new UByteBuffer(data);
                var count = buffer.ReadUnpack('N').ToUInt32();

                var list = new List<long>();
                for (var i = 0; i < count; i++)
                {
                    list.Add(BinaryToInt64(buffer.ReadPBinaryN()));
                }

                var arr = list.ToArray();
                list.Clear();
                
                return arr;
            }

            return new long[0];
        }

        public float[] GetFloatArray(ushort id)
        {
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                using var buffer = new UByteBuffer(data);
                var count = buffer.ReadUnpack('N').ToUInt32();

                var list = new List<float>();
                for (var i = 0; i < count; i++)
                {
                    list.Add(BinaryToFloat(buffer.ReadPBinaryN()));
                }

                var arr = list.ToArray();
                list.Clear();
                
                return arr;
            }

            return new float[0];
        }

        public double[] GetDoubleArray(ushort id)
        {
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                using var buffer = new UByteBuffer(data);
                var count = buffer.ReadUnpack('N').ToUInt32();

                var list = new List<double>();
                for (var i = 0; i < count; i++)
                {
                    list.Add(BinaryToDouble(buffer.ReadPBinaryN()));
                }

                var arr = list.ToArray();
                list.Clear();
                
                return arr;
            }

            return new double[0];
        }

        public string[] GetStringArray(ushort id)
        {
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                using var buffer = new UByteBuffer(data);
                var count = buffer.ReadUnpack('N').ToUInt32();

                var list = new List<string>();
                for (var i = 0; i < count; i++)
                {
                    list.Add(BinaryToString(buffer.ReadPBinaryN()));
                }

                var arr = list.ToArray();
                list.Clear();
                
                return arr;
            }

            return new string[0];
        }

        public string[] GetStringEncArray(ushort id)
        {
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                using var buffer = new UByteBuffer(data);
                var count = buffer.ReadUnpack('N').ToUInt32();

                var list = new List<string>();
                for (var i = 0; i < count; i++)
                {
                    list.Add(BinaryToStringEnc(buffer.ReadPBinaryN()));
                }

                var arr = list.ToArray();
                list.Clear();
                
                return arr;
            }

            return new string[0];
        }

        public byte[][] GetBinaryArray(ushort id)
        {
            // Elements come back as the raw slot bytes, with no conversion.
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                using var buffer = new UByteBuffer(data);
                var count = buffer.ReadUnpack('N').ToUInt32();

                var list = new List<byte[]>();
                for (var i = 0; i < count; i++)
                {
                    list.Add(buffer.ReadPBinaryN());
                }
                
                var arr = list.ToArray();
                list.Clear();
                
                return arr;
            }

            return new byte[0][];
        }
        #endregion

        #region Delete Methods

        public void DelField(ushort id)
        {
            // Removes only the first match and then stops.
            for (var i = 0; i < _fields.Count; i++)
            {
                var (type, _) = _fields[i];
                if (type != id) continue;

                _fields.RemoveAt(i);
                return;
            }
        }

        public void DelFields(ushort id)
        {
            // Removes every match in one pass.
            for (var i = 0; i < _fields.Count; i++)
            {
                var (type, _) = _fields[i];
                if (type != id) continue;

                _fields.RemoveAt(i);
                // RemoveAt shifts the next entry into slot i, so stepping back makes the loop
                // check it too. Without this, for [5,5,7] the second 5 would move to slot 0 and be
                // skipped.
                i--;
            }
        }

        public void DelFields(params ushort[] id)
        {
            // Each id removes all of its entries. Ids that are absent are ignored.
            foreach (var i in id)
            {
                DelFields(i);
            }
        }

        public void DelFieldByIndex(int index)
        {
            // An out-of-range index is ignored without any error.
            if (index < 0 || index >= _fields.Count) return;

            _fields.RemoveAt(index);
        }

        public void DelFieldsByIndex(params int[] indexes)
        {
            // Each index is shifted down by the number of entries already removed, so the indexes
            // refer to the original positions. This holds only when the indexes are given in
            // ascending order. For example, [1,3] on five entries removes original 1, then 3−1=2,
            // which is original 3.
            var removed = 0;
            foreach (var index in indexes)
            {
                var i = index - removed;
                if (i < 0 || i >= _fields.Count) continue;

                _fields.RemoveAt(i);
                removed++;
            }
        }
        #endregion

        #region Binary Converters

        private static bool BinaryToBoolean(in byte[] data)
        {
            // Any nonzero value is true. Because it goes through BinaryToUInt32, 2-byte and 4-byte
            // payloads are both accepted.
            return BinaryToUInt32(data) != 0;
        }

        private static byte[] BooleanToBinary(in bool value)
        {
            return UInt32ToBinary(value ? (uint) 1 : (uint) 0);
        }

        private static uint BinaryToUInt32(in byte[] data)
        {
            // The length picks the form: 2 bytes as 'n', 4 bytes as 'N'. Any other length,
            // including empty and 8 bytes, gives 0.
            switch (data.Length)
            {
                case 2:
                    return (uint) UBitConverter.UnpackSingle("n", 0, data);
                case 4:
                    return (uint) UBitConverter.UnpackSingle("N", 0, data);
                default:
                    return 0;
            }
        }

        private static byte[] UInt32ToBinary(in uint value)
        {
            // 65535 packs with 'n' and 65536 with 'N', which gives the 2-byte and 4-byte payloads
            // that BinaryToUInt32 accepts.
            return UBitConverter.PackSingle(value > ushort.MaxValue ? "N" : "n", value);
        }

        private static ulong BinaryToUInt64(in byte[] data)
        {
            var length = data.Length;
            // Only 8-byte payloads decode; anything else gives 0.
            if (length == 8)
            {
                return (ulong) UBitConverter.UnpackSingle("K", 0, data);
            }
            else
            {
                return 0;
            }
        }

        private static byte[] UInt64ToBinary(in ulong value)
        {
            return UBitConverter.PackSingle("K", value);
        }

        private static int BinaryToInt32(in byte[] data)
        {
            var length = data.Length;
            // Only 4-byte payloads decode. A small unsigned value stored in 2 bytes reads as 0
            // here.
            if (length == 4)
            {
                return (int) UBitConverter.UnpackSingle("E", 0, data);
            }
            else
            {
                return 0;
            }
        }

        private static byte[] Int32ToBinary(in int value)
        {
            return UBitConverter.PackSingle("E", value);
        }

        private static long BinaryToInt64(in byte[] data)
        {
            var length = data.Length;
            if (length == 8)
            {
                return (long) UBitConverter.UnpackSingle("k", 0, data);
            }
            else
            {
                return 0;
            }
        }

        private static byte[] Int64ToBinary(in long value)
        {
            return UBitConverter.PackSingle("k", value);
        }

        private static float BinaryToFloat(in byte[] data)
        {
            var length = data.Length;
            // Only 4-byte payloads decode; anything else gives 0.
            if (length == 4)
            {
                return (float) UBitConverter.UnpackSingle("Y", 0, data);
            }
            else
            {
                return 0;
            }
        }

        private static byte[] FloatToBinary(in float value)
        {
            return UBitConverter.PackSingle("Y", value);
        }

        private static double BinaryToDouble(in byte[] data)
        {
            var length = data.Length;
            // Only 8-byte payloads decode; anything else gives 0.
            if (length == 8)
            {
                return (double) UBitConverter.UnpackSingle("R", 0, data);
            }
            else
            {
                return 0;
            }
        }

        private static byte[] DoubleToBinary(in double value)
        {
            return UBitConverter.PackSingle("R", value);
        }

        private static string BinaryToString(in byte[] data)
        {
            var length = data.Length;
            // An empty payload returns "" without calling BinToString.
            if (length == 0)
            {
                return "";
            }

            return data.BinToString();
        }

        private static byte[] StringToBinary(in string value)
        {
            // A null value throws NullReferenceException at the Length check.
            if (value.Length <= 0)
            {
                return new byte[0];
            }

            return value.StringToBin();
        }

        private static string BinaryToStringEnc(in byte[] data)
        {
            var length = data.Length;
            if (length == 0)
            {
                return "";
            }

            // The inversion goes into a new array, so the stored payload is not altered by
            // reading. For example, byte 0x41 becomes 0xBE before BinToString.
            var encdata = new byte[data.Length];
            for (var i = 0; i < data.Length; i++)
            {
                encdata[i] = (byte) (255 - data[i]);
            }

            return encdata.BinToString();
        }

        private static byte[] StringEncToBinary(in string value)
        {
            // The array is fresh from StringToBin, so inverting it in place is local. The
            // transform undoes itself: 255 − (255 − b) = b.
            var data = value.Length > 0 ? value.StringToBin() : new byte[0];
            for (var i = 0; i < data.Length; i++)
            {
                data[i] = (byte) (255 - data[i]);
            }

            return data;
        }
        #endregion

        #region Serializers
        private byte[] FieldToBinary(in ushort type, in byte[] data)
        {
            using var buffer = new UByteBuffer();
            // The type always takes the 'n' form, in both layouts.
            buffer.AppendPack('n', type);

            if (HasLimitsRemoved)
            {
                // With limits removed, the payload is written through AppendPBinaryN with no cap
                // on its length.
                buffer.AppendPBinaryN(data);
            }
            else
            {
                // With limits in place, the length must fit the 'n' form, so longer payloads are
                // cut. A 70000-byte payload writes length 65535, and its last 4465 bytes are
                // dropped.
                var length = Math.Min(data.Length, ushort.MaxValue);
                buffer.AppendPack('n', length);
                buffer.Append(data, 0, length);
            }

            return buffer.ReadAll();
        }

        public (ushort, byte[]) BinaryToField(byte[] data)
        {
            using var buffer = new UByteBuffer(data);
            // A buffer too short for the type gives (0, empty array).
            if (!buffer.CanReadUnpack('n'))
            {
                return (0, new byte[0]);
            }

            var type = buffer.ReadUnpack('n').ToUInt16();

            // The current flag decides which length form is read. It must be set to match the data
            // before this call, and FromBinary sets it from the magic tag.
            var hasLimits = HasLimitsRemoved;
            if (hasLimits ? !buffer.CanReadPBinaryN() : !buffer.CanReadPBinaryn())
            {
                return (0, new byte[0]);
            }

            // Reading 'n' lengths matches what FieldToBinary writes when limits are in place, and
            // 'N' lengths match the removed-limits form.
            var dat = hasLimits ? buffer.ReadPBinaryN() : buffer.ReadPBinaryn();
            return (type, dat);
        }

        public (ushort, byte[]) BinaryToField(UByteBuffer buffer)
        {
            // This overload works on a shared buffer and advances it past the field it reads.
            // Successive calls therefore return successive fields, which the FromBinary loop
            // relies on.
            if (!buffer.CanReadUnpack('n'))
            {
                return (0, new byte[0]);
            }

            var type = buffer.ReadUnpack('n').ToUInt16();

            var hasLimits = HasLimitsRemoved;
            if (hasLimits ? !buffer.CanReadPBinaryN() : !buffer.CanReadPBinaryn())
            {
                return (0, new byte[0]);
            }

            var data = hasLimits ? buffer.ReadPBinaryN() : buffer.ReadPBinaryn();
            return (type, data);
        }
        #endregion

        /* Utility Methods */

        public uint GetFieldSize(ushort id)
        {
            // Returns the payload length of the first match, not counting its header. A missing id
            // and an empty payload both give 0.
            foreach (var (_, data) in _fields.Where(f => f.Item1 == id))
            {
                return (uint) data.Length;
            }

            return 0;
        }

        public uint GetFieldSizeByIndex(int index)
        {
            if (index < 0 || index >= _fields.Count) return 0;

            var data = _fields[index].Item2;
            return (uint) data.Length;
        }

        public int FieldCountById(ushort id)
        {
            // Gives the same result as GetFieldCount.
            return _fields.Count(t => t.Item1 == id);
        }

        public bool FieldExists(ushort id)
        {
            return _fields.Any(t => t.Item1 == id);
        }

        public bool FieldsExists(params ushort[] id)
        {
            // True only when every listed id is present. An empty argument list gives true,
            // because All on an empty sequence is true.
            return id.All(FieldExists);
        }

        public byte[] ToBinary()
        {
            // Only the initial capacity: 12 bytes of header room, plus 8 per field for its type
            // and length, plus the payload bytes.
            var capacityRequired = 12 + FieldCount * 8 + DataSize;

            using var buffer = new UByteBuffer((int) capacityRequired);
            var hasLimits = HasLimitsRemoved;
            // The magic tag goes first only in removed-limits mode, and FromBinary looks for it to
            // choose the layout.
            if (hasLimits)
            {
                buffer.AppendTb64(_magic);
            }

            var sizeField = hasLimits ? 'N' : 'n';
            // With limits in place, the count uses 'n' and is capped at 65535, so only the first
            // 65535 fields are written. For example, 70000 fields write count 65535 and drop the
            // last 4465. With limits removed, the 'N' count covers every field.
            var sizeMax = (uint) (hasLimits ? FieldCount : ushort.MaxValue);
            var count = Math.Min((long) FieldCount, sizeMax);
            buffer.AppendPack(sizeField, count);
            for (var i = 0; i < count && i < sizeMax; i++)
            {
                var (type, data) = _fields[i];

                var field = FieldToBinary(type, data);
                buffer.Append(field);
            }

            return buffer.ReadAll();
        }

        /// <summary>
        /// Loading always clears the current fields first, so a failed load (returns false) leaves
        /// the object empty, not in its prior state. A leading magic tag switches the object into
        /// removed-limits mode for the rest of the read and stays set afterwards; data without it
        /// restores the limits.
        /// </summary>
        public bool FromBinary(byte[] bin)
        {
            using var buffer = new UByteBuffer(bin);
            Clear();

            var hasMagic = false;
            // The tag is peeked before it is consumed, so data without it stays in place for the
            // count read.
            if (buffer.CanReadBt64() && buffer.PeekBt64() == _magic)
            {
                buffer.ReadBt64();
                RemoveLimits();
                hasMagic = true;
            }

            if (!hasMagic)
            {
                RestoreLimits();
            }

            // The count width matches ToBinary: 'N' after the tag, 'n' without it.
            var sizeField = hasMagic ? 'N' : 'n';
            if (!buffer.CanReadUnpack(sizeField))
            {
                return false;
            }

            var count = buffer.ReadUnpack(sizeField).ToUInt32();
            // Rejects a count larger than the whole input, since every field needs several bytes.
            // For example, a 10-byte input that claims 50 fields fails here.
            if (count > bin.Length)
            {
                return false;
            }

            for (var i = 0; i < count; i++)
            {
                // A field that runs past the end comes back from BinaryToField as (0, empty array)
                // and is still added. The number of entries therefore equals the header count, and
                // the method returns true.
                var (type, data) = BinaryToField(buffer);
                AddField(type, data);
            }

            return true;
        }

        #region Equals & GetHashCode

        public bool Equals(UParameters other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Compares types and payload bytes pair by pair in order, so the same fields in
            // another order are unequal. HasLimitsRemoved is not compared.
            if (other._fields.Count != _fields.Count)
                return false;

            for (var i = 0; i < _fields.Count; i++)
            {
                var (type1, data1) = _fields[i];
                var (type2, data2) = other._fields[i];

                if (type1 != type2)
                    return false;

                // A nonzero Compare result on the payload bytes ends the check as unequal.
                if (data1.Compare(data2) != 0)
                    return false;
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // Requires the exact type, so an instance of a derived class is never equal to this
            // one.
            if (obj.GetType() != typeof(UParameters))
                return false;

            return Equals((UParameters) obj);
        }

        public override int GetHashCode()
        {
            // Serializes the whole object on every call and hashes the bytes. The cost therefore
            // grows with payload size, and the result depends on HasLimitsRemoved, which selects
            // the layout being hashed.
            return (int) ToBinary().Hash32Xx();
        }

        public static bool operator ==(UParameters left, UParameters right)
        {
            // object.Equals(left, right) gives true for two nulls and false for one null.
            // Otherwise it calls the Equals(object) override above.
            return Equals(left, right);
        }

        public static bool operator !=(UParameters left, UParameters right)
        {
            return !Equals(left, right);
        }

        #endregion
    }
}
