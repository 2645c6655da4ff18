/*
 * Spell flags, spell sound ids, spell sources and missile ids. The flags are bits, and Lethargy,
 * value 3, is Etherealize and Rage together.
 */
using System;

namespace SputnikGame.LRpgCore.LSpells.Enums;

[Flags]
public enum USpellFlags
{
    Null         = 0,
    Etherealize  = 1 << 0,
    Rage         = 1 << 1,
    Lethargy     = 3
}

/// <summary>
/// Stored as an sbyte, so values must stay within -128 to 127.
/// </summary>
public enum USpellSfxId : sbyte
{
	Cast1 = 0,
	Cast2,
	Cast3,
	Cast4,
	Cast5,
	Cast6,
	Cast7,
	Cast8,
	Cast9,
	Cast10,
	/// <summary>
	/// Numbering continues from Cast10, which is 9, so Cast12 gets 10.
	/// </summary>
	Cast12,
}

/// <summary>
/// Sources count up from 0, with Invalid set apart at -1.
/// </summary>
public enum USpellType
{
    Ability = 0,
    Memorized,
    Scroll,
    Item,
    Invalid = -1,
}

public enum UMissileId
{
    Arrow = 0,
    Firebolt,
    Guardian,
    Rndteleport,
    Lightball,
    Firewall,
    Fireball,
    Lightctrl,
    Lightning,
    Misexp,
    Town,
    Flash,
    Flash2,
    Manashield,
    Firemove,
    Chain,
    Sentinal,
    Blodstar,
    Bone,
    Metlhit,
    Rhino,
    Magmaball,
    Lightctrl2,
    Lightning2,
    Flare,
    Misexp2,
    Teleport,
    Farrow,
    Doomserp,
    Firewalla,
    Stone,
    /// <summary>
    /// Null1F gets 31, which is 1F in hex. Adding a member above it would shift it and every later
    /// id.
    /// </summary>
    Null1F,
    Invisibl,
    Golem,
    Etherealize,
    Blodbur,
    Boom,
    Heal,
    Firewallc,
    Infra,
    Identify,
    Wave,
    Nova,
    Blodboil,
    Apoca,
    Repair,
    Recharge,
    Disarm,
    Flame,
    Flamec,
    Fireman,
    Krull,
    Cbolt,
    Hbolt,
    Resurrect,
    Telekinesis,
    Larrow,
    Acid,
    Misexp3,
    Acidpud,
    Healother,
    Element,
    Resurrectbeam,
    Bonespirit,
    Weapexp,
    Rportal,
    Boom2,
    Diabapoca,
}
