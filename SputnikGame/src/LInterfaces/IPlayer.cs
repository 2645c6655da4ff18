namespace SputnikGame.LInterfaces;

/// <summary>
/// An entity controlled by a person.
/// </summary>
public interface IPlayer : IEntity
{
}
