/*
 * Holds a 64-bit file time as two 32-bit halves and converts it to and from UMultiInt, whose Low
 * and High map directly to dwLowDateTime and dwHighDateTime.
 */
namespace Sputnik.LStructs
{
    /// <summary>
    /// read http://msdn.microsoft.com/en-us/library/windows/desktop/ms724284.aspx
    /// </summary>
    public struct UFileTime
    {
        public uint dwLowDateTime;
        public uint dwHighDateTime;

        public void FromMultiInt(UMultiInt multiInt)
        {
            dwLowDateTime = multiInt.Low;
            dwHighDateTime = multiInt.High;
        }

        public UMultiInt ToMultiInt()
        {
            return new UMultiInt(dwLowDateTime, dwHighDateTime);
        }
    }
}
