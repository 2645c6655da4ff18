/*
 * Static helpers that store, clamp, spend and format the energy value kept on item stacks whose
 * item is a UItemKleinStar. The value lives in the stack's NBT under "@KleinEmc". Readers and
 * writers go through GetKleinEmc and SetKleinEmc, which keep it between zero and a per-level cap
 * from GetKleinStarMaxEmc. The add, take and decrement helpers read the current value, change it
 * and write it back. ConsumeKleinStarPoint looks through a player's main inventory and then the
 * hot bar for one star that can pay the whole amount.
 */
using System;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem;
using SputnikGame.LInventorySystem.LInventories;
using SputnikGame.LInventorySystem.LItems;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LUtils {
    public static class UKleinStarUtils {

        /// <summary>
        /// Uses one decimal place and keeps at most three characters before the suffix.
        /// </summary>
        public static String FormatEmc(long value) {
            return FormatEmc(value, 1, 3);
        }

        /// <summary>
        /// The largest matching unit is scaled, rounded to digits places and then cut to maxSize
        /// characters. For 12,345 this gives 12.345, rounded to 12.3, then "12.3" cut to "12.", and
        /// finally "12K" once the trailing dot is dropped.
        /// </summary>
        public static String FormatEmc(long value, int digits, int maxSize) {
            // The sign is removed here and put back at the end, so the unit checks only ever
            // compare a non-negative magnitude.
            double valueDouble = value;
            bool isNegative = valueDouble < 0;
            if (isNegative) {
                valueDouble = Math.Abs(valueDouble);
            }

            // Units run from largest to smallest, so the first divisor the value reaches picks the
            // biggest suffix that applies; the two arrays must stay index-aligned.
            double[] divisors = { 1e18, 1e15, 1e12, 1e9, 1e6, 1e3 };
            string[] suffixes = { "QT", "Q", "T", "B", "M", "K" };

            for (int i = 0; i < divisors.Length; i++) {
                if (valueDouble >= divisors[i]) {
                    double rounded = Math.Round(valueDouble / divisors[i], digits);
                    string str = rounded.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    // Cutting the string truncates rather than rounds, so 123.5 becomes "123".
                    if (str.Length > maxSize) {
                        str = str.Substring(0, maxSize);
                    }
                    // Обрезаем конечную точку, если есть
                    if (str.Length > 0 && str[str.Length - 1] == '.') {
                        str = str.Substring(0, str.Length - 1);
                    }
                    string result = str + suffixes[i];
                    return isNegative ? "-" + result : result;
                }
            }

            // Magnitudes below 1000 are printed without a suffix, using invariant-culture digits.
            string plain = valueDouble.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return isNegative ? "-" + plain : plain;
        }

        /// <summary>
        /// Both null stacks and non-star stacks show "0" instead of a formatted value.
        /// </summary>
        public static string GetKleinEmcForDisplay(UItemStack stack) {
            if (stack == null) {
                return "0";
            }
            if (!IsKleinStar(stack)) {
                return "0";
            }
            return FormatEmc(GetKleinEmc(stack));
        }

        /// <summary>
        /// Получает текущий EMC звезды клейна из NBT тегов
        /// </summary>
        /// <param name="stack">Стек предметов со звездой клейна</param>
        /// <returns>Количество EMC в звезде</returns>
        public static long GetKleinEmc(UItemStack stack) {
            // Reading can also write: a stored value outside the range from zero to the cap is
            // rewritten through SetKleinEmc before it is returned.
            if (stack == null) {
                return 0;
            }

            // Получаем максимальный EMC для уровня
            long maxEmc = GetKleinStarMaxEmc(stack);

            // Читаем EMC из NBT тегов
            long emc = stack.TagForced.GetStackTagNbt().GetLong("@KleinEmc");

            // Если EMC отрицательный, устанавливаем в 0
            if (emc < 0) {
                // The tag is read again after the write, so the caller gets the clamped value that
                // is now stored.
                SetKleinEmc(stack, 0);
                return stack.TagForced.GetStackTagNbt().GetLong("@KleinEmc");
            }

            // Если EMC больше максимального, ограничиваем максимумом
            if (emc > maxEmc) {
                SetKleinEmc(stack, maxEmc);
                return stack.TagForced.GetStackTagNbt().GetLong("@KleinEmc");
            }

            return emc;
        }

        /// <summary>
        /// Устанавливает EMC звезды клейна, ограничивая его максимумом для уровня
        /// </summary>
        /// <param name="stack">Стек предметов со звездой клейна</param>
        /// <param name="emc">Количество EMC для установки</param>
        public static void SetKleinEmc(UItemStack stack, long emc) {
            // The value is clamped in two steps, first to the cap and then to zero. When the cap
            // is 0, because the stack is not a star or its level is unknown, every value is stored
            // as 0.
            if (stack == null) {
                return;
            }

            // Получаем максимальный EMC для уровня
            long maxEmc = GetKleinStarMaxEmc(stack);

            // Ограничиваем EMC максимумом
            if (emc > maxEmc) {
                emc = maxEmc;
            }

            // Ограничиваем минимум 0
            if (emc < 0) {
                emc = 0;
            }

            // Сохраняем EMC в NBT теги
            stack.TagForced.GetStackTagNbt().SetLong("@KleinEmc", emc);
        }
        /// <summary>
        /// Устанавливает EMC звезды клейна до максимального значения
        /// </summary>
        /// <param name="stack">Стек предметов со звездой клейна</param>
        public static void SetKleinToMaxEmc(UItemStack stack) {
            // Writes the cap directly without going through SetKleinEmc; for a non-star stack the
            // stored value is 0.
            if (stack == null) {
                return;
            }

            // Получаем максимальный EMC для уровня
            long maxEmc = GetKleinStarMaxEmc(stack);

            // Устанавливаем максимальный EMC
            stack.TagForced.GetStackTagNbt().SetLong("@KleinEmc", maxEmc);
        }
        /// <summary>
        /// Проверяет, является ли предмет звездой клейна
        /// </summary>
        /// <param name="stack">Стек предметов</param>
        /// <returns>true, если предмет является звездой клейна, иначе false</returns>
        public static bool IsKleinStar(UItemStack stack) {
            if (stack == null) {
                return false;
            }
            return stack.ItemObj is UItemKleinStar;
        }

        public static int GetKleinLevel(UItemStack stack) {
            if (!IsKleinStar(stack)) {
                return -1;
            }
            // The cast cannot fail here because IsKleinStar has just confirmed the item type.
            return ((UItemKleinStar)stack.ItemObj).Level;
        }

        public static bool CanIncreaseKleinStarPoints(IGame game, UItemStack stack) {
            // Filling a star is only allowed on the server, so client calls always get false; game
            // itself must not be null.
            if (game.Side != USide.Server) {
                return false;
            }
            if (stack == null) {
                return false;
            }
            if (!IsKleinStar(stack)) {
                return false;
            }
            long emc = GetKleinEmc(stack);
            long maxEmc = GetKleinStarMaxEmc(stack);
            return emc < maxEmc;
        }

        public static bool AddKleinStarPoints(UItemStack stack, long emc) {
            return AddKleinStarPoints(stack, emc, false);
        }
        public static bool AddKleinStarPoints(UItemStack stack, long emc, bool strict) {
            if (stack == null) {
                return false;
            }

            if (!IsKleinStar(stack)) {
                return false;
            }

            // Example for a level-1 star (cap 50,000): it holds 45,000 and 10,000 is added, giving
            // 55,000. In strict mode this returns false and nothing changes; otherwise the value
            // is capped at 50,000 and the call returns true.
            long emcToSet = GetKleinEmc(stack) + emc;
            long maxEmc = GetKleinStarMaxEmc(stack);
            if (emcToSet > maxEmc) {
                if (strict) {
                    return false;
                } else {
                    emcToSet = maxEmc;
                }
            }

            SetKleinEmc(stack, emcToSet);
            return true;
        }
        public static bool TakeKleinStarPoints(UItemStack stack, long emc) {
            if (stack == null) {
                return false;
            }
            if (!IsKleinStar(stack)) {
                return false;
            }
            long emcToSet = GetKleinEmc(stack);
            // Taking is all-or-nothing: if the star holds less than requested, it returns false
            // and leaves the value unchanged.
            if (emcToSet < emc) {
                return false;
            }
            emcToSet = emcToSet - emc;
            if (emcToSet < 0) {
                emcToSet = 0;
            }
            SetKleinEmc(stack, emcToSet);
            return true;
        }

        /// <summary>
        /// Only runs on the server. The first star in slot order that holds at least emc pays the
        /// whole amount, and the cost is never split across stars.
        /// </summary>
        public static bool ConsumeKleinStarPoint(UEntityPlayer player, long emc) {
            if (player == null) {
                return false;
            }

            if (player.Game.Side != USide.Server) {
                return false;
            }
            // Перебираем инвентарь игрока ищем звезды клейна и пробуем уменьшить энергию
            UInventoryWithUpdates inventory = player.Inventory;
            for (int i = 0; i < inventory.Size; i++) {
                var slotStack = inventory.GetStack(i);
                if (slotStack == null) {
                    continue;
                }
                if (!IsKleinStar(slotStack)) {
                    continue;
                }
                if (TakeKleinStarPoints(slotStack, emc)) {
                    return true;
                }
            }

            // Перебираем панель инвентаря игрока ищем звезды клейна и пробуем уменьшить энергию
            UInventoryWithUpdates inventoryHotBar = player.InventoryHotBar;
            for (int i = 0; i < inventoryHotBar.Size; i++) {
                var slotStack = inventoryHotBar.GetStack(i);
                if (slotStack == null) {
                    continue;
                }
                if (!IsKleinStar(slotStack)) {
                    continue;
                }
                if (TakeKleinStarPoints(slotStack, emc)) {
                    return true;
                }
            }

            // Returns false when no single star can pay, even if several stars together hold
            // enough.
            return false;
        }

        public static long GetKleinStarMaxEmc(UItemStack stack) {
            if (stack == null) {
                return 0L;
            }
            if (!IsKleinStar(stack)) {
                return 0L;
            }
            int kleinLevel = GetKleinLevel(stack);

            // Caps for levels 1 to 6 each grow by a factor of four, starting at 50,000 for level
            // 1. Any other level has a cap of 0, which makes such a star always read as empty.
            return kleinLevel switch {
                1 => 50000L,
                2 => 200000L,
                3 => 800000L,
                4 => 3200000L,
                5 => 12800000L,
                6 => 51200000L,
                _ => 0L,
            };
        }

        /// <summary>
        /// Unlike TakeKleinStarPoints, this spends whatever is there: asking for more than is
        /// stored leaves the star at 0 and reports nothing back.
        /// </summary>
        public static void DecKleinStarPoints(UItemStack stack, long emc) {
            if (stack == null) {
                return;
            }
            if (!IsKleinStar(stack)) {
                return;
            }
            long emcCurrent = GetKleinEmc(stack);
            SetKleinEmc(stack, (emcCurrent - emc) < 0 ? 0 : (emcCurrent - emc));
        }

        /// <summary>
        /// Behaves like GetKleinEmc, but a non-star stack returns 0 without its tag being read or
        /// rewritten.
        /// </summary>
        public static long GetKleinStarPoints(UItemStack stack) {
            if (stack == null) {
                return 0L;
            }
            if (!IsKleinStar(stack)) {
                return 0L;
            }
            return GetKleinEmc(stack);
        }
    }
}
