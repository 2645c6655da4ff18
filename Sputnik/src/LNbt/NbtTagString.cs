/*
 * Wraps one string as a tag with id 10. It is written with AppendPStringN and read with
 * ReadPStringN, so those two calls must stay paired. New instances start with an empty string.
 */
using Sputnik.LBinary;

namespace Sputnik.LNbt
{
    public class NbtTagString : NbtBase
    {
        public string Data;

        public NbtTagString() : base()
        {
            this.Data = "";
        }

        public NbtTagString(string name) : base(name)
        {
            this.Data = "";
        }

        public NbtTagString(string name, string data) : base(name)
        {
            this.Data = data;
        }

        // Deserialize data from stream
        public override void Load(UByteBuffer stream)
        {
            this.Data = stream.ReadPStringN();
        }

        // Serialize data to stream
        public override void Write(UByteBuffer stream)
        {
            stream.AppendPStringN(this.Data);
        }

        public override byte GetId()
        {
            return 10;
        }

        public override string ToString()
        {
            return this.Data;
        }

        public override NbtBase Copy()
        {
            // Copy shares the same string instance. No separate copy is needed because .NET
            // strings are immutable.
            return new NbtTagString(this.GetName(), this.Data);
        }
    }
}
