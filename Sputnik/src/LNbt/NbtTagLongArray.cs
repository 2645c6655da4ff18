/*
 * Wraps an array of signed 64-bit values as a tag with id 17. It is serialised as an int count
 * ('i') followed by one 'q' item per element, and Load reads the same layout back.
 */
using Sputnik.LBinary;

namespace Sputnik.LNbt
{
    public class NbtTagLongArray : NbtBase
    {
        public long[] Data;

        public NbtTagLongArray() : base()
        {
            this.Data = new long[0];
        }

        public NbtTagLongArray(string name) : base(name)
        {
            this.Data = new long[0];
        }

        public NbtTagLongArray(string name, long[] data) : base(name)
        {
            // Stores the given array reference as is, so later changes made through that array
            // show in Data.
            this.Data = data;
        }

        // Deserialize data from stream
        public override void Load(UByteBuffer stream)
        {
            int length = stream.ReadUnpack('i').ToInt32();
            // Allocated from the count just read. A negative count makes the array creation throw
            // OverflowException.
            this.Data = new long[length];

            for (int i = 0; i < length; i++)
            {
                this.Data[i] = (long)stream.ReadUnpack('q');
            }
        }

        // Serialize data to stream
        public override void Write(UByteBuffer stream)
        {
            stream.AppendPack('i', this.Data.Length);

            foreach (long dataItem in this.Data)
            {
                stream.AppendPack('q', dataItem);
            }
        }

        public override byte GetId()
        {
            return 17;
        }

        public override string ToString()
        {
            return "[" + this.Data.Length + " longs]";
        }

        public override NbtBase Copy()
        {
            // Duplicates the array so the new tag and this one do not share storage.
            long[] aLong = new long[this.Data.Length];
            System.Array.Copy(this.Data, 0, aLong, 0, this.Data.Length);
            return new NbtTagLongArray(this.GetName(), aLong);
        }
    }
}
