/*
 * Keeps one world's entities in an id-keyed dictionary and provides lookups, type-filtered and
 * bounding-box queries, per-tick updates, and NBT save and load. Static registries shared by every
 * instance map each entity type id to a prototype instance and to a Type. AddEntity fills these
 * registries, and CreateEntity uses the Type map to build instances while loading. OnUpdate drops
 * entities flagged MarkedForDelete, reports them to the world, and updates the rest. Saving writes
 * each entity's id, type id, position and own data; loading clears the dictionary, rebuilds each
 * entity from its type id and position, then reads its data and stores it.
 */
using Sputnik.LGenerics;
using Sputnik.LInterfaces;
using Sputnik.LMath;
using Sputnik.LNbt;
using Sputnik.LUtils;
using SputnikGame.LInterfaces;
using SputnikGame.LMath;
using System;

namespace SputnikGame.LWorld.LEntities
{
    public class UEntities : IUDisposable, IUNbtSerializable
    {
        /// <summary>
        /// Static registry shared by all instances, holding one prototype entity per TypeId; only
        /// AddEntity fills it.
        /// </summary>
        public static USafeDictionary<ulong, UEntity> EntityList =
            new USafeDictionary<ulong, UEntity>();

        /// <summary>
        /// Maps each TypeId to the Type that CreateEntity instantiates, so every TypeId found in
        /// saved data must be registered here before ReadFromNbt runs.
        /// </summary>
        public static USafeDictionary<ulong, Type> EntityTypeList =
            new USafeDictionary<ulong, Type>();

        /// <summary>
        /// Registered prototypes, in the order AddEntity was called.
        /// </summary>
        public static USafeList<UEntity> RawEntityList =
            new USafeList<UEntity>();

        private readonly UWorld _world;

        /// <summary>
        /// Live entities of this world, keyed by entity id and kept current by Set, Remove,
        /// OnUpdate and ReadFromNbt.
        /// </summary>
        private readonly USafeDictionary<ulong, UEntity> _entities = new USafeDictionary<ulong, UEntity>();

        public bool IsDisposed { get; set; } = false;

        public UEntity[] Entities
        {
            get { return _entities.Values; }
        }

        public int Count
        {
            get { return _entities.Count; }
        }

        public UEntities(UWorld world)
        {
            _world = world;
        }

        public virtual void Dispose()
        {
            Wipe();
        }
        /// <summary>
        /// Disposes each entity before emptying the dictionary, whereas Clear below only empties it
        /// and leaves the entities undisposed.
        /// </summary>
        public virtual void Wipe()
        {
            foreach (var entity in _entities.Values)
                entity.Dispose();
            _entities.Clear();
        }
        public virtual void Clear()
        {
            _entities.Clear();
        }

        /// <summary>
        /// Draws random 32-bit ids until one is not yet a key, so the result is unused among
        /// current entities at the moment of the call, though the loop runs longer as the map
        /// fills. The uint result matches the uint Id slot written on save.
        /// </summary>
        public virtual uint NextId()
        {
            uint id;
            do { id = UMathUtils.RandomUInt32(); } while (Exists(id));
            return id;
        }

        public virtual bool Exists(ulong id)
        {
            return _entities.ContainsKey(id);
        }
        /// <summary>
        /// Returns false both when the id is absent and when the entity exists but is not of type
        /// T.
        /// </summary>
        public virtual bool Exists<T>(ulong id)
        {
            UEntity e;
            if (!_entities.TryGetValue(id, out e))
                return false;
            return UTypeUtils.IsType<T>(e);
        }

        public virtual UEntity Get(ulong id)
        {
            UEntity e;
            if (!_entities.TryGetValue(id, out e))
                return null;
            return e;
        }
        /// <summary>
        /// Returns default(T), which is null for reference types, whether the id is missing or the
        /// entity is not a T, so callers cannot tell the two cases apart.
        /// </summary>
        public virtual T Get<T>(ulong id)
        {
            UEntity e;
            if (!_entities.TryGetValue(id, out e))
                return default(T);
            object obj = e;
            if (!UTypeUtils.IsType<T>(obj))
                return default(T);
            return (T)obj;
        }

