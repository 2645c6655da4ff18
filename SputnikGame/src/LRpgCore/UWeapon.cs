using SputnikGame.LInventorySystem.LItemGenerator;

namespace SputnikGame.LRpgCore {
    /// <summary>
    /// An item seen as the weapon in hand. Any item meta converts to it, so a character's
    /// WeaponMeta can be read as a weapon.
    /// </summary>
    public class UWeapon {
        public readonly UItemMeta Meta;

        public UWeapon(UItemMeta meta) {
            Meta = meta;
        }

        public static implicit operator UWeapon(UItemMeta meta) => new UWeapon(meta);
    }
}
