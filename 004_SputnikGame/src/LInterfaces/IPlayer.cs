using SputnikGame.LInventorySystem;

namespace SputnikGame.LInterfaces;

/// <summary>
/// An entity controlled by a person, with a held stack and an inventory that stacks can be given
/// to.
/// </summary>
public interface IPlayer : IEntity
{
	UItemStack  HeldStack { get; }
	bool        GiveStack(UItemStack stack);
}
