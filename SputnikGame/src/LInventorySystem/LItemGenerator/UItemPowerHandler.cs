/*
 * Routes item power setup and stat queries to whatever handlers are subscribed to the static
 * events, so this class computes nothing itself. Each public method raises its matching event;
 * with no subscribers the call does nothing and every ref argument keeps the value the caller
 * passed in. The delegates are multicast, so handlers run in subscription order and each sees the
 * ref value left by the one before. A caller therefore seeds a starting value and the subscribers
 * adjust it in turn. Subscriptions on these static events last until removed and keep instance
 * handlers' targets reachable.
 */
using Sputnik.LBinary;
using Sputnik.LString;
using SputnikGame.LInventorySystem.LItemGenerator.Enums;
using SputnikGame.LRpgCore.LMagic;
using SputnikGame.LRpgCore.LCustom;

namespace SputnikGame.LInventorySystem.LItemGenerator
{
    public static class UItemPowerHandler
    {
        /// <summary>
        /// Setup takes no ref arguments, so handlers can act only on the generator, item meta,
        /// power and value objects passed to them; r is handed through unchanged.
        /// </summary>
        public delegate void HandleSetupItemPower(UItemGenerator gen, UItemMeta i, UItemPower itmPower, UItemPowerValue values, int r);
        /// <summary>
        /// As events, these can be raised only inside this class; outside code can only add or
        /// remove handlers, which is why each has a public raising method below.
        /// </summary>
        public static event HandleSetupItemPower OnSetupItemPower;

        /// <summary>
        /// The vector is passed by ref, so a handler may assign a different one, and the caller
        /// ends up with whatever the last handler leaves.
        /// </summary>
        public delegate void HandleGetFlags(UItemMeta i, ref UCompactGenericVec<UItemSpecialEffect> value);
        public static event HandleGetFlags OnGetFlags;

        /// <summary>
        /// Total, minimum and maximum damage are three separate events; raising one does not raise
        /// the others, so a handler that affects more than one must subscribe to each.
        /// </summary>
        public delegate void HandleGetDamage(UItemMeta i, ref int value);
        public static event HandleGetDamage OnGetDamage;

        public delegate void HandleGetMinDamage(UItemMeta i, ref int value);
        public static event HandleGetMinDamage OnGetMinDamage;

        public delegate void HandleGetMaxDamage(UItemMeta i, ref int value);
        public static event HandleGetMaxDamage OnGetMaxDamage;

        public delegate void HandleGetArmorClass(UItemMeta i, ref int value);
        public static event HandleGetArmorClass OnGetArmorClass;

        public delegate void HandleGetBonusArmorClass(UItemMeta i, ref int value);
        public static event HandleGetBonusArmorClass OnGetBonusArmorClass;

        public delegate void HandleGetEnemyArmorClassReduction(UItemMeta i, ref int value);
        public static event HandleGetEnemyArmorClassReduction OnGetEnemyArmorClassReduction;

        public delegate void HandleGetBonusDamage(UItemMeta i, ref int value);
        public static event HandleGetBonusDamage OnGetBonusDamage;

        public delegate void HandleGetBonusChanceToHit(UItemMeta i, ref int value);
        public static event HandleGetBonusChanceToHit OnGetBonusChanceToHit;

        public delegate void HandleGetBonusDamageMod(UItemMeta i, ref int value);
        public static event HandleGetBonusDamageMod OnGetBonusDamageMod;

        public delegate void HandleGetStealLife(UItemMeta i, ref int value);
        public static event HandleGetStealLife OnGetStealLife;

        public delegate void HandleGetStealMana(UItemMeta i, ref int value);
        public static event HandleGetStealMana OnGetStealMana;

        public delegate void HandleGetStealPower(UItemMeta i, ref int value);
        public static event HandleGetStealPower OnGetStealPower;

        public delegate void HandleGetCrushingBlow(UItemMeta i, ref int value);
        public static event HandleGetCrushingBlow OnGetCrushingBlow;

        public delegate void HandleGetDeadlyStrike(UItemMeta i, ref int value);
        public static event HandleGetDeadlyStrike OnGetDeadlyStrike;

        public delegate void HandleGetOpenWounds(UItemMeta i, ref int value);
        public static event HandleGetOpenWounds OnGetOpenWounds;

        public delegate void HandleGetCriticalDamage(UItemMeta i, ref int value);
        public static event HandleGetCriticalDamage OnGetCriticalDamage;

        public delegate void HandleGetGetHit(UItemMeta i, ref int value);
        public static event HandleGetGetHit OnGetGetHit;

        public delegate void HandleGetSpellLevel(UItemMeta i, ref int value);
        public static event HandleGetSpellLevel OnGetSpellLevel;

        public delegate void HandleGetLightRadius(UItemMeta i, ref int value);
        public static event HandleGetLightRadius OnGetLightRadius;

        public delegate void HandleGetIncreasedHitPoints(UItemMeta i, ref int value);
        public static event HandleGetIncreasedHitPoints OnGetIncreasedHitPoints;

