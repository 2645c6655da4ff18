using System;
using System.Globalization;
using System.Text;

namespace Sputnik.LMarshal
{
    public partial class UDllStructManager
    {
        /// <summary>
        /// Writes a readable dump of a struct: a heading with its name, kind, size and address, then
        /// one line per field with its offset, type, name and current value. Nested structs are
        /// dumped inside braces one indent deeper. Lines are joined with the given newline.
        /// </summary>
        public class UDllStructPrinter : IDisposable
        {
            private UDllStruct _struct;
            private readonly string _newLine;
            private readonly string _indent;
            private StringBuilder _sb;

            public UDllStructPrinter(UDllStruct dllStruct, string newLine, string indent)
            {
                _struct = dllStruct;
                _newLine = newLine ?? Environment.NewLine;
                _indent = indent ?? "  ";
            }

            public string Print()
            {
                if (_struct == null)
                    return "";
                _sb = new StringBuilder();
                if (_struct.IsDisposed || _struct.StructPtr == IntPtr.Zero)
                {
                    _sb.Append(Heading(_struct)).Append(" (disposed)");
                    return _sb.ToString();
                }

                _sb.Append(Heading(_struct)).Append(" {").Append(_newLine);
                PrintFields(_struct, 1);
                _sb.Append('}');
                return _sb.ToString();
            }

            private static string Heading(UDllStruct s)
            {
                string name = string.IsNullOrEmpty(s.Base.Name) ? "(unnamed)" : s.Base.Name;
                return (s.Base.IsUnion ? "union " : "struct ") + name + " size " + s.Base.TotalBytes + " at 0x" + s.StructPtr.ToString("X");
            }

            private void PrintFields(UDllStruct s, int depth)
            {
                string pad = Repeat(_indent, depth);
                foreach (var item in s.Base.StructItems)
                {
                    _sb.Append(pad)
                       .Append("0x").Append(item.Location.ToString("X4", CultureInfo.InvariantCulture))
                       .Append(' ')
                       .Append(item.VType == UDllStructVarType.Struct ? "struct:" + item.StructName : item.TypeName)
                       .Append(' ')
                       .Append(item.Name);
                    if (item.IsArray)
                        _sb.Append('[').Append(item.ArraySize).Append(']');

                    if (item.VType == UDllStructVarType.Struct)
                    {
                        if (!item.IsArray)
                        {
                            _sb.Append(" {").Append(_newLine);
                            PrintFields((UDllStruct)s.ReadValue(item, 0), depth + 1);
                            _sb.Append(pad).Append('}').Append(_newLine);
                            continue;
                        }

                        _sb.Append(_newLine);
                        string inner = pad + _indent;
                        for (int i = 0; i < item.ArraySize; i++)
                        {
                            _sb.Append(inner).Append('[').Append(i).Append("] {").Append(_newLine);
                            PrintFields((UDllStruct)s.ReadValue(item, i), depth + 2);
                            _sb.Append(inner).Append('}').Append(_newLine);
                        }
                        continue;
                    }

                    _sb.Append(" = ").Append(Format(item.IsArray ? s.ReadWhole(item) : s.ReadValue(item, 0))).Append(_newLine);
                }
            }

            private static string Format(object value)
            {
                switch (value)
                {
                    case null: return "null";
                    case string text: return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
                    case char c: return c == '\0' ? "'\\0'" : "'" + c + "'";
                    case bool b: return b ? "true" : "false";
                    case IntPtr p: return "0x" + p.ToString("X");
                    case UIntPtr u: return "0x" + u.ToUInt64().ToString("X");
                    case float f: return f.ToString("R", CultureInfo.InvariantCulture);
                    case double d: return d.ToString("R", CultureInfo.InvariantCulture);
                    case byte[] bytes: return "0x" + BitConverter.ToString(bytes).Replace("-", "");
                    case object[] list:
                    {
                        var parts = new string[list.Length];
                        for (int i = 0; i < list.Length; i++)
                            parts[i] = Format(list[i]);
                        return "[" + string.Join(", ", parts) + "]";
                    }
                    default: return Convert.ToString(value, CultureInfo.InvariantCulture);
                }
            }

            private static string Repeat(string text, int count)
            {
                var sb = new StringBuilder();
                for (int i = 0; i < count; i++)
                    sb.Append(text);
                return sb.ToString();
            }

            public void Dispose()
            {
                _struct = null;
                _sb = null;
            }
        }
    }
}
