/*
 * Keeps a global registry of UMagicBase entries keyed by UMagicId in one static dictionary.
 * AddMagic throws on a duplicate id, and DelMagic quietly ignores an id that is not present.
 * Lookups do not throw on a miss: an unknown id gives a fresh default UMagicBase that is not
 * stored, so GetMagicName returns "" and GetMagicColor returns white.
 */
using System;
using System.Drawing;
using Sputnik.LGenerics;
using Sputnik.LMath;
using Exception = System.Exception;

namespace SputnikGame.LRpgCore.LMagic {
    public class UMagicDatabase {
        #region Global
        /// <summary>
        /// This is the current number of registered entries, so it shrinks after DelMagic or
        /// ClearMagic.
        /// </summary>
        public static int MaxMagics => Magics.Count;
        #endregion
        #region Local
        public static USafeDictionary<UMagicId, UMagicBase> Magics = new USafeDictionary<UMagicId, UMagicBase>();
        #endregion

        #region Methods
        public static string GetMagicName(UMagicId id) => GetMagic(id)?.Name ?? "";
        public static Color GetMagicColor(UMagicId id) => GetMagic(id)?.Color ?? Color.White;
        public static UMagicBase GetMagic(UMagicId id) => Magics.TryGetValue(id, out var result) ? result : new UMagicBase(); 

        public static void ClearMagic() => Magics.Clear();

        public static UMagicBase AddMagic(UMagicBase item) {
            // The id is checked first so an existing entry is never overwritten, and the message
            // names the item being added.
            if (Magics.ContainsKey(item.Id)) throw new Exception("Magic " + item.Name + " is already added");
            Magics.Add(item.Id, item);
            return item;
        }

        public static void DelMagic(UMagicBase item) {
            if (!Magics.ContainsKey(item.Id)) return;
            Magics.Remove(item.Id);
        }
        #endregion
    }
}
