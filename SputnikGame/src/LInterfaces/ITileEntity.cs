using Sputnik.LInterfaces;

namespace SputnikGame.LInterfaces;

/// <summary>
/// A machine or store bound to one block position (furnace, vault, crafting bench), ticked by the
/// world it is placed in and saved with it.
/// </summary>
public interface ITileEntity : IUNbtSerializable, IUDisposable
{
}
