/*
 * Implements a script-level rectangle type whose instances keep four numbers (x, y, width, height)
 * in the local variables "x", "y", "width" and "height". Every method reads or writes those
 * variables through the small getter and setter helpers, so the variable names form the contract
 * between all members. Arithmetic-assignment operators all go through DoOperation, which either
 * changes the receiver in place or builds a copy from the receiver's template, depending on a flag
 * passed as the second argument. Comparison, equality and hashing work on the four values at once,
 * and a non-rectangle right-hand value is treated as the same number for every field.
 */
using System;
using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LExtensions;
using Sputnik.LUtils;

namespace Sputnik.UParser.LSpk.LInternalCode.LClasses
{
    /// <summary>
    /// Script class registered under the identifier "Rectf"; instances whose class name is "rect"
    /// or "rectf" are accepted wherever another rectangle is expected.
    /// </summary>
    public class USpkClassRectf : USpkClass
    {
        public USpkClassRectf() :
            base(new USpkIdentifier("Rectf"))
        {
            USpkClassUtils.AddFuncs(this, null);
        }

        /// <summary>
        /// Returns the live "x" variable so callers can operate on it directly; it is turned into a
        /// double first only for instances whose class name is exactly "rectf", so "rect" instances
        /// keep whatever raw type they hold.
        /// </summary>
        public USv GetXVar(USpkClassInstance cls)
        {
            USv v = cls.GetLocalVar("x");
            if (IsBaseClass(cls))
            {
                if (v.RawType != USvType.Double)
                {
                    v.ChangeToDouble();
                }
            }
            return v;
        }

        public USv GetYVar(USpkClassInstance cls)
        {
            USv v = cls.GetLocalVar("y");
            if (IsBaseClass(cls))
            {
                if (v.RawType != USvType.Double)
                {
                    v.ChangeToDouble();
                }
            }
            return v;
        }

        public USv GetWidthVar(USpkClassInstance cls)
        {
            USv v = cls.GetLocalVar("width");
            if (IsBaseClass(cls))
            {
                if (v.RawType != USvType.Double)
                {
                    v.ChangeToDouble();
                }
            }
            return v;
        }

        public USv GetHeightVar(USpkClassInstance cls)
        {
            USv v = cls.GetLocalVar("height");
            if (IsBaseClass(cls))
            {
                if (v.RawType != USvType.Double)
                {
                    v.ChangeToDouble();
                }
            }
            return v;
        }

        /// <summary>
        /// Reads a value as a double without changing the stored variable's type, unlike the Var
        /// getters above.
        /// </summary>
        public double GetX(USpkClassInstance cls)
        {
            return cls.GetLocalVar("x").ToDouble();
        }

        public double GetY(USpkClassInstance cls)
        {
            return cls.GetLocalVar("y").ToDouble();
        }

        public double GetWidth(USpkClassInstance cls)
        {
            return cls.GetLocalVar("width").ToDouble();
        }

        public double GetHeight(USpkClassInstance cls)
        {
            return cls.GetLocalVar("height").ToDouble();
        }

        /// <summary>
        /// Each setter replaces the variable with a fresh double value, so the stored type becomes
        /// double whatever it was before.
        /// </summary>
        public void SetX(USpkClassInstance cls, double x)
        {
            cls.SetLocalVar("x", new USv(x));
        }

        public void SetY(USpkClassInstance cls, double y)
        {
            cls.SetLocalVar("y", new USv(y));
        }

        public void SetWidth(USpkClassInstance cls, double x)
        {
            cls.SetLocalVar("width", new USv(x));
        }

        public void SetHeight(USpkClassInstance cls, double y)
        {
            cls.SetLocalVar("height", new USv(y));
        }

        /// <summary>
        /// Turns a script value into a rectangle instance, or null when it holds no class object or
        /// a class whose name is neither "rect" nor "rectf"; this null result is how other methods
        /// decide between rectangle and scalar handling.
        /// </summary>
        public USpkClassInstance GetCls(USv sv)
        {
            USpkClassInstance cls = sv.GetObject<USpkClassInstance>();
            if (cls == null || !cls.IsClass())
            {
                return null;
            }
            string name = cls.GetClassName();
            switch (name)
            {
                case "rect":
                case "rectf":
                    return cls;
            }
            return null;
        }

