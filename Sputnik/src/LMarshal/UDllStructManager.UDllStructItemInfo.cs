using System;
using System.Collections.Generic;

namespace Sputnik.LMarshal
{
    public partial class UDllStructManager
    {
        /// <summary>
        /// One field of a DllStruct layout: its name, kind, element size, element count and byte
        /// offset (Location) from the start of the struct. Location is -1 until the field is laid out.
        /// </summary>
        public class UDllStructItemInfo
        {
            private static readonly Dictionary<string, UDllStructVarType> TypeNames = BuildTypeNames();

            public UDllStructItemInfo()
            {
                Name = "";
                StructName = "";
                ArraySize = 1;
                Location = -1;
            }

            public string Name { get; set; }

            /// <summary>
            /// The type word as written in the definition, e.g. "dword" or "struct:point".
            /// </summary>
            public string TypeName { get; set; }

            public UDllStructVarType VType { get; set; }

            /// <summary>
            /// Name of the nested definition for a Struct field; empty otherwise.
            /// </summary>
            public string StructName { get; set; }

            /// <summary>
            /// Layout of the nested definition for a Struct field; null otherwise.
            /// </summary>
            public UDllStructBase Nested { get; set; }

            /// <summary>
            /// True when the definition gave an element count in brackets.
            /// </summary>
            public bool IsArray { get; set; }

            /// <summary>
            /// Number of elements; 1 for a plain field.
            /// </summary>
            public int ArraySize { get; set; }

            /// <summary>
            /// Size of one element in bytes.
            /// </summary>
            public int ObjectSize { get; set; }

            /// <summary>
            /// Alignment of one element in bytes (before any "align" limit).
            /// </summary>
            public int Alignment { get; set; }

            /// <summary>
            /// Byte offset from the start of the struct; -1 when not laid out.
            /// </summary>
            public int Location { get; set; }

            public int TotalBytes
            {
                get { return ObjectSize * ArraySize; }
            }

            public UDllStructItemInfo Clone()
            {
                return (UDllStructItemInfo)MemberwiseClone();
            }

            /// <summary>
            /// Looks up a built-in type word (case does not matter) and gives its kind, size and
            /// alignment. False for an unknown word.
            /// </summary>
            public static bool TryGetBuiltin(string typeName, out UDllStructVarType type, out int size)
            {
                size = 0;
                if (!TypeNames.TryGetValue(typeName.ToLowerInvariant(), out type))
                    return false;
                size = SizeOf(type);
                return true;
            }

            public static int SizeOf(UDllStructVarType type)
            {
                switch (type)
                {
                    case UDllStructVarType.Byte:
                    case UDllStructVarType.SByte:
                    case UDllStructVarType.Bool:
                    case UDllStructVarType.Char:
                        return 1;
                    case UDllStructVarType.WChar:
                    case UDllStructVarType.Short:
                    case UDllStructVarType.UShort:
                        return 2;
                    case UDllStructVarType.Int:
                    case UDllStructVarType.UInt:
                    case UDllStructVarType.Float:
                        return 4;
                    case UDllStructVarType.Long:
                    case UDllStructVarType.ULong:
                        return CLongSize;
                    case UDllStructVarType.Int64:
                    case UDllStructVarType.UInt64:
                    case UDllStructVarType.Double:
                        return 8;
                    case UDllStructVarType.Ptr:
                    case UDllStructVarType.UPtr:
                        return IntPtr.Size;
                    default:
                        return 0;
                }
            }

            /// <summary>
            /// Size of C's "long": 8 bytes in a 64-bit process on Unix, 4 bytes otherwise.
            /// </summary>
            public static int CLongSize
            {
                get
                {
                    bool unix = Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX;
                    return unix && IntPtr.Size == 8 ? 8 : 4;
                }
            }

            private static Dictionary<string, UDllStructVarType> BuildTypeNames()
            {
                var t = new Dictionary<string, UDllStructVarType>();
                foreach (var n in new[] { "byte", "ubyte", "uint8", "uchar", "unsigned char" })
                    t[n] = UDllStructVarType.Byte;
                foreach (var n in new[] { "sbyte", "int8" })
                    t[n] = UDllStructVarType.SByte;
                foreach (var n in new[] { "bool", "boolean" })
                    t[n] = UDllStructVarType.Bool;
                t["char"] = UDllStructVarType.Char;
                foreach (var n in new[] { "wchar", "wchar_t" })
                    t[n] = UDllStructVarType.WChar;
                foreach (var n in new[] { "short", "int16" })
                    t[n] = UDllStructVarType.Short;
                foreach (var n in new[] { "ushort", "uint16", "word" })
                    t[n] = UDllStructVarType.UShort;
                foreach (var n in new[] { "int", "int32", "long32" })
                    t[n] = UDllStructVarType.Int;
                foreach (var n in new[] { "uint", "uint32", "dword" })
                    t[n] = UDllStructVarType.UInt;
                t["long"] = UDllStructVarType.Long;
                t["ulong"] = UDllStructVarType.ULong;
                foreach (var n in new[] { "int64", "longlong", "llong" })
                    t[n] = UDllStructVarType.Int64;
                foreach (var n in new[] { "uint64", "ulonglong", "ullong", "qword" })
                    t[n] = UDllStructVarType.UInt64;
                t["float"] = UDllStructVarType.Float;
                t["double"] = UDllStructVarType.Double;
                foreach (var n in new[] { "ptr", "intptr", "handle", "hwnd", "lparam", "lresult", "int_ptr", "long_ptr", "ssize_t" })
                    t[n] = UDllStructVarType.Ptr;
                foreach (var n in new[] { "uptr", "uintptr", "uint_ptr", "ulong_ptr", "dword_ptr", "wparam", "size_t" })
                    t[n] = UDllStructVarType.UPtr;
                return t;
            }
        }
    }
}
