// Stand-in for the LumenWorks CSV reader (not served on NuGet): the trimming options its
// CsvReader takes, with the names Sputnik's CSV functions use.
using System;

namespace LumenWorks.Framework.IO.Csv
{
    /// <summary>
    /// Which field values have their surrounding spaces and tabs removed.
    /// </summary>
    [Flags]
    public enum ValueTrimmingOptions
    {
        /// <summary>
        /// No value is trimmed.
        /// </summary>
        None = 0,

        /// <summary>
        /// Values written without quotes are trimmed; quoted values keep their spaces.
        /// </summary>
        UnquotedOnly = 1,

        /// <summary>
        /// The text inside quotes is trimmed; unquoted values keep their spaces.
        /// </summary>
        QuotedOnly = 2,

        /// <summary>
        /// Every value is trimmed.
        /// </summary>
        All = UnquotedOnly | QuotedOnly
    }
}
