using SputnikGame.LEnums;

namespace SputnikGame.LUtils;

public static class UDirectionUtils
{
    /// <summary>
    /// The opposite face of each direction, indexed by the direction's value: Opposites[(int)
    /// UDirection.North] is South. Unknown and All have no opposite and map to themselves.
    /// </summary>
    public static readonly UDirection[] Opposites =
    {
        UDirection.Up,      // Down
        UDirection.Down,    // Up
        UDirection.South,   // North
        UDirection.North,   // South
        UDirection.East,    // West
        UDirection.West,    // East
        UDirection.Unknown, // Unknown
        UDirection.All,     // All
    };
}