        /// <summary>
        /// Creates a new, empty instance of the same template as cls on a newly created stack; the
        /// stack is disposed when the using block ends, before the caller fills in the fields.
        /// </summary>
        public USpkClassInstance NewCls(USpkClassInstance cls)
        {
            using (UStack stackNew = cls.Stack.Spk.NewStack())
            {
                var newCls = cls.Stack.Spk.NewClass(cls.Template, stackNew, (USpkComputableList)null, true) as USpkClassInstance;
                if (newCls != null && newCls.IsClass())
                {
                    return newCls;
                }
                return null;
            }
        }

        /// <summary>
        /// args[0] is the right-hand value and args[1] is read as a boolean flag: true changes cls
        /// itself, false leaves cls unchanged and returns a new instance. A rectangle right-hand
        /// value applies op field by field, x with x and so on; any other value is converted to one
        /// double and applied to all four fields, e.g. (1,2,3,4) with op PlusEq and 10 gives
        /// (11,12,13,14).
        /// </summary>
        public USv DoOperation(USpkClassInstance cls, UOperationType op, params USv[] args)
        {
            var rvalue = args.Index(0);
            var doOverride = args.Index(1).ToBool();
            // Resolved before the branch so both the in-place and the copy paths share the same
            // rectangle-or-scalar decision.
            var valueCls = GetCls(rvalue);
            if (doOverride)
            {
                if (valueCls != null)
                {
                    var x2 = GetX(valueCls);
                    var y2 = GetY(valueCls);
                    var w2 = GetWidth(valueCls);
                    var h2 = GetHeight(valueCls);

                    // The Var getters return the stored variables themselves, so USv.DoOperation
                    // works on the fields of cls directly.
                    var x = GetXVar(cls);
                    var y = GetYVar(cls);
                    var w = GetWidthVar(cls);
                    var h = GetHeightVar(cls);
                    USv.DoOperation(x, new USv(x2), op);
                    USv.DoOperation(y, new USv(y2), op);
                    USv.DoOperation(w, new USv(w2), op);
                    USv.DoOperation(h, new USv(h2), op);
                    return new USv(new UOv(cls));
                }
                else
                {
                    var x = GetXVar(cls);
                    var y = GetYVar(cls);
                    var w = GetWidthVar(cls);
                    var h = GetHeightVar(cls);
                    USv.DoOperation(x, new USv(rvalue.ToDouble()), op);
                    USv.DoOperation(y, new USv(rvalue.ToDouble()), op);
                    USv.DoOperation(w, new USv(rvalue.ToDouble()), op);
                    USv.DoOperation(h, new USv(rvalue.ToDouble()), op);
                    return new USv(new UOv(cls));
                }
            }
            else
            {
                // The copy path starts from a fresh instance of the same template; its fields are
                // overwritten from cls before op is applied.
                var cls2 = NewCls(cls);
                if (valueCls != null)
                {
                    var x2 = GetX(valueCls);
                    var y2 = GetY(valueCls);
                    var w2 = GetWidth(valueCls);
                    var h2 = GetHeight(valueCls);

                    var x = GetXVar(cls2);
                    var y = GetYVar(cls2);
                    var w = GetWidthVar(cls2);
                    var h = GetHeightVar(cls2);
                    // The new instance starts as a copy of this rectangle and op is applied to
                    // its fields with the right-hand fields.
                    x.SetValueDouble(GetX(cls));
                    y.SetValueDouble(GetY(cls));
                    w.SetValueDouble(GetWidth(cls));
                    h.SetValueDouble(GetHeight(cls));
                    USv.DoOperation(x, new USv(x2), op);
                    USv.DoOperation(y, new USv(y2), op);
                    USv.DoOperation(w, new USv(w2), op);
                    USv.DoOperation(h, new USv(h2), op);
                    return new USv(new UOv(cls2));
                }
                else
                {
                    var x = GetXVar(cls2);
                    var y = GetYVar(cls2);
                    var w = GetWidthVar(cls2);
                    var h = GetHeightVar(cls2);
                    // Same copy-then-apply order as the rectangle branch, with the scalar
                    // right-hand value in place of the other rectangle's fields.
                    x.SetValueDouble(GetX(cls));
                    y.SetValueDouble(GetY(cls));
                    w.SetValueDouble(GetWidth(cls));
                    h.SetValueDouble(GetHeight(cls));
                    USv.DoOperation(x, new USv(rvalue.ToDouble()), op);
                    USv.DoOperation(y, new USv(rvalue.ToDouble()), op);
                    USv.DoOperation(w, new USv(rvalue.ToDouble()), op);
                    USv.DoOperation(h, new USv(rvalue.ToDouble()), op);
                    return new USv(new UOv(cls2));
                }
            }
        }

