using System;
using System.Runtime.InteropServices;
using System.Text;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.LMarshal
{
    public partial class UDllStructManager
    {
        /// <summary>
        /// One struct (or union) laid out by a UDllStructBase over unmanaged memory at StructPtr.
        /// Fields are read and written by name (or index) and, for array fields, by element
        /// index. A struct made without a pointer owns zeroed memory of Base.TotalBytes and frees
        /// it when disposed; one laid over a given pointer, and the views that GetData returns for
        /// nested struct fields, never free anything.
        /// Whole char arrays read and write as text in the system's ANSI code page, wchar arrays
        /// as UTF-16 text, byte arrays as binary, and other arrays as script arrays.
        /// </summary>
        public class UDllStruct : IUDisposable
        {
            private readonly bool _owned;
            // Keeps the struct a nested view points into alive as long as the view.
            private readonly object _parent;

            /// <summary>
            /// A struct in new zeroed memory that it owns.
            /// </summary>
            public UDllStruct(UDllStructBase def)
            {
                Base = def;
                int size = Math.Max(1, def.TotalBytes);
                StructPtr = Marshal.AllocHGlobal(size);
                Fill(StructPtr, size, 0);
                _owned = true;
                IsDisposed = false;
            }

            /// <summary>
            /// A struct over memory that belongs to someone else; parent (if any) is kept alive.
            /// </summary>
            public UDllStruct(UDllStructBase def, IntPtr pointer, object parent)
            {
                Base = def;
                StructPtr = pointer;
                _parent = parent;
                _owned = false;
                IsDisposed = false;
            }

            ~UDllStruct()
            {
                Free();
            }

            public UDllStructBase Base { get; private set; }

            /// <summary>
            /// Address of the first byte; zero after an owning struct is disposed.
            /// </summary>
            public IntPtr StructPtr { get; private set; }

            public bool IsDisposed { get; set; }

            public void Dispose()
            {
                if (IsDisposed)
                    return;
                IsDisposed = true;
                Free();
                GC.SuppressFinalize(this);
            }

            private void Free()
            {
                if (_owned && StructPtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(StructPtr);
                    StructPtr = IntPtr.Zero;
                }
            }

            /// <summary>
            /// The field named name (or at index name), or null with err set.
            /// </summary>
            public UDllStructItemInfo GetVarInfo(string name, out string err)
            {
                err = null;
                if (IsDisposed || StructPtr == IntPtr.Zero)
                {
                    err = "the struct has been disposed";
                    return null;
                }
                var item = Base.Find(name);
                if (item == null)
                    err = "the struct '" + Base.Name + "' has no field '" + name + "'";
                return item;
            }

            #region Reading
            /// <summary>
            /// The value of a field; a whole array field as text, binary or a script array.
            /// </summary>
            public USv GetData(string name, out string err)
            {
                var item = GetVarInfo(name, out err);
                if (item == null)
                    return null;
                return ToSv(item.IsArray ? ReadWhole(item) : ReadValue(item, 0));
            }

            /// <summary>
            /// One element of a field (index 0 for a plain field).
            /// </summary>
            public USv GetData(string name, int index, out string err)
            {
                var item = GetVarInfo(name, out err);
                if (item == null)
                    return null;
                if (index < 0 || index >= item.ArraySize)
                {
                    err = "index " + index + " is outside '" + item.Name + "' (" + item.ArraySize + " elements)";
                    return null;
                }
                return ToSv(ReadValue(item, index));
            }

            private IntPtr Address(UDllStructItemInfo item, int index)
            {
                return new IntPtr(StructPtr.ToInt64() + item.Location + (long)item.ObjectSize * index);
            }

            /// <summary>
            /// One element as a CLR value: long, ulong, float, double, bool, char, IntPtr, UIntPtr
            /// or, for a nested struct, a UDllStruct view.
            /// </summary>
            internal object ReadValue(UDllStructItemInfo item, int index)
            {
                IntPtr p = Address(item, index);
                switch (item.VType)
                {
                    case UDllStructVarType.Byte: return (long)Marshal.ReadByte(p);
                    case UDllStructVarType.SByte: return (long)(sbyte)Marshal.ReadByte(p);
                    case UDllStructVarType.Bool: return Marshal.ReadByte(p) != 0;
                    case UDllStructVarType.Char: return (char)Marshal.ReadByte(p);
                    case UDllStructVarType.WChar: return (char)(ushort)Marshal.ReadInt16(p);
                    case UDllStructVarType.Short: return (long)Marshal.ReadInt16(p);
                    case UDllStructVarType.UShort: return (long)(ushort)Marshal.ReadInt16(p);
                    case UDllStructVarType.Int: return (long)Marshal.ReadInt32(p);
                    case UDllStructVarType.UInt: return (long)(uint)Marshal.ReadInt32(p);
                    case UDllStructVarType.Long:
                        return item.ObjectSize == 8 ? Marshal.ReadInt64(p) : (long)Marshal.ReadInt32(p);
                    case UDllStructVarType.ULong:
                        return item.ObjectSize == 8 ? (object)(ulong)Marshal.ReadInt64(p) : (long)(uint)Marshal.ReadInt32(p);
                    case UDllStructVarType.Int64: return Marshal.ReadInt64(p);
                    case UDllStructVarType.UInt64: return (ulong)Marshal.ReadInt64(p);
                    case UDllStructVarType.Float:
                    {
                        var f = new float[1];
                        Marshal.Copy(p, f, 0, 1);
                        return f[0];
                    }
                    case UDllStructVarType.Double: return BitConverter.Int64BitsToDouble(Marshal.ReadInt64(p));
                    case UDllStructVarType.Ptr: return Marshal.ReadIntPtr(p);
                    case UDllStructVarType.UPtr: return new UIntPtr(unchecked((ulong)Marshal.ReadIntPtr(p).ToInt64()));
                    case UDllStructVarType.Struct: return new UDllStruct(item.Nested, p, this);
                    default: return null;
                }
            }

            /// <summary>
            /// A whole array field: string for char/wchar (up to the first NUL), byte[] for
            /// byte/sbyte, otherwise object[] of ReadValue results.
            /// </summary>
            internal object ReadWhole(UDllStructItemInfo item)
            {
                IntPtr p = Address(item, 0);
                switch (item.VType)
                {
                    case UDllStructVarType.Char:
                    {
                        var bytes = new byte[item.ArraySize];
                        Marshal.Copy(p, bytes, 0, bytes.Length);
                        int end = Array.IndexOf(bytes, (byte)0);
                        return Encoding.Default.GetString(bytes, 0, end < 0 ? bytes.Length : end);
                    }
                    case UDllStructVarType.WChar:
                    {
                        var chars = new char[item.ArraySize];
                        Marshal.Copy(p, chars, 0, chars.Length);
                        int end = Array.IndexOf(chars, '\0');
                        return new string(chars, 0, end < 0 ? chars.Length : end);
                    }
                    case UDllStructVarType.Byte:
                    case UDllStructVarType.SByte:
                    {
                        var bytes = new byte[item.ArraySize];
                        Marshal.Copy(p, bytes, 0, bytes.Length);
                        return bytes;
                    }
                    default:
                    {
                        var values = new object[item.ArraySize];
                        for (int i = 0; i < values.Length; i++)
                            values[i] = ReadValue(item, i);
                        return values;
                    }
                }
            }

            private static USv ToSv(object value)
            {
                switch (value)
                {
                    case null: return new USv();
                    case long l: return new USv(l);
                    case ulong u: return new USv(u);
                    case bool b: return new USv(b);
                    case char c: return new USv(c);
                    case float f: return new USv(f);
                    case double d: return new USv(d);
                    case IntPtr ip: return new USv(ip);
                    case UIntPtr up: return new USv(up);
                    case string s: return new USv(s);
                    case byte[] bytes: return new USv(bytes);
                    case UDllStruct view: return new USv(new UOv(view));
                    case object[] list:
                    {
                        var av = new UAv();
                        foreach (var v in list)
                            av.Push(ToSv(v));
                        return new USv(av);
                    }
                    default: return new USv(value);
                }
            }
            #endregion

            #region Writing
            /// <summary>
            /// Writes a field; a whole array field from text, binary or a script array. Text and
            /// binary longer than the field are cut, shorter ones are followed by zeros.
            /// </summary>
            public bool SetData(string name, USv value, out string err)
            {
                var item = GetVarInfo(name, out err);
                if (item == null)
                    return false;
                if (value == null)
                {
                    err = "no value to write";
                    return false;
                }
                return item.IsArray ? WriteWhole(item, value, out err) : WriteValue(item, 0, value, out err);
            }

            /// <summary>
            /// Writes one element of a field (index 0 for a plain field).
            /// </summary>
            public bool SetData(string name, USv value, int index, out string err)
            {
                var item = GetVarInfo(name, out err);
                if (item == null)
                    return false;
                if (value == null)
                {
                    err = "no value to write";
                    return false;
                }
                if (index < 0 || index >= item.ArraySize)
                {
                    err = "index " + index + " is outside '" + item.Name + "' (" + item.ArraySize + " elements)";
                    return false;
                }
                return WriteValue(item, index, value, out err);
            }

            private static char FirstChar(USv value)
            {
                if (value.Type == USvType.String)
                {
                    string s = value.ToString();
                    return s.Length > 0 ? s[0] : '\0';
                }
                if (value.Type == USvType.Char)
                    return value.ToChar();
                return (char)value.ToInt64();
            }

            private bool WriteValue(UDllStructItemInfo item, int index, USv value, out string err)
            {
                err = null;
                IntPtr p = Address(item, index);
                switch (item.VType)
                {
                    case UDllStructVarType.Byte:
                    case UDllStructVarType.SByte:
                        Marshal.WriteByte(p, unchecked((byte)value.ToInt64()));
                        return true;
                    case UDllStructVarType.Bool:
                        Marshal.WriteByte(p, (byte)(value.ToBool() ? 1 : 0));
                        return true;
                    case UDllStructVarType.Char:
                        Marshal.WriteByte(p, unchecked((byte)FirstChar(value)));
                        return true;
                    case UDllStructVarType.WChar:
                        Marshal.WriteInt16(p, unchecked((short)FirstChar(value)));
                        return true;
                    case UDllStructVarType.Short:
                    case UDllStructVarType.UShort:
                        Marshal.WriteInt16(p, unchecked((short)value.ToInt64()));
                        return true;
                    case UDllStructVarType.Int:
                        Marshal.WriteInt32(p, unchecked((int)value.ToInt64()));
                        return true;
                    case UDllStructVarType.UInt:
                        Marshal.WriteInt32(p, unchecked((int)(uint)value.ToUInt64()));
                        return true;
                    case UDllStructVarType.Long:
                        if (item.ObjectSize == 8)
                            Marshal.WriteInt64(p, value.ToInt64());
                        else
                            Marshal.WriteInt32(p, unchecked((int)value.ToInt64()));
                        return true;
                    case UDllStructVarType.ULong:
                        if (item.ObjectSize == 8)
                            Marshal.WriteInt64(p, unchecked((long)value.ToUInt64()));
                        else
                            Marshal.WriteInt32(p, unchecked((int)(uint)value.ToUInt64()));
                        return true;
                    case UDllStructVarType.Int64:
                        Marshal.WriteInt64(p, value.ToInt64());
                        return true;
                    case UDllStructVarType.UInt64:
                        Marshal.WriteInt64(p, unchecked((long)value.ToUInt64()));
                        return true;
                    case UDllStructVarType.Float:
                        Marshal.Copy(new[] { value.ToFloat() }, 0, p, 1);
                        return true;
                    case UDllStructVarType.Double:
                        Marshal.WriteInt64(p, BitConverter.DoubleToInt64Bits(value.ToDouble()));
                        return true;
                    case UDllStructVarType.Ptr:
                        Marshal.WriteIntPtr(p, value.ToIntPtr());
                        return true;
                    case UDllStructVarType.UPtr:
                        Marshal.WriteIntPtr(p, new IntPtr(unchecked((long)value.ToUIntPtr().ToUInt64())));
                        return true;
                    case UDllStructVarType.Struct:
                    {
                        byte[] bytes;
                        var other = value.GetObject<UDllStruct>();
                        if (other != null)
                        {
                            if (other.IsDisposed || other.StructPtr == IntPtr.Zero)
                            {
                                err = "the struct to copy from has been disposed";
                                return false;
                            }
                            bytes = new byte[Math.Min(item.ObjectSize, other.Base.TotalBytes)];
                            Marshal.Copy(other.StructPtr, bytes, 0, bytes.Length);
                        }
                        else if (value.Type == USvType.Binary)
                        {
                            bytes = value.ToByteArray();
                        }
                        else
                        {
                            err = "the field '" + item.Name + "' takes a struct or binary data";
                            return false;
                        }
                        CopyIn(p, bytes, item.ObjectSize);
                        return true;
                    }
                    default:
                        err = "the field '" + item.Name + "' cannot be written";
                        return false;
                }
            }

            private bool WriteWhole(UDllStructItemInfo item, USv value, out string err)
            {
                err = null;
                IntPtr p = Address(item, 0);
                switch (item.VType)
                {
                    case UDllStructVarType.Char:
                        CopyIn(p, value.Type == USvType.Binary ? value.ToByteArray() : Encoding.Default.GetBytes(value.ToString()), item.TotalBytes);
                        return true;
                    case UDllStructVarType.WChar:
                        CopyIn(p, Encoding.Unicode.GetBytes(value.ToString()), item.TotalBytes);
                        return true;
                    case UDllStructVarType.Byte:
                    case UDllStructVarType.SByte:
                        if (value.Type == USvType.Array)
                            break;
                        CopyIn(p, value.ToByteArray(), item.TotalBytes);
                        return true;
                }

                if (value.Type != USvType.Array)
                {
                    err = "the array field '" + item.Name + "' takes an array, or an element index";
                    return false;
                }

                UAv array = value.GetArray();
                long count = Math.Min((long)array.Count, item.ArraySize);
                for (long i = 0; i < count; i++)
                {
                    USv element = array.Get(i);
                    if (element == null)
                        continue;
                    if (!WriteValue(item, (int)i, element, out err))
                        return false;
                }
                return true;
            }

            /// <summary>
            /// Copies at most size bytes of data to p and zeroes the rest of the size.
            /// </summary>
            private static void CopyIn(IntPtr p, byte[] data, int size)
            {
                int n = Math.Min(data == null ? 0 : data.Length, size);
                if (n > 0)
                    Marshal.Copy(data, 0, p, n);
                if (n < size)
                    Fill(new IntPtr(p.ToInt64() + n), size - n, 0);
            }
            #endregion

            private static void Fill(IntPtr p, int size, byte value)
            {
                var block = new byte[Math.Min(size, 4096)];
                if (value != 0)
                    for (int i = 0; i < block.Length; i++)
                        block[i] = value;
                for (int done = 0; done < size; done += block.Length)
                    Marshal.Copy(block, 0, new IntPtr(p.ToInt64() + done), Math.Min(block.Length, size - done));
            }
        }
    }
}
