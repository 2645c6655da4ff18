/*
 * Stores a world's blocks as packed ulong values in one flat array, with the x, y and z of each
 * cell mapped to an index. Every coordinate form (ints, UVec2i, UVec3, UOffset, raw index or index
 * plus offset) converts to that index and ends in GetTile or SetTile, which check bounds and raise
 * the static events. SetTile, MarkBlockForUpdate and UpdateBlocks share a dictionary of marked
 * indices that is drained on a timer, on the server side only. Update runs blocks first, then
 * entities, then tile entities. SerializeBlocks and UnserializeBlocks move the array as an
 * LZ4-compressed byte image.
 */
using Sputnik.LBinary;
using Sputnik.LDateTime;
using Sputnik.LGenerics;
using Sputnik.LMath;
using Sputnik.LUtils;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LWorld.LBlocks;
using SputnikGame.LWorld.LEntities;
using SputnikGame.LWorld.LTileEntities;
using System.IO;
using System.Linq;

namespace SputnikGame.LWorld {
    /// <summary>
    /// Grid dimensions are set by the sized constructors; the one taking only a game leaves Blocks
    /// null until ClearBlocks or UnserializeBlocks runs.
    /// </summary>
    public class UWorld {

        public UEntities Entities;
        public UTileEntities TileEntities;
        public IGame Game;

        public delegate void UDefaultHandler();
        public delegate void UGetTileHandler(int pos, UBlockInfo blockInfo);
        public delegate void USetTileHandler(int pos, UBlockInfo blockInfo);
        public delegate void UMarkForUpdateHandler(int pos);

        /// <summary>
        /// These events are static, so each handler hears tile traffic from every UWorld instance,
        /// not just one.
        /// </summary>
        public static event UDefaultHandler OnClearBlocks;
        public static event UGetTileHandler OnGetTile;
        public static event USetTileHandler OnSetTile;
        public static event UMarkForUpdateHandler OnMarkForUpdate;

        /// <summary>
        /// Each cell holds a UBlockInfo mask; (x, y, z) sits at index x + z*Width + y*Width*Depth,
        /// so x varies fastest and y slowest.
        /// </summary>
        public ulong[] Blocks;

        public int Width;
        public int Depth;
        public int Height;

        /// <summary>
        /// Only ClearBlocks takes this lock, around replacing and filling the array.
        /// </summary>
        private readonly object _blocksLock;

        /// <summary>
        /// Used as a set of flat indices waiting for a block update; the bool value is always true.
        /// </summary>
        private readonly USafeDictionary<int, bool> _markedForUpdate;
        /// <summary>
        /// Paces UpdateBlocks to UGameConstants.TickRate.
        /// </summary>
        private readonly UTicky _blockUpdateTicky;

        public UWorld(IGame game) {
            Game = game;
            _blocksLock = new object();
            _markedForUpdate = new USafeDictionary<int, bool>();
            _blockUpdateTicky = new UTicky((long)UGameConstants.TickRate);
            Entities = new UEntities(this);
            TileEntities = new UTileEntities(this);
        }

        public UWorld(IGame game, int width, int depth, int height) : this(game) {
            Width = width;
            Depth = depth;
            Height = height;
            ClearBlocks();
        }

        /// <summary>
        /// Two-dimensional worlds are one cell deep, so every position has z = 0 and the index
        /// reduces to x + y*Width.
        /// </summary>
        public UWorld(IGame game, int width, int height): this(game) {
            Width = width;
            Depth = 1;
            Height = height;
            ClearBlocks();
        }

        /// <summary>
        /// Every indexer goes through GetTile or SetTile, so bounds checks, update marking and
        /// events all apply to indexer access too.
        /// </summary>
        public UBlockInfo this[int pos] { get => GetTile(pos); set => SetTile(pos, value); }

        public UBlockInfo this[UVec2i pos] { get => GetTile(pos); set => SetTile(pos, value); }

        public UBlockInfo this[UVec3 pos] { get => GetTile(pos); set => SetTile(pos, value); }

        public UBlockInfo this[int x, int y] { get => GetTile(x, y); set => SetTile(x, y, value); }

