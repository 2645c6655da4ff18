/*
 * A tool item whose entity damage, efficiency and durability come from a UItemMaterial. The
 * constructor folds the material's values into the fields and limits stacks to one. Harvest checks
 * go through GetStrVsBlock, which returns EfficiencyOnProperMaterial for a matching material type
 * or block and 1.0 otherwise.
 */
using Sputnik;
using Sputnik.LGenerics;
using Sputnik.LUtils;
using SputnikGame.LInterfaces;
using SputnikGame.LWorld.LBlocks;
using System.Drawing;

namespace SputnikGame.LInventorySystem.LItems
{
    public class UItemTool : UItemBase
    {
        private readonly string _displayName;

        private readonly string _iconName;

        public override string Name { get; }

        public USafeList<UBlock> BlocksEffectiveAgainst;

        public USafeList<SputnikGame.LEnums.UBlockMaterialType> MaterialsEffectiveAgainst;

        public int DamageVsEntity;

        public float EfficiencyOnProperMaterial;

        public override bool IsDisposed { get; set; }

        public UItemTool(string displayName, string iconName, int damageVsEntity)
            : this(displayName, iconName, damageVsEntity, UItemMaterial.Default)
        {
            // Runs after the four-argument constructor has already set everything from
            // UItemMaterial.Default.
            Material = UItemMaterial.Default;
        }

        public UItemTool(string displayName, string iconName, int damageVsEntity, UItemMaterial material)
        {
            // Name holds the icon name, not the display name; the shown text comes from
            // _displayName.
            Name = iconName;
            _displayName = displayName;
            _iconName = iconName;
            // The material bonus adds to the base: a base of 4 with a material returning 2 gives
            // 6.
            DamageVsEntity = damageVsEntity + material.GetDamageVsEntity();
            EfficiencyOnProperMaterial = material.GetEfficiencyOnProperMaterial();
            BlocksEffectiveAgainst = new USafeList<UBlock>();
            MaterialsEffectiveAgainst = new USafeList<SputnikGame.LEnums.UBlockMaterialType>();
            Material = material;
            SetDamageable(null, true);
            SetMaxDamage(null, material.GetMaxUses());
            SetMaxStackSize(null, 1L);
            IsTool = true;
        }

        public override string GetDisplayName(IGame game, IEntity entity, UItemStack stack) => "&6" + _displayName;

        public override void RegisterTextures(IGame game)
        {
            // The server never loads the bitmap. The path is built from the icon name, so a png
            // with that name must exist under Tools.
            if (game.Side == SputnikGame.LEnums.USide.Server) return;
            ItemTexture =
              UBitmapUtils.ByteArrayToBitmap(
                UResourceGrabber.GetResource("./LImages/Interface/Items/Tools/" + _iconName + ".png", false, false)
              );
        }

        public override Bitmap GetTexture(IGame game, IEntity entity, UItemStack stack, int renderPass) => ItemTexture;

        public override bool CanToolHarvestBlock(UItemStack stack, UBlockInfo blockInfo)
        {
            var block = blockInfo.GetBlock();
            // Blocks harvestable without a tool always pass. Otherwise strength must be strictly
            // above 1.0, so unmatched blocks at 1.0 fail, and a match passes only if the
            // material's efficiency exceeds 1.0.
            if (block.Material.IsHarvestableWithNoTool() == true) return true;
            return
              GetStrVsBlock(stack, block) > 1.0F;
        }

        public float GetStrVsBlock(UItemStack stack, UBlock block)
        {
            var material = block.Material;
            // Material types are checked before blocks, and both return the same efficiency, so
            // the order only decides which loop finds the match. Both lists start empty, so until
            // they are filled every block scores 1.0.
            for (var i = 0; i < MaterialsEffectiveAgainst.Count; i++)
                if (MaterialsEffectiveAgainst[i] == material.GetMaterialType())
                    return EfficiencyOnProperMaterial;
            // Compared as object references, so only the very same UBlock instance matches,
            // whatever equality UBlock defines.
            for (var i = 0; i < BlocksEffectiveAgainst.Count; i++)
                if ((object)BlocksEffectiveAgainst[i] == (object)block)
                    return EfficiencyOnProperMaterial;
            return 1.0F;
        }

        public override float GetStrVsBlock(UItemStack stack, UBlockInfo blockInfo) => GetStrVsBlock(stack, blockInfo.GetBlock());

        public override int GetDamageVsEntity(UItemStack stack, IEntity entity) => DamageVsEntity;
    }
}
