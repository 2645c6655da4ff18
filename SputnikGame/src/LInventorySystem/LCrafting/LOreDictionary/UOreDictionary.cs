/*
 * Maps ore names to integer ids and each id to a list of item stacks, so a block, item or stack
 * can be looked up by the names and ids it was registered under. Registration runs through
 * GetOreId(string), which creates an id for an unknown name, and GetOres, which creates the list
 * for an id. A clone of the stack is then appended and OnRegisterOre is raised. Lookups by stack
 * scan every list with UItemStack.IsCraftingItemEqual, and the block, block-info and item
 * overloads first wrap their argument in a stack of count 1. An id can also gain a list without a
 * name, and name lookups then give an empty string.
 */
using SputnikGame.LWorld.LBlocks;

namespace SputnikGame.LInventorySystem.LCrafting.LOreDictionary
{
    public class UOreDictionary
    {
        /// <summary>
        /// Handlers receive the name, the id and the stored clone of the stack; the name is empty
        /// when an id with no name was used to register.
        /// </summary>
        public delegate void RegisterOreHandler(string name, int id, UItemStack ore);
        public event RegisterOreHandler OnRegisterOre;

        /// <summary>
        /// Next candidate id for a new name. Only GetOreId(string) advances it, and ids passed
        /// straight to GetOres or RegisterOre(int, ...) leave it unchanged, which is why the
        /// allocation loop skips ids that already have a list.
        /// </summary>
        private int _maxId;
        /// <summary>
        /// One id per name; GetOreName(int) searches it by value.
        /// </summary>
        private readonly Sputnik.LGenerics.USafeDictionary<string, int> _oreIds;
        /// <summary>
        /// Can hold ids with no entry in _oreIds, made by GetOres(int) or RegisterOre with an id.
        /// One stack may sit in several lists, or twice in one list.
        /// </summary>
        private readonly Sputnik.LGenerics.USafeDictionary<int, Sputnik.LGenerics.USafeList<UItemStack>> _oreStacks;

        public UOreDictionary()
        {
            _maxId = 0;
            _oreIds = new Sputnik.LGenerics.USafeDictionary<string, int>();
            _oreStacks = new Sputnik.LGenerics.USafeDictionary<int, Sputnik.LGenerics.USafeList<UItemStack>>();
        }

        /// <summary>
        /// Checks names only, so a name created by GetOreId with no stacks yet still gives true.
        /// The other overloads search the lists instead.
        /// </summary>
        public bool HasOreId(string name) => _oreIds.ContainsKey(name);
        public bool HasOreId(UBlockInfo blockInfo) => HasOreId(new UItemStack(blockInfo, 1L));
        public bool HasOreId(UBlock block) => HasOreId(new UItemStack(block, 1L));
        public bool HasOreId(UItem item) => HasOreId(new UItemStack(item, 1L));
        public bool HasOreId(UItemStack stack)
        {
            if (stack == null)
                return false;

            // Cost grows with the total number of stored stacks. The scan stops at the first
            // crafting-equal entry in any list, unnamed lists included.
            foreach (var pair in _oreStacks.Content)
            {
                foreach (var entry in pair.Value.Content)
                {
                    if (UItemStack.IsCraftingItemEqual(entry, stack))
                        return true;
                }
            }

            return false;
        }

        public string GetOreName(int id)
        {
            foreach (var pair in _oreIds.Content)
            {
                if (id == pair.Value)
                    return pair.Key;
            }

            // Reached for -1 and for ids that have a list but no name.
            return "";
        }
        public string GetOreName(UBlockInfo blockInfo) => GetOreName(new UItemStack(blockInfo, 1L));
        public string GetOreName(UBlock block) => GetOreName(new UItemStack(block, 1L));
        public string GetOreName(UItem item) => GetOreName(new UItemStack(item, 1L));
        public string GetOreName(UItemStack stack)
        {
            // Uses only the first list the stack is found in, so a stack under several names
            // yields one of them; GetOreNames returns all of them.
            int id = GetOreId(stack);
            if (id != -1)
                return GetOreName(id);

            return "";
        }

        public int GetOreId(string name)
        {
            if (_oreIds.TryGetValue(name, out int id))
                return id;

            // Asking for an unknown name registers it: ids are handed out in order starting at 0,
            // skipping any id that already has a list. A plain lookup therefore always
            // returns an id and never -1.
            do
                id = _maxId++;
            while (_oreStacks.ContainsKey(id));
            // The name and its empty list are added together, so every named id has a list.
            _oreIds.Add(name, id);
            _oreStacks.Add(id, new Sputnik.LGenerics.USafeList<UItemStack>());
            return id;
        }
        public int GetOreId(UBlockInfo blockInfo) => GetOreId(new UItemStack(blockInfo, 1L));
        public int GetOreId(UBlock block) => GetOreId(new UItemStack(block, 1L));
        public int GetOreId(UItem item) => GetOreId(new UItemStack(item, 1L));
        public int GetOreId(UItemStack stack)
        {
            if (stack == null)
                return -1;

            // Returns the key of the first list met in the scan that holds a crafting-equal entry;
            // -1 means a null stack or no match.
            foreach (var pair in _oreStacks.Content)
            {
                foreach (var entry in pair.Value.Content)
                {
                    if (UItemStack.IsCraftingItemEqual(entry, stack))
                        return pair.Key;
                }
            }

            return -1;
        }

