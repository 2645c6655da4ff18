/*
 * A hot bar that reports only whether it holds input focus.
 */
namespace SputnikGame.LInterfaces;

public interface IHotBar
{
	bool HasFocus { get; }
}
