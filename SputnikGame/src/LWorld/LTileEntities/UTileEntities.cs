/*
 * Keeps one world's tile entities keyed by packed block position, and runs their ticks and saving.
 * A static registry maps each type's Name hash to a prototype instance and a Type. The coordinate
 * overloads all convert x, y, z through the world's PosToInt to the same int key, so the three
 * forms of Exists, Get, Set and Remove address the same entries. On load, each saved record's Id
 * selects a registered Type; a fresh instance gets the game, world and position, reads its own
 * data, and is stored under its Pos. Ticking and saving walk the stored entities and use each
 * entity's Pos rather than the dictionary key.
 */
using System;
using SputnikGame.LInterfaces;
using SputnikGame.LWorld.LEntities.LTypes;
using SputnikGame.LWorld.LTileEntities.LTypes;
using Sputnik.LGenerics;
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using Sputnik.LUtils;

namespace SputnikGame.LWorld.LTileEntities
{
    public class UTileEntities : IUDisposable, IUNbtSerializable
    {
        private readonly UWorld _world;
        /// <summary>
        /// The key is the packed position from PosToInt, so there is at most one tile entity per
        /// block.
        /// </summary>
        private readonly USafeDictionary<int, UTileEntity> _tileEntities;

        public bool IsDisposed { get; set; }
        public UTileEntity[] TileEntities => _tileEntities.Values;
        public int Count => _tileEntities.Count;

        /// <summary>
        /// Static initializers run in textual order. These three collections must stay declared
        /// above the AddTileEntity calls below, or those calls would meet null fields.
        /// </summary>
        public static USafeDictionary<uint, UTileEntity> TileEntityList = new USafeDictionary<uint, UTileEntity>();
        public static USafeDictionary<uint, Type> TileEntityTypeList = new USafeDictionary<uint, Type>();
        public static USafeList<UTileEntity> RawTileEntityList = new USafeList<UTileEntity>();

        /// <summary>
        /// Each line registers a prototype that has no game or world set. Creating tile entities
        /// for a world goes through the registered Type, not through these instances.
        /// </summary>
        public static UTileEntityVault Vault = (UTileEntityVault) AddTileEntity(new UTileEntityVault(), typeof(UTileEntityVault));
        public static UTileEntityCraftingAdvanced CraftingAdvanced = (UTileEntityCraftingAdvanced) AddTileEntity(new UTileEntityCraftingAdvanced(), typeof(UTileEntityCraftingAdvanced));
        public static UTileEntityFurnace Furnace = (UTileEntityFurnace) AddTileEntity(new UTileEntityFurnace(), typeof(UTileEntityFurnace));
        public static UTileEntityFurnaceAdvanced FurnaceAdvanced = (UTileEntityFurnaceAdvanced) AddTileEntity(new UTileEntityFurnaceAdvanced(), typeof(UTileEntityFurnaceAdvanced));
        public static UTileEntityFurnaceSuper FurnaceSuper = (UTileEntityFurnaceSuper) AddTileEntity(new UTileEntityFurnaceSuper(), typeof(UTileEntityFurnaceSuper));
        public static UTileEntityFabricator Fabricator = (UTileEntityFabricator) AddTileEntity(new UTileEntityFabricator(), typeof(UTileEntityFabricator));
        public static UTileEntityTransmutation Transmutation = (UTileEntityTransmutation) AddTileEntity(new UTileEntityTransmutation(), typeof(UTileEntityTransmutation));

        public UTileEntities(UWorld world)
        {
            _world = world;
            _tileEntities = new USafeDictionary<int, UTileEntity>();
            IsDisposed = false;
        }

        public void Dispose()
        {
            Wipe();
        }

        /// <summary>
        /// Unlike Clear, this disposes each entity before dropping it.
        /// </summary>
        public void Wipe()
        {
            foreach (var te in _tileEntities.Values)
                te.Dispose();

            _tileEntities.Clear();
        }

        /// <summary>
        /// Drops every entry without calling Dispose on it.
        /// </summary>
        public void Clear()
        {
            _tileEntities.Clear();
        }

