namespace A
{
    using Sputnik;
    using Sputnik.LGenerics;
    using Sputnik.LMath;

    public sealed class RFK
    {
        static RFK()
        {
            eto = new USafeDictionary<UGuid, USafeDictionary<uint, bool>>();

            etn = new USafeDictionary<UGuid, uint>();
            etp = new object();
            etq = ZQK.Y(130288) != 0;

            K();
        }

        public static void Y()
        {
            VZQ.Y.Invoke();
        }

        public static void K()
        {
            OZQ.Y.Invoke();
        }

        public static void J()
        {
            XZQ.Y.Invoke();
        }

        public static void L()
        {
            YBQ.Y.Invoke();
        }

        public static bool Y(FD entry)
        {
            return KBQ.Y.Invoke(entry);
        }

        public static bool Y(ID entry, uint id)
        {
            return MBQ.Y.Invoke(entry, id);
        }

        public static void onq(FD entry)
        {
            JBQ.Y.Invoke(entry);
        }

        public static bool Y(ID entry)
        {
            return LBQ.Y.Invoke(entry);
        }

        public static void onr(ID entry)
        {
            TBQ.Y.Invoke(entry);
        }

        private static readonly USafeDictionary<UGuid, uint> etn;

        private static readonly USafeDictionary<UGuid, USafeDictionary<uint, bool>> eto;

        private static readonly object etp;

        private static bool etq;
    }
}
