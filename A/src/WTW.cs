/*
 * Numbers three stages from one, with a matching bit per stage.
 */
using System;

namespace A
{
    public enum Stage : ushort
    {
        First = 1,
        Second,
        Third
    }

    [Flags]
    public enum StageFlags : uint
    {
        None = 0u,
        First = 1u,
        Second = 2u,
        Third = 4u,
        /// <summary>
        /// Equals First | Second | Third.
        /// </summary>
        All = 7u
    }
}
