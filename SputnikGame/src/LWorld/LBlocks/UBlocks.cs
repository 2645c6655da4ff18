using System;
using System.Linq;

using Sputnik.LGenerics;

using SputnikGame.LInventorySystem;
using SputnikGame.LInterfaces;
using SputnikGame.LWorld.LBlocks.LTypes;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LWorld.LBlocks
{
    /// <summary>
    /// Holds value types for game blocks.
    /// </summary>
    public static class UBlocks
    {
        /// <summary>
        /// Each added block takes the next value, so indexes follow registration order, starting at
        /// 0 for Air and 1 for Error.
        /// </summary>
        private static int _nextIndex = 0;

        private static readonly object Lock = new object();

        /// <summary>
        /// Holds an indexed block.
        /// </summary>
        public static readonly USafeDictionary<ulong, UBlock> BlockList = new USafeDictionary<ulong, UBlock>();
        
        /// <summary>
        /// Holds an unindexed block.
        /// </summary>
        public static readonly USafeList<UBlock> RawBlockList = new USafeList<UBlock>();

        /// <summary>
        /// The block to show empty space
        /// </summary>
        public static UBlockAir Air = (UBlockAir)AddBlock(new UBlockAir());

        /// <summary>
        /// The block to show an error space
        /// </summary>
        public static UBlockError Error = (UBlockError)AddBlock(new UBlockError());
        
        private static bool _texturesRegistered = false;

        /// <summary>
        /// Adds a block to registry
        /// </summary>
        /// <param name="block">The block to add</param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public static UBlock AddBlock(UBlock block)
        {
            // One lock keeps the index counter, both collections and the dirty flag in step when
            // blocks are added from more than one thread.
            lock (Lock)
            {
                // The index is consumed before the duplicate check, so a rejected block still uses
                // up a number and leaves a gap in the sequence.
                block.Index = _nextIndex++;
                // A duplicate id throws here, before anything is written, so neither collection
                // ever holds a half-added block.
                if (BlockList.ContainsKey(block.Id))
                    throw new Exception($"Block '{block.Name}' is already added!");
                // BlockStacks keeps only entries with IsBlock set, and this is where a registered
                // block gets it.
                block.IsBlock = true;
                BlockList.Add(block.Id, block);
                RawBlockList.Add(block);
                // Setting the property rather than the field also clears UEntityPlayer.AllStacks,
                // so both cached stack lists are rebuilt.
                Dirty = true;
                return block;
            }
        }

        /// <summary>
        /// Finds a block by id
        /// </summary>
        /// <param name="id">the id to search for</param>
        public static UBlock FindBlock(uint id)
        {
            lock (Lock)
            {
                // Returns null rather than throwing when no block has this id.
                return BlockList.TryGetValue(id, out var block) ? block : null;
            }
        }

        /// <summary>
        /// True if a block exists by the id
        /// </summary>
        /// <param name="id">The id to search for</param>
        /// <returns>If the block exists</returns>
        public static bool HasBlock(uint id)
        {
            lock (Lock)
            {
                return BlockList.ContainsKey(id);
            }
        }

        /// <summary>
        /// Used to register block textures and others after loading has finished, used for languages
        /// </summary>
        /// <param name="game"></param>
        public static void RegisterTextures(IGame game)
        {
            lock (Lock)
            {
                // Runs once per process; later calls return at once, and blocks added after the
                // first call never get their textures registered here.
                if (_texturesRegistered) return;
                _texturesRegistered = true;
                // Walks the list in registration order, so Air and Error are handled first.
                foreach (var block in RawBlockList.Content)
                {
                    block.RegisterTextures(game);
                }
            }
        }

        private static UItemStack[] _stacks = null;

        private static bool _dirty;

        /// <summary>
        /// If the block list is modded
        /// </summary>
        public static bool Dirty
        {
            // Reading does not rebuild anything; only the BlockStacks getter clears the flag.
            get => _dirty;
            set
            {
                _dirty = value;
                UEntityPlayer.AllStacks = null;
            }
        }
        
        /// <summary>
        /// The stacks of all blocks, used for your own inventory UI
        /// </summary>
        public static UItemStack[] BlockStacks
        {
            get
            {
                // The cached array is reused until a new block is added.
                if (_stacks != null && !_dirty)
                    return _stacks;
                _dirty = false;
                // Each block in a picker gets a fresh stack of count 1; Air and Error are left out
                // because they set ShowInPickers to false.
                _stacks = RawBlockList.Content.Where(c => c.ShowInPickers && c.IsBlock).Select(c => new UItemStack(c, 1L))
                    .ToArray();
                return _stacks;
            }
        }
    }
}
