using System;
using System.Linq;
using Sputnik.LDateTime;
using Sputnik.LGenerics;
using Sputnik.LNbt;
using SputnikGame.LGraphics;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem.LInventories;
using SputnikGame.LUtils;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LInventorySystem.LEmc;

/// <summary>
/// What a transmutation tablet knows and holds: its stored EMC, the items it has learned, and the
/// 26 slots its screen shows. Slots 0 to 7 take Klein stars (their charge counts as stored EMC),
/// slot 8 is the lock, slot 9 burns items into EMC, and slots 10 to 25 offer learned items that
/// the stored EMC can pay for, one page at a time. The data lives in the tablet stack's tag, so
/// every copy of the tablet with the same Guid shares it.
/// </summary>
public class UTransTabletData : UInventory
{
	public const int InputStart = 0;
	public const int InputCount = 8;
	public const int LockIndex = 8;
	public const int BurnIndex = 9;
	public const int OutputStart = 10;
	public const int OutputCount = 16;
	public const int TotalSlots = OutputStart + OutputCount;

	/// <summary>
	/// The most EMC the tablet itself stores; Klein stars in the input slots hold more.
	/// </summary>
	public const long MaxEmc = 1000000000000L;

	/// <summary>
	/// Identity of the tablet stack this data belongs to, or null when it has none.
	/// </summary>
	public string Guid;

	/// <summary>
	/// Epoch seconds of the last time something new was learned; 0 when never.
	/// </summary>
	public ulong LastLearnTime;

	private readonly IGame _game;
	private readonly USafeList<UItemStack> _knowledge;
	private long _storedEmc;
	private string _filter;
	private int _filterPage;
	private int _pageCount;

	public UTransTabletData(IGame game) : base(TotalSlots)
	{
		_game = game;
		_knowledge = new USafeList<UItemStack>();
		_storedEmc = 0;
		_filter = "";
		_filterPage = 0;
		_pageCount = 1;
		Guid = null;
		LastLearnTime = 0;
	}

	/// <summary>
	/// The learned items, one normalised stack each, in the order they were learned.
	/// </summary>
	public UItemStack[] Knowledge => _knowledge.Content;

	#region EMC

	public long GetStoredInternalEmc()
	{
		return _storedEmc;
	}

	/// <summary>
	/// The tablet's own EMC plus the charge of every Klein star in the input slots.
	/// </summary>
	public long GetStoredEmc()
	{
		long total = _storedEmc;
		for (int i = InputStart; i < InputStart + InputCount; i++)
		{
			total += UKleinStarUtils.GetKleinStarPoints(GetStack(i));
		}
		return total;
	}

	/// <summary>
	/// Sets the tablet's own EMC, kept within 0 and MaxEmc.
	/// </summary>
	public void SetStoredEmc(long emc)
	{
		_storedEmc = Math.Max(0, Math.Min(MaxEmc, emc));
	}

	public bool HasMaxedEmc()
	{
		return _storedEmc >= MaxEmc;
	}

	public long GetSpaceLeft()
	{
		return MaxEmc - _storedEmc;
	}

	/// <summary>
	/// Adds to the tablet's own EMC; anything past MaxEmc is lost.
	/// </summary>
	public void AddEmc(long emc)
	{
		if (emc <= 0)
			return;
		SetStoredEmc(GetSpaceLeft() < emc ? MaxEmc : _storedEmc + emc);
	}

	/// <summary>
	/// Pays from the tablet's own EMC first and takes the rest from the Klein stars in input order.
	/// Returns false, taking nothing, when everything together is not enough.
	/// </summary>
	public bool RemoveEmc(long emc)
	{
		if (emc <= 0)
			return true;
		if (GetStoredEmc() < emc)
			return false;

		long fromTablet = Math.Min(_storedEmc, emc);
		_storedEmc -= fromTablet;
		long left = emc - fromTablet;

		for (int i = InputStart; i < InputStart + InputCount && left > 0; i++)
		{
			UItemStack star = GetStack(i);
			long take = Math.Min(left, UKleinStarUtils.GetKleinStarPoints(star));
			if (take <= 0)
				continue;
			UKleinStarUtils.DecKleinStarPoints(star, take);
			left -= take;
		}

		return true;
	}

	/// <summary>
	/// Moves as much of the tablet's own EMC into the star as it has room for.
	/// </summary>
	public void DumpEnergyToKleinStar(UItemStack star)
	{
		if (!UKleinStarUtils.IsKleinStar(star))
			return;

		long room = UKleinStarUtils.GetKleinStarMaxEmc(star) - UKleinStarUtils.GetKleinEmc(star);
		long moved = Math.Min(room, _storedEmc);
		if (moved <= 0)
			return;

		UKleinStarUtils.AddKleinStarPoints(star, moved);
		_storedEmc -= moved;
	}

	#endregion

	#region Knowledge

	public bool IsKnown(UItemStack stack)
	{
		if (stack == null)
			return false;
		UItemStack key = stack.BaseStack;
		return _knowledge.Any(c => c.IsItemEqual(key));
	}

