namespace A
{
    using System;
    using System.Windows;

    using PitbullPro;
    using PitbullPro.Properties;

    using Sputnik;
    using Sputnik.LGenerics;
    using Sputnik.LInterfaces;
    using Sputnik.LMath;
    using Sputnik.LNbt;
    using Sputnik.LString;

    public sealed class ZFK : IUNbtSerializable
    {
        public ZFK()
        {
            etv = "";
            etw = new UArrayManager<string>(Array.Empty<string>());
            etx = null;
        }

        public ZFK(string name, params string[] aliases)
        {
            etv = name;
            etw = new UArrayManager<string>(Array.Empty<string>());
            etw.AddArray(aliases);
            etx = null;
        }

        public bool get_Y()
        {
            return UBQ.Y.Invoke(this);
        }

        public FFK[] Y()
        {
            return PBQ.Y.Invoke(this);
        }

        public byte[] onv()
        {
            return VBQ.Y.Invoke(this);
        }

        public void Y(byte[] bytes)
        {
            OBQ.Y.Invoke(this, bytes);
        }

        /// <summary>
        ///     Writes the data in this object to a Named Binary Tag object.
        /// </summary>
        /// <param name="nbt">
        ///     The object where the data will be stored.
        /// </param>
        public void WriteToNbt(NbtTagCompound nbt)
        {
            XBQ.Y.Invoke(this, nbt);
        }

        /// <summary>
        ///     Reads the data in this object from a Named Binary Tag object.
        /// </summary>
        /// <param name="nbt">
        ///     The object where the data was stored.
        /// </param>
        public void ReadFromNbt(NbtTagCompound nbt)
        {
            YSQ.Y.Invoke(this, nbt);
        }

        public static FFK[] Y(NbtTagCompound nbt)
        {
            return KSQ.Y.Invoke(nbt);
        }

        public static FFK[] Y(NbtTagCompound nbt, int count)
        {
            return MSQ.Y.Invoke(nbt, count);
        }

        public static bool Y(string token)
        {
            return JSQ.Y.Invoke(token);
        }

        public static string onw(string name)
        {
            return LSQ.Y.Invoke(name);
        }

        public static string K(string text)
        {
            return TSQ.Y.Invoke(text);
        }

        public string etv;

        public UArrayManager<string> etw;

        public object etx;
    }
}
