using System;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using SputnikGame.LInventorySystem.LEnums;
using SputnikGame.LInventorySystem.LSlots;
using SputnikGame.LInterfaces;
using SputnikGame.LWorld.LBlocks;
using SputnikGame.LWorld.LEntities.LTypes;
using Sputnik.LGenerics;
using System.Drawing;

namespace SputnikGame.LInventorySystem {
    /// <summary>
    /// The base class for items in the game.
    /// </summary>
    public abstract class UItem : IUDisposable {
        /// <summary>
        /// The id is computed from Name on first read and then cached. Name must therefore be
        /// stable before Id is first used, or the id stays hashed from the earlier name.
        /// </summary>
        private bool _madeId;
        private uint _id;
        public uint Id {
            get {
                if (!_madeId) {
                    // Two items whose names hash to the same 32-bit value would share an Id.
                    _id = UStringUtils.Hash32(Name);
                    _madeId = true;
                }
                return _id;
            }
        }

        /// <summary>
        /// The inventory index for this item
        /// </summary>
        public int Index;

        /// <summary>
        ///     Whether or not this item is a block.
        /// </summary>
        public bool IsBlock;

        /// <summary>
        ///     Whether or not this item is a tool.
        /// </summary>
        public bool IsTool;

        /// <summary>
        ///     The name of the item.
        /// </summary>
        public abstract string Name {
            get;
        }

        /// <summary>
        /// Whether this item is shown in item pickers or construction tools
        /// </summary>
        public bool ShowInPickers;

        /// <summary>
        /// The material of this item
        /// </summary>
        public UItemMaterial Material;

        /// <summary>
        /// Base type of every item. Most members take the stack, so a subclass can make its answer
        /// depend on the stack's data.
        /// </summary>
        public abstract void Dispose();
        public abstract string GetName();
        public abstract string GetDisplayName(IGame game, IEntity entity, UItemStack stack);
        protected UItem() { }

        public abstract System.Drawing.Bitmap ItemTexture { get; set; }
        public abstract bool IsDisposed { get; set; }

        #region Stack Properties
        /// <summary>
        ///     Sets the maximum stack size for items of this type.
        /// </summary>
        public abstract void SetMaxStackSize(UItemStack stack, long size);

        /// <summary>
        /// Gets the maximum stack size for a given stack of items.
        /// </summary>
        public abstract long GetMaxStackSize(UItemStack stack);

        /// <summary>
        ///     Determines whether this Item is repairable.
        /// </summary>
        public abstract bool IsRepairable(UItemStack stack);

        /// <summary>
        /// Sets whether or not this item is repairable, if it is damageable
        /// </summary>
        /// <param name="stack"></param>
        /// <param name="canRepair"></param>
        public abstract void SetRepairable(UItemStack stack, bool canRepair);

        /// <summary>
        ///     Determines if this item is damageable.
        /// </summary>
        public abstract bool IsDamageable(UItemStack stack);

        /// <summary>
        /// Sets whether or not an item is damageable
        /// </summary>
        public abstract void SetDamageable(UItemStack stack, bool damageable);

        /// <summary>
        ///     Sets the maximum amount of damage this item can take.
        /// </summary>
        public abstract void SetMaxDamage(UItemStack stack, long maxDamage);

        /// <summary>
        ///     Gets the maximum amount of damage this item can take during use.
        /// </summary>
        public abstract long GetMaxDamage(UItemStack stack);

        /// <summary>
        /// Returns whether or not the item will break
        /// </summary>
        public abstract bool IsInvincible(UItemStack stack);

        /// <summary>
        /// Sets whether or not an item's meta field can go over it's max damage
        /// </summary>
        public abstract void SetInvincible(UItemStack stack, bool invincible);
        /// <summary>
        /// Sets the damage value of a stack
        /// </summary>
        public abstract void SetItemDamageForStack(UItemStack stack, long value);
        #endregion

        #region Display Stuffs
        /// <summary>
        ///     Gets the name of this item and any other descriptive information 
        ///     you want displayed in item information displays.
        /// </summary>
        public abstract string GetDescription(IGame game, IEntity entity, UItemStack stack);

        /// <summary>
        ///     Gets information about this item for display purposes.
        /// </summary>
        public abstract void GetInfoText(IGame game, IEntity entity, UItemStack stack, Sputnik.LGenerics.USafeArray<string> text);

        /// <summary>
        /// Gets the damage that's displayed to the user.
        /// </summary>
        /// <param name="stack"></param>
        public abstract long GetItemDamageForDisplay(UItemStack stack);

        /// <summary>
        /// Gets the damage bar's color.
        /// </summary>
        /// <param name="stack"></param>
        public abstract Color GetItemColorForDisplay(UItemStack stack);

