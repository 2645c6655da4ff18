/*
 * A concrete UItem with working defaults that a subclass can override one member at a time. The
 * private fields hold the stack-size, damage, repair and invincibility settings. The Set and Get
 * methods ignore their stack argument, so a change applies to the item type and therefore to every
 * stack of it. GetInfoText assembles tooltip lines from the furnace, ore-dictionary, EMC and
 * crafting registries. Most other hooks return neutral values such as false, null, 0 or the stack
 * unchanged.
 */
using SputnikGame.LInterfaces;
using Sputnik.LUtils;
using SputnikGame.LUtils;
using SputnikGame.LInventorySystem.LEnums;
using SputnikGame.LInventorySystem.LSlots;
using SputnikGame.LWorld.LEntities.LTypes;
using SputnikGame.LWorld.LBlocks;
using Sputnik.LGenerics;
using SputnikGame.LInventorySystem.LCrafting;
using SputnikGame.LInventorySystem.LCrafting.LFurnace;
using SputnikGame.LInventorySystem.LEmc;
using System.Drawing;

namespace SputnikGame.LInventorySystem {
    public class UItemBase : UItem, IDyeable {
        /// <summary>
        /// These fields hold one value per item instance, not per stack.
        /// </summary>
        private bool _canRepair;
        private bool _damageable;
        private bool _invincible;
        private long _maxDamage;
        private long _maxStackSize;

        /// <summary>
        /// UItem.Id is a hash of Name computed on first use, so any subclass that keeps this Name
        /// gets the same Id as any other that keeps it.
        /// </summary>
        public override string Name {
            get { return "ItemBase"; }
        }

        public override System.Drawing.Bitmap ItemTexture { get; set; }
        public override bool IsDisposed { get; set; }

        /// <summary>
        /// An item starts out not damageable, which makes IsRepairable false even though the repair
        /// flag starts out true.
        /// </summary>
        public UItemBase() {
            IsTool = false;
            IsBlock = false;

            _maxStackSize = UGameConstants.DefaultInventorySlotSize;
            _maxDamage = 0;
            _damageable = false;
            _invincible = false;

            _canRepair = true;

            ShowInPickers = true;
            Material = UItemMaterial.Default;
        }

        public override void Dispose() { }

        public override string GetName() {
            return Name;
        }
        public override string GetDisplayName(IGame game, IEntity entity, UItemStack stack) {
            return Name;
        }

        public override string GetDescription(IGame game, IEntity entity, UItemStack stack) {
            return "";
        }

        /// <summary>
        /// Appends sections in a fixed order: smelting result, burn time, ore names, EMC (only when
        /// AllowEmc is on), and finally whether the item can be crafted. The smelting and burn-time
        /// sections are skipped when they do not apply.
        /// </summary>
        public override void GetInfoText(IGame game, IEntity entity, UItemStack stack, USafeArray<string> text) {
            UItemStack smelting = UFurnaceRecipes.Smelting().GetSmeltingResult(stack);
            if (smelting != null) {
                text.Add("&aSmelts to:");
                text.Add(smelting.StackSize + " x " + smelting.GetDisplayName(game, entity));
            }

            // The burn time is converted from ticks to seconds and truncated to whole seconds for
            // display. A stack of 4 items at 10 seconds each also shows a stack line of 40
            // seconds. A zero-size stack shows only the per-item time.
            if (UFurnaceRecipes.Smelting().HasBurnTime(stack)) {
                var MaxFuelProvided = UFurnaceRecipes.Smelting().GetItemBurnTime(stack);
                double secsFuelMax = UGameUtils.TickToSeconds(MaxFuelProvided);
                text.Add("&aBurn time:");
                string f1 = UStringUtils.SecondsToText((ulong)secsFuelMax);
                if (stack.StackSize > 0) {
                    string f2 = UStringUtils.SecondsToText((ulong)(secsFuelMax * stack.StackSize));
                    text.Add(f1);
                    text.Add("(Stack: " + f2 + ")");
                }
                else {
                    text.Add(f1);
                }
            }

            // When the item has no ore names, the returned array is empty and no section is added.
            string[] retrievedOres = UCraftingManager.OreDict.GetOreNames(stack);
            if (retrievedOres.Length > 0) {
                text.Add("&aInterchangeable as:");
                foreach (string name in retrievedOres) {
                    text.Add(name);
                }
            }

            // An EMC value of zero or less shows the no-value line. A single item shows one line,
            // and for a stack of 1 the product it displays equals the per-item value.
            if (UGameConstants.AllowEmc) {
                long emcValue = UEmcRegistry.Emc.GetEmc(stack);
                if (emcValue > 0) {
                    if (stack.StackSize > 1) {
                        text.Add("&aEMC Value (Item): &6" + UKleinStarUtils.FormatEmc(emcValue));
                        text.Add("&aEMC Value (Stack): &6" + UKleinStarUtils.FormatEmc(emcValue * stack.StackSize));
                    }
                    else {
                        text.Add("&aEMC Value: &6" + UKleinStarUtils.FormatEmc(emcValue * stack.StackSize));
                    }
                }
                else {
                    text.Add("&cNo EMC value");
                }
            }

            // Craftability is checked against stack.BaseStack, not against the stack itself.
            if (UCraftingManager.CraftingMan.IsCraftable(stack.BaseStack)) {
                text.Add("&aCan be crafted");
            }
            else {
                text.Add("&cCannot be crafted");
            }
        }

