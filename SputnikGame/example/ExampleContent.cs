using Sputnik.LGenerics;
using SputnikGame;
using SputnikGame.LInventorySystem;
using SputnikGame.LInventorySystem.LCrafting;
using SputnikGame.LInventorySystem.LCrafting.LFurnace;
using SputnikGame.LInventorySystem.LEmc;
using SputnikGame.LInventorySystem.LItemGenerator;
using SputnikGame.LInventorySystem.LItemGenerator.Enums;
using SputnikGame.LInventorySystem.LItemGenerator.Structs;
using SputnikGame.LInventorySystem.LItems;
using SputnikGame.LRpgCore.LRaces;
using SputnikGame.LRpgCore.LSpells;
using SputnikGame.LWorld.LBlocks;
using SputnikGame.LWorld.LEntities;

namespace SputnikGameExample
{
    /// <summary>
    /// The game data a host brings: its own items, recipes, smelting, EMC values, the item
    /// generator's base items and affixes, a block, a kind of creature and a race. The library's
    /// registries are process-wide, so this runs once however often it is called.
    /// </summary>
    public static class ExampleContent
    {
        private static readonly object Lock = new object();
        private static bool _done;

        public static UItemResource Stick;
        public static UItemResource IronOre;
        public static UItemResource IronIngot;
        public static UItemResource Torch;
        public static UItemResource SteelIngot;

        public static UShapedRecipe TorchRecipe;
        public static UShapelessRecipe SteelRecipe;

        /// <summary>
        /// The effect the affixes add: bonus damage in percent.
        /// </summary>
        public static UItemEffectType EnhancedDamage;

        public static UItemData Gold;
        public static UItemData ShortSword;
        public static UItemPowerData Sharp;
        public static UItemPowerData Slaying;

        public static UBlock Stone;
        public static URaceBase Dwarf;

        public static void Register()
        {
            lock (Lock)
            {
                if (_done)
                    return;
                _done = true;

                RegisterItems();
                RegisterRecipes();
                RegisterEmc();
                RegisterItemGenerator();
                RegisterWorldAndRaces();
            }
        }

        private static void RegisterItems()
        {
            Stick = (UItemResource)UItems.AddItem(new UItemResource("Stick", "stick"));
            IronOre = (UItemResource)UItems.AddItem(new UItemResource("Iron Ore", "ironOre"));
            IronIngot = (UItemResource)UItems.AddItem(new UItemResource("Iron Ingot", "ironIngot"));
            Torch = (UItemResource)UItems.AddItem(new UItemResource("Torch", "torch"));
            SteelIngot = (UItemResource)UItems.AddItem(new UItemResource("Steel Ingot", "steelIngot"));
        }

        private static void RegisterRecipes()
        {
            // Four torches from a coal above a stick, anywhere in the grid.
            TorchRecipe = UCraftingManager.CraftingMan.AddRecipe(new UItemStack(Torch, 4),
                "C",
                "S",
                'C', UItems.Coal,
                'S', Stick);

            // Steel from an iron ingot and a coal, in any two cells.
            SteelRecipe = UCraftingManager.CraftingMan.AddShapelessRecipe(new UItemStack(SteelIngot), IronIngot, UItems.Coal);

            UFurnaceRecipes.Smelting().AddSmelting(new UItemStack(IronOre), new UItemStack(IronIngot));
        }

        private static void RegisterEmc()
        {
            UEmcRegistry.InitDefaults();
            UEmcRegistry.Emc.AddEmc(UItems.Coal, 128);
            UEmcRegistry.Emc.AddEmc(Stick, 4);
            UEmcRegistry.Emc.AddEmc(IronOre, 192);
            UEmcRegistry.Emc.AddEmc(IronIngot, 256);
            UEmcRegistry.Emc.AddEmc(UItems.KleinStarEin, 1024);
        }

        private static void RegisterItemGenerator()
        {
            EnhancedDamage = UItemEffectType.NextId;

            Gold = UItemDatabase.AddItem(new UItemData("gold", 0, UItemClass.Gold, UItemEquipType.Unequipable, UItemRealType.Gold, UItemType.Gold,
                "Gold", 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, new UItemSpecialEffect[0], UItemMiscId.Invalid, USpellId.Invalid, false, 1, 1));
            ShortSword = UItemDatabase.AddItem(new UItemData("shortSword", 1, UItemClass.Weapon, UItemEquipType.OneHand, UItemRealType.Invalid, UItemType.Sword,
                "Short Sword", 0, 24, 2, 6, 0, 0, 18, 0, 0, 0, 0, 0, new UItemSpecialEffect[0], UItemMiscId.Invalid, USpellId.Invalid, false, 120, 120));

            // One prefix and one suffix for every weapon: each adds 10 to 30 percent damage.
            Sharp = UItemDatabase.AddPrefix(new UItemPowerData("sharp", "Sharp", UItemPowerType.Prefix, EnhancedDamage,
                new UItemPowerValue(10, 30), -1, -1, UItemAffixType.Weapon, 0, 1, 0, 10, 30, 2, false));
            Slaying = UItemDatabase.AddSuffix(new UItemPowerData("slaying", "Slaying", UItemPowerType.Suffix, EnhancedDamage,
                new UItemPowerValue(10, 30), -1, -1, UItemAffixType.Weapon, 0, 1, 0, 10, 30, 2, false));

            // The library asks the host what each effect does; this one adds its value to the
            // item's bonus damage.
            UItemPowerHandler.OnGetBonusDamage += (UItemMeta item, ref int value) =>
            {
                foreach (UItemPower power in item.Powers.GetPowers(EnhancedDamage))
                {
                    value += power.Add;
                }
            };
        }

        private static void RegisterWorldAndRaces()
        {
            Stone = UBlocks.AddBlock(new UBlock("Stone", "stone"));
            UEntities.AddEntity(new ExampleSheep(), typeof(ExampleSheep));

            // Base strength, chi, dexterity, constitution, arcane, charisma and chance to block,
            // then the most each attribute can be raised to.
            Dwarf = URaceDatabase.AddRace(new URaceBase("dwarf", "Dwarf", "Dwarves",
                30, 10, 20, 25, 5, 15, 10,
                60, 30, 40, 50, 20, 30));
        }
    }
}
