/*
 * Defines the abstract base of the tag tree and the static helpers built around it. Subclasses
 * supply Write, Load, Copy, GetId and ToString for their own payload. This class adds the name,
 * the header framing in WriteNamedTag and ReadNamedTag (one id byte, then the name), and the
 * NewTag factory that maps an id to a subclass. Equality and hashing both serialize a tag's
 * payload through Write into a fresh UByteBuffer, then compare the bytes or take their CRC32. The
 * conversion half maps tags to USv values and back: ConvSvToTag recurses through arrays and sends
 * uniformly typed list arrays to ConvSameTypeArrayToTag, while ConvTagToSv recurses through List,
 * ListEx and Compound children and keys each child by its name.
 */
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LBinary;
using Sputnik.LInterfaces;
using Sputnik.LUtils;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Sputnik.LNbt
{
    /// <summary>
    /// NBT(Named Binary Tag)の基底クラス
    /// </summary>
    public abstract class NbtBase : IUCastable
    {
        /// <summary>
        /// Holds the tag name; both constructors and SetName replace null with an empty string, so
        /// the field is never null after construction.
        /// </summary>
        private string _name;

        #region Core Methods

        /// <summary>
        /// タグの保持する値以外のヘッダや名前の書き込みを省いたデータを書き込む
        /// </summary>
        public abstract void Write(UByteBuffer stream);

        /// <summary>
        /// タグの保持する値以外のヘッダや名前の読み込みを省いたデータを取得する
        /// </summary>
        public abstract void Load(UByteBuffer stream);

        /// <summary>
        /// タグの内容を文字列で取得する
        /// </summary>
        public abstract override string ToString();

        /// <summary>
        /// タグの完全コピーを作成する
        /// </summary>
        public abstract NbtBase Copy();

        /// <summary>
        /// タグのIDを取得する
        /// </summary>
        public abstract byte GetId();

        #endregion


        /// <summary>
        /// An unnamed tag, the same as passing a null name.
        /// </summary>
        protected NbtBase() : this(null)
        {
        }

        /// <summary>
        /// A null key becomes an empty string, and WriteNamedTag later writes that empty string as
        /// the name.
        /// </summary>
        protected NbtBase(string key)
        {
            this._name = key ?? "";
        }


        #region Common Methods

        /// <summary>
        /// IDをNbtType列挙型に変換する 失敗した場合、引数が不正な値であることを意味するNbtType.Errorが返る
        /// </summary>
        public NbtType GetIdType()
        {
            // Ids of 27 and above map to Error without a cast; any id below 27 is cast directly,
            // so a value under 27 that NbtType does not define comes back as that raw enum value
            // rather than as Error.
            byte id = GetId();
            if (id >= 27) return NbtType.Error;
            else return (NbtType)GetId();
        }

        /// <summary>
        /// 名前を設定する
        /// </summary>
        public NbtBase SetName(string key)
        {
            // Returns this so calls can be chained, for example NewTag(type, null).SetName("x").
            _name = key ?? "";
            return this;
        }

        /// <summary>
        /// 名前を取得する
        /// </summary>
        public string GetName() { return _name ?? ""; }

        /// <summary>
        /// 値を無視して、IDと名前からなるヘッダのハッシュ値を取得する
        /// </summary>
        private int GetCoreHash()
        {
            // Combines the hash of the name with the hash of the id byte, so the payload does not
            // take part in this value.
            return UMathUtils.CombineHash32(_name.GetHashCode(), GetId().GetHashCode());
        }

        /// <summary>
        /// タグ全体のハッシュ値を取得する
        /// </summary>
        public override int GetHashCode()
        {
            // The hash covers only the payload bytes from Write, matching what Equals compares.
            using (UByteBuffer stream = new UByteBuffer())
            {
                // The buffer is rewound between Write and ReadAll, in the same order Equals uses,
                // so both methods read the whole payload from the start.
                this.Write(stream);
                stream.Rewind();
                byte[] data = stream.ReadAll();
                // Two tags that Equals treats as equal write identical bytes, so they get the same
                // CRC32 and therefore the same hash code.
                int dataHash = UBinaryUtils.Crc32(data);
                return dataHash;
            }
        }

        /// <summary>
        /// 引数に該当するnull以外のタグを作成する
        /// </summary>
        public static NbtBase NewTag(byte type, string key)
        {
            // Bytes that NbtType does not define give null before the cast, so the enum overload
            // never receives an undefined value from this path.
            if (!IsTypeValid(type)) return null;
            return NewTag((NbtType)type, key);
        }

        /// <summary>
        /// 引数に該当するnull以外のタグを作成する
        /// </summary>
        public static NbtBase NewTag(NbtType type, string key)
        {
            // Every case except End passes the key to the subclass constructor; NbtType.Error and
            // any value without a case reach default and return null, so callers of either
            // overload must check for null.
            switch (type)
            {
                // End is built without the key because WriteNamedTag writes no name for an End
                // tag.
                case NbtType.End: return new NbtTagEnd();
                case NbtType.Byte: return new NbtTagByte(key);
                case NbtType.Short: return new NbtTagShort(key);
                case NbtType.UShort: return new NbtTagUShort(key);
                case NbtType.Int: return new NbtTagInt(key);
                case NbtType.UInt: return new NbtTagUInt(key);
                case NbtType.Long: return new NbtTagLong(key);
                case NbtType.ULong: return new NbtTagULong(key);
                case NbtType.Float: return new NbtTagFloat(key);
                case NbtType.Double: return new NbtTagDouble(key);
                case NbtType.String: return new NbtTagString(key);
                case NbtType.Sv: return new NbtTagSv(key);
                case NbtType.ByteArray: return new NbtTagByteArray(key);
                case NbtType.ShortArray: return new NbtTagShortArray(key);
                case NbtType.UShortArray: return new NbtTagUShortArray(key);
                case NbtType.IntArray: return new NbtTagIntArray(key);
                case NbtType.UIntArray: return new NbtTagUIntArray(key);
                case NbtType.LongArray: return new NbtTagLongArray(key);
                case NbtType.ULongArray: return new NbtTagULongArray(key);
                case NbtType.FloatArray: return new NbtTagFloatArray(key);
                case NbtType.DoubleArray: return new NbtTagDoubleArray(key);
                case NbtType.StringArray: return new NbtTagStringArray(key);
                case NbtType.Av: return new NbtTagAv(key);
                case NbtType.List: return new NbtTagList(key);
                case NbtType.ListEx: return new NbtTagListEx(key);
                case NbtType.Compound: return new NbtTagCompound(key);
                default: return null;
            }
        }

        /// <summary>
        /// 名前付きタグに設定されている情報に従って対応するnull以外のタグを作成し、そのタグの状態をそれに対応するデータ部分から復元する
        /// </summary>
        public static NbtBase ReadNamedTag(UByteBuffer stream)
        {
            // Reads the one-byte id that WriteNamedTag writes with pack code 'C'.
            byte type = stream.ReadUnpack('C').ToByte();

            // Id 0 is written with no name and no payload (see WriteNamedTag), so nothing more is
            // read for it.
            if (type == 0) // End
            {
                // EndTagにこの先名前付きでシリアライズされているものはない
                return new NbtTagEnd();
            }

            // An undefined id also stops here, before the name is read, which leaves the stream
            // position just after the id byte.
            if (!IsTypeValid(type))
            {
                // EndTagを作っておくことで、例外的な値であっても、解析する側が解析を終了して良い値となるようにする
                return new NbtTagEnd();
            }

            // Reads the name in the PStringN form that WriteNamedTag writes with AppendPStringN.
            string key = stream.ReadPStringN();

            // A defined id that has no case in NewTag yields null, and that null is turned into an
            // End tag below.
            NbtBase nbt = NewTag(type, key);

            if (nbt == null)
            {
                return new NbtTagEnd();
            }

            // Load reads only the payload, so the subclass resumes exactly where the name ended;
            // this method never returns null.
            nbt.Load(stream);
            return nbt;
        }

        /// <summary>
        /// 名前付きでタグをバイナリデータに書き込む
        /// </summary>
        public static void WriteNamedTag(NbtBase nbt, UByteBuffer stream)
        {
            // The stream order is id byte, then name, then payload, and ReadNamedTag reads the
            // parts back in that same order.
            stream.AppendPack('C', nbt.GetId());
            if (nbt.GetId() == 0) return; // EndTagには名前がない
            stream.AppendPStringN(nbt.GetName());
            nbt.Write(stream);
        }

        #endregion
        #region Equality and Comparison

        /// <summary>
        /// タグに保持されている値を含めて等しいか検査する
        /// </summary>
        public bool Equals(NbtBase other)
        {
            // Equality compares only the payload bytes from Write, without id or name, so two tags
            // with different names can be equal; GetHashCode hashes the same bytes.
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Each side writes into its own buffer, and both buffers are disposed when the using
            // blocks end.
            using (var us0 = new UByteBuffer())
            using (var us1 = new UByteBuffer())
            {
                this.Write(us0);
                other.Write(us1);
                us0.Rewind();
                us1.Rewind();
                var d0 = us0.ReadAll();
                var d1 = us1.ReadAll();
                // Compare returns 0 when the two byte arrays match; for example, two tags of one
                // type holding the same value but named "a" and "b" write the same payload and so
                // compare equal.
                return UBinaryUtils.Compare(d0, d1) == 0;
            }
        }

        /// <summary>
        /// タグに保持されている値を含めて等しいか検査する
        /// objがNbtBase型であるか検査の上、Equals(NbtBase)が使用される
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Objects that are not tags are never equal; tags go through the typed Equals, so
            // object equality is the same as payload equality.
            if (!(obj is NbtBase)) return false;
            var ret = Equals((NbtBase)obj);
            return ret;
        }

        public static bool operator ==(NbtBase left, NbtBase right)
        {
            // object.Equals handles null on either side before calling the override, so null ==
            // null is true and any tag == null is false.
            return object.Equals(left, right);
        }

        public static bool operator !=(NbtBase left, NbtBase right)
        {
            return !object.Equals(left, right);
        }

        #endregion
        #region Conversion Methods

        /// <summary>
        /// 引数がNbtType列挙型に基づく値であり、NbtType列挙型の最大値より小さい時にtrueを返す
        /// </summary>
        public static bool IsTypeValid(byte type)
        {
            // ReadNamedTag and NewTag(byte) rely on this check to reject an id before casting it
            // to NbtType.
            return UEnumUtils.IsDefined(typeof(NbtType), type);
        }

        /// <summary>
        /// USv型に変換可能かを取得する
        /// </summary>
        public bool IsCastable(UCastType castType)
        {
            // Only string conversion is offered; CastTo returns an empty USv for any other cast
            // type.
            return castType == UCastType.String;
        }

        /// <summary>
        /// USv型に変換する
        /// </summary>
        public USv CastTo(UCastType castType)
        {
            if (castType == UCastType.String)
            {
                string typeText = TypeToString(GetId());
                // For example, an Int tag whose ToString gives 5 becomes "{NBTTag;Int:5}"; an id
                // that TypeToString has no case for shows as UNKNOWN.
                return new USv("{NBTTag;" + typeText + ":" + this.ToString() + "}");
            }
            return new USv();
        }

        /// <summary>
        /// NbtType列挙型をstring型へ変換する
        /// </summary>
        public static string TypeToString(NbtType type)
        {
            // Casts to byte and reuses the byte switch, so Error or any value without a case gives
            // "UNKNOWN".
            return TypeToString((byte)type);
        }

        /// <summary>
        /// NbtTagのIdのbyte型をstring型に変換する
        /// </summary>
        public static string TypeToString(byte type)
        {
            // Each case returns the member name through nameof, so the text round-trips through
            // StringToType for every type except End, which StringToType does not list and maps to
            // Error.
            switch (type)
            {
                case (byte)NbtType.End: return nameof(NbtType.End);
                case (byte)NbtType.Byte: return nameof(NbtType.Byte);
                case (byte)NbtType.Short: return nameof(NbtType.Short);
                case (byte)NbtType.UShort: return nameof(NbtType.UShort);
                case (byte)NbtType.Int: return nameof(NbtType.Int);
                case (byte)NbtType.UInt: return nameof(NbtType.UInt);
                case (byte)NbtType.Long: return nameof(NbtType.Long);
                case (byte)NbtType.ULong: return nameof(NbtType.ULong);
                case (byte)NbtType.Float: return nameof(NbtType.Float);
                case (byte)NbtType.Double: return nameof(NbtType.Double);
                case (byte)NbtType.String: return nameof(NbtType.String);
                case (byte)NbtType.Sv: return nameof(NbtType.Sv);
                case (byte)NbtType.ByteArray: return nameof(NbtType.ByteArray);
                case (byte)NbtType.ShortArray: return nameof(NbtType.ShortArray);
                case (byte)NbtType.UShortArray: return nameof(NbtType.UShortArray);
                case (byte)NbtType.IntArray: return nameof(NbtType.IntArray);
                case (byte)NbtType.UIntArray: return nameof(NbtType.UIntArray);
                case (byte)NbtType.LongArray: return nameof(NbtType.LongArray);
                case (byte)NbtType.ULongArray: return nameof(NbtType.ULongArray);
                case (byte)NbtType.FloatArray: return nameof(NbtType.FloatArray);
                case (byte)NbtType.DoubleArray: return nameof(NbtType.DoubleArray);
                case (byte)NbtType.StringArray: return nameof(NbtType.StringArray);
                case (byte)NbtType.Av: return nameof(NbtType.Av);
                case (byte)NbtType.List: return nameof(NbtType.List);
                case (byte)NbtType.ListEx: return nameof(NbtType.ListEx);
                case (byte)NbtType.Compound: return nameof(NbtType.Compound);
                default: return "UNKNOWN";
            }
        }

        /// <summary>
        /// string型をNbtType列挙型へ変換する
        /// </summary>
        public static NbtType StringToType(string type)
        {
            // A switch on a string matches exactly and is case-sensitive, so "int", "End",
            // "UNKNOWN" and null all give Error.
            switch (type)
            {
                case nameof(NbtType.Byte): return NbtType.Byte;
                case nameof(NbtType.Short): return NbtType.Short;
                case nameof(NbtType.UShort): return NbtType.UShort;
                case nameof(NbtType.Int): return NbtType.Int;
                case nameof(NbtType.UInt): return NbtType.UInt;
                case nameof(NbtType.Long): return NbtType.Long;
                case nameof(NbtType.ULong): return NbtType.ULong;
                case nameof(NbtType.Float): return NbtType.Float;
                case nameof(NbtType.Double): return NbtType.Double;
                case nameof(NbtType.String): return NbtType.String;
                case nameof(NbtType.Sv): return NbtType.Sv;
                case nameof(NbtType.ByteArray): return NbtType.ByteArray;
                case nameof(NbtType.ShortArray): return NbtType.ShortArray;
                case nameof(NbtType.UShortArray): return NbtType.UShortArray;
                case nameof(NbtType.IntArray): return NbtType.IntArray;
                case nameof(NbtType.UIntArray): return NbtType.UIntArray;
                case nameof(NbtType.LongArray): return NbtType.LongArray;
                case nameof(NbtType.ULongArray): return NbtType.ULongArray;
                case nameof(NbtType.FloatArray): return NbtType.FloatArray;
                case nameof(NbtType.DoubleArray): return NbtType.DoubleArray;
                case nameof(NbtType.StringArray): return NbtType.StringArray;
                case nameof(NbtType.Av): return NbtType.Av;
                case nameof(NbtType.List): return NbtType.List;
                case nameof(NbtType.ListEx): return NbtType.ListEx;
                case nameof(NbtType.Compound): return NbtType.Compound;
                default: return NbtType.Error;
            }
        }

        /// <summary>
        /// nbtをsvに入れる
        /// </summary>
        /// <param name="sv">書き込まれる側</param>
        /// <param name="nbt">書き込む側</param>
        public static void SetTagToSv(USv sv, NbtBase nbt)
        {
            // A null target is ignored without effect; a null tag sets the target's value to null
            // instead.
            if (sv == null) return;
            if (nbt == null)
            {
                sv.SetValueNull();
            }
            else
            {
                // Stores the tag wrapped in a UOv object value, which GetTagFromSv reads back with
                // GetObject.
                sv.SetValueObject(new UOv(nbt));
            }
        }

        /// <summary>
        /// svに入っているnbtを返す
        /// </summary>
        public static NbtBase GetTagFromSv(USv sv)
        {
            // A null USv gives null, the same result as a USv that holds no object.
            if (sv == null) return null;
            // Only object-typed values are tried; every other USv type gives null.
            if (sv.Type == USvType.Object)
            {
                return sv.GetObject<NbtBase>();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Sv型のvalueをNbtBaseに変換する
        /// </summary>
        public static NbtBase ConvSvToTag(string key, USv value)
        {
            // A null USv becomes an Error tag, whereas ConvTagToSv maps a null tag to an empty
            // USv.
            if (value is null) return new NbtTagError();
            var straightTest = GetTagFromSv(value);
            // A USv that already wraps a tag, as SetTagToSv stores it, returns that same tag,
            // which keeps its own name and ignores key.
            if (straightTest != null) return straightTest;

            switch (value.Type)
            {
                // Scalars map as follows: a bool becomes a Byte of 1 or 0, a char becomes a
                // one-character String, and pointer-sized integers become Long or ULong, like
                // their 64-bit counterparts.
                case USvType.Bool: return new NbtTagByte(key, value.ToBool() ? (byte)1 : (byte)0);
                case USvType.Char: return new NbtTagString(key, value.ToChar().ToString(CultureInfo.InvariantCulture));
                case USvType.Int64: return new NbtTagLong(key, value.ToInt64());
                case USvType.UInt64: return new NbtTagULong(key, value.ToUInt64());
                case USvType.Float: return new NbtTagFloat(key, value.ToFloat());
                case USvType.Double: return new NbtTagDouble(key, value.ToDouble());
                case USvType.IntPtr: return new NbtTagLong(key, value.ToInt64());
                case USvType.UIntPtr: return new NbtTagULong(key, value.ToUInt64());
                case USvType.String: return new NbtTagString(key, value.ToString());
                case USvType.Array:
                    var avValue = value.GetArray();
                    // A list array whose SameType names one element type goes to
                    // ConvSameTypeArrayToTag; when SameType is Null, and for every non-list array,
                    // conversion continues to the ListEx path below.
                    if (avValue.IsList)
                    {
                        var sameType = avValue.SameType;
                        if (sameType != USvType.Null) return ConvSameTypeArrayToTag(key, avValue, sameType);
                    }
                    // The ListEx is built with the key, so the name of the array itself is kept
                    // on this path.
                    var tagList = new NbtTagListEx(key);
                    // Each entry's key becomes the child tag's name, and children are converted
                    // recursively, so nested arrays become nested tags; for example, {"a": 1, "b":
                    // "x"} with Int64 and String values gives a ListEx holding a Long named a and
                    // a String named b.
                    foreach (var element in avValue.GetHash())
                    {
                        NbtBase tag = ConvSvToTag(element.Key, element.Value);
                        // エラータグはひとまず代替タグを生成し、識別子とともに出力するようにする
                        if (tag is null)
                            tagList.AppendTag(new NbtTagError());
                        else
                            tagList.AppendTag(tag);
                    }
                    return tagList;
                // Binary values become a ByteArray holding the result of ToByteArray.
                case USvType.Binary: return new NbtTagByteArray(key, value.ToBinary().ToByteArray());
                case USvType.Object:
                case USvType.Null:
                // Objects that are not tags, null values and any type without a case all become
                // Error tags.
                default: return new NbtTagError();
            }
        }

        /// <summary>
        /// Maps a tag back to a USv, and a null tag gives an empty USv. Integer tags up to 32 bits
        /// are widened to long; Long, ULong, Float and Double pass their value as it is. String
        /// gives its text, Sv and Av go through Clone, typed arrays become list USvs, and
        /// containers become arrays keyed by child name.
        /// </summary>
        public static USv ConvTagToSv(NbtBase tag)
        {
            if (tag == null)
            {
                return new USv();
            }

            // The switch dispatches on the id, and each case then casts with as; if the subclass
            // does not match its id, the null checks fall back to zero, an empty string or an
            // empty array instead of throwing.
            switch (tag.GetIdType())
            {
                case NbtType.Byte: return new USv((long)((tag as NbtTagByte)?.Data ?? 0));
                case NbtType.Short: return new USv((long)((tag as NbtTagShort)?.Data ?? 0));
                case NbtType.UShort: return new USv((long)((tag as NbtTagUShort)?.Data ?? 0));
                case NbtType.Int: return new USv((long)((tag as NbtTagInt)?.Data ?? 0));
                case NbtType.UInt: return new USv((long)((tag as NbtTagUInt)?.Data ?? 0));
                case NbtType.Long: return new USv(((tag as NbtTagLong)?.Data ?? 0));
                case NbtType.ULong: return new USv(((tag as NbtTagULong)?.Data ?? 0));
                case NbtType.Float: return new USv(((tag as NbtTagFloat)?.Data ?? 0));
                case NbtType.Double: return new USv(((tag as NbtTagDouble)?.Data ?? 0));
                case NbtType.String: return new USv((tag as NbtTagString)?.Data ?? "");
                // Sv and Av values are returned through Clone rather than as the tag's own Data
                // object.
                case NbtType.Sv: return (tag as NbtTagSv)?.Data.Clone() ?? new USv("");
                case NbtType.Av:
                    var avTag = tag as NbtTagAv;
                    if (avTag is null) return new USv("");
                    return new USv(avTag.Data.Clone());
                case NbtType.ByteArray:
                    var sv0 = new USv();
                    var byteTag = tag as NbtTagByteArray;
                    if (byteTag is null) sv0.SetValueBinary(UByteString.Empty);
                    else
                    {
                        // Wraps the tag's byte array in a UByteString; ConvSvToTag turns a Binary
                        // USv back into a ByteArray.
                        var us = new UByteString(byteTag.Data, false);
                        sv0.SetValueBinary(us);
                    }
                    return sv0;
                // Each numeric array becomes a list USv with one element per entry, and types up
                // to 32 bits are widened to long first; for example, a ShortArray {-1, 2} yields a
                // list holding -1 and 2 as long values.
                case NbtType.ShortArray:
                    var sv1 = new USv();
                    sv1.SetValueArray();
                    var sAr = tag as NbtTagShortArray;
                    if (sAr is null) return sv1;
                    var av1 = sv1.GetArray();
                    foreach (var num in sAr.Data) { av1.Push(new USv((long)num)); }
                    return sv1;
                case NbtType.UShortArray:
                    var sv2 = new USv();
                    sv2.SetValueArray();
                    var uSAr = tag as NbtTagUShortArray;
                    if (uSAr is null) return sv2;
                    var av2 = sv2.GetArray();
                    foreach (var num in uSAr.Data) { av2.Push(new USv((long)num)); }
                    return sv2;
                case NbtType.IntArray:
                    var sv3 = new USv();
                    sv3.SetValueArray();
                    var iAr = tag as NbtTagIntArray;
                    if (iAr is null) return sv3;
                    var av3 = sv3.GetArray();
                    foreach (var num in iAr.Data) { av3.Push(new USv((long)num)); }
                    return sv3;
                case NbtType.UIntArray:
                    var sv4 = new USv();
                    sv4.SetValueArray();
                    var uIAr = tag as NbtTagUIntArray;
                    if (uIAr is null) return sv4;
                    var av4 = sv4.GetArray();
                    foreach (var num in uIAr.Data) { av4.Push(new USv((long)num)); }
                    return sv4;
                case NbtType.LongArray:
                    var sv5 = new USv();
                    sv5.SetValueArray();
                    var lAr = tag as NbtTagLongArray;
                    if (lAr is null) return sv5;
                    var av5 = sv5.GetArray();
                    foreach (var num in lAr.Data) { av5.Push(new USv(num)); }
                    return sv5;
                case NbtType.ULongArray:
                    var sv6 = new USv();
                    sv6.SetValueArray();
                    var uLAr = tag as NbtTagULongArray;
                    if (uLAr is null) return sv6;
                    var av6 = sv6.GetArray();
                    foreach (var num in uLAr.Data) { av6.Push(new USv(num)); }
                    return sv6;
                case NbtType.FloatArray:
                    var sv7 = new USv();
                    sv7.SetValueArray();
                    var fAr = tag as NbtTagFloatArray;
                    if (fAr is null) return sv7;
                    var av7 = sv7.GetArray();
                    foreach (var num in fAr.Data) { av7.Push(new USv(num)); }
                    return sv7;
                case NbtType.DoubleArray:
                    var sv8 = new USv();
                    sv8.SetValueArray();
                    var dAr = tag as NbtTagDoubleArray;
                    if (dAr is null) return sv8;
                    var av8 = sv8.GetArray();
                    foreach (var num in dAr.Data) { av8.Push(new USv(num)); }
                    return sv8;
                case NbtType.StringArray:
                    var sv9 = new USv();
                    sv9.SetValueArray();
                    var strAr = tag as NbtTagStringArray;
                    if (strAr is null) return sv9;
                    var av9 = sv9.GetArray();
                    foreach (var str in strAr.Data) { av9.Push(new USv(str)); }
                    return sv9;
                case NbtType.List:
                    var sv10 = new USv();
                    sv10.SetValueArray();
                    var avList = tag as NbtTagList;
                    if (avList is null) return sv10;
                    var av10 = sv10.GetArray();
                    // A child with an empty name is pushed by position, while a named child is set
                    // under its name, so two children sharing a name are set under the same key.
                    for (int i = 0; i < avList.TagCount(); i++)
                    {
                        var temp = avList.TagAt(i);
                        var tempSv = ConvTagToSv(temp);
                        var tempKey = temp.GetName();
                        if (string.IsNullOrEmpty(tempKey)) av10.Push(tempSv);
                        else av10.Set(temp.GetName(), tempSv);
                    }
                    return sv10;
                // ListEx is mapped exactly like List, so the USv result does not show which of the
                // two it came from.
                case NbtType.ListEx:
                    var sv11 = new USv();
                    sv11.SetValueArray();
                    var avListEx = tag as NbtTagListEx;
                    if (avListEx is null) return sv11;
                    var av11 = sv11.GetArray();
                    for (int i = 0; i < avListEx.TagCount(); i++)
                    {
                        var temp = avListEx.TagAt(i);
                        var tempSv = ConvTagToSv(temp);
                        var tempKey = temp.GetName();
                        if (string.IsNullOrEmpty(tempKey)) av11.Push(tempSv);
                        else av11.Set(temp.GetName(), tempSv);
                    }
                    return sv11;
                case NbtType.Compound:
                    var sv12 = new USv();
                    sv12.SetValueArray();
                    var compTag = tag as NbtTagCompound;
                    if (compTag is null) return sv12;
                    var av12 = sv12.GetArray();
                    // Compound children come from GetTags and follow the same naming rule as list
                    // children.
                    foreach (var temp in compTag.GetTags())
                    {
                        var tempSv = ConvTagToSv(temp);
                        var tempKey = temp.GetName();
                        if (string.IsNullOrEmpty(tempKey)) av12.Push(tempSv);
                        else av12.Set(temp.GetName(), tempSv);
                    }
                    return sv12;
                // End, Error and undefined ids give an empty USv.
                default: return new USv();
            }
        }

        /// <summary>
        /// Accepts only a USv that already wraps a tag of exactly the requested type; any other
        /// value, including a plain number or string, gives an Error tag, and key is not applied to
        /// the result.
        /// </summary>
        public static NbtBase ConvSvToForcedTag(string key, USv value, NbtType type)
        {
            if (value is null) return new NbtTagError();
            var straightTest = GetTagFromSv(value);
            if (straightTest != null && straightTest.GetIdType() == type) return straightTest;
            else return new NbtTagError();
        }

        /// <summary>
        /// 全要素が同じ型であるUAvを、その型に対応する配列タグまたはリストタグに変換する
        /// </summary>
        public static NbtBase ConvSameTypeArrayToTag(string key, UAv av, USvType type)
        {
            // Each primitive case allocates an array of av.Count elements and fills it in GetHash
            // order with a running index, so the enumeration has to yield exactly Count entries.
            switch (type)
            {
                case USvType.Bool:
                    var nbtByte0 = new NbtTagByteArray(key) { Data = new byte[av.Count] };
                    var nbtByte1 = nbtByte0;
                    var nbtByteCount1 = 0;
                    foreach (var element in av.GetHash())
                    {
                        // Each bool element is stored through an explicit conversion from USv to
                        // byte, one byte per element.
                        nbtByte1.Data[nbtByteCount1] = (byte)element.Value;
                        nbtByteCount1 += 1;
                    }
                    return nbtByte1;
                case USvType.Char:
                    var nbtStr0 = new NbtTagStringArray(key) { Data = new string[av.Count] };
                    var nbtStr1 = nbtStr0;
                    var nbtStrCount1 = 0;
                    foreach (var element in av.GetHash())
                    {
                        // Chars become one-character strings, so a Char array and a String array
                        // both produce a StringArray.
                        nbtStr1.Data[nbtStrCount1] = element.Value.ToChar().ToString(CultureInfo.InvariantCulture);
                        nbtStrCount1 += 1;
                    }
                    return nbtStr1;
                case USvType.Int64:
                // IntPtr shares the Long array path and UIntPtr the ULong path, matching the
                // scalar mapping in ConvSvToTag.
                case USvType.IntPtr:
                    var nbtLong0 = new NbtTagLongArray(key) { Data = new long[av.Count] };
                    var nbtLong1 = nbtLong0;
                    var nbtLongCount1 = 0;
                    foreach (var element in av.GetHash())
                    {
                        nbtLong1.Data[nbtLongCount1] = (long)(element.Value);
                        nbtLongCount1 += 1;
                    }
                    return nbtLong1;
                case USvType.UInt64:
                case USvType.UIntPtr:
                    var nbtULong0 = new NbtTagULongArray(key) { Data = new ulong[av.Count] };
                    var nbtULong1 = nbtULong0;
                    var nbtULongCount1 = 0;
                    foreach (var element in av.GetHash())
                    {
                        nbtULong1.Data[nbtULongCount1] = (ulong)element.Value;
                        nbtULongCount1 += 1;
                    }
                    return nbtULong1;
                case USvType.Float:
                    var nbtFloat0 = new NbtTagFloatArray(key) { Data = new float[av.Count] };
                    var nbtFloat1 = nbtFloat0;
                    var nbtFloatCount1 = 0;
                    foreach (var element in av.GetHash())
                    {
                        nbtFloat1.Data[nbtFloatCount1] = ((float)element.Value);
                        nbtFloatCount1 += 1;
                    }
                    return nbtFloat1;
                case USvType.Double:
                    var nbtDouble0 = new NbtTagDoubleArray(key) { Data = new double[av.Count] };
                    var nbtDouble1 = nbtDouble0;
                    var nbtDoubleCount1 = 0;
                    foreach (var element in av.GetHash())
                    {
                        nbtDouble1.Data[nbtDoubleCount1] = ((double)element.Value);
                        nbtDoubleCount1 += 1;
                    }
                    return nbtDouble1;
                case USvType.String:
                    var nbtSArr0 = new NbtTagStringArray(key) { Data = new string[av.Count] };
                    var nbtSArr1 = nbtSArr0;
                    var nbtSArrCount1 = 0;
                    foreach (var element in av.GetHash())
                    {
                        nbtSArr1.Data[nbtSArrCount1] = (element.Value.ToString());
                        nbtSArrCount1 += 1;
                    }
                    return nbtSArr1;
                case USvType.Array:
                    // Nested arrays become a List whose children are converted with ConvSvToTag,
                    // and every child is given the outer key as its name.
                    var nbtList = new NbtTagList(key);
                    foreach (var element in av.GetHash())
                    {
                        nbtList.AppendTag(ConvSvToTag(key, element.Value));
                    }
                    return nbtList;
                case USvType.Binary:
                    var nbtBinListEx = new NbtTagList(key);
                    var nbtBinListExCount = 0;
                    foreach (var element in av.GetHash())
                    {
                        // Each binary element becomes an unnamed ByteArray holding
                        // ToBinary().Data, while the list itself takes the key.
                        var tag = new NbtTagByteArray()
                        {
                            Data = element.Value.ToBinary().Data
                        };
                        nbtBinListEx.AppendTag(tag);
                        nbtBinListExCount += 1;
                    }
                    return nbtBinListEx;
                case USvType.Null:
                    // A Null element type yields an empty List named with the key.
                    return new NbtTagList(key);
                case USvType.Object:
                default:
                    // Object arrays and any type without a case give an Error tag.
                    return new NbtTagError();
            }
        }

        #endregion
    }
}
