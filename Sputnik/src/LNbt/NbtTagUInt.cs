/*
 * Wraps one unsigned 32-bit value as a tag with id 5. It moves through UByteBuffer with the 'I'
 * pack code, and Copy makes a new tag with the same name and value.
 */
using Sputnik.LBinary;

namespace Sputnik.LNbt
{
    public class NbtTagUInt : NbtBase
    {
        public uint Data;

        public NbtTagUInt() : base()
        {
            this.Data = 0;
        }

        public NbtTagUInt(string name) : base(name)
        {
            this.Data = 0;
        }

        public NbtTagUInt(string name, uint data) : base(name)
        {
            this.Data = data;
        }

        // Deserialize data from stream
        public override void Load(UByteBuffer stream)
        {
            // Load and Write must use the same 'I' code so that a value survives a round trip.
            this.Data = (uint)stream.ReadUnpack('I');
        }

        // Serialize data to stream
        public override void Write(UByteBuffer stream)
        {
            stream.AppendPack('I', this.Data);
        }

        public override byte GetId()
        {
            return 5;
        }

        public override string ToString()
        {
            return this.Data.ToString();
        }

        public override NbtBase Copy()
        {
            return new NbtTagUInt(this.GetName(), this.Data);
        }
    }
}
