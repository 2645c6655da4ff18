/*
 * Gathers the running side, the client and server objects, and the player.
 */
using SputnikGame.LEnums;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LInterfaces;

public interface IGame
{
	USide           Side { get; }
	IClient         Client { get; }
	IServer         Server { get; }
	UEntityPlayer   Player { get; }
}
