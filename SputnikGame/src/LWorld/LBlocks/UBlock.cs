using System;
using Sputnik.LUtils;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem;
using SputnikGame.LMath;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LWorld.LBlocks
{
    public class UBlock : UItemBase
    {
        private readonly string _displayName;
        private readonly string _iconName;
        
        /// <summary>
        /// The default metadata of the block, changing this will cause this object to be nonexistent.
        /// </summary>
        public uint DefaultMeta = 0;
        
        /// <summary>
        /// The block's material.
        /// </summary>
        public UBlockMaterial Material = UBlockMaterial.Stone;

        /// <summary>
        /// Should be set to true for things that explodes by an small amount, like a gunpowder block.
        /// </summary>
        public bool IsExplosive = false;

        /// <summary>
        /// If set to true, the block will be immune to explosion, such as by gunpowder. (Chain bedrock reaction not guaranteed)
        /// </summary>
        public bool ExplosionImmune = false;

        /// <summary>
        /// True for flowers.
        /// </summary>
        public bool IsFlower = false;

        /// <summary>
        /// True for end portal.
        /// </summary>
        public bool IsPortal = false;

        /// <summary>
        /// Set to true to allow it to be built upon, regardless of context; solid.
        /// </summary>
        public bool CanBuildIn = false;

        /// <summary>
        /// Set to true if the block requires to be updated every intervals, even if not adjacent to air.
        /// </summary>
        public bool AlwaysGetUpdates = false;

        public bool HasNoTexture;

        public override string Name { get; }

        public override bool IsDisposed { get; set; }

        /// <summary>
        /// Built on every read, so callers get a fresh info for DefaultMeta each time.
        /// </summary>
        public virtual UBlockInfo BlockInfo => new UBlockInfo(Id, DefaultMeta);

        public virtual UBlockMeta BlockMeta => new UBlockMeta(DefaultMeta);

        /// <summary>
        /// Used to register a block arbitrarily.
        /// </summary>
        public UBlock()
        {
            // The parameterless constructor leaves Name and the display name unset; only IsBlock
            // is marked.
            IsBlock = true;
        }

        /// <summary>
        /// Used to register a block arbitrarily.
        /// </summary>
        public UBlock(string displayName, string iconName) : this()
        {
            // The icon name is also used as the registry Name, so two blocks sharing an icon share
            // a Name.
            Name = iconName;
            _displayName = displayName;
            _iconName = iconName;
        }

        /// <summary>
        /// Used to register a block arbitrarily.
        /// </summary>
        public UBlock(string displayName, string iconName, long maxStack) : this(displayName, iconName)
        {
            // The max stack is set without a game context, which is why null is passed.
            SetMaxStackSize(null, maxStack);
        }

        /// <summary>
        /// Gets the display name of the block, with color formats.
        /// </summary>
        public virtual string GetDisplayName(IGame game, UEntityPlayer player)
        {
            // The &6 prefix is a colour format code placed before the raw display name.
            return "&6" + _displayName;
        }

        /// <summary>
        /// Gets the display name of the block, with color formats.
        /// </summary>
        public override string GetDisplayName(IGame game, IEntity entity, UItemStack stack)
        {
            return "&6" + _displayName;
        }

        /// <summary>
        /// Called at texture resource loading, should not use the 'Textures' field as it's not yet set.
        /// </summary>
        public override void RegisterTextures(IGame game)
        {
            // Textures are loaded only off the server, which never draws them.
            if (game.Side == USide.Server) return;
            if (HasNoTexture)
            {
                ItemTexture = null;
                return;
            }
            // The path is built from the icon name, for example "stone" loads
            // ./LImages/Interface/Items/Blocks/stone.png.
            ItemTexture = UBitmapUtils.ByteArrayToBitmap(
                Sputnik.UResourceGrabber.GetResource("./LImages/Interface/Items/Blocks/" + _iconName + ".png", false,
                    false)
            );
        }

        /// <summary>
        /// Gets the bounding box of the block.
        /// </summary>
        public virtual UBoundingBox GetBoundingBox(UWorld world, int x, int y, int z)
        {
            // Default full unit cube; for example x=2,y=5,z=-1 spans (2,5,-1) to (3,6,0).
            return new UBoundingBox(x, y, z, x + 1, y + 1, z + 1);
        }
        
        /// <summary>
        /// Returns true when the side is not opaque, such as for water and ice.
        /// </summary>
        public virtual bool IsTransparent()
        {
            return false;
        }
        
        /// <summary>
        /// Returns true if passable, including liquids.
        /// </summary>
        public virtual bool IsPassable()
        {
            return false;
        }
        
        /// <summary>
        /// Returns true if passable, including liquids for entities.
        /// </summary>
        public virtual bool IsPassable(IEntity entity)
        {
            return false;
        }
        
        /// <summary>
        /// Called by neighboring blocks to inform this block that a neighbor has changed.
        /// </summary>
        public virtual bool OnNeighborBlockChange(UWorld world, int x, int y, int z, UBlockInfo neighborBlockInfo)
        {
            return false;
        }
        
        /// <summary>
        /// Called to get the drop of an item.
        /// </summary>
        public virtual UItemStack[] GetDrop(UWorld world, int x, int y, int z, UItemStack stack)
        {
            // The default drop is one stack of this block at DefaultMeta, whatever tool stack is
            // given.
            return new UItemStack[] { new UItemStack(BlockInfo) };
        }

        /// <summary>
        /// Gets the harvest drop of the block. 
        /// </summary>
        public virtual UItemStack[] GetHarvestDrop(UWorld world, int x, int y, int z, UItemStack stack)
        {
            // The harvest drop is empty by default, unlike GetDrop.
            return new UItemStack[0];
        }

        /// <summary>
        /// Called when the block is placed. This is called from chunk generation so be well aware.
        /// </summary>
        public virtual void OnPlacedBy(UWorld world, int x, int y, int z, IEntity entity, UItemStack stack)
        {
        }
        
        /// <summary>
        /// Called by neighboring block to tell this block to update itself.
        /// </summary>
        public virtual void OnNeighborUpdate(UWorld world, int x, int y, int z)
        {
        }
        
        /// <summary>
        /// Returns the tile entity for this block.  Return null if no tile entity is required.
        /// </summary>
        public virtual Type GetTileEntity(UWorld world, int x, int y, int z)
        {
            return null;
        }
        
        /// <summary>
        /// Do not override
        /// </summary>
        public virtual bool OnUpdate(UWorld world, int x, int y, int z)
        {
            return false;
        }

        /// <summary>
        /// Called when an entity stands on this block.
        /// </summary>
        public virtual void OnEntityStandingOn(UWorld world, IEntity entity, int x, int y, int z)
        {
        }
    }
}
