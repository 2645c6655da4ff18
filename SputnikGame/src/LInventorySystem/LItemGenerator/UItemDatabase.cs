/*
 * Keeps static registries for item templates, prefixes, suffixes, unique items and a map from each
 * item type to its affix type, each keyed by id or type. The Add methods reject a duplicate key by
 * throwing, and all but the affix one also reject id zero. Each returns its argument so it can be
 * used in a field initializer. Static fields initialize in the order written, so the dictionaries
 * must be declared before any field that registers into them.
 */
using Sputnik;
using Sputnik.LGenerics;
using SputnikGame.LInventorySystem.LItemGenerator.Structs;
using System;

namespace SputnikGame.LInventorySystem.LItemGenerator
{
    public static class UItemDatabase
    {
        /// <summary>
        /// Zero is never a stored key, since AddItem rejects it, so GetItem(0) always yields the
        /// default value.
        /// </summary>
        public static USafeDictionary<uint, UItemData> Items = new USafeDictionary<uint, UItemData>();
        public static USafeDictionary<UItemType, UItemAffixType> ItemAffixes = new USafeDictionary<UItemType, UItemAffixType>();

        /// <summary>
        /// Each field runs AddItemAffix during static initialization and stores the returned type.
        /// A repeated type here would throw while the class is initializing, which C# reports as a
        /// TypeInitializationException on first use of UItemDatabase.
        /// </summary>
        public static UItemType AffixSword  = AddItemAffix(UItemType.Sword , UItemAffixType.Sword );
        public static UItemType AffixAxe    = AddItemAffix(UItemType.Axe   , UItemAffixType.Axe   );
        public static UItemType AffixMace   = AddItemAffix(UItemType.Mace  , UItemAffixType.Mace  );
        public static UItemType AffixBow    = AddItemAffix(UItemType.Bow   , UItemAffixType.Bow   );
        public static UItemType AffixShield = AddItemAffix(UItemType.Shield, UItemAffixType.Shield);

        public static UItemType AffixHelm   = AddItemAffix(UItemType.Helm  , UItemAffixType.Helm  );
        public static UItemType AffixGloves = AddItemAffix(UItemType.Gloves, UItemAffixType.Gloves);
        public static UItemType AffixBelt   = AddItemAffix(UItemType.Belt  , UItemAffixType.Belt  );
        public static UItemType AffixBoots  = AddItemAffix(UItemType.Boots , UItemAffixType.Boots );
        public static UItemType AffixChest  = AddItemAffix(UItemType.Chest , UItemAffixType.Chest );

        public static UItemType AffixRing   = AddItemAffix(UItemType.Ring  , UItemAffixType.Ring  );
        public static UItemType AffixAmulet = AddItemAffix(UItemType.Amulet, UItemAffixType.Amulet);
        public static UItemType AffixDiadem = AddItemAffix(UItemType.Diadem, UItemAffixType.Diadem);

        //Statistic boosing things. Like Fist of Odin +20 DMG, or Head of Dragon +1 Strength
        public static USafeDictionary<uint, UItemPowerData> Prefixes = new USafeDictionary<uint, UItemPowerData>();
        public static USafeDictionary<uint, UItemPowerData> Suffixes = new USafeDictionary<uint, UItemPowerData>();

        //Like handcrafted items from Diablo 2
        public static USafeDictionary<uint, UUniqueItemData> UniqueItems = new USafeDictionary<uint, UUniqueItemData>();

        /// <summary>
        /// A missing id gives default(UItemData) rather than an exception, so callers must tell
        /// that apart from a real entry.
        /// </summary>
        public static UItemData GetItem (uint id)
        {
            if (Items.TryGetValue(id, out UItemData item)) return item;
            return default;
        }

        public static UItemData AddItem(UItemData item)
        {
            // The duplicate check runs before the zero check, so a second item with Id 5 fails
            // here with the duplicate message.
            if (Items.ContainsKey(item.Id)) throw new Exception($"Item {item.Name} is already added");
            if (item.Id == 0) throw new Exception($"Item {item.Name} id resolved to zero");
            Items.Add(item.Id, item);
            return item;
        }

        /// <summary>
        /// Returns the type so one line can both register the pair and initialize a field.
        /// </summary>
        public static UItemType AddItemAffix(UItemType type, UItemAffixType affix)
        {
            if (ItemAffixes.ContainsKey(type)) throw new Exception($"Item Affix {type} is already added");
            ItemAffixes.Add(type, affix);
            return type;
        }

        /// <summary>
        /// Unique Item Template
        /// </summary>
        public static UUniqueItemData AddUniqueItem(UUniqueItemData item)
        {
            // Same rules as AddItem, applied to the unique-item registry.
            if (UniqueItems.ContainsKey(item.Id)) throw new Exception($"Unique item {item.Name} is already added");
            if (item.Id == 0) throw new Exception($"Unique item {item.Name} id resolved to zero");
            UniqueItems.Add(item.Id, item);
            return item;
        }

        public static UItemPowerData AddPrefix(UItemPowerData item)
        {
            // Prefix and suffix ids live in separate dictionaries, so one id may appear in both.
            if (Prefixes.ContainsKey(item.Id)) throw new Exception($"Prefix {item.Name} is already added");
            if (item.Id == 0) throw new Exception($"Prefix {item.Name} id resolved to zero");
            Prefixes.Add(item.Id, item);
            return item;
        }

        public static UItemPowerData AddSuffix(UItemPowerData item)
        {
            if (Suffixes.ContainsKey(item.Id)) throw new Exception($"Suffix {item.Name} is already added");
            if (item.Id == 0) throw new Exception($"Suffix {item.Name} id resolved to zero");
            Suffixes.Add(item.Id, item);
            return item;
        }
    }
}
