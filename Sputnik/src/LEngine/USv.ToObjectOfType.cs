/*
 * Converts a script value into a CLR object of a requested Type. The lookup runs in a fixed order.
 * First it tries an exact-type match against a wrapped object, or against the first such object
 * found inside an array value. Next it tries the scalar conversions through the value's own To*
 * methods. Last it builds typed arrays and List<T> collections from the array entries, one element
 * at a time. The out flag only reports that no branch recognised the type. For a recognised
 * collection type whose value is of the wrong kind, the result is an empty collection rather than
 * an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sputnik.LEnums;
using Sputnik.LInterfaces;

namespace Sputnik.LEngine
{
    public partial class USv : IUDisposable 
	{
        /// <summary>
        /// Returns null with error left false when t is null, so a null result alone does not mean
        /// failure and callers must read the flag. Every type test uses exact equality, so a base
        /// class or interface passed as t never matches any branch and ends in the error path.
        /// </summary>
        public object ToObject(Type t, out bool error)
        {
            // Cleared up front so that every return except the final one reports success.
            error = false;
            
            if (t == null)
            {
                return null;
            }

            // An object value returns early only when the wrapped instance is live, non-null and
            // exactly of type t. Otherwise control continues to the conversions below, so a
            // wrapped object of another type can still reach ToInt32 and the like.
            if (this.Type == USvType.Object)
            {
                UOv op = GetObject();

                if (op.IsDisposed == false && op.Object() != null && op.Object().GetType() == t)
                {
                    return GetObject().Object();
                }
            }
            
            // Array values are searched before the scalar conversions. With t = typeof(int) and an
            // array holding an object entry that wraps a boxed 5, the method returns that 5
            // instead of converting the array itself.
            if (this.Type == USvType.Array)
            {
                UAv op = GetArray();
                // Only the first match in GetHash enumeration order is returned, and keys play no
                // part in the match.
                foreach (var kvp in op.GetHash())
                {
                    if (kvp.Value.Type == USvType.Object)
                    {
                        UOv kvpop = kvp.Value.GetObject();
                        // Disposed entries, and entries wrapping null, are skipped and the search
                        // moves on to the next entry.
                        if (kvpop.IsDisposed == false)
                        {
                            object kvpopo = kvpop.Object();
                            if (kvpopo != null)
                            {
                                if (kvpopo.GetType() == t)
                                {
                                    return kvpopo;
                                }
                            }
                        }
                    }
                }
            }

            // Scalar targets delegate to this value's own conversion methods. The result is boxed
            // into the returned object, so for t = typeof(int) the caller must unbox with
            // (int)result and not with a wider type.
            if (t == typeof(bool)) { return this.ToBool(); }
            if (t == typeof(char)) { return this.ToChar(); }
            if (t == typeof(byte)) { return this.ToByte(); }
            if (t == typeof(sbyte)) { return this.ToSByte(); }
            if (t == typeof(short)) { return this.ToInt16(); }
            if (t == typeof(int)) { return this.ToInt32(); }
            if (t == typeof(long)) { return this.ToInt64(); }
            if (t == typeof(ushort)) { return this.ToUInt16(); }
            if (t == typeof(uint)) { return this.ToUInt32(); }
            if (t == typeof(ulong)) { return this.ToUInt64(); }
            if (t == typeof(float)) { return this.ToFloat(); }
            if (t == typeof(double)) { return this.ToDouble(); }
            if (t == typeof(IntPtr)) { return this.ToIntPtr(); }
            if (t == typeof(UIntPtr)) { return this.ToUIntPtr(); }
            // Strings come from this value's ToString, so any value kind yields some text here
            // rather than falling through to the error path.
            if (t == typeof(string)) { return this.ToString(); }
            
            // Each array target copies the entries' values in GetHash enumeration order,
            // converting each one with an explicit cast of the element value. Keys are dropped, so
            // an array keyed "a" and "b" yields a two-element array. A value that is not an array
            // gives an empty array, not an error.
            if (t == typeof(bool[])) 
            {
                List<bool> LibOut = new List<bool>();

                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (bool)ax.Value));
                }
                
                return LibOut.ToArray();
            }

            if (t == typeof(char[])) 
            {
                List<char> LibOut = new List<char>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (char)ax.Value));
                }
                
                return LibOut.ToArray();
            }
            
            // The byte[] branch also accepts binary values and copies their Data bytes. ToArray
            // returns a new array, so the result does not share storage with the binary value.
            if (t == typeof(byte[])) 
            {
                List<byte> LibOut = new List<byte>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (byte)ax.Value));
                }
                else if (this.Type == USvType.Binary)
                {
                    // Binary data is read through ToBinary and is only reached when the value's
                    // kind is Binary.
                    byte[] USv_Array = ToBinary().Data;
                    LibOut.AddRange(USv_Array.Select(ax => ax));
                }
                
                return LibOut.ToArray();
            }
            
            if (t == typeof(sbyte[])) 
            {
                List<sbyte> LibOut = new List<sbyte>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (sbyte)ax.Value));
                }
                else if (this.Type == USvType.Binary)
                {
                    byte[] USv_Array = ToBinary().Data;
                    // Each byte is reinterpreted as signed. In an unchecked context 200 becomes
                    // -56, while 100 stays 100.
                    LibOut.AddRange(USv_Array.Select(ax => (sbyte)ax));
                }
                
                return LibOut.ToArray();
            }
            
            if (t == typeof(short[])) 
            {
                List<short> LibOut = new List<short>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (short)ax.Value));
                }
                
                return LibOut.ToArray();
            }
            
            // Integer targets apply the same per-element cast as the other arrays. Any narrowing
            // or failure therefore comes from the element value's own conversion, not from this
            // method.
            if (t == typeof(int[])) 
            {
                List<int> LibOut = new List<int>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (int)ax.Value));
                }
                
                return LibOut.ToArray();
            }
            
            if (t == typeof(long[])) 
            {
                List<long> LibOut = new List<long>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (long)ax.Value));
                }
                
                return LibOut.ToArray();
            }
            
            if (t == typeof(ushort[])) 
            {
                List<ushort> LibOut = new List<ushort>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (ushort)ax.Value));
                }
                
                return LibOut.ToArray();
            }
            
            if (t == typeof(uint[])) 
            {
                List<uint> LibOut = new List<uint>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (uint)ax.Value));
                }
                
                return LibOut.ToArray();
            }
            
            if (t == typeof(ulong[])) 
            {
                List<ulong> LibOut = new List<ulong>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (ulong)ax.Value));
                }
                
                return LibOut.ToArray();
            }

            // Floating-point targets follow the same pattern: entries are cast one by one in
            // enumeration order, and non-array values give an empty result.
            if (t == typeof(float[])) 
            {
                List<float> LibOut = new List<float>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (float)((float)ax.Value)));
                }
                
                return LibOut.ToArray();
            }
            
            if (t == typeof(double[])) 
            {
                List<double> LibOut = new List<double>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (double)((double)ax.Value)));
                }
                
                return LibOut.ToArray();
            }
            
            // Pointer-sized targets are built the same way. Each entry's cast decides the
            // platform-width value that is stored.
            if (t == typeof(IntPtr[])) 
            {
                List<IntPtr> LibOut = new List<IntPtr>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (IntPtr)ax.Value));
                }
                
                return LibOut.ToArray();
            }
            
            if (t == typeof(UIntPtr[])) 
            {
                List<UIntPtr> LibOut = new List<UIntPtr>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (UIntPtr)ax.Value));
                }
                
                return LibOut.ToArray();
            }
            
            // Each entry is converted through an explicit cast to string, not through ToString on
            // the entry. The element's own string conversion therefore decides the text.
            if (t == typeof(string[])) 
            {
                List<string> LibOut = new List<string>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (string)ax.Value));
                }
                
                return LibOut.ToArray();
            }
            
            // List targets mirror the array branches but return the list itself. Each call makes a
            // fresh instance, so callers may change it without affecting this value.
            if (t == typeof(List<bool>)) 
            {
                List<bool> LibOut = new List<bool>();

                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (bool)ax.Value));
                }
                
                return LibOut;
            }

            if (t == typeof(List<char>)) 
            {
                List<char> LibOut = new List<char>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (char)ax.Value));
                }
                
                return LibOut;
            }
            
            // As with byte[], a binary value is accepted here and its Data bytes are copied into
            // the new list.
            if (t == typeof(List<byte>)) 
            {
                List<byte> LibOut = new List<byte>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (byte)ax.Value));
                }
                else if (this.Type == USvType.Binary)
                {
                    byte[] USv_Array = ToBinary().Data;
                    LibOut.AddRange(USv_Array.Select(ax => ax));
                }
                
                return LibOut;
            }
            
            // Binary bytes are reinterpreted as signed here too, so 255 becomes -1 in an unchecked
            // context.
            if (t == typeof(List<sbyte>)) 
            {
                List<sbyte> LibOut = new List<sbyte>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (sbyte)ax.Value));
                }
                else if (this.Type == USvType.Binary)
                {
                    byte[] USv_Array = ToBinary().Data;
                    LibOut.AddRange(USv_Array.Select(ax => (sbyte)ax));
                }
                
                return LibOut;
            }
            
            if (t == typeof(List<short>)) 
            {
                List<short> LibOut = new List<short>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (short)ax.Value));
                }
                
                return LibOut;
            }
            
            // Only these exact List<T> types are recognised. An IList<int>, IEnumerable<int> or
            // List<object> target falls through to the error path.
            if (t == typeof(List<int>)) 
            {
                List<int> LibOut = new List<int>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (int)ax.Value));
                }
                
                return LibOut;
            }
            
            if (t == typeof(List<long>)) 
            {
                List<long> LibOut = new List<long>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (long)ax.Value));
                }
                
                return LibOut;
            }
            
            if (t == typeof(List<ushort>)) 
            {
                List<ushort> LibOut = new List<ushort>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (ushort)ax.Value));
                }
                
                return LibOut;
            }
            
            if (t == typeof(List<uint>)) 
            {
                List<uint> LibOut = new List<uint>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (uint)ax.Value));
                }
                
                return LibOut;
            }
            
            if (t == typeof(List<ulong>)) 
            {
                List<ulong> LibOut = new List<ulong>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (ulong)ax.Value));
                }
                
                return LibOut;
            }
            
            // The float list uses the same cast as the float[] branch, so both give identical
            // element values for the same input.
            if (t == typeof(List<float>)) 
            {
                List<float> LibOut = new List<float>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (float)((float)ax.Value)));
                }
                
                return LibOut;
            }
            
            if (t == typeof(List<double>)) 
            {
                List<double> LibOut = new List<double>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (double)((double)ax.Value)));
                }
                
                return LibOut;
            }
            
            if (t == typeof(List<IntPtr>)) 
            {
                List<IntPtr> LibOut = new List<IntPtr>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (IntPtr)ax.Value));
                }
                
                return LibOut;
            }
            
            if (t == typeof(List<UIntPtr>)) 
            {
                List<UIntPtr> LibOut = new List<UIntPtr>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (UIntPtr)ax.Value));
                }
                
                return LibOut;
            }
            
            // This is the last recognised type. Any other generic or array element type continues
            // to the failure return.
            if (t == typeof(List<string>)) 
            {
                List<string> LibOut = new List<string>();
                
                if (this.Type == USvType.Array)
                {
                    UAv USv_Array = GetArray();
                    LibOut.AddRange(USv_Array.GetHash().Select(ax => (string)ax.Value));
                }
                
                return LibOut;
            }

            // Reached only when t matched none of the exact types above. The flag is what
            // separates this null from the success cases that also return null.
            error = true;
            return null;
        }
	}
}
