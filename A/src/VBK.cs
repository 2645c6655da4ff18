/*
 * Builds outgoing messages and holds state records whose work is done by delegates. The static
 * class VBK has one entry point that passes its three arguments to the delegate EMQ.Y. It also
 * nests private record classes whose methods each hand the record itself to a delegate held in a
 * static Y field of another type, so the records only carry the data those delegates read and
 * write. Most records keep a BZK reference, which groups a JKK, a QRK, a CL and UParameters, and
 * that is how their delegates reach the shared context. Each CL subclass below first stores keyed
 * entries in YFL.K(this), with key numbers from ZQK.Y, and then makes the same five calls FKJ,
 * AKJ, NKJ, QKJ and SKJ with values from ZQK.Y; QKJ gets the constructor's uint argument in every
 * class except ISK.
 */
using System;
using Sputnik.LBinary;
using Sputnik.LMath;
using Sputnik.LNbt;
using SputnikGame.LInventorySystem;

namespace A
{
    /// <summary>
    /// VBK has no static fields of its own, so any state shared between steps travels inside the
    /// record instances and their BZK links.
    /// </summary>
    public static class VBK
    {
        /// <summary>
        /// Nothing here checks a, b or c or catches exceptions, so null handling and failures are
        /// whatever EMQ.Y does with them.
        /// </summary>
        public static void Y(QRK a, CL b, BL c)
        {
            EMQ.Y.Invoke(a, b, c);
        }
        /// <summary>
        /// Context record reached by most other records through their BZK field. Its three methods
        /// pass this instance to three different delegates (KPH, MPH, JPH), so the step that runs
        /// depends on which method the caller picks.
        /// </summary>
        private sealed class BZK
        {
            internal void Y()
            {
                KPH.Y.Invoke(this);
            }

            internal void K()
            {
                MPH.Y.Invoke(this);
            }

            internal void J()
            {
                JPH.Y.Invoke(this);
            }
            /// <summary>
            /// All four fields are public and writable, so any delegate handed this record or a
            /// record that links to it can read or replace them.
            /// </summary>
            public JKK gvr;
            public QRK gvs;
            public CL gvt;
            public UParameters gvu;
        }
        /// <summary>
        /// Record of a UIK, a uint and the shared BZK; Y gives the whole record to LPH.Y.
        /// </summary>
        private sealed class SZK
        {
            internal void Y()
            {
                LPH.Y.Invoke(this);
            }
            public UIK gvv;
            public uint gvw;
            public BZK gvx;
        }
        private sealed class NZK
        {
            internal void Y()
            {
                TPH.Y.Invoke(this);
            }
            public uint gvy;
            public string gvz;
            public BZK gwa;
        }
        private sealed class WZK
        {
            internal void Y()
            {
                DPH.Y.Invoke(this);
            }
            public string gwb;
            public BZK gwc;
        }
        /// <summary>
        /// Record with a TJ, a string, two uints and the BZK context; RPH.Y receives it through Y.
        /// </summary>
        private sealed class IZK
        {
            internal void Y()
            {
                RPH.Y.Invoke(this);
            }
            public TJ gwd;
            public string gwe;
            public uint gwf;
            public uint K;
            public BZK gwg;
        }
        /// <summary>
        /// Y and K route the same record to two different delegates, CPH.Y and ZPH.Y, so the fields
        /// set before either call are visible to both.
        /// </summary>
        private sealed class AZK
        {
            internal void Y()
            {
                CPH.Y.Invoke(this);
            }

            internal void K()
            {
                ZPH.Y.Invoke(this);
            }
            public uint gwh;
            public DJ gwi;
            public uint gwj;
            public BZK gwk;
        }
        /// <summary>
        /// FZK is the parent record for QZK and HZK, which link to an FZK rather than to BZK
        /// directly; those two reach the shared context only through FZK.gwp.
        /// </summary>
        private sealed class FZK
        {
            internal void Y()
            {
                BPH.Y.Invoke(this);
            }
            public uint gwl;
            public DJ gwm;
            public string gwn;
            public byte[] gwo;
            public uint K;
            public BZK gwp;
        }
        /// <summary>
        /// Holds a string and the FZK it belongs to; SPH.Y gets the record through Y.
        /// </summary>
        private sealed class QZK
        {
            internal void Y()
            {
                SPH.Y.Invoke(this);
            }
            public string gwq;
            public FZK gwr;
        }

