/*
 * Colour for item stacks: it tests whether a stack can take a colour or has one, and gets, sets or
 * removes it.
 */
using System.Drawing;
using SputnikGame.LInventorySystem;

namespace SputnikGame.LInterfaces;

public interface IDyeable
{
    bool      IsDyeable(UItemStack stack);
    bool      HasColor(UItemStack stack);
    Color     GetColor(UItemStack stack);
    void      SetColor(UItemStack stack, Color color);
    void      RemoveColor(UItemStack stack);
}
