/*
 * Holds one shared table of furnace smelting recipes and fuel burn times, reached through
 * Smelting(). A smelting result is looked up first from the stack itself, then by match in the
 * recipe table, then through each ore-dictionary variant of the stack. A burn time goes through a
 * fallback chain: the value the stack supplies, a per-stack entry, ore names, block material, then
 * item material, with 0 meaning not a fuel. Each setter replaces any earlier entry, and Clear
 * empties every table.
 */
using System.Collections.Generic;
using Sputnik.LGenerics;
using SputnikGame.LWorld.LBlocks;

namespace SputnikGame.LInventorySystem.LCrafting.LFurnace
{
	public class UFurnaceRecipes
	{
		/// <summary>
		/// Built once when the type initializes; with the private constructor this is the only
		/// instance.
		/// </summary>
		private static readonly UFurnaceRecipes SmeltingBase = new UFurnaceRecipes();
		private readonly UItemStackDictionary<UItemStack> _smeltingList;
		private readonly UItemStackDictionary<int> _burnTimes;
		private readonly USafeDictionary<string, int> _oreBurnTimes;
		private readonly USafeDictionary<UBlockMaterial, int> _blockMaterialBurnTimes;
		private readonly USafeDictionary<UItemMaterial, int> _itemMaterialBurnTimes;

		private UFurnaceRecipes()
		{
			_smeltingList = new UItemStackDictionary<UItemStack>();
			_burnTimes = new UItemStackDictionary<int>();
			_oreBurnTimes = new USafeDictionary<string, int>();
			_blockMaterialBurnTimes = new USafeDictionary<UBlockMaterial, int>();
			_itemMaterialBurnTimes = new USafeDictionary<UItemMaterial, int>();
		}
		
		public void Clear()
		{
			_smeltingList.Clear();
			_burnTimes.Clear();
			_oreBurnTimes.Clear();
			_blockMaterialBurnTimes.Clear();
			_itemMaterialBurnTimes.Clear();
		}

		public void AddSmelting(UItemStack inputStack, UItemStack outputStack)
		{
			_smeltingList.Add(inputStack, outputStack);
		}

		public UItemStack GetSmeltingResult(UItemStack stack)
		{
			if (stack.HasSmeltingResult())
			{
				return stack.GetSmeltingResult();
			}

			UItemStack match = _smeltingList.GetMatch(stack);
			if (match != null)
			{
				return match;
			}

			// Variants are tried in the order the ore dictionary returns them, and the first
			// registered match wins; null means the stack does not smelt.
			var variants = UCraftingManager.OreDict.GetOres(stack);
			foreach (UItemStack variant in variants.Content)
			{
				match = _smeltingList.GetMatch(variant);
				if (match != null)
				{
					return match;
				}
			}

			return null;
		}

		public KeyValuePair<UItemStack, UItemStack>[] GetSmeltingList()
		{
			return _smeltingList.Content;
		}

		public bool HasBurnTime(UItemStack stack)
		{
			return GetItemBurnTime(stack) > 0;
		}

		public void SetBurnTime(UItemStack stack, int burnTime)
		{
			// Removing first makes this a replace, so a time of zero or less just deletes the
			// entry. For example, SetBurnTime(stack, 0) drops the per-stack time, and a later
			// fallback stage may still give it one.
			_burnTimes.Remove(stack);
			if (burnTime > 0)
			{
				_burnTimes.Add(stack, burnTime);
			}
		}

		public void SetBurnTime(string oreName, int burnTime)
		{
			_oreBurnTimes.Remove(oreName);
			if (burnTime > 0)
			{
				_oreBurnTimes.Add(oreName, burnTime);
			}
		}

		public void SetBurnTime(UBlockMaterial material, int burnTime)
		{
			_blockMaterialBurnTimes.Remove(material);
			if (burnTime > 0)
			{
				_blockMaterialBurnTimes.Add(material, burnTime);
			}
		}

		public void SetBurnTime(UItemMaterial material, int burnTime)
		{
			_itemMaterialBurnTimes.Remove(material);
			if (burnTime > 0)
			{
				_itemMaterialBurnTimes.Add(material, burnTime);
			}
		}

		public int GetItemBurnTime(UItemStack stack)
		{
			if (stack.HasItemBurnTime())
			{
				return stack.GetItemBurnTime();
			}

			if (_burnTimes.TryGetMatch(stack, out int burnTime))
			{
				return burnTime;
			}
			
			var oreDict = UCraftingManager.OreDict;
			var oreNames = oreDict.GetOreNames(stack);
			// The first ore name with a registered time wins, so an item listed under two names
			// takes the time of whichever name comes first.
			foreach (string oreName in oreNames)
			{
				if (_oreBurnTimes.TryGetValue(oreName, out burnTime))
				{
					return burnTime;
				}
			}

			UBlockMaterial blockMaterial = stack.BlockObj?.Material;
			if (blockMaterial != null && _blockMaterialBurnTimes.TryGetValue(blockMaterial, out burnTime))
			{
				return burnTime;
			}

			// Item material is read only for item-only stacks; other stacks rely on the block
			// material check above.
			UItemMaterial itemMaterial = stack.IsItemOnly ? stack.ItemObj?.Material : null;
			if (itemMaterial != null && _itemMaterialBurnTimes.TryGetValue(itemMaterial, out burnTime))
			{
				return burnTime;
			}

			return 0;
		}

		/// <summary>
		/// These overloads each read a single table, without the stack fallback chain.
		/// </summary>
		public int GetItemBurnTime(string oreName)
		{
			if (_oreBurnTimes.TryGetValue(oreName, out int burnTime))
			{
				return burnTime;
			}
			return 0;
		}
		
		public int GetItemBurnTime(UBlockMaterial material)
		{
			if (_blockMaterialBurnTimes.TryGetValue(material, out int burnTime))
			{
				return burnTime;
			}
			return 0;
		}
		
		public int GetItemBurnTime(UItemMaterial material)
		{
			if (_itemMaterialBurnTimes.TryGetValue(material, out int burnTime))
			{
				return burnTime;
			}
			return 0;
		}

		public static UFurnaceRecipes Smelting()
		{
			return SmeltingBase;
		}
	}
}
