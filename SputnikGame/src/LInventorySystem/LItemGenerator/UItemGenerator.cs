/*
 * Builds and rebuilds inventory items from the item, unique-item, affix and spell databases, using
 * one shared seeded random generator. The entry points first choose a base item id. They filter
 * database entries by drop flag, level and type, then make a weighted pick. SetupAllItems or a
 * town-specific path then reseeds the generator, copies the base attributes through GetItemAttrs,
 * and may apply a unique template or random prefix and suffix powers through GetItemBonus. The
 * seed and a packed CreateInfo integer (level in the low 7 bits, source and tier in flag bits) are
 * stored on the item, so the Recreate methods can replay the same draws and rebuild it. Finished
 * items are passed to OnSetupItem subscribers, and LootLevel, GoldGenValue and Stats are read
 * during generation.
 */
using System;
using System.Linq;
using Sputnik.LGenerics;
using Sputnik.LInterfaces;
using Sputnik.LMath;
using Sputnik.LUtils;
using SputnikGame.LInventorySystem.LItemGenerator.Enums;
using SputnikGame.LInventorySystem.LItemGenerator.Structs;
using SputnikGame.LRpgCore;
using SputnikGame.LRpgCore.LSpells;
using SputnikGame.LRpgCore.LSpells.Structs;

namespace SputnikGame.LInventorySystem.LItemGenerator {
    /// <summary>
    /// IsDisposed is its only disposal state; Dispose sets it and releases nothing, and none of the
    /// generation methods below check it.
    /// </summary>
    public class UItemGenerator : IUDisposable {
        public delegate void HandleSetupItem(UItemMeta itm);

        /// <summary>
        /// Raised through SetupItem as the last step of most spawn and recreate paths.
        /// SpawnPremiumItem(int, uint) returns without raising it, and RecreateTownItem raises
        /// nothing when no source bit matches.
        /// </summary>
        public event HandleSetupItem OnSetupItem;

        /// <summary>
        /// Default level source: gold amounts scale with it, the RndUItem, RndAllItems and
        /// RndTypeItems pools admit MinMLvl up to twice it, and the Create methods build at level 2
        /// * LootLevel.
        /// </summary>
        public int LootLevel;
        /// <summary>
        /// Selects the gold formula in GetItemAttrs: 1 uses LootLevel, 2 adds 16 to it, 3 or more
        /// adds 32, and 4 or more adds a further eighth. Other values such as 0 give zero gold, and
        /// ExtraGold then adds nothing.
        /// </summary>
        public int GoldGenValue;
        /// <summary>
        /// Read for the ExtraGold percentage on gold and for CheckRequirements on premium items;
        /// AssignStats swaps the reference.
        /// </summary>
        public URpgStats Stats;
        /// <summary>
        /// Shared by every method. Seeded paths call SetRndSeed first, so the draws that follow
        /// depend only on the seed, and the Recreate methods rely on that to get the same item
        /// back.
        /// </summary>
        public URng Rng;
        public readonly object Lock;

        /// <summary>
        /// Retry cap: the loops increment their counter before testing it, so they run at most 999
        /// attempts and then return null.
        /// </summary>
        private const int MAX_LOOP = 1000;

        public bool IsDisposed { get; set; }

        public UItemGenerator() {
            IsDisposed = false;
            LootLevel = 0;
            GoldGenValue = 1;
            Stats = new URpgStats();
            Lock = new object();
            Rng = new URng();
        }

        /// <summary>
        /// Gathers the spells whose BookLvl is set and at or below lvl, picks one with Rng.Item,
        /// and overwrites the names, spell and MinArc. It adds the spell's BookCost to both values.
        /// With no eligible spell it uses the entry for UGameConstants.DefaultSpell instead.
        /// </summary>
        private void GetBookSpell(UItemMeta itm, int lvl) {
            USafeList<USpellData> lst = new USafeList<USpellData>();
            foreach (USpellData e in USpellDatabase.Spells.Values) {
                if (e.Spell.IsInvalid || e.BookLvl == -1 || lvl < e.BookLvl) continue;
                lst.Add(e);
            }

            USpellData p = lst.Count > 0 ? Rng.Item(lst) : USpellDatabase.Spells.Values.FirstOrDefault(c => c.Spell == UGameConstants.DefaultSpell);
            itm.BaseName = p.SpellName;
            itm.FullName = p.SpellName;
            itm.Spell = p.Spell;
            itm.MinArc = p.MinArc;
            itm.BaseValue += p.BookCost;
            itm.FullValue += p.BookCost;
            itm.RealType = UItemRealType.Book;
        }

        /// <summary>
        /// Smith pool filter: excludes misc, gold, staff, ring, amulet and diadem types.
        /// </summary>
        private bool SmithItemOk(UItemData item) {
            return item.Type != UItemType.Misc &&
                   item.Type != UItemType.Gold &&
                   item.Type != UItemType.Staff &&
                   item.Type != UItemType.Ring &&
                   item.Type != UItemType.Amulet &&
                   item.Type != UItemType.Diadem;
        }

        /// <summary>
        /// Looser than SmithItemOk: rings, amulets and diadems pass, and only misc, gold and staff
        /// are excluded. It is shared by the premium and boy pools.
        /// </summary>
        private bool PremiumItemOk(UItemData item) {
            UItemType type = item.Type;
            return type != UItemType.Misc && type != UItemType.Gold && type != UItemType.Staff;
        }

        /// <summary>
        /// Only misc items can pass, and only plain or targeted scrolls whose spell is in
        /// HealerSpells. The BannedHealerSpells check runs last and overrides a match.
        /// </summary>
        private bool HealerItemOk(UItemData item) {
            bool ok = false;
            if (item.Type == UItemType.Gold) {
                return false;
            }

            if (item.Type != UItemType.Misc) {
                return false;
            }

            if (item.MiscId == UItemMiscId.Scroll && UGameConstants.HealerSpells.Contains(item.SpellId)) {
                ok = true;
            }

            if (item.MiscId == UItemMiscId.ScrollTarget && UGameConstants.HealerSpells.Contains(item.SpellId)) {
                ok = true;
            }

            if (UGameConstants.BannedHealerSpells.Contains(item.SpellId)) {
                ok = false;
            }

            return ok;
        }

        /// <summary>
        /// Starts by accepting any misc or staff item, then also accepts scrolls of WitchSpells
        /// whatever their type. It finally rejects anything whose spell is in BannedWitchSpells,
        /// including an otherwise accepted staff or misc item.
        /// </summary>
        private bool WitchItemOk(UItemData item) {
            bool ok = item.Type == UItemType.Misc || item.Type == UItemType.Staff;
            if (item.MiscId == UItemMiscId.Scroll && UGameConstants.WitchSpells.Contains(item.SpellId)) {
                ok = true;
            }

            if (item.MiscId == UItemMiscId.ScrollTarget && UGameConstants.WitchSpells.Contains(item.SpellId)) {
                ok = true;
            }

            if (UGameConstants.BannedWitchSpells.Contains(item.SpellId)) {
                ok = false;
            }

            return ok;
        }

        /// <summary>
        /// Weighted pick of a droppable premium-eligible item with a valid EquipType and MinMLvl in
        /// [minLvl, maxLvl]. It returns 0 for an empty pool, and the callers read 0 as no item.
        /// </summary>
        private uint RndPremiumItem(int minLvl, int maxLvl) {
            USafeList<UItemData> lst = new USafeList<UItemData>();
            foreach (UItemData item in UItemDatabase.Items.Values) {
                if (item.EquipType == UItemEquipType.Invalid || !item.CanDrop || !PremiumItemOk(item) || item.MinMLvl < minLvl || item.MinMLvl > maxLvl) continue;
                lst.Add(item);
            }
            if (lst.Count <= 0) {
                return 0;
            }

            return Rng.ItemWeighted(lst.Content).Id;
        }