        /// <summary>
        /// Fills the receiver's four values and the four right-hand values used by the comparison
        /// operators; a rectangle supplies its own fields, anything else supplies the same double
        /// for x2, y2, w2 and h2, e.g. value 5 gives (5,5,5,5).
        /// </summary>
        public void GetValues(USpkClassInstance cls, USv value,
            out double x, out double y, out double w, out double h,
            out double x2, out double y2, out double w2, out double h2)
        {
            x = GetX(cls);
            y = GetY(cls);
            w = GetWidth(cls);
            h = GetHeight(cls);
            var valueCls = GetCls(value);
            if (valueCls != null)
            {
                x2 = GetX(valueCls);
                y2 = GetY(valueCls);
                w2 = GetWidth(valueCls);
                h2 = GetHeight(valueCls);
                return;
            }

            var valueDouble = value.ToDouble();
            x2 = valueDouble;
            y2 = valueDouble;
            w2 = valueDouble;
            h2 = valueDouble;
        }

        /// <summary>
        /// True only when the value resolves to a "rect" or "rectf" instance.
        /// </summary>
        public bool IsValid(USv value)
        {
            return GetCls(value) != null;
        }

        /// <summary>
        /// Matches the exact class name, so it decides whether the Var getters convert the stored
        /// values to double.
        /// </summary>
        public bool IsBaseClass(USpkClassInstance cls)
        {
            return cls.GetClassName() == "rectf";
        }

        /// <summary>
        /// The number of arguments chooses the layout: 1 copies a rectangle, reads binary data,
        /// reads an array or sets x alone; 2 sets x and y; 3 also sets width; 4 sets all fields.
        /// Any field not given becomes 0, and no arguments or more than four gives (0,0,0,0).
        /// </summary>
        public USv __Construct(USpkClassInstance cls, params USv[] args)
        {
            var count = args.Length;
            switch (count)
            {
                case 1:
                {
                    var arg0 = args.Index(0);
                    var a0 = GetCls(arg0);
                    if (a0 != null)
                    {
                        SetX(cls, GetX(a0));
                        SetY(cls, GetY(a0));
                        SetWidth(cls, GetWidth(a0));
                        SetHeight(cls, GetHeight(a0));
                    }
                    else if (arg0.Type == USvType.Binary)
                    {
                        // Passes the single argument through FromBinary's params array, so it is
                        // read as args[0] there.
                        FromBinary(cls, arg0);
                    }
                    else if (arg0.Type == USvType.Array)
                    {
                        // Array elements 0 to 3 map to x, y, width and height in that order.
                        UAv arr = arg0.GetArray();
                        SetX(cls, (double) arr.Get(0));
                        SetY(cls, (double) arr.Get(1));
                        SetWidth(cls, (double) arr.Get(2));
                        SetHeight(cls, (double) arr.Get(3));
                    }
                    else
                    {
                        // A lone scalar sets only x; e.g. a single 7 gives (7,0,0,0).
                        var nDouble = arg0.ToDouble();
                        SetX(cls, nDouble);
                        SetY(cls, 0);
                        SetWidth(cls, 0);
                        SetHeight(cls, 0);
                    }
                    return new USv();
                }

                case 2:
                {
                    var x = args.Index(0).ToDouble();
                    var y = args.Index(1).ToDouble();
                    SetX(cls, x);
                    SetY(cls, y);
                    SetWidth(cls, 0);
                    SetHeight(cls, 0);
                    return new USv();
                }

                case 3:
                {
                    var x = args.Index(0).ToDouble();
                    var y = args.Index(1).ToDouble();
                    var z = args.Index(2).ToDouble();
                    SetX(cls, x);
                    SetY(cls, y);
                    SetWidth(cls, z);
                    SetHeight(cls, 0);
                    return new USv();
                }

                case 4:
                {
                    var x = args.Index(0).ToDouble();
                    var y = args.Index(1).ToDouble();
                    var z = args.Index(2).ToDouble();
                    var w = args.Index(3).ToDouble();
                    SetX(cls, x);
                    SetY(cls, y);
                    SetWidth(cls, z);
                    SetHeight(cls, w);
                    return new USv();
                }

                default:
                    SetX(cls, 0);
                    SetY(cls, 0);
                    SetWidth(cls, 0);
                    SetHeight(cls, 0);
                    return new USv();
            }
        }

