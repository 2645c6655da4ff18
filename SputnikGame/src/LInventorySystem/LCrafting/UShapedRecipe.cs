using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem.LInventories;

namespace SputnikGame.LInventorySystem.LCrafting
{
    /// <summary>
    /// A recipe whose ingredients must lie in a fixed pattern. The pattern may sit anywhere in a
    /// larger grid and may be mirrored left to right; every grid cell outside it must be empty.
    /// Each entry of RecipeItems, row by row, is a UItemStack, an ore dictionary name (string) or
    /// null for a cell that must stay empty.
    /// </summary>
    public class UShapedRecipe : IRecipe
    {
        public readonly int RecipeWidth;
        public readonly int RecipeHeight;
        public readonly object[] RecipeItems;

        private readonly UItemStack _output;

        public UShapedRecipe(int width, int height, object[] items, UItemStack output)
        {
            RecipeWidth = width;
            RecipeHeight = height;
            RecipeItems = items;
            _output = output;
        }

        public bool Matches(UInventoryCrafting inventory)
        {
            int width = inventory.Width;
            int height = width > 0 ? inventory.Size / width : 0;

            for (int x = 0; x <= width - RecipeWidth; x++)
            {
                for (int y = 0; y <= height - RecipeHeight; y++)
                {
                    if (MatchesAt(inventory, width, height, x, y, false))
                        return true;
                    if (MatchesAt(inventory, width, height, x, y, true))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the whole grid with the pattern's top left corner at (left, top).
        /// </summary>
        private bool MatchesAt(UInventoryCrafting inventory, int width, int height, int left, int top, bool mirrored)
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    int px = x - left;
                    int py = y - top;
                    object ingredient = null;

                    if (px >= 0 && py >= 0 && px < RecipeWidth && py < RecipeHeight)
                    {
                        int column = mirrored ? RecipeWidth - 1 - px : px;
                        ingredient = RecipeItems[column + py * RecipeWidth];
                    }

                    UItemStack stack = inventory.GetStackInRowAndColumn(x, y);
                    if (!UCraftingManager.IngredientMatches(ingredient, stack))
                        return false;
                }
            }

            return true;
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
            return RecipeWidth * RecipeHeight;
        }

        public UItemStack GetRecipeOutput()
        {
            return _output;
        }
    }
}
