/*
 * Declares two enums with implicit values: BG as ushort, BK as int.
 */
namespace A
{
    public enum BG : ushort
    {
        Y,
        K,
        J,
        L,
        T,
        /// <summary>
        /// D is 5, the largest BG value.
        /// </summary>
        D
    }

    public enum BK : int
    {
        Y,
        K,
        /// <summary>
        /// J is 2, the largest BK value.
        /// </summary>
        J
    }
}
