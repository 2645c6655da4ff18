/*
 * Whether a missile comes from a weapon or a spell, with None last at value 2.
 */
namespace SputnikGame.LRpgCore.LSpells.Enums;

public enum UMissileType
{
    Weapon = 0,
    Spell,
    None,
}