        /// <summary>
        /// Same pool rule as RndPremiumItem but with no lower bound: any MinMLvl up to lvl
        /// qualifies.
        /// </summary>
        private uint RndBoyItem(int lvl) {
            USafeList<UItemData> lst = new USafeList<UItemData>();
            foreach (UItemData item in UItemDatabase.Items.Values) {
                if (item.EquipType == UItemEquipType.Invalid || !item.CanDrop || !PremiumItemOk(item) || lvl < item.MinMLvl) continue;
                lst.Add(item);
            }

            if (lst.Count <= 0) {
                return 0;
            }

            return Rng.ItemWeighted(lst.Content).Id;
        }

        /// <summary>
        /// Weighted pick from droppable items passing SmithItemOk with MinMLvl at or below lvl. It
        /// returns 0 for an empty pool, and RecreateSmithItem then keeps the stored id.
        /// </summary>
        private uint RndSmithItem(int lvl) {
            USafeList<UItemData> lst = new USafeList<UItemData>();
            foreach (UItemData item in UItemDatabase.Items.Values) {
                if (item.EquipType == UItemEquipType.Invalid || !item.CanDrop || !SmithItemOk(item) || lvl < item.MinMLvl) continue;
                lst.Add(item);
            }

            if (lst.Count <= 0) {
                return 0;
            }

            return Rng.ItemWeighted(lst.Content).Id;
        }

        /// <summary>
        /// Weighted pick from droppable items passing WitchItemOk with MinMLvl at or below lvl, or
        /// 0 when none do.
        /// </summary>
        private uint RndWitchItem(int lvl) {
            USafeList<UItemData> lst = new USafeList<UItemData>();
            foreach (UItemData item in UItemDatabase.Items.Values) {
                if (item.EquipType == UItemEquipType.Invalid || !item.CanDrop || !WitchItemOk(item) || lvl < item.MinMLvl) continue;
                lst.Add(item);
            }

            if (lst.Count <= 0) {
                return 0;
            }

            return Rng.ItemWeighted(lst.Content).Id;
        }

        /// <summary>
        /// Weighted pick from the healer scroll pool with MinMLvl at or below lvl, or 0 when none
        /// qualify.
        /// </summary>
        private uint RndHealerItem(int lvl) {
            USafeList<UItemData> lst = new USafeList<UItemData>();
            foreach (UItemData item in UItemDatabase.Items.Values) {
                if (item.EquipType == UItemEquipType.Invalid || !item.CanDrop || !HealerItemOk(item) || lvl < item.MinMLvl) continue;
                lst.Add(item);
            }

            if (lst.Count <= 0) {
                return 0;
            }

            return Rng.ItemWeighted(lst.Content).Id;
        }

        /// <summary>
        /// Normal drop roll. A nonzero mTreasure returns at once with true, which SpawnLoot reads
        /// as a unique id. Otherwise the first roll above 40 gives no item and the second roll
        /// above 25 gives the gold id. Only calls passing both rolls reach a weighted pick of any
        /// droppable item with MinMLvl at or below mLevel.
        /// </summary>
        private (bool, uint) RndItem(int mLevel, uint mTreasure = 0) {
            if (mTreasure != 0) {
                return (true, mTreasure);
            }

            if (Rng.Int(100) > 40) {
                return (false, 0);
            }

            if (Rng.Int(100) > 25) {
                return (false, UGameConstants.GoldItemId);
            }

            USafeList<UItemData> lst = new USafeList<UItemData>();
            foreach (UItemData e in UItemDatabase.Items.Values) {
                if (e.EquipType == UItemEquipType.Invalid || !e.CanDrop || mLevel < e.MinMLvl) continue;
                lst.Add(e);
            }

            uint id = lst.Count > 0 ? Rng.ItemWeighted(lst.Content).Id : 0;
            return (false, id);
        }

        /// <summary>
        /// Pool for good drops. A treasure id is passed straight back as unique only when a level
        /// is also given. The level bound is mLevel, or twice LootLevel when mLevel is -1. Misc and
        /// gold types are then dropped, but books are re-admitted afterwards, even above the level
        /// bound.
        /// </summary>
        private (bool, uint) RndUItem(int mLevel = -1, uint mTreasure = 0) {
            if (mLevel != -1 && mTreasure != 0) {
                return (true, mTreasure);
            }

            USafeList<UItemData> lst = new USafeList<UItemData>();
            foreach (UItemData e in UItemDatabase.Items.Values) {
                if (e.EquipType == UItemEquipType.Invalid || !e.CanDrop) continue;
                bool ok = true;
                if (mLevel != -1) {
                    if (mLevel < e.MinMLvl) {
                        ok = false;
                    }
                }
                else {
                    if (2 * LootLevel < e.MinMLvl) {
                        ok = false;
                    }
                }

                if (e.Type == UItemType.Misc) {
                    ok = false;
                }

                if (e.Type == UItemType.Gold) {
                    ok = false;
                }

                if (e.MiscId == UItemMiscId.Book) {
                    ok = true;
                }

                if (ok) {
                    lst.Add(e);
                }
            }

            uint id = lst.Count > 0 ? Rng.ItemWeighted(lst.Content).Id : 0;
            return (false, id);
        }

        /// <summary>
        /// A roll above 25 returns 0. Otherwise it makes a weighted pick of any droppable item with
        /// MinMLvl up to 2 * LootLevel, and CreateRndItem turns a 0 into gold.
        /// </summary>
        private uint RndAllItems() {
            if (Rng.Int(100) > 25) {
                return 0;
            }

            USafeList<UItemData> lst = new USafeList<UItemData>();
            foreach (UItemData e in UItemDatabase.Items.Values) {
                if (e.EquipType == UItemEquipType.Invalid || !e.CanDrop || 2 * LootLevel < e.MinMLvl) continue;
                lst.Add(e);
            }

            return lst.Count > 0 ? Rng.ItemWeighted(lst.Content).Id : 0;
        }

        /// <summary>
        /// Weighted pick restricted to one UItemType and, unless misc is Invalid, one MiscId, with
        /// MinMLvl at most LootLevel &lt;&lt; 1 (twice LootLevel).
        /// </summary>
        private uint RndTypeItems(UItemType type, UItemMiscId misc) {
            USafeList<UItemData> lst = new USafeList<UItemData>();
            foreach (UItemData e in UItemDatabase.Items.Values) {
                if (e.EquipType == UItemEquipType.Invalid || !e.CanDrop) continue;
                bool ok = true;
                if (LootLevel << 1 < e.MinMLvl) {
                    ok = false;
                }

                if (e.Type != type) {
                    ok = false;
                }

                if (misc != UItemMiscId.Invalid && e.MiscId != misc) {
                    ok = false;
                }

                if (ok) {
                    lst.Add(e);
                }
            }

            return lst.Count > 0 ? Rng.ItemWeighted(lst.Content).Id : 0;
        }

        /// <summary>
        /// Weighted pick among unique templates whose BaseId exists in the item database, or 0 when
        /// none do.
        /// </summary>
        private uint RndUniqueItem() {
            USafeList<UUniqueItemData> lst = new USafeList<UUniqueItemData>();
            foreach (UUniqueItemData item in UItemDatabase.UniqueItems.Values) {
                if (!UItemDatabase.Items.ContainsKey(item.BaseId)) continue;
                lst.Add(item);
            }

            return lst.Count > 0 ? Rng.ItemWeighted(lst.Content).Id : 0;
        }

        /// <summary>
        /// Applies a unique template over the base attributes GetItemAttrs already set. Each
        /// template power is saved as a prefix with minVal and maxVal both 0, so ResolvePowerValue
        /// always stores 0 as the power value. The roll within the template's values goes to
        /// UItemPowerHandler.SetupItemPower as rndVal. The template's name and value replace the
        /// current ones, and bit 4096 marks the result as unique.
        /// </summary>
        private void GetUniqueItem(UItemMeta i, uint uid) {
            UUniqueItemData uitem = UItemDatabase.UniqueItems[uid];
            foreach (UUniqueItemPowerData uitemPower in uitem.Powers) {
                SaveItemPower(i, 0, UItemPowerType.Prefix, uitemPower.Power, uitemPower.Values, 0, 0, 1);
            }

            i.FullName = uitem.Name;
            i.FullValue = uitem.Value;
            if (i.MiscId == UItemMiscId.Unique) {
                i.Seed = (int)uid;
            }

            i.UniqueId = uid;
            i.Quality = UItemQuality.Unique;
            i.CreateInfo |= 4096;
        }

