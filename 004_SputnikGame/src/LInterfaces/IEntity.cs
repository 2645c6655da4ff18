using Sputnik.LInterfaces;
using Sputnik.LMath;

namespace SputnikGame.LInterfaces;

/// <summary>
/// Anything that lives in a world and is saved with it: players, monsters, dropped items. Items
/// and blocks receive it to tell who is using, holding or touching them.
/// </summary>
public interface IEntity : IUNbtSerializable, IUDisposable
{
	uint    Id       { get; }
	string  Name     { get; }
	IGame   Game     { get; }
	UVec3   Position { get; }
}
