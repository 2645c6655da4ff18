namespace SputnikGame.LEnums;

/// <summary>
/// Stored as a byte, so values must stay within 0 to 255; 0 to 48 are used now.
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
    /// Custom keeps 30; the materials after it continue from 31 so stored values stay valid.
    /// </summary>
    Custom            = 30,
    /// <summary>
    /// Hard mineral kinds that pickaxes (and, for some, hammers) work on.
    /// </summary>
    Rock              = 31,
    DeepRock          = 32,
    Dense             = 33,
    Cracked           = 34,
    Silver            = 35,
    Anvil             = 36,
    Piston            = 37,
    PistonBreakable   = 38,
    Sponge            = 39,
    Clay              = 40,
    /// <summary>
    /// Tree parts, cut by axes; leaves also by sickles and shears.
    /// </summary>
    Trunk             = 41,
    Leaves            = 42,
    /// <summary>
    /// Loose ground kinds that shovels dig; hoes work Grit.
    /// </summary>
    Ground            = 43,
    Mycelium          = 44,
    Grit              = 45,
    Crumble           = 46,
    /// <summary>
    /// Glass that is not see-through.
    /// </summary>
    GlassOpq          = 47,
    /// <summary>
    /// A second plant kind that, unlike Plant, takes time to break.
    /// </summary>
    Plant2            = 48,
}
