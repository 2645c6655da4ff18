using System;
using System.Linq;
using Sputnik.LGenerics;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem.LCrafting.LOreDictionary;
using SputnikGame.LInventorySystem.LInventories;
using SputnikGame.LWorld.LBlocks;

namespace SputnikGame.LInventorySystem.LCrafting
{
    /// <summary>
    /// The crafting recipe registry. CraftingMan holds the recipes the game registers, OreDict the
    /// ore names recipes may use in place of a single stack. Recipes are tried in the order they
    /// were added, and the first match wins.
    /// </summary>
    public class UCraftingManager
    {
        /// <summary>
        /// The shared ore dictionary; furnace and EMC lookups use it too.
        /// </summary>
        public static UOreDictionary OreDict = new UOreDictionary();

        /// <summary>
        /// The shared recipe list.
        /// </summary>
        public static UCraftingManager CraftingMan = new UCraftingManager();

        private readonly USafeList<IRecipe> _recipes;

        public UCraftingManager()
        {
            _recipes = new USafeList<IRecipe>();
        }

        public IRecipe AddRecipe(IRecipe recipe)
        {
            _recipes.Add(recipe);
            return recipe;
        }

        /// <summary>
        /// Adds a shaped recipe. The pattern comes first as one string per row, then pairs of a
        /// key character and what it stands for (a UItemStack, UItem, UBlock, UBlockInfo or ore
        /// name). A space, or a character without a pair, is an empty cell. For example
        /// AddRecipe(torches, "C", "S", 'C', coal, 'S', stick) is coal above a stick.
        /// </summary>
        public UShapedRecipe AddRecipe(UItemStack output, params object[] recipe)
        {
            int index = 0;
            USafeList<string> rows = new USafeList<string>();
            while (index < recipe.Length && recipe[index] is string row)
            {
                rows.Add(row);
                index++;
            }

            if (rows.Count == 0)
                throw new ArgumentException("A shaped recipe needs at least one pattern row");

            USafeDictionary<char, object> keys = new USafeDictionary<char, object>();
            for (; index + 1 < recipe.Length; index += 2)
            {
                if (recipe[index] is not char key)
                    throw new ArgumentException($"Expected a key character at argument {index + 1} of the recipe");
                keys[key] = ToIngredient(recipe[index + 1]);
            }

            int width = rows.Content.Max(c => c.Length);
            int height = rows.Count;
            object[] items = new object[width * height];
            for (int y = 0; y < height; y++)
            {
                string row = rows[y];
                for (int x = 0; x < row.Length; x++)
                {
                    items[x + y * width] = keys.TryGetValue(row[x], out object ingredient) ? ingredient : null;
                }
            }

            return (UShapedRecipe)AddRecipe(new UShapedRecipe(width, height, items, output));
        }

        /// <summary>
        /// Adds a shapeless recipe from its ingredients (UItemStack, UItem, UBlock, UBlockInfo or
        /// ore name); one cell per ingredient, so an ingredient listed twice needs two cells.
        /// </summary>
        public UShapelessRecipe AddShapelessRecipe(UItemStack output, params object[] ingredients)
        {
            USafeList<object> items = new USafeList<object>();
            foreach (object ingredient in ingredients)
            {
                items.Add(ToIngredient(ingredient) ?? throw new ArgumentException("A shapeless recipe ingredient cannot be empty"));
            }

            return (UShapelessRecipe)AddRecipe(new UShapelessRecipe(output, items));
        }

        /// <summary>
        /// Stacks, items and blocks become one-item stacks; ore names stay strings. Anything else
        /// is refused.
        /// </summary>
        private static object ToIngredient(object value)
        {
            switch (value)
            {
                case null: return null;
                case string ore: return ore;
                case UItemStack stack: return stack.NormalizedStack;
                case UBlock block: return new UItemStack(block);
                case UBlockInfo blockInfo: return new UItemStack(blockInfo);
                case UItem item: return new UItemStack(item);
                default: throw new ArgumentException($"{value.GetType().Name} cannot be a recipe ingredient");
            }
        }

        /// <summary>
        /// Whether a grid cell meets a recipe cell. A null ingredient wants an empty cell; a stack
        /// wants a crafting-equal stack (so wildcard metadata matches any); an ore name wants any
        /// stack registered under that name.
        /// </summary>
        public static bool IngredientMatches(object ingredient, UItemStack stack)
        {
            if (stack != null && stack.StackSize <= 0)
                stack = null;

            switch (ingredient)
            {
                case null:
                    return stack == null;
                case UItemStack wanted:
                    return stack != null && UItemStack.IsCraftingItemEqual(wanted, stack);
                case string ore:
                    return stack != null && OreDict.GetOres(ore).Any(c => UItemStack.IsCraftingItemEqual(c, stack));
                default:
                    return false;
            }
        }

        /// <summary>
        /// The result of the first recipe the grid matches, as a new stack, or null.
        /// </summary>
        public UItemStack FindMatchingRecipe(UInventoryCrafting inventory)
        {
            foreach (IRecipe recipe in _recipes.Content)
            {
                if (recipe.Matches(inventory))
                    return recipe.GetCraftingResult(inventory);
            }

            return null;
        }

        /// <summary>
        /// Whether some recipe makes this item (compared by id and metadata, not by count).
        /// </summary>
        public bool IsCraftable(UItemStack stack)
        {
            return GetAllCraftable(stack).Length > 0;
        }

        /// <summary>
        /// Whether some recipe takes this item as an ingredient, directly or through an ore name.
        /// </summary>
        public bool IsUsedInCrafting(UItemStack stack)
        {
            return GetAllUsedInCrafting(stack).Length > 0;
        }

        /// <summary>
        /// Every recipe whose output is this item, in registration order.
        /// </summary>
        public IRecipe[] GetAllCraftable(UItemStack stack)
        {
            if (stack == null)
                return new IRecipe[0];

            return _recipes.Content
                .Where(c => c.GetRecipeOutput() != null && UItemStack.IsCraftingItemEqual(c.GetRecipeOutput(), stack))
                .ToArray();
        }

        /// <summary>
        /// Every recipe that has this item among its ingredients, in registration order.
        /// </summary>
        public IRecipe[] GetAllUsedInCrafting(UItemStack stack)
        {
            if (stack == null)
                return new IRecipe[0];

            return _recipes.Content
                .Where(c => GetIngredients(c).Any(ingredient => ingredient != null && IngredientMatches(ingredient, stack)))
                .ToArray();
        }

        private static object[] GetIngredients(IRecipe recipe)
        {
            switch (recipe)
            {
                case UShapedRecipe shaped: return shaped.RecipeItems;
                case UShapelessRecipe shapeless: return shapeless.RecipeItems.Content;
                default: return new object[0];
            }
        }
    }
}
