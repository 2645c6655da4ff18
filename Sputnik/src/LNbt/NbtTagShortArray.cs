/*
 * Wraps an array of 16-bit signed values as a tag with id 13. It is serialised as an int count
 * ('i') and then one 's' item per element, which Load reads back in the same order.
 */
using Sputnik.LBinary;

namespace Sputnik.LNbt
{
    public class NbtTagShortArray : NbtBase
    {
        public short[] Data;

        public NbtTagShortArray() : base()
        {
            this.Data = new short[0];
        }

        public NbtTagShortArray(string name) : base(name)
        {
            this.Data = new short[0];
        }

        public NbtTagShortArray(string name, short[] value) : base(name)
        {
            // Keeps the caller's array reference, so edits made through that array show in Data.
            this.Data = value;
        }

        // Deserialize data from stream
        public override void Load(UByteBuffer stream)
        {
            int length = stream.ReadUnpack('i').ToInt32();
            // Sized from the count just read. A negative count makes the allocation throw
            // OverflowException.
            this.Data = new short[length];

            for (int i = 0; i < length; i++)
            {
                this.Data[i] = (short)stream.ReadUnpack('s');
            }
        }

        // Serialize data to stream
        public override void Write(UByteBuffer stream)
        {
            stream.AppendPack('i', this.Data.Length);

            foreach (short d in this.Data)
            {
                stream.AppendPack('s', d);
            }
        }

        public override byte GetId()
        {
            return 13;
        }

        public override string ToString()
        {
            return "[" + this.Data.Length + " shorts]";
        }

        public override NbtBase Copy()
        {
            // Copies the elements into a new array, so the copy and this tag do not share storage.
            short[] aShort = new short[this.Data.Length];
            System.Array.Copy(this.Data, 0, aShort, 0, this.Data.Length);
            return new NbtTagShortArray(this.GetName(), aShort);
        }
    }
}
