using System.Collections.Generic;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LInterfaces;
using Sputnik.BSNParser.Parser;
using Sputnik.BSNParser.Semantic;

namespace Sputnik.UParser.LSpk
{
    /// <summary>
    /// Cast `(type)expr`. A value type name converts the value with the width of that type, so
    /// `(byte)300` is 44 and `(int)"12abc"` reads 12:
    ///   bool/boolean, char, sbyte/int8, byte/uint8, short/int16, ushort/uint16, int/int32/integer,
    ///   uint/uint32/uinteger, long/int64, ulong/uint64, intptr/ptr, uintptr/uptr, float/single,
    ///   double/real, string/str, binary/bin, array, null.
    /// An object value that can cast itself (IUCastable, e.g. a class with `__toint32`) is asked
    /// first. `(class)`, `(object)` and `(stdclass)` turn an array into a StdClass object whose
    /// variables are the array's entries. Any other name is a class: an object of that class (or
    /// of a class inheriting it) passes unchanged, and an array becomes a new object of the class
    /// (its constructor is not run) with the entries as its variables.
    /// </summary>
    public class USpkCast : USpkComputable
    {
        public USpkIdentifier TypeId;
        public USpkComputable Expr;

        //computed on initialization or deserialization:
        public UCastType CastType;
        /// <summary>
        /// Lowercase class name for a class cast, "stdclass" for (class)/(object); null for a value
        /// type.
        /// </summary>
        public string ClassName;

        private static readonly Dictionary<string, UCastType> TypeNames = new Dictionary<string, UCastType>
        {
            { "bool", UCastType.Bool },
            { "boolean", UCastType.Bool },
            { "char", UCastType.Char },
            { "sbyte", UCastType.SByte },
            { "int8", UCastType.SByte },
            { "byte", UCastType.Byte },
            { "uint8", UCastType.Byte },
            { "short", UCastType.Int16 },
            { "int16", UCastType.Int16 },
            { "ushort", UCastType.UInt16 },
            { "uint16", UCastType.UInt16 },
            { "int", UCastType.Int32 },
            { "int32", UCastType.Int32 },
            { "integer", UCastType.Int32 },
            { "uint", UCastType.UInt32 },
            { "uint32", UCastType.UInt32 },
            { "uinteger", UCastType.UInt32 },
            { "long", UCastType.Int64 },
            { "int64", UCastType.Int64 },
            { "ulong", UCastType.UInt64 },
            { "uint64", UCastType.UInt64 },
            { "intptr", UCastType.IntPtr },
            { "ptr", UCastType.IntPtr },
            { "uintptr", UCastType.UIntPtr },
            { "uptr", UCastType.UIntPtr },
            { "float", UCastType.Float },
            { "single", UCastType.Float },
            { "double", UCastType.Double },
            { "real", UCastType.Double },
            { "string", UCastType.String },
            { "str", UCastType.String },
            { "binary", UCastType.Binary },
            { "bin", UCastType.Binary },
            { "array", UCastType.Array },
            { "null", UCastType.Null }
        };

        [Rule("<Op Unary> ::= ~'(' Identifier ~')' <Op Unary>")]
        public USpkCast(USpkIdentifier typeId, USpkComputable expr)
        {
            TypeId = typeId;
            Expr = expr;
            Init();
        }

        public USpkCast()
        {
            TypeId = null;
            Expr = null;
        }

        public override IToken Token => this;

        public override USpkComputableType Type => USpkComputableType.Generic;

        public void Init()
        {
            string name = TypeId.GetValue();
            UCastType castType;
            if (TypeNames.TryGetValue(name, out castType))
            {
                CastType = castType;
                ClassName = null;
                return;
            }
            CastType = UCastType.Object;
            ClassName = (name == "class" || name == "object") ? "stdclass" : name;
        }