        public UBlockInfo this[int x, int y, int z] { get => GetTile(x, y, z); set => SetTile(x, y, z, value); }

        /// <summary>
        /// Replaces the array rather than clearing it in place, so a change to Width, Height or
        /// Depth takes effect here; a world of 10×4×5 gets 200 cells, all set to the default empty
        /// mask.
        /// </summary>
        public virtual void ClearBlocks() {
            lock (_blocksLock) {
                Blocks = new ulong[Width * Height * Depth];
                var type = UGameConstants.DefaultEmpty.Mask;
                for (var i = 0; i < Blocks.Length; i++) {
                    Blocks[i] = type;
                }
            }

            // Raised after the lock is released, so handlers run outside it.
            OnClearBlocks?.Invoke();
        }

        /// <summary>
        /// Rejects -1, the value PosToInt returns for out-of-range coordinates, then decodes the
        /// index and checks each axis; an index at or past the array length decodes to y &gt;=
        /// Height and fails.
        /// </summary>
        public bool IsCoordinateValid(int pos) {
            if (pos == -1) return false;
            var (x, y, z) = IntToPos(pos);
            if(x < 0 || y < 0 || z < 0 || x >= Width || y >= Height || z >= Depth) {
                return false;
            }

            return true;
        }

        public bool IsCoordinateValid(UVec2i point) {
            return IsCoordinateValid(point.X, point.Y, 0);
        }

        /// <summary>
        /// Float components are cast to int, which truncates toward zero, so -0.5 becomes 0 and is
        /// treated as valid.
        /// </summary>
        public bool IsCoordinateValid(UVec3 point) {
            return IsCoordinateValid((int)point.X, (int)point.Y, (int)point.Z);
        }

        public bool IsCoordinateValid(int x, int y, int z) {
            if (x < 0 || y < 0 || z < 0 || x >= Width || y >= Height || z >= Depth) {
                return false;
            }

            return true;
        }

        public bool IsCoordinateValid(int x, int y) {
            return IsCoordinateValid(x, y, 0);
        }

        public virtual int PosToInt(UVec2i pos) {
            return PosToInt(pos.X, pos.Y, 0);
        }

        public int PosToInt(UVec3 pos) => PosToInt((int)pos.X, (int)pos.Y, (int)pos.Z);

        public int PosToInt(int x, int y) => PosToInt(x, y, 0);

        /// <summary>
        /// Returns -1 for any axis outside the grid; all the index-taking methods below treat -1 as
        /// invalid. Example with Width 10, Depth 4: (3, 2, 1) gives 3 + 1*10 + 2*40 = 93.
        /// </summary>
        public int PosToInt(int x, int y, int z) {
            if (x < 0) return -1;
            if (x >= Width) return -1;

            if (y < 0) return -1;
            if (y >= Height) return -1;

            if (z < 0) return -1;
            if (z >= Depth) return -1;

            return x + (z * Width) + (y * Width * Depth);
        }

        public UVec2i IntToVec(int pos) {
            var (x, y, z) = IntToPos(pos);
            return new UVec2i(x, y);
        }

        public UVec3 IntToVec3(int pos) {
            var (x, y, z) = IntToPos(pos);
            return new UVec3(x, y, z);
        }

        /// <summary>
        /// Inverse of PosToInt, peeling off y, then z, then x. For 93 with Width 10, Depth 4: y =
        /// 93/10/4 = 2, remainder 13; z = 13/10 = 1, remainder 3; x = 3. There is no bounds check;
        /// callers validate first.
        /// </summary>
        public (int x, int y, int z) IntToPos(int pos) {
            var y = pos / Width / Depth;
            pos -= y * Width * Depth;
            var z = pos / Width;
            pos -= z * Width;
            var x = pos;
            return (x, y, z);
        }

        public (int x, int y) IntToPosXy(int pos) {
            var (x, y, _) = IntToPos(pos);
            return (x, y);
        }

