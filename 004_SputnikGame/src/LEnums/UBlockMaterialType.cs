namespace SputnikGame.LEnums;

/// <summary>
/// Stored as a byte, so values must stay within 0 to 255; 0 to 30 are used now.
/// </summary>
public enum UBlockMaterialType : byte
{
    /// <summary>
    /// Air is 0, so an unset UBlockMaterialType reads as Air.
    /// </summary>
    Air               = 0,
    Fire              = 1,
    Indestructible    = 2,
    Bedrock           = 3,
    Obsidian          = 4,
    DarkMatter        = 5,
    RedMatter         = 6,
    Stone             = 7,
    Gravel            = 8,
    Wood              = 9,
    Iron              = 10,
    Gold              = 11,
    Diamond           = 12,
    Emerald           = 13,
    Ruby              = 14,
    GreenSapphire     = 15,
    BlueSapphire      = 16,
    Cloth             = 17,
    Glass             = 18,
    Ice               = 19,
    Grass             = 20,
    Snow              = 21,
    Dirt              = 22,
    Sand              = 23,
    Plant             = 24,
    PlantBlock        = 25,
    Lava              = 26,
    Water             = 27,
    Portal            = 28,
    Ore               = 29,
    /// <summary>
    /// Custom is the highest value in use.
    /// </summary>
    Custom            = 30,
}
