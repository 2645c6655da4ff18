namespace SputnikGame.LGenerators.LDungeon;

/// <summary>
/// One dungeon level, the object an IUDungeonGenerator is given to fill in. It is empty: nothing
/// of it is called.
/// </summary>
public class UDungeon
{
}