        /// <summary>
        /// Rolls against upper first, and a roll above upper means no unique. Otherwise it picks a
        /// weighted template whose BaseId matches the item and whose MinLvl is at or below lvl.
        /// Callers pass 15 for unique monster drops and 1 elsewhere, so the first passes far more
        /// rolls.
        /// </summary>
        private (bool, uint) CheckUnique(UItemMeta i, int lvl, int upper, bool recreate) {
            if (Rng.Int(100) > upper) {
                return (false, 0);
            }

            USafeList<UUniqueItemData> lst = new USafeList<UUniqueItemData>();
            foreach (UUniqueItemData item in UItemDatabase.UniqueItems.Values) {
                if (item.BaseId != i.ItemId || lvl < item.MinLvl) continue;
                lst.Add(item);
            }

            if (lst.Count <= 0) {
                return (false, 0);
            }

            uint uid = lst.Count > 0 ? Rng.ItemWeighted(lst.Content).Id : 0;
            return (true, uid);
        }

        /// <summary>
        /// Core seeded builder that RecreateItem replays. It reseeds, sets base attributes, packs
        /// the level and flags into CreateInfo, then decides between a unique template and random
        /// bonuses before durability and the event. Every draw after SetRndSeed must keep its
        /// order, or a stored seed would rebuild a different item.
        /// </summary>
        private void SetupAllItems(UItemMeta ii, uint id, int seed, int lvl, int upper, int onlyGood, bool recreate, bool pregen) {
            ii.Seed = seed;
            Rng.SetRndSeed(seed);
            // Attributes get half the level: a build at 2 * LootLevel with LootLevel 10 passes 10,
            // so a book picks among spells with BookLvl up to 10.
            GetItemAttrs(ii, id, lvl >> 1);
            // The low 7 bits hold lvl because RecreateItem reads it back as createInfo & 127. lvl
            // must stay below 128 to survive the round trip, since bit 128 sends RecreateItem to
            // RecreateTownItem.
            ii.CreateInfo = lvl;
            // Assignment rather than OR: pregen replaces the plain level with level plus bit
            // 262144.
            if (pregen) {
                ii.CreateInfo = lvl | 262144;
            }

            // Tiers 1, 2 and 3 each get their own bit (256, 524288, 1048576), so RecreateItem can
            // restore onlyGood.
            if (onlyGood == 1) {
                ii.CreateInfo |= 256;
            }

            if (onlyGood == 2) {
                ii.CreateInfo |= 524288;
            }

            if (onlyGood == 3) {
                ii.CreateInfo |= 1048576;
            }

            // Only the two upper values that callers use are stored, 15 as bit 1024 and 1 as bit
            // 2048; any other value is rebuilt as 0.
            if (upper == 15) {
                ii.CreateInfo |= 1024;
            }
            else if (upper == 1) {
                ii.CreateInfo |= 2048;
            }

            // A non-unique item gets a bonus only once baseLvl is set. That happens through the
            // level roll, by being a staff, ring, amulet or diadem, by a positive onlyGood, or by
            // upper 15.
            if (ii.MiscId != UItemMiscId.Unique) {
                int baseLvl = -1;
                // The || short-circuits, so the second draw happens only when the first roll
                // exceeds 10. How many draws are used here is part of the replayed sequence.
                if (Rng.Int(100) <= 10 || Rng.Int(100) <= lvl) {
                    baseLvl = lvl;
                }

                if (baseLvl == -1 && ii.MiscId == UItemMiscId.Staff) {
                    baseLvl = lvl;
                }

                if (baseLvl == -1 && ii.MiscId == UItemMiscId.Ring) {
                    baseLvl = lvl;
                }

                if (baseLvl == -1 && ii.MiscId == UItemMiscId.Amulet) {
                    baseLvl = lvl;
                }

                if (baseLvl == -1 && ii.MiscId == UItemMiscId.Diadem) {
                    baseLvl = lvl;
                }

                if (onlyGood > 0) {
                    baseLvl = lvl;
                }

                // Overrides the earlier choices: lvl 20 becomes baseLvl 24, so GetItemBonus later
                // receives 12 and 24.
                if (upper == 15) {
                    baseLvl = lvl + 4;
                }

                // CheckUnique draws its roll before any bonus draws. Only when it fails does
                // GetItemBonus run, with minLvl baseLvl >> 1 and maxLvl baseLvl.
                if (baseLvl != -1) {
                    (bool ok, uint uid) = CheckUnique(ii, baseLvl, upper, recreate);
                    if (!ok) {
                        GetItemBonus(ii, id, baseLvl >> 1, baseLvl, onlyGood);
                    }
                    else {
                        GetUniqueItem(ii, uid);
                        ii.CreateInfo |= 4096;
                    }
                }

                // A unique keeps the template's state; every other item has its durability
                // randomized, including one that got no bonus.
                if (ii.Quality != UItemQuality.Unique) {
                    ii.RandomizeDurability();
                }
            }
            else if (ii.EquipType != UItemEquipType.Unequipable) {
                (bool ok, uint uid) = CheckUnique(ii, 0, upper, recreate);
                // Equippable items whose MiscId is Unique skip bonuses and try CheckUnique at
                // level 0. Only templates with MinLvl 0 or lower can match there.
                if (ok) {
                    GetUniqueItem(ii, uid);
                }
            }

            SetupItem(ii);
        }

        /// <summary>
        /// Seeded builder for items drawn from UsefulItems. CreateInfo is lvl + 512, and
        /// RecreateItem reads the level with &amp; 127, so lvl has to stay below 128.
        /// </summary>
        private void SetupAllUseful(UItemMeta i, int seed, int lvl) {
            i.Seed = seed;
            Rng.SetRndSeed(seed);
            // The pick comes after the reseed, so the item id itself is rebuilt from the seed.
            uint id = Rng.Item(UGameConstants.UsefulItems);
            GetItemAttrs(i, id, lvl);
            i.CreateInfo = lvl + 512;
            SetupItem(i);
        }

        private void SetupItem(UItemMeta itm) {
            if (OnSetupItem != null) OnSetupItem(itm);
        }

        public void Dispose() {
            if (IsDisposed) {
                return;
            }

            IsDisposed = true;
        }

        public void AssignStats(URpgStats stats) {
            Stats = stats;
        }

        /// <summary>
        /// minVal 3 and maxVal 7 draw IntInclusive(4) and add 3.
        /// </summary>
        public int ResolveMinMax(int minVal, int maxVal) {
            return Rng.IntInclusive(maxVal - minVal) + minVal;
        }

        /// <summary>
        /// Maps pv linearly from [param1, param2] onto [min, max] through an integer percentage,
        /// truncating twice. pv 5 in 0..10 mapped onto 10..30 gives 100*5/10 = 50, then 20*50/100 =
        /// 10, so 20. Equal ends on either range return min, which also keeps param2 - param1 from
        /// being zero in the division.
        /// </summary>
        public int ResolvePowerValue(int pv, int param1, int param2, int min, int max) {
            if (param1 == param2) {
                return min;
            }

            if (min == max) {
                return min;
            }

            return min + ((max - min) * (100 * (pv - param1) / (param2 - param1)) / 100);
        }