	/// <summary>
	/// Learns the stack's item if it has an EMC value and is not known yet. The alchemy tome
	/// teaches every item that has an EMC value at once.
	/// </summary>
	public void HandleKnowledge(UItemStack stack)
	{
		if (stack == null || UEmcRegistry.Emc == null)
			return;

		bool learned = false;
		if (stack.ItemId == UItems.AlchemyTome.Id)
		{
			foreach (UItemStack each in UEntityPlayer.AllStacks)
			{
				learned |= Learn(each);
			}
		}
		else
		{
			learned = Learn(stack);
		}

		if (learned)
			LastLearnTime = UDateTime.Epoch();
	}

	private bool Learn(UItemStack stack)
	{
		UItemStack key = stack.BaseStack;
		if (IsKnown(key) || UEmcRegistry.Emc.GetEmc(key) <= 0)
			return false;
		_knowledge.Add(key);
		return true;
	}

	#endregion

	#region Filter and pages

	public string GetFilter()
	{
		return _filter;
	}

	public void SetFilter(string filter)
	{
		_filter = filter ?? "";
	}

	public bool HasFilter()
	{
		return _filter.Length > 0;
	}

	public int GetFilterPage()
	{
		return _filterPage;
	}

	public void SetFilterPage(int page)
	{
		_filterPage = Math.Max(0, page);
	}

	/// <summary>
	/// Stops at the last page found by the latest UpdateOutputs.
	/// </summary>
	public void NextFilterPage()
	{
		if (_filterPage + 1 < _pageCount)
			_filterPage++;
	}

	public void PrevFilterPage()
	{
		if (_filterPage > 0)
			_filterPage--;
	}

	#endregion

	/// <summary>
	/// Refills the output slots with one of each learned item the stored EMC pays for, dearest
	/// first. A stack in the lock slot caps the choice at its own value and is listed first; a
	/// filter keeps only items whose name contains it, ignoring case and colour codes. When the
	/// list runs past 16 items the current page picks which 16 are shown.
	/// </summary>
	public void UpdateOutputs()
	{
		UEmcRegistry registry = UEmcRegistry.Emc;
		for (int i = OutputStart; i < TotalSlots; i++)
		{
			Items[i] = null;
		}
		if (registry == null)
			return;

		long stored = GetStoredEmc();
		UItemStack locked = GetStack(LockIndex);
		long cap = locked != null ? registry.GetEmc(locked.NormalizedStack) : long.MaxValue;

		var offers = _knowledge.Content
			.Select(c => new { Stack = c, Emc = registry.GetEmc(c) })
			.Where(c => c.Emc > 0 && c.Emc <= stored && c.Emc <= cap && PassesFilter(c.Stack))
			.OrderByDescending(c => locked != null && c.Stack.IsItemEqual(locked.BaseStack))
			.ThenByDescending(c => c.Emc)
			.Select(c => c.Stack)
			.ToArray();

		_pageCount = Math.Max(1, (offers.Length + OutputCount - 1) / OutputCount);
		if (_filterPage >= _pageCount)
			_filterPage = _pageCount - 1;

		int first = _filterPage * OutputCount;
		for (int i = 0; i < OutputCount && first + i < offers.Length; i++)
		{
			Items[OutputStart + i] = offers[first + i].NormalizedStack;
		}
	}

	private bool PassesFilter(UItemStack stack)
	{
		if (!HasFilter())
			return true;
		string name = UChatColor.StripColor(stack.GetDisplayName(_game, null) ?? "");
		return name.IndexOf(_filter, StringComparison.OrdinalIgnoreCase) >= 0;
	}

	/// <summary>
	/// Only the Klein star slots and the lock take stacks from outside.
	/// </summary>
	public override bool CanInsertInto(int slot, UItemStack stack)
	{
		return IsSlotValid(slot) && slot <= LockIndex;
	}

	/// <summary>
	/// Writes under keys of its own, so the rest of the tablet's tag (its Guid) is kept. The
	/// offered items are not stored; they are rebuilt by UpdateOutputs.
	/// </summary>
	public override void WriteToNbt(NbtTagCompound nbt)
	{
		nbt.SetLong("TransEmc", _storedEmc);
		nbt.SetULong("TransLearnTime", LastLearnTime);

		NbtTagList knowledge = new NbtTagList();
		foreach (UItemStack stack in _knowledge.Content)
		{
			knowledge.AppendTag(stack.ToNbt());
		}
		nbt.SetTag("TransKnowledge", knowledge);

		NbtTagList slots = new NbtTagList();
		for (int i = InputStart; i <= LockIndex; i++)
		{
			slots.AppendTag(Items[i] != null ? Items[i].ToNbt() : new NbtTagCompound());
		}
		nbt.SetTag("TransSlots", slots);
	}

	public override void ReadFromNbt(NbtTagCompound nbt)
	{
		_storedEmc = Math.Max(0, Math.Min(MaxEmc, nbt.GetLong("TransEmc")));
		LastLearnTime = nbt.GetULong("TransLearnTime");

		_knowledge.Clear();
		foreach (NbtTagCompound tag in nbt.GetTagList("TransKnowledge").Tags<NbtTagCompound>())
		{
			_knowledge.Add(UItemStack.FromNbt(tag));
		}

		NbtTagList slots = nbt.GetTagList("TransSlots");
		for (int i = InputStart; i <= LockIndex; i++)
		{
			NbtTagCompound tag = slots.IsValidId(i) ? slots.TagAt(i) as NbtTagCompound : null;
			Items[i] = tag != null && tag.TagCount() > 0 ? UItemStack.FromNbt(tag) : null;
		}
		OnInventoryChange();
	}
}
