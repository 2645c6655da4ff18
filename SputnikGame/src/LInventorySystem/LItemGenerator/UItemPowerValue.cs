/*
 * Holds a variable-length list of ints that grows when written and reads as zero past its end, and
 * saves it to NBT as one int array. The indexer forwards to Get and Set, and Set enlarges the
 * backing array through EnsureCapacity. Equality and hashing work over the backing array's exact
 * length and contents.
 */
using System;
using System.Runtime.CompilerServices;
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using Sputnik.LGenerics;
using Sputnik.LUtils;

namespace SputnikGame.LInventorySystem.LItemGenerator
{
    public class UItemPowerValue : IUNbtSerializable
    {
        /// <summary>
        /// The constructors set this to an empty array or a copy of their arguments. Its length is
        /// what Size, Equals and the NBT array report.
        /// </summary>
        int[] _powerValues;

        public int Size => _powerValues.Length;

        public int this[int index]
        {
            get => Get(index);
            set => Set(index, value);
        }

        public UItemPowerValue()
        {
            _powerValues = new int[0];
        }

        public UItemPowerValue(params int[] values)
        {
            _powerValues = new int[values.Length];
            // Copies the arguments so later changes to the caller's array do not reach this
            // object.
            Array.Copy(values, _powerValues, values.Length);
        }

        public void EnsureCapacity(int index)
        {
            if (index >= _powerValues.Length)
            {
                // Grows the array to index + 1 slots and fills the new slots with zero, so
                // EnsureCapacity(3) on a one-element array gives four elements and keeps the
                // first.
                Array.Resize(ref _powerValues, index + 1);
            }
        }

        public void Set(int index, int value)
        {
            if (index < 0 || index >= _powerValues.Length)
                EnsureCapacity(index);
            _powerValues[index] = value;
        }

        public int Get(int index)
        {
            // Reading outside the array gives 0 instead of throwing, so unset slots behave like
            // zero.
            if (index < 0 || index >= _powerValues.Length)
                return 0;
            return _powerValues[index];
        }

        #region  Equals

        public bool Equals(UItemPowerValue other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Length counts here: {5} and {5, 0} read the same through Get but are not equal,
            // because trailing zeros left by growth are kept.
            if (_powerValues.Length != other._powerValues.Length)
                return false;

            for (int i = 0; i < _powerValues.Length; i++)
            {
                if (_powerValues[i] != other._powerValues[i])
                    return false;
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            if (obj.GetType() != typeof(UItemPowerValue))
                return false;

            return Equals((UItemPowerValue)obj);
        }

        public override int GetHashCode()
        {
            USafeList<int> list = new USafeList<int>();
            foreach (int val in _powerValues)
            {
                // Int32.GetHashCode returns the value itself, so every element feeds the combined
                // hash.
                list.Add(val.GetHashCode());
            }
            return UMathUtils.CombineHash32(list.Content);
        }

        public static bool operator ==(UItemPowerValue left, UItemPowerValue right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(UItemPowerValue left, UItemPowerValue right)
        {
            return !Equals(left, right);
        }
        #endregion

        public void WriteToNbt(NbtTagCompound nbt)
        {
            nbt.SetIntArray("Values", _powerValues);
        }

        public void ReadFromNbt(NbtTagCompound nbt)
        {
            // Replaces the backing array with the one read from the tag, so Size becomes that
            // array's length.
            _powerValues = nbt.GetIntArray("Values");
        }
    }
}