        /// <summary>
        /// Rerolls with fresh seeds until FullValue falls within
        /// SmithMinPremiumValue..SmithMaxPremiumValue, or returns null at the retry cap. Each
        /// attempt takes a new seed and reseeds with it, so the stored Seed replays the accepted
        /// attempt through RecreatePremiumItem, which makes the same draws.
        /// </summary>
        public UItemMeta SpawnPremiumItem(int lvl) {
            int pLow = UGameConstants.SmithMinPremiumValue;
            int pHigh = UGameConstants.SmithMaxPremiumValue;
            UItemMeta itm = new UItemMeta();
            int max = 0;
            do {
                max++;
                if (max >= MAX_LOOP) {
                    return null;
                }

                itm.Seed = Rng.GetRndSeed();
                Rng.SetRndSeed(itm.Seed);
                // MinMLvl may range from lvl >> 2 to lvl: lvl 20 admits 5..20.
                uint id = RndPremiumItem(lvl >> 2, lvl);
                if (id == 0) {
                    continue;
                }

                GetItemAttrs(itm, id, lvl);
                GetItemBonus(itm, id, lvl >> 1, lvl, 1);
            } while (itm.FullValue < pLow || itm.FullValue > pHigh);

            // Bit 16384 is the flag RecreateTownItem checks to dispatch to RecreatePremiumItem.
            itm.CreateInfo = lvl | 16384;
            itm.Identified = true;
            // StatFlag records whether the current Stats meet the item's requirements.
            itm.StatFlag = itm.CheckRequirements(Stats);
            SetupItem(itm);
            return itm;
        }

        /// <summary>
        /// Same reroll loop for a fixed base id, so only the seeded armor roll and bonus vary
        /// between attempts. An id missing from the database falls back to the gold template, which
        /// gets no bonus.
        /// </summary>
        public UItemMeta SpawnPremiumItem(int lvl, uint id) {
            int pLow = UGameConstants.SmithMinPremiumValue;
            int pHigh = UGameConstants.SmithMaxPremiumValue;
            UItemMeta itm = new UItemMeta();
            int max = 0;
            do {
                max++;
                if (max >= MAX_LOOP) {
                    return null;
                }

                itm.Seed = Rng.GetRndSeed();
                Rng.SetRndSeed(itm.Seed);
                GetItemAttrs(itm, id, lvl);
                GetItemBonus(itm, id, lvl >> 1, lvl, 1);
            } while (itm.FullValue < pLow || itm.FullValue > pHigh);

            itm.CreateInfo = lvl | 16384;
            itm.Identified = true;
            itm.StatFlag = itm.CheckRequirements(Stats);
            return itm;
        }

        /// <summary>
        /// Not seeded: base attributes use LootLevel and the generator's current state, then the
        /// template overrides name, value and powers.
        /// </summary>
        public UItemMeta SpawnUniqueItem() {
            uint uid = RndUniqueItem();
            if (uid == 0) {
                return null;
            }

            uint id = UItemDatabase.UniqueItems[uid].BaseId;
            UItemMeta itm = new UItemMeta();
            GetItemAttrs(itm, id, LootLevel);
            GetUniqueItem(itm, uid);
            SetupItem(itm);
            return itm;
        }

        /// <summary>
        /// uid must exist in UniqueItems; CreateUniqueItem checks the key first and returns null
        /// instead.
        /// </summary>
        public UItemMeta SpawnUniqueItem(uint uid) {
            uint id = UItemDatabase.UniqueItems[uid].BaseId;
            UItemMeta itm = new UItemMeta();
            GetItemAttrs(itm, id, LootLevel);
            GetUniqueItem(itm, uid);
            SetupItem(itm);
            return itm;
        }

        /// <summary>
        /// Monster drop entry. Unique monsters or a treasure id go through RndUItem with onlyGood
        /// 1, and others go through RndItem with onlyGood 0. A true flag from either means the id
        /// is a unique template id, which is spawned directly. Otherwise an id not found in Items,
        /// such as the 0 used for no drop, returns null.
        /// </summary>
        public UItemMeta SpawnLoot(bool mUnique, int mLevel, uint mTreasure) {
            int onlyGood;
            uint id;
            if (mUnique || mTreasure != 0) {
                (bool okd, uint id_t) = RndUItem(mLevel, mTreasure);
                if (okd) {
                    return SpawnUniqueItem(id_t);
                }

                onlyGood = 1;
                id = id_t;
            }
            else {
                (bool ok, uint id_t) = RndItem(mLevel, mTreasure);
                if (ok) {
                    return SpawnUniqueItem(id_t);
                }

                onlyGood = 0;
                id = id_t;
            }

            if (!UItemDatabase.Items.ContainsKey(id)) {
                return null;
            }

            UItemMeta itm = new UItemMeta();
            if (mUnique) {
                // The seed is taken from the generator and then set again inside SetupAllItems, so
                // the item's stored Seed alone rebuilds it.
                SetupAllItems(itm, id, Rng.GetRndSeed(), mLevel, 15, onlyGood, false, false);
            }
            else {
                SetupAllItems(itm, id, Rng.GetRndSeed(), mLevel, 1, onlyGood, false, false);
            }

            return itm;
        }

        /// <summary>
        /// GetItemAttrs with the gold id computes a LootLevel-based amount, drawing from the
        /// generator, and then value (0 by default) overwrites it.
        /// </summary>
        public UItemMeta SpawnStoreGold(int value = 0) {
            UItemMeta itm = new UItemMeta();
            GetItemAttrs(itm, UGameConstants.GoldItemId, 1);
            itm.StatFlag = true;
            itm.BaseValue = value;
            SetupItem(itm);
            return itm;
        }

        /// <summary>
        /// Plain base item with no bonus; the armor roll and any book spell still come from the
        /// unseeded generator.
        /// </summary>
        public UItemMeta SpawnBaseItem(uint id) {
            UItemMeta itm = new UItemMeta();
            GetItemAttrs(itm, id, LootLevel);
            SetupItem(itm);
            return itm;
        }

        public UItemMeta SpawnQuestItem(uint id) {
            UItemMeta itm = new UItemMeta();
            GetItemAttrs(itm, id, LootLevel);
            SetupItem(itm);
            return itm;
        }

        /// <summary>
        /// Reseeds, then redraws the base id from the smith pool at lvl, so the passed id matters
        /// only when that pool is empty. No bonus is applied. A change to the item database changes
        /// what a stored seed rebuilds.
        /// </summary>
        public void RecreateSmithItem(UItemMeta itm, uint id, int lvl, int seed) {
            Rng.SetRndSeed(seed);
            uint newID = RndSmithItem(lvl);
            if (newID == 0) {
                newID = id;
            }

            GetItemAttrs(itm, newID, lvl);
            itm.Seed = seed;
            itm.CreateInfo = lvl | 8192;
            itm.Identified = true;
            SetupItem(itm);
        }

        /// <summary>
        /// Dispatches on the stored CreateInfo. Id 0 or the gold id rebuilds gold with the stored
        /// amount, and non-positive createInfo assigns a plain base item. Bit 128 goes to
        /// RecreateTownItem and bit 512 to SetupAllUseful. Any other value is unpacked into
        /// SetupAllItems' arguments.
        /// </summary>
        public void RecreateItem(UItemMeta itm, uint id, int createInfo, int seed, int baseValue) {
            if (id == 0 || id == UGameConstants.GoldItemId) {
                itm.Assign();
                itm.Seed = seed;
                itm.CreateInfo = createInfo;
                itm.BaseValue = baseValue;
                itm.RealType = UItemRealType.Gold;
                SetupItem(itm);
                return;
            }

            // A non-positive createInfo means the item was never generated with flags, so it is
            // assigned by id and only given its seed.
            if (createInfo <= 0) {
                itm.Assign(id);
                itm.SetSeed(seed);
                SetupItem(itm);
                return;
            }

            if ((createInfo & 128) > 0) {
                RecreateTownItem(itm, id, createInfo, seed, baseValue);
                return;
            }

            if ((createInfo & 512) > 0) {
                SetupAllUseful(itm, seed, createInfo & 127);
                return;
            }

            int upper = 0;
            int onlyGood = 0;
            int recreate = 0;
            bool pregen = false;
            // Tested in this order so that if both upper bits are set, 1024 (upper 15) wins;
            // likewise the later onlyGood bits win over earlier ones.
            if ((createInfo & 2048) > 0) {
                upper = 1;
            }

            if ((createInfo & 1024) > 0) {
                upper = 15;
            }

            if ((createInfo & 256) > 0) {
                onlyGood = 1;
            }

            if ((createInfo & 524288) > 0) {
                onlyGood = 2;
            }

            if ((createInfo & 1048576) > 0) {
                onlyGood = 3;
            }

            // Bit 4096 is set by GetUniqueItem and SetupAllItems when a unique template was
            // applied.
            if ((createInfo & 4096) > 0) {
                recreate = 1;
            }

            if ((createInfo & 262144) > 0) {
                pregen = true;
            }

            // createInfo & 127 recovers the stored level: 262144 | 256 | 20 rebuilds level 20 with
            // pregen and onlyGood 1.
            SetupAllItems(itm, id, seed, createInfo & 127, upper, onlyGood, recreate > 0, pregen);
        }