        public delegate void HandleGetIncreasedMana(UItemMeta i, ref int value);
        public static event HandleGetIncreasedMana OnGetIncreasedMana;

        public delegate void HandleGetIncreasedPower(UItemMeta i, ref int value);
        public static event HandleGetIncreasedPower OnGetIncreasedPower;

        public delegate void HandleGetAddedStrength(UItemMeta i, ref int value);
        public static event HandleGetAddedStrength OnGetAddedStrength;

        public delegate void HandleGetAddedChi(UItemMeta i, ref int value);
        public static event HandleGetAddedChi OnGetAddedChi;

        public delegate void HandleGetAddedDexterity(UItemMeta i, ref int value);
        public static event HandleGetAddedDexterity OnGetAddedDexterity;

        public delegate void HandleGetAddedConstitution(UItemMeta i, ref int value);
        public static event HandleGetAddedConstitution OnGetAddedConstitution;

        public delegate void HandleGetAddedCharisma(UItemMeta i, ref int value);
        public static event HandleGetAddedCharisma OnGetAddedCharisma;

        public delegate void HandleGetAddedArcane(UItemMeta i, ref int value);
        public static event HandleGetAddedArcane OnGetAddedArcane;

        /// <summary>
        /// Combined attributes form their own event; a query for a single attribute such as
        /// strength does not raise this one, nor does this raise those.
        /// </summary>
        public delegate void HandleGetAddedAttributes(UItemMeta i, ref int value);
        public static event HandleGetAddedAttributes OnGetAddedAttributes;

        public delegate void HandleGetAllElementalResistance(UItemMeta i, ref int value);
        public static event HandleGetAllElementalResistance OnGetAllElementalResistance;

        /// <summary>
        /// The max-resistance events are separate from the resistance events, so a handler for one
        /// is not called when the other is queried.
        /// </summary>
        public delegate void HandleGetMaxAllElementalResistance(UItemMeta i, ref int value);
        public static event HandleGetMaxAllElementalResistance OnGetMaxAllElementalResistance;

        public delegate void HandleGetExtraGold(UItemMeta i, ref int value);
        public static event HandleGetExtraGold OnGetExtraGold;

        /// <summary>
        /// The element-specific queries add a UMagicId; one subscription receives every element and
        /// must check type itself.
        /// </summary>
        public delegate void HandleGetElementalResistance(UItemMeta i, UMagicId type, ref int value);
        public static event HandleGetElementalResistance OnGetElementalResistance;

        /// <summary>
        /// Elemental damage carries two ref values, minimum and maximum, that handlers adjust
        /// together in one call.
        /// </summary>
        public delegate void HandleGetElementalDamage(UItemMeta i, UMagicId type, ref int minDam, ref int maxDam);
        public static event HandleGetElementalDamage OnGetElementalDamage;

        public delegate void HandleGetMaxElementalResistance(UItemMeta i, UMagicId type, ref int value);
        public static event HandleGetMaxElementalResistance OnGetMaxElementalResistance;

        /// <summary>
        /// UPropId selects the property, and every subscriber runs on every call, so a handler for
        /// other properties has to leave value as it found it.
        /// </summary>
        public delegate void HandleGetProp(UItemMeta i, UPropId type, ref int value);
        public static event HandleGetProp OnGetProp;

        /// <summary>
        /// Handlers write into the shared builder in subscription order, so the order of the
        /// printed text follows the order of subscription.
        /// </summary>
        public delegate void HandlePrintItemPower(UStringBuilder sb, UItemPower power, UItemMeta x);
        public static event HandlePrintItemPower OnPrintItemPower;

        public static void SetupItemPower(UItemGenerator gen, UItemMeta i, UItemPower itmPower, UItemPowerValue values, int r)
        {
            // ?.Invoke reads the event once, so handlers added or removed while it runs take
            // effect only on the next call.
            OnSetupItemPower?.Invoke(gen, i, itmPower, values, r);
        }
        public static void GetFlags(UItemMeta i, ref UCompactGenericVec<UItemSpecialEffect> value)
        {
            // If a handler throws, the handlers after it are skipped and the exception reaches the
            // caller of this method.
            OnGetFlags?.Invoke(i, ref value);
        }

        public static void GetDamage(UItemMeta i, ref int value)
        {
            // Trace with two subscribers adding 5 and 3: a caller passing 10 gets 18 back; with
            // none subscribed it gets 10.
            OnGetDamage?.Invoke(i, ref value);
        }

        public static void GetMinDamage(UItemMeta i, ref int value)
        {
            OnGetMinDamage?.Invoke(i, ref value);
        }

        public static void GetMaxDamage(UItemMeta i, ref int value)
        {
            OnGetMaxDamage?.Invoke(i, ref value);
        }

        public static void GetArmorClass(UItemMeta i, ref int value)
        {
            OnGetArmorClass?.Invoke(i, ref value);
        }

        public static void GetBonusArmorClass(UItemMeta i, ref int value)
        {
            OnGetBonusArmorClass?.Invoke(i, ref value);
        }