        public int[] GetOreIds(UBlockInfo blockInfo) => GetOreIds(new UItemStack(blockInfo, 1L));
        public int[] GetOreIds(UBlock block) => GetOreIds(new UItemStack(block, 1L));
        public int[] GetOreIds(UItem item) => GetOreIds(new UItemStack(item, 1L));
        public int[] GetOreIds(UItemStack stack)
        {
            // This first lookup only gives the early exit for null or unmatched stacks; the full
            // scan below collects every id.
            int id = GetOreId(stack);
            if (id == -1)
                return new int[0];

            // The map removes repeat ids and its values are unused. For example, a stack
            // registered twice under id 0 and once under id 1 gives the two ids 0 and 1.
            var map = new Sputnik.LGenerics.USafeDictionary<int, bool>();
            foreach (var pair in _oreStacks.Content)
            {
                foreach (var entry in pair.Value.Content)
                {
                    if (UItemStack.IsCraftingItemEqual(entry, stack))
                    {
                        id = pair.Key;
                        if (!map.ContainsKey(id))
                            map.Add(id, true);
                    }
                }
            }

            var ids = map.Keys;
            map.Clear();
            return ids;
        }

        public string[] GetOreNames(UBlockInfo blockInfo) => GetOreNames(new UItemStack(blockInfo, 1L));
        public string[] GetOreNames(UBlock block) => GetOreNames(new UItemStack(block, 1L));
        public string[] GetOreNames(UItem item) => GetOreNames(new UItemStack(item, 1L));
        public string[] GetOreNames(UItemStack stack)
        {
            int id = GetOreId(stack);
            if (id == -1)
                return new string[0];

            var map = new Sputnik.LGenerics.USafeDictionary<string, bool>();
            foreach (var pair in _oreStacks.Content)
            {
                foreach (var entry in pair.Value.Content)
                {
                    if (UItemStack.IsCraftingItemEqual(entry, stack))
                    {
                        // Names are looked up per list and de-duplicated by name, so several
                        // unnamed lists collapse into one empty-string entry.
                        string name = GetOreName(pair.Key);
                        if (!map.ContainsKey(name))
                            map.Add(name, true);
                    }
                }
            }

            var ids = map.Keys;
            map.Clear();
            return ids;
        }

        public Sputnik.LGenerics.USafeDictionary<string, int> GetOreNameMap(UBlockInfo blockInfo) => GetOreNameMap(new UItemStack(blockInfo, 1L));
        public Sputnik.LGenerics.USafeDictionary<string, int> GetOreNameMap(UBlock block) => GetOreNameMap(new UItemStack(block, 1L));
        public Sputnik.LGenerics.USafeDictionary<string, int> GetOreNameMap(UItem item) => GetOreNameMap(new UItemStack(item, 1L));
        public Sputnik.LGenerics.USafeDictionary<string, int> GetOreNameMap(UItemStack stack)
        {
            var map = new Sputnik.LGenerics.USafeDictionary<string, int>();
            int id = GetOreId(stack);
            if (id == -1)
                return map;

            foreach (var pair in _oreStacks.Content)
            {
                foreach (var entry in pair.Value.Content)
                {
                    if (UItemStack.IsCraftingItemEqual(entry, stack))
                    {
                        id = pair.Key;
                        string name = GetOreName(pair.Key);
                        // Keyed by name, so when two unnamed ids match, only the first one met
                        // keeps the empty-name entry.
                        if (!map.ContainsKey(name))
                            map.Add(name, id);
                    }
                }
            }

            return map;
        }

        public Sputnik.LGenerics.USafeDictionary<int, string> GetOreIdMap(UBlockInfo blockInfo) => GetOreIdMap(new UItemStack(blockInfo, 1L));
        public Sputnik.LGenerics.USafeDictionary<int, string> GetOreIdMap(UBlock block) => GetOreIdMap(new UItemStack(block, 1L));
        public Sputnik.LGenerics.USafeDictionary<int, string> GetOreIdMap(UItem item) => GetOreIdMap(new UItemStack(item, 1L));
        public Sputnik.LGenerics.USafeDictionary<int, string> GetOreIdMap(UItemStack stack)
        {
            var map = new Sputnik.LGenerics.USafeDictionary<int, string>();
            int id = GetOreId(stack);
            if (id == -1)
                return map;

            foreach (var pair in _oreStacks.Content)
            {
                foreach (var entry in pair.Value.Content)
                {
                    if (UItemStack.IsCraftingItemEqual(entry, stack))
                    {
                        id = pair.Key;
                        string name = GetOreName(pair.Key);
                        // Keyed by id, so each matching unnamed id keeps its own entry with an
                        // empty name.
                        if (!map.ContainsKey(id))
                            map.Add(id, name);
                    }
                }
            }

            return map;
        }

