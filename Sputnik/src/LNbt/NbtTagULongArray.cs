/*
 * Wraps an array of unsigned 64-bit values as a tag with id 18. It is serialised as a signed int
 * count ('i') followed by one 'Q' item per element, and Load reads the same layout back.
 */
using Sputnik.LBinary;

namespace Sputnik.LNbt
{
    public class NbtTagULongArray : NbtBase
    {
        public ulong[] Data;

        public NbtTagULongArray() : base()
        {
            this.Data = new ulong[0];
        }

        public NbtTagULongArray(string name) : base(name)
        {
            this.Data = new ulong[0];
        }

        public NbtTagULongArray(string name, ulong[] data) : base(name)
        {
            // Keeps the caller's array reference as is, so edits made through that array show in
            // Data.
            this.Data = data;
        }

        // Deserialize data from stream
        public override void Load(UByteBuffer stream)
        {
            int length = stream.ReadUnpack('i').ToInt32();
            // Sized from the count just read. A negative count throws OverflowException.
            this.Data = new ulong[length];

            for (int i = 0; i < length; i++)
            {
                this.Data[i] = (ulong)stream.ReadUnpack('Q');
            }
        }

        // Serialize data to stream
        public override void Write(UByteBuffer stream)
        {
            stream.AppendPack('i', this.Data.Length);

            foreach (ulong d in this.Data)
            {
                stream.AppendPack('Q', d);
            }
        }

        public override byte GetId()
        {
            return 18;
        }

        public override string ToString()
        {
            return "[" + this.Data.Length + " ulongs]";
        }

        public override NbtBase Copy()
        {
            ulong[] uLong = new ulong[this.Data.Length];
            // Copies the elements into a new array, so the copy and this tag do not share storage.
            System.Array.Copy(this.Data, 0, uLong, 0, this.Data.Length);
            return new NbtTagULongArray(this.GetName(), uLong);
        }
    }
}
