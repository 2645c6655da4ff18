/*
 * Converts USv values to and from a tagged binary form held in UOctets, and keeps a process-wide,
 * lock-guarded registry that maps serializable names to object types. Serialize dispatches on the
 * value's type and writes an int type tag followed by that type's payload, recursing through
 * arrays. Unserialize reads the tag back, rebuilds a plain .NET value or a UAv/UOv, and copies it
 * into a USv. Objects are written as a registered name plus the text their own SerializeObj
 * produces, and reading one back needs that name registered so a matching type can be constructed.
 * The stack given to the constructor is handed to every object hook on both paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Sputnik.LBinary;
using Sputnik.LEnums;

namespace Sputnik.LEngine
{
    public class USerializerOctets : LInterfaces.IUDisposable
    {
        /// <summary>
        /// Passed to each object's sleep, wake-up, serialize and unserialize hook; the serializer
        /// does not otherwise use it.
        /// </summary>
        private readonly UStack _stack;

        /// <summary>
        /// Builds a serializer without a stack: _stack keeps its type's default value, which is
        /// then what object hooks receive.
        /// </summary>
        public USerializerOctets()
        {
            _stack = default;
            IsDisposed = false;
        }

        public USerializerOctets(UStack stack)
        {
            _stack = stack;
            IsDisposed = false;
        }

        #region Серилизатор объектов

        /// <summary>
        /// Shared by all instances; keys are the names objects report from SerializableNameObj,
        /// values are the types ReadObject instantiates. Every access goes through
        /// ObjectSerializersLock.
        /// </summary>
        static readonly Dictionary<string, Type> ObjectSerializers = new Dictionary<string, Type>();

        static readonly object ObjectSerializersLock = new object();

        /// <summary>
        /// Registering a name again replaces its type instead of throwing, as Dictionary.Add would
        /// for a duplicate key.
        /// </summary>
        public static void RegisterObjSerializable(string name, Type type)
        {
            lock (ObjectSerializersLock)
            {
                if (ObjectSerializers.ContainsKey(name))
                    ObjectSerializers.Remove(name);
                ObjectSerializers.Add(name, type);
            }
        }

        /// <summary>
        /// Removes by name only; the type argument is not compared, and an unknown name is ignored.
        /// </summary>
        public static void UnregisterObjSerializable(string name, Type type)
        {
            lock (ObjectSerializersLock)
            {
                if (!ObjectSerializers.ContainsKey(name))
                    return;
                ObjectSerializers.Remove(name);
            }
        }

        public static bool IsObjSerializable(string name)
        {
            lock (ObjectSerializersLock)
            {
                return ObjectSerializers.Any(c => c.Key == name);
            }
        }

        /// <summary>
        /// Scans the values linearly, so it answers whether any name maps to exactly this type, not
        /// to a subclass of it.
        /// </summary>
        public static bool IsObjSerializable(Type type)
        {
            lock (ObjectSerializersLock)
            {
                return ObjectSerializers.Any(c => c.Value == type);
            }
        }

        public static Type GetObjSerializableType(string name)
        {
            lock (ObjectSerializersLock)
            {
                if (!ObjectSerializers.ContainsKey(name))
                    return null;
                return ObjectSerializers[name];
            }
        }

        /// <summary>
        /// The getters return arrays copied while the lock is held, so callers can iterate them
        /// while other threads register or unregister.
        /// </summary>
        public static string[] GetObjSerializableNames()
        {
            lock (ObjectSerializersLock)
            {
                return ObjectSerializers.Keys.ToArray();
            }
        }

        public static Type[] GetObjSerializableTypes()
        {
            lock (ObjectSerializersLock)
            {
                return ObjectSerializers.Values.ToArray();
            }
        }

        public static KeyValuePair<string, Type>[] GetObjSerializables()
        {
            lock (ObjectSerializersLock)
            {
                return ObjectSerializers.Select(c => new KeyValuePair<string, Type>(c.Key, c.Value)).ToArray();
            }
        }

        #endregion

        public bool IsDisposed { get; set; }

        /// <summary>
        /// Only sets the flag; nothing is released, and no method of the serializer checks it.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed) return;
            IsDisposed = true;
        }

        /// <summary>
        /// Серилизует объект в бинарный.
        /// </summary>
        /// <param name="iSv">Объект для серилизации, если объект не смог серилизоваться, будет возвращен пустой массив.</param>
        public UOctets Serialize(USv iSv)
        {
            using (var sb = new UByteBuffer())
            {
                // Serialize gives false only for a type the switch does not handle; the caller then
                // gets an empty array rather than a partial buffer.
                bool failed = !Serialize(sb, iSv);
                var v = failed ? LUtils.UBinaryUtils.EmptyArray : sb.ReadAll();
                return new UOctets(v);
            }
        }

        /// <summary>
        /// Writes one tagged value and returns true, or writes nothing and returns false when the
        /// type matches no case. Error is written as Null, so it comes back as an unset USv, and a
        /// disposed object is also written as Null.
        /// </summary>
        private bool Serialize(UByteBuffer sb, USv iSv)
        {
            switch (iSv.Type)
            {
                case USvType.Error:
                case USvType.Null:
                    SerializeNull(sb);
                    return true;
                case USvType.Char:
                    SerializeChar(sb, iSv.ToChar());
                    return true;
                case USvType.Bool:
                    SerializeBool(sb, iSv.ToBool());
                    return true;
                case USvType.Int64:
                    SerializeInt64(sb, iSv.ToInt64());
                    return true;
                case USvType.UInt64:
                    SerializeUInt64(sb, iSv.ToUInt64());
                    return true;
                case USvType.Float:
                    SerializeFloat(sb, iSv.ToFloat());
                    return true;
                case USvType.Double:
                    SerializeDouble(sb, iSv.ToDouble());
                    return true;
                case USvType.IntPtr:
                    SerializeIntPtr(sb, iSv.ToIntPtr());
                    return true;
                case USvType.UIntPtr:
                    SerializeUIntPtr(sb, iSv.ToUIntPtr());
                    return true;
                case USvType.String:
                    SerializeString(sb, iSv.ToString());
                    return true;
                case USvType.Binary:
                    SerializeBinary(sb, iSv.ToBinary());
                    return true;
                case USvType.Array:
                    SerializeArray(sb, iSv.GetArray());
                    return true;
                case USvType.Object:
                {
                    var v = iSv.GetObject();
                    if (v.IsDisposed)
                    {
                        SerializeNull(sb);
                        return true;
                    }

                    SerializeObject(sb, v.Object());

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// An object that does not implement IUObjSerializable becomes a Null tag. Otherwise
        /// ClassSleep runs first for IUClass objects, before the name and text are taken, and the
        /// layout is Object tag, name octets, serialized-text octets, the same order ReadObject
        /// reads back.
        /// </summary>
        private void SerializeObject(UByteBuffer sb, object obj)
        {
            if (!(obj is LInterfaces.IUObjSerializable iObjSer))
            {
                SerializeNull(sb);
                return;
            }

            if (obj is LInterfaces.IUClass vClass)
            {
                vClass.ClassSleep(_stack);
            }

            sb.AppendInt((int)USvType.Object);
            sb.AppendOctets(LUtils.UBinaryUtils.StringToBin(iObjSer.SerializableNameObj()));
            sb.AppendOctets(LUtils.UBinaryUtils.StringToBin(iObjSer.SerializeObj(_stack)));
        }

        /// <summary>
        /// Layout: Array tag, entry count, bottom level, top level, then per entry a key marker and
        /// the value written recursively. Keys that IsDigit accepts are stored as marker 0 plus a
        /// long, other keys as marker 1 plus string octets. For {"0": 5, "name": "x"} that is
        /// Array, 2, bottom, top, 0, 0L, Int64, 5L, 1, "name", String, "x".
        /// </summary>
        private void SerializeArray(UByteBuffer sb, UAv arr)
        {
            sb.AppendInt((int)USvType.Array);
            sb.AppendLong(arr.Count);
            sb.AppendLong(arr.BottomLevel);
            sb.AppendLong(arr.TopLevel);
            foreach (var outer in arr.GetHash())
            {
                if (LUtils.UStringUtils.IsDigit(outer.Key))
                {
                    // A digit key whose value does not fit in a long is written as 0.
                    if (!long.TryParse(outer.Key, out var val))
                        val = 0;
                    sb.AppendInt(0);
                    sb.AppendLong(val);
                }
                else
                {
                    sb.AppendInt(1);
                    sb.AppendOctets(LUtils.UBinaryUtils.StringToBin(outer.Key));
                }

                Serialize(sb, outer.Value);
            }
        }

        private void SerializeNull(UByteBuffer sb)
        {
            sb.AppendInt((int)USvType.Null);
        }

        private void SerializeChar(UByteBuffer sb, char c)
        {
            sb.AppendInt((int)USvType.Char);
            sb.AppendChar(c);
        }

        private void SerializeBool(UByteBuffer sb, bool b)
        {
            sb.AppendInt((int)USvType.Bool);
            sb.AppendBool(b);
        }

        private void SerializeInt64(UByteBuffer sb, long b)
        {
            sb.AppendInt((int)USvType.Int64);
            sb.AppendLong(b);
        }

        private void SerializeUInt64(UByteBuffer sb, ulong b)
        {
            sb.AppendInt((int)USvType.UInt64);
            sb.AppendULong(b);
        }

        private void SerializeFloat(UByteBuffer sb, float b)
        {
            sb.AppendInt((int)USvType.Float);
            sb.AppendFloat(b);
        }

        private void SerializeDouble(UByteBuffer sb, double b)
        {
            sb.AppendInt((int)USvType.Double);
            sb.AppendDouble(b);
        }

        private void SerializeIntPtr(UByteBuffer sb, IntPtr b)
        {
            sb.AppendInt((int)USvType.IntPtr);
            sb.AppendLong((long)b);
        }

        private void SerializeUIntPtr(UByteBuffer sb, UIntPtr b)
        {
            sb.AppendInt((int)USvType.UIntPtr);
            sb.AppendULong((ulong)b);
        }

        private void SerializeString(UByteBuffer sb, string str)
        {
            sb.AppendInt((int)USvType.String);
            sb.AppendOctets(LUtils.UBinaryUtils.StringToBin(str));
        }

        private void SerializeBinary(UByteBuffer sb, UByteString binVar)
        {
            sb.AppendInt((int)USvType.Binary);
            // int.MaxValue marks a byte string with no text encoding; ReadBinary maps it back to
            // null.
            sb.AppendInt(binVar.TextEncoding?.CodePage ?? int.MaxValue);
            sb.AppendOctets(binVar.Data);
        }

        /// <summary>
        /// Reads one tagged value from the start of the buffer and copies it into a new USv; a Null
        /// tag or an unknown tag leaves the USv as newly constructed.
        /// </summary>
        public USv Unserialize(UOctets octets)
        {
            var p = new UByteBuffer(octets.Data);
            var obj = ReadAny(p);
            var outSv = new USv();
            SetSvFromObject(outSv, obj);
            return outSv;
        }


        /// <summary>
        /// Works like the other overload but fills the caller's USv, which keeps its previous value
        /// when the data decodes to null, since SetSvFromObject sets nothing then.
        /// </summary>
        public void Unserialize(USv returnSv, UOctets octets)
        {
            var p = new UByteBuffer(octets.Data);
            var obj = ReadAny(p);
            p.Dispose();
            SetSvFromObject(returnSv, obj);
        }

        /// <summary>
        /// Maps each decoded .NET value to the matching USv setter; null and any unmatched type set
        /// nothing. A UAv is set before the else branch, and since it matches no switch case, no
        /// second setter runs.
        /// </summary>
        private static void SetSvFromObject(USv value, object obj)
        {
            if (obj is UAv av) value.SetValueArray(obj as UAv);
            if (obj is UOv) value.SetValueObject(obj as UOv);
            else
            {
                switch (obj)
                {
                    case char vSign:
                        value.SetValueChar(vSign);
                        break;
                    case bool vTrue:
                        value.SetValueBool(vTrue);
                        break;
                    case long vInt:
                        value.SetValueInt64(vInt);
                        break;
                    case ulong vUInt:
                        value.SetValueUInt64(vUInt);
                        break;
                    case float vFloat:
                        value.SetValueFloat(vFloat);
                        break;
                    case double vDouble:
                        value.SetValueDouble(vDouble);
                        break;
                    case IntPtr vInt64:
                        value.SetValueIntPtr(vInt64);
                        break;
                    case UIntPtr vInt16:
                        value.SetValueUIntPtr(vInt16);
                        break;
                    case string vStr:
                        value.SetValueString(vStr);
                        break;
                    case UByteString vBin:
                        value.SetValueBinary(vBin);
                        break;
                }
            }
        }

        private object ReadAny(UByteBuffer p)
        {
            var arrType = p.ReadInt();
            // Only the low byte of the tag selects the type; a tag no case knows returns null
            // without reading a payload, so the rest of the buffer is not consumed.
            switch ((USvType)(byte)arrType)
            {
                case USvType.Null:
                    ReadNull(p);
                    return null;
                case USvType.Char:
                    return ReadChar(p);
                case USvType.Bool:
                    return ReadBool(p);
                case USvType.Int64:
                    return ReadInt64(p);
                case USvType.UInt64:
                    return ReadUInt64(p);
                case USvType.IntPtr:
                    return ReadIntPtr(p);
                case USvType.UIntPtr:
                    return ReadUIntPtr(p);
                case USvType.Float:
                    return ReadFloat(p);
                case USvType.Double:
                    return ReadDouble(p);
                case USvType.String:
                    return ReadString(p);
                case USvType.Binary:
                    return ReadBinary(p);
                case USvType.Array:
                    return ReadArray(p);
                case USvType.Object:
                    return ReadObject(p);
            }

            return null;
        }


        /// <summary>
        /// Reads the name, then the text, in the order SerializeObject wrote them. An unregistered
        /// name yields a UOv that is already disposed, which Serialize would write back as Null.
        /// For a registered name, the type is built with Activator.CreateInstance, filled by
        /// UnserializeObj and woken with ClassWakeUp if it is an IUClass. All of this happens while
        /// the registry lock is held, so other threads' registry calls wait until these hooks
        /// return.
        /// </summary>
        private UOv ReadObject(UByteBuffer p)
        {
            string serializableName = ReadString(p);
            string text = ReadString(p);
            UOv result;
            lock (ObjectSerializersLock)
            {
                if (!ObjectSerializers.ContainsKey(serializableName))
                {
                    result = new UOv((UOv)null);
                    result.Dispose();
                    return result;
                }

                Type type = ObjectSerializers[serializableName];
                // Throws if the type has no public parameterless constructor or does not implement
                // IUObjSerializable.
                var obj = (LInterfaces.IUObjSerializable)Activator.CreateInstance(type);
                obj.UnserializeObj(text, _stack);
                LInterfaces.IUClass @class = obj as LInterfaces.IUClass;
                @class?.ClassWakeUp(_stack);
                result = new UOv(obj);
            }

            return result;
        }

        /// <summary>
        /// Reads the layout SerializeArray writes. Marker 0 keys come back as the long's decimal
        /// text and marker 1 keys as strings; any other marker stops reading and returns null for
        /// the whole array.
        /// </summary>
        private UAv ReadArray(UByteBuffer p)
        {
            long arrLength = p.ReadLong();
            long arrBottomLevel = p.ReadLong();
            long arrTopLevel = p.ReadLong();
            var arr = new UAv();

            for (var i = 0; i < arrLength; i++)
            {
                string key = "";
                bool canContinue = false;
                switch (p.ReadInt())
                {
                    case 0:
                        canContinue = true;
                        key = ReadInt64(p).ToString();
                        break;
                    case 1:
                        canContinue = true;
                        key = ReadString(p);
                        break;
                }

                if (!canContinue) return null;

                var objVal = ReadAny(p);
                var outSv = new USv();
                SetSvFromObject(outSv, objVal);
                arr.Set(key, outSv);
            }

            // The levels are assigned after all Set calls, so the stored values are the ones
            // written, whatever the insertions left.
            arr.SetBottomLevel = arrBottomLevel;
            arr.SetTopLevel = arrTopLevel;
            return arr;
        }

        /// <summary>
        /// Null has no payload after its tag.
        /// </summary>
        private void ReadNull(UByteBuffer p)
        {
        }

        private char ReadChar(UByteBuffer p)
        {
            return p.ReadChar();
        }

        private bool ReadBool(UByteBuffer p)
        {
            return p.ReadBool();
        }

        private long ReadInt64(UByteBuffer p)
        {
            return p.ReadLong();
        }

        private ulong ReadUInt64(UByteBuffer p)
        {
            return p.ReadULong();
        }

        private float ReadFloat(UByteBuffer p)
        {
            return p.ReadFloat();
        }

        private double ReadDouble(UByteBuffer p)
        {
            return p.ReadDouble();
        }

        /// <summary>
        /// Pointer values travel as 64-bit integers; in a 32-bit process the cast back throws if
        /// the value does not fit.
        /// </summary>
        private IntPtr ReadIntPtr(UByteBuffer p)
        {
            return (IntPtr)ReadInt64(p);
        }

        private UIntPtr ReadUIntPtr(UByteBuffer p)
        {
            return (UIntPtr)ReadUInt64(p);
        }

        private string ReadString(UByteBuffer p)
        {
            return LUtils.UBinaryUtils.BinToString(p.ReadOctets().Data);
        }

        private UByteString ReadBinary(UByteBuffer p)
        {
            int vTest = p.ReadInt();
            UOctets binStr = p.ReadOctets();
            var binVar = new UByteString(binStr.Data, true);
            // An int.MaxValue marker or a code page that Encoding.GetEncoding rejects both leave
            // the byte string without an encoding instead of failing the read.
            if (vTest == int.MaxValue)
                binVar.TextEncoding = null;
            else
                try
                {
                    binVar.TextEncoding = Encoding.GetEncoding(vTest);
                }
                catch (Exception)
                {
                    binVar.TextEncoding = null;
                }

            return binVar;
        }
    }
}
