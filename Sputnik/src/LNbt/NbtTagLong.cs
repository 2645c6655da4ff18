/*
 * Wraps one signed 64-bit value as a tag with id 6. Load and Write move it through UByteBuffer
 * with the 'q' pack code, and Copy builds a new tag with the same name and value.
 */
using Sputnik.LBinary;

namespace Sputnik.LNbt
{
    public class NbtTagLong : NbtBase
    {
        public long Data;

        public NbtTagLong() : base()
        {
            this.Data = 0;
        }

        public NbtTagLong(string name) : base(name)
        {
            this.Data = 0;
        }

        public NbtTagLong(string name, long data) : base(name)
        {
            this.Data = data;
        }

        // Deserialize data from stream
        public override void Load(UByteBuffer stream)
        {
            // Must use the same pack code as Write, or a written value will not read back the
            // same.
            this.Data = (long)stream.ReadUnpack('q');
        }

        // Serialize data to stream
        public override void Write(UByteBuffer stream)
        {
            stream.AppendPack('q', this.Data);
        }

        public override byte GetId()
        {
            return 6;
        }

        public override string ToString()
        {
            return this.Data.ToString();
        }

        public override NbtBase Copy()
        {
            return new NbtTagLong(this.GetName(), this.Data);
        }
    }
}
