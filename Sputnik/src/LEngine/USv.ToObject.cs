/*
 * Turns a USv script value into a plain .NET object by switching on its Type tag. Scalar, string
 * and binary values hand back their stored Data. Object values may convert themselves through
 * IUCastable. Arrays become typed lists built from the elements that GetHashRecursive yields. The
 * Type overload forwards to a two-argument form and drops its out result.
 */
using LumenWorks.Framework.IO.Csv;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Sputnik.LBinary;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Sputnik.LEngine
{
    public partial class USv : IUDisposable, IDisposable
    {
        public object ToObject()
        {
            switch (Type)
            {
                case USvType.Bool:
                case USvType.Char:
                case USvType.Int64:
                case USvType.UInt64:
                case USvType.IntPtr:
                case USvType.UIntPtr:
                case USvType.Float:
                case USvType.Double:
                case USvType.String:
                    // Scalar kinds and strings return the stored Data itself, with no conversion
                    // in this method.
                    return Data;
                case USvType.Binary:
                    // Binary is also returned as the raw Data, not wrapped again.
                    return Data;
                case USvType.Object:
                    UOv objectValue = GetObject();
                    var value = objectValue.Object();
                    // A wrapped value that implements IUCastable and accepts UCastType.Object
                    // supplies its own result through CastTo. Any other value is returned as-is
                    // from Object(), fetched through a second GetObject() call.
                    if (value is IUCastable && ((IUCastable)value).IsCastable(UCastType.Object))
                    {
                        return ((IUCastable)value).CastTo(UCastType.Object);
                    }
                    return GetObject().Object();
                case USvType.Array:
                    UAv array = GetArray();

                    // SameType picks the one accessor applied to every element from
                    // GetHashRecursive. For example, three elements with SameType Int64 give a
                    // List of the three ToInt64 results, in enumeration order.
                    switch (array.SameType)
                    {
                        case USvType.Bool:
                            return array.GetHashRecursive().Select(item => item.Value).Select(dummy => dummy.ToBool()).ToList();
                        case USvType.Char:
                            return array.GetHashRecursive().Select(item => item.Value).Select(dummy => dummy.ToChar()).ToList();
                        case USvType.Int64:
                            return array.GetHashRecursive().Select(item => item.Value).Select(dummy => dummy.ToInt64()).ToList();
                        case USvType.UInt64:
                            return array.GetHashRecursive().Select(item => item.Value).Select(dummy => dummy.ToUInt64()).ToList();
                        case USvType.IntPtr:
                            return array.GetHashRecursive().Select(item => item.Value).Select(dummy => dummy.ToIntPtr()).ToList();
                        case USvType.UIntPtr:
                            return array.GetHashRecursive().Select(item => item.Value).Select(dummy => dummy.ToUIntPtr()).ToList();
                        case USvType.Float:
                            return array.GetHashRecursive().Select(item => item.Value).Select(dummy => dummy.ToFloat()).ToList();
                        case USvType.Double:
                            return array.GetHashRecursive().Select(item => item.Value).Select(dummy => dummy.ToDouble()).ToList();
                        case USvType.String:
                            return array.GetHashRecursive().Select(item => item.Value).Select(dummy => dummy.ToString()).ToList();
                        case USvType.Binary:
                            // Binary elements contribute the Data of each ToBinary result.
                            return array.GetHashRecursive().Select(item => item.Value).Select(dummy => dummy.ToBinary().Data).ToList();
                        case USvType.Array:
                            // Nested arrays stay as UAv objects and are not turned into lists
                            // here. Only Object elements recurse through ToObject.
                            return array.GetHashRecursive().Select(item => item.Value).Select(dummy => dummy.GetArray()).ToList();
                        case USvType.Object:
                            return array.GetHashRecursive().Select(item => item.Value).Select(dummy => dummy.ToObject()).ToList();

                    }
                    // A SameType outside the listed cases gives a new UByteString instead of a
                    // list.
                    return new UByteString();
                case USvType.None:
                default:
                    // None and any unlisted Type give null.
                    return null;
            }
        }
        public object ToObject(Type t)
        {
            bool ignored;
            // The boolean reported by the two-argument overload is discarded, so callers receive
            // only the object.
            return ToObject(t, out ignored);
        }
    }
}
