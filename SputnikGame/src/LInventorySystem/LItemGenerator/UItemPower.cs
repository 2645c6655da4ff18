/*
 * Describes one item power as an id, a base type, an effect, two integer modifiers named Add and
 * Mult, and a growable list of extra values, and saves it to NBT. WriteToNbt and ReadFromNbt use
 * the same six keys. The base type and effect are stored as plain ints, and the values as a nested
 * compound built by UNbtUtils. Equality compares all six fields and the hash code combines the
 * same six, so equal powers hash alike.
 */
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using Sputnik.LUtils;
using SputnikGame.LInventorySystem.LItemGenerator.Enums;
using SputnikGame.LMath;
using System;

namespace SputnikGame.LInventorySystem.LItemGenerator
{
    public class UItemPower : IUNbtSerializable
    {
        public uint Id;
        public UItemPowerType BaseType;
        public UItemEffectType Power;
        public int Add;
        public int Mult;
        public UItemPowerValue Values;

        /// <summary>
        /// Builds a new default instance on every read, so a caller can change what it gets without
        /// touching any other instance.
        /// </summary>
        public UItemPower Invalid => new UItemPower();

        /// <summary>
        /// Sets every field to zero or Invalid and gives an empty values list rather than null, so
        /// Equals and the serializers can use Values directly.
        /// </summary>
        public UItemPower()
        {
            Id = 0;
            BaseType = UItemPowerType.Invalid;
            Power = UItemEffectType.Invalid;
            Add = 0;
            Mult = 0;
            Values = new UItemPowerValue();
        }

        public UItemPower(uint id, UItemPowerType baseType, UItemEffectType power, int add, int mult)
        {
            Id = id;
            BaseType = baseType;
            Power = power;
            Add = add;
            Mult = mult;
            Values = new UItemPowerValue();
        }

        public void WriteToNbt(NbtTagCompound nbt)
        {
            nbt.SetUInt("Id", Id);
            nbt.SetInt("BaseType", (int)BaseType);
            // The effect is written through its Value and read back by casting the stored int, so
            // both directions rely on that conversion agreeing.
            nbt.SetInt("Power", Power.Value);
            nbt.SetInt("Add", Add);
            nbt.SetInt("Mult", Mult);
            nbt.SetCompoundTag("Values", UNbtUtils.ToNbt(Values));
        }

        public void ReadFromNbt(NbtTagCompound nbt)
        {
            Id = nbt.GetUInt("Id");
            BaseType = (UItemPowerType)nbt.GetInt("BaseType");
            Power = (UItemEffectType)nbt.GetInt("Power");
            Add = nbt.GetInt("Add");
            Mult = nbt.GetInt("Mult");
            // Replaces Values with a new object built from the nested compound instead of
            // refilling the existing one.
            Values = UNbtUtils.FromNbt<UItemPowerValue>(nbt.GetCompoundTag("Values"));
        }
        #region Equals
        public bool Equals(UItemPower other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if (Id != other.Id)
                return false;
            if (BaseType != other.BaseType)
                return false;
            // Effects are compared after conversion to UIntId rather than directly.
            if ((UIntId)Power != (UIntId)other.Power)
                return false;
            if (Add != other.Add)
                return false;
            if (Mult != other.Mult)
                return false;
            if (!Values.Equals(other.Values))
                return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // Requires the exact runtime type, so an instance of a derived class is never equal to
            // a UItemPower.
            if (obj.GetType() != typeof(UItemPower))
                return false;

            return Equals((UItemPower)obj);
        }

        public override int GetHashCode()
        {
            return UMathUtils.CombineHash32(new int[] { (Id).GetHashCode(), BaseType.GetHashCode(), Power.GetHashCode(), Add.GetHashCode(), Mult.GetHashCode(), Values.GetHashCode() });
        }

        public static bool operator ==(UItemPower left, UItemPower right)
        {
            // object.Equals returns true for two nulls and false for one null before it reaches
            // the virtual Equals.
            return Equals(left, right);
        }

        public static bool operator !=(UItemPower left, UItemPower right)
        {
            return !Equals(left, right);
        }
        #endregion
    }
}
