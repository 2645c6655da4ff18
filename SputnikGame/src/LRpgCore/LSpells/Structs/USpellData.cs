/*
 * Records one spell's definition as a mutable value type. The constructor copies each argument
 * into the field with the matching name, except Id, which is the string id hashed with
 * UStringUtils.Hash32Xx.
 */
using Sputnik.LUtils;
using SputnikGame.LRpgCore.LMagic;
using SputnikGame.LRpgCore.LSpells.Enums;

namespace SputnikGame.LRpgCore.LSpells.Structs {
    public struct USpellData {
        #region Constructor
        public USpellData(
            string id, USpellId spell, int manaCost, UMagicId type,
            string nameText, string skillText, int bookLvl, int staffLvl,
            bool targeted, bool townSpell, int minInt, USpellSfxId sfx, UMissileId[] missiles, int manaAdj, int minArc, int staffChargesMin, int staffChargesMax, int bookCost, int staffCost
        ) {
            // A spell is stored and found under this hash. USpellDatabase.AddSpell refuses 0, so
            // default(USpellData), with Id 0 and null strings, can stand for "not found".
            Id = UStringUtils.Hash32Xx(id);
            Spell = spell;
            ManaCost = manaCost;
            Type = type;
            SpellName = nameText;
            SkillName = skillText;
            BookLvl = bookLvl;
            StaffLvl = staffLvl;
            Targeted = targeted;
            TownSpell = townSpell;
            MinInt = minInt;
            Sfx = sfx;
            // Arrays are reference types, so copies of this struct share one Missiles array, and a
            // change through any copy is seen by all of them.
            Missiles = missiles;
            ManaAdj = manaAdj;
            MinArc = minArc;
            StaffChargesMin = staffChargesMin;
            StaffChargesMax = staffChargesMax;
            BookCost = bookCost;
            StaffCost = staffCost;
        }
        #endregion

        #region Local
        public uint Id;
        public USpellId Spell;
        public int ManaCost;
        public UMagicId Type;
        public string SpellName;
        public string SkillName;
        public int BookLvl;
        public int StaffLvl;
        public bool Targeted;
        public bool TownSpell;
        public int MinInt;
        public USpellSfxId Sfx;
        public UMissileId[] Missiles;
        public int ManaAdj;
        public int MinArc;
        public int StaffChargesMin;
        public int StaffChargesMax;
        public int BookCost;
        public int StaffCost;
        #endregion
    }
}
