/*
 * Base class for block-bound machines. It holds the game, world and packed position a tile entity
 * belongs to, derives a type Id from its Name, and offers empty virtual hooks for opening a GUI,
 * ticking and NBT saving that subclasses override. Position-based members decode Pos through
 * World, so World must be set first, which CreateTileEntity does after construction. GetSlots
 * builds and caches per-side arrays of consecutive slot indices.
 */
using Sputnik.LGenerics;
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using Sputnik.LUtils;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LMath;
using SputnikGame.LWorld.LEntities.LTypes;

namespace SputnikGame.LWorld.LTileEntities
{
    public class UTileEntity : ITileEntity, IUNbtSerializable, IUDisposable
    {
        public IGame Game;
        public UWorld World;
        /// <summary>
        /// Holds per-side slot index arrays filled by GetSlots; once a side has an entry, that
        /// array is reused.
        /// </summary>
        public USafeDictionary<UDirection, int[]> Slots;

        public virtual string Name { get; set; }

        private bool _madeId;
        private uint _id;

        /// <summary>
        /// Computed from Name.Hash32() on first read and then cached, so later changes to Name do
        /// not change Id. The registry and saved worlds both key on this value.
        /// </summary>
        public uint Id
        {
            get
            {
                if (_madeId) return _id;

                _id = Name.Hash32();
                _madeId = true;

                return _id;
            }
        }

        public bool IsDisposed { get; set; }

        /// <summary>
        /// Set to -1 by the constructor until CreateTileEntity assigns the packed position.
        /// </summary>
        public int Pos { get; set; }

        /// <summary>
        /// Returns a unit cube starting at the block's corner; for example, a block at (2, 5, 7)
        /// spans (2, 5, 7) to (3, 6, 8).
        /// </summary>
        public virtual UBoundingBox BoundingBox
        {
            get
            {
                var offset = Offset;
                return new UBoundingBox(offset.X, offset.Y, offset.Z, offset.X + 1, offset.Y + 1, offset.Z + 1);
            }
        }

        /// <summary>
        /// Dereferences World, so reading this, BoundingBox or the coordinate properties before
        /// World is set throws NullReferenceException.
        /// </summary>
        public UOffset Offset
        {
            get
            {
                var (x, y, z) = World.IntToPos(Pos);
                return new UOffset(x, y, z);
            }
        }

        /// <summary>
        /// Each property decodes Pos again, so reading all three costs three IntToPos calls.
        /// </summary>
        public int XCoord => World.IntToPos(Pos).Item1;
        public int YCoord => World.IntToPos(Pos).Item2;
        public int ZCoord => World.IntToPos(Pos).Item3;

        public UTileEntity()
        {
            Game = null;
            World = null;
            Pos = -1;
            Slots = new USafeDictionary<UDirection, int[]>();
        }

        public UTileEntity(IGame game) : this()
        {
            Game = game;
        }

        /// <summary>
        /// Only sets IsDisposed; repeated calls return early.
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
        /// True when this machine is a T, or derives from or implements it.
        /// </summary>
        public bool IsType<T>()
        {
            return this is T;
        }

        /// <summary>
        /// By default every player may use the tile entity.
        /// </summary>
        public virtual bool IsUseableByClient(UEntityPlayer player)
        {
            return true;
        }

        /// <summary>
        /// If side already has an entry, that entry is returned and start and size are ignored.
        /// Otherwise, for example, start 10 and size 3 give {10, 11, 12}, stored for later calls. A
        /// size of zero or less returns an empty array that is not stored.
        /// </summary>
        public int[] GetSlots(UDirection side, int start, int size)
        {
            if (Slots.ContainsKey(side))
                return Slots.Get(side);

            if (size <= 0)
                return new int[0];

            var array = new int[size];

            for (var i = 0; i < array.Length; i++)
                array[i] = start + i;

            Slots.Add(side, array);
            return Slots.Get(side);
        }

        /// <summary>
        /// The base hooks from here down do nothing; subclasses override them, and
        /// UTileEntityCraftingAdvanced calls the base versions after its own work.
        /// </summary>
        public virtual void OnOpenGui(UEntityPlayer player)
        {
            
        }

        public virtual void OnUpdate(UWorld world, int x, int y, int z)
        {
            
        }

        public virtual void WriteToNbt(NbtTagCompound nbt)
        {
            
        }

        public virtual void ReadFromNbt(NbtTagCompound nbt)
        {
            
        }
    }
}
