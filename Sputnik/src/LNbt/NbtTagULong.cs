/*
 * Wraps one unsigned 64-bit value as a tag with id 7. It is written and read with the 'Q' pack
 * code, and Copy returns a new tag with the same name and value.
 */
using Sputnik.LBinary;

namespace Sputnik.LNbt
{
    public class NbtTagULong : NbtBase
    {
        public ulong Data;

        public NbtTagULong() : base()
        {
            this.Data = 0;
        }

        public NbtTagULong(string name) : base(name)
        {
            this.Data = 0;
        }

        public NbtTagULong(string name, ulong par2) : base(name)
        {
            this.Data = par2;
        }

        // Deserialize data from stream
        public override void Load(UByteBuffer stream)
        {
            // Load and Write must agree on the 'Q' code, or the stream position and value go wrong
            // on a round trip.
            this.Data = (ulong)stream.ReadUnpack('Q');
        }

        // Serialize data to stream
        public override void Write(UByteBuffer stream)
        {
            stream.AppendPack('Q', this.Data);
        }

        public override byte GetId()
        {
            return 7;
        }

        public override string ToString()
        {
            return this.Data.ToString();
        }

        public override NbtBase Copy()
        {
            return new NbtTagULong(this.GetName(), this.Data);
        }
    }
}
