/*
 * Keeps a global registry of races keyed by their hashed uint Id. AddRace throws on a duplicate or
 * zero id. GetRace gives a fresh, unstored default URaceBase for an unknown id.
 */
using System;

using Sputnik.LGenerics;
using SputnikGame.LRpgCore.LRaces.LStructs;
using SputnikGame.LRpgCore.LSpells;
using Exception = System.Exception;

namespace SputnikGame.LRpgCore.LRaces {
    public class URaceDatabase {
        public static int MaxRaces => Races.Count;
        #region Methods
        public static URaceBase GetRace(uint id) => Races.TryGetValue(id, out var result) ? result : new URaceBase();

        public static URaceBase AddRace(URaceBase item) {
            if (Races.ContainsKey(item.Id)) throw new Exception("Race " + item.Name + " is already added");
            // Zero is reserved for the default race that GetRace returns on a miss, so it cannot
            // name a stored entry.
            if (item.Id == 0) throw new Exception("Race " + item.Name + " id resolved to zero");
            Races.Add(item.Id, item);
            return item;
        }
        #endregion

        public static USafeDictionary<uint, URaceBase> Races = new USafeDictionary<uint, URaceBase>();
    }
}