        public bool Exists(int pos)
        {
            return _tileEntities.ContainsKey(pos);
        }

        public bool Exists(int x, int y, int z)
        {
            var pos = _world.PosToInt(x, y, z);
            return _tileEntities.ContainsKey(pos);
        }

        public bool Exists(UOffset coord)
        {
            int x = coord.X, y = coord.Y, z = coord.Z;
            var pos = _world.PosToInt(x, y, z);
            return _tileEntities.ContainsKey(pos);
        }

        /// <summary>
        /// Returns false both when nothing is at pos and when the entity there is not a T.
        /// </summary>
        public bool Exists<T>(int pos)
        {
            if (!_tileEntities.TryGetValue(pos, out var te))
                return false;

            return te.IsType<T>();
        }

        public bool Exists<T>(int x, int y, int z)
        {
            var pos = _world.PosToInt(x, y, z);

            if (!_tileEntities.TryGetValue(pos, out var te))
                return false;

            return te.IsType<T>();
        }

        public bool Exists<T>(UOffset coord)
        {
            int x = coord.X, y = coord.Y, z = coord.Z;

            var pos = _world.PosToInt(x, y, z);

            if (!_tileEntities.TryGetValue(pos, out var te))
                return false;

            return te.IsType<T>();
        }

        public UTileEntity Get(int pos)
        {
            if (!_tileEntities.TryGetValue(pos, out var te))
                return null;

            return te;
        }

        public UTileEntity Get(int x, int y, int z)
        {
            var pos = _world.PosToInt(x, y, z);

            if (!_tileEntities.TryGetValue(pos, out var te))
                return null;

            return te;
        }

        public UTileEntity Get(UOffset coord)
        {
            int x = coord.X, y = coord.Y, z = coord.Z;

            var pos = _world.PosToInt(x, y, z);

            if (!_tileEntities.TryGetValue(pos, out var te))
                return null;

            return te;
        }

        /// <summary>
        /// Returns default for a missing entry or a type mismatch, which is null for a reference T.
        /// The cast goes through object because T has no constraint.
        /// </summary>
        public T Get<T>(int pos)
        {
            if (!_tileEntities.TryGetValue(pos, out var te))
                return default;

            if (!te.IsType<T>())
                return default;

            return (T) (object) te;
        }

        public T Get<T>(int x, int y, int z)
        {
            var pos = _world.PosToInt(x, y, z);

            if (!_tileEntities.TryGetValue(pos, out var te))
                return default;

            if (!te.IsType<T>())
                return default;

            return (T) (object) te;
        }

        public T Get<T>(UOffset coord)
        {
            int x = coord.X, y = coord.Y, z = coord.Z;

            var pos = _world.PosToInt(x, y, z);

            if (!_tileEntities.TryGetValue(pos, out var te))
                return default;

            if (!te.IsType<T>())
                return default;

            return (T) (object) te;
        }

        /// <summary>
        /// Replaces any entity already at pos without disposing it, and does not update te.Pos.
        /// Callers should pass the entity's own Pos, so that OnUpdate and saving agree with the
        /// key. When pos is new, the Add and the indexer write store the same value.
        /// </summary>
        public void Set(int pos, UTileEntity te)
        {
            if (!_tileEntities.ContainsKey(pos))
                _tileEntities.Add(pos, te);

            _tileEntities[pos] = te;
        }

        public void Set(int x, int y, int z, UTileEntity te)
        {
            var pos = _world.PosToInt(x, y, z);

            if (!_tileEntities.ContainsKey(pos))
                _tileEntities.Add(pos, te);

            _tileEntities[pos] = te;
        }

        public void Set(UOffset coord, UTileEntity te)
        {
            int x = coord.X, y = coord.Y, z = coord.Z;

            var pos = _world.PosToInt(x, y, z);

            if (!_tileEntities.ContainsKey(pos))
                _tileEntities.Add(pos, te);

            _tileEntities[pos] = te;
        }

