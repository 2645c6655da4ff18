/*
 * Wraps a USv value as a tag with id 11. Write serialises it with SerializeOctets and appends the
 * bytes as one octet block, and Load reads that block back through USv.UnserializeOctets. Both
 * calls pass null as the second argument.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;

namespace Sputnik.LNbt
{
    public class NbtTagSv : NbtBase
    {
        public USv Data;

        public NbtTagSv() : base()
        {
            this.Data = new USv();
        }

        public NbtTagSv(string name) : base(name)
        {
            this.Data = new USv();
        }

        public NbtTagSv(string name, USv data) : base(name)
        {
            this.Data = data;
        }

        // Deserialize data from stream
        public override void Load(UByteBuffer stream)
        {
            this.Data = USv.UnserializeOctets(stream.ReadOctets(), null);
        }

        // Serialize data to stream
        public override void Write(UByteBuffer stream)
        {
            stream.AppendOctets(this.Data.SerializeOctets(null));
        }

        public override byte GetId()
        {
            return 11;
        }

        public override string ToString()
        {
            return this.Data.ToString();
        }

        public override NbtBase Copy()
        {
            // The copy goes through USv.Clone, so how independent it is depends on that method.
            return new NbtTagSv(this.GetName(), this.Data.Clone());
        }
    }
}
