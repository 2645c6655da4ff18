/*
 * Base entity that holds an id, a name, its owning game and world, a position and a deletion flag.
 * Subclasses override its virtual hooks for updates, player collisions, parts and extra save data.
 * Its type id is a 32-bit hash of Name, computed on first read and then cached. Its own NBT form
 * stores only the SaveToNbt and MarkedForDelete flags.
 */
using Sputnik.LInterfaces;
using Sputnik.LMath;
using Sputnik.LNbt;
using Sputnik.LUtils;
using SputnikGame.LInterfaces;
using SputnikGame.LMath;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LWorld.LEntities
{
    public class UEntity : IEntity
    {
        /// <summary>
        /// Read by UEntities.WriteToNbt, which leaves the entity out of saves when this is false;
        /// the constructor sets it to true.
        /// </summary>
        public bool SaveToNbt;
        public virtual uint Id { get; set; }
        public virtual string Name { get; set; }
        public virtual IGame Game { get; set; }
        public virtual UWorld World { get; set; }
        public virtual bool MarkedForDelete { get; set; }

        private bool _madeTypeId;
        private uint _typeId;
        /// <summary>
        /// Name must be set before the first read, because the hash is cached and renaming the
        /// entity later does not change its type id.
        /// </summary>
        public virtual uint TypeId
        {
            get
            {
                if (_madeTypeId)
                    return _typeId;

                _typeId = Name.Hash32();
                _madeTypeId = true;
                return _typeId;
            }
        }
        public bool IsDisposed { get; set; }

        /// <summary>
        /// The default box has zero size and sits on the position; subclasses with volume override
        /// it so the range queries in UEntities can find them.
        /// </summary>
        public virtual UBoundingBox BoundingBox
        {
            get
            {
                UVec3 pos = Position;
                return new UBoundingBox(pos.X, pos.Y, pos.Z, pos.X, pos.Y, pos.Z);
            }
        }

        private UVec3 _position = UVec3.Zero;
        public virtual UVec3 Position
        {
            get { return _position; }
            set { _position = value; }
        }
        /// <summary>
        /// Writes straight into the backing position field, bypassing any overridden Position
        /// setter.
        /// </summary>
        public virtual float PositionX
        {
            get { return _position.X; }
            set 
            { 
                    _position.X = value;
            }
        }
        public virtual float PositionY
        {
            get { return _position.Y; }
            set
            {
                _position.Y = value;
            }
        }
        public virtual float PositionZ
        {
            get { return _position.Z; }
            set
            {
                _position.Z = value;
            }
        }

        public UEntity()
        {
            _madeTypeId = false;
            Game = null;
            World = null;
            SaveToNbt = true;
            MarkedForDelete = false;
        }

        /// <summary>
        /// Only the first call sets IsDisposed; later calls return early.
        /// </summary>
        public virtual void Dispose()
        {
            if (IsDisposed) return;
            IsDisposed = true;
        }

        public virtual string GetName()
        {
            return Name;
        }
        public virtual string GetDisplayName()
        {
            return Name;
        }

        /// <summary>
        /// Returns no parts by default; the range queries in UEntities add whatever this returns.
        /// </summary>
        public virtual UEntity[] GetParts()
        {
            return new UEntity[] { };
        }

        public virtual void OnUpdate(UWorld world)
        {
        }

        public virtual void OnPlayerCollision(UWorld world, UEntityPlayer player)
        {
        }

        public virtual void WriteToNbt(NbtTagCompound nbt)
        {
            nbt.SetBoolean("SaveToNbt", SaveToNbt);
            nbt.SetBoolean("MarkedForDelete", MarkedForDelete);
        }
        /// <summary>
        /// Reads back the two flags written above, while UEntities restores the position
        /// separately.
        /// </summary>
        public virtual void ReadFromNbt(NbtTagCompound nbt)
        {
            MarkedForDelete = nbt.GetBoolean("MarkedForDelete");
            SaveToNbt = nbt.GetBoolean("SaveToNbt");
        }
    }
}
