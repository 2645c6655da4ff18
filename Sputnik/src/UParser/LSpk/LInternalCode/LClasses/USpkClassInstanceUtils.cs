namespace Sputnik.UParser.LSpk.LInternalCode.LClasses
{
    /// <summary>
    /// Helpers for the native internal classes, imported with `using static` by USpkClassPointf.
    /// It is empty: nothing of it is called.
    /// </summary>
    public static class USpkClassInstanceUtils
    {
    }
}
