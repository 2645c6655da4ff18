/*
 * A crafting recipe: it matches a crafting grid, builds the result from that grid, and reports its
 * size and plain output.
 */
using SputnikGame.LInventorySystem;
using SputnikGame.LInventorySystem.LInventories;

namespace SputnikGame.LInterfaces;

public interface IRecipe
{
	bool        Matches(UInventoryCrafting inventory);
	UItemStack  GetCraftingResult(UInventoryCrafting inventory);
	int         GetRecipeSize();
	UItemStack  GetRecipeOutput();
}
