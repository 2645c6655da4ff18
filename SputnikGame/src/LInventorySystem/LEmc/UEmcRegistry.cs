using System.Collections.Generic;
using System.Linq;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem.LCrafting;
using SputnikGame.LWorld.LBlocks;

namespace SputnikGame.LInventorySystem.LEmc;

/// <summary>
///     EMC registry.
/// </summary>
public class UEmcRegistry
{
    /// <summary>
    ///     Initializes the defaults.
    /// </summary>
    public static void InitDefaults()
    {
        // Runs once, and later calls keep the existing registry.
        if (_doneInit)
        {
            return;
        }

        _doneInit = true;
        Emc = new UEmcRegistry();
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="UEmcRegistry" /> class.
    /// </summary>
    public UEmcRegistry()
    {
        _valueMap = new UItemStackDictionary<long>();
        InitialEmc();
    }

    private void InitialEmc()
    {
    }

    /// <summary>
    ///     Adds the emc to a list of stacks.
    /// </summary>
    /// <param name="stackList">The stack list.</param>
    /// <param name="emc">The emc.</param>
    public void AddEmc(List<UItemStack> stackList, long emc)
    {
        if (!UGameConstants.AllowEmc)
        {
            return;
        }

        if (stackList == null || stackList.Count == 0)
        {
            return;
        }

        // Only stacks without a positive value are set, so existing values are kept. A value of
        // zero or less counts as unset.
        foreach (var item in stackList.Where(item => GetEmc(item) <= 0L))
        {
            AddEmc(item, emc);
        }
    }

    /// <summary>
    ///     Adds the emc.
    /// </summary>
    /// <param name="stack">The stack.</param>
    /// <param name="emc">The emc.</param>
    public void AddEmc(UItemStack stack, long emc)
    {
        if (!UGameConstants.AllowEmc)
        {
            return;
        }

        // Every AddEmc overload does nothing while AllowEmc is off.
        _valueMap.Add(stack, emc);
    }

    /// <summary>
    ///     Adds the emc custom.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <param name="emc">The emc.</param>
    public void AddEmc(UItem item, long emc)
    {
        if (!UGameConstants.AllowEmc)
        {
            return;
        }

        _valueMap.Add(new UItemStack(item), emc);
    }

    /// <summary>
    ///     Adds the emc custom.
    /// </summary>
    /// <param name="block">The block.</param>
    /// <param name="emc">The emc.</param>
    public void AddEmc(UBlock block, long emc)
    {
        if (!UGameConstants.AllowEmc)
        {
            return;
        }

        _valueMap.Add(new UItemStack(block), emc);
    }

    /// <summary>
    ///     Adds the emc custom.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <param name="meta">The meta.</param>
    /// <param name="emc">The emc.</param>
    public void AddEmc(UItem item, long meta, long emc)
    {
        if (!UGameConstants.AllowEmc)
        {
            return;
        }

        // Lookup keys use a count of one, so the value is per item. Keys without a metadata
        // argument use the default constructor.
        _valueMap.Add(new UItemStack(item, 1, meta), emc);
    }

    /// <summary>
    ///     Adds the emc custom.
    /// </summary>
    /// <param name="block">The block.</param>
    /// <param name="meta">The meta.</param>
    /// <param name="emc">The emc.</param>
    public void AddEmc(UBlock block, uint meta, uint emc)
    {
        if (!UGameConstants.AllowEmc)
        {
            return;
        }

        _valueMap.Add(new UItemStack(block, 1, meta), emc);
    }

    /// <summary>
    ///     Adds the emc custom.
    /// </summary>
    /// <param name="blockInfo">The block information.</param>
    /// <param name="meta">The meta.</param>
    /// <param name="emc">The emc.</param>
    public void AddEmc(UBlockInfo blockInfo, uint meta, uint emc)
    {
        if (!UGameConstants.AllowEmc)
        {
            return;
        }

        _valueMap.Add(new UItemStack(blockInfo, 1, meta), emc);
    }

    /// <summary>
    ///     Adds the emc.
    /// </summary>
    /// <param name="oreName">Name of the ore.</param>
    /// <param name="emc">The emc.</param>
    public void AddEmc(string oreName, uint emc)
    {
        if (!UGameConstants.AllowEmc)
        {
            return;
        }

        // Every stack registered under the ore name gets the same value.
        foreach (var c in UCraftingManager.OreDict.GetOres(oreName).Content)
        {
            AddEmc(c, emc);
        }
    }

    /// <summary>
    ///     Gets the emc value of an item.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns>The emc value.</returns>
    public long GetEmc(UItem item)
    {
        if (!UGameConstants.AllowEmc)
        {
            return 0;
        }

        var k = new UItemStack(item);
        return _valueMap.GetMatch(k);
    }

    /// <summary>
    ///     Gets the emc value of an block.
    /// </summary>
    /// <param name="block">The block.</param>
    /// <returns>The emc value.</returns>
    public long GetEmc(UBlock block)
    {
        if (!UGameConstants.AllowEmc)
        {
            return 0;
        }

        var k = new UItemStack(block);
        return _valueMap.GetMatch(k);
    }

    /// <summary>
    ///     Gets the emc value of an block information.
    /// </summary>
    /// <param name="blockInfo">The block information.</param>
    /// <returns>The emc value.</returns>
    public long GetEmc(UBlockInfo blockInfo)
    {
        if (!UGameConstants.AllowEmc)
        {
            return 0;
        }

        var k = new UItemStack(blockInfo);
        return _valueMap.GetMatch(k);
    }

    /// <summary>
    ///     Gets the emc value of an item.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <param name="meta">The metadata.</param>
    /// <returns>The emc value.</returns>
    public long GetEmc(UItem item, long meta)
    {
        if (!UGameConstants.AllowEmc)
        {
            return 0;
        }

        var k = new UItemStack(item, 1, meta);
        return _valueMap.GetMatch(k);
    }

    /// <summary>
    ///     Gets the emc value of an block.
    /// </summary>
    /// <param name="block">The block.</param>
    /// <param name="meta">The metadata.</param>
    /// <returns>The emc value.</returns>
    public long GetEmc(UBlock block, uint meta)
    {
        if (!UGameConstants.AllowEmc)
        {
            return 0;
        }

        var k = new UItemStack(block, 1, meta);
        return _valueMap.GetMatch(k);
    }

    /// <summary>
    ///     Gets the emc value of an block information.
    /// </summary>
    /// <param name="blockInfo">The block information.</param>
    /// <param name="meta">The metadata.</param>
    /// <returns>The emc value.</returns>
    public long GetEmc(UBlockInfo blockInfo, uint meta)
    {
        if (!UGameConstants.AllowEmc)
        {
            return 0;
        }

        var k = new UItemStack(blockInfo, 1, meta);
        return _valueMap.GetMatch(k);
    }

    /// <summary>
    ///     Gets the emc value of an item stack.
    /// </summary>
    /// <param name="stack">The stack.</param>
    /// <returns>The emc value.</returns>
    public long GetEmc(UItemStack stack)
    {
        if (!UGameConstants.AllowEmc)
        {
            return 0;
        }

        // The stored value is passed to the item, which may replace it with its own value.
        var emcStack = _valueMap.GetMatch(stack);

        if (stack.IsItem)
        {
            if (stack.ItemObj is ICustomEmcValue customEmcValue)
            {
                return customEmcValue.GetCustomEmcValue(stack, emcStack);
            }
        }

        return emcStack;
    }
    
    /// <summary>
    ///     Gets the emc value of an ore.
    /// </summary>
    /// <param name="oreName">Name of the ore.</param>
    /// <returns>The emc value.</returns>
    public long GetEmc(string oreName)
    {
        if (!UGameConstants.AllowEmc)
        {
            return 0;
        }

        // The first ore entry with a positive value wins, and the rest are not checked.
        foreach (var c in UCraftingManager.OreDict.GetOres(oreName).Content)
        {
            var emc = GetEmc(c);
            if (emc > 0L)
            {
                return emc;
            }
        }

        // An unknown ore or one with no valued entries returns 0.
        return 0;
    }

    /// <summary>
    ///     Determines whether this instance has emc.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns>
    ///     <c>true</c> if this instance has emc; otherwise, <c>false</c>.
    /// </returns>
    public bool HasEmc(UItem item)
    {
        if (!UGameConstants.AllowEmc)
        {
            return false;
        }

        var k = new UItemStack(item);
        return _valueMap.HasMatch(k);
    }

    /// <summary>
    ///     Determines whether this instance has emc.
    /// </summary>
    /// <param name="block">The block.</param>
    /// <returns>
    ///     <c>true</c> if this instance has emc; otherwise, <c>false</c>.
    /// </returns>
    public bool HasEmc(UBlock block)
    {
        if (!UGameConstants.AllowEmc)
        {
            return false;
        }

        var k = new UItemStack(block);
        return _valueMap.HasMatch(k);
    }

    /// <summary>
    ///     Determines whether this instance has emc.
    /// </summary>
    /// <param name="blockInfo">The block information.</param>
    /// <returns>
    ///     <c>true</c> if this instance has emc; otherwise, <c>false</c>.
    /// </returns>
    public bool HasEmc(UBlockInfo blockInfo)
    {
        if (!UGameConstants.AllowEmc)
        {
            return false;
        }

        var k = new UItemStack(blockInfo);
        return _valueMap.HasMatch(k);
    }

    /// <summary>
    ///     Determines whether this instance has emc.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <param name="meta">The meta.</param>
    /// <returns>
    ///     <c>true</c> if this instance has emc; otherwise, <c>false</c>.
    /// </returns>
    public bool HasEmc(UItem item, long meta)
    {
        if (!UGameConstants.AllowEmc)
        {
            return false;
        }

        // The (x, 1, meta) form, as in GetEmc and AddEmc; the two-argument constructor used here
        // before took meta as the stack size and looked up metadata 0.
        var k = new UItemStack(item, 1, meta);
        return _valueMap.HasMatch(k);
    }

    /// <summary>
    ///     Determines whether this instance has emc.
    /// </summary>
    /// <param name="block">The block.</param>
    /// <param name="meta">The metadata.</param>
    /// <returns>
    ///     <c>true</c> if this instance has emc; otherwise, <c>false</c>.
    /// </returns>
    public bool HasEmc(UBlock block, uint meta)
    {
        if (!UGameConstants.AllowEmc)
        {
            return false;
        }

        var k = new UItemStack(block, 1, meta);
        return _valueMap.HasMatch(k);
    }

    /// <summary>
    ///     Determines whether this instance has emc.
    /// </summary>
    /// <param name="blockInfo">The block information.</param>
    /// <param name="meta">The metadata.</param>
    /// <returns>
    ///     <c>true</c> if this instance has emc; otherwise, <c>false</c>.
    /// </returns>
    public bool HasEmc(UBlockInfo blockInfo, uint meta)
    {
        if (!UGameConstants.AllowEmc)
        {
            return false;
        }

        var k = new UItemStack(blockInfo, 1, meta);
        return _valueMap.HasMatch(k);
    }

    /// <summary>
    ///     Determines whether this instance has emc.
    /// </summary>
    /// <param name="stack">The stack.</param>
    /// <returns>
    ///     <c>true</c> if this instance has emc; otherwise, <c>false</c>.
    /// </returns>
    public bool HasEmc(UItemStack stack)
    {
        // Unlike the item, block and blockInfo overloads, this checks for a positive value,
        // including a custom value, not just for a stored key.
        if (!UGameConstants.AllowEmc)
        {
            return false;
        }

        var emcStack = _valueMap.GetMatch(stack);

        if (stack.IsItem)
        {
            if (stack.ItemObj is ICustomEmcValue customEmcValue)
            {
                return customEmcValue.GetCustomEmcValue(stack, emcStack) > 0L;
            }
        }

        return emcStack > 0L;
    }
    
    /// <summary>
    ///     Determines whether this instance has emc
    /// </summary>
    /// <param name="oreName">Name of the ore.</param>
    /// <returns>
    ///     <c>true</c> if this instance has emc; otherwise, <c>false</c>.
    /// </returns>
    public bool HasEmc(string oreName)
    {
        if (!UGameConstants.AllowEmc)
        {
            return false;
        }

        // Any ore entry with a positive value is enough.
        return UCraftingManager.OreDict.GetOres(oreName).Content.Select(GetEmc).Any(emc => emc > 0L);
    }

    /// <summary>
    ///     The main EMC registry.
    /// </summary>
    public static UEmcRegistry Emc;

    /// <summary>
    ///     The value map.
    /// </summary>
    private readonly UItemStackDictionary<long> _valueMap;

    /// <summary>
    ///     The done initialize flag.
    /// </summary>
    private static bool _doneInit;
}
