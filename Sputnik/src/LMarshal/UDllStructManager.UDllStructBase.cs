using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Sputnik.LMarshal
{
    public partial class UDllStructManager
    {
        /// <summary>
        /// A named DllStruct layout parsed from a definition string. Fields are separated by ';' and
        /// each is "type [name][[count]]" (or "type[count] name"): for example
        /// "int x; int y; char name[32]; struct:point corner; ptr data". The type is a built-in word
        /// (see UDllStructItemInfo.TryGetBuiltin) or "struct:Name" / "struct Name" / the bare name of
        /// another registered definition. "align N" limits the alignment of the fields after it to N
        /// bytes (1, 2, 4, 8 or 16). A field without a name is named after its index.
        /// As in C, every field sits at a multiple of its alignment and the size is rounded up to the
        /// largest alignment; in a union every field sits at offset 0.
        /// </summary>
        public class UDllStructBase
        {
            private const int DefaultPack = 8;
            private static readonly Regex ItemRegex = new Regex(
                @"^(?<type>struct\s*:\s*\w+|struct\s+\w+(?=\s*\[|\s*$|\s+\w)|unsigned\s+char|[A-Za-z_]\w*)\s*(?:\[\s*(?<n1>\d+)\s*\])?\s*(?<name>[A-Za-z_]\w*)?\s*(?:\[\s*(?<n2>\d+)\s*\])?$",
                RegexOptions.Compiled | RegexOptions.IgnoreCase);

            private readonly Dictionary<string, UDllStructItemInfo> _byName = new Dictionary<string, UDllStructItemInfo>(StringComparer.OrdinalIgnoreCase);

            private UDllStructBase()
            {
                StructItems = new List<UDllStructItemInfo>();
            }

            /// <summary>
            /// The registered name, stored in lower case.
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// The definition string, without a closing ';'.
            /// </summary>
            public string DefString { get; private set; }

            public List<UDllStructItemInfo> StructItems { get; private set; }

            public bool IsUnion { get; private set; }

            /// <summary>
            /// Size of the whole struct in bytes, trailing padding included.
            /// </summary>
            public int TotalBytes { get; private set; }

            /// <summary>
            /// Alignment of the struct: the largest alignment of its fields.
            /// </summary>
            public int Alignment { get; private set; }

            /// <summary>
            /// The field with this name (case ignored) or, for a number, the field at that index.
            /// Null when there is none.
            /// </summary>
            public UDllStructItemInfo Find(string name)
            {
                if (name == null)
                    return null;
                UDllStructItemInfo item;
                if (_byName.TryGetValue(name.Trim(), out item))
                    return item;
                int index;
                if (int.TryParse(name.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out index) && index >= 0 && index < StructItems.Count)
                    return StructItems[index];
                return null;
            }

            /// <summary>
            /// Parses def into a layout named name. resolve finds other registered definitions for
            /// nested struct fields. On error null is returned and err says why.
            /// </summary>
            public static UDllStructBase Parse(string name, string def, Func<string, UDllStructBase> resolve, out string err)
            {
                err = null;
                var ret = new UDllStructBase
                {
                    Name = (name ?? "").Trim().ToLowerInvariant(),
                    IsUnion = false
                };

                if (string.IsNullOrWhiteSpace(def))
                {
                    err = "the definition is empty";
                    return null;
                }

                var parts = new List<string>();
                int pack = DefaultPack;
                var packs = new List<int>();
                foreach (var raw in def.Split(new[] { ';', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string text = Regex.Replace(raw.Trim(), @"\s+", " ");
                    if (text.Length == 0)
                        continue;

                    // "align N"
                    var align = Regex.Match(text, @"^align\s*(\d+)$", RegexOptions.IgnoreCase);
                    if (align.Success)
                    {
                        pack = int.Parse(align.Groups[1].Value, CultureInfo.InvariantCulture);
                        if (pack != 1 && pack != 2 && pack != 4 && pack != 8 && pack != 16)
                        {
                            err = "'" + text + "' is not a valid alignment (1, 2, 4, 8 or 16)";
                            return null;
                        }
                        parts.Add(text);
                        continue;
                    }

                    var item = ParseItem(text, ret.StructItems.Count, resolve, out err);
                    if (item == null)
                        return null;
                    if (ret._byName.ContainsKey(item.Name))
                    {
                        err = "the name '" + item.Name + "' is used twice";
                        return null;
                    }
                    ret.StructItems.Add(item);
                    ret._byName[item.Name] = item;
                    packs.Add(pack);
                    parts.Add(text);
                }

                if (ret.StructItems.Count == 0)
                {
                    err = "the definition has no fields";
                    return null;
                }

                ret.DefString = string.Join(";", parts);
                ret.Layout(packs);
                return ret;
            }

            private static UDllStructItemInfo ParseItem(string text, int index, Func<string, UDllStructBase> resolve, out string err)
            {
                err = null;
                var m = ItemRegex.Match(text);
                if (!m.Success)
                {
                    err = "cannot read the field '" + text + "'";
                    return null;
                }

                string typeWord = m.Groups["type"].Value;
                string name = m.Groups["name"].Success ? m.Groups["name"].Value : "";
                string count = m.Groups["n1"].Success ? m.Groups["n1"].Value : m.Groups["n2"].Success ? m.Groups["n2"].Value : null;
                if (m.Groups["n1"].Success && m.Groups["n2"].Success)
                {
                    err = "the field '" + text + "' has two element counts";
                    return null;
                }

                var item = new UDllStructItemInfo
                {
                    Name = name.Length > 0 ? name : index.ToString(CultureInfo.InvariantCulture),
                    TypeName = typeWord
                };

                string structName = null;
                var structMatch = Regex.Match(typeWord, @"^struct\s*[:\s]\s*(\w+)$", RegexOptions.IgnoreCase);
                UDllStructVarType builtin;
                int size;
                if (structMatch.Success)
                {
                    structName = structMatch.Groups[1].Value;
                }
                else if (UDllStructItemInfo.TryGetBuiltin(typeWord, out builtin, out size))
                {
                    item.VType = builtin;
                    item.ObjectSize = size;
                    item.Alignment = size;
                }
                else
                {
                    structName = typeWord;
                }

                if (structName != null)
                {
                    UDllStructBase nested = resolve == null ? null : resolve(structName);
                    if (nested == null)
                    {
                        err = "'" + typeWord + "' is neither a known type nor a registered struct";
                        return null;
                    }
                    item.VType = UDllStructVarType.Struct;
                    item.StructName = nested.Name;
                    item.Nested = nested;
                    item.ObjectSize = nested.TotalBytes;
                    item.Alignment = nested.Alignment;
                }

                if (count != null)
                {
                    int n;
                    if (!int.TryParse(count, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) || n < 1)
                    {
                        err = "the field '" + text + "' needs an element count of 1 or more";
                        return null;
                    }
                    item.IsArray = true;
                    item.ArraySize = n;
                }

                return item;
            }

            private void Layout(List<int> packs)
            {
                int offset = 0;
                int size = 0;
                int maxAlign = 1;
                for (int i = 0; i < StructItems.Count; i++)
                {
                    var item = StructItems[i];
                    int align = Math.Max(1, Math.Min(item.Alignment, packs[i]));
                    maxAlign = Math.Max(maxAlign, align);
                    if (IsUnion)
                    {
                        item.Location = 0;
                        size = Math.Max(size, item.TotalBytes);
                    }
                    else
                    {
                        offset = RoundUp(offset, align);
                        item.Location = offset;
                        offset += item.TotalBytes;
                        size = offset;
                    }
                }
                Alignment = maxAlign;
                TotalBytes = RoundUp(size, maxAlign);
                _packs = packs;
            }

            private List<int> _packs;

            private static int RoundUp(int value, int align)
            {
                return (value + align - 1) / align * align;
            }

            /// <summary>
            /// The same definition laid out as a union (every field at offset 0).
            /// </summary>
            public UDllStructBase AsUnion()
            {
                if (IsUnion)
                    return this;
                var ret = new UDllStructBase
                {
                    Name = Name,
                    DefString = DefString,
                    IsUnion = true
                };
                foreach (var item in StructItems)
                {
                    var copy = item.Clone();
                    ret.StructItems.Add(copy);
                    ret._byName[copy.Name] = copy;
                }
                ret.Layout(_packs);
                return ret;
            }
        }
    }
}
