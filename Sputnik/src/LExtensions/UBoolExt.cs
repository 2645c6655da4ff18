namespace Sputnik.LExtensions
{
    /// <summary>
    /// Extension methods for booleans.
    /// </summary>
    public static class UBoolExt
    {
        /// <summary>
        /// 1 for true, 0 for false.
        /// </summary>
        public static int ToInt(this bool value)
        {
            return value ? 1 : 0;
        }
    }
}
