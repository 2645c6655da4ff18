using Sputnik.LInterfaces;

namespace SputnikGame.LInterfaces;

/// <summary>
/// Anything that lives in a world and is saved with it: players, monsters, dropped items. Items
/// and blocks receive it to tell who is using, holding or touching them.
/// </summary>
public interface IEntity : IUNbtSerializable, IUDisposable
{
}