        public static void GetEnemyArmorClassReduction(UItemMeta i, ref int value)
        {
            OnGetEnemyArmorClassReduction?.Invoke(i, ref value);
        }

        public static void GetBonusDamage(UItemMeta i, ref int value)
        {
            OnGetBonusDamage?.Invoke(i, ref value);
        }

        public static void GetBonusChanceToHit(UItemMeta i, ref int value)
        {
            OnGetBonusChanceToHit?.Invoke(i, ref value);
        }

        public static void GetBonusDamageMod(UItemMeta i, ref int value)
        {
            OnGetBonusDamageMod?.Invoke(i, ref value);
        }

        public static void GetStealLife(UItemMeta i, ref int value)
        {
            OnGetStealLife?.Invoke(i, ref value);
        }

        public static void GetStealMana(UItemMeta i, ref int value)
        {
            OnGetStealMana?.Invoke(i, ref value);
        }

        public static void GetStealPower(UItemMeta i, ref int value)
        {
            OnGetStealPower?.Invoke(i, ref value);
        }

        public static void GetCrushingBlow(UItemMeta i, ref int value)
        {
            OnGetCrushingBlow?.Invoke(i, ref value);
        }

        public static void GetDeadlyStrike(UItemMeta i, ref int value)
        {
            OnGetDeadlyStrike?.Invoke(i, ref value);
        }

        public static void GetOpenWounds(UItemMeta i, ref int value)
        {
            OnGetOpenWounds?.Invoke(i, ref value);
        }

        public static void GetCriticalDamage(UItemMeta i, ref int value)
        {
            OnGetCriticalDamage?.Invoke(i, ref value);
        }

        public static void GetGetHit(UItemMeta i, ref int value)
        {
            OnGetGetHit?.Invoke(i, ref value);
        }

        public static void GetSpellLevel(UItemMeta i, ref int value)
        {
            OnGetSpellLevel?.Invoke(i, ref value);
        }

        public static void GetLightRadius(UItemMeta i, ref int value)
        {
            OnGetLightRadius?.Invoke(i, ref value);
        }

        public static void GetIncreasedHitPoints(UItemMeta i, ref int value)
        {
            OnGetIncreasedHitPoints?.Invoke(i, ref value);
        }

        public static void GetIncreasedMana(UItemMeta i, ref int value)
        {
            OnGetIncreasedMana?.Invoke(i, ref value);
        }

        public static void GetIncreasedPower(UItemMeta i, ref int value)
        {
            OnGetIncreasedPower?.Invoke(i, ref value);
        }

        public static void GetAddedStrength(UItemMeta i, ref int value)
        {
            OnGetAddedStrength?.Invoke(i, ref value);
        }

        public static void GetAddedChi(UItemMeta i, ref int value)
        {
            OnGetAddedChi?.Invoke(i, ref value);
        }

        public static void GetAddedDexterity(UItemMeta i, ref int value)
        {
            OnGetAddedDexterity?.Invoke(i, ref value);
        }

        public static void GetAddedConstitution(UItemMeta i, ref int value)
        {
            OnGetAddedConstitution?.Invoke(i, ref value);
        }

        public static void GetAddedCharisma(UItemMeta i, ref int value)
        {
            OnGetAddedCharisma?.Invoke(i, ref value);
        }

        public static void GetAddedArcane(UItemMeta i, ref int value)
        {
            OnGetAddedArcane?.Invoke(i, ref value);
        }

        public static void GetAddedAttributes(UItemMeta i, ref int value)
        {
            OnGetAddedAttributes?.Invoke(i, ref value);
        }

        public static void GetAllElementalResistance(UItemMeta i, ref int value)
        {
            OnGetAllElementalResistance?.Invoke(i, ref value);
        }

        public static void GetMaxAllElementalResistance(UItemMeta i, ref int value)
        {
            OnGetMaxAllElementalResistance?.Invoke(i, ref value);
        }

        public static void GetExtraGold(UItemMeta i, ref int value)
        {
            OnGetExtraGold?.Invoke(i, ref value);
        }

        public static void GetElementalResistance(UItemMeta i, UMagicId type, ref int value)
        {
            OnGetElementalResistance?.Invoke(i, type, ref value);
        }

        public static void GetMaxElementalResistance(UItemMeta i, UMagicId type, ref int value)
        {
            OnGetMaxElementalResistance?.Invoke(i, type, ref value);
        }

        public static void GetElementalDamage(UItemMeta i, UMagicId type, ref int minDam, ref int maxDam)
        {
            // Nothing here keeps minDam at or below maxDam; whatever pair the last handler leaves
            // is what the caller gets.
            OnGetElementalDamage?.Invoke(i, type, ref minDam, ref maxDam);
        }

        public static void GetProp(UItemMeta i, UPropId type, ref int value)
        {
            OnGetProp?.Invoke(i, type, ref value);
        }

        public static void PrintItemPower(UStringBuilder sb, UItemPower power, UItemMeta x)
        {
            // Returns nothing; the result exists only as text appended to sb by the handlers.
            OnPrintItemPower?.Invoke(sb, power, x);
        }
    }
}
