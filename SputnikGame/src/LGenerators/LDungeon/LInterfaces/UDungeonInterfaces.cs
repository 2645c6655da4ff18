/*
 * Contracts for building a dungeon: a generator fills a UDungeon for a depth and a descent flag,
 * and a decorator receives grid positions.
 */
using Sputnik.LMath;

namespace SputnikGame.LGenerators.LDungeon.LInterfaces
{
	public interface IUDungeonGenerator
	{
		void Create(UDungeon dungeon, bool isDescending, int depth, object options);
	}

	public interface IUDungeonRoomDecorator
	{
		void AddDecoration(UVec2i pos);
		void AddInsideRoom(UVec2i pos);
		void AddDoor(UVec2i pos);
	}
}
