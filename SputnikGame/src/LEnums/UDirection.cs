namespace SputnikGame.LEnums;

/// <summary>
/// Opposite faces differ only in bit 0: Down ^ 1 is Up, North ^ 1 is South, and West ^ 1 is East.
/// </summary>
public enum UDirection : byte
{
    Down    = 0,
    Up      = 1,
    North   = 2,
    South   = 3,
    West    = 4,
    East    = 5,
    /// <summary>
    /// Unknown lies outside the three opposite pairs, so the ^ 1 rule does not apply to it.
    /// </summary>
    Unknown = 6,
    /// <summary>
    /// Every face at once, for inventories reachable from any side. Like Unknown, it has no
    /// opposite pair.
    /// </summary>
    All     = 7,
}
