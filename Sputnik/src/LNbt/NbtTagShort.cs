/*
 * Wraps one 16-bit signed value as a tag with id 2. It is written and read with the 's' pack code,
 * and Copy makes a new tag with the same name and value.
 */
using Sputnik.LBinary;

namespace Sputnik.LNbt
{
    public class NbtTagShort : NbtBase
    {
        public short Data;

        public NbtTagShort() : base()
        {
            this.Data = 0;
        }

        public NbtTagShort(string name) : base(name)
        {
            this.Data = 0;
        }

        public NbtTagShort(string name, short value) : base(name)
        {
            this.Data = value;
        }

        // Deserialize data from stream
        public override void Load(UByteBuffer stream)
        {
            // The pack code here must match the one in Write, or a round trip misreads the stream.
            this.Data = (short)stream.ReadUnpack('s');
        }

        // Serialize data to stream
        public override void Write(UByteBuffer stream)
        {
            stream.AppendPack('s', this.Data);
        }

        public override byte GetId()
        {
            return 2;
        }

        public override string ToString()
        {
            return this.Data.ToString();
        }

        public override NbtBase Copy()
        {
            return new NbtTagShort(this.GetName(), this.Data);
        }
    }
}
