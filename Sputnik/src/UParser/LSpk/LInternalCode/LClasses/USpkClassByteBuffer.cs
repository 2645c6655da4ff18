/*
 * Binds a script class named ByteBuffer to UByteBuffer. Each script instance keeps its buffer in
 * the local variable "@data", and almost every method reaches it through GetByteBuffer, converts
 * its USv arguments with args.Index and the To* helpers, calls the UByteBuffer method of the same
 * name and wraps the result in a USv. Mutating calls return true, integer reads are widened to
 * long, and several methods choose an overload from the argument count or the argument's type.
 * __Construct fills "@data", __Destruct disposes it, and GetVar replaces a missing or disposed
 * buffer with an empty one. The append-assign operators go through DoOperation, which works either
 * in place or on a cloned copy.
 */
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LInternalCode.LClasses
{
    /// <summary>
    /// Each script-callable method takes the calling instance first and the script arguments as a
    /// params array. Arguments are fetched by position with args.Index rather than by direct array
    /// indexing.
    /// </summary>
    public class USpkClassByteBuffer : USpkClass
    {
        /// <summary>
        /// The base constructor receives the identifier "ByteBuffer", and USpkClassUtils.AddFuncs
        /// registers the methods on this object. IsBaseClass and GetCls compare the value of
        /// GetClassName against the lower-case "bytebuffer".
        /// </summary>
        public USpkClassByteBuffer() : base(new USpkIdentifier("ByteBuffer"))
        {
            USpkClassUtils.AddFuncs(this, null);
        }

        public USv GetVar(USpkClassInstance cls)
        {
            var sv = cls.GetLocalVar("@data");
            // Only instances whose class name is exactly "bytebuffer" get this type check. Other
            // instances skip it and rely on the null or disposed test below.
            if (this.IsBaseClass(cls) && !sv.ObjectIs<UByteBuffer>())
            {
                sv.SetValueObject(new UOv(new UByteBuffer()));
            }

            var x = sv.GetObject<UByteBuffer>();
            // For example, once the buffer in "@data" has been disposed, IsDisposed is true here.
            // The next method call then works on a new empty buffer instead of the disposed one.
            if (x == null || x.IsDisposed)
            {
                sv.SetValueObject(new UOv(new UByteBuffer()));
            }

            return sv;
        }

        /// <summary>
        /// All the script methods fetch the buffer through here, so the checks in GetVar run again
        /// before each use of the data.
        /// </summary>
        public UByteBuffer GetByteBuffer(USpkClassInstance cls)
        {
            return this.GetVar(cls).GetObject<UByteBuffer>();
        }

        public void SetByteBuffer(USpkClassInstance cls, UByteBuffer x)
        {
            cls.SetLocalVar("@data", new USv(new UOv(x)));
        }

        /// <summary>
        /// Returns the operand as a class instance only when it is a bytebuffer instance, and
        /// otherwise returns null. IsValid and GetValues use this result as the test for whether
        /// the operand is a ByteBuffer.
        /// </summary>
        public USpkClassInstance GetCls(USv sv)
        {
            var cls = sv.GetObject<USpkClassInstance>();
            // Any value that does not yield a class instance reporting IsClass returns null here.
            if (cls == null || !cls.IsClass())
            {
                return null;
            }

            var clsName = cls.GetClassName();
            // Only the exact name "bytebuffer" matches. Instances of classes with any other name
            // are rejected, even if they hold a UByteBuffer.
            if(clsName != null && clsName.Equals("bytebuffer"))
            {
                return cls;
            }

            return null;
        }

        /// <summary>
        /// Creates a fresh instance from the same template as cls, so a copy gets the same class.
        /// Clone and DoOperation use it to build the instance they return.
        /// </summary>
        public USpkClassInstance NewCls(USpkClassInstance cls)
        {
            // The temporary stack made for construction is disposed when NewCls returns, after the
            // new instance exists.
            using var newStack = cls.Stack.Spk.NewStack();
            // Any result that is not a USpkClassInstance reporting IsClass gives null.
            if (cls.Stack.Spk.NewClass(cls.Template, newStack, null, true) is USpkClassInstance instance && instance.IsClass())
            {
                return instance;
            }

            return null;
        }

        /// <summary>
        /// args[0] is the value to append, and args[1], converted with ToBool, chooses the mode.
        /// When it is true, the value is appended to this instance's own buffer and this instance
        /// is returned. When it is false, a new instance is made from the same template, the value
        /// is appended to the object returned by Clone, and that new instance is returned. For
        /// example, with (5 as Int64, false), the returned instance holds the clone with 5 written
        /// by AppendLong.
        /// </summary>
        public USv DoOperation(USpkClassInstance cls, UOperationType op, params USv[] args)
        {
            var value = args.Index(0);
            var bnew = args.Index(1).ToBool();

            UOv retObj = null;
            if (bnew)
            {
                var x = this.GetByteBuffer(cls);

                this.DoOperationActual(x, value, op);
                retObj = new UOv(cls);
            }
            else
            {
                var dest = this.NewCls(cls);

                // The clone is taken before the append, so the append goes to the copy.
                // SetByteBuffer then stores that copy in the new instance.
                var x = this.GetByteBuffer(cls).Clone();

                this.DoOperationActual(x, value, op);

                this.SetByteBuffer(dest, x);
                retObj = new UOv(dest);
            }

            return new USv(retObj);
        }

        /// <summary>
        /// Chooses the append method from value.Type alone, and passes op on to the nested calls.
        /// Int64 and IntPtr values are both written with AppendLong, and UInt64 and UIntPtr both
        /// with AppendULong. Types not listed fall to the default case and append nothing.
        /// </summary>
        public void DoOperationActual(UByteBuffer x, USv value, UOperationType op)
        {
            switch (value.Type)
            {
                case USvType.Bool:
                    {
                        x.AppendBool(value.ToBool());
                        break;
                    }
                case USvType.Char:
                    {
                        x.AppendChar(value.ToChar());
                        break;
                    }
                case USvType.Int64:
                case USvType.IntPtr:
                    {
                        x.AppendLong(value.ToInt64());
                        break;
                    }
                case USvType.UInt64:
                case USvType.UIntPtr:
                    {
                        x.AppendULong(value.ToUInt64());
                        break;
                    }
                case USvType.Float:
                    {
                        x.AppendFloat(value.ToFloat());
                        break;
                    }
                case USvType.Double:
                    {
                        x.AppendDouble(value.ToDouble());
                        break;
                    }
                case USvType.String:
                    {
                        x.AppendString(value.ToString());
                        break;
                    }
                case USvType.Binary:
                    {
                        x.AppendBinary(value.ToByteArray());
                        break;
                    }
                // Elements are appended one after another in the order GetHash enumerates them.
                // Only the values are written, not the keys, and nested arrays recurse. For
                // example, an array holding true and a Double 7.5 results in AppendBool followed
                // by AppendDouble.
                case USvType.Array:
                    {
                        var array = value.GetArray();
                        foreach (var kv in array.GetHash())
                        {
                            this.DoOperationActual(x, kv.Value, op);
                        }

                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// x is always this instance's buffer. x2 is the other operand's buffer only when GetCls
        /// accepts that operand, and otherwise it is null.
        /// </summary>
        public void GetValues(USpkClassInstance cls, USv value, out UByteBuffer x, out UByteBuffer x2)
        {
            x = this.GetByteBuffer(cls);

            var otherCls = this.GetCls(value);
            x2 = otherCls != null ? this.GetByteBuffer(otherCls) : null;
        }

        /// <summary>
        /// True when the value is a bytebuffer class instance as judged by GetCls.
        /// </summary>
        public bool IsValid(USv value)
        {
            return this.GetCls(value) != null;
        }

        public bool IsBaseClass(USpkClassInstance cls)
        {
            return cls.GetClassName() == "bytebuffer";
        }

        public USv __Construct(USpkClassInstance cls, params USv[] args)
        {
            var argsCount = args.Length;
            if (argsCount == 1)
            {
                var param = args.Index(0);
                // A binary argument is passed as the initial bytes to the UByteBuffer(byte[])
                // constructor.
                if (param.Type == USvType.Binary)
                {
                    this.SetByteBuffer(cls, new UByteBuffer(param.ToByteArray()));
                }
                else
                {
                    // Any other single argument is read as an int, and 0 or a negative value falls
                    // back to the parameterless constructor. For example, 64 gives new
                    // UByteBuffer(64), while -1 gives new UByteBuffer().
                    var size = param.ToInt32();
                    this.SetByteBuffer(cls, size > 0 ? new UByteBuffer(size) : new UByteBuffer());
                }
            }
            else
            {
                // With no arguments, or with two or more, the instance gets a default buffer, and
                // the extra arguments are ignored.
                this.SetByteBuffer(cls, new UByteBuffer());
            }

            return new USv();
        }

        public USv __Destruct(USpkClassInstance cls, params USv[] args)
        {
            // The IsDisposed check keeps Dispose from running again on a buffer that is already
            // disposed.
            var bf = this.GetByteBuffer(cls);
            if (bf != null && !bf.IsDisposed)
            {
                bf.Dispose();
            }

            // This GetVar call finds the disposed buffer and stores a new one. The value of the
            // USv is then set to null, and the USv itself is disposed.
            var sv = this.GetVar(cls);
            sv.SetValueNull();
            sv.Dispose();

            return new USv();
        }

        /// <summary>
        /// Returns the IsDisposed flag of the buffer from GetByteBuffer as a script bool.
        /// </summary>
        public USv IsDisposed(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            return new USv(x.IsDisposed);
        }

        /// <summary>
        /// The 32-bit hash is cast to long before wrapping, in the same way as the other integer
        /// results. Hash64 below passes its value through as returned.
        /// </summary>
        public USv Hash32(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            return new USv((long)x.GetHash32());
        }

        public USv Hash64(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            return new USv(x.GetHash64());
        }

        /// <summary>
        /// Size is widened to long. The equality operator and the from-end indexers also use Size.
        /// </summary>
        public USv Size(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            return new USv((long)x.Size());
        }

        /// <summary>
        /// Returns the buffer's capacity as a long. This is separate from Size, which
        /// EnsureCapacity does not report.
        /// </summary>
        public USv Capacity(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            return new USv((long)x.Capacity());
        }

        /// <summary>
        /// Passes the buffer's HasRemaining result back as a script bool. The equality operator
        /// also compares this flag.
        /// </summary>
        public USv HasRemaining(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            return new USv(x.HasRemaining());
        }

        /// <summary>
        /// Clears the buffer and returns true.
        /// </summary>
        public USv Clear(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            x.Clear();

            return new USv(true);
        }

        /// <summary>
        /// Returns the requested size, not the capacity afterwards. For example,
        /// EnsureCapacity(100) returns 100 whatever the buffer's capacity was before.
        /// </summary>
        public USv EnsureCapacity(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var size = args.Index(0).ToInt32();

            x.EnsureCapacity(size);

            return new USv((long)size);
        }

        /// <summary>
        /// Reads the byte at the index given as the first argument and returns it widened to long.
        /// __Get does the same for the index operator.
        /// </summary>
        public USv Get(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var at = args.Index(0).ToInt32();

            var val = x.Get(at);

            return new USv((long)val);
        }

        /// <summary>
        /// The value is converted with ToByte before it is stored at the index given as the first
        /// argument.
        /// </summary>
        public USv Set(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var at = args.Index(0).ToInt32();
            var val = args.Index(1).ToByte();

            x.Set(at, val);

            return new USv(true);
        }

        /// <summary>
        /// The argument is converted with ToBinary, and its Data array is passed to
        /// UByteBuffer.SetData.
        /// </summary>
        public USv SetData(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var values = args.Index(0).ToBinary();

            x.SetData(values.Data);

            return new USv(true);
        }

        /// <summary>
        /// Returns a new instance of the same template that holds the object returned by
        /// UByteBuffer.Clone. This instance keeps its own buffer object.
        /// </summary>
        public USv Clone(USpkClassInstance cls, params USv[] args)
        {
            var clone = this.NewCls(cls);
            var x = this.GetByteBuffer(cls).Clone();

            this.SetByteBuffer(clone, x);

            return new USv(new UOv(clone));
        }

        /// <summary>
        /// ModPos and the position methods after it (SetPos, DecPos, IncPos, DecPosBy, IncPosBy,
        /// Mark, Reset, Rewind) forward to the UByteBuffer method of the same name and return true.
        /// ModPos, SetPos and the two By methods read their amount as an int from the first
        /// argument.
        /// </summary>
        public USv ModPos(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            x.ModPos(args.Index(0).ToInt32());

            return new USv(true);
        }

        public USv SetPos(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var val = args.Index(0).ToInt32();

            x.SetPos(val);

            return new USv(true);
        }

        /// <summary>
        /// The only position method that returns a value; the position is widened to long.
        /// </summary>
        public USv GetPos(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            return new USv((long)x.GetPos());
        }

        /// <summary>
        /// Takes no arguments and returns true, as does IncPos.
        /// </summary>
        public USv DecPos(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            x.DecPos();

            return new USv(true);
        }

        public USv IncPos(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            x.IncPos();

            return new USv(true);
        }

        /// <summary>
        /// The step is read as an int from the first argument, as in IncPosBy.
        /// </summary>
        public USv DecPosBy(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            x.DecPosBy(args.Index(0).ToInt32());

            return new USv(true);
        }

        public USv IncPosBy(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            x.IncPosBy(args.Index(0).ToInt32());

            return new USv(true);
        }

        /// <summary>
        /// Mark, Reset and Rewind take no arguments and only forward to the buffer.
        /// </summary>
        public USv Mark(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            x.Mark();

            return new USv(true);
        }

        public USv Reset(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            x.Reset();

            return new USv(true);
        }

        public USv Rewind(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            x.Rewind();

            return new USv(true);
        }

        /// <summary>
        /// Calls UByteBuffer.Chop with no arguments and returns true.
        /// </summary>
        public USv Chop(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            x.Chop();

            return new USv(true);
        }

        /// <summary>
        /// start and length are ints taken from the first two arguments and passed in that order.
        /// </summary>
        public USv Remove(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();
            var length = args.Index(1).ToInt32();

            x.Remove(start, length);

            return new USv(true);
        }

        /// <summary>
        /// The third argument is converted with ToByteArray and passed with start and length to
        /// UByteBuffer.Replace.
        /// </summary>
        public USv Replace(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();
            var length = args.Index(1).ToInt32();
            var value = args.Index(2).ToByteArray();

            x.Replace(start, length, value);

            return new USv(true);
        }

        #region GenericInsert

        /// <summary>
        /// The insert methods in this region take the position as the first argument and the value
        /// as the second. Here the value's type picks the overload: a String goes to the string
        /// overload, and anything else is converted with ToUInt32.
        /// </summary>
        public USv InsertTb(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();

            var value = args.Index(1);
            if (value.Type == USvType.String)
            {
                x.InsertTb(start, value.ToString());
            }
            else
            {
                x.InsertTb(start, value.ToUInt32());
            }

            return new USv(true);
        }

        /// <summary>
        /// Same rule as InsertTb, but a non-string value is converted with ToUInt64.
        /// </summary>
        public USv InsertTb64(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();

            var value = args.Index(1);
            if (value.Type == USvType.String)
            {
                x.InsertTb64(start, value.ToString());
            }
            else
            {
                x.InsertTb64(start, value.ToUInt64());
            }

            return new USv(true);
        }

        /// <summary>
        /// A Binary value uses the byte-array overload, and any other type is converted with
        /// ToUInt32. InsertBt64 below uses ToUInt64 instead.
        /// </summary>
        public USv InsertBt(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();

            var value = args.Index(1);
            if (value.Type == USvType.Binary)
            {
                x.InsertBt(start, value.ToByteArray());
            }
            else
            {
                x.InsertBt(start, value.ToUInt32());
            }

            return new USv(true);
        }

        public USv InsertBt64(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();

            var value = args.Index(1);
            if (value.Type == USvType.Binary)
            {
                x.InsertBt64(start, value.ToByteArray());
            }
            else
            {
                x.InsertBt64(start, value.ToUInt64());
            }

            return new USv(true);
        }

        /// <summary>
        /// The second argument is converted with ToByteArray, whatever its type.
        /// </summary>
        public USv InsertPBinary(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();
            var value = args.Index(1).ToByteArray();

            x.InsertPBinary(start, value);

            return new USv(true);
        }

        /// <summary>
        /// The third argument, read as a bool, chooses InsertPBinaryn when true and InsertPBinaryN
        /// when false. The other N methods read a flag of the same kind from their last argument.
        /// </summary>
        public USv InsertPBinaryN(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();
            var value = args.Index(1).ToByteArray();
            var bOld = args.Index(2).ToBool();

            if (bOld)
            {
                x.InsertPBinaryn(start, value);
            }
            else
            {
                x.InsertPBinaryN(start, value);
            }

            return new USv(true);
        }

        /// <summary>
        /// The second argument is converted with ToString whatever its type, so non-string values
        /// are inserted in their string form.
        /// </summary>
        public USv InsertPString(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();
            var value = args.Index(1).ToString();

            x.InsertPString(start, value);

            return new USv(true);
        }

        /// <summary>
        /// The flag is the third argument, as in InsertPBinaryN. True selects InsertPStringn.
        /// </summary>
        public USv InsertPStringN(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();
            var value = args.Index(1).ToString();
            var bOld = args.Index(2).ToBool();

            if (bOld)
            {
                x.InsertPStringn(start, value);
            }
            else
            {
                x.InsertPStringN(start, value);
            }

            return new USv(true);
        }

        /// <summary>
        /// The second argument is read as a char type code, and the third is passed to InsertPack
        /// as an unconverted USv.
        /// </summary>
        public USv InsertPack(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();
            var childType = args.Index(1).ToChar();
            var value = args.Index(2);

            x.InsertPack(start, childType, value);

            return new USv(true);
        }

        /// <summary>
        /// More than two arguments mean (start, fill byte, count). Otherwise the call is (start,
        /// count) and uses the overload without a byte value. For example, InsertBytes(0, 255, 4)
        /// calls x.InsertBytes(0, 255, 4), while InsertBytes(0, 4) calls x.InsertBytes(0, 4).
        /// </summary>
        public USv InsertBytes(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            if (args.Length > 2)
            {
                var start = args.Index(0).ToInt32();
                var data = args.Index(1).ToByte();
                var size = args.Index(2).ToInt32();
                x.InsertBytes(start, data, size);
            }
            else
            {
                var start = args.Index(0).ToInt32();
                var size = args.Index(1).ToInt32();
                x.InsertBytes(start, size);
            }

            return new USv(true);
        }

        /// <summary>
        /// This insert and the typed inserts after it convert the second argument with the matching
        /// To* helper before the buffer sees it, and each returns true.
        /// </summary>
        public USv InsertBool(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();
            var value = args.Index(1).ToBool();

            x.InsertBool(start, value);

            return new USv(true);
        }

        public USv InsertChar(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();
            var value = args.Index(1).ToChar();

            x.InsertChar(start, value);

            return new USv(true);
        }

        public USv InsertByte(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();
            var value = args.Index(1).ToByte();

            x.InsertByte(start, value);

            return new USv(true);
        }

        public USv InsertSByte(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();
            var value = args.Index(1).ToSByte();

            x.InsertSByte(start, value);

            return new USv(true);
        }

        /// <summary>
        /// Short, int and long values go through ToInt16, ToInt32 and ToInt64, and the unsigned
        /// inserts below use the UInt versions.
        /// </summary>
        public USv InsertShort(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();
            var value = args.Index(1).ToInt16();

            x.InsertShort(start, value);

            return new USv(true);
        }

        public USv InsertInt(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();
            var value = args.Index(1).ToInt32();

            x.InsertInt(start, value);

            return new USv(true);
        }

        public USv InsertLong(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();
            var value = args.Index(1).ToInt64();

            x.InsertLong(start, value);

            return new USv(true);
        }

        public USv InsertUShort(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();
            var value = args.Index(1).ToUInt16();

            x.InsertUShort(start, value);

            return new USv(true);
        }

        public USv InsertUInt(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();
            var value = args.Index(1).ToUInt32();

            x.InsertUInt(start, value);

            return new USv(true);
        }

        public USv InsertULong(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();
            var value = args.Index(1).ToUInt64();

            x.InsertULong(start, value);

            return new USv(true);
        }

        public USv InsertFloat(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();
            var value = args.Index(1).ToFloat();

            x.InsertFloat(start, value);

            return new USv(true);
        }

        public USv InsertDouble(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();
            var value = args.Index(1).ToDouble();

            x.InsertDouble(start, value);

            return new USv(true);
        }

        /// <summary>
        /// The value is converted with ToString, so any script value can be inserted in its string
        /// form.
        /// </summary>
        public USv InsertString(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var start = args.Index(0).ToInt32();
            var value = args.Index(1).ToString();

            x.InsertString(start, value);

            return new USv(true);
        }

        /// <summary>
        /// Picks an overload from the argument count and, with two arguments, from the value's
        /// type.
        /// </summary>
        public USv Insert(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            var start = args.Index(0).ToInt32();
            if (args.Length > 2)
            {
                // With three or more arguments, the second is converted to bytes and the third is
                // passed as len.
                var value = args.Index(1).ToByteArray();
                var len = args.Index(2).ToInt32();
                x.Insert(start, value, len);
            }
            else
            {
                var value = args.Index(1);
                // With two arguments, a Binary value inserts its bytes and any other value inserts
                // the single byte from ToByte.
                if (value.Type == USvType.Binary)
                {
                    x.Insert(start, value.ToByteArray());
                }
                else
                {
                    x.Insert(start, value.ToByte());
                }
            }

            return new USv(true);
        }

        #endregion

        #region GenericAppend

        /// <summary>
        /// The append methods in this region mirror the insert ones without the position, so the
        /// value is the first argument. As with InsertTb, a String picks the string overload and
        /// anything else is converted with ToUInt32.
        /// </summary>
        public USv AppendTb(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            var value = args.Index(0);
            if (value.Type == USvType.String)
            {
                x.AppendTb(value.ToString());
            }
            else
            {
                x.AppendTb(value.ToUInt32());
            }

            return new USv(true);
        }

        /// <summary>
        /// Same rule as AppendTb, but a non-string value is converted with ToUInt64.
        /// </summary>
        public USv AppendTb64(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            var value = args.Index(0);
            if (value.Type == USvType.String)
            {
                x.AppendTb64(value.ToString());
            }
            else
            {
                x.AppendTb64(value.ToUInt64());
            }

            return new USv(true);
        }

        /// <summary>
        /// A Binary value uses the byte-array overload, and any other type is converted with
        /// ToUInt32. AppendBt64 uses ToUInt64.
        /// </summary>
        public USv AppendBt(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            var value = args.Index(0);
            if (value.Type == USvType.Binary)
            {
                x.AppendBt(value.ToByteArray());
            }
            else
            {
                x.AppendBt(value.ToUInt32());
            }

            return new USv(true);
        }

        public USv AppendBt64(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            var value = args.Index(0);
            if (value.Type == USvType.Binary)
            {
                x.AppendBt64(value.ToByteArray());
            }
            else
            {
                x.AppendBt64(value.ToUInt64());
            }

            return new USv(true);
        }

        /// <summary>
        /// The argument is converted with ToByteArray whatever its type.
        /// </summary>
        public USv AppendPBinary(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToByteArray();

            x.AppendPBinary(param);

            return new USv(true);
        }

        /// <summary>
        /// The flag is the second argument here, since there is no position. True selects
        /// AppendPBinaryn.
        /// </summary>
        public USv AppendPBinaryN(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToByteArray();
            var bOld = args.Index(1).ToBool();

            if (bOld)
            {
                x.AppendPBinaryn(param);
            }
            else
            {
                x.AppendPBinaryN(param);
            }

            return new USv(true);
        }

        public USv AppendPString(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToString();

            x.AppendPString(param);

            return new USv(true);
        }

        /// <summary>
        /// True in the second argument selects AppendPStringn, and false selects AppendPStringN.
        /// </summary>
        public USv AppendPStringN(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToString();
            var bOld = args.Index(1).ToBool();

            if (bOld)
            {
                x.AppendPStringn(param);
            }
            else
            {
                x.AppendPStringN(param);
            }

            return new USv(true);
        }

        /// <summary>
        /// The first argument is the char type code, and the second is passed to AppendPack as an
        /// unconverted USv.
        /// </summary>
        public USv AppendPack(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var childType = args.Index(0).ToChar();
            var value = args.Index(1);

            x.AppendPack(childType, value);

            return new USv(true);
        }

        /// <summary>
        /// Two or more arguments mean (fill byte, count), and a single argument is only the count.
        /// For example, AppendBytes(0, 8) calls x.AppendBytes(0, 8), while AppendBytes(8) calls
        /// x.AppendBytes(8).
        /// </summary>
        public USv AppendBytes(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            if (args.Length > 1)
            {
                var param = args.Index(0).ToByte();
                var size = args.Index(1).ToInt32();

                x.AppendBytes(param, size);
            }
            else
            {
                var size = args.Index(0).ToInt32();
                x.AppendBytes(size);
            }

            return new USv(true);
        }

        /// <summary>
        /// The typed appends from here to AppendString convert the first argument with the matching
        /// To* helper and return true. DoOperationActual calls several of the same UByteBuffer
        /// methods directly.
        /// </summary>
        public USv AppendBool(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToBool();

            x.AppendBool(param);

            return new USv(true);
        }

        public USv AppendChar(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToChar();

            x.AppendChar(param);

            return new USv(true);
        }

        public USv AppendByte(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToByte();

            x.AppendByte(param);

            return new USv(true);
        }

        public USv AppendSByte(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToSByte();

            x.AppendSByte(param);

            return new USv(true);
        }

        public USv AppendShort(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToInt16();

            x.AppendShort(param);

            return new USv(true);
        }

        public USv AppendInt(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToInt32();

            x.AppendInt(param);

            return new USv(true);
        }

        public USv AppendLong(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToInt64();

            x.AppendLong(param);

            return new USv(true);
        }

        public USv AppendUShort(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToUInt16();

            x.AppendUShort(param);

            return new USv(true);
        }

        public USv AppendUInt(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToUInt32();

            x.AppendUInt(param);

            return new USv(true);
        }

        public USv AppendULong(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToUInt64();

            x.AppendULong(param);

            return new USv(true);
        }

        public USv AppendFloat(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToFloat();

            x.AppendFloat(param);

            return new USv(true);
        }

        public USv AppendDouble(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToDouble();

            x.AppendDouble(param);

            return new USv(true);
        }

        /// <summary>
        /// The value is converted with ToString, so non-string values are appended in their string
        /// form.
        /// </summary>
        public USv AppendString(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToString();

            x.AppendString(param);

            return new USv(true);
        }

        /// <summary>
        /// More than one argument selects the range overload. The bytes come from the first
        /// argument, and start and end come from the second and third as ints.
        /// </summary>
        public USv Append(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            if (args.Length > 1)
            {
                var param = args.Index(0).ToByteArray();
                var start = args.Index(1).ToInt32();
                var end = args.Index(2).ToInt32();
                x.Append(param, start, end);
            }
            else
            {
                var param = args.Index(0);
                // With one argument, a Binary value appends its bytes and any other value appends
                // the single byte from ToByte.
                if (param.Type == USvType.Binary)
                {
                    x.Append(param.ToByteArray());
                }
                else
                {
                    x.Append(param.ToByte());
                }
            }

            return new USv(true);
        }

        #endregion

        #region GenericCanRead

        /// <summary>
        /// Each CanRead method returns the matching UByteBuffer check as a script bool, reading
        /// arguments only where noted.
        /// </summary>
        public USv CanReadBool(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.CanReadBool());
        }

        public USv CanReadChar(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.CanReadChar());
        }

        public USv CanReadByte(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.CanReadByte());
        }

        public USv CanReadSByte(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.CanReadSByte());
        }

        public USv CanReadShort(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.CanReadShort());
        }

        public USv CanReadInt(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.CanReadInt());
        }

        public USv CanReadLong(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.CanReadLong());
        }

        public USv CanReadUShort(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.CanReadUShort());
        }

        public USv CanReadUInt(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.CanReadUInt());
        }

        public USv CanReadULong(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.CanReadULong());
        }

        public USv CanReadFloat(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.CanReadFloat());
        }

        public USv CanReadDouble(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.CanReadDouble());
        }

        public USv CanReadString(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.CanReadString());
        }

        public USv CanReadPBinary(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.CanReadPBinary());
        }

        /// <summary>
        /// The flag is the first argument, because there is no value argument. True checks the
        /// lower-case n form.
        /// </summary>
        public USv CanReadPBinaryN(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var bOld = args.Index(0).ToBool();
            if (bOld)
            {
                return new USv(x.CanReadPBinaryn());
            }

            return new USv(x.CanReadPBinaryN());
        }

        public USv CanReadPString(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.CanReadPString());
        }

        /// <summary>
        /// The flag works as in CanReadPBinaryN: true calls CanReadPStringn.
        /// </summary>
        public USv CanReadPStringN(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var bOld = args.Index(0).ToBool();
            if (bOld)
            {
                return new USv(x.CanReadPStringn());
            }

            return new USv(x.CanReadPStringN());
        }

        public USv CanReadBt(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.CanReadBt());
        }

        public USv CanReadBt64(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.CanReadBt64());
        }

        public USv CanReadTb(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.CanReadTb());
        }

        public USv CanReadTb64(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.CanReadTb64());
        }

        /// <summary>
        /// The first argument is read as the char type code passed to CanReadUnpack.
        /// </summary>
        public USv CanReadUnpack(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var childType = args.Index(0).ToChar();
            return new USv(x.CanReadUnpack(childType));
        }

        /// <summary>
        /// Checks a byte count read as an int from the first argument.
        /// </summary>
        public USv CanRead(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var size = args.Index(0).ToInt32();
            return new USv(x.CanRead(size));
        }
        #endregion

        #region GenericRead

        /// <summary>
        /// The Bt and Bt64 results are wrapped with a second argument of true to the USv
        /// constructor, as are the PString reads below.
        /// </summary>
        public USv ReadBt(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.ReadBt(), true);
        }

        public USv ReadBt64(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.ReadBt64(), true);
        }

        /// <summary>
        /// ReadTb is widened to long, while ReadTb64 below is passed on as returned.
        /// </summary>
        public USv ReadTb(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv((long)x.ReadTb());
        }

        public USv ReadTb64(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.ReadTb64());
        }

        /// <summary>
        /// The result is wrapped with the single-argument USv constructor, unlike the PString
        /// reads.
        /// </summary>
        public USv ReadPBinary(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.ReadPBinary());
        }

        /// <summary>
        /// The first argument, as a bool, chooses ReadPBinaryn when true and ReadPBinaryN when
        /// false.
        /// </summary>
        public USv ReadPBinaryN(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var bOld = args.Index(0).ToBool();
            return bOld ? new USv(x.ReadPBinaryn()) : new USv(x.ReadPBinaryN());
        }

        public USv ReadPString(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.ReadPString(), true);
        }

        /// <summary>
        /// Both branches wrap the string with the second argument true, as ReadPString does.
        /// </summary>
        public USv ReadPStringN(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var bOld = args.Index(0).ToBool();
            return bOld ? new USv(x.ReadPStringn(), true) : new USv(x.ReadPStringN(), true);
        }

        /// <summary>
        /// Returns the USv produced by the buffer directly instead of wrapping it. A second
        /// argument, when given, is passed as an int size to the sized overload.
        /// </summary>
        public USv ReadUnpack(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var childType = args.Index(0).ToChar();

            if (args.Length > 1)
            {
                var size = args.Index(1).ToInt32();
                return x.ReadUnpack(childType, size);
            }

            return x.ReadUnpack(childType);
        }

        /// <summary>
        /// The single-value reads below widen byte, sbyte, short, int, ushort and uint results to
        /// long. For example, a byte 200 reaches the script as 200 and an sbyte -3 as -3. Long,
        /// ulong, float, double, bool, char and string results are wrapped as returned.
        /// </summary>
        public USv ReadBool(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.ReadBool());
        }

        public USv ReadChar(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.ReadChar());
        }

        public USv ReadByte(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv((long)x.ReadByte());
        }

        public USv ReadSByte(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv((long)x.ReadSByte());
        }

        public USv ReadShort(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv((long)x.ReadShort());
        }

        public USv ReadInt(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv((long)x.ReadInt());
        }

        public USv ReadLong(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.ReadLong());
        }

        public USv ReadUShort(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv((long)x.ReadUShort());
        }

        /// <summary>
        /// Widening a uint to long keeps values above the int range positive, so 4000000000 stays
        /// 4000000000.
        /// </summary>
        public USv ReadUInt(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv((long)x.ReadUInt());
        }

        public USv ReadULong(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.ReadULong());
        }

        public USv ReadFloat(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.ReadFloat());
        }

        public USv ReadDouble(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.ReadDouble());
        }

        public USv ReadString(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.ReadString());
        }

        /// <summary>
        /// Two or more arguments are (start, end), and a single argument is a byte count.
        /// </summary>
        public USv Read(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            if (args.Length > 1)
            {
                var start = args.Index(0).ToInt32();
                var end = args.Index(1).ToInt32();
                return new USv(x.Read(start, end));
            }

            var size = args.Index(0).ToInt32();
            return new USv(x.Read(size));
        }

        /// <summary>
        /// Wraps the result of ReadAll without any arguments.
        /// </summary>
        public USv ReadAll(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.ReadAll());
        }

        #endregion

        #region GenericPeek

        /// <summary>
        /// The Peek methods repeat the Read region method for method, calling the Peek
        /// counterparts. They keep the same argument handling, the same widening to long and the
        /// same second argument of true on the Bt and PString results.
        /// </summary>
        public USv PeekBt(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.PeekBt(), true);
        }

        public USv PeekBt64(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.PeekBt64(), true);
        }

        public USv PeekTb(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv((long)x.PeekTb());
        }

        public USv PeekTb64(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.PeekTb64());
        }

        public USv PeekPBinary(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.PeekPBinary());
        }

        /// <summary>
        /// The first argument, as a bool, chooses PeekPBinaryn when true and PeekPBinaryN when
        /// false.
        /// </summary>
        public USv PeekPBinaryN(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var bOld = args.Index(0).ToBool();
            return bOld ? new USv(x.PeekPBinaryn()) : new USv(x.PeekPBinaryN());
        }

        public USv PeekPString(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.PeekPString(), true);
        }

        public USv PeekPStringN(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var bOld = args.Index(0).ToBool();
            return bOld ? new USv(x.PeekPStringn(), true) : new USv(x.PeekPStringN(), true);
        }

        /// <summary>
        /// Returns the buffer's USv directly. An optional second argument is the int size.
        /// </summary>
        public USv PeekUnpack(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var childType = args.Index(0).ToChar();

            if (args.Length > 1)
            {
                var size = args.Index(1).ToInt32();
                return x.PeekUnpack(childType, size);
            }

            return x.PeekUnpack(childType);
        }

        public USv PeekBool(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.PeekBool());
        }

        public USv PeekChar(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.PeekChar());
        }

        /// <summary>
        /// Integer peeks are widened to long, as the matching reads are.
        /// </summary>
        public USv PeekByte(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv((long)x.PeekByte());
        }

        public USv PeekSByte(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv((long)x.PeekSByte());
        }

        public USv PeekShort(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv((long)x.PeekShort());
        }

        public USv PeekInt(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv((long)x.PeekInt());
        }

        public USv PeekLong(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.PeekLong());
        }

        public USv PeekUShort(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv((long)x.PeekUShort());
        }

        public USv PeekUInt(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv((long)x.PeekUInt());
        }

        public USv PeekULong(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.PeekULong());
        }

        public USv PeekFloat(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.PeekFloat());
        }

        public USv PeekDouble(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.PeekDouble());
        }

        public USv PeekString(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.PeekString());
        }

        /// <summary>
        /// Two or more arguments are (start, end), and one argument is a size, as in Read.
        /// </summary>
        public USv Peek(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);

            if (args.Length > 1)
            {
                var start = args.Index(0).ToInt32();
                var end = args.Index(1).ToInt32();
                return new USv(x.Peek(start, end));
            }

            var size = args.Index(0).ToInt32();
            return new USv(x.Peek(size));
        }

        /// <summary>
        /// The equality operator compares the PeekAll results of two buffers.
        /// </summary>
        public USv PeekAll(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.PeekAll());
        }
        #endregion

        /// <summary>
        /// Returns the result of UByteBuffer.Serialize wrapped in a USv. Unserialize takes the
        /// bytes to load from its first argument through ToByteArray.
        /// </summary>
        public USv Serialize(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.Serialize());
        }

        public USv Unserialize(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToByteArray();

            x.Unserialize(param);

            return new USv(true);
        }

        /// <summary>
        /// The string form wraps its result with a second argument of true. UnserializeStr reads
        /// its input with ToString.
        /// </summary>
        public USv SerializeStr(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.SerializeStr(), true);
        }

        public USv UnserializeStr(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToString();

            x.UnserializeStr(param);

            return new USv(true);
        }

        /// <summary>
        /// Returns the result of UByteBuffer.ToString.
        /// </summary>
        public USv ToString(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.ToString());
        }

        /// <summary>
        /// Converts the string argument to bytes with UBinaryUtils.RawStringToBin and passes them
        /// to SetData.
        /// </summary>
        public USv FromString(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToString();
            var val = UBinaryUtils.RawStringToBin(param);

            x.SetData(val);

            return new USv(true);
        }

        public USv ToHexString(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.ToHexString());
        }

        /// <summary>
        /// Converts hex text with UBinaryUtils.HexStringToBin before SetData.
        /// </summary>
        public USv FromHexString(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var param = args.Index(0).ToString();
            var val = UBinaryUtils.HexStringToBin(param);

            x.SetData(val);

            return new USv(true);
        }

        /// <summary>
        /// Produces the same value as the ToString method above.
        /// </summary>
        public USv __ToString(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            return new USv(x.ToString());
        }

        #region Operations

        /// <summary>
        /// Equality checks several things in order and stops at the first mismatch. The operand
        /// must be a bytebuffer instance, and the two buffers must match in disposed flag, Size,
        /// position and HasRemaining. Finally, Compare on the two PeekAll results must return 0.
        /// </summary>
        public USv __OpEquate(USpkClassInstance cls, params USv[] args)
        {
            var param = args.Index(0);
            this.GetValues(cls, param, out var x, out var x2);
            // An operand that GetCls rejects is never equal.
            if (x2 == null)
            {
                return new USv(false);
            }

            if (x.IsDisposed != x2.IsDisposed)
            {
                return new USv(false);
            }

            if (x.Size() != x2.Size())
            {
                return new USv(false);
            }

            // Position is part of equality. Two buffers holding [1, 2, 3] at positions 0 and 1
            // compare unequal at this step, even though their bytes are the same.
            if (x.GetPos() != x2.GetPos())
            {
                return new USv(false);
            }

            if (x.HasRemaining() != x2.HasRemaining())
            {
                return new USv(false);
            }

            // The byte comparison runs last, after the cheaper state checks.
            if (UBinaryUtils.Compare(x.PeekAll(), x2.PeekAll()) != 0)
            {
                return new USv(false);
            }

            return new USv(true);
        }

        /// <summary>
        /// Returns false at once when IsValid rejects the operand, and otherwise returns the result
        /// of __OpEquate with the same arguments.
        /// </summary>
        public USv __OpEquateStrict(USpkClassInstance cls, params USv[] args)
        {
            var param = args.Index(0);
            if (!this.IsValid(param))
            {
                return new USv(false);
            }

            return this.__OpEquate(cls, args);
        }

        /// <summary>
        /// Negates in place the USv returned by __OpEquate, so each false becomes true and each
        /// true becomes false.
        /// </summary>
        public USv __OpEquateNot(USpkClassInstance cls, params USv[] args)
        {
            var sv = this.__OpEquate(cls, args);
            sv.Negate();
            return sv;
        }

        /// <summary>
        /// Negates the result of the strict form in the same way.
        /// </summary>
        public USv __OpEquateNotStrict(USpkClassInstance cls, params USv[] args)
        {
            var sv = this.__OpEquateStrict(cls, args);
            sv.Negate();
            return sv;
        }

        /// <summary>
        /// The script arguments are passed through unchanged. args[0] is the value, and args[1] is
        /// the mode flag described on DoOperation.
        /// </summary>
        public USv __OpAppendEq(USpkClassInstance cls, params USv[] args)
        {
            return DoOperation(cls, UOperationType.AppendEq, args);
        }

        /// <summary>
        /// Uses UOperationType.AppendBackEq. DoOperationActual chooses the encoding by value type
        /// only, so the same append calls run as for AppendEq.
        /// </summary>
        public USv __OpAppendBackEq(USpkClassInstance cls, params USv[] args)
        {
            return DoOperation(cls, UOperationType.AppendBackEq, args);
        }

        /// <summary>
        /// Index read for the script indexer: the first argument as an int index, with the byte
        /// returned widened to long.
        /// </summary>
        public USv __Get(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var idx = args.Index(0).ToInt32();
            var val = x.Get(idx);

            return new USv((long)val);
        }

        /// <summary>
        /// Returns the byte read back after the write, widened to long, instead of true. For
        /// example, setting index 2 to 65 returns 65.
        /// </summary>
        public USv __Set(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var idx = args.Index(0).ToInt32();
            var val = args.Index(1).ToByte();

            x.Set(idx, val);

            return new USv((long)x.Get(idx));
        }

        /// <summary>
        /// The index counts back from Size(). With a 10-byte buffer, idx 1 reads Get(9), the last
        /// byte, and idx 10 reads Get(0).
        /// </summary>
        public USv __GetFromEnd(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var idx = args.Index(0).ToInt32();
            var val = x.Get(x.Size() - idx);

            return new USv((long)val);
        }

        /// <summary>
        /// Uses the same Size() - idx mapping for both the write and the read-back. Size() is read
        /// again after Set.
        /// </summary>
        public USv __SetFromEnd(USpkClassInstance cls, params USv[] args)
        {
            var x = this.GetByteBuffer(cls);
            var idx = args.Index(0).ToInt32();
            var val = args.Index(1).ToByte();

            x.Set(x.Size() - idx, val);

            return new USv((long)x.Get(x.Size() - idx));
        }

        #endregion
    }
}