        public USv __Destruct(USpkClassInstance cls, params USv[] args)
        {
            return new USv();
        }

        /// <summary>
        /// Double.Epsilon is the smallest positive double, so each test only passes for an exact
        /// zero (positive or negative); any nonzero field makes the result false.
        /// </summary>
        public USv IsEmpty(USpkClassInstance cls, params USv[] args)
        {
            var x = GetX(cls);
            var y = GetY(cls);
            var w = GetWidth(cls);
            var h = GetHeight(cls);
            return new USv(Math.Abs(x) < Double.Epsilon
                           && Math.Abs(y) < Double.Epsilon
                           && Math.Abs(w) < Double.Epsilon
                           && Math.Abs(h) < Double.Epsilon);
        }

        /// <summary>
        /// Adds the arguments to the fields obtained through the Var getters: one rectangle adds
        /// its x and y, one scalar adds to x only, and two, three or four numbers add to x, y,
        /// width and height in that order. The receiver is returned in every case, including zero
        /// or more than four arguments.
        /// </summary>
        public USv Offset(USpkClassInstance cls, params USv[] args)
        {
            var x = GetXVar(cls);
            var y = GetYVar(cls);
            var w = GetWidthVar(cls);
            var h = GetHeightVar(cls);
            var count = args.Length;
            switch (count)
            {
                case 1:
                {
                    var arg0 = args.Index(0);
                    var a0 = GetCls(arg0);
                    if (a0 != null)
                    {
                        // Only position is taken from the other rectangle; its width and height
                        // are ignored.
                        x += GetX(a0);
                        y += GetY(a0);
                        return new USv(new UOv(cls));
                    }
                    else
                    {
                        var a0Double = arg0.ToDouble();
                        x += a0Double;
                        return new USv(new UOv(cls));
                    }
                }

                case 2:
                {
                    var x2 = args.Index(0).ToDouble();
                    var y2 = args.Index(1).ToDouble();
                    x += x2;
                    y += y2;
                    return new USv(new UOv(cls));
                }

                case 3:
                {
                    var x2 = args.Index(0).ToDouble();
                    var y2 = args.Index(1).ToDouble();
                    var w2 = args.Index(2).ToDouble();
                    x += x2;
                    y += y2;
                    w += w2;
                    return new USv(new UOv(cls));
                }

                case 4:
                {
                    var x2 = args.Index(0).ToDouble();
                    var y2 = args.Index(1).ToDouble();
                    var w2 = args.Index(2).ToDouble();
                    var h2 = args.Index(3).ToDouble();
                    x += x2;
                    y += y2;
                    w += w2;
                    h += h2;
                    return new USv(new UOv(cls));
                }
            }
            return new USv(new UOv(cls));
        }

