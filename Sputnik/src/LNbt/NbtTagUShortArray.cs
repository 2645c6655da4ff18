/*
 * Wraps an array of unsigned 16-bit values as a tag with id 14. It is serialised as a signed int
 * count ('i') followed by one 'S' item per element, and Load reads the same layout back.
 */
using Sputnik.LBinary;

namespace Sputnik.LNbt
{
    public class NbtTagUShortArray : NbtBase
    {
        public ushort[] Data;

        public NbtTagUShortArray() : base()
        {
            this.Data = new ushort[0];
        }

        public NbtTagUShortArray(string name) : base(name)
        {
            this.Data = new ushort[0];
        }

        public NbtTagUShortArray(string name, ushort[] data) : base(name)
        {
            // Stores the caller's array reference without copying it.
            this.Data = data;
        }

        // Deserialize data from stream
        public override void Load(UByteBuffer stream)
        {
            int length = stream.ReadUnpack('i').ToInt32();
            // Sized from the count just read. A negative count throws OverflowException.
            this.Data = new ushort[length];

            for (int i = 0; i < length; i++)
            {
                this.Data[i] = (ushort)stream.ReadUnpack('S');
            }
        }

        // Serialize data to stream
        public override void Write(UByteBuffer stream)
        {
            stream.AppendPack('i', this.Data.Length);

            foreach (ushort d in this.Data)
            {
                stream.AppendPack('S', d);
            }
        }

        public override byte GetId()
        {
            return 14;
        }

        public override string ToString()
        {
            return "[" + this.Data.Length + " ushorts]";
        }

        public override NbtBase Copy()
        {
            ushort[] uShort = new ushort[this.Data.Length];
            // Copies the elements into a new array, so the copy and this tag do not share storage.
            System.Array.Copy(this.Data, 0, uShort, 0, this.Data.Length);
            return new NbtTagUShortArray(this.GetName(), uShort);
        }
    }
}
