/*
 * Holds an application identifier and a version as two unsigned integers, and converts them to and
 * from bytes. ToBinary writes the Magic tag followed by an NBT compound filled by WriteToNbt.
 * FromBinary checks that tag, then rebuilds the object from the compound through ReadFromNbt. It
 * falls back to an empty instance whenever a step fails. Equality, hashing and the operators
 * compare both fields, and IsCompatible decides whether another instance can stand in for this
 * one.
 */
using System;
using System.Runtime.CompilerServices;
using Sputnik.LBinary;
using Sputnik.LInterfaces;
using Sputnik.LNbt;
using Sputnik.LUtils;

namespace Velletec.LMisc
{
    public class UAppInfo : IUNbtSerializable
    {
        public uint AppName;
        public uint AppVers;

        public UAppInfo()
        {
            this.AppName = 0u;
            this.AppVers = 0u;
        }
        public UAppInfo(uint appName, uint appVers)
        {
            this.AppName = appName;
            this.AppVers = appVers;
        }

        public static uint Magic = UBinaryUtils.Tb("APPI");
        /// <summary>
        /// Each access builds a new instance, so a caller may modify the returned object without
        /// affecting other callers.
        /// </summary>
        public static UAppInfo Empty => new UAppInfo();
        public virtual Boolean IsEmpty => !HasAppInfo;
        /// <summary>
        /// Copies by a full NBT round trip, so only the values written in WriteToNbt carry over
        /// into the copy.
        /// </summary>
        public virtual UAppInfo Clone => UNbtUtils.FromNbt<UAppInfo>(UNbtUtils.ToNbt(this));
        /// <summary>
        /// Both values must be non-zero, so a set name with version 0 still counts as empty.
        /// </summary>
        public virtual Boolean HasAppInfo => AppName != 0u && AppVers != 0u;
        public virtual String AppNameStr => UBinaryUtils.Bt(AppName);
        public virtual String FullInfo
        {
            get
            {
                if (!HasAppInfo)
                    return "NAAA(0)";
                return String.Format("{0}({1})", AppNameStr, AppVers);
            }
        }

        public virtual Boolean IsCompatible(UAppInfo appInfo)
        {
            // Two empty instances are compatible. Otherwise the names must match and the
            // argument's version must be at least this one's, e.g. this at version 3 accepts 3 or
            // 5 but not 2.
            if (!appInfo.HasAppInfo && !HasAppInfo)
                return true;
            else
                return appInfo.AppName == AppName && appInfo.AppVers >= AppVers;
        }

        public Byte[] ToBinary()
        {
            using (UByteBuffer buffer = new UByteBuffer())
            {
                buffer.AppendBt(Magic);
                buffer.AppendNbt(UNbtUtils.ToNbt(this));
                return buffer.ReadAll();
            }
        }
        public static UAppInfo FromBinary(Byte[] data)
        {
            // Null, zero-length, wrongly tagged or truncated input returns an empty instance
            // rather than throwing.
            if (data == null || data.Length == 0)
                return UAppInfo.Empty;
            using (UByteBuffer buffer = new UByteBuffer(data))
            {
                if (!buffer.CanReadTb())
                    return UAppInfo.Empty;
                if (buffer.ReadTb() != Magic)
                    return UAppInfo.Empty;
                if (!buffer.CanReadNbt())
                    return UAppInfo.Empty;
                NbtTagCompound nbt = buffer.ReadNbt();
                return UNbtUtils.FromNbt<UAppInfo>(nbt) ?? UAppInfo.Empty;
            }
        }

        public virtual void WriteToNbt(NbtTagCompound nbt)
        {
            // The keys are the field names, so renaming a field changes the stored keys that
            // ReadFromNbt looks up.
            nbt.SetUInt(nameof(AppName), AppName);
            nbt.SetUInt(nameof(AppVers), AppVers);
        }
        public virtual void ReadFromNbt(NbtTagCompound nbt)
        {
            AppName = nbt.GetUInt(nameof(AppName));
            AppVers = nbt.GetUInt(nameof(AppVers));
        }

        public bool Equals(UAppInfo other)
        {
            if (((Object)other) == null)
                return false;
            if (((Object)this) == other)
                return true;

            if (AppName != other.AppName)
                return false;
            if (AppVers != other.AppVers)
                return false;
            return true;
        }
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (((Object)this) == obj)
                return true;

            // Requires an exact type match, so a subclass instance never equals a UAppInfo through
            // this override.
            if (obj.GetType() != typeof(UAppInfo))
                return false;
            return Equals((UAppInfo)obj);
        }
        public override int GetHashCode()
        {
            return UMathUtils.CombineHash32(AppName.GetHashCode(), AppVers.GetHashCode());
        }
        public static bool operator ==(UAppInfo left, UAppInfo right)
        {
            // Object.Equals treats two nulls as equal and one null as unequal before calling the
            // override, so comparing against null never throws.
            return Object.Equals(left, right);
        }
        public static bool operator !=(UAppInfo left, UAppInfo right)
        {
            return !Object.Equals(left, right);
        }
    }
}