        /// <summary>
        /// An unmatched argument gives id -1, and GetOres(-1) then returns the list kept under key
        /// -1, creating it on first use.
        /// </summary>
        public Sputnik.LGenerics.USafeList<UItemStack> GetOres(UBlockInfo blockInfo) => GetOres(GetOreId(blockInfo));
        public Sputnik.LGenerics.USafeList<UItemStack> GetOres(UBlock block) => GetOres(GetOreId(block));
        public Sputnik.LGenerics.USafeList<UItemStack> GetOres(UItem item) => GetOres(GetOreId(item));
        public Sputnik.LGenerics.USafeList<UItemStack> GetOres(UItemStack stack) => GetOres(GetOreId(stack));
        /// <summary>
        /// Going through GetOreId(string) registers an unknown name here.
        /// </summary>
        public Sputnik.LGenerics.USafeList<UItemStack> GetOres(string name) => GetOres(GetOreId(name));
        public Sputnik.LGenerics.USafeList<UItemStack> GetOres(int id)
        {
            if (_oreStacks.TryGetValue(id, out var list))
                return list;

            // An unknown id gets a new empty list; _maxId is not changed and no name is added.
            list = new Sputnik.LGenerics.USafeList<UItemStack>();
            _oreStacks.Add(id, list);
            return list;
        }

        /// <summary>
        /// Holds only names that passed through GetOreId(string); ids created by GetOres(int) have
        /// no entry here.
        /// </summary>
        public string[] GetOreNames() => _oreIds.Keys;

        public bool IsOreId(UBlockInfo blockInfo, int id) => IsOreId(new UItemStack(blockInfo, 1L), id);
        public bool IsOreId(UBlock block, int id) => IsOreId(new UItemStack(block, 1L), id);
        public bool IsOreId(UItem item, int id) => IsOreId(new UItemStack(item, 1L), id);
        public bool IsOreId(UItemStack stack, int id)
        {
            // Compares against the first matching id only. An unmatched stack therefore equals -1,
            // and a stack found under several ids matches just one of them.
            return GetOreId(stack) == id;
        }

        public bool IsOreName(UBlockInfo blockInfo, string name) => IsOreName(new UItemStack(blockInfo, 1L), name);
        public bool IsOreName(UBlock block, string name) => IsOreName(new UItemStack(block, 1L), name);
        public bool IsOreName(UItem item, string name) => IsOreName(new UItemStack(item, 1L), name);
        public bool IsOreName(UItemStack itemStack, string name)
        {
            // An unmatched stack, or one found only in an unnamed list, yields an empty name, so
            // it matches "".
            return GetOreName(itemStack) == name;
        }

        /// <summary>
        /// True when any input is crafting-equal to any target; ignoreMetadata is passed through to
        /// the equality check. Empty inputs or targets give false.
        /// </summary>
        private bool ContainsMatch(bool ignoreMetadata, UItemStack[] inputs, params UItemStack[] targets)
        {
            foreach (var input in inputs)
            {
                foreach (var target in targets)
                {
                    if (UItemStack.IsCraftingItemEqual(target, input, ignoreMetadata))
                        return true;
                }
            }

            return false;
        }

        public void RegisterOre(string name, UItem ore) => RegisterOre(name, new UItemStack(ore));
        public void RegisterOre(string name, UBlock ore) => RegisterOre(name, new UItemStack(ore));
        /// <summary>
        /// GetOreId(name) runs first and registers an unknown name, so the list exists before it is
        /// filled.
        /// </summary>
        public void RegisterOre(string name, UItemStack ore) => RegisterOre(name, GetOreId(name), ore);

        public void RegisterOre(int id, UItem ore) => RegisterOre(id, new UItemStack(ore));
        public void RegisterOre(int id, UBlock ore) => RegisterOre(id, new UItemStack(ore));
        /// <summary>
        /// The name is only looked up, not created; an id with no name passes an empty string to
        /// the event.
        /// </summary>
        public void RegisterOre(int id, UItemStack ore) => RegisterOre(GetOreName(id), id, ore);

        private void RegisterOre(string name, int id, UItemStack ore)
        {
            // Creates the list if the id has none.
            var list = GetOres(id);
            // The list keeps ore.Clone rather than the caller's stack, and the event is given that
            // stored instance. There is no duplicate check, so registering the same stack twice
            // adds two entries.
            ore = ore.Clone;
            list.Add(ore);
            // Raised after the entry is in the list, so handlers can already find it through the
            // lookups; with no subscribers nothing is called.
            OnRegisterOre?.Invoke(name, id, ore);
        }
    }
}