        /// <summary>
        /// Makes the same draws, in the same order, as one attempt of SpawnPremiumItem(int): the
        /// same pool bounds, bonus levels and onlyGood 1, so the saved seed rebuilds the accepted
        /// attempt.
        /// </summary>
        public void RecreatePremiumItem(UItemMeta itm, uint id, int lvl, int seed) {
            Rng.SetRndSeed(seed);
            uint newId = RndPremiumItem(lvl >> 2, lvl);
            if (newId == 0) {
                newId = id;
            }

            GetItemAttrs(itm, newId, lvl);
            GetItemBonus(itm, newId, lvl >> 1, lvl, 1);
            itm.Seed = seed;
            itm.CreateInfo = lvl | 16384;
            itm.Identified = true;
            SetupItem(itm);
        }

        /// <summary>
        /// Uses the premium filter with no lower bound. Bonuses get minLvl lvl and maxLvl 2 * lvl:
        /// with lvl 10, an affix needs MinLvl at most 10 and MaxLvl at least 20 unless either is
        /// -1.
        /// </summary>
        public void RecreateBoyItem(UItemMeta itm, uint id, int lvl, int seed) {
            Rng.SetRndSeed(seed);
            uint newId = RndBoyItem(lvl);
            if (newId == 0) {
                newId = id;
            }

            GetItemAttrs(itm, newId, lvl);
            GetItemBonus(itm, newId, lvl, 2 * lvl, 1);
            itm.Seed = seed;
            itm.CreateInfo = lvl | 32768;
            itm.Identified = true;
            SetupItem(itm);
        }

        /// <summary>
        /// Ids in WitchItems are rebuilt as they are, without reseeding. Books keep their id and
        /// only reseed, so the spell pick replays. Any other id is looked up directly in Items,
        /// then redrawn from the witch pool. The result may get a bonus at double level when a roll
        /// of at most 5 hits or it is a staff.
        /// </summary>
        public void RecreateWitchItem(UItemMeta ii, uint id, int lvl, int seed) {
            if (UGameConstants.WitchItems.Contains(id)) {
                GetItemAttrs(ii, id, lvl);
            }
            else {
                if (UItemDatabase.Items[id].MiscId == UItemMiscId.Book) {
                    Rng.SetRndSeed(seed);
                    GetItemAttrs(ii, id, lvl);
                }
                else {
                    Rng.SetRndSeed(seed);
                    uint newId = RndWitchItem(lvl);
                    if (newId == 0) {
                        newId = id;
                    }

                    GetItemAttrs(ii, newId, lvl);
                    int baseLvl = -1;
                    if (Rng.Int(100) <= 5) {
                        // lvl 8 gives baseLvl 16, so GetItemBonus receives 8 and 16.
                        baseLvl = 2 * lvl;
                    }

                    if (baseLvl == -1 && ii.MiscId == UItemMiscId.Staff) {
                        baseLvl = 2 * lvl;
                    }

                    if (baseLvl != -1) {
                        GetItemBonus(ii, newId, baseLvl >> 1, baseLvl, 1);
                    }
                }
            }

            ii.Seed = seed;
            ii.CreateInfo = lvl | 65536;
            ii.Identified = true;
            SetupItem(ii);
        }

        /// <summary>
        /// Ids in HealerItems are rebuilt as they are, without reseeding. Others are redrawn from
        /// the healer scroll pool after reseeding, and no bonus is applied.
        /// </summary>
        public void RecreateHealerItem(UItemMeta itm, uint id, int lvl, int seed) {
            if (UGameConstants.HealerItems.Contains(id)) {
                GetItemAttrs(itm, id, lvl);
            }
            else {
                Rng.SetRndSeed(seed);
                uint newID = RndHealerItem(lvl);
                if (newID == 0) {
                    newID = id;
                }

                GetItemAttrs(itm, newID, lvl);
            }

            itm.Seed = seed;
            itm.CreateInfo = lvl | 131072;
            itm.Identified = true;
            SetupItem(itm);
        }

        /// <summary>
        /// Tests the source bits in a fixed order, smith 8192, premium 16384, boy 32768, witch
        /// 65536, healer 131072, and the first set bit wins. With none set the item is left
        /// untouched and no event fires.
        /// </summary>
        public void RecreateTownItem(UItemMeta itm, uint id, int createInfo, int seed, int baseValue) {
            if ((createInfo & 8192) > 0) {
                RecreateSmithItem(itm, id, createInfo & 127, seed);
                return;
            }

            if ((createInfo & 16384) > 0) {
                RecreatePremiumItem(itm, id, createInfo & 127, seed);
                return;
            }

            if ((createInfo & 32768) > 0) {
                RecreateBoyItem(itm, id, createInfo & 127, seed);
                return;
            }

            if ((createInfo & 65536) > 0) {
                RecreateWitchItem(itm, id, createInfo & 127, seed);
                return;
            }

            if ((createInfo & 131072) > 0) {
                RecreateHealerItem(itm, id, createInfo & 127, seed);
            }
        }

        /// <summary>
        /// A positive onlyGood draws from the good-drop pool at twice LootLevel; otherwise
        /// RndAllItems runs, and it often returns 0. Any 0 becomes gold, and the item is built at
        /// level 2 * LootLevel with upper 1.
        /// </summary>
        public UItemMeta CreateRndItem(int onlyGood, bool pregen) {
            uint id;
            if (onlyGood > 0) {
                id = RndUItem().Item2;
            }
            else {
                id = RndAllItems();
            }

            if (id == 0) {
                id = UGameConstants.GoldItemId;
            }

            UItemMeta itm = new UItemMeta();
            SetupAllItems(itm, id, Rng.GetRndSeed(), 2 * LootLevel, 1, onlyGood, false, pregen);
            return itm;
        }

        public UItemMeta CreateRndUseful(int lvl) {
            UItemMeta itm = new UItemMeta();
            SetupAllUseful(itm, Rng.GetRndSeed(), lvl);
            return itm;
        }

        public UItemMeta CreateTypeItem(int onlyGood, UItemType type, bool pregen) {
            return CreateTypeItem(onlyGood, type, UItemMiscId.Invalid, pregen);
        }

        /// <summary>
        /// The gold type skips the pool and gives gold directly, and an empty pool for another type
        /// also falls back to gold rather than returning null.
        /// </summary>
        public UItemMeta CreateTypeItem(int onlyGood, UItemType type, UItemMiscId misc, bool pregen) {
            uint id = type != UItemType.Gold ? RndTypeItems(type, misc) : 0;
            if (id == 0) {
                id = UGameConstants.GoldItemId;
            }

            UItemMeta itm = new UItemMeta();
            SetupAllItems(itm, id, Rng.GetRndSeed(), 2 * LootLevel, 1, onlyGood, false, pregen);
            return itm;
        }

        public UItemMeta CreateRealTypeItem(int onlyGood, UItemType type, bool pregen) {
            return CreateRealTypeItem(onlyGood, type, UItemRealType.Invalid, UItemMiscId.Invalid, pregen);
        }

        public UItemMeta CreateRealTypeItem(int onlyGood, UItemType type, UItemRealType realType, bool pregen) {
            return CreateRealTypeItem(onlyGood, type, realType, UItemMiscId.Invalid, pregen);
        }