        public int IntOffset(int pos, UVec2i v) => IntOffset(pos, v.X, v.Y, 0);
        public int IntOffset(int pos, UVec3 v) => IntOffset(pos, (int)v.X, (int)v.Y, (int)v.Z);
        public int IntOffset(int pos, UOffset v) => IntOffset(pos, v.X, v.Y, v.Z);
        /// <summary>
        /// Adds the offset arithmetically with no per-axis bounds check, so stepping past a row
        /// edge does not return -1. With Width 10, Depth 1, moving x+1 from (9, 0) gives index 10,
        /// which is (0, 1). Only indices that fall outside the whole array are rejected later.
        /// </summary>
        public int IntOffset(int pos, int x, int y, int z) => pos + x + (z * Width) + (y * Width * Depth);
        public int IntOffset(int pos, int x, int y) => IntOffset(pos, x, y, 0);

        /// <summary>
        /// Out-of-range positions return the UBlocks.Error block instead of throwing. OnGetTile
        /// fires only for real reads.
        /// </summary>
        public virtual UBlockInfo GetTile(int pos) {
            if (!IsCoordinateValid(pos)) return (UBlockInfo)UBlocks.Error;

            var (x, y, z) = IntToPos(pos);
            if (!IsCoordinateValid(x, y, z)) {
                return (UBlockInfo)UBlocks.Error;
            }

            // The stored ulong is cast straight to UBlockInfo, so the type and its metadata come
            // from one packed value.
            var ret = (UBlockInfo)Blocks[pos];
            OnGetTile?.Invoke(pos, ret);
            return ret;
        }
        public UBlockInfo GetTile(int x, int y, int z) => GetTile(PosToInt(x, y, z));
        public UBlockInfo GetTile(int x, int y) => GetTile(PosToInt(x, y, 0));
        public UBlockInfo GetTile(UVec2i pos) => GetTile(pos.X, pos.Y, 0);
        public UBlockInfo GetTile(UVec3 pos) => GetTile((int)pos.X, (int)pos.Y, (int)pos.Z);
        public UBlockInfo GetTile(UOffset offset) => GetTile(offset.X, offset.Y, offset.Z);
        public UBlockInfo GetTileOffset(int pos, UVec2i v) => GetTile(IntOffset(pos, v.X, v.Y, 0));
        public UBlockInfo GetTileOffset(int pos, UVec3 v) => GetTile(IntOffset(pos, (int)v.X, (int)v.Y, (int)v.Z));
        public UBlockInfo GetTileOffset(int pos, UOffset v) => GetTile(IntOffset(pos, v.X, v.Y, v.Z));
        public UBlockInfo GetTileOffset(int pos, int x, int y, int z) => GetTile(IntOffset(pos, x, y, z));
        public UBlockInfo GetTileOffset(int pos, int x, int y) => GetTile(IntOffset(pos, x, y, 0));

        /// <summary>
        /// An invalid position yields the metadata of the Error block.
        /// </summary>
        public UBlockMeta GetTileMetadata(int pos) => GetTile(pos).BlockMeta;
        public UBlockMeta GetTileMetadata(int x, int y, int z) => GetTileMetadata(PosToInt(x, y, z));
        public UBlockMeta GetTileMetadata(int x, int y) => GetTileMetadata(PosToInt(x, y, 0));
        public UBlockMeta GetTileMetadata(UVec2i pos) => GetTileMetadata(pos.X, pos.Y, 0);
        public UBlockMeta GetTileMetadata(UVec3 pos) => GetTileMetadata((int)pos.X, (int)pos.Y, (int)pos.Z);
        public UBlockMeta GetTileMetadata(UOffset offset) => GetTileMetadata(offset.X, offset.Y, offset.Z);
        public UBlockMeta GetTileMetadataOffset(int pos, UVec2i v) => GetTileMetadata(IntOffset(pos, v.X, v.Y, 0));
        public UBlockMeta GetTileMetadataOffset(int pos, UVec3 v) => GetTileMetadata(IntOffset(pos, (int)v.X, (int)v.Y, (int)v.Z));
        public UBlockMeta GetTileMetadataOffset(int pos, UOffset v) => GetTileMetadata(IntOffset(pos, v.X, v.Y, v.Z));
        public UBlockMeta GetTileMetadataOffset(int pos, int x, int y, int z) => GetTileMetadata(IntOffset(pos, x, y, z));
        public UBlockMeta GetTileMetadataOffset(int pos, int x, int y) => GetTileMetadata(IntOffset(pos, x, y, 0));

