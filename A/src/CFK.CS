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

    public sealed class CFK : IUNbtSerializable
    {
        public CFK()
        {
            ett = new UArrayManager<FFK>(Array.Empty<FFK>());
            etu = new URabinKarp<FFK>();
        }

        public FFK[] get_Y()
        {
            return DBQ.Y.Invoke(this);
        }

        public void Y()
        {
            RBQ.Y.Invoke(this);
        }

        public int ons()
        {
            return CBQ.Y.Invoke(this);
        }

        public void K()
        {
            ZBQ.Y.Invoke(this);
        }

        public string Y(string text)
        {
            return BBQ.Y.Invoke(this, text);
        }

        public void J()
        {
            SBQ.Y.Invoke(this);
        }

        public int Y(FFK value)
        {
            return NBQ.Y.Invoke(this, value);
        }

        public string Y(int idx)
        {
            return WBQ.Y.Invoke(this, idx);
        }

        public int K(string value)
        {
            return IBQ.Y.Invoke(this, value);
        }

        public FFK onu(string value)
        {
            return ABQ.Y.Invoke(this, value);
        }

        public FFK K(int idx)
        {
            return FBQ.Y.Invoke(this, idx);
        }

        public byte[] ont()
        {
            return QBQ.Y.Invoke(this);
        }

        public void Y(byte[] bytes)
        {
            HBQ.Y.Invoke(this, bytes);
        }

        /// <summary>
        ///     Writes the data in this object to a Named Binary Tag object.
        /// </summary>
        /// <param name="nbt">
        ///     The object where the data will be stored.
        /// </param>
        public void WriteToNbt(NbtTagCompound nbt)
        {
            EBQ.Y.Invoke(this, nbt);
        }

        /// <summary>
        ///     Reads the data in this object from a Named Binary Tag object.
        /// </summary>
        /// <param name="nbt">
        ///     The object where the data was stored.
        /// </param>
        public void ReadFromNbt(NbtTagCompound nbt)
        {
            GBQ.Y.Invoke(this, nbt);
        }

        private readonly UArrayManager<FFK> ett;

        private readonly URabinKarp<FFK> etu;

        public static string etr = CQK.Y(455465);

        public static string ets = CQK.Y(18598);
    }
}