        private sealed class HZK
        {
            internal void Y()
            {
                NPH.Y.Invoke(this);
            }
            public string gws;
            public FZK gwt;
        }
        /// <summary>
        /// Two methods are both named Y: the string overload returns the bool from WPH.Y, and the
        /// parameterless one runs IPH.Y. C# picks between them by argument list, so a call with a
        /// string never reaches IPH. GZK and UZK link to an EZK and reach the context through its
        /// gwz field.
        /// </summary>
        private sealed class EZK
        {
            internal bool Y(string a)
            {
                return WPH.Y.Invoke(this, a);
            }

            internal void Y()
            {
                IPH.Y.Invoke(this);
            }
            public string gwu;
            public uint gwv;
            public DJ gww;
            public string K;
            public byte[] gwx;
            public uint gwy;
            public BZK gwz;
        }
        /// <summary>
        /// Pairs a System.Drawing.Bitmap with the EZK it belongs to; APH.Y gets the record.
        /// </summary>
        private sealed class GZK
        {
            internal void Y()
            {
                APH.Y.Invoke(this);
            }
            public System.Drawing.Bitmap gxa;
            public EZK gxb;
        }
        private sealed class UZK
        {
            internal void Y()
            {
                FPH.Y.Invoke(this);
            }
            public System.Drawing.Bitmap gxc;
            public EZK gxd;
        }

        /// <summary>
        /// Same split as EZK: Y(string) returns the bool from QPH.Y, and Y() runs HPH.Y on the same
        /// record.
        /// </summary>
        private sealed class PZK
        {
            internal bool Y(string a)
            {
                return QPH.Y.Invoke(this, a);
            }

            internal void Y()
            {
                HPH.Y.Invoke(this);
            }
            public string gxe;
            public uint gxf;
            public DJ gxg;
            public string K;
            public string J;
            public ulong gxh;
            public uint gxi;
            public BZK gxj;
        }
        private sealed class VZK
        {
            internal void Y()
            {
                EPH.Y.Invoke(this);
            }
            public uint gxk;
            public DJ gxl;
            public UItemStack gxm;
            public BZK gxn;
        }
        private sealed class OZK
        {
            internal void Y()
            {
                GPH.Y.Invoke(this);
            }
            public TJ gxo;
            public uint gxp;
            public BZK gxq;
        }
        private sealed class XZK
        {
            internal void Y()
            {
                UPH.Y.Invoke(this);
            }
            public TJ gxr;
            public KT gxs;
            public UParameters gxt;
            public BZK gxu;
        }
        private sealed class YBK
        {
            internal void Y()
            {
                PPH.Y.Invoke(this);
            }
            public DJ gxv;
            public uint gxw;
            public BZK gxx;
        }
        private sealed class KBK
        {
            internal void Y()
            {
                VPH.Y.Invoke(this);
            }
            public UIK gxy;
            public BZK gxz;
        }

        private sealed class MBK
        {
            internal void Y()
            {
                OPH.Y.Invoke(this);
            }
            public UIK gya;
            public BZK gyb;
        }

        /// <summary>
        /// JBK passes itself to XPH.Y from Y and to YVH.Y from K.
        /// </summary>
        private sealed class JBK
        {
            internal void Y()
            {
                XPH.Y.Invoke(this);
            }

            internal void K()
            {
                YVH.Y.Invoke(this);
            }
            public DJ gyc;
            public string gyd;
            public byte[] gye;
            public uint gyf;
            public string gyg;
            public BZK gyh;
        }
        /// <summary>
        /// Three entry points on one record: Y(string) returns the bool from KVH.Y, Y() runs MVH.Y
        /// and K() runs JVH.Y.
        /// </summary>
        private sealed class LBK
        {
            internal bool Y(string a)
            {
                return KVH.Y.Invoke(this, a);
            }

            internal void Y()
            {
                MVH.Y.Invoke(this);
            }

            internal void K()
            {
                JVH.Y.Invoke(this);
            }
            public string gyi;
            public DJ gyj;
            public string gyk;
            public byte[] gyl;
            public uint gym;
            public System.Drawing.Bitmap gyn;
            public BZK gyo;
        }
        private sealed class TBK
        {
            internal void Y()
            {
                LVH.Y.Invoke(this);
            }
            public DJ gyp;
            public UItemStack gyq;
            public BZK gyr;
        }

        private sealed class DBK
        {
            internal void Y()
            {
                TVH.Y.Invoke(this);
            }
            public DJ gys;
            public UGuid gyt;
            public uint gyu;
            public uint K;
            public BZK gyv;
        }

        private sealed class RBK
        {
            internal void Y()
            {
                DVH.Y.Invoke(this);
            }
            public UIK gyw;
            public BZK gyx;
        }
        private sealed class CBK
        {
            internal void Y()
            {
                RVH.Y.Invoke(this);
            }
            public NJ gyy;
            public BZK gyz;
        }

