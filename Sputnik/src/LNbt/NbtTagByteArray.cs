/*
 * Holds a byte array as a named tag with type id 0xC. It is read and written as one block by
 * ReadPBinaryN and AppendPBinaryN.
 */
using System;
using Sputnik.LBinary;
using Sputnik.LUtils;

namespace Sputnik.LNbt
{
    public class NbtTagByteArray : NbtBase
    {
        public Byte[] Data;
        /// <summary>
        /// Starting from an empty array means ToString gives "[0 bytes]" before any Load.
        /// </summary>
        public NbtTagByteArray() : base(null) { Data = new Byte[0]; }
        public NbtTagByteArray(String name) : base(name) { Data = new Byte[0]; }
        /// <summary>
        /// The array is stored by reference. If it is null, ToString throws a
        /// NullReferenceException on Data.Length.
        /// </summary>
        public NbtTagByteArray(String name, Byte[] data) : base(name) { Data = data; }
        public override void Load(UByteBuffer stream) { Data = stream.ReadPBinaryN(); }
        public override void Write(UByteBuffer stream) { stream.AppendPBinaryN(Data); }
        public override Byte GetId() { return 0xC; }
        public override String ToString() { return "[" + Data.Length + " bytes]"; }
        /// <summary>
        /// The new tag takes the result of UBinaryUtils.Copy rather than the same array reference.
        /// </summary>
        public override NbtBase Copy() { return new NbtTagByteArray(GetName(), UBinaryUtils.Copy(Data)); }
    }
}
