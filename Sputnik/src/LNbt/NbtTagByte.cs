/*
 * Holds one byte as a named tag with type id 0x1. It is read and written through UByteBuffer with
 * the 'C' pack format.
 */
using System;
using Sputnik.LBinary;

namespace Sputnik.LNbt
{
    public class NbtTagByte : NbtBase
    { 
        public Byte Data;
        public NbtTagByte():base(null) { Data = 0x0; }
        public NbtTagByte(String name):base(name) { Data = 0x0; }
        public NbtTagByte(String name,Byte data):base(name) { Data = data; }
        /// <summary>
        /// Load and Write both use 'C', so a written tag reads back as the same byte.
        /// </summary>
        public override void Load(UByteBuffer stream) { Data = stream.ReadUnpack('C').ToByte(); }
        public override void Write(UByteBuffer stream) { stream.AppendPack('C', Data); }
        public override Byte GetId() { return 0x1; }
        /// <summary>
        /// Prints the byte as a decimal number, so 200 gives "200".
        /// </summary>
        public override String ToString() { return Data+""; }
        public override NbtBase Copy() { return new NbtTagByte(GetName(), Data); }
    }
}
