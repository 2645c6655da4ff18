using Binarymission.BinaryPowerTabStrip;
using PitbullPro;
using Sputnik;
using Sputnik.LGenerics;
using Sputnik.LNbt;
using SputnikWin;
using SputnikWin.LFeatures.LControls.LSWbbScript;
using SputnikWin.LFeatures.LControls.LLblRichTextBox;
using SputnikWin.LFeatures.LControls.LSciTextBox;
using SputnikWin.LFeatures.LControls.LTreeView;
using SputnikWin.LFeatures.LControls.LIntelliPad.ScriptEditorControl;
using SputnikGame;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace A
{
    public sealed partial class TTK : System.Windows.Forms.Form, System.Windows.Forms.IMessageFilter
    {
        private TTK.KTK drm;
        public FFK drn;
        private readonly Sputnik.LWrappers.UPrefs drp;
        private System.Windows.Forms.TabControl drq;
        private Sputnik.LGenerics.USafeDictionary<string, System.Windows.Forms.TabPage> drr;
        private Sputnik.LGenerics.UArrayManager<System.Drawing.Image> drs;
        private bool drt;
        private string dru;
        private string drv;
        private JKK drw;
        private readonly Sputnik.LGenerics.UArrayManager<System.ValueTuple<string, TTK.PLK>> drx;
        private System.ComponentModel.IContainer dry;
        private System.Windows.Forms.Timer drz;
        private System.Windows.Forms.ErrorProvider dsa;
        private System.Windows.Forms.ToolStrip dsb;
        private System.Windows.Forms.ToolStripLabel dsc;
        private System.Windows.Forms.ToolStripComboBox dsd;
        private System.Windows.Forms.ToolStripButton dse;
        private System.Windows.Forms.ToolStripButton dsf;
        private System.Windows.Forms.ToolStripButton dsg;
        private System.Windows.Forms.ToolStripSeparator dsh;
        private System.Windows.Forms.ToolStripLabel dsi;
        private System.Windows.Forms.ToolStripButton dsj;
        private System.Windows.Forms.ToolStripSeparator dsk;
        private System.Windows.Forms.ToolStripSeparator dsl;
        private System.Windows.Forms.ToolStripButton dsm;
        private System.Windows.Forms.ToolStripButton dsn;
        private System.Windows.Forms.ToolStripButton dso;
        private System.Windows.Forms.ToolStripButton dsp;
        private System.Windows.Forms.ToolStripSeparator dsq;
        private System.Windows.Forms.ToolStripSeparator dsr;
        private System.Windows.Forms.SplitContainer dss;
        private System.Windows.Forms.ImageList dsu;
        private System.Windows.Forms.ContextMenuStrip dsv;
        private System.Windows.Forms.ToolStripSeparator dsw;
        private System.Windows.Forms.ToolStripMenuItem dsx;
        private System.Windows.Forms.ToolStrip dsy;
        private System.Windows.Forms.ToolStripButton dsz;
        private System.Windows.Forms.ToolStripMenuItem dta;
        private System.Windows.Forms.ToolStripMenuItem dtb;
        private System.Windows.Forms.ToolStripButton dtc;
        private System.Windows.Forms.ToolStripButton dtd;
        private System.Windows.Forms.ToolStripMenuItem dte;
        private System.Windows.Forms.ToolStripSeparator dtf;
        private System.Windows.Forms.ToolStripMenuItem dtg;
        private System.Windows.Forms.ToolStripMenuItem dth;
        private System.Windows.Forms.ToolStripSeparator dti;
        private System.Windows.Forms.ToolStripButton dtj;
        private System.Windows.Forms.ToolStripButton dtk;
        private System.Windows.Forms.ToolStripSeparator dtl;
        private System.Windows.Forms.ToolStripSeparator dtm;
        private System.Windows.Forms.ToolStripMenuItem dtn;
        private System.Windows.Forms.ToolStripMenuItem dto;
        private System.Windows.Forms.ToolStripMenuItem dtp;
        private System.Windows.Forms.ToolStripSeparator dtq;
        public TTK()
        {
            this.F();
            if (NR.K((Control)this))
            {
                return;
            }
            YBM.Y(dst, new WTreeViewCtrl.ModifiedHandler(this.Y));
            XZM.Y(dst, TTK.ch.gjo ?? (TTK.ch.gjo = new WTreeViewCtrl.NewNodeHandler(TTK.ch.gjn.Y)));
            OZM.Y(dst, TTK.ch.gjp ?? (TTK.ch.gjp = new WTreeViewCtrl.NewNodeIdHandler(TTK.ch.gjn.Y)));
            DAT.Y(this);
            TZM.Y(DZM.Y(dsu), ONM.Y());
            TZM.Y(DZM.Y(dsu), ZSJ.Y());
            TZM.Y(DZM.Y(dsu), XGD.Y());
            drp = NR.nxu(CQK.Y(421573));
            VZM.Y(dst, (TreeViewDrawMode)ZQK.Y(108440));
            PZM.Y(dst, new DrawTreeNodeEventHandler(this.Y));
            drx = new UArrayManager<(string, TTK.PLK)>(Array.Empty<(string, TTK.PLK)>());
        }
        public static UArrayManager<TTK> drl = YUD.Y(Array.Empty<TTK>());
        public delegate void KTK(object sender, TTK.YTK e);
        public TTK.KTK Validator
        {
            get => APA.Y.Invoke(this);
            set => FPA.Y.Invoke(this, value);
        }
        public bool PreFilterMessage(ref Message m) => QPA.Y.Invoke(this, ref m);
        private void Y(object a, EventArgs b) => HPA.Y.Invoke(this, a, b);
        private void Y(object a, FormClosingEventArgs b) => EPA.Y.Invoke(this, a, b);
        private void Y() => GPA.Y.Invoke(this);
        private Sputnik.LNbt.NbtTagCompound olr() => UPA.Y.Invoke(this);
        private void K() => PPA.Y.Invoke(this);
        private void J() => VPA.Y.Invoke(this);
        public void L() => OPA.Y.Invoke(this);
        public void T() => XPA.Y.Invoke(this);
        public void D() => YVA.Y.Invoke(this);
        public void Y(string a) => KVA.Y.Invoke(this, a);
        public void K(string a) => MVA.Y.Invoke(this, a);
        public TabPage ols(string a) => JVA.Y.Invoke(this, a);
        public void J(string a) => LVA.Y.Invoke(this, a);
        public void L(string a) => TVA.Y.Invoke(this, a);
        public void C() => DVA.Y.Invoke(this);
        public void T(string a) => RVA.Y.Invoke(this, a);
        public void Z() => CVA.Y.Invoke(this);
        public void B() => ZVA.Y.Invoke(this);
        public void Y(string a, bool b) => BVA.Y.Invoke(this, a, b);
        public void N() => SVA.Y.Invoke(this);
        private void Y(TabPage a, string b = "") => NVA.Y.Invoke(this, a, b);
        public static TTK.XLK Y(TTK.KTK a, int b, int c, JKK d, bool e = false) => WVA.Y.Invoke(a, b, c, d, e);
        private void K(object a, EventArgs b) => IVA.Y.Invoke(this, a, b);
        private int olt(string a) => AVA.Y.Invoke(this, a);
        private static void J(object a, EventArgs b) => FVA.Y.Invoke(a, b);
        private void L(object a, EventArgs b) => QVA.Y.Invoke(this, a, b);
        private void T(object a, EventArgs b) => HVA.Y.Invoke(this, a, b);
        private void D(object a, EventArgs b) => EVA.Y.Invoke(this, a, b);
        private void C(object a, EventArgs b) => GVA.Y.Invoke(this, a, b);
        private void Z(object a, EventArgs b) => UVA.Y.Invoke(this, a, b);
        private void B(object a, EventArgs b) => PVA.Y.Invoke(this, a, b);
        private void N(object a, EventArgs b) => VVA.Y.Invoke(this, a, b);
        private void W(object a, EventArgs b) => OVA.Y.Invoke(this, a, b);
        private void I(object a, EventArgs b) => XVA.Y.Invoke(this, a, b);
        private void A(object a, EventArgs b) => YOA.Y.Invoke(this, a, b);
        private void F(object a, EventArgs b) => KOA.Y.Invoke(this, a, b);
        private void Q(object a, EventArgs b) => MOA.Y.Invoke(this, a, b);
        private void H(object a, EventArgs b) => JOA.Y.Invoke(this, a, b);
        private void E(object a, EventArgs b) => LOA.Y.Invoke(this, a, b);
        private void G(object a, EventArgs b) => TOA.Y.Invoke(this, a, b);
        private void Y(object a, CancelEventArgs b) => DOA.Y.Invoke(this, a, b);
        private void U(object a, EventArgs b) => ROA.Y.Invoke(this, a, b);
        private void Y(object a, NodeLabelEditEventArgs b) => COA.Y.Invoke(this, a, b);
        private void V(object a, EventArgs b) => ZOA.Y.Invoke(this, a, b);
        private void Y(object a, DragEventArgs b) => BOA.Y.Invoke(this, a, b);
        private void Y(object a, KeyEventArgs b) => SOA.Y.Invoke(this, a, b);
        private void Y(TTK.VLK a, string b) => NOA.Y.Invoke(this, a, b);
        private void Y(object a, DrawTreeNodeEventArgs b) => WOA.Y.Invoke(this, a, b);
        private void W() => IOA.Y.Invoke(this);
        private void I() => AOA.Y.Invoke(this);
        private void A() => FOA.Y.Invoke(this);
        protected override void Dispose(bool disposing) => QOA.Y.Invoke(this, disposing);
        private void F() => HOA.Y.Invoke(this);
        private void Y(object a) => EOA.Y.Invoke(this, a);
        public sealed class OLK
        {
            public FFK Y;
            public TabControl gje;
            public FE gjf;
            public TabPage gjg;
            public VE gjh;
            public int gji;
            public int K;
            public int J;
            public OLK(FFK a, TabControl b, FE c, TabPage d)
            {
                Y = a;
                gje = b;
                gjf = c;
                gjg = d;
                gjh = null;
                gji = ZQK.Y(134728);
            }
        }
        public sealed class XLK
        {
            public bool Y;
            public FFK gjk;
            public string gjl;
        }
        public enum PLK : uint
        {
            Y, K, J, L, T
        }
        public sealed class YTK : EventArgs
        {
            public string Y;
            public string K;
            public bool gjm;
        }
        [Serializable]
        internal sealed partial class ch
        {
            public static readonly TTK.ch gjn = UAR.Y();
            public static Func<string, bool> gjq;
            public static Func<string, bool> gjs;
            public static Func<string, string, string> gjt;
            public static Func<NJ, uint> gju;
            public static Func<NJ, uint> gjv;
            public static Comparison<TreeNode> gjw;
            internal HTreeNode Y(object a, WTreeViewCtrl b, TreeNode c) => YIH.Y.Invoke(this, a, b, c);
            internal HTreeNode Y(object a, WTreeViewCtrl b, TreeNode c, uint d) => KIH.Y.Invoke(this, a, b, c, d);
            internal bool Y(string a) => MIH.Y.Invoke(this, a);
            internal bool Y(TTK.VLK a) => JIH.Y.Invoke(this, a);
            internal bool K(string a) => LIH.Y.Invoke(this, a);
            internal string Y(string a, string b) => TIH.Y.Invoke(this, a, b);
            internal uint Y(NJ a) => DIH.Y.Invoke(this, a);
            internal uint K(NJ a) => RIH.Y.Invoke(this, a);
            internal int Y(TreeNode a, TreeNode b) => CIH.Y.Invoke(this, a, b);
        }
        private sealed class MTK
        {
            public MTK()
            {
            }
            internal bool Y((string, TTK.PLK) a) => ZIH.Y.Invoke(this, a);
        }
        private sealed class JTK
        {
            public TTK gjy;
            public QFK gjz;
            public JTK()
            {
            }
            internal bool Y(NJ[] a) => BIH.Y.Invoke(this, a);
            internal void ork(NJ[] a) => SIH.Y.Invoke(this, a);
        }
        private sealed class LTK
        {
            public TTK gka;
            public ZFK gkb;
            public LTK()
            {
            }
            internal bool Y(NJ[] a) => NIH.Y.Invoke(this, a);
            internal void orl(NJ[] a) => WIH.Y.Invoke(this, a);
        }
    }
}