        /// <summary>
        /// Retries until it builds a non-gold item of the type, and of the MiscId if given, whose
        /// RealType matches realType (any RealType when realType is invalid). Each attempt builds a
        /// full seeded item. A RealType the type's items never produce, or an empty pool, uses up
        /// the whole retry cap and returns null.
        /// </summary>
        public UItemMeta CreateRealTypeItem(int onlyGood, UItemType type, UItemRealType realType, UItemMiscId misc, bool pregen) {
            int max = 0;
            UItemMeta itm;
            while (true) {
                max++;
                if (max >= MAX_LOOP) {
                    return null;
                }

                itm = new UItemMeta();
                uint id = RndTypeItems(type, misc);
                if (id == 0 || id == UGameConstants.GoldItemId) {
                    continue;
                }

                SetupAllItems(itm, id, Rng.GetRndSeed(), 2 * LootLevel, 1, onlyGood, false, pregen);
                if (realType.IsInvalid || itm.RealType == realType) {
                    break;
                }
            }

            return itm;
        }

        /// <summary>
        /// Returns null for an unknown uid; otherwise it builds the item the way
        /// SpawnUniqueItem(uint) does.
        /// </summary>
        public UItemMeta CreateUniqueItem(uint uid) {
            if (!UItemDatabase.UniqueItems.ContainsKey(uid)) {
                return null;
            }

            uint id = UItemDatabase.UniqueItems[uid].BaseId;
            UItemMeta itm = new UItemMeta();
            GetItemAttrs(itm, id, LootLevel);
            GetUniqueItem(itm, uid);
            SetupItem(itm);
            itm.Quality = UItemQuality.Unique;
            return itm;
        }

        /// <summary>
        /// The Magic, Rare and Legendary wrappers differ only in onlyGood 1, 2 and 3. That value
        /// sets the quality through GetItemGoodQuality and the number of extra affixes in
        /// GetItemPower.
        /// </summary>
        public UItemMeta CreateMagicItem(UItemType type, bool pregen) {
            return CreateRealTypeItem(1, type, UItemRealType.Invalid, UItemMiscId.Invalid, pregen);
        }

        public UItemMeta CreateMagicItem(UItemType type, UItemRealType realType, bool pregen) {
            return CreateRealTypeItem(1, type, realType, UItemMiscId.Invalid, pregen);
        }

        public UItemMeta CreateMagicItem(UItemType type, UItemRealType realType, UItemMiscId misc, bool pregen) {
            return CreateRealTypeItem(1, type, realType, misc, pregen);
        }

        public UItemMeta CreateRareItem(UItemType type, bool pregen) {
            return CreateRealTypeItem(2, type, UItemRealType.Invalid, UItemMiscId.Invalid, pregen);
        }

        public UItemMeta CreateRareItem(UItemType type, UItemRealType realType, bool pregen) {
            return CreateRealTypeItem(2, type, realType, UItemMiscId.Invalid, pregen);
        }

        public UItemMeta CreateRareItem(UItemType type, UItemRealType realType, UItemMiscId misc, bool pregen) {
            return CreateRealTypeItem(2, type, realType, misc, pregen);
        }

        public UItemMeta CreateLegendaryItem(UItemType type, bool pregen) {
            return CreateRealTypeItem(3, type, UItemRealType.Invalid, UItemMiscId.Invalid, pregen);
        }

        public UItemMeta CreateLegendaryItem(UItemType type, UItemRealType realType, bool pregen) {
            return CreateRealTypeItem(3, type, realType, UItemMiscId.Invalid, pregen);
        }

        public UItemMeta CreateLegendaryItem(UItemType type, UItemRealType realType, UItemMiscId misc, bool pregen) {
            return CreateRealTypeItem(3, type, realType, misc, pregen);
        }

        /// <summary>
        /// Retries only while the drawn spell id is invalid. A valid spell can still have no book
        /// level, and then the overload returns null.
        /// </summary>
        public UItemMeta CreateSpellBook(bool pregen) {
            int max = 0;
            USpellId spell;
            do {
                max++;
                if (max >= MAX_LOOP) {
                    return null;
                }

                spell = Rng.Item(USpellId.Types.Content);
            } while (spell.IsInvalid);

            return CreateSpellBook(spell, pregen);
        }

        /// <summary>
        /// Rejects spells with BookLvl -1, then keeps building random books at 2 * LootLevel until
        /// GetBookSpell happens to pick the wanted spell. That pick only offers spells with BookLvl
        /// up to LootLevel, or DefaultSpell when none qualify. Any other spell above that level
        /// uses the whole retry cap and returns null.
        /// </summary>
        public UItemMeta CreateSpellBook(USpellId spell, bool pregen) {
            if (USpellDatabase.GetSpell(spell).BookLvl == -1) {
                return null;
            }

            int max = 0;
            UItemMeta itm;
            while (true) {
                max++;
                if (max >= MAX_LOOP) {
                    return null;
                }

                itm = new UItemMeta();
                uint id = RndTypeItems(UItemType.Misc, UItemMiscId.Book);
                if (id == 0) {
                    continue;
                }

                SetupAllItems(itm, id, Rng.GetRndSeed(), 2 * LootLevel, 1, 1, false, pregen);
                if (itm.MiscId == UItemMiscId.Book && itm.Spell == spell) {
                    break;
                }
            }

            return itm;
        }

        /// <summary>
        /// 2 maps to Rare, 3 to Legendary, and every other value, including 0 and negatives, to
        /// Magic.
        /// </summary>
        public UItemQuality GetItemGoodQuality(int onlyGood) {
            switch (onlyGood) {
                case 2: {
                    return UItemQuality.Rare;
                }

                case 3: {
                    return UItemQuality.Legendary;
                }

                default: {
                    return UItemQuality.Magic;
                }
            }
        }

        /// <summary>
        /// Resets the item to its database template, and an unknown id falls back to the gold
        /// template. Outside books and gold, the only draw is the armor roll. Books then get a
        /// spell and return early, and gold items get a generated amount.
        /// </summary>
        public void GetItemAttrs(UItemMeta itm, uint id, int lvl) {
            UItemData data = UItemDatabase.Items.ContainsKey(id) ? UItemDatabase.Items[id] : UItemDatabase.Items[UGameConstants.GoldItemId];
            itm.Type = data.Type;
            itm.RealType = data.RealType;
            itm.BaseName = data.Name;
            itm.FullName = data.Name;
            itm.EquipType = data.EquipType;
            itm.Class = data.Class;
            itm.BaseMinDmg = data.MinDam;
            itm.BaseMaxDmg = data.MaxDam;
            // MinAc 4 and MaxAc 7 draw IntInclusive(3) and add it to 4.
            itm.BaseArmorClass = data.MinAc + Rng.IntInclusive(data.MaxAc - data.MinAc);
            itm.BaseFlags.Set(data.Flags.Raw);
            itm.MiscId = data.MiscId;
            itm.Spell = data.SpellId;
            itm.Quality = UItemQuality.Normal;
            itm.Material = UGameConstants.DefaultItemMaterial;
            itm.BaseValue = data.Value;
            itm.FullValue = data.Value;
            itm.Charges = 0;
            itm.MaxCharges = 0;
            itm.Durability = data.Durability;
            itm.MaxDurability = data.Durability;
            itm.MinStr = data.MinStr;
            itm.MinChi = data.MinChi;
            itm.MinDex = data.MinDex;
            itm.ItemId = data.Id;
            // Clearing matters because callers such as the premium retry loops reuse one UItemMeta
            // across attempts.
            itm.Powers.Clear();
            if (itm.MiscId == UItemMiscId.Book) {
                GetBookSpell(itm, lvl);
                return;
            }

            if (itm.Type == UItemType.Gold) {
                int goldv = 0;
                if (GoldGenValue == 1) {
                    // With GoldGenValue 1 and LootLevel 6 this is 30 plus Rng.Int(60);
                    // GoldGenValue 2 at the same level gives 110 plus Rng.Int(220).
                    goldv = 5 * LootLevel + Rng.Int(10 * LootLevel);
                }

                if (GoldGenValue == 2) {
                    goldv = 5 * (LootLevel + 16) + Rng.Int(10 * (LootLevel + 16));
                }

                if (GoldGenValue >= 3) {
                    goldv = 5 * (LootLevel + 32) + Rng.Int(10 * (LootLevel + 32));
                }

                // Applies on top of the 3-or-more formula, adding an eighth: 400 becomes 450.
                if (GoldGenValue >= 4) {
                    goldv += goldv >> 3;
                }

                // The cap is applied before ExtraGold, so the bonus can lift the amount above
                // GoldMaxLimit: ExtraGold 20 turns 1000 into 1200.
                if (goldv > UGameConstants.GoldMaxLimit) {
                    goldv = UGameConstants.GoldMaxLimit;
                }

                if (Stats.ExtraGold > 0) {
                    goldv += goldv * Stats.ExtraGold / 100;
                }

                itm.BaseValue = goldv;
                itm.RealType = UItemRealType.Gold;
            }
        }

