/*
 * Implements a script-visible integer rectangle whose four fields, x, y, width and height, live as
 * local variables on each script instance that is passed in as the first argument. The Get*Var
 * accessors return the stored variables so operators can change them in place, while GetX and the
 * other plain getters read Int64 values and SetX and the other setters store new values. The
 * compound operators all route through DoOperation, which applies one operation to all four
 * fields. It pairs them with either another rect's components or one scalar, and works in place or
 * on a fresh copy. The comparisons pair components the same way through GetValues. ToBinary writes
 * the fields as four longs, which FromBinary, the constructor and the hash methods read or reuse,
 * and both "rect" and "rectf" instances are accepted as rect operands.
 */
using System;
using System.Collections.Generic;
using Sputnik.LEngine;
using Sputnik.LEnums;
using Sputnik.LBinary;
using System.Linq;
using Sputnik.LUtils;
using Sputnik.LExtensions;

namespace Sputnik.UParser.LSpk.LInternalCode.LClasses
{
    public class USpkClassRect : USpkClass
    {
        /// <summary>
        /// The class registers under the identifier Rect, but GetCls and IsBaseClass compare
        /// instance class names against the lowercase "rect" and "rectf", so those are the names
        /// the operand checks depend on.
        /// </summary>
        public USpkClassRect() : base(new USpkIdentifier("Rect")) {
            USpkClassUtils.AddFuncs(this);
        }

        /// <summary>
        /// Returns the stored x variable itself, not a copy, so DoOperation and Offset can work on
        /// it. Only instances whose class name is exactly "rect" have a non-Int64 value changed to
        /// Int64 first, while "rectf" instances keep whatever raw type they hold.
        /// </summary>
        public USv GetXVar(USpkClassInstance cls) {
            var x = cls.GetLocalVar("x"); 
            if (IsBaseClass(cls) && x.RawType != USvType.Int64) x.ChangeToInt64();         
            return x;
        }

        public USv GetYVar(USpkClassInstance cls) {
            var y = cls.GetLocalVar("y");
            if (IsBaseClass(cls) && y.RawType != USvType.Int64) y.ChangeToInt64();
            return y;
        }

        /// <summary>
        /// Same coercion rule as GetXVar, applied to the width field; the local is named y but
        /// holds width.
        /// </summary>
        public USv GetWidthVar(USpkClassInstance cls) {
            var y = cls.GetLocalVar("width");
            if (IsBaseClass(cls) && y.RawType != USvType.Int64) y.ChangeToInt64();
            return y;
        }

        /// <summary>
        /// Same coercion rule as GetXVar, applied to the height field.
        /// </summary>
        public USv GetHeightVar(USpkClassInstance cls) {
            var y = cls.GetLocalVar("height");
            if (IsBaseClass(cls) && y.RawType != USvType.Int64) y.ChangeToInt64();
            return y;
        }

        /// <summary>
        /// Reads x through ToInt64 without changing the stored type, so a non-integer field is
        /// converted only in the returned value. Contains also uses this getter on point instances,
        /// which works because it reads only the local variable named "x".
        /// </summary>
        public Int64 GetX(USpkClassInstance cls) {
            return cls.GetLocalVar("x").ToInt64();
        }

        public Int64 GetY(USpkClassInstance cls) {
            return cls.GetLocalVar("y").ToInt64();
        }

        public Int64 GetWidth(USpkClassInstance cls) {
            return cls.GetLocalVar("width").ToInt64();
        }

        public Int64 GetHeight(USpkClassInstance cls) {
            return cls.GetLocalVar("height").ToInt64();
        }
        /// <summary>
        /// Replaces the field with a new Int64 value instead of changing the existing variable, so
        /// any variable fetched earlier through GetXVar no longer refers to the field.
        /// </summary>
        public void SetX(USpkClassInstance cls, Int64 x) {
            cls.SetLocalVar("x", new USv(x));
        }

        public void SetY(USpkClassInstance cls, Int64 y) {
            cls.SetLocalVar("y", new USv(y));
        }

        public void SetWidth(USpkClassInstance cls, Int64 x) {
            cls.SetLocalVar("width", new USv(x));
        }

        public void SetHeight(USpkClassInstance cls, Int64 y) {
            cls.SetLocalVar("height", new USv(y));
        }


