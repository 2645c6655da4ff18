/*
 * Turns an inventory into a crafting grid of rows × columns slots that reports changes to its
 * owning container. Only SetStack and DecrStackSize call OnCraftMatrixChanged. PutStack and Clear
 * are inherited and only reach OnInventoryChange, which this class does not override.
 */
using SputnikGame.LInventorySystem.LContainers;

namespace SputnikGame.LInventorySystem.LInventories
{
	public class UInventoryCrafting : UInventory
	{
		private readonly UContainer _container;
		
		public int Rows { get; }

		public int Columns { get; }

		public int Width { get; }
		/// <summary>
		/// Width is set from rows, so grid positions use a stride of rows.
		/// </summary>
		public UInventoryCrafting(UContainer container, int rows, int columns) : base(rows * columns)
		{
			_container = container;
			Width = rows;
			Rows = rows;
			Columns = columns;
		}
		/// <summary>
		/// Only x is range-checked. y is left to GetStack's bounds check. With rows 3 and columns
		/// 2, position (1, 1) maps to index 1 + 1 × 3 = 4.
		/// </summary>
		public virtual UItemStack GetStackInRowAndColumn(int x, int y)
		{
			if (x < 0 || x >= Width)
			{
				return null;
			}
			int index = x + y * Width;
			return GetStack(index);
		}
		public override UItemStack DecrStackSize(int slot, long size)
		{
			if (Items[slot] == null) return null;
			if (Items[slot].StackSize <= size)
			{
				UItemStack removed = Items[slot];
				Items[slot] = null;
				_container.OnCraftMatrixChanged(this);
				return removed;
			}
			UItemStack split = Items[slot].SplitStack(size);
			if (Items[slot].StackSize == 0L)
			{
				Items[slot] = null;
			}
			_container.OnCraftMatrixChanged(this);
			return split;
        }
		public override void SetStack(int slot, UItemStack stack)
		{
			base.SetStack(slot, stack);
			// The container is notified even when base.SetStack ignored an invalid slot.
			_container.OnCraftMatrixChanged(this);
		}
	}
}
