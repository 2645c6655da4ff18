using Sputnik.LGenerics;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem.LInventories;

namespace SputnikGame.LInventorySystem.LCrafting
{
    /// <summary>
    /// A recipe that only asks for its ingredients, wherever they lie in the grid. Every
    /// ingredient (a UItemStack or an ore dictionary name) must be met by its own occupied cell,
    /// and no other cell may be occupied.
    /// </summary>
    public class UShapelessRecipe : IRecipe
    {
        public readonly USafeList<object> RecipeItems;

        private readonly UItemStack _output;

        public UShapelessRecipe(UItemStack output, USafeList<object> items)
        {
            _output = output;
            RecipeItems = items;
        }

        public bool Matches(UInventoryCrafting inventory)
        {
            USafeList<object> wanted = new USafeList<object>(RecipeItems.Content);

            for (int i = 0; i < inventory.Size; i++)
            {
                UItemStack stack = inventory.GetStack(i);
                if (stack == null)
                    continue;

                // Each occupied cell uses up the first ingredient it satisfies; a cell that
                // satisfies none, or one too many, fails the recipe.
                int index = wanted.FindIndex(ingredient => UCraftingManager.IngredientMatches(ingredient, stack));
                if (index < 0)
                    return false;
                wanted.RemoveAt(index);
            }

            return wanted.Count == 0;
        }

        /// <summary>
        /// A copy of the output, so taking it never changes the recipe.
        /// </summary>
        public UItemStack GetCraftingResult(UInventoryCrafting inventory)
        {
            return _output.Clone;
        }

        public int GetRecipeSize()
        {
            return RecipeItems.Count;
        }

        public UItemStack GetRecipeOutput()
        {
            return _output;
        }
    }
}
