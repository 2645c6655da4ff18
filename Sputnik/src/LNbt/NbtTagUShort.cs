/*
 * Wraps one unsigned 16-bit value as a tag with id 3. It moves through UByteBuffer with the 'S'
 * pack code, and Copy builds a new tag with the same name and value.
 */
using Sputnik.LBinary;

namespace Sputnik.LNbt
{
    public class NbtTagUShort : NbtBase
    {
        public ushort Data;

        public NbtTagUShort() : base()
        {
            this.Data = 0;
        }

        public NbtTagUShort(string name) : base(name)
        {
            this.Data = 0;
        }

        public NbtTagUShort(string name, ushort data) : base(name)
        {
            this.Data = data;
        }

        // Deserialize data from stream
        public override void Load(UByteBuffer stream)
        {
            // Must use the same 'S' code as Write so that a written value reads back unchanged.
            this.Data = (ushort)stream.ReadUnpack('S');
        }

        // Serialize data to stream
        public override void Write(UByteBuffer stream)
        {
            stream.AppendPack('S', this.Data);
        }

        public override byte GetId()
        {
            return 3;
        }

        public override string ToString()
        {
            return this.Data.ToString();
        }

        public override NbtBase Copy()
        {
            return new NbtTagUShort(this.GetName(), this.Data);
        }
    }
}