        public void SaveItemPower(UItemMeta i, UItemPowerData powerData) {
            uint id = powerData.Id;
            UItemPowerType baseType = powerData.BaseType;
            UItemEffectType power = powerData.Power;
            UItemPowerValue values = powerData.Values;
            int minVal = powerData.MinVal;
            int maxVal = powerData.MaxVal;
            int multVal = powerData.MultVal;
            SaveItemPower(i, id, baseType, power, values, minVal, maxVal, multVal);
        }

        /// <summary>
        /// Rolls rndVal within the power's own range values[0]..values[1], then scales it into
        /// minVal..maxVal for the stored value. Both go to UItemPowerHandler.SetupItemPower before
        /// the power is added. With values 1..5, a roll of 3, minVal 10 and maxVal 30: 100*2/4 =
        /// 50, then 20*50/100 = 10, so 20.
        /// </summary>
        public void SaveItemPower(UItemMeta i, uint id, UItemPowerType baseType, UItemEffectType power, UItemPowerValue values, int minVal, int maxVal, int multVal) {
            int rndVal = ResolveMinMax(values[0], values[1]);
            int pVal = ResolvePowerValue(rndVal, values[0], values[1], minVal, maxVal);
            UItemPower itemPower = new UItemPower(id, baseType, power, pVal, multVal);
            UItemPowerHandler.SetupItemPower(this, i, itemPower, values, rndVal);
            i.Powers.AddPower(itemPower);
        }

        /// <summary>
        /// Keeps prefixes of the given affix type whose set MinLvl is at most minLvl and whose set
        /// MaxLvl is at least maxLvl; -1 on either side disables that bound. The tier onlyGood must
        /// reach the prefix's OnlyGood. The UGameConstants.Charges power is never offered for
        /// staves, and non-stackable powers already on the item are skipped. A prefix is also
        /// rejected when its Goe OR'd with an already chosen Goe equals 17.
        /// </summary>
        public UItemPowerData[] GetValidPrefixList(UItemMeta itm, int[] goeLst, int minLvl, int maxLvl, UItemAffixType type, int onlyGood) {
            USafeList<UItemPowerData> lst = new USafeList<UItemPowerData>();
            foreach (UItemPowerData p in UItemDatabase.Prefixes.Values) {
                if (p.Power == UItemEffectType.Invalid || !p.Type.CheckFlag(type)) {
                    continue;
                }

                if (minLvl != -1 && p.MinLvl != -1 && minLvl < p.MinLvl) {
                    continue;
                }

                if (maxLvl != -1 && p.MaxLvl != -1 && maxLvl > p.MaxLvl) {
                    continue;
                }

                if (onlyGood != -1 && onlyGood < p.OnlyGood) {
                    continue;
                }

                if (type.CheckFlag(UItemAffixType.Staff) && p.Power == UGameConstants.Charges) {
                    continue;
                }

                if (!p.Stackable && itm.Powers.HasPower(p.Power)) {
                    continue;
                }

                if (goeLst.Any(goe => (goe | p.Goe) == 17)) {
                    continue;
                }

                lst.Add(p);
            }

            return lst.Content;
        }

        /// <summary>
        /// Same filters as GetValidPrefixList over the suffix table, without the staff charges
        /// exclusion.
        /// </summary>
        public UItemPowerData[] GetValidSuffixList(UItemMeta itm, int[] goeLst, int minLvl, int maxLvl, UItemAffixType type, int onlyGood) {
            USafeList<UItemPowerData> lst = new USafeList<UItemPowerData>();
            foreach (UItemPowerData p in UItemDatabase.Suffixes.Values) {
                if (p.Power == UItemEffectType.Invalid || !p.Type.CheckFlag(type)) {
                    continue;
                }

                if (minLvl != -1 && p.MinLvl != -1 && minLvl < p.MinLvl) {
                    continue;
                }

                if (maxLvl != -1 && p.MaxLvl != -1 && maxLvl > p.MaxLvl) {
                    continue;
                }

                if (onlyGood != -1 && onlyGood < p.OnlyGood) {
                    continue;
                }

                if (goeLst.Any(goe => (goe | p.Goe) == 17)) {
                    continue;
                }

                if (!p.Stackable && itm.Powers.HasPower(p.Power)) {
                    continue;
                }

                lst.Add(p);
            }

            return lst.Content;
        }


