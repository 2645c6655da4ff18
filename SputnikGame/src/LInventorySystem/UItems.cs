/*
 * Keeps a static registry of item types, filled by the static field initializers below, which each
 * pass a new item through AddItem in the order they are declared. AddItem numbers each item,
 * stores it in a dictionary keyed by its Id for lookups and in a flat list for iteration, and
 * marks the registry dirty. The dirty flag makes ItemStacks rebuild its cached picker stacks and
 * clears the player's cached stack set. RegisterTextures walks the flat list once, and the two
 * StringToItemClass overloads convert item classes to and from text.
 */
using System;

using System.Linq;
using System.Runtime;
using Sputnik.LGenerics;

using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem.LItems;
using SputnikGame.LInventorySystem.LEnums;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LInventorySystem
{
    public static class UItems
    {
        /// <summary>
        /// Guards ItemList, RawItemList and _nextIndex. It is declared above the item fields so
        /// that it already exists when their initializers call AddItem, since static initializers
        /// run in textual order.
        /// </summary>
        private static readonly object Lock = new object();
        
        // [ Item Lists ]
        // * Note: ItemList must only be ever accssed for grabbing for the id, on all other situations (like update, draw) must use RawItemList
        public static readonly USafeDictionary<ulong, UItem> ItemList = new USafeDictionary<ulong, UItem>();
        public static readonly USafeList<UItem> RawItemList = new USafeList<UItem>();
        /// <summary>
        /// Next value handed out as an item's Index. The first registered item receives 0, the
        /// second 1, and so on.
        /// </summary>
        private static int _nextIndex = 0;// 0 is default (no item)

        public static bool Dirty
        {
            get => _dirty;
            // Setting the flag, to true or false, always drops UEntityPlayer.AllStacks, so that
            // cache is rebuilt after items change.
            set
            {
                _dirty = value;
                UEntityPlayer.AllStacks = null;
            }
        }
        private static bool _dirty = false;

        private static bool _texturesRegistered = false;
        
        private static UItemStack[] _stacks;
        /// <summary>
        /// Cached array of one-count stacks, one per item that is shown in pickers and is not a
        /// block. It is built on first read and rebuilt after any AddItem.
        /// </summary>
        public static UItemStack[] ItemStacks
        {
            get
            {
                if (_stacks != null && !_dirty)
                    return _stacks;

                // Clears the backing field directly rather than through Dirty, so rebuilding this
                // cache does not also reset UEntityPlayer.AllStacks.
                _dirty = false;

                // Keeps registration order, so pickers list items in the order their fields are
                // declared.
                _stacks = RawItemList.Content
                    .Where(c => c.ShowInPickers && !c.IsBlock)
                    .Select(c => new UItemStack(c, 1))
                    .ToArray();

                return _stacks;
            }
        }

        // * Note: These items need to stay in the same order!
        public static UItemResource UpgradeFabricatorSpeed = (UItemResource)AddItem(new UItemResource("Fabricator Speed Upgrade", "upgradeFabricatorSpeed"));
        public static UItemResource Coal = (UItemResource)AddItem(new UItemResource("Coal", "coal", UGameConstants.DefaultInventorySlotSize, 1600));
        
        // * Alchemy
        public static UItemResource AlchemyTome = (UItemResource)AddItem(new UItemResource("Alchemy Tome", "alchemyTome"));
        
        /// <summary>
        /// The cast always succeeds because AddItem returns the same object it was given.
        /// </summary>
        public static UItemTransmutationTablet TransmutationTablet = (UItemTransmutationTablet)AddItem(new UItemTransmutationTablet());
        /// <summary>
        /// The Klein stars pass 0 to 5 as their last argument, one value each in declaration order.
        /// </summary>
        public static UItemKleinStar KleinStarEin = (UItemKleinStar)AddItem(new UItemKleinStar("Klein Star Ein", "ein", 0));
        public static UItemKleinStar KleinStarZwei = (UItemKleinStar)AddItem(new UItemKleinStar("Klein Star Zwei", "zwei", 1));
        public static UItemKleinStar KleinStarDrei = (UItemKleinStar)AddItem(new UItemKleinStar("Klein Star Drei", "drei", 2));
        public static UItemKleinStar KleinStarVier = (UItemKleinStar)AddItem(new UItemKleinStar("Klein Star Vier", "vier", 3));
        public static UItemKleinStar KleinStarSphere = (UItemKleinStar)AddItem(new UItemKleinStar("Klein Star Sphere", "sphere", 4));
        public static UItemKleinStar KleinStarOmega = (UItemKleinStar)AddItem(new UItemKleinStar("Klein Star Omega", "omega", 5));

        /// <summary>
        /// The dyes pass 0 to 15 as their last argument, with no value repeated.
        /// </summary>
        public static UItemDye BlackDye = (UItemDye)AddItem(new UItemDye("Black Dye", "black", 0));
        public static UItemDye RedDye = (UItemDye)AddItem(new UItemDye("Red Dye", "red", 1));
        public static UItemDye GreenDye = (UItemDye)AddItem(new UItemDye("Green Dye", "green", 2));
        public static UItemDye BrownDye = (UItemDye)AddItem(new UItemDye("Brown Dye", "brown", 3));
        public static UItemDye BlueDye = (UItemDye)AddItem(new UItemDye("Blue Dye", "blue", 4));
        public static UItemDye PurpleDye = (UItemDye)AddItem(new UItemDye("Purple Dye", "purpleDye", 5));
        public static UItemDye CyanDye = (UItemDye)AddItem(new UItemDye("Cyan Dye", "cyanDye", 6));
        public static UItemDye SilverDye = (UItemDye)AddItem(new UItemDye("Silver Dye", "silverDye", 7));
        public static UItemDye GrayDye = (UItemDye)AddItem(new UItemDye("Gray Dye", "grayDye", 8));
        public static UItemDye PinkDye = (UItemDye)AddItem(new UItemDye("Pink Dye", "pinkDye", 9));
        public static UItemDye LimeDye = (UItemDye)AddItem(new UItemDye("Lime Dye", "limeDye", 10));
        public static UItemDye YellowDye = (UItemDye)AddItem(new UItemDye("Yellow Dye", "yellow", 11));
        public static UItemDye LightBlueDye = (UItemDye)AddItem(new UItemDye("Light Blue Dye", "lightBlueDye", 12));
        public static UItemDye MagentaDye = (UItemDye)AddItem(new UItemDye("Magenta Dye", "magentaDye", 13));
        public static UItemDye OrangeDye = (UItemDye)AddItem(new UItemDye("Orange Dye", "orangeDye", 14));
        // White takes the last dye index, 15, so every dye has an index of its own.
        public static UItemDye WhiteDye = (UItemDye)AddItem(new UItemDye("White Dye", "white", 15));

        /// <summary>
        /// Plan is registered last. After 3 resources, the tablet, 6 Klein stars and 16 dyes, it
        /// receives Index 26.
        /// </summary>
        public static UItemPlan Plan = (UItemPlan)AddItem(new UItemPlan());
        
        // Adds item to the database
        public static UItem AddItem(UItem item)
        {
            lock (Lock)
            {
                // The counter advances before the duplicate check, so a rejected item still uses
                // up an index and the next item skips one. An exception thrown here from a field
                // initializer surfaces as a TypeInitializationException on first use of UItems.
                item.Index = _nextIndex++;

                if (ItemList.ContainsKey(item.Id))
                    throw new Exception("Item '" + item.Name + "' is already added!");
                ItemList.Add(item.Id, item);
                RawItemList.Add(item);
                // Going through the property rather than _dirty also clears the player's stack
                // cache.
                Dirty = true;

                return item;
            }
        }

        // Finds item from the database via an id
        public static UItem FindItem(uint id)
        {
            lock (Lock)
            {
                // The uint id widens to the ulong key. Returns null when no item has that Id.
                return ItemList.TryGetValue(id, out UItem item) ? item : null;
            }
        }

        // Checks if the database has an id
        public static bool HasItem(uint id)
        {
            lock (Lock)
                return ItemList.ContainsKey(id);
        }

        // Statics
        public static void RegisterTextures(IGame game)
        {
            lock (Lock)
            {
                // Only the first call registers textures; later calls return at once.
                if (_texturesRegistered)
                    return;
                // The flag is set before the loop, so if an item's RegisterTextures throws, later
                // calls will not retry.
                _texturesRegistered = true;

                foreach (var item in RawItemList.Content)
                    item.RegisterTextures(game);
            }
        }
        
        /// <summary>
        /// Matches exactly and case-sensitively. Any other text, such as "rare" or null, maps to
        /// Common.
        /// </summary>
        public static UItemClass StringToItemClass(string str)
        {
            switch (str)
            {
                case "Common": return UItemClass.Common;
                case "Uncommon": return UItemClass.Uncommon;
                case "Essential": return UItemClass.Essential;
                case "Rare": return UItemClass.Rare;
                case "Legendary": return UItemClass.Legendary;
                default: return UItemClass.Common;
            }
        }
        
        /// <summary>
        /// Reverse of the overload above. Values outside the five named classes become "Common", so
        /// only those five round-trip through both methods.
        /// </summary>
        public static string StringToItemClass(UItemClass cls)
        {
            switch (cls)
            {
                case UItemClass.Common: return "Common";
                case UItemClass.Uncommon: return "Uncommon";
                case UItemClass.Essential: return "Essential";
                case UItemClass.Rare: return "Rare";
                case UItemClass.Legendary: return "Legendary";
                default: return "Common";
            }
        }
        
    }
}