        /// <summary>
        /// Tests every live entity with UTypeUtils.IsType&lt;T&gt; and returns the matches as an
        /// array, which is empty when nothing matches.
        /// </summary>
        public virtual T[] GetAll<T>()
        {
            USafeList<T> entities = new USafeList<T>();
            foreach (object e in _entities.Values)
            {
                if (UTypeUtils.IsType<T>(e))
                    entities.Add((T)e);
            }
            T[] result = entities.Content;
            entities.Clear();
            return result;
        }

        /// <summary>
        /// Collects every entity whose bounding box intersects the given box, followed by that
        /// entity's parts. The inner test checks the owner's box again rather than the part's, so
        /// all parts of a hit owner are added.
        /// </summary>
        public virtual UEntity[] GetAllWithinExcluding(UBoundingBox boundingBox)
        {
            USafeList<UEntity> entities = new USafeList<UEntity>();
            foreach (UEntity entity in _entities.Values)
            {
                if (entity.BoundingBox.IntersectsWith(boundingBox))
                {
                    entities.Add(entity);
                    UEntity[] parts = entity.GetParts();
                    if (parts.Length > 0)
                    {
                        foreach (UEntity item in parts)
                        {
                            if (entity.BoundingBox.IntersectsWith(boundingBox))
                                entities.Add(item);
                        }
                    }
                }
            }
            UEntity[] result = entities.Content;
            entities.Clear();
            return result;
        }

        /// <summary>
        /// Uses the same box test as above, but type-filters the owner and each part separately, so
        /// a part can be returned even when its owner is not a T. Parts are only examined when the
        /// owner's box intersects.
        /// </summary>
        public virtual T[] GetAllWithin<T>(UBoundingBox boundingBox)
        {
            USafeList<T> entities = new USafeList<T>();
            foreach (UEntity e in _entities.Values)
            {
                if (e.BoundingBox.IntersectsWith(boundingBox))
                {
                    object obj = e;
                    if (UTypeUtils.IsType<T>(obj))
                        entities.Add((T)obj);

                    UEntity[] parts = e.GetParts();
                    if (parts.Length > 0)
                    {
                        foreach (UEntity item in parts)
                        {
                            if (e.BoundingBox.IntersectsWith(boundingBox))
                            {
                                obj = item;
                                if (UTypeUtils.IsType<T>(obj))
                                    entities.Add((T)obj);
                            }
                        }
                    }
                }
            }
            T[] result = entities.Content;
            entities.Clear();
            return result;
        }

        /// <summary>
        /// Works like the single-box overload but skips excludingEntity by reference comparison.
        /// Only top-level entities are compared, so a part equal to excludingEntity would still be
        /// added.
        /// </summary>
        public virtual UEntity[] GetAllWithinExcluding(UEntity excludingEntity, UBoundingBox boundingBox)
        {
            USafeList<UEntity> entities = new USafeList<UEntity>();
            foreach (UEntity entity in _entities.Values)
            {
                if (entity != excludingEntity &&
                    entity.BoundingBox.IntersectsWith(boundingBox))
                {
                    entities.Add(entity);
                    UEntity[] parts = entity.GetParts();
                    if (parts.Length > 0)
                    {
                        foreach (UEntity item in parts)
                        {
                            if (entity.BoundingBox.IntersectsWith(boundingBox))
                                entities.Add(item);
                        }
                    }
                }
            }
            UEntity[] result = entities.Content;
            entities.Clear();
            return result;
        }

        /// <summary>
        /// Combines the exclusion check above with the separate owner and part type filtering of
        /// GetAllWithin&lt;T&gt;.
        /// </summary>
        public virtual T[] GetAllWithinExcluding<T>(UEntity excludingEntity, UBoundingBox boundingBox)
        {
            USafeList<T> entities = new USafeList<T>();
            foreach (UEntity e in _entities.Values)
            {
                if (e != excludingEntity && e.BoundingBox.IntersectsWith(boundingBox))
                {
                    object obj = e;
                    if (UTypeUtils.IsType<T>(obj))
                        entities.Add((T)obj);

                    UEntity[] parts = e.GetParts();
                    if (parts.Length > 0)
                    {
                        foreach (UEntity item in parts)
                        {
                            if (e.BoundingBox.IntersectsWith(boundingBox))
                            {
                                obj = item;
                                if (UTypeUtils.IsType<T>(obj))
                                    entities.Add((T)obj);
                            }
                        }
                    }
                }
            }
            T[] result = entities.Content;
            entities.Clear();
            return result;
        }