        public override void Execute(UStack stack)
        {
            USv sv = Expr.GetSv(stack);
            if (stack.Handler.ExceptionTriggered)
            {
                stack.ResetRetVar();
                return;
            }

            if (ClassName != null)
            {
                CastToClass(sv, stack);
                return;
            }

            IUCastable castable = sv.Type == USvType.Object ? sv.GetObject<IUCastable>() : null;
            if (castable != null && castable.IsCastable(CastType))
            {
                stack.SetRetVar(castable.CastTo(CastType));
                return;
            }

            stack.SetRetVar(Convert(sv, CastType));
        }

        /// <summary>
        /// A new value holding sv converted to the type; sv itself is not changed.
        /// </summary>
        public static USv Convert(USv sv, UCastType castType)
        {
            switch (castType)
            {
                case UCastType.Null: return new USv();
                case UCastType.Bool: return new USv((bool)sv);
                case UCastType.Char: return new USv((char)sv);
                case UCastType.SByte: return new USv((long)(sbyte)sv);
                case UCastType.Byte: return new USv((ulong)(byte)sv);
                case UCastType.Int16: return new USv((long)(short)sv);
                case UCastType.UInt16: return new USv((ulong)(ushort)sv);
                case UCastType.Int32: return new USv((long)(int)sv);
                case UCastType.UInt32: return new USv((ulong)(uint)sv);
                case UCastType.Int64: return new USv((long)sv);
                case UCastType.UInt64: return new USv((ulong)sv);
                case UCastType.IntPtr: return new USv((System.IntPtr)sv);
                case UCastType.UIntPtr: return new USv((System.UIntPtr)sv);
                case UCastType.Float: return new USv((float)sv);
                case UCastType.Double: return new USv((double)sv);
                case UCastType.String: return new USv(sv.ToString());
                case UCastType.Binary:
                    {
                        USv bin = sv.Clone();
                        bin.ChangeTo(UCastType.Binary);
                        return bin;
                    }
                case UCastType.Array:
                    {
                        // An array is copied; nothing gives an empty array; any other value
                        // becomes the single element.
                        if (sv.Type == USvType.Array)
                        {
                            return sv.Clone();
                        }
                        UAv arr = new UAv();
                        if (sv.Type != USvType.Null)
                        {
                            arr.Push(sv.Clone());
                        }
                        return new USv(arr);
                    }
            }
            return new USv();
        }

        private void CastToClass(USv sv, UStack stack)
        {
            IUClass current = sv.Type == USvType.Object ? sv.GetObject<IUClass>() : null;
            if (current != null && current.IsClass() &&
                (current.GetClassName() == ClassName || current.HasInheritedClass(ClassName)))
            {
                stack.SetRetVar(sv);
                return;
            }

            if (sv.Type != USvType.Array)
            {
                stack.ResetRetVar();
                stack.Handler.ThrowException(UError.IllegalAction, "Cannot cast a value of type '%s' to class '%s'",
                    USv.SvTypeToString((byte)sv.Type), ClassName);
                return;
            }

            USpkClass template = stack.Spk.ClassList.KeyExists(ClassName) ? stack.Spk.ClassList.Get(ClassName).GetObject<USpkClass>() : null;
            if (template == null)
            {
                stack.ResetRetVar();
                stack.Handler.ThrowException(UError.ClassNotDefined, "Class '%s' does not exist", ClassName);
                return;
            }

            IUClass cls = USpkClassInstance.New(template, stack);
            foreach (KeyValuePair<string, USv> pair in sv.GetArray().GetHash())
            {
                // "@this" stays the object itself.
                if (pair.Key == "@this")
                {
                    continue;
                }
                cls.SetLocalVar(pair.Key, pair.Value.Clone());
            }
            stack.SetRetVar(new USv(new UOv(cls)));
        }

        public override void Serialize(UByteBuffer stream)
        {
            stream.AppendPBinaryN(TypeId.ToBinary());
            stream.AppendPBinaryN(Expr.ToBinary());
        }

        public override void Unserialize(UByteBuffer stream)
        {
            TypeId = FromBinary<USpkIdentifier>(stream.ReadPBinaryN());
            Expr = FromBinary(stream.ReadPBinaryN());
            // The cast target is not saved, so it is worked out again from the name.
            Init();
        }
    }
}
