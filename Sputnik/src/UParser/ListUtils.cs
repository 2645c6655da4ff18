namespace Sputnik.UParser
{
    /// <summary>
    /// List helpers imported with `using static` by Program.cs. It is empty: nothing of it is
    /// called.
    /// </summary>
    public static class ListUtils
    {
    }
}