        public void SetTile(UVec2i pos, UBlockInfo b) => SetTile(pos.X, pos.Y, 0, b);
        public void SetTile(UVec3 pos, UBlockInfo b) => SetTile((int)pos.X, (int)pos.Y, (int)pos.Z, b);
        public void SetTile(UOffset pos, UBlockInfo b) => SetTile(pos.X, pos.Y, pos.Z, b);
        public void SetTile(int x, int y, int z, UBlockInfo b) => SetTile(PosToInt(x, y, z), b);
        public void SetTile(int x, int y, UBlockInfo b) => SetTile(PosToInt(x, y, 0), b);

        /// <summary>
        /// Writes to an invalid position are dropped silently, and no event fires for them.
        /// </summary>
        public virtual void SetTile(int pos, UBlockInfo b) {
            if (!IsCoordinateValid(pos)) return;

            var (x, y, z) = IntToPos(pos);
            if (!IsCoordinateValid(x, y, z)) {
                return;
            }

            Blocks[pos] = b.Mask;
            // Block types flagged AlwaysGetUpdates are queued as soon as they are placed, so they
            // enter the update cycle without anyone else marking them.
            if (b.GetBlock().AlwaysGetUpdates) {
                MarkBlockForUpdate(x, y, z);
            }

            // Raised after the array write and any marking, so handlers see the new value in
            // Blocks.
            OnSetTile?.Invoke(pos, b);
        }

        public void SetTileOffset(int pos, int x, int y, int z, UBlockInfo b) => SetTile(IntOffset(pos, x, y, z), b);
        public void SetTileOffset(int pos, int x, int y, UBlockInfo b) => SetTile(IntOffset(pos, x, y, 0), b);
        public void SetTileOffset(int pos, UVec2i v, UBlockInfo b) => SetTile(IntOffset(pos, v.X, v.Y, 0), b);
        public void SetTileOffset(int pos, UVec3 v, UBlockInfo b) => SetTile(IntOffset(pos, (int)v.X, (int)v.Y, (int)v.Z), b);
        public void SetTileOffset(int pos, UOffset v, UBlockInfo b) => SetTile(IntOffset(pos, v.X, v.Y, v.Z), b);

        /// <summary>
        /// Each metadata setter reads the current tile, builds a UBlockInfo keeping its block with
        /// the new metadata, and writes it back through SetTile, so update marking and OnSetTile
        /// apply. At an invalid position the read gives Error and the write is dropped.
        /// </summary>
        public void SetTileMetadata(UVec2i pos, uint meta) {
            UBlockInfo oldv = GetTile(pos);
            var n = new UBlockInfo(oldv, meta);
            SetTile(pos, n);
        }

        public void SetTileMetadata(UVec3 pos, uint meta) {
            UBlockInfo oldv = GetTile(pos);
            var n = new UBlockInfo(oldv, meta);
            SetTile(pos, n);
        }

        public void SetTileMetadata(UOffset pos, uint meta) {
            UBlockInfo oldv = GetTile(pos);
            var n = new UBlockInfo(oldv, meta);
            SetTile(pos, n);
        }

        public void SetTileMetadata(int x, int y, int z, uint meta) {
            UBlockInfo oldv = GetTile(x, y, z);
            var n = new UBlockInfo(oldv, meta);
            SetTile(x, y, z, n);
        }

        public void SetTileMetadata(int x, int y, uint meta) {
            UBlockInfo oldv = GetTile(x, y, 0);
            var n = new UBlockInfo(oldv, meta);
            SetTile(x, y, 0, n);
        }

        public void SetTileMetadata(int pos, uint meta) {
            UBlockInfo oldv = GetTile(pos);
            var n = new UBlockInfo(oldv, meta);
            SetTile(pos, n);
        }