        /// <summary>
        /// Accepts either one rectangle or four numbers and tests overlap on half-open ranges on
        /// both axes. Rectangles that only touch do not intersect: x=0,w=10 against x2=10 gives 10
        /// &lt; 10, false. Any other argument count or a non-rectangle single argument gives false.
        /// </summary>
        public USv Intersects(USpkClassInstance cls, params USv[] args)
        {
            var x = GetX(cls);
            var y = GetY(cls);
            var w = GetWidth(cls);
            var h = GetHeight(cls);
            var count = args.Length;
            switch (count)
            {
                case 1:
                {
                    var arg0 = args.Index(0);
                    var a0 = GetCls(arg0);
                    if (a0 != null)
                    {
                        var x2 = GetX(a0);
                        var y2 = GetY(a0);
                        var w2 = GetWidth(a0);
                        var h2 = GetHeight(a0);
                        // The x ranges overlap only when each one starts before the other one
                        // ends.
                        if (x2 < x + w && x < x2 + w2)
                        {
                            if (y2 < y + h)
                            {
                                return new USv(y < y2 + h2);
                            }
                        }
                    }
                    return new USv(false);
                }

                case 4:
                {
                    var x2 = args.Index(0).ToDouble();
                    var y2 = args.Index(1).ToDouble();
                    var w2 = args.Index(2).ToDouble();
                    var h2 = args.Index(3).ToDouble();
                    if (x2 < x + w && x < x2 + w2)
                    {
                        if (y2 < y + h)
                        {
                            return new USv(y < y2 + h2);
                        }
                    }
                    return new USv(false);
                }
            }
            return new USv(false);
        }

        /// <summary>
        /// A single "point"/"pointf" is tested as a point, a single "rect"/"rectf" must lie wholly
        /// inside, and two numbers are tested as a point. Point tests include the left and top edge
        /// but exclude the right and bottom: with x=0,w=10, x2=0 is inside and x2=10 is not.
        /// </summary>
        public USv Contains(USpkClassInstance cls, params USv[] args)
        {
            var x = GetX(cls);
            var y = GetY(cls);
            var w = GetWidth(cls);
            var h = GetHeight(cls);
            var count = args.Length;
            switch (count)
            {
                case 1:
                {
                    var arg0 = args.Index(0);
                    // Checked by class name here instead of GetCls, because points are also
                    // accepted alongside rectangles.
                    var point = arg0.GetObject<USpkClassInstance>();
                    if (point != null && point.IsClass())
                    {
                        var className = point.GetClassName();
                        switch (className)
                        {
                            case "point":
                            case "pointf":
                            {
                                // Reads the point's "x" and "y" variables through the same
                                // helpers, so a point must keep its coordinates under those names.
                                var x2 = GetX(point);
                                var y2 = GetY(point);
                                if (x <= x2 && x2 < x + w)
                                {
                                    if (y <= y2)
                                    {
                                        return new USv(y2 < y + h);
                                    }   
                                }
                                return new USv(false);
                            }

                            case "rect":
                            case "rectf":
                            {
                                var x2 = GetX(point);
                                var y2 = GetY(point);
                                var w2 = GetWidth(point);
                                var h2 = GetHeight(point);
                                // Inner-rectangle edges may touch the outer edges, so equal
                                // rectangles contain each other.
                                if (x <= x2 && x2 + w2 <= x + w)
                                {
                                    if (y <= y2)
                                    {
                                        return new USv(y2 + h2 <= y + h);
                                    }   
                                }
                                return new USv(false);
                            }
                        }
                        return new USv(false);
                    }
                    // A single argument that is not a class object leaves the switch and gives
                    // false below.
                    break;
                }

                case 2:
                {
                    var x2 = args.Index(0).ToDouble();
                    var y2 = args.Index(1).ToDouble();
                    if (x <= x2 && x2 < x + w)
                    {
                        if (y <= y2)
                        {
                            return new USv(y2 < y + h);
                        }   
                    }
                    return new USv(false);
                }
            }
            return new USv(false);
        }