        /// <summary>
        /// Removes without disposing; a position with no entry is a silent no-op.
        /// </summary>
        public void Remove(int pos)
        {
            if (!_tileEntities.ContainsKey(pos))
                return;

            _tileEntities.Remove(pos);
        }

        public void Remove(int x, int y, int z)
        {
            var pos = _world.PosToInt(x, y, z);

            if (!_tileEntities.ContainsKey(pos))
                return;

            _tileEntities.Remove(pos);
        }

        public void Remove(UOffset coord)
        {
            int x = coord.X, y = coord.Y, z = coord.Z;

            var pos = _world.PosToInt(x, y, z);

            if (!_tileEntities.ContainsKey(pos))
                return;

            _tileEntities.Remove(pos);
        }

        public void OnUpdate()
        {
            foreach (var te in _tileEntities.Values)
            {
                // Coordinates come from te.Pos, so an entity stored under a different key ticks at
                // its own Pos.
                var (x, y, z) = _world.IntToPos(te.Pos);
                te.OnUpdate(_world, x, y, z);
            }
        }

        public void WriteToNbt(NbtTagCompound nbt)
        {
            // Each record is a compound holding the type Id, the packed Pos and the entity's own
            // data under "Data", which is what ReadFromNbt reads back.
            var tag = new NbtTagList();
            foreach (var te in TileEntities)
            {
                var teNbt = new NbtTagCompound();
                teNbt.SetUInt("Id", te.Id);
                teNbt.SetInt("Pos", te.Pos);
                teNbt.SetTag("Data", te.ToNbt());
                tag.AppendTag(teNbt);
            }

            nbt.SetTag("TileEntities", tag);
        }

        public void ReadFromNbt(NbtTagCompound nbt)
        {
            // Uses Clear rather than Wipe, so entities present before loading are dropped without
            // Dispose.
            Clear();
            var tag = nbt.GetTagList("TileEntities");
            foreach (var teNbt in tag.Tags<NbtTagCompound>())
            {
                var id = teNbt.GetUInt("Id");
                var pos = teNbt.GetInt("Pos");

                var te = CreateTileEntity(_world.Game, _world, pos, id);
                // Records whose Id has no registered type are skipped without error.
                if (te == null)
                    continue;

                te.ReadFromNbt(teNbt.GetCompoundTag("Data"));
                // CreateTileEntity already set Pos from the saved record. The entity therefore
                // lands at its saved position unless its own ReadFromNbt changes Pos.
                Set(te.Pos, te);
            }
        }

        public static UTileEntity AddTileEntity(UTileEntity te, Type type)
        {
            // A second registration with the same Id throws, whether from the same Name or two
            // Names hashing alike. Because the static fields above call this method, such a clash
            // fails this class's static initialization.
            if (TileEntityList.ContainsKey(te.Id))
                throw new Exception($"TileEntity '{te.GetName()}' is already added!");

            TileEntityTypeList.Add(te.Id, type);
            TileEntityList.Add(te.Id, te);
            RawTileEntityList.Add(te);
            return te;
        }

        public static UTileEntity CreateTileEntity(IGame game, UWorld world, int pos, uint id)
        {
            if (!TileEntityTypeList.TryGetValue(id, out var type))
                return null;

            // Activator.CreateInstance needs a public parameterless constructor and throws if the
            // type has none. The as-cast yields null for a type not derived from UTileEntity. Each
            // call returns a new instance, never the registered prototype.
            var te = Activator.CreateInstance(type) as UTileEntity;

            if (te == null)
                return null;

            te.Game = game;
            te.World = world;
            te.Pos = pos;
            return te;
        }

        /// <summary>
        /// Works like the Id overload but takes the Type directly, so the type need not be
        /// registered.
        /// </summary>
        public static UTileEntity CreateTileEntity(IGame game, UWorld world, int pos, Type type)
        {
            var te = Activator.CreateInstance(type) as UTileEntity;

            if (te == null)
                return null;

            te.Game = game;
            te.World = world;
            te.Pos = pos;
            return te;
        }
    }
}