        public override bool HasSlotDrawOverride(IGame game, IEntity entity, UItemStack stack) { return false; }

        public override UItemStack GetSlotDrawOverride(IGame game, IEntity entity, UItemStack stack) { return null; }

        public override void SetMaxStackSize(UItemStack stack, long size) {
            _maxStackSize = size;
        }
        public override long GetMaxStackSize(UItemStack stack) {
            return _maxStackSize;
        }

        public override bool IsDamageable(UItemStack stack) {
            return _damageable;
        }
        public override void SetDamageable(UItemStack stack, bool damageable) {
            _damageable = damageable;
        }
        /// <summary>
        /// Setting a max damage also makes the item damageable.
        /// </summary>
        public override void SetMaxDamage(UItemStack stack, long maxDamage) {
            _maxDamage = maxDamage;
            _damageable = true;
        }
        public override long GetMaxDamage(UItemStack stack) {
            return _maxDamage;
        }
        public override bool IsInvincible(UItemStack stack) {
            return _invincible;
        }
        public override void SetInvincible(UItemStack stack, bool invincible) {
            _invincible = invincible;
        }
        /// <summary>
        /// The value is read back after it is set, and anything below 0 is clamped to 0. There is
        /// no upper clamp here.
        /// </summary>
        public override void SetItemDamageForStack(UItemStack stack, long value) {
            stack.ItemDamage = value;
            if (stack.ItemDamage < 0) {
                stack.ItemDamage = 0;
            }
        }
        public override long GetItemDamageForDisplay(UItemStack stack) { return -1; }
        public override Color GetItemColorForDisplay(UItemStack stack) { return Color.White; }

        /// <summary>
        /// Both flags are required, so SetRepairable(true) on a non-damageable item still yields
        /// false.
        /// </summary>
        public override bool IsRepairable(UItemStack stack) {
            return _canRepair && IsDamageable(stack);
        }
        public override void SetRepairable(UItemStack stack, bool canRepair) {
            _canRepair = canRepair;
        }

        public override bool HasContainerItem(UItemStack stack) { return false; }
        public override UItemStack GetContainerItemStack(UItemStack stack) { return null; }
        public override bool DoesContainerItemLeaveCraftingGrid(UItemStack stack) { return false; }

        public override bool AppliesToCraftingResult(UItemStack stack) { return false; }
        public override void ApplyToCraftingResult(UItemStack stack) { }

        public override bool HasSmeltingResult(UItemStack stack) { return false; }
        public override UItemStack GetSmeltingResult(UItemStack stack) { return null; }

        public override bool HandlesCraftingCheck(UItemStack stack) { return false; }
        public override bool IsCraftingCheckValid(UItemStack stack, UItemStack input) { return false; }

        public override bool HandlesStackDrop(UEntityPlayer player, UItemStack stack, USlot slot) {
            return false;
        }
        public override UItemStack StackDrop(UEntityPlayer player, UItemStack stack, USlot slot) {
            return null;
        }

        public override bool HasItemBurnTime(UItemStack stack) { return false; }

        public override int GetItemBurnTime(UItemStack stack) { return 0; }


        /// <summary>
        /// Using the item has no effect and hands back the same stack.
        /// </summary>
        public override UItemStack UseItem(IGame game, IEntity entity, UItemStack stack, int argument) {
            return stack;
        }

        public override UItemClass GetClass(IGame game, IEntity entity, UItemStack stack) { return UItemClass.Common; }

        public override void RegisterTextures(IGame game) { }

        public override System.Drawing.Bitmap GetTexture(IGame game, IEntity entity, UItemStack stack, int renderPass) {
            return ItemTexture;
        }

        public override bool RequiresMultipleRenderPasses() {
            return false;
        }

        public override void OnUpdate(IGame game, IEntity entity, UItemStack stack) { }

        public override void OnUpdateInInventory(IGame game, IInventory inventory, int slot, UItemStack stack) { }

        public override bool CanToolHarvestBlock(UItemStack stack, UBlockInfo blockInfo) { return false; }

        /// <summary>
        /// A neutral mining strength of 1.0 is returned for every block.
        /// </summary>
        public override float GetStrVsBlock(UItemStack stack, UBlockInfo blockInfo) {
            return 1.0F;
        }

        public override int GetDamageVsEntity(UItemStack stack, IEntity entity) { return 0; }

        /// <summary>
        /// The IDyeable members report no dye support and no color, and both setters do nothing.
        /// </summary>
        public virtual bool IsDyeable(UItemStack itemStack) {
            return false;
        }
        public virtual bool HasColor(UItemStack itemStack) {
            return false;
        }
        public virtual Color GetColor(UItemStack stack) {
            return Color.White;
        }
        public virtual void SetColor(UItemStack stack, Color color) {
        }
        public virtual void RemoveColor(UItemStack stack) {
        }
    }
}
