namespace Sputnik.UParser
{
    /// <summary>
    /// List helpers for the program start, imported with `using static` by Program.cs. The start
    /// code calls none today, so this holds nothing yet.
    /// </summary>
    public static class ListUtils
    {
    }
}