        public void SetTileMetadata(UVec2i pos, UBlockMeta meta) {
            UBlockInfo oldv = GetTile(pos);
            var n = new UBlockInfo(oldv, meta);
            SetTile(pos, n);
        }

        public void SetTileMetadata(UVec3 pos, UBlockMeta meta) {
            UBlockInfo oldv = GetTile(pos);
            var n = new UBlockInfo(oldv, meta);
            SetTile(pos, n);
        }

        public void SetTileMetadata(UOffset pos, UBlockMeta meta) {
            UBlockInfo oldv = GetTile(pos);
            var n = new UBlockInfo(oldv, meta);
            SetTile(pos, n);
        }

        public void SetTileMetadata(int x, int y, int z, UBlockMeta meta) {
            UBlockInfo oldv = GetTile(x, y, z);
            var n = new UBlockInfo(oldv, meta);
            SetTile(x, y, z, n);
        }

        public void SetTileMetadata(int x, int y, UBlockMeta meta) {
            UBlockInfo oldv = GetTile(x, y, 0);
            var n = new UBlockInfo(oldv, meta);
            SetTile(x, y, 0, n);
        }

        public void SetTileMetadata(int pos, UBlockMeta meta) {
            UBlockInfo oldv = GetTile(pos);
            var n = new UBlockInfo(oldv, meta);
            SetTile(pos, n);
        }
        
        public void SetTileMetadataOffset(int pos, int x, int y, uint meta) => SetTileMetadata(IntOffset(pos, x, y, 0), meta);
        public void SetTileMetadataOffset(int pos, int x, int y, int z, uint meta) => SetTileMetadata(IntOffset(pos, x, y, z), meta);
        public void SetTileMetadataOffset(int pos, UVec2i v, uint meta) => SetTileMetadata(IntOffset(pos, v.X, v.Y, 0), meta);
        public void SetTileMetadataOffset(int pos, UVec3 v, uint meta) => SetTileMetadata(IntOffset(pos, (int)v.X, (int)v.Y, (int)v.Z), meta);
        public void SetTileMetadataOffset(int pos, UOffset v, uint meta) => SetTileMetadata(IntOffset(pos, v.X, v.Y, v.Z), meta);
        public void SetTileMetadataOffset(int pos, int x, int y, int z, UBlockMeta meta) => SetTileMetadata(IntOffset(pos, x, y, z), meta);
        public void SetTileMetadataOffset(int pos, int x, int y, UBlockMeta meta) => SetTileMetadata(IntOffset(pos, x, y, 0), meta);
        public void SetTileMetadataOffset(int pos, UVec2i v, UBlockMeta meta) => SetTileMetadata(IntOffset(pos, v.X, v.Y, 0), meta);
        public void SetTileMetadataOffset(int pos, UVec3 v, UBlockMeta meta) => SetTileMetadata(IntOffset(pos, (int)v.X, (int)v.Y, (int)v.Z), meta);
        public void SetTileMetadataOffset(int pos, UOffset v, UBlockMeta meta) => SetTileMetadata(IntOffset(pos, v.X, v.Y, v.Z), meta);


        /// <summary>
        /// Empty hooks meant to be overridden; this class never calls them.
        /// </summary>
        public virtual void OnEntityAdded(IEntity entity) { }

        public virtual void OnEntityRemoved(IEntity entity) { }

        public virtual void OnEntityEntityAdded(ITileEntity entity) { }

        public virtual void OnEntityEntityRemoved(ITileEntity entity) { }

        /// <summary>
        /// Skips default and invalid tiles, so empty cells and out-of-range coordinates (PosToInt
        /// gives -1) never enter the queue.
        /// </summary>
        public virtual void MarkBlockForUpdate(int x, int y, int z) {
            var pos = PosToInt(x, y, z);
            var block = GetTile(pos);
            if (block.IsDefault || block.IsInvalid) return;
            MarkBlockForUpdate(pos);
        }

        public virtual void MarkBlockForUpdate(int x, int y) {
            MarkBlockForUpdate(x, y, 0);
        }

