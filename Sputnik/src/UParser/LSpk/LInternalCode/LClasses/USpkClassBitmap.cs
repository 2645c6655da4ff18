/*
 * Backs a script class named "Bitmap" whose instances keep a System.Drawing.Bitmap in their local
 * variable "@bitmap", read by GetBitmap and written by SetBitmap. The constructor loads the image
 * from the first argument's string form. If that fails, it stores null and raises an ObjectNull
 * error through the stack's handler. The size, emptiness and string methods treat a null slot as
 * an empty bitmap instead of failing, and the destructor disposes the stored image.
 */
using LumenWorks.Framework.IO.Csv;
using Sputnik.UParser.LSpk;
using System.Data.SQLite;
using Point = System.Drawing.Point;
using System.Drawing;
using System;
using System.Collections.Generic;
using Sputnik.LEngine;
using Sputnik.LExtensions;
using Sputnik.UParser.LSpk.LInternalCode.LClasses;

namespace Sputnik.UParser.LSpk.LInternalCode.LClasses {
    public class USpkClassBitmap : USpkClass {
        public USpkClassBitmap()
            : base(new USpkIdentifier("Bitmap")) {
            USpkClassUtils.AddFuncs(this, null);
        }

        public USv GetVar(USpkClassInstance cls) {
            var v = cls.GetLocalVar("@bitmap");
            return v;
        }


        public Bitmap GetBitmap(USpkClassInstance cls) {
            return cls.GetLocalVar("@bitmap").GetObject<Bitmap>();
        }

        public void SetBitmap(USpkClassInstance cls, Bitmap x) {
            cls.SetLocalVar("@bitmap", new USv(new UOv(x)));
        }


        public USpkClassInstance GetCls(USv sv) {
            var o = sv.GetObject<USpkClassInstance>();
            if (o == null || !o.IsClass()) {
                return null;
            }
            // Only instances whose class name equals "bitmap" are accepted; a null object, a
            // non-class object or any other class gives null.
            if (o.GetClassName() == "bitmap") {
                return o;
            }
            return null;
        }

        public USpkClassInstance NewCls(USpkClassInstance cls) {
            // The using declaration disposes this temporary stack when the method returns, after
            // NewClass has built the instance from the same template as cls.
            using var stack = cls.Stack.Spk.NewStack();
            var o = cls.Stack.Spk.NewClass(cls.Template, stack, null, true);
            if (o is USpkClassInstance r && r.IsClass()) {
                return r;
            }
            return null;
        }

        public bool IsValid(USv value) {
            return GetCls(value) != null;
        }

        public USv __Construct(USpkClassInstance cls, params USv[] args) {
            USv v = args.Index(0);
            Bitmap bmp = null;
            // Any exception from the Bitmap constructor is caught, so an unreadable source leaves
            // the slot set to null instead of letting the exception escape.
            try {
                bmp = new Bitmap(v.ToString());
                SetBitmap(cls, bmp);
            } catch {
                SetBitmap(cls, null);
            }
            if (bmp != null) {
                return new USv();
            }
            // The return variable is reset before the error is raised, so the failed construction
            // leaves no stale result behind.
            var stack = cls.GetStack();
            stack.ResetRetVar();
            stack.Handler.ThrowException(UError.ObjectNull, $"new Bitmap() could not create a bitmap from the input given");
            return new USv();
        }

        public USv __Destruct(USpkClassInstance cls, params USv[] args) {
            var bmp = GetBitmap(cls);
            // The null-conditional call lets an instance whose construction failed be destroyed
            // without throwing.
            bmp?.Dispose();
            return new USv();
        }

        public USv IsEmpty(USpkClassInstance cls, params USv[] args) {
            // Empty means no bitmap was loaded (the constructor failed).
            return new USv(GetBitmap(cls) == null);
        }

        public USv GetWidth(USpkClassInstance cls, params USv[] args) {
            var bmp = GetBitmap(cls);
            // An empty instance reports a width of 0; the same rule gives a height of 0 below.
            return new USv((long)(bmp?.Width ?? 0));
        }

        public USv GetHeight(USpkClassInstance cls, params USv[] args) {
            var bmp = GetBitmap(cls);
            return new USv((long)(bmp?.Height ?? 0));
        }

        public USv __ToString(USpkClassInstance cls, params USv[] args) {
            var bmp = GetBitmap(cls);
            if (bmp == null) {
                return new USv("{Broken Bitmap}");
            }
            var bmpWidth = bmp.Width;
            var bmpHeight = bmp.Height;
            return new USv("{Bitmap;W=%lld, H=%lld}", bmpWidth, bmpHeight);
        }
    }
}
