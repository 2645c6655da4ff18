namespace A
{
    public static partial class BZ
    {
        public static string ags;

        public static string agu;

        public static string J;

        /// <summary>
        /// agu must be assigned before J, which is derived from it. agt and K are declared
        /// elsewhere in this partial class.
        /// </summary>
        static BZ()
        {
            ags = CQK.Y(69241);
            agt = new JJ(XHK.Y(CQK.Y(38219)), A.K.dp, LJ.L);
            K = new JJ(XHK.Y(CQK.Y(38219)), LJ.T, LJ.L);
            agu = CQK.Y(69270);
            J = VPK.Y(agu, CQK.Y(69319));
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static string get_Y()
        {
            return ILS.Y();
        }

        public static void Y()
        {
            ALS.Y();
        }

    }

}