        public virtual void MarkBlockForUpdate(UVec2i p) => MarkBlockForUpdate(p.X, p.Y, 0);

        public virtual void MarkBlockForUpdate(UVec3 p) => MarkBlockForUpdate((int)p.X, (int)p.Y, (int)p.Z);

        /// <summary>
        /// Takes the index as given, with no tile or bounds check; repeated marks of the same index
        /// collapse into one dictionary entry.
        /// </summary>
        public virtual void MarkBlockForUpdate(int pos) {
            _markedForUpdate[pos] = true;
            OnMarkForUpdate?.Invoke(pos);
        }

        public virtual void Update() {
            UpdateBlocks();
            Entities.OnUpdate();
            TileEntities.OnUpdate();
        }

        /// <summary>
        /// Block updates run only on the server. The first call starts the timer and returns unless
        /// it is already done; after that, each pass restarts the timer, so queued blocks are
        /// processed at most once per TickRate interval.
        /// </summary>
        public virtual void UpdateBlocks() {
            if (Game.Side != USide.Server) return;
            if (!_blockUpdateTicky.Started) {
                _blockUpdateTicky.Start();
            }

            if (!_blockUpdateTicky.Done) return;
            _blockUpdateTicky.Start();

            // The keys are read and the dictionary is cleared before any block runs, so marks made
            // by OnUpdate go into the emptied dictionary and are picked up on a later pass.
            var list = _markedForUpdate.Keys;
            _markedForUpdate.Clear();
            foreach (var pos in list) {
                var block = GetTile(pos);

                // A queued cell may have changed since it was marked. If it now holds the default
                // block or an invalid one, it is dropped from the queue.
                if (block.IsDefault || block.IsInvalid) continue;
                var (x, y, z) = IntToPos(pos);

                var b = block.GetBlock();
                // A block stays queued if its OnUpdate returns true or its type always wants
                // updates. Otherwise it leaves the queue until something marks it again.
                if (b.OnUpdate(this, x, y, z) || b.AlwaysGetUpdates) {
                    MarkBlockForUpdate(x, y, z);
                }
            }
        }

        /// <summary>
        /// Layout before compression is a 4-byte block count followed by 8 bytes per block in array
        /// order. A 100-cell world gives 4 + 800 = 804 bytes, which are then LZ4-compressed. Width,
        /// Height and Depth are not written.
        /// </summary>
        public virtual byte[] SerializeBlocks() {
            using (var ms = new MemoryStream(4 + (Blocks.Length * 8))) {

                byte[] data = UBitConverter.GetInt32Bytes(Blocks.Length);
                ms.Write(data, 0, data.Length);

                for (var i = 0; i < Blocks.Length; i++) {
                    data = UBitConverter.GetUInt64Bytes(Blocks[i]);
                    ms.Write(data, 0, data.Length);
                }

                return UBinaryUtils.CompressLz4(ms.ToArray());
            }
        }

        /// <summary>
        /// Resets the array to empty at the current dimensions first, which also raises
        /// OnClearBlocks. The receiving world must therefore already have the sender's size for
        /// indices to line up.
        /// </summary>
        public virtual void UnserializeBlocks(byte[] blocks) {
            ClearBlocks();
            using (var ms = new MemoryStream(UBinaryUtils.DecompressLz4(blocks))) {
                byte[] data = new byte[4];
                ms.Read(data, 0, 4);
                var count = UBitConverter.ToInt32(data, 0);
                // Copies the smaller of the stored count and the local array length. Extra stored
                // blocks are ignored, and cells with no stored value stay empty.
                for (var i = 0; i < count && i < Blocks.Length; i++) {
                    data = new byte[8];
                    ms.Read(data, 0, 8);
                    Blocks[i] = UBitConverter.ToUInt64(data, 0);
                    // Cells are written to the array directly, without SetTile and so without
                    // OnSetTile. Block types that always get updates are re-queued here by index,
                    // bypassing the default-tile check.
                    if(((UBlockInfo)Blocks[i]).GetBlock().AlwaysGetUpdates) {
                        MarkBlockForUpdate(i);
                    }
                }
            }
        }
    }
}