        /// <summary>
        /// Returns the instance only when the value holds a class instance named "rect" or "rectf".
        /// Any other object or plain value yields null, which callers treat as a signal to use the
        /// value as a scalar.
        /// </summary>
        public USpkClassInstance GetCls(USv sv) {
            USpkClassInstance cls = sv.GetObject<USpkClassInstance>();
            if (cls == null || !cls.IsClass()) return null;
            switch (cls.GetClassName())
            {
                case "rect":
                case "rectf":
                    return cls;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Creates a fresh instance from the same template as cls, so a "rectf" input gives a
        /// "rectf" result. A temporary stack is used for the creation and disposed when the using
        /// block ends, and null is returned if the result is not a class instance.
        /// </summary>
        public USpkClassInstance NewCls(USpkClassInstance cls) {
            using (UStack stack = cls.Stack.Spk.NewStack())
            {
                var instance = cls.Stack.Spk.NewClass(cls.Template, stack) as USpkClassInstance;
                if (instance != null && instance.IsClass()) return instance;
                else return null;
            }
        }

        /// <summary>
        /// args[0] is the operand and args[1], read as a bool, chooses in-place mode (true) or copy
        /// mode (false). For example, in-place PlusEq of {1,2,3,4} with the rect {10,20,30,40}
        /// gives {11,22,33,44}. With the scalar 5 and MultiplyEq, each component is multiplied by
        /// 5, giving {5,10,15,20}.
        /// </summary>
        public USv DoOperation(USpkClassInstance cls, UOperationType op, params USv[] args) {
            USv v = USvExt.Index(args, 0);
            bool setTrue = USvExt.Index(args, 1).ToBool();

            USpkClassInstance vRect = GetCls(v);
            UOv replacement = null;
            if (setTrue)
            {
                // When the operand is a rect, its components are read as Int64 first, then each is
                // paired with the matching field variable of this rect.
                if (vRect != null)
                {
                    Int64 xX = GetX(vRect);
                    Int64 xY = GetY(vRect);
                    Int64 xWidth = GetWidth(vRect);
                    Int64 xHeight = GetHeight(vRect);
                    USv xVX = GetXVar(cls);
                    USv xVY = GetYVar(cls);
                    USv xVWidth = GetWidthVar(cls);
                    USv xVHeight = GetHeightVar(cls);
                    USv.DoOperation(xVX, new USv(xX), op);
                    USv.DoOperation(xVY, new USv(xY), op);
                    USv.DoOperation(xVWidth, new USv(xWidth), op);
                    USv.DoOperation(xVHeight, new USv(xHeight), op);
                }
                else
                {
                    // When the operand is not a rect, it is converted with ToInt64 and the same
                    // number is applied to all four fields.
                    USv xVX = GetXVar(cls);
                    USv xVY = GetYVar(cls);
                    USv xVWidth = GetWidthVar(cls);
                    USv xVHeight = GetHeightVar(cls);
                    USv.DoOperation(xVX, new USv(v.ToInt64()), op);
                    USv.DoOperation(xVY, new USv(v.ToInt64()), op);
                    USv.DoOperation(xVWidth, new USv(v.ToInt64()), op);
                    USv.DoOperation(xVHeight, new USv(v.ToInt64()), op);
                }
                // The result wraps this same instance, so the caller sees the changed rect.
                replacement = new UOv(cls);
            }
            else
            {
                // In copy mode, cls is left unchanged and every change goes to a new instance of
                // the same class.
                USpkClassInstance newInstance = (USpkClassInstance)NewCls(cls);
                if (vRect != null)
                {
                    Int64 xX = GetX(vRect);
                    Int64 xY = GetY(vRect);
                    Int64 xWidth = GetWidth(vRect);
                    Int64 xHeight = GetHeight(vRect);
                    USv xVX = GetXVar(newInstance);
                    USv xVY = GetYVar(newInstance);
                    USv xVWidth = GetWidthVar(newInstance);
                    USv xVHeight = GetHeightVar(newInstance);
                    // The new instance starts as a copy of this rect and op is applied to its
                    // fields with the other rect's components.
                    xVX.SetValueInt64(GetX(cls));
                    xVY.SetValueInt64(GetY(cls));
                    xVWidth.SetValueInt64(GetWidth(cls));
                    xVHeight.SetValueInt64(GetHeight(cls));
                    USv.DoOperation(xVX, new USv(xX), op);
                    USv.DoOperation(xVY, new USv(xY), op);
                    USv.DoOperation(xVWidth, new USv(xWidth), op);
                    USv.DoOperation(xVHeight, new USv(xHeight), op);
                    replacement = new UOv(newInstance);
                }
                else
                {
                    // For a scalar operand, the copy is seeded with this rect's values, then the
                    // scalar is applied to each of its fields.
                    USv xVX = GetXVar(newInstance);
                    USv xVY = GetYVar(newInstance);
                    USv xVWidth = GetWidthVar(newInstance);
                    USv xVHeight = GetHeightVar(newInstance);
                    xVX.SetValueInt64(GetX(cls));
                    xVY.SetValueInt64(GetY(cls));
                    xVWidth.SetValueInt64(GetWidth(cls));
                    xVHeight.SetValueInt64(GetHeight(cls));
                    USv.DoOperation(xVX, new USv(v.ToInt64()), op);
                    USv.DoOperation(xVY, new USv(v.ToInt64()), op);
                    USv.DoOperation(xVWidth, new USv(v.ToInt64()), op);
                    USv.DoOperation(xVHeight, new USv(v.ToInt64()), op);
                    replacement = new UOv(newInstance);
                }
            }
            return new USv(replacement);
        }

        /// <summary>
        /// Collects this rect's components into x, y, w and h, and the operand's into x2, y2, w2
        /// and h2. A non-rect operand is broadcast, so the value 7 gives x2 = y2 = w2 = h2 = 7, and
        /// loose equality then holds only for the rect {7,7,7,7}.
        /// </summary>
        public void GetValues(USpkClassInstance cls, USv value, 
            out Int64 x, out Int64 y, out Int64 w, out Int64 h, 
            out Int64 x2, out Int64 y2, out Int64 w2, out Int64 h2)
        {
            x = GetX(cls);
            y = GetY(cls);
            w = GetWidth(cls);
            h = GetHeight(cls);
            USpkClassInstance vRect = GetCls(value);
            if (vRect != null)
            {
                x2 = GetX(vRect);
                y2 = GetY(vRect);
                w2 = GetWidth(vRect);
                h2 = GetHeight(vRect);
            }
            else
            {
                Int64 value2 = value.ToInt64();
                x2 = value2;
                y2 = value2;
                w2 = value2;
                h2 = value2;
            }
        }
        /// <summary>
        /// True only for rect or rectf instances; the strict comparisons use it to reject scalars
        /// before comparing anything.
        /// </summary>
        public bool IsValid(USv value)
        {
            USpkClassInstance vRect = GetCls(value);
            return vRect != null;
        }
        /// <summary>
        /// An exact match on "rect", so the Int64 coercion in the Get*Var accessors never applies
        /// to "rectf" instances.
        /// </summary>
        public bool IsBaseClass(USpkClassInstance cls)
        {      
            return cls.GetClassName() == "rect";
        }

        #region Standard

        /// <summary>
        /// Reads the arguments by count. One rect argument is copied field by field. One binary
        /// value is decoded by FromBinary, and one array supplies x, y, width and height from
        /// indexes 0 to 3. Any other single value sets only x, so Rect(5) gives {5,0,0,0}.
        /// </summary>
        public USv __Construct(USpkClassInstance cls, params USv[] args)
        {
            switch (args.Length)
            {
                case 1:
                    {
                        USv uSv = USvExt.Index(args, 0);
                        USpkClassInstance uCls = GetCls(uSv);
                        if (uCls != null)
                        {
                            SetX(cls, GetX(uCls));
                            SetY(cls, GetY(uCls));
                            SetWidth(cls, GetWidth(uCls));
                            SetHeight(cls, GetHeight(uCls));
                        }
                        else if (uSv.Type == USvType.Binary)
                        {
                            FromBinary(cls, uSv);
                        }
                        else if (uSv.Type == USvType.Array)
                        {
                            UAv uAv = uSv.GetArray();
                            SetX(cls, (Int64)uAv.Get(0));
                            SetY(cls, (Int64)uAv.Get(1));
                            SetWidth(cls, (Int64)uAv.Get(2));
                            SetHeight(cls, (Int64)uAv.Get(3));
                        }
                        else
                        {
                            Int64 value = uSv.ToInt64();
                            SetX(cls, value);
                            SetY(cls, 0);
                            SetWidth(cls, 0);
                            SetHeight(cls, 0);
                        }
                    }
                    break;
                //2 args, x and y
                case 2:
                    {
                        Int64 x = USvExt.Index(args, 0).ToInt64();
                        Int64 y = USvExt.Index(args, 1).ToInt64();
                        SetX(cls, x);
                        SetY(cls, y);
                        SetWidth(cls, 0);
                        SetHeight(cls, 0);
                    }
                    break;
                //3 args, x and y and w
                case 3:
                    {
                        Int64 x = USvExt.Index(args, 0).ToInt64();
                        Int64 y = USvExt.Index(args, 1).ToInt64();
                        Int64 w = USvExt.Index(args, 2).ToInt64();
                        SetX(cls, x);
                        SetY(cls, y);
                        SetWidth(cls, w);
                        SetHeight(cls, 0);
                    }
                    break;
                //4 args, x and y and w and h
                case 4:
                    {
                        Int64 x = USvExt.Index(args, 0).ToInt64();
                        Int64 y = USvExt.Index(args, 1).ToInt64();
                        Int64 w = USvExt.Index(args, 2).ToInt64();
                        Int64 h = USvExt.Index(args, 3).ToInt64();
                        SetX(cls, x);
                        SetY(cls, y);
                        SetWidth(cls, w);
                        SetHeight(cls, h);
                    }
                    break;
                //0 args, default
                default:
                    SetX(cls, 0);
                    SetY(cls, 0);
                    SetWidth(cls, 0);
                    SetHeight(cls, 0);
                    break;
            }
            return new USv();
        }

        /// <summary>
        /// Does nothing and returns an empty value, since the rect holds only plain fields.
        /// </summary>
        public USv __Destruct(USpkClassInstance cls, params USv[] args)
        {
            return new USv();
        }

        /// <summary>
        /// True only when all four fields are zero. A rect at the origin with zero width and height
        /// counts as empty, but {0,0,0,5} does not.
        /// </summary>
        public USv IsEmpty(USpkClassInstance cls, params USv[] args)
        {
            Int64 x = GetX(cls);
            Int64 y = GetY(cls);
            Int64 width = GetWidth(cls);
            Int64 height = GetHeight(cls);
            return new USv(x == 0 && y == 0 && width == 0 && height == 0);
        }

        /// <summary>
        /// The argument count decides which fields change. One rect argument offsets only x and y
        /// and returns at once, one scalar offsets only x, and three or four arguments also offset
        /// width and height. Any other count changes nothing.
        /// </summary>
        public USv Offset(USpkClassInstance cls, params USv[] args) //Modifies the current rectangle by the specified coordinates and size.
        {
            USv newX = GetXVar(cls);
            USv newY = GetYVar(cls);
            USv newW = GetWidthVar(cls);
            USv newH = GetHeightVar(cls);
            switch (args.Length)
            {
                case 1:
                    {
                        USv uSv = USvExt.Index(args, 0);
                        USpkClassInstance uCls = GetCls(uSv);
                        if (uCls != null)
                        {
                            // These use the += operator on the fetched variables, with the other
                            // rect's x and y; its width and height are not used.
                            newX += GetX(uCls);
                            newY += GetY(uCls);
                            return new USv(new UOv(cls));
                        }
                        else
                        {
                            Int64 value = uSv.ToInt64();
                            newX += value;
                        }
                    }
                    break;
                case 2:
                    {
                        Int64 x = USvExt.Index(args, 0).ToInt64();
                        Int64 y = USvExt.Index(args, 1).ToInt64();
                        newX += x;
                        newY += y;
                    }
                    break;
                case 3:
                    {
                        Int64 x = USvExt.Index(args, 0).ToInt64();
                        Int64 y = USvExt.Index(args, 1).ToInt64();
                        Int64 w = USvExt.Index(args, 2).ToInt64();
                        newX += x;
                        newY += y;
                        newW += w;
                    }
                    break;
                case 4:
                    {
                        Int64 x = USvExt.Index(args, 0).ToInt64();
                        Int64 y = USvExt.Index(args, 1).ToInt64();
                        Int64 w = USvExt.Index(args, 2).ToInt64();
                        Int64 h = USvExt.Index(args, 3).ToInt64();
                        newX += x;
                        newY += y;
                        newW += w;
                        newH += h;
                    }
                    break;
            }
            // Returns this same instance, wrapped as an object value.
            return new USv(new UOv(cls));
        }
        /// <summary>
        /// Accepts either one rect or four numbers (x, y, w, h). Any other count, or a single
        /// non-rect argument, returns false.
        /// </summary>
        public USv Intersects(USpkClassInstance cls, params USv[] args)
        {
            Int64 x = GetX(cls);
            Int64 y = GetY(cls);
            Int64 width = GetWidth(cls);
            Int64 height = GetHeight(cls);
            switch (args.Length)
            {
                case 1:
                    {
                        USv uSv = USvExt.Index(args, 0);
                        USpkClassInstance uCls = GetCls(uSv);
                        if (uCls != null)
                        {
                            Int64 xX = GetX(uCls);
                            Int64 xY = GetY(uCls);
                            Int64 xWidth = GetWidth(uCls);
                            Int64 xHeight = GetHeight(uCls);
                            // The comparisons are strict, so rects that only touch do not
                            // intersect. For {0,0,10,10} and {10,0,5,5}, 10 < 0 + 10 fails, so the
                            // result is false.
                            bool intersects = 
                                xX < x + width && x < xX + xWidth &&
                                xY < y + height;
                            return new USv(intersects && y < xY + xHeight);
                        }
                    }
                    break;
                case 4:
                    {
                        Int64 xX = USvExt.Index(args, 0).ToInt64();
                        Int64 xY = USvExt.Index(args, 1).ToInt64();
                        Int64 xW = USvExt.Index(args, 2).ToInt64();
                        Int64 xH = USvExt.Index(args, 3).ToInt64();
                        // The same strict edge test as the rect case, using the four numeric
                        // arguments as the other rect.
                        bool intersects =
                                        xX < x + width && x < xX + xW &&
                                        xY < y + height;
                        return new USv(intersects && y < xY + xH);
                    }
            }
            return new USv(false);
        }

        /// <summary>
        /// One argument may be a point, pointf, rect or rectf instance, and two arguments are point
        /// coordinates. Any other class, non-class value or argument count returns false.
        /// </summary>
        public USv Contains(USpkClassInstance cls, params USv[] args)
        {
            Int64 x = GetX(cls);
            Int64 y = GetY(cls);
            Int64 width = GetWidth(cls);
            Int64 height = GetHeight(cls);
            switch (args.Length)
            {
                case 1:
                    USv sv0 = USvExt.Index(args, 0);
                    USpkClassInstance clsArg = sv0.GetObject<USpkClassInstance>();
                    if (clsArg != null && clsArg.IsClass())
                    {
                        switch (clsArg.GetClassName())
                        {
                            case "point":
                            case "pointf":
                                {
                                    Int64 xX = GetX(clsArg);
                                    Int64 xY = GetY(clsArg);
                                    // Points use half-open bounds: the left and top edges are
                                    // inside but the right and bottom edges are not. So
                                    // {0,0,10,10} contains (9,9) but not (10,5).
                                    bool intersects = x <= xX && xX < x + width && y <= xY;
                                    return new USv(intersects && xY < y + height);
                                }
                            case "rect":
                            case "rectf":
                                {
                                    Int64 xX = GetX(clsArg);
                                    Int64 xY = GetY(clsArg);
                                    Int64 xWidth = GetWidth(clsArg);
                                    Int64 xHeight = GetHeight(clsArg);
                                    // Rects use inclusive bounds on all four sides, so a rect
                                    // contains an identical copy of itself.
                                    bool intersects = x <= xX && xX + xWidth <= x + width && y <= xY;
                                    return new USv(intersects && xY + xHeight <= y + height);
                                }
                        }
                        return new USv(false);
                    }
                    break;
                case 2:
                    USv sv1 = USvExt.Index(args, 0);
                    Int64 rX1 = sv1.ToInt64();
                    USv sv2 = USvExt.Index(args, 1);
                    Int64 rY1 = sv2.ToInt64();
                    {
                        // Uses the same half-open point rule as the point-instance case, with the
                        // two arguments as x and y.
                        bool intersects = x <= rX1 && rX1 < x + width && y <= rY1;
                        return new USv(intersects && rY1 < y + height);
                    }
            }
            return new USv(false);
        }

        /// <summary>
        /// Writes x, y, width and height as longs in that order. FromBinary reads them back in the
        /// same order, and Hash32 and Hash64 hash these bytes.
        /// </summary>
        public USv ToBinary(USpkClassInstance cls, params USv[] args)
        {
            Int64 x = GetX(cls);
            Int64 y = GetY(cls);
            Int64 w = GetWidth(cls);
            Int64 h = GetHeight(cls);
            using (UByteBuffer buffer = new UByteBuffer())
            {
                buffer.AppendLong(x);
                buffer.AppendLong(y);
                buffer.AppendLong(w);
                buffer.AppendLong(h);
                var byteArray = buffer.ReadAll();
                return new USv(new UByteString(byteArray, true));
            }
        }

        /// <summary>
        /// Reads up to four longs in order, and any field whose long is missing stays zero. A
        /// buffer holding two longs therefore gives {x,y,0,0}. The method returns true whatever the
        /// input length.
        /// </summary>
        public USv FromBinary(USpkClassInstance cls, params USv[] args)
        {
            USv binarySv = USvExt.Index(args, 0);
            UByteString binary = binarySv.ToBinary();
            using (UByteBuffer buffer = new UByteBuffer(binary.Data))
            {
                Int64 x = 0, y = 0, w = 0, h = 0;
                if (buffer.CanReadLong()) x = buffer.ReadLong();
                if (buffer.CanReadLong()) y = buffer.ReadLong();
                if (buffer.CanReadLong()) w = buffer.ReadLong();
                if (buffer.CanReadLong()) h = buffer.ReadLong();
                SetX(cls, x);
                SetY(cls, y);
                SetWidth(cls, w);
                SetHeight(cls, h);
                return new USv(true);
            }
        }

        /// <summary>
        /// Hashes the ToBinary bytes with CRC-32, so rects with equal fields hash equally. The cast
        /// through UInt32 keeps the result between 0 and 4294967295, and the temporary byte string
        /// is disposed once the value is computed.
        /// </summary>
        public USv Hash32(USpkClassInstance cls, params USv[] args)
        {
            UByteString uByteString = ToBinary(cls, args).ToBinary();
            USv crc = new USv((Int64)(UInt32)UBinaryUtils.Crc32(uByteString.Data));
            uByteString.Dispose();
            return crc;
        }

        /// <summary>
        /// Same approach as Hash32 but with CRC-64, and the result is kept as an unsigned 64-bit
        /// value.
        /// </summary>
        public USv Hash64(USpkClassInstance cls, params USv[] args)
        {
            UByteString uByteString = ToBinary(cls, args).ToBinary();
            USv crc = new USv((UInt64)UBinaryUtils.Crc64(uByteString.Data));
            uByteString.Dispose();
            return crc;
        }

        /// <summary>
        /// Fills a format string that has four %lld placeholders with x, y, width and height, in
        /// that order.
        /// </summary>
        public USv __ToString(USpkClassInstance cls, params USv[] args)
        {
            long x = GetX(cls);
            long y = GetY(cls);
            long width = GetWidth(cls);
            long height = GetHeight(cls);
            return new USv(
                "{X=%lld, Y=%lld, W=%lld, H=%lld}",
                new object[] {
                    x, y, width, height
                }
            );
        }
        #endregion Standard

        #region Comparisions
        /// <summary>
        /// A loose comparison: a scalar operand is broadcast by GetValues, so a rect can equal a
        /// plain number when all four of its fields match that number.
        /// </summary>
        public USv __OpEquate(USpkClassInstance cls, params USv[] args)
        {
            USv value = USvExt.Index(args, 0);
            GetValues(cls, value, out long x, out long y, out long w, out long h, out long x2, out long y2, out long w2, out long h2);
            return new USv(x == x2 && y == y2 && w == w2 && h == h2);
        }
        /// <summary>
        /// Returns false for any non-rect operand before comparing, so {7,7,7,7} equals 7 loosely
        /// but not strictly.
        /// </summary>
        public USv __OpEquateStrict(USpkClassInstance cls, params USv[] args)
        {
            USv value = USvExt.Index(args, 0);
            if (!IsValid(value)) return new USv(false);
            GetValues(cls, value, out long x, out long y, out long w, out long h, out long x2, out long y2, out long w2, out long h2);
            return new USv(x == x2 && y == y2 && w == w2 && h == h2);
        }

        /// <summary>
        /// Negates the loose equality result, so a scalar operand is still broadcast.
        /// </summary>
        public USv __OpEquateNot(USpkClassInstance cls, params USv[] args)
        {
            USv v = __OpEquate(cls, args);
            v.Negate();
            return v;
        }

        /// <summary>
        /// Negates the strict equality result, so any non-rect operand yields true.
        /// </summary>
        public USv __OpEquateNotStrict(USpkClassInstance cls, params USv[] args)
        {
            USv v = __OpEquateStrict(cls, args);
            v.Negate();
            return v;
        }

        /// <summary>
        /// True if any single component is smaller. {1,9,0,0} compared with {2,0,0,0} is true here
        /// and also true for __OpEquateHigher, because x is smaller while y is larger.
        /// </summary>
        public USv __OpEquateLower(USpkClassInstance cls, params USv[] args) //lower than
        {
            USv value = USvExt.Index(args, 0);
            GetValues(cls, value, out long x, out long y, out long w, out long h, out long x2, out long y2, out long w2, out long h2);
            return new USv(x < x2 || y < y2 || w < w2 || h < h2);
        }

        /// <summary>
        /// True if any single component is larger than its counterpart.
        /// </summary>
        public USv __OpEquateHigher(USpkClassInstance cls, params USv[] args) //higher than
        {
            USv value = USvExt.Index(args, 0);
            GetValues(cls, value, out Int64 x, out Int64 y, out Int64 w, out Int64 h, out Int64 x2, out Int64 y2, out Int64 w2, out Int64 h2);
            return new USv(x > x2 || y > y2 || w > w2 || h > h2);
        }

        /// <summary>
        /// True if any single component is smaller or equal, so it is true whenever at least one
        /// component matches.
        /// </summary>
        public USv __OpEquateLowerOrEqual(USpkClassInstance cls, params USv[] args) //lower or equal
        {
            USv value = USvExt.Index(args, 0);
            GetValues(cls, value, out Int64 x, out Int64 y, out Int64 w, out Int64 h, out Int64 x2, out Int64 y2, out Int64 w2, out Int64 h2);
            return new USv(x <= x2 || y <= y2 || w <= w2 || h <= h2);
        }

        /// <summary>
        /// True if any single component is larger or equal.
        /// </summary>
        public USv __OpEquateHigherOrEqual(USpkClassInstance cls, params USv[] args) //higher or equal
        {
            USv value = USvExt.Index(args, 0);
            GetValues(cls, value, out Int64 x, out Int64 y, out Int64 w, out Int64 h, out Int64 x2, out Int64 y2, out Int64 w2, out Int64 h2);
            return new USv(x >= x2 || y >= y2 || w >= w2 || h >= h2);
        }

        /// <summary>
        /// True whenever any component differs, which for these Int64 values gives the same answer
        /// as not-equal.
        /// </summary>
        public USv __OpEquateLowerOrHigher(USpkClassInstance cls, params USv[] args) //lower or higher
        {
            USv value = USvExt.Index(args, 0);
            GetValues(cls, value, out Int64 x, out Int64 y, out Int64 w, out Int64 h, out Int64 x2, out Int64 y2, out Int64 w2, out Int64 h2);
            return new USv(x < x2 || y < y2 || w < w2 || h < h2 || x > x2 || y > y2 || w > w2 || h > h2);
        }

        /// <summary>
        /// The larger-than test comes first, so any larger component gives 1 even if another
        /// component is smaller. {5,0,0,0} against {0,9,0,0} returns 1. The result is 0 only when
        /// all four match, and -1 otherwise.
        /// </summary>
        public USv __OpCmp(USpkClassInstance cls, params USv[] args)
        {
            USv value = USvExt.Index(args, 0);
            GetValues(cls, value, out Int64 x, out Int64 y, out Int64 w, out Int64 h, out Int64 x2, out Int64 y2, out Int64 w2, out Int64 h2);
            if (x > x2 || y > y2 || w > w2 || h > h2) return new USv(1);
            if (x == x2 && y == y2 && w == w2 && h == h2) return new USv(0);
            if (x < x2 || y < y2 || w < w2 || h < h2) return new USv(-1);
            return new USv(-2);
        }
        #endregion Comparisions

        #region Mathematical
        /// <summary>
        /// Each arithmetic operator passes its arguments straight to DoOperation, so args[1]
        /// decides whether this rect or a new copy receives the result.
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

        #endregion Mathematical

        #region Bitwise
        /// <summary>
        /// The bitwise operators follow the same path, applying the operation to each of the four
        /// fields with a rect or scalar operand.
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
        #endregion Bitwise

        #region BoolAndStr

        /// <summary>
        /// The append and logical operators also go through DoOperation, so the result for each
        /// field depends on how USv.DoOperation handles these operation types on Int64 values.
        /// </summary>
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
        #endregion BoolAndStr
    }
}
