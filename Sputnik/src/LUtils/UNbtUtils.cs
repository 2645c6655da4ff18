using System;
using System.Collections.Generic;
using Sputnik.LBinary;
using Sputnik.LFileSystem;
using Sputnik.LInterfaces;
using Sputnik.LNbt;

namespace Sputnik.LUtils
{
    /// <summary>
    /// This is a static library for NBT data: a compound written as a named tag (id, name,
    /// payload), the gzip-compressed form of those bytes, files holding either, and the
    /// conversion of IUNbtSerializable objects to and from compounds.
    /// </summary>
    public static class UNbtUtils
    {
        /// <summary>
        /// The name given to a list entry is its index; the entry count is stored under this key.
        /// </summary>
        public const string ListCountKey = "Count";

        #region Raw

        /// <summary>
        /// The compound as a named tag, the form Read takes back.
        /// </summary>
        public static byte[] Write(NbtTagCompound nbt)
        {
            using (var buffer = new UByteBuffer())
            {
                Write(nbt, buffer);
                return buffer.ReadAll();
            }
        }

        /// <summary>
        /// Appends the compound as a named tag to the buffer. A null compound is written as an
        /// empty one.
        /// </summary>
        public static void Write(NbtTagCompound nbt, UByteBuffer buffer)
        {
            NbtBase.WriteNamedTag(nbt ?? new NbtTagCompound(), buffer);
        }

        /// <summary>
        /// Reads a compound written by Write. Data that does not start with a compound tag gives
        /// an empty compound.
        /// </summary>
        public static NbtTagCompound Read(byte[] data)
        {
            if (data == null || data.Length == 0)
                return new NbtTagCompound();

            using (var buffer = new UByteBuffer(data))
                return Read(buffer);
        }

        /// <summary>
        /// Reads one named compound tag from the buffer's position, leaving the position after it.
        /// </summary>
        public static NbtTagCompound Read(UByteBuffer buffer)
        {
            if (buffer == null || !buffer.HasRemaining())
                return new NbtTagCompound();

            NbtBase tag = NbtBase.ReadNamedTag(buffer);
            return tag as NbtTagCompound ?? new NbtTagCompound();
        }

        #endregion

        #region Compressed

        /// <summary>
        /// The bytes of Write, gzip compressed.
        /// </summary>
        public static byte[] Compress(NbtTagCompound nbt)
        {
            return UBinaryUtils.Compress(Write(nbt));
        }

        /// <summary>
        /// Reverses Compress. Data that is not a compressed compound gives an empty compound.
        /// </summary>
        public static NbtTagCompound Decompress(byte[] data)
        {
            if (data == null || data.Length == 0)
                return new NbtTagCompound();

            try
            {
                return Read(UBinaryUtils.Decompress(data));
            }
            // Mono reports a damaged gzip stream as IOException rather than InvalidDataException.
            catch (Exception ex) when (ex is System.IO.InvalidDataException || ex is System.IO.IOException ||
                                       ex is IndexOutOfRangeException || ex is ArgumentException)
            {
                return new NbtTagCompound();
            }
        }

        public static byte[] WriteCompressed(NbtTagCompound nbt)
        {
            return Compress(nbt);
        }

        /// <summary>
        /// Appends the compressed bytes with a length in front, so ReadCompressed can find where
        /// they end.
        /// </summary>
        public static void WriteCompressed(NbtTagCompound nbt, UByteBuffer buffer)
        {
            buffer.AppendPBinaryN(Compress(nbt));
        }

        public static NbtTagCompound ReadCompressed(byte[] data)
        {
            return Decompress(data);
        }

        /// <summary>
        /// Reads what WriteCompressed appended, leaving the position after it.
        /// </summary>
        public static NbtTagCompound ReadCompressed(UByteBuffer buffer)
        {
            if (buffer == null || !buffer.CanReadPBinaryN())
                return new NbtTagCompound();
            return Decompress(buffer.ReadPBinaryN());
        }

        #endregion

        #region Files

        /// <summary>
        /// Reads a file written by WriteFile or WriteSafeFile; compressed says which form it
        /// holds. A missing or unreadable file gives an empty compound.
        /// </summary>
        public static NbtTagCompound ReadFile(string path, bool compressed = true)
        {
            if (string.IsNullOrEmpty(path) || !UIo.File.Exists(path))
                return new NbtTagCompound();

            byte[] data = UIo.File.ReadAllBytes(path);
            return compressed ? Decompress(data) : Read(data);
        }

        /// <summary>
        /// Writes the compound compressed. With makeCopy an existing file is first copied to the
        /// same name plus ".bak", replacing an older copy.
        /// </summary>
        public static bool WriteFile(NbtTagCompound nbt, string path, bool makeCopy = true)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            if (makeCopy && !BackUp(path))
                return false;
            return UIo.File.WriteAllBytes(path, Compress(nbt));
        }

        /// <summary>
        /// Like WriteFile, but the data goes to a temporary file that is read back and compared
        /// before it replaces the target, so a failed write never leaves a damaged file.
        /// </summary>
        public static bool WriteSafeFile(NbtTagCompound nbt, string path, bool makeCopy = true)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            if (makeCopy && !BackUp(path))
                return false;
            return UIo.File.WriteAllBytesSafe(path, Compress(nbt));
        }

        private static bool BackUp(string path)
        {
            if (!UIo.File.Exists(path))
                return true;
            return UIo.File.Copy(path, path + ".bak", true);
        }

        #endregion

        #region Serializable objects

        /// <summary>
        /// A new compound holding what value writes with WriteToNbt. Null gives an empty compound.
        /// </summary>
        public static NbtTagCompound ToNbt(this IUNbtSerializable value)
        {
            var nbt = new NbtTagCompound();
            value?.WriteToNbt(nbt);
            return nbt;
        }

        /// <summary>
        /// A new T, made with its parameterless constructor, that has read the compound. A null
        /// compound gives null.
        /// </summary>
        public static T FromNbt<T>(this NbtTagCompound nbt) where T : IUNbtSerializable
        {
            if (nbt == null)
                return default;

            T result = Activator.CreateInstance<T>();
            result.ReadFromNbt(nbt);
            return result;
        }

        /// <summary>
        /// A compound holding each value as a compound named by its index ("0", "1" ...) and the
        /// count under "Count". Null entries are stored as empty compounds.
        /// </summary>
        public static NbtTagCompound ToNbtList<T>(IEnumerable<T> values) where T : IUNbtSerializable
        {
            var nbt = new NbtTagCompound();
            int count = 0;
            if (values != null)
            {
                foreach (T value in values)
                {
                    nbt.SetCompoundTag(count.ToString(), ToNbt(value));
                    count++;
                }
            }
            nbt.SetInt(ListCountKey, count);
            return nbt;
        }

        /// <summary>
        /// Reverses ToNbtList, one new T per stored entry in index order. A null compound gives an
        /// empty array.
        /// </summary>
        public static T[] FromNbtList<T>(NbtTagCompound nbt) where T : IUNbtSerializable
        {
            if (nbt == null)
                return new T[0];

            int count = Math.Max(0, nbt.GetInt(ListCountKey));
            var result = new T[count];
            for (int i = 0; i < count; ++i)
                result[i] = FromNbt<T>(nbt.GetCompoundTag(i.ToString()));
            return result;
        }

        #endregion
    }
}
