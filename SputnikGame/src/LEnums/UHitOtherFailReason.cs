/*
 * Reasons a hit on another target can fail, stored as a uint.
 */
namespace SputnikGame.LEnums;

public enum UHitOtherFailReason : uint
{
    None         = 0,
    Invulnerable = 1,
    Etherealize  = 2,
    Block        = 3,
}
