/*
 * Setters for a dungeon tile's type, visibility, explored mark and lighting; each setter returns a
 * bool.
 */
namespace SputnikGame.LGenerators.LDungeon;

public interface IDungeonTile
{
    bool SetTileType(TileType type);
    bool SetIsVisible(bool isVisible);
    bool SetExplored();
    bool SetTileThingLit(bool isLit);
    bool SetTilePermanentLit(bool isLit);
}