        /// <summary>
        /// Writes x, y, width and height as doubles in that fixed order; FromBinary reads the same
        /// order and Hash32/Hash64 hash these bytes.
        /// </summary>
        public USv ToBinary(USpkClassInstance cls, params USv[] args)
        {
            var x = GetX(cls);
            var y = GetY(cls);
            var w = GetWidth(cls);
            var h = GetHeight(cls);
            using (var buff = new UByteBuffer())
            {
                buff.AppendDouble(x);
                buff.AppendDouble(y);
                buff.AppendDouble(w);
                buff.AppendDouble(h);
                var bytes = buff.ReadAll();
                return new USv(new UByteString(bytes, true));
            }
        }

        /// <summary>
        /// Reads up to four doubles in the order ToBinary wrote them; any value the buffer cannot
        /// supply stays 0, so short data gives a partial rectangle, e.g. two doubles give
        /// (x,y,0,0). The result is true whatever the input length.
        /// </summary>
        public USv FromBinary(USpkClassInstance cls, params USv[] args)
        {
            var arg = args.Index(0).ToBinary();
            using (var buff = new UByteBuffer(arg.Data))
            {
                double x = 0;
                double y = 0;
                double w = 0;
                double h = 0;
                if (buff.CanReadDouble())
                {
                    x = buff.ReadDouble();
                }
                if (buff.CanReadDouble())
                {
                    y = buff.ReadDouble();
                }
                if (buff.CanReadDouble())
                {
                    w = buff.ReadDouble();
                }
                if (buff.CanReadDouble())
                {
                    h = buff.ReadDouble();
                }
                SetX(cls, x);
                SetY(cls, y);
                SetWidth(cls, w);
                SetHeight(cls, h);
                return new USv(true);
            }
        }

        /// <summary>
        /// The checksum is taken over the ToBinary bytes, so two rectangles with identical doubles
        /// give the same hash; the byte string is disposed once the checksum is computed.
        /// </summary>
        public USv Hash32(USpkClassInstance cls, params USv[] args)
        {
            var bytes = ToBinary(cls, args).ToBinary();
            // The cast to uint before long keeps the 32-bit checksum non-negative in the 64-bit
            // script value.
            var result = new USv((long)(uint)UBinaryUtils.Crc32(bytes.Data));
            bytes.Dispose();
            return result;
        }

        public USv Hash64(USpkClassInstance cls, params USv[] args)
        {
            var bytes = ToBinary(cls, args).ToBinary();
            var result = new USv((ulong)UBinaryUtils.Crc64(bytes.Data));
            bytes.Dispose();
            return result;
        }

        /// <summary>
        /// Formats the four values as "{X=..., Y=..., W=..., H=...}" using the %G placeholders
        /// handed to the USv constructor.
        /// </summary>
        public USv __ToString(USpkClassInstance cls, params USv[] args)
        {
            var x = GetX(cls);
            var y = GetY(cls);
            var w = GetWidth(cls);
            var h = GetHeight(cls);
            return new USv("{X=%G, Y=%G, W=%G, H=%G}", x, y, w, h);
        }

        /// <summary>
        /// Loose equality: a non-rectangle argument is compared as one number against all four
        /// fields, so (3,3,3,3) equals 3. The Epsilon test only passes for differences of exactly
        /// zero.
        /// </summary>
        public USv __OpEquate(USpkClassInstance cls, params USv[] args)
        {
            var arg0 = args.Index(0);
            GetValues(cls, arg0, out var x, out var y, out var w, out var h,
                out var x2, out var y2, out var w2, out var h2);
            return new USv(Math.Abs(x - x2) < Double.Epsilon
                           && Math.Abs(y - y2) < Double.Epsilon
                           && Math.Abs(w - w2) < Double.Epsilon
                           && Math.Abs(h - h2) < Double.Epsilon);
        }