        /// <summary>
        /// Decides whether a prefix (tries 0) and a suffix (tries2 nonzero) are attempted. When
        /// both draws would skip, a coin flip turns one back on, so at least one affix is always
        /// attempted.
        /// </summary>
        public void GetItemPower(UItemMeta i, int minLvl, int maxLvl, UItemAffixType type, int onlyGood) {
            int tries = Rng.Int(4);
            int tries2 = Rng.Int(3);
            if (tries != 0 && tries2 == 0) {
                if (Rng.Int(2) > 0) {
                    tries2 = 1;
                }
                else {
                    tries = 0;
                }
            }

            bool pgood = false;
            bool sgood = false;
            UItemEffectType pPower = UItemEffectType.Invalid;
            UItemEffectType sPower = UItemEffectType.Invalid;
            // A tier of 0 or less is raised to 1 when Rng.Int(3) is nonzero. That changes the
            // OnlyGood filter and the quality set below, but the extra-affix branch still needs 2
            // or more.
            if (onlyGood <= 0 && Rng.Int(3) > 0) {
                onlyGood = 1;
            }

            USafeList<int> goeLst = new USafeList<int>();
            // The prefix goes first, and its Goe is recorded so the suffix filter can reject a
            // clashing entry.
            if (tries <= 0) {
                UItemPowerData[] validPrefix = GetValidPrefixList(i, goeLst.Content, minLvl, maxLvl, type, onlyGood);
                if (validPrefix.Length != 0) {
                    UItemPowerData pData = Rng.ItemWeighted(validPrefix);
                    pPower = pData.Power;
                    // Prefix names are put in front ("Name FullName"); suffixes are appended as
                    // "FullName Of Name".
                    i.FullName = UStringUtils.Sprintf("%s %s", pData.Name, i.FullName);
                    i.Quality = GetItemGoodQuality(onlyGood);
                    SaveItemPower(i, pData);
                    i.Powers.PrefixPower = pData.Power;
                    goeLst.Add(pData.Goe);
                    pgood = true;
                }
            }

            if (tries2 != 0) {
                UItemPowerData[] validSuffix = GetValidSuffixList(i, goeLst.Content, minLvl, maxLvl, type, onlyGood);
                if (validSuffix.Length != 0) {
                    UItemPowerData sData = Rng.ItemWeighted(validSuffix);
                    sPower = sData.Power;
                    i.FullName = UStringUtils.Sprintf("%s Of %s", i.FullName, sData.Name);
                    i.Quality = GetItemGoodQuality(onlyGood);
                    SaveItemPower(i, sData);
                    i.Powers.SuffixPower = sData.Power;
                    goeLst.Add(sData.Goe);
                    sgood = true;
                }
            }

            // Tier 2 draws between 0 and its remaining affix slots, computed from the
            // UGameConstants maxima minus the current counts; tier 3 uses every remaining slot.
            // With both maxima 3 and one prefix and one suffix present, that leaves 4.
            if (onlyGood >= 2) {
                int rareSPrefixAmount = UGameConstants.RareItemSuffixMax - i.Powers.SuffixCount + (UGameConstants.LegendaryItemPrefixMax - i.Powers.PrefixCount);
                int lgndSPrefixAmount = UGameConstants.LegendaryItemSuffixMax - i.Powers.SuffixCount + (UGameConstants.LegendaryItemPrefixMax - i.Powers.PrefixCount);
                int tcount = 0;
                switch (onlyGood) {
                    case 2: {
                        tcount = Rng.IntInclusive(rareSPrefixAmount);
                        break;
                    }

                    case 3: {
                        tcount = lgndSPrefixAmount;
                        break;
                    }
                }

                while (tcount > 0) {
                    tcount--;
                    // Legendary rounds are skipped when IntInclusive(100) exceeds 50. Rare rounds
                    // go ahead only when IntInclusive(Powers.Count) hits exactly Count.
                    if (onlyGood >= 3) {
                        if (Rng.IntInclusive(100) > 50) {
                            continue;
                        }
                    }
                    else {
                        if (Rng.IntInclusive(i.Powers.Count) != i.Powers.Count) {
                            continue;
                        }
                    }

                    // Both lists are rebuilt each round, so affixes added in earlier rounds count
                    // for the stacking and Goe checks.
                    UItemPowerData[] validPrefix = GetValidPrefixList(i, goeLst.Content, minLvl, maxLvl, type, onlyGood);
                    UItemPowerData pData = validPrefix.Length != 0 ? Rng.ItemWeighted(validPrefix) : null;
                    UItemPowerData[] validSuffix = GetValidSuffixList(i, goeLst.Content, minLvl, maxLvl, type, onlyGood);
                    UItemPowerData sData = validSuffix.Length != 0 ? Rng.ItemWeighted(validSuffix) : null;
                    if (pData == null && sData == null) {
                        continue;
                    }

                    // 0 adds the prefix and 1 the suffix. When both lists offered one, a draw
                    // chooses, and the other candidate is discarded for this round.
                    int goodChance = -1;
                    if (pData != null && sData == null) {
                        goodChance = 0;
                    }
                    else {
                        if (pData == null && sData != null) {
                            goodChance = 1;
                        }
                        else {
                            if (pData != null && sData != null) {
                                goodChance = Rng.IntInclusive(1);
                            }
                        }
                    }

                    switch (goodChance) {
                        case 0: {
                            if (pData == null) {
                                break;
                            }

                            pPower = pData.Power;
                            SaveItemPower(i, pData);
                            if (i.Powers.PrefixPower == UItemEffectType.Invalid) {
                                i.Powers.PrefixPower = pData.Power;
                            }

                            goeLst.Add(pData.Goe);
                            // PrefixPower was filled just above when empty, so this only stops
                            // once a named prefix exists. The first extra prefix on an item
                            // without one also renames it and sets its quality.
                            if (pgood || i.Powers.PrefixPower == UItemEffectType.Invalid) {
                                break;
                            }

                            i.FullName = UStringUtils.Sprintf("%s %s", pData.Name, i.FullName);
                            i.Quality = GetItemGoodQuality(onlyGood);
                            i.Powers.PrefixPower = pData.Power;
                            pgood = true;
                            break;
                        }

                        case 1: {
                            if (sData != null) {
                                sPower = sData.Power;
                                SaveItemPower(i, sData);
                                // The first extra suffix on an item without one becomes its
                                // SuffixPower.
                                if (i.Powers.SuffixPower == UItemEffectType.Invalid) {
                                    i.Powers.SuffixPower = sData.Power;
                                }

                                goeLst.Add(sData.Goe);
                                if (!sgood && sPower == UItemEffectType.Invalid && i.Powers.SuffixPower != UItemEffectType.Invalid) {
                                    i.FullName = UStringUtils.Sprintf("%s Of %s", i.FullName, sData.Name);
                                    i.Quality = GetItemGoodQuality(onlyGood);
                                    i.Powers.SuffixPower = sData.Power;
                                    sgood = true;
                                }
                            }

                            break;
                        }
                    }
                }
            }

            // The value is recalculated only if this call added an affix.
            if (pPower != UItemEffectType.Invalid || sPower != UItemEffectType.Invalid) {
                i.CalcItemValue();
            }
        }

        /// <summary>
        /// A staff gets a prefix when Rng.Int(10) is 0 or onlyGood is positive; the roll is
        /// evaluated first, so it is drawn even for good items. Prefixes are filtered by minLvl lvl
        /// with no upper bound and no Goe history, and quality is always Magic. CalcItemValue runs
        /// in every case.
        /// </summary>
        public void GetStaffPower(UItemMeta i, int lvl, int onlyGood) {
            if (Rng.Int(10) == 0 || onlyGood > 0) {
                UItemPowerData[] validPrefix = GetValidPrefixList(i, new int[] { }, lvl, -1, UItemAffixType.Staff, onlyGood);
                if (validPrefix.Length != 0) {
                    UItemPowerData pData = Rng.ItemWeighted(validPrefix);
                    i.FullName = UStringUtils.Sprintf("%s %s", pData.Name, i.FullName);
                    i.Quality = UItemQuality.Magic;
                    SaveItemPower(i, pData);
                    i.Powers.PrefixPower = pData.Power;
                }
            }

            i.CalcItemValue();
        }

        /// <summary>
        /// Picks a spell whose StaffLvl is at or below half lvl, falling back to DefaultSpell, and
        /// appends its name to the base name. It rolls charges and adds a fifth of charges times
        /// StaffCost to both values. Example: StaffChargesMin 4 and Max 8 give 4 + Rng.Int(5); 6
        /// charges at StaffCost 50 add 60.
        /// </summary>
        public void GetStaffSpell(UItemMeta itm, int lvl, int onlyGood) {
            int level = lvl >> 1;
            // Levels 0 and 1 halve to 0 and are raised to 1, so spells with StaffLvl 1 or lower
            // still qualify.
            if (level == 0) {
                level = 1;
            }

            USafeList<USpellData> lst = new USafeList<USpellData>();
            foreach (USpellData s in USpellDatabase.Spells.Values) {
                if (s.Spell.IsInvalid || s.StaffLvl == -1 || level < s.StaffLvl) continue;
                lst.Add(s);
            }

            USpellData sData = lst.Count > 0 ? Rng.Item(lst) : USpellDatabase.Spells.Values.FirstOrDefault(c => c.Spell == UGameConstants.DefaultSpell);
            string name = UStringUtils.Sprintf("%s Of %s", itm.BaseName, sData.SpellName);
            itm.BaseName = name;
            itm.FullName = name;
            int minCharges = sData.StaffChargesMin;
            int maxCharges = sData.StaffChargesMax - minCharges + 1;
            itm.Spell = sData.Spell;
            itm.Charges = minCharges + Rng.Int(maxCharges);
            itm.MaxCharges = itm.Charges;
            itm.MinChi = sData.MinArc;
            int cost = itm.Charges * sData.StaffCost / 5;
            itm.BaseValue += cost;
            itm.FullValue += cost;
            GetStaffPower(itm, lvl, onlyGood);
        }

        /// <summary>
        /// Gold-class items get nothing. Staves get a spell and maybe a prefix, using only maxLvl.
        /// Other types get affixes only when ItemAffixes maps their type to an affix type.
        /// </summary>
        public void GetItemBonus(UItemMeta i, uint id, int minLvl, int maxLvl, int onlyGood) {
            if (i.Class == UItemClass.Gold) {
                return;
            }

            if (i.Type == UItemType.Staff) {
                GetStaffSpell(i, maxLvl, onlyGood);
                return;
            }

            if (UItemDatabase.ItemAffixes.TryGetValue(i.Type, out UItemAffixType affix)) {
                GetItemPower(i, minLvl, maxLvl, affix, onlyGood);
            }
        }
    }
}