        private sealed class ZBK
        {
            internal void Y()
            {
                CVH.Y.Invoke(this);
            }
            public uint gza;
            public BZK gzb;
        }
        private sealed class BBK
        {
            internal void Y()
            {
                ZVH.Y.Invoke(this);
            }
            public byte[] gzc;
            public BZK gzd;
        }

        private sealed class SBK
        {
            internal void Y()
            {
                BVH.Y.Invoke(this);
            }
            public EJ gze;
            public BZK gzf;
        }

        private sealed class NBK
        {
            internal void Y()
            {
                SVH.Y.Invoke(this);
            }
            public uint gzg;
            public BZK gzh;
        }
        /// <summary>
        /// Carries an NbtTagCompound with two uints and the context; NVH.Y receives it.
        /// </summary>
        private sealed class WBK
        {
            internal void Y()
            {
                NVH.Y.Invoke(this);
            }
            public NbtTagCompound gzi;
            public uint gzj;
            public uint K;
            public BZK gzk;
        }
        private sealed class IBK
        {
            internal void Y()
            {
                WVH.Y.Invoke(this);
            }
            public uint gzl;
            public uint K;
            public BZK gzm;
        }
        private sealed class ABK
        {
            internal void Y()
            {
                IVH.Y.Invoke(this);
            }
            public uint gzn;
            public string gzo;
            public BZK gzp;
        }
        private sealed class FBK
        {
            internal void Y()
            {
                AVH.Y.Invoke(this);
            }
            public uint gzq;
            public uint K;
            public BZK gzr;
        }

        private sealed class QBK
        {
            internal void Y()
            {
                FVH.Y.Invoke(this);
            }
            public uint gzs;
            public NJ gzt;
            public BZK gzu;
        }
        /// <summary>
        /// Holds a ulong, a ZJ and a string with the context for QVH.Y.
        /// </summary>
        private sealed class HBK
        {
            internal void Y()
            {
                QVH.Y.Invoke(this);
            }
            public ulong gzv;
            public ZJ gzw;
            public string gzx;
            public BZK gzy;
        }
        private sealed class EBK
        {
            internal void Y()
            {
                HVH.Y.Invoke(this);
            }
            public uint gzz;
            public uint K;
            public BZK haa;
        }
        private sealed class GBK
        {
            internal void Y()
            {
                EVH.Y.Invoke(this);
            }
            public WK hab;
            public BZK hac;
        }

        private sealed class UBK
        {
            internal void Y()
            {
                GVH.Y.Invoke(this);
            }
            public UParameters had;
            public BZK hae;
        }

