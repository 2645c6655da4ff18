/*
 * Holds one magic type's id, display name and color. The parameterless constructor gives the
 * fallback value that UMagicDatabase.GetMagic returns for unknown ids: Invalid id, empty name and
 * white.
 */
using System.Drawing;

using Sputnik.LMath;
using Sputnik.LUtils;
using SputnikGame.LMath;

namespace SputnikGame.LRpgCore.LMagic {
    public class UMagicBase {
        public UMagicId Id;
        public string Name;
        public Color Color;

        #region Constructor
        public UMagicBase() {
            Id = UMagicId.Invalid;
            Name = "";
            Color = Color.White;
        }

        public UMagicBase(UMagicId id, string name, Color color) : this() {
            Id = id;
            Name = name;
            Color = color;
        }
        #endregion
    }
}
