using Sputnik.LInterfaces;
using SputnikGame.LWorld;

namespace SputnikGame.LInterfaces;

/// <summary>
/// A machine or store bound to one block position (furnace, vault, crafting bench), ticked by the
/// world it is placed in and saved with it.
/// </summary>
public interface ITileEntity : IUNbtSerializable, IUDisposable
{
	uint    Id   { get; }
	string  Name { get; }
	int     Pos  { get; }
	void    OnUpdate(UWorld world, int x, int y, int z);
}
