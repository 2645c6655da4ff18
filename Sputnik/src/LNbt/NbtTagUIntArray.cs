/*
 * Wraps an array of unsigned 32-bit values as a tag with id 16. It is serialised as a signed int
 * count ('i') followed by one 'I' item per element, and Load reads the same layout back.
 */
using Sputnik.LBinary;

namespace Sputnik.LNbt
{
    public class NbtTagUIntArray : NbtBase
    {
        public uint[] Data;

        public NbtTagUIntArray() : base()
        {
            this.Data = new uint[0];
        }

        public NbtTagUIntArray(string name) : base(name)
        {
            this.Data = new uint[0];
        }

        public NbtTagUIntArray(string name, uint[] data) : base(name)
        {
            // Keeps the caller's array reference, so edits made through that array show in Data.
            this.Data = data;
        }

        // Deserialize data from stream
        public override void Load(UByteBuffer stream)
        {
            int length = stream.ReadUnpack('i').ToInt32();
            // Sized from the count just read. A negative count throws OverflowException.
            this.Data = new uint[length];

            for (int i = 0; i < length; i++)
            {
                this.Data[i] = (uint)stream.ReadUnpack('I');
            }
        }

        // Serialize data to stream
        public override void Write(UByteBuffer stream)
        {
            stream.AppendPack('i', this.Data.Length);

            foreach (uint d in this.Data)
            {
                stream.AppendPack('I', d);
            }
        }

        public override byte GetId()
        {
            return 16;
        }

        public override string ToString()
        {
            return "[" + this.Data.Length + " uints]";
        }

        public override NbtBase Copy()
        {
            uint[] uInt = new uint[this.Data.Length];
            // Copies into a new array, so the two tags do not share storage.
            System.Array.Copy(this.Data, 0, uInt, 0, this.Data.Length);
            return new NbtTagUIntArray(this.GetName(), uInt);
        }
    }
}
