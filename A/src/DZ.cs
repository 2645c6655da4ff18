using Sputnik.LSqLite;
using Sputnik.LWrappers;

namespace A
{
    /// <summary>
    /// TZ's constructor sets both fields before it calls Y().
    /// </summary>
    public sealed class DZ
    {
        public static UPrefs agn;

        public static USqLiteData ago;

        public static void Y()
        {
            HJS.Y();
        }

        public static void K()
        {
            EJS.Y();
        }

    }

}
