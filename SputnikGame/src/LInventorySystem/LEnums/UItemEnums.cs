/*
 * Item rarity classes, tool materials and stack kinds, each numbered from 0.
 */
namespace SputnikGame.LInventorySystem.LEnums;

public enum UItemClass : byte
{
    Common,
    Uncommon,
    Essential,
    Rare,
    Legendary,
}

/// <summary>
/// Tool materials have their own numbering, separate from UBlockMaterialType.
/// </summary>
public enum UToolMaterialType : byte
{
    Wood,
    Stone,
    Iron,
    Gold,
    Ruby,
    GreenSapphire,
    BlueSapphire,
    Diamond,
    Emerald,
    DarkMatter,
    RedMatter,
}

public enum UStackType : uint
{
    Item,
    Block,
}
