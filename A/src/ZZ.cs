using Sputnik.LGenerics;
using System;

namespace A
{
    public class ZZ
    {
        /// <summary>
        /// Static, so one value is shared by every ZZ.
        /// </summary>
        private static string agp;

        /// <summary>
        /// Readonly, so the manager instance is never replaced after construction; only its
        /// contents can change. It starts with an empty array.
        /// </summary>
        private readonly UArrayManager<NJ> agq;

        private readonly object agr;

        public ZZ()
        {
            agq = new UArrayManager<NJ>(Array.Empty<NJ>());
            agr = new object();
        }

        public void Y()
        {
            GJS.Y(this);
        }

        public int nza()
        {
            return UJS.Y(this);
        }

        public void Y(NJ user)
        {
            PJS.Y(this, user);
        }

        public void K(NJ user)
        {
            VJS.Y(this, user);
        }

        public void J(NJ user)
        {
            OJS.Y(this, user);
        }

        public void Y(uint id)
        {
            XJS.Y(this, id);
        }

        public void Y(string name)
        {
            YLS.Y(this, name);
        }

        public bool nzd(NJ user)
        {
            return KLS.Y(this, user);
        }

        public bool nzg(uint id)
        {
            return MLS.Y(this, id);
        }

        /// <summary>
        /// Y(5) binds here as an index, because an int literal matches int exactly. Use Y(5u) to
        /// reach Y(uint id), which returns nothing.
        /// </summary>
        public NJ Y(int index)
        {
            return JLS.Y(this, index);
        }

        public int nzh(uint id)
        {
            return LLS.Y(this, id);
        }

        public bool nzf(NJ user)
        {
            return TLS.Y(this, user);
        }

        public bool K(uint id)
        {
            return DLS.Y(this, id);
        }

        public NJ nze(NJ user)
        {
            return RLS.Y(this, user);
        }

        public NJ nzi(uint id)
        {
            return CLS.Y(this, id);
        }

        public NJ[] nzb()
        {
            return ZLS.Y(this);
        }

        public NJ nzj(string name)
        {
            return BLS.Y(this, name);
        }

        public int K()
        {
            return SLS.Y(this);
        }

        public byte[] nzc()
        {
            return NLS.Y(this);
        }

        /// <summary>
        /// Static: builds and returns a new ZZ from data instead of filling an existing one.
        /// </summary>
        public static ZZ Y(byte[] data)
        {
            return WLS.Y(data);
        }

    }

}