        /// <summary>
        /// Strict equality first requires the argument to be a "rect" or "rectf" instance, so a
        /// scalar always gives false here even when the loose form would give true.
        /// </summary>
        public USv __OpEquateStrict(USpkClassInstance cls, params USv[] args)
        {
            var arg0 = args.Index(0);
            if (!IsValid(arg0))
            {
                return new USv(false);
            }
            GetValues(cls, arg0, out var x, out var y, out var w, out var h,
                out var x2, out var y2, out var w2, out var h2);
            return new USv(Math.Abs(x - x2) < Double.Epsilon
                           && Math.Abs(y - y2) < Double.Epsilon
                           && Math.Abs(w - w2) < Double.Epsilon
                           && Math.Abs(h - h2) < Double.Epsilon);
        }

        /// <summary>
        /// Negates the loose equality result in place on the returned value.
        /// </summary>
        public USv __OpEquateNot(USpkClassInstance cls, params USv[] args)
        {
            var equate = __OpEquate(cls, args);
            equate.Negate();
            return equate;
        }

        public USv __OpEquateNotStrict(USpkClassInstance cls, params USv[] args)
        {
            var equate = __OpEquateStrict(cls, args);
            equate.Negate();
            return equate;
        }

        /// <summary>
        /// True as soon as any single field is lower, so (0,9,9,9) is "lower" than (1,0,0,0) and
        /// also "higher" by the next operator.
        /// </summary>
        public USv __OpEquateLower(USpkClassInstance cls, params USv[] args)
        {
            var arg0 = args.Index(0);
            GetValues(cls, arg0, out var x, out var y, out var w, out var h,
                out var x2, out var y2, out var w2, out var h2);
            if (x < x2 || y < y2 || w < w2 || h < h2)
            {
                return new USv(true);   
            }
            return new USv(false);
        }

        public USv __OpEquateHigher(USpkClassInstance cls, params USv[] args)
        {
            var arg0 = args.Index(0);
            GetValues(cls, arg0, out var x, out var y, out var w, out var h,
                out var x2, out var y2, out var w2, out var h2);
            if (x > x2 || y > y2 || w > w2 || h > h2)
            {
                return new USv(true); 
            }
            return new USv(false);
        }

        /// <summary>
        /// Any one field being lower or equal is enough, e.g. (5,5,5,5) against (0,0,0,5) is true
        /// because h equals h2.
        /// </summary>
        public USv __OpEquateLowerOrEqual(USpkClassInstance cls, params USv[] args)
        {
            var arg0 = args.Index(0);
            GetValues(cls, arg0, out var x, out var y, out var w, out var h,
                out var x2, out var y2, out var w2, out var h2);
            if (x <= x2 || y <= y2 || w <= w2 || h <= h2)
            {
                return new USv(true); 
            }
            return new USv(false);
        }

        public USv __OpEquateHigherOrEqual(USpkClassInstance cls, params USv[] args)
        {
            var arg0 = args.Index(0);
            GetValues(cls, arg0, out var x, out var y, out var w, out var h,
                out var x2, out var y2, out var w2, out var h2);
            if (x >= x2 || y >= y2 || w >= w2 || h >= h2)
            {
                return new USv(true); 
            }
            return new USv(false);
        }

        /// <summary>
        /// True when any field differs by an exact comparison, unlike the Epsilon-based equality
        /// operators.
        /// </summary>
        public USv __OpEquateLowerOrHigher(USpkClassInstance cls, params USv[] args)
        {
            var arg0 = args.Index(0);
            GetValues(cls, arg0, out var x, out var y, out var w, out var h,
                out var x2, out var y2, out var w2, out var h2);
            if (x < x2 || y < y2 || w < w2 || h < h2
                || x > x2 || y > y2 || w > w2 || h > h2)
            {
                return new USv(true); 
            }
            return new USv(false);
        }

