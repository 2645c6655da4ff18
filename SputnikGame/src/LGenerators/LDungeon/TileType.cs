/*
 * Kinds of dungeon tile, passed to IDungeonTile.SetTileType; Floor is 0.
 */
namespace SputnikGame.LGenerators.LDungeon;

public enum TileType
{
    Floor = 0,
    Wall,
    LowWall,
    StairsDown,
    StairsUp,
    DoorOpen,
    DoorClosed,
    TownPortal,
    RoofLight,
    RoofDark,
}
