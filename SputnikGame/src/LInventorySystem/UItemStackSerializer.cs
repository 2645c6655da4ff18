/*
 * Maps serialized tag names to the tag types that can rebuild them, and turns item stack tags into
 * bytes and back. SerializeTag writes a "TAG$" marker, the tag's name and then its data.
 * UnserializeTag reads them in that order, looks the name up in the registry and creates that type
 * to load the data. A tag can therefore only be read back once its name is registered, which the
 * static constructor does for two built-in types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sputnik.LBinary;
using Sputnik.LGenerics;
using SputnikGame.LInterfaces;

namespace SputnikGame.LInventorySystem
{
    public static class UItemStackSerializer
    {
        /// <summary>
        /// Keys are names from GetTagSerializeName, and each name maps to one type, so registering
        /// a name twice keeps the last type.
        /// </summary>
        private static readonly USafeDictionary<string, Type> Serializers = new USafeDictionary<string, Type>();

        /// <summary>
        /// The library's own tag types are known from the start, so a stack's default tag (display
        /// name, Klein star charge, tablet data) and an item meta survive NBT and packets without
        /// the host registering them.
        /// </summary>
        static UItemStackSerializer()
        {
            RegisterTagSerializable(new UItemStackTagDefault().GetTagSerializeName(), typeof(UItemStackTagDefault));
            RegisterTagSerializable(new LItemGenerator.UItemMeta().GetTagSerializeName(), typeof(LItemGenerator.UItemMeta));
        }

        #region Registration

        public static void RegisterTagSerializable(string name, Type type)
        {
            if (Serializers.ContainsKey(name))
            {
                Serializers.Remove(name);
            }

            Serializers.Add(name, type);
        }

        /// <summary>
        /// Removal is by name alone; a name that is not registered is ignored.
        /// </summary>
        public static void UnregisterTagSerializable(string name, Type type)
        {
            if (!Serializers.ContainsKey(name))
            {
                return;
            }

            Serializers.Remove(name);
        }

        public static bool IsTagSerializable(string name)
        {
            return Serializers.Keys.Any(c => c == name);
        }

        public static bool IsTagSerializable(Type type)
        {
            return Serializers.Values.Any(c => c == type);
        }

        public static Type GetTagSerializableType(string name)
        {
            if (!Serializers.ContainsKey(name))
            {
                return null;
            }

            return Serializers[name];
        }

        public static string[] GetTagSerializableNames()
        {
            return Serializers.Keys;
        }

        public static Type[] GetTagSerializableTypes()
        {
            return Serializers.Values;
        }

        public static KeyValuePair<string, Type>[] GetTagSerializables()
        {
            return Serializers.Content;
        }

        #endregion

        #region Serialization

        public static byte[] SerializeTag(IItemStackTag tag)
        {
            using (var buf = new UByteBuffer())
            {
                buf.AppendTb("TAG$");
                buf.AppendPStringN(tag.GetTagSerializeName());
                buf.AppendPBinaryN(tag.GetTagSerializeData());

                return buf.ReadAll();
            }
        }

        public static IItemStackTag UnserializeTag(byte[] serData)
        {
            using (var buf = new UByteBuffer(serData))
            {
                // Prefix check
                if (buf.ReadBt() != "TAG$")
                {
                    return null;
                }

                var name = buf.ReadPStringN();
                var data = buf.ReadPBinaryN();

                if (!Serializers.ContainsKey(name))
                {
                    return null;
                }

                // Activator needs a parameterless constructor on the registered type. If that type
                // does not implement IItemStackTag, the cast gives null, so null is returned and
                // no data is loaded.
                var rt = Activator.CreateInstance(Serializers[name]) as IItemStackTag;
                rt?.UnserializeTagData(data);

                return rt;
            }
        }

        #endregion
    }
}