        /// <summary>
        /// Last record: a string plus the context, handed to UVH.Y.
        /// </summary>
        private sealed class PBK
        {
            internal void Y()
            {
                UVH.Y.Invoke(this);
            }
            public string haf;
            public BZK hag;
        }
    }
    /// <summary>
    /// No keyed entries: FKJ and AKJ get bytes, NKJ a ushort, QKJ gets b and SKJ a uint, and every
    /// fixed value comes from ZQK.Y.
    /// </summary>
    public sealed class OBK : CL
    {
        public OBK(JKK a, uint b)
        {
            FKJ.Y(this, (byte)ZQK.Y(125412));
            AKJ.Y(this, (byte)ZQK.Y(125416));
            NKJ.Y(this, (ushort)ZQK.Y(125420));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(125424));
        }
    }
    /// <summary>
    /// Same shape as OBK plus one string entry: c is passed through NR.T and the result is stored
    /// with RPM.
    /// </summary>
    public sealed class XBK : CL
    {
        public XBK(JKK a, uint b, string c)
        {
            RPM.Y(YFL.K(this), (ushort)ZQK.Y(125428), NR.T(c));
            FKJ.Y(this, (byte)ZQK.Y(125432));
            AKJ.Y(this, (byte)ZQK.Y(125436));
            NKJ.Y(this, (ushort)ZQK.Y(125440));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(125444));
        }
    }
    /// <summary>
    /// YSK has no keyed entries; it differs from OBK, NSK, HSK, ESK and VSK only in the ZQK.Y
    /// numbers it passes.
    /// </summary>
    public sealed class YSK : CL
    {
        public YSK(JKK a, uint b)
        {
            FKJ.Y(this, (byte)ZQK.Y(125448));
            AKJ.Y(this, (byte)ZQK.Y(125452));
            NKJ.Y(this, (ushort)ZQK.Y(125456));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(125460));
        }
    }
    /// <summary>
    /// Stores the single uint c with CPM before the common calls.
    /// </summary>
    public sealed class KSK : CL
    {
        public KSK(JKK a, uint b, uint c)
        {
            CPM.Y(YFL.K(this), (ushort)ZQK.Y(125464), c);
            FKJ.Y(this, (byte)ZQK.Y(125468));
            AKJ.Y(this, (byte)ZQK.Y(125472));
            NKJ.Y(this, (ushort)ZQK.Y(125476));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(125480));
        }
    }
    /// <summary>
    /// The entries depend on the optional arguments: c and d are always stored, e only when
    /// LHK.Y(e) is false, and g only when f is true.
    /// </summary>
    public sealed class MSK : CL
    {
        public MSK(JKK a, uint b, uint c, uint d, string e = null, bool f = false, uint g = 1800u)
        {
            CPM.Y(YFL.K(this), (ushort)ZQK.Y(125484), c);
            CPM.Y(YFL.K(this), (ushort)ZQK.Y(125488), d);
            // The default null for e is passed to LHK.Y like any other value, so that method alone
            // decides whether the e entry appears.
            if (!LHK.Y(e))
            {
                RPM.Y(YFL.K(this), (ushort)ZQK.Y(125492), e);
            }
            // g only counts when f is true: with f false, any g passed is ignored; with f true and
            // g omitted, the stored value is 1800.
            if (f)
            {
                CPM.Y(YFL.K(this), (ushort)ZQK.Y(125496), g);
            }
            FKJ.Y(this, (byte)ZQK.Y(125500));
            AKJ.Y(this, (byte)ZQK.Y(125504));
            NKJ.Y(this, (ushort)ZQK.Y(125508));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(125512));
        }
    }

    /// <summary>
    /// The layout depends on flags of the JKK. a.cts.C picks a full form (two colours and two
    /// image-or-number pairs) or a short form (a single uint), and a.crx decides whether m and n
    /// are added.
    /// </summary>
    public sealed class JSK : CL
    {
        public JSK(JKK a, uint b, string c, System.Drawing.Color d, System.Drawing.Color e, uint f = 0u, byte[] g = null, uint h = 0u, byte[] i = null, uint m = 0u, string n = "")
        {
            // In the short form a.ctl swaps h in for f. Example: with f = 5 and h = 9, cts.C false
            // and ctl true stores 9, and ctl false stores 5. With cts.C true, f stays 5 and both
            // values are written in their own slots.
            if (!a.cts.C)
            {
                if (a.ctl)
                {
                    f = h;
                }
            }
            RPM.Y(YFL.K(this), (ushort)ZQK.Y(125516), c);
            if (a.cts.C)
            {
                // Each colour is converted by CGM.Y, which takes it by ref, and stored as a uint;
                // d is written before e.
                CPM.Y(YFL.K(this), (ushort)ZQK.Y(125520), (uint)CGM.Y(ref d));
                CPM.Y(YFL.K(this), (ushort)ZQK.Y(125524), (uint)CGM.Y(ref e));
                // A non-empty g replaces f: a fixed ZQK.Y uint goes under one key and the bytes of
                // g under another, and f is not written. A null or zero-length g writes f instead.
                if (g != null && g.Length != 0)
                {
                    CPM.Y(YFL.K(this), (ushort)ZQK.Y(125528), (uint)ZQK.Y(125532));
                    BPM.Y(YFL.K(this), (ushort)ZQK.Y(125536), g);
                }
                else
                {
                    CPM.Y(YFL.K(this), (ushort)ZQK.Y(125540), f);
                }
                // The second pair follows the same rule with i and h: a non-empty i is written,
                // otherwise h.
                if (i != null && i.Length != 0)
                {
                    CPM.Y(YFL.K(this), (ushort)ZQK.Y(125544), (uint)ZQK.Y(125548));
                    BPM.Y(YFL.K(this), (ushort)ZQK.Y(125552), i);
                }
                else
                {
                    CPM.Y(YFL.K(this), (ushort)ZQK.Y(125556), h);
                }
            }
            else
            {
                CPM.Y(YFL.K(this), (ushort)ZQK.Y(125560), f);
            }
            // m and n are added only when a.crx is at least the ZQK.Y value; below that they are
            // left out even if passed.
            if (a.crx >= (uint)ZQK.Y(125564))
            {
                CPM.Y(YFL.K(this), (ushort)ZQK.Y(125568), m);
                RPM.Y(YFL.K(this), (ushort)ZQK.Y(125572), n);
            }
            FKJ.Y(this, (byte)ZQK.Y(125576));
            AKJ.Y(this, (byte)ZQK.Y(125580));
            NKJ.Y(this, (ushort)ZQK.Y(125584));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(125588));
        }
    }

    /// <summary>
    /// Stores elements of d, then c. Every element written uses the same key number, and an empty d
    /// leaves c as the only entry.
    /// </summary>
    public sealed class LSK : CL
    {
        public LSK(JKK a, uint b, uint c, uint[] d)
        {
            uint[] array = d;
            // Both the start index and the step come from ZQK.Y, so those values decide which
            // elements of d are written. A null d throws at array.Length before anything is
            // stored.
            for (int i = ZQK.Y(125592); i<array.Length; i += ZQK.Y(125600))
            {
                uint e = array[i];
                CPM.Y(YFL.K(this), (ushort)ZQK.Y(125596), e);
            }
            CPM.Y(YFL.K(this), (ushort)ZQK.Y(125604), c);
            FKJ.Y(this, (byte)ZQK.Y(125608));
            AKJ.Y(this, (byte)ZQK.Y(125612));
            NKJ.Y(this, (ushort)ZQK.Y(125616));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(125620));
        }
    }

    /// <summary>
    /// Stores uint c and then string d, each under its own key.
    /// </summary>
    public sealed class TSK : CL
    {
        public TSK(JKK a, uint b, uint c, string d)
        {
            CPM.Y(YFL.K(this), (ushort)ZQK.Y(125624), c);
            RPM.Y(YFL.K(this), (ushort)ZQK.Y(125628), d);
            FKJ.Y(this, (byte)ZQK.Y(125632));
            AKJ.Y(this, (byte)ZQK.Y(125636));
            NKJ.Y(this, (ushort)ZQK.Y(125640));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(125644));
        }
    }
    /// <summary>
    /// Same layout as KSK: one uint entry, then the common calls with its own ZQK.Y numbers.
    /// </summary>
    public sealed class DSK : CL
    {
        public DSK(JKK a, uint b, uint c)
        {
            CPM.Y(YFL.K(this), (ushort)ZQK.Y(125648), c);
            FKJ.Y(this, (byte)ZQK.Y(125652));
            AKJ.Y(this, (byte)ZQK.Y(125656));
            NKJ.Y(this, (ushort)ZQK.Y(125660));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(125664));
        }
    }
    /// <summary>
    /// Identical in shape to DSK; only the ZQK.Y numbers differ.
    /// </summary>
    public sealed class RSK : CL
    {
        public RSK(JKK a, uint b, uint c)
        {
            CPM.Y(YFL.K(this), (ushort)ZQK.Y(125668), c);
            FKJ.Y(this, (byte)ZQK.Y(125672));
            AKJ.Y(this, (byte)ZQK.Y(125676));
            NKJ.Y(this, (ushort)ZQK.Y(125680));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(125684));
        }
    }
    /// <summary>
    /// Identical in shape to DSK and RSK.
    /// </summary>
    public sealed class CSK : CL
    {
        public CSK(JKK a, uint b, uint c)
        {
            CPM.Y(YFL.K(this), (ushort)ZQK.Y(125688), c);
            FKJ.Y(this, (byte)ZQK.Y(125692));
            AKJ.Y(this, (byte)ZQK.Y(125696));
            NKJ.Y(this, (ushort)ZQK.Y(125700));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(125704));
        }
    }
    /// <summary>
    /// Like LSK without the trailing uint: the elements of c picked by the ZQK.Y start and step are
    /// each stored under one repeated key.
    /// </summary>
    public sealed class ZSK : CL
    {
        public ZSK(JKK a, uint b, uint[] c)
        {
            uint[] array = c;
            for (int i = ZQK.Y(125708); i<array.Length; i += ZQK.Y(125716))
            {
                uint d = array[i];
                CPM.Y(YFL.K(this), (ushort)ZQK.Y(125712), d);
            }
            FKJ.Y(this, (byte)ZQK.Y(125720));
            AKJ.Y(this, (byte)ZQK.Y(125724));
            NKJ.Y(this, (ushort)ZQK.Y(125728));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(125732));
        }
    }
    /// <summary>
    /// Close to JSK but without the a.ctl swap and the a.crx check. In the short form only f is
    /// written, and m is always added after the branch. Example: with cts.C false, f = 5 and h = 9,
    /// the entries are c, 5 and m, and h is dropped.
    /// </summary>
    public sealed class BSK : CL
    {
        public BSK(JKK a, uint b, string c, System.Drawing.Color d, System.Drawing.Color e, uint f = 0u, byte[] g = null, uint h = 0u, byte[] i = null, uint m = 0u)
        {
            RPM.Y(YFL.K(this), (ushort)ZQK.Y(125736), c);
            if (a.cts.C)
            {
                CPM.Y(YFL.K(this), (ushort)ZQK.Y(125740), (uint)CGM.Y(ref d));
                CPM.Y(YFL.K(this), (ushort)ZQK.Y(125744), (uint)CGM.Y(ref e));
                // As in JSK, a non-empty g or i replaces f or h with a fixed ZQK.Y marker plus the
                // bytes.
                if (g != null && g.Length != 0)
                {
                    CPM.Y(YFL.K(this), (ushort)ZQK.Y(125748), (uint)ZQK.Y(125752));
                    BPM.Y(YFL.K(this), (ushort)ZQK.Y(125756), g);
                }
                else
                {
                    CPM.Y(YFL.K(this), (ushort)ZQK.Y(125760), f);
                }
                if (i != null && i.Length != 0)
                {
                    CPM.Y(YFL.K(this), (ushort)ZQK.Y(125764), (uint)ZQK.Y(125768));
                    BPM.Y(YFL.K(this), (ushort)ZQK.Y(125772), i);
                }
                else
                {
                    CPM.Y(YFL.K(this), (ushort)ZQK.Y(125776), h);
                }
            }
            else
            {
                CPM.Y(YFL.K(this), (ushort)ZQK.Y(125780), f);
            }
            CPM.Y(YFL.K(this), (ushort)ZQK.Y(125784), m);
            FKJ.Y(this, (byte)ZQK.Y(125788));
            AKJ.Y(this, (byte)ZQK.Y(125792));
            NKJ.Y(this, (ushort)ZQK.Y(125796));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(125800));
        }
    }
    /// <summary>
    /// Mixes caller values with values read at construction time. c and possibly d are written with
    /// FQL rather than RPM, e is stored as a uint, and two more entries come from UAJ.Y(CE.bdz) and
    /// a.Y.
    /// </summary>
    public sealed class SSK : CL
    {
        public SSK(JKK a, uint b, string c, string d, uint e)
        {
            FQL.Y(YFL.K(this), (ushort)ZQK.Y(125804), c);
            // d is added only when ERM.Y(d) is above a ZQK.Y threshold; otherwise it is left out.
            if (ERM.Y(d) > ZQK.Y(125808))
            {
                FQL.Y(YFL.K(this), (ushort)ZQK.Y(125812), d);
            }
            CPM.Y(YFL.K(this), (ushort)ZQK.Y(125816), e);
            BPM.Y(YFL.K(this), (ushort)ZQK.Y(125820), UAJ.Y(CE.bdz));
            RPM.Y(YFL.K(this), (ushort)ZQK.Y(125824), a.Y);
            FKJ.Y(this, (byte)ZQK.Y(125828));
            AKJ.Y(this, (byte)ZQK.Y(125832));
            NKJ.Y(this, (ushort)ZQK.Y(125836));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(125840));
        }
    }

    public sealed class NSK : CL
    {
        public NSK(JKK a, uint b)
        {
            FKJ.Y(this, (byte)ZQK.Y(125844));
            AKJ.Y(this, (byte)ZQK.Y(125848));
            NKJ.Y(this, (ushort)ZQK.Y(125852));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(125856));
        }
    }
    /// <summary>
    /// The single byte entry is c.nuf() passed through TGM.Y. If either call throws, the
    /// constructor stops before the common calls run.
    /// </summary>
    public sealed class WSK : CL
    {
        public WSK(JKK a, uint b, EJ c)
        {
            byte[] d = TGM.Y(c.nuf());
            BPM.Y(YFL.K(this), (ushort)ZQK.Y(125860), d);
            FKJ.Y(this, (byte)ZQK.Y(125864));
            AKJ.Y(this, (byte)ZQK.Y(125868));
            NKJ.Y(this, (ushort)ZQK.Y(125872));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(125876));
        }
    }
    /// <summary>
    /// ISK takes no uint argument: QKJ gets a.csl.nta() instead, so that value comes from the JKK
    /// when the message is built. The only entry is the string b.
    /// </summary>
    public sealed class ISK : CL
    {
        public ISK(JKK a, string b)
        {
            RPM.Y(YFL.K(this), (ushort)ZQK.Y(125880), b);
            FKJ.Y(this, (byte)ZQK.Y(125884));
            AKJ.Y(this, (byte)ZQK.Y(125888));
            NKJ.Y(this, (ushort)ZQK.Y(125892));
            QKJ.Y(this, a.csl.nta());
            SKJ.Y(this, (uint)ZQK.Y(125896));
        }
    }

    /// <summary>
    /// The strings c, e, f and then the uint d are all written unconditionally, so omitted e and f
    /// are still stored as empty strings and d as 0.
    /// </summary>
    public sealed class ASK : CL
    {
        public ASK(JKK a, uint b, string c, uint d = 0u, string e = "", string f = "")
        {
            RPM.Y(YFL.K(this), (ushort)ZQK.Y(125900), c);
            RPM.Y(YFL.K(this), (ushort)ZQK.Y(125904), e);
            RPM.Y(YFL.K(this), (ushort)ZQK.Y(125908), f);
            CPM.Y(YFL.K(this), (ushort)ZQK.Y(125912), d);
            FKJ.Y(this, (byte)ZQK.Y(125916));
            AKJ.Y(this, (byte)ZQK.Y(125920));
            NKJ.Y(this, (ushort)ZQK.Y(125924));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(125928));
        }
    }
    /// <summary>
    /// Each nint selected by the ZQK.Y start and step is passed by ref to EFL.Y, and the result is
    /// stored with FDJ under one repeated key.
    /// </summary>
    public sealed class FSK : CL
    {
        public FSK(JKK a, uint b, nint[] c)
        {
            nint[] array = c;
            for (int i = ZQK.Y(125932); i<array.Length; i += ZQK.Y(125940))
            {
                nint d = array[i];
                FDJ.Y(YFL.K(this), (ushort)ZQK.Y(125936), EFL.Y(ref d));
            }
            FKJ.Y(this, (byte)ZQK.Y(125944));
            AKJ.Y(this, (byte)ZQK.Y(125948));
            NKJ.Y(this, (ushort)ZQK.Y(125952));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(125956));
        }
    }
    /// <summary>
    /// Same steps as FSK with its own ZQK.Y numbers.
    /// </summary>
    public sealed class QSK : CL
    {
        public QSK(JKK a, uint b, nint[] c)
        {
            nint[] array = c;
            for (int i = ZQK.Y(125960); i<array.Length; i += ZQK.Y(125968))
            {
                nint d = array[i];
                FDJ.Y(YFL.K(this), (ushort)ZQK.Y(125964), EFL.Y(ref d));
            }
            FKJ.Y(this, (byte)ZQK.Y(125972));
            AKJ.Y(this, (byte)ZQK.Y(125976));
            NKJ.Y(this, (ushort)ZQK.Y(125980));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(125984));
        }
    }
    public sealed class HSK : CL
    {
        public HSK(JKK a, uint b)
        {
            FKJ.Y(this, (byte)ZQK.Y(125988));
            AKJ.Y(this, (byte)ZQK.Y(125992));
            NKJ.Y(this, (ushort)ZQK.Y(125996));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(126000));
        }
    }
    public sealed class ESK : CL
    {
        public ESK(JKK a, uint b)
        {
            FKJ.Y(this, (byte)ZQK.Y(126004));
            AKJ.Y(this, (byte)ZQK.Y(126008));
            NKJ.Y(this, (ushort)ZQK.Y(126012));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(126016));
        }
    }
    /// <summary>
    /// Stores d, the bytes from c.K(a.cts.Y), then f, g and e. Converting c needs a.cts, so a must
    /// carry that state before construction, and c must be non-null.
    /// </summary>
    public sealed class GSK : CL
    {
        public GSK(JKK a, uint b, ZJ c, string d, uint e = 0u, string f = "", string g = "")
        {
            RPM.Y(YFL.K(this), (ushort)ZQK.Y(126020), d);
            BPM.Y(YFL.K(this), (ushort)ZQK.Y(126024), c.K(a.cts.Y));
            RPM.Y(YFL.K(this), (ushort)ZQK.Y(126028), f);
            RPM.Y(YFL.K(this), (ushort)ZQK.Y(126032), g);
            CPM.Y(YFL.K(this), (ushort)ZQK.Y(126036), e);
            FKJ.Y(this, (byte)ZQK.Y(126040));
            AKJ.Y(this, (byte)ZQK.Y(126044));
            NKJ.Y(this, (ushort)ZQK.Y(126048));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(126052));
        }
    }
    /// <summary>
    /// Stores string d, then c and e, each converted by K(a.cts.Y); PSK and OSK have the same
    /// layout and differ only in their ZQK.Y numbers.
    /// </summary>
    public sealed class USK : CL
    {
        public USK(JKK a, uint b, ZJ c, string d, ZJ e)
        {
            RPM.Y(YFL.K(this), (ushort)ZQK.Y(126056), d);
            BPM.Y(YFL.K(this), (ushort)ZQK.Y(126060), c.K(a.cts.Y));
            BPM.Y(YFL.K(this), (ushort)ZQK.Y(126064), e.K(a.cts.Y));
            FKJ.Y(this, (byte)ZQK.Y(126068));
            AKJ.Y(this, (byte)ZQK.Y(126072));
            NKJ.Y(this, (ushort)ZQK.Y(126076));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(126080));
        }
    }
    /// <summary>
    /// Same layout as USK.
    /// </summary>
    public sealed class PSK : CL
    {
        public PSK(JKK a, uint b, ZJ c, string d, ZJ e)
        {
            RPM.Y(YFL.K(this), (ushort)ZQK.Y(126084), d);
            BPM.Y(YFL.K(this), (ushort)ZQK.Y(126088), c.K(a.cts.Y));
            BPM.Y(YFL.K(this), (ushort)ZQK.Y(126092), e.K(a.cts.Y));
            FKJ.Y(this, (byte)ZQK.Y(126096));
            AKJ.Y(this, (byte)ZQK.Y(126100));
            NKJ.Y(this, (ushort)ZQK.Y(126104));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(126108));
        }
    }
    /// <summary>
    /// VSK has no keyed entries, only the five common calls.
    /// </summary>
    public sealed class VSK : CL
    {
        public VSK(JKK a, uint b)
        {
            FKJ.Y(this, (byte)ZQK.Y(126112));
            AKJ.Y(this, (byte)ZQK.Y(126116));
            NKJ.Y(this, (ushort)ZQK.Y(126120));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(126124));
        }
    }
    /// <summary>
    /// Same layout as USK and PSK.
    /// </summary>
    public sealed class OSK : CL
    {
        public OSK(JKK a, uint b, ZJ c, string d, ZJ e)
        {
            RPM.Y(YFL.K(this), (ushort)ZQK.Y(126128), d);
            BPM.Y(YFL.K(this), (ushort)ZQK.Y(126132), c.K(a.cts.Y));
            BPM.Y(YFL.K(this), (ushort)ZQK.Y(126136), e.K(a.cts.Y));
            FKJ.Y(this, (byte)ZQK.Y(126140));
            AKJ.Y(this, (byte)ZQK.Y(126144));
            NKJ.Y(this, (ushort)ZQK.Y(126148));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(126152));
        }
    }
    /// <summary>
    /// Only c is required; each optional argument adds an entry only when given, so the message
    /// holds between one and four entries.
    /// </summary>
    public sealed class XSK : CL
    {
        public XSK(JKK a, uint b, string c, ZJ d = null, string e = null, string f = null)
        {
            RPM.Y(YFL.K(this), (ushort)ZQK.Y(126156), c);
            // The bytes from d.K(a.cts.Y) are stored only when ZJ.L(d, null) holds and d.K is
            // false; both checks must pass.
            if (ZJ.L(d, null))
            {
                if (!d.K)
                {
                    BPM.Y(YFL.K(this), (ushort)ZQK.Y(126160), d.K(a.cts.Y));
                }
            }
            // Only null leaves e out; an empty string is still written as an entry, and the same
            // holds for f below.
            if (e != null)
            {
                RPM.Y(YFL.K(this), (ushort)ZQK.Y(126164), e);
            }
            if (f != null)
            {
                RPM.Y(YFL.K(this), (ushort)ZQK.Y(126168), f);
            }
            FKJ.Y(this, (byte)ZQK.Y(126172));
            AKJ.Y(this, (byte)ZQK.Y(126176));
            NKJ.Y(this, (ushort)ZQK.Y(126180));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(126184));
        }
    }
    /// <summary>
    /// Stores d and, unless c.K is true, the bytes from c.K(a.cts.Y). c is read with no ZJ.L check
    /// first, so it must be non-null.
    /// </summary>
    public sealed class YNK : CL
    {
        public YNK(JKK a, uint b, ZJ c, string d)
        {
            RPM.Y(YFL.K(this), (ushort)ZQK.Y(126188), d);
            if (!c.K)
            {
                BPM.Y(YFL.K(this), (ushort)ZQK.Y(126192), c.K(a.cts.Y));
            }
            FKJ.Y(this, (byte)ZQK.Y(126196));
            AKJ.Y(this, (byte)ZQK.Y(126200));
            NKJ.Y(this, (ushort)ZQK.Y(126204));
            QKJ.Y(this, b);
            SKJ.Y(this, (uint)ZQK.Y(126208));
        }
    }
}
