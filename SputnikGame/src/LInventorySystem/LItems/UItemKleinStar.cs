/*
 * Defines a single-stacking item that stores EMC in its stack and shows how full it is through the
 * damage bar. The stored and maximum EMC are read through UKleinStarUtils on each call.
 * DamageCheck turns their ratio into a damage value, which OnUpdate writes back to the stack and
 * GetItemDamageForDisplay reports for drawing. The item's EMC worth adds the stored EMC on top of
 * the value computed for the stack.
 */
using Sputnik;
using Sputnik.LGenerics;
using Sputnik.LString;
using Sputnik.LUtils;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LUtils;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LInventorySystem.LItems
{
    public class UItemKleinStar : UItemBase, ICustomEmcValue
    {
        public override string Name { get; }
        public override bool IsDisposed { get; set; }

        private readonly string _displayName;
        private readonly string _iconName;
        private readonly int _kleinType;
        private readonly int _kleinMaxDamage;

        /// <summary>
        /// Derived from the constructor's kleinType, so type 0 gives level 1. The info text reads
        /// the level from the stack instead.
        /// </summary>
        public int Level => _kleinType + 1;

        public UItemKleinStar(string displayName, string iconName, int kleinType)
        {
            Name = iconName;
            _displayName = displayName;
            _kleinType = kleinType;
            _kleinMaxDamage = 1000;
            _iconName = iconName;

            // Maximum damage is one above _kleinMaxDamage, so DamageCheck's largest result, 1000
            // for an empty star, stays below it.
            SetMaxDamage(null, _kleinMaxDamage + 1);
            SetInvincible(null, true);
            SetDamageable(null, true);
            SetMaxStackSize(null, 1);
        }

        public override string GetDisplayName(IGame game, IEntity entity, UItemStack stack) => "&6" + _displayName;

        public override string GetDescription(IGame game, IEntity entity, UItemStack stack) => "Portable EMC storage and powers some items/interfaces";

        public override void RegisterTextures(IGame game)
        {
            if (game.Side == USide.Server) return;
            ItemTexture = UBitmapUtils.ByteArrayToBitmap(UResourceGrabber.GetResource("./LImages/Interface/Items/KleinStar/" + _iconName + ".png", false, false));
        }

        public override void GetInfoText(IGame game, IEntity entity, UItemStack stack, USafeArray<string> text)
        {
            long kleinEmc = UKleinStarUtils.GetKleinEmc(stack);
            long kleinMaxEmc = UKleinStarUtils.GetKleinStarMaxEmc(stack);

            string kleinEmcStr = UKleinStarUtils.FormatEmc(kleinEmc);
            string kleinMaxEmcStr = UKleinStarUtils.FormatEmc(kleinMaxEmc);

            UStringBuilder sb = new UStringBuilder();
            sb.Append("Has ");
            sb.Append(kleinEmcStr);
            sb.Append("/");
            sb.Append(kleinMaxEmcStr);
            sb.Append(" EMC.");

            text.Add("Level " + UKleinStarUtils.GetKleinLevel(stack));
            text.Add(sb.ToString());

            base.GetInfoText(game, entity, stack, text);
        }

        public override long GetItemDamageForDisplay(UItemStack stack) => DamageCheck(stack);

        public override void OnUpdate(IGame game, IEntity entity, UItemStack stack)
        {
            // The stack is written only when the value differs, so a stack whose damage already
            // matches is left untouched.
            long result = DamageCheck(stack);

            if (stack.ItemDamage != result)
                stack.SetItemDamage(result);

            base.OnUpdate(game, entity, stack);
        }

        /// <summary>
        /// Maps the fill ratio to damage inversely. With 250 of 1000 EMC the rate is 0.25 and the
        /// result is 1000 - 250 = 750. An empty star or one with zero capacity gives 1000. A full
        /// star computes 0, which is raised to 1, so the result always lies in 1..1000.
        /// </summary>
        public long DamageCheck(UItemStack stack)
        {
            long kleinEmc = UKleinStarUtils.GetKleinEmc(stack);

            if (kleinEmc == 0)
                return _kleinMaxDamage;

            long kleinMaxEmc = UKleinStarUtils.GetKleinStarMaxEmc(stack);

            if (kleinMaxEmc <= 0)
                return _kleinMaxDamage;

            double rate = kleinEmc / (double)kleinMaxEmc;

            double result = _kleinMaxDamage - (_kleinMaxDamage * rate);

            if (result <= 0) result = 1;
            if (result > _kleinMaxDamage) result = _kleinMaxDamage;
            return (long)result;
        }

        #region ICustomEmcValue

        /// <summary>
        /// Adds the stored EMC to the value computed for the stack, so a charged star is worth more
        /// than an empty one.
        /// </summary>
        public long GetCustomEmcValue(UItemStack stack, long stackValue) => stackValue + UKleinStarUtils.GetKleinEmc(stack);

        #endregion ICustomEmcValue
    }
}
