namespace Sputnik.UParser.LSpk.LInternalCode.LClasses
{
    /// <summary>
    /// Shared helpers for the native internal classes, imported with `using static` by the class
    /// files. The helpers they call today are members of the classes themselves
    /// (IsBaseClass, GetCls ...), so this holds nothing yet.
    /// </summary>
    public static class USpkClassInstanceUtils
    {
    }
}