        /// <summary>
        /// Returns 1 if any field is greater, checked first, so mixed cases such as x greater and y
        /// lower give 1. Otherwise 0 when all fields match, -1 when some field is lower, and -2
        /// when none of these holds, for example when a field is NaN and every comparison fails.
        /// </summary>
        public USv __OpCmp(USpkClassInstance cls, params USv[] args)
        {
            var arg0 = args.Index(0);
            GetValues(cls, arg0, out var x, out var y, out var w, out var h,
                out var x2, out var y2, out var w2, out var h2);

            if (x > x2 || y > y2 || w > w2 || h > h2)
            {
                return new USv(1L);
            }

            if (Math.Abs(x - x2) < Double.Epsilon
                && Math.Abs(y - y2) < Double.Epsilon
                && Math.Abs(w - w2) < Double.Epsilon
                && Math.Abs(h - h2) < Double.Epsilon)
            {
                return new USv(0L);
            }

            if (x < x2 || y < y2 || w < w2 || h < h2)
            {
                return new USv(-1L);
            }

            return new USv(-2L);
        }

        /// <summary>
        /// Each compound-assignment operator below forwards its arguments unchanged, so args[1]
        /// still selects in-place or copy behaviour inside DoOperation.
        /// </summary>
        public USv __OpPlusEq(USpkClassInstance cls, params USv[] args)
        {
            return DoOperation(cls, UOperationType.PlusEq, args);
        }

        public USv __OpMinusEq(USpkClassInstance cls, params USv[] args)
        {
            return DoOperation(cls, UOperationType.MinusEq, args);
        }

        public USv __OpDivideEq(USpkClassInstance cls, params USv[] args)
        {
            return DoOperation(cls, UOperationType.DivideEq, args);
        }

        public USv __OpMultiplyEq(USpkClassInstance cls, params USv[] args)
        {
            return DoOperation(cls, UOperationType.MultiplyEq, args);
        }

        public USv __OpModulusEq(USpkClassInstance cls, params USv[] args)
        {
            return DoOperation(cls, UOperationType.ModulusEq, args);
        }

        public USv __OpExponentsEq(USpkClassInstance cls, params USv[] args)
        {
            return DoOperation(cls, UOperationType.ExponentsEq, args);
        }

        /// <summary>
        /// The bitwise, shift, append and logical operators are handed the same double values;
        /// their effect on doubles is whatever USv.DoOperation defines for that operation type.
        /// </summary>
        public USv __OpBitwiseAndEq(USpkClassInstance cls, params USv[] args)
        {
            return DoOperation(cls, UOperationType.BitwiseAndEq, args);
        }

        public USv __OpBitwiseOrEq(USpkClassInstance cls, params USv[] args)
        {
            return DoOperation(cls, UOperationType.BitwiseOrEq, args);
        }

        public USv __OpBitwiseXorEq(USpkClassInstance cls, params USv[] args)
        {
            return DoOperation(cls, UOperationType.BitwiseXorEq, args);
        }

        public USv __OpBitwiseShiftLeftEq(USpkClassInstance cls, params USv[] args)
        {
            return DoOperation(cls, UOperationType.BitwiseShiftLeftEq, args);
        }

        public USv __OpBitwiseShiftRightEq(USpkClassInstance cls, params USv[] args)
        {
            return DoOperation(cls, UOperationType.BitwiseShiftRightEq, args);
        }

        public USv __OpBitwiseShiftLeftUnsignedEq(USpkClassInstance cls, params USv[] args)
        {
            return DoOperation(cls, UOperationType.BitwiseShiftLeftUnsignedEq, args);
        }

        public USv __OpBitwiseShiftRightUnsignedEq(USpkClassInstance cls, params USv[] args)
        {
            return DoOperation(cls, UOperationType.BitwiseShiftRightUnsignedEq, args);
        }

        public USv __OpAppendEq(USpkClassInstance cls, params USv[] args)
        {
            return DoOperation(cls, UOperationType.AppendEq, args);
        }

        public USv __OpAppendBackEq(USpkClassInstance cls, params USv[] args)
        {
            return DoOperation(cls, UOperationType.AppendBackEq, args);
        }

        public USv __OpOrEq(USpkClassInstance cls, params USv[] args)
        {
            return DoOperation(cls, UOperationType.OrEq, args);
        }

        public USv __OpAndEq(USpkClassInstance cls, params USv[] args)
        {
            return DoOperation(cls, UOperationType.AndEq, args);
        }
    }
}
