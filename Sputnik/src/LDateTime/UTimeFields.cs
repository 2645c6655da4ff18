using System;
using System.Runtime.InteropServices;

namespace Sputnik.LDateTime
{
    /// <summary>
    /// A date and time split into fields, laid out like the Windows TIME_FIELDS structure. Used by
    /// UDateTime when converting between SYSTEMTIME and FILETIME.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UTimeFields
    {
        /// <summary>1601 and later.</summary>
        public Int16 Year;
        /// <summary>1 to 12.</summary>
        public Int16 Month;
        /// <summary>1 to 31.</summary>
        public Int16 Day;
        /// <summary>0 to 23.</summary>
        public Int16 Hour;
        /// <summary>0 to 59.</summary>
        public Int16 Minute;
        /// <summary>0 to 59.</summary>
        public Int16 Second;
        /// <summary>0 to 999.</summary>
        public Int16 Milliseconds;
        /// <summary>0 (Sunday) to 6 (Saturday).</summary>
        public Int16 WeekDay;
    }
}
