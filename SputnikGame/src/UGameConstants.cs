using Sputnik.LGenerics;
using Sputnik.LUtils;
using SputnikGame.LInventorySystem.LItemGenerator;
using SputnikGame.LRpgCore.LMagic;
using SputnikGame.LRpgCore.LSpells;
using SputnikGame.LWorld.LBlocks;

namespace SputnikGame
{
    /// <summary>
    /// Game-wide settings. The const members are fixed by the data formats; the static fields are
    /// defaults a host may change before it starts the game (the spell and item lists start empty
    /// and are filled by the host together with its item and spell data).
    /// </summary>
    public static class UGameConstants
    {
        #region Timing

        /// <summary>
        /// Milliseconds per game tick, so a second holds 20 ticks and 1600 ticks of coal burn for
        /// 80 seconds.
        /// </summary>
        public const double TickRate = 50.0;

        #endregion

        #region Inventory

        /// <summary>
        /// How many items one slot holds by default, and the size of a player's main inventory.
        /// </summary>
        public const int DefaultInventorySlotSize = 64;

        /// <summary>
        /// A recipe or lookup stack whose item metadata is this value matches any metadata.
        /// </summary>
        public const long ItemWildcardValue = short.MaxValue;

        /// <summary>
        /// A recipe or lookup stack whose block meta is this value matches any variant of the block.
        /// </summary>
        public const uint BlockWildcardValue = uint.MaxValue;

        /// <summary>
        /// The block every world cell holds before anything is placed: air. A new info on every
        /// read, built from the registered block so that reading this never starts the block
        /// registry from inside its own initialisation.
        /// </summary>
        public static UBlockInfo DefaultEmpty => UBlocks.Air.BlockInfo;

        /// <summary>
        /// Whether items carry EMC values; with this off the EMC registry stores and reports
        /// nothing.
        /// </summary>
        public static bool AllowEmc = true;

        /// <summary>
        /// Whether the inventory screens offer to drop items on the ground.
        /// </summary>
        public static bool CanDropItems = true;

        /// <summary>
        /// Name and sign the inventory screen shows in front of the player's credits.
        /// </summary>
        public static string CreditsName = "Credits";
        public static string CreditsSymbol = "$";

        #endregion

        #region Widgets

        /// <summary>
        /// True when widget windows are hosted in their own WinForms windows rather than drawn into
        /// the game's surface.
        /// </summary>
        public static bool GuiForms = false;

        /// <summary>
        /// Item tooltips ("floaties") show only over the window that has the focus.
        /// </summary>
        public static bool FloatyRequiresFocus = true;

        public static bool SlotHoverSoundRequiresFocus = true;
        public static bool SlotChangeSoundRequiresFocus = true;

        /// <summary>
        /// When no widget has the focus, the first visible one gets it.
        /// </summary>
        public static bool AlwaysFocusOne = true;

        #endregion

        #region Item generator

        /// <summary>
        /// The item data id of gold, the item the generator falls back to. The host registers its
        /// gold item with the id string "gold".
        /// </summary>
        public static uint GoldItemId = UStringUtils.Hash32Xx("gold");

        /// <summary>
        /// A gold pile at or above each limit uses the next larger pile size.
        /// </summary>
        public static int GoldSmallLimit = 1000;
        public static int GoldMediumLimit = 2500;
        public static int GoldMaxLimit = 5000;

        /// <summary>
        /// Durability that never wears down.
        /// </summary>
        public const int DurabilityIndestructible = 255;

        /// <summary>
        /// Base armour class bands: below the start is light, start to end medium, above heavy.
        /// </summary>
        public static int ArmorMediumStart = 10;
        public static int ArmorMediumEnd = 30;

        /// <summary>
        /// The value band a smith's premium item must fall in.
        /// </summary>
        public static int SmithMinPremiumValue = 500;
        public static int SmithMaxPremiumValue = 200000;

        /// <summary>
        /// How many affixes of each kind a rare or legendary item may carry in all.
        /// </summary>
        public static int RareItemSuffixMax = 2;
        public static int LegendaryItemPrefixMax = 3;
        public static int LegendaryItemSuffixMax = 3;

        /// <summary>
        /// The material a new item starts with: none.
        /// </summary>
        public static UMagicId DefaultItemMaterial = UMagicId.Invalid;

        /// <summary>
        /// The effect type that adds charges. Staff affixes never roll it, since staves get their
        /// charges from their spell. The host sets it to the effect it registers for charges.
        /// </summary>
        public static UItemEffectType Charges = UItemEffectType.Invalid;

        /// <summary>
        /// The spell books and staves fall back to when no spell qualifies: the first spell the
        /// host registers.
        /// </summary>
        public static USpellId DefaultSpell = new USpellId(0);

        /// <summary>
        /// Items the generator picks from for "useful" drops (potions, scrolls ...), by item data id.
        /// </summary>
        public static USafeList<uint> UsefulItems = new USafeList<uint>();

        /// <summary>
        /// Fixed shop stock, by item data id, rebuilt without reseeding.
        /// </summary>
        public static USafeList<uint> HealerItems = new USafeList<uint>();
        public static USafeList<uint> WitchItems = new USafeList<uint>();

        /// <summary>
        /// Scroll spells each shop may sell, and spells it never sells.
        /// </summary>
        public static USafeList<USpellId> HealerSpells = new USafeList<USpellId>();
        public static USafeList<USpellId> BannedHealerSpells = new USafeList<USpellId>();
        public static USafeList<USpellId> WitchSpells = new USafeList<USpellId>();
        public static USafeList<USpellId> BannedWitchSpells = new USafeList<USpellId>();

        #endregion
    }
}
