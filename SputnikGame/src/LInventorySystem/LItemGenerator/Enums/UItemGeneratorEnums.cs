using System;

namespace SputnikGame.LInventorySystem.LItemGenerator.Enums;

// * Marks an item as a special affix with a special effect
[Flags]
public enum UItemSpecialEffect : uint
{
	None                    = 0x00000000, ///< No special effect

	// * Melee / Missile
	CriticalDamage          = 0x00000001, ///< Increases critical damage
	DeadlyStrike            = 0x00000002, ///< Increases damage by double damage
	CrushingBlow            = 0x00000003, ///< Increases damage by three times
	OpenWounds              = 0x00000004, ///< Bleed, causes enemy to bleed

	// * Hit Bonus
	InfraVision             = 0x00000005,
	RndStealLife            = 0x00000006, ///< Random chance to steal life from enemy
	RndArrowVel             = 0x00000007, ///< Increases arrow speed randomly
	DrainLife               = 0x00000008, ///< Constantly steals life from enemy
	DrainMana               = 0x00000009, ///< Constantly steals mana from enemy
	NoHealPlayer            = 0x0000000A, ///< Blocks player from naturally healing
	KnockBack               = 0x0000000B, ///< Pushes target back away
	NoHealMon               = 0x0000000C, ///< Prevents monster from healing

	// * Speed Related
	QuickAttack             = 0x0000000D, ///< Attacks faster by one frame
	FastAttack              = 0x0000000E, ///< Attacks faster by two frames
	FasterAttack            = 0x0000000F, ///< Attacks faster by three frames
	FastestAttack           = 0x00000010, ///< Attacks faster by four frames

	FastRecover             = 0x00000011, ///< Recovers faster by one frame
	FasterRecover           = 0x00000012, ///< Recovers faster by two frames
	FastestRecover          = 0x00000013, ///< Recovers faster by three frames

	FastBlock               = 0x00000014, ///< Blocks faster by one frame

	// * Sfx Related
	LightningArrows         = 0x00000015, ///< Shoots lightning arrows
	Thorns                  = 0x00000016, ///< Adds lightning damage to the player if hit
	NoMana                  = 0x00000017,

	// * Trap(s) Related
	AbsorbsHalfTrapDamage   = 0x00000018, ///< Absorb half the trap damage

	/* Vs */
	Dam3XVsDemons           = 0x00000019, ///< Increases damage by three times vs demons
	AllElementalResZero     = 0x0000001A, ///< Turns all elemental resistances to 0 on hit

	// * Elemental Damage
	ElementalDamage         = 0x0000001B, ///< Randomly shoot-changes between elemental damages
	ElementalArrows         = 0x0000001C, ///< Randomly shoot-changes between elemental arrows

	// * Physical Damage
	PhysicalDamage          = 0x0000001D, ///< Adds a little damage to hit
	PhysicalArrows          = 0x0000001E, ///< Adds a little damage to the arrow

	// * Stacker
	Decay                   = 0x0000001F,
}

/// <summary>
/// The low 7 bits hold a level from 0 to 127, and the flags start at bit 7.
/// </summary>
[Flags]
public enum UItemCreateFlag
{
    /// <summary>
    /// Level is flags &amp; LevelMask. For example, 0x105 gives level 5 with Good set.
    /// </summary>
    LevelMask = 0x07F,
    /// <summary>
    /// Town (0x80) is the first bit above LevelMask, so no flag overlaps the level.
    /// </summary>
    Town      = 0x080,
    Good      = 0x100,
    Useful    = 0x200,
    Upper15   = 0x400,
    Upper1    = 0x800,
    Unique    = 0x1000,
    Smith     = 0x2000,
    Premium   = 0x4000,
    Boy       = 0x8000,
    Witch     = 0x10000,
    Healer    = 0x20000,
    Pregen    = 0x40000,
    Rare      = 0x80000,
    Legendary = 0x100000,
}

/// <summary>
/// Invalid is -1, below Prefix = 0, so it never collides with a valid power type.
/// </summary>
public enum UItemPowerType
{
    Prefix = 0,
    Suffix,
    Invalid = -1,
}

/// <summary>
/// Values count up from Normal = 0, in the same order as UItemClass from Uncommon onward.
/// </summary>
public enum UItemQuality
{
    Normal = 0,
    Magic,
    Unique,
    Rare,
    Legendary,
    /// <summary>
    /// No magic quality: the same value as Normal, for checks that read "has no quality to
    /// identify".
    /// </summary>
    None = Normal,
}

/// <summary>
/// Values run from Tiny = 0 to Large = 3.
/// </summary>
public enum XItemGoldSize
{
	Tiny = 0,
	Small,
	Medium,
	Large,
}