        /// <summary>
        /// Acts as insert-or-replace: a new id is added first, then the indexer write stores e in
        /// either case.
        /// </summary>
        public virtual void Set(ulong id, UEntity e)
        {
            if (!_entities.ContainsKey(id))
                _entities.Add(id, e);
            _entities[id] = e;
        }

        /// <summary>
        /// Ignores ids that are not present.
        /// </summary>
        public virtual void Remove(ulong id)
        {
            if (!_entities.ContainsKey(id)) return;
            _entities.Remove(id);
        }

        /// <summary>
        /// Loops over the array returned by Values, so removing flagged entities mid-loop does not
        /// disturb the walk. A flagged entity is removed and reported to the world instead of
        /// updated, and the removal does not dispose it.
        /// </summary>
        public virtual void OnUpdate()
        {
            foreach (var entity in _entities.Values)
            {
                if (entity.MarkedForDelete)
                {
                    Remove(entity.Id);
                    _world.OnEntityRemoved(entity);
                }
                else
                {
                    entity.OnUpdate(_world);
                }
            }
        }

        /// <summary>
        /// Skips entities whose SaveToNbt is false. Each saved entry holds Id and TypeId as uints,
        /// the position under Pos and the entity's own data under Data, and all entries go into the
        /// Entities list.
        /// </summary>
        public virtual void WriteToNbt(NbtTagCompound nbt)
        {
            NbtTagList list = new NbtTagList();
            foreach (UEntity entity in Entities)
            {
                if (!entity.SaveToNbt) continue;
                NbtTagCompound n = new NbtTagCompound();
                n.SetUInt("Id", entity.Id);
                n.SetUInt("TypeId", entity.TypeId);
                n.SetTag("Pos", entity.Position.ToNbt());
                n.SetTag("Data", entity.ToNbt());
                list.AppendTag(n);
            }
            nbt.SetTag("Entities", list);
        }

        /// <summary>
        /// Calls Clear rather than Wipe, so existing entities are dropped without Dispose. Each
        /// entry is rebuilt through CreateEntity from its saved id, type id and position before its
        /// Data compound is read. Entries whose registered Type does not produce a UEntity are
        /// skipped.
        /// </summary>
        public virtual void ReadFromNbt(NbtTagCompound nbt)
        {
            Clear();
            NbtTagList list = nbt.GetTagList("Entities");
            foreach (NbtTagCompound e in list.Tags<NbtTagCompound>())
            {
                uint id = e.GetUInt("Id");
                uint typeId = e.GetUInt("TypeId");
                UVec3 pos = e.GetCompoundTag("Pos").
                    FromNbt<UVec3>();
                UEntity entity = CreateEntity(_world.Game, id, _world, pos, typeId);
                if (entity != null)
                {
                    entity.ReadFromNbt(e.GetCompoundTag("Data"));
                    Set(entity.Id, entity);
                }
            }
        }

        /// <summary>
        /// Registers a prototype under its TypeId, which is derived from its Name. A duplicate
        /// TypeId throws before any registry is changed, which keeps the three registries aligned.
        /// </summary>
        public static UEntity AddEntity(UEntity e, Type type)
        {
            if (EntityList.ContainsKey(e.TypeId))
                throw new Exception("Entity '" + e.GetName() + " is already added!");
            EntityTypeList.Add(e.TypeId, type);
            EntityList.Add(e.TypeId, e);
            RawEntityList.Add(e);
            return e;
        }

        /// <summary>
        /// Builds a new instance of the registered Type through its parameterless constructor, then
        /// sets game, id, world and position. Returns null when the created object is not a
        /// UEntity.
        /// </summary>
        public static UEntity CreateEntity(IGame game, uint id, UWorld world, UVec3 pos, uint typeId)
        {
            UEntity entity = Activator.CreateInstance(EntityTypeList[typeId]) as UEntity;
            if (entity == null)
                return null;
            entity.Game = game;
            entity.Id = id;
            entity.World = world;
            entity.Position = pos;
            return entity;
        }

        /// <summary>
        /// Does the same as the overload above but takes the Type directly instead of looking it up
        /// in the registry.
        /// </summary>
        public static UEntity CreateEntity(IGame game, uint id, UWorld world, UVec3 pos, Type type)
        {
            UEntity entity = Activator.CreateInstance(type) as UEntity;
            if (entity == null)
                return null;
            entity.Game = game;
            entity.Id = id;
            entity.World = world;
            entity.Position = pos;
            return entity;
        }
    }
}
