/*
 * Wraps an array of strings as a tag with id 21. It is serialised as an int count ('i') followed
 * by each string through AppendPStringN, and Load reads them back with ReadPStringN.
 */
using Sputnik.LBinary;

namespace Sputnik.LNbt
{
    public class NbtTagStringArray : NbtBase
    {
        public string[] Data;

        public NbtTagStringArray() : base()
        {
            this.Data = new string[0];
        }

        public NbtTagStringArray(string name) : base(name)
        {
            this.Data = new string[0];
        }

        public NbtTagStringArray(string name, string[] data) : base(name)
        {
            // Stores the caller's array reference without copying it.
            this.Data = data;
        }

        // Deserialize data from stream
        public override void Load(UByteBuffer stream)
        {
            int length = stream.ReadUnpack('i').ToInt32();
            // Sized from the count just read. A negative count throws OverflowException.
            this.Data = new string[length];

            for (int i = 0; i < length; i++)
            {
                this.Data[i] = stream.ReadPStringN();
            }
        }

        // Serialize data to stream
        public override void Write(UByteBuffer stream)
        {
            stream.AppendPack('i', this.Data.Length);

            foreach (string s in this.Data)
            {
                stream.AppendPStringN(s);
            }
        }

        public override byte GetId()
        {
            return 21;
        }

        public override string ToString()
        {
            return "[" + this.Data.Length + " strings]";
        }

        public override NbtBase Copy()
        {
            string[] strings = new string[this.Data.Length];
            
            for (int i = 0; i < this.Data.Length; i++)
            {
                // string.Copy gives each element a new string instance, and a null element makes
                // it throw ArgumentNullException. An empty array gives an empty copy.
                strings[i] = string.Copy(this.Data[i]);
            }
            
            return new NbtTagStringArray(this.GetName(), strings);
        }
    }
}
