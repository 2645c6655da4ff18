/*
 * Keeps a global registry of USpellData keyed by hashed Id. AddSpell throws on a duplicate or zero
 * id. Lookup by uint uses the dictionary, while lookup by USpellId scans all values. Both return
 * default(USpellData) when nothing matches.
 */
using System;
using System.Linq;
using Sputnik.LGenerics;
using SputnikGame.LRpgCore.LMagic;
using SputnikGame.LRpgCore.LSpells.Enums;
using SputnikGame.LRpgCore.LSpells.Structs;
using Exception = System.Exception;

namespace SputnikGame.LRpgCore.LSpells {
    public static class USpellDatabase {
        #region Global
        public static USpellData AddSpell(USpellData item) {
            if (Spells.ContainsKey(item.Id)) throw new Exception("Spell " + item.SpellName + " is already added");
            if (item.Id == 0) throw new Exception("Spell " + item.SpellName + " id resolved to zero");
            Spells.Add(item.Id, item);
            return item;
        }
        #endregion
        #region Local
        public static USafeDictionary<uint, USpellData> Spells = new USafeDictionary<uint, USpellData>();
        #endregion

        #region Methods
        public static USpellData GetSpell(USpellId spell) {
            // This is a linear scan that returns the first match, or a default struct when there
            // is none.
            return Spells.Values.FirstOrDefault(c => c.Spell == spell);
        }

        public static USpellData GetSpell(uint id) {
            return Spells.TryGetValue(id, out var result) ? result : new USpellData();
        }
        #endregion

        #region Readonly
        /// <summary>
        /// Static initializers run in textual order, so Spells already exists when this calls
        /// AddSpell; moving this field above Spells would make the call fail. The entry is
        /// registered when the class first initializes.
        /// </summary>
        public static USpellData
            None = AddSpell(
                new USpellData("spellNone", USpellId.Invalid, 0, UMagicId.Invalid, null, null, 0, 0, false, false, 0, USpellSfxId.Cast1, new UMissileId[3], 0, 0, 40, 80, 0, 0)
            );
        #endregion
    }
}
