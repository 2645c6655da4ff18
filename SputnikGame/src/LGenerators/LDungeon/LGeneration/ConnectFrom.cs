/*
 * Names whether a dungeon generation step connects from a room or from a hall.
 */
namespace SputnikGame.LGenerators.LDungeon.LGeneration
{
	public enum ConnectFrom
	{
		Room = 0,
		Hall = 1
	}
}