        /// <summary>
        /// Whether or not this item draws a custom icon instead of the item texture in the inventory and hand
        /// </summary>
        /// <param name="game">The game object</param>
        /// <param name="entity">The entity holding this item</param>
        /// <param name="stack">The item stack</param>
        /// <returns></returns>
        public abstract bool HasSlotDrawOverride(IGame game, IEntity entity, UItemStack stack);
        /// <summary>
        /// Gets the custom image override to be used in the hand and the inventory.
        /// </summary>
        /// <param name="game">The game object</param>
        /// <param name="entity">The entity holding this item</param>
        /// <param name="stack">The item stack</param>
        /// <returns>An item stack, where the icon will be taken from <see cref="UItemStack.BaseStack"/></returns>
        public abstract UItemStack GetSlotDrawOverride(IGame game, IEntity entity, UItemStack stack);
        #endregion

        #region Crafting Related
        /// <summary>
        ///     Whether or not this item applies changes to the crafting result.
        /// </summary>
        public abstract bool AppliesToCraftingResult(UItemStack stack);

        /// <summary>
        ///     Whether or not you're one of those items that need to check if
        ///     the recipe is valid (ex. repair items).
        /// </summary>
        public abstract bool HandlesCraftingCheck(UItemStack stack);

        /// <summary>
        ///     Validate the recipe.
        /// </summary>
        public abstract bool IsCraftingCheckValid(UItemStack stack, UItemStack input);

        /// <summary>
        ///     Whether or not you handle stack drops.  If true, any extra actions
        ///     that need to occur when a stack is dropped will be referred to 
        ///     StackDrop().
        /// </summary>
        public abstract bool HandlesStackDrop(UEntityPlayer player, UItemStack stack, USlot slot);

        /// <summary>
        ///     Gives you a chance to do something special when a stack is clicked.
        /// </summary>
        public abstract UItemStack StackDrop(UEntityPlayer player, UItemStack stack, USlot slot);

        /// <summary>
        ///     Applies changes to the item I'm crafting into.
        /// </summary>
        public abstract void ApplyToCraftingResult(UItemStack stack);

        /// <summary>
        ///     Whether or not this item has a replacement item it should leave
        ///     in the crafting grid upon crafting (ex. potions, boxes with items
        ///     inside, buckets, etc...).
        /// </summary>
        public abstract bool HasContainerItem(UItemStack stack);
        /// <summary>
        ///     The replacement item for a crafting result.
        /// </summary>
        public abstract UItemStack GetContainerItemStack(UItemStack stack);

        /// <summary>
        /// Allows you to control whether or not this item's container
        /// leaves the crafting grid (ex. buckets). Some containers
        /// need to be left in the grid.
        /// </summary>
        public abstract bool DoesContainerItemLeaveCraftingGrid(UItemStack stack);
        #endregion

        #region Smelting Stuffs
        /// <summary>
        ///     Allows you to control smelting results.
        /// </summary>
        public abstract bool HasSmeltingResult(UItemStack stack);
        /// <summary>
        ///     The result of this item when smelting.
        /// </summary>
        public abstract UItemStack GetSmeltingResult(UItemStack stack);

        /// <summary>
        /// Whether or not you have custom burn times.
        /// </summary>
        public abstract bool HasItemBurnTime(UItemStack stack);
        /// <summary>
        /// Allows you to specify burn times.
        /// </summary>
        public abstract int GetItemBurnTime(UItemStack stack);
        #endregion

        /// <summary>
        /// Returns the stack that should replace the used one; UItemBase returns it unchanged.
        /// </summary>
        public abstract UItemStack UseItem(IGame game, IEntity entity, UItemStack stack, int argument);

        /// <summary>
        /// Returns the <see cref="UItemClass">class</see> of the item.
        /// This is used to color the name when displaying item information on the
        /// hotbar, for example.
        /// </summary>
        public abstract UItemClass GetClass(IGame game, IEntity entity, UItemStack stack);

        /// <summary>
        ///     Registers textures for this item.
        /// </summary>
        public abstract void RegisterTextures(IGame game);

        /// <summary>
        ///     Gets the texture for a specified stack at a specified render pass.
        /// </summary>
        public abstract System.Drawing.Bitmap GetTexture(IGame game, IEntity entity, UItemStack stack, int renderPass);

        /// <summary>
        ///     Whether or not this item is drawn in more than one render pass.
        /// </summary>
        public abstract bool RequiresMultipleRenderPasses();

        /// <summary>
        ///     Called when this item is updated for an entity.
        /// </summary>
        public abstract void OnUpdate(IGame game, IEntity entity, UItemStack stack);

        /// <summary>
        ///     Called when an item is updated in an inventory.
        /// </summary>
        public abstract void OnUpdateInInventory(IGame game, IInventory inventory, int slot, UItemStack stack);

        /// <summary>
        ///     Determines whether this tool has the ability to harvest a 
        ///     specified block.
        /// </summary>
        public abstract bool CanToolHarvestBlock(UItemStack stack, UBlockInfo blockInfo);

        /// <summary>
        ///     Gets the strength of this tool for mining a specific block.
        /// </summary>
        public abstract float GetStrVsBlock(UItemStack stack, UBlockInfo blockInfo);

        /// <summary>
        ///     Returns the base damage of an item.
        /// </summary>
        public abstract int GetDamageVsEntity(UItemStack stack, IEntity entity);
    }
}
