using PitbullPro;
using Sputnik;
using SputnikGame;
using SputnikWin;
using SputnikWin.LFeatures.LControls.LLblRichTextBox;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace A
{
    public sealed class HLK : System.Windows.Forms.Form
    {
        private JKK doo;
        private readonly ALK dop;
        private FD doq;
        private readonly uint dor;
        private System.ComponentModel.IContainer dos;
        private System.Windows.Forms.PictureBox dot;
        private System.Windows.Forms.PictureBox dou;
        private System.Windows.Forms.PictureBox dov;
        private System.Windows.Forms.PictureBox dow;
        private System.Windows.Forms.Label dox;
        private System.Windows.Forms.Label doy;
        private System.Windows.Forms.Label doz;
        private System.Windows.Forms.Label dpa;
        private System.Windows.Forms.Label dpb;
        private System.Windows.Forms.Label dpc;
        private System.Windows.Forms.Label dpd;
        private System.Windows.Forms.Label dpe;
        private System.Windows.Forms.Label dpf;
        private System.Windows.Forms.Label dpg;
        private System.Windows.Forms.ToolStrip dph;
        private System.Windows.Forms.ToolStripButton dpi;
        private System.Windows.Forms.ToolStripButton dpj;
        private KJ dpk;
        private System.Windows.Forms.GroupBox dpl;
        private System.Windows.Forms.Label dpm;
        private System.Windows.Forms.Label dpn;
        private System.Windows.Forms.Button dpo;
        private System.Windows.Forms.ToolStripButton dpp;
        private System.Windows.Forms.Button dpq;
        private System.Windows.Forms.ToolStripButton dpr;
        public UK dps;
        public HLK(ALK a, FD b)
        {
            this.K();
            if (NR.K((Control)this))
            {
                return;
            }
            KBM.Y(dps);
            doo = null;
            dop = a;
            doq = b;
            dor = b.abn;
            dps.Y();
            dps.K(doq.get_Y() ? b.Y(ZQK.Y(105624) != 0) : "", Array.Empty<object>());
        }
        private void Y(object a, EventArgs b) => JGA.Y.Invoke(this, a, b);
        private void Y(object a, FormClosingEventArgs b) => LGA.Y.Invoke(this, a, b);
        public void Y(JKK a) => TGA.Y.Invoke(this, a);
        public void Y(FD a) => DGA.Y.Invoke(this, a);
        private void Y() => RGA.Y.Invoke(this);
        private void K(object a, EventArgs b) => CGA.Y.Invoke(this, a, b);
        private void J(object a, EventArgs b) => ZGA.Y.Invoke(this, a, b);
        private void L(object a, EventArgs b) => BGA.Y.Invoke(this, a, b);
        private void T(object a, EventArgs b) => SGA.Y.Invoke(this, a, b);
        private void D(object a, EventArgs b) => NGA.Y.Invoke(this, a, b);
        private void C(object a, EventArgs b) => WGA.Y.Invoke(this, a, b);
        private void Z(object a, EventArgs b) => IGA.Y.Invoke(this, a, b);
        private void B(object a, EventArgs b) => AGA.Y.Invoke(this, a, b);
        private void N(object a, EventArgs b) => FGA.Y.Invoke(this, a, b);
        private void W(object a, EventArgs b) => QGA.Y.Invoke(this, a, b);
        private void I(object a, EventArgs b) => HGA.Y.Invoke(this, a, b);
        [AsyncStateMachine(typeof(FLK))]
        private void Y(uint a)
        {
            EGA.Y.Invoke(this, a);
        }

        [StructLayout(LayoutKind.Auto)]
        private struct FLK : IAsyncStateMachine
        {
            public int Y;
            public AsyncVoidMethodBuilder giu;
            public HLK giv;
            public uint giw;
            private TaskAwaiter<BE> gix;
            void IAsyncStateMachine.MoveNext() => WWH.Y.Invoke(ref this);
            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine) => IWH.Y.Invoke(ref this, stateMachine);
        }
        public bool olq() => GGA.Y.Invoke(this);
        [AsyncStateMachine(typeof(QLK))]
        private void A(object a, EventArgs b)
        {
            UGA.Y.Invoke(this, a, b);
        }

        [StructLayout(LayoutKind.Auto)]
        private struct QLK : IAsyncStateMachine
        {
            public int Y;
            public AsyncVoidMethodBuilder giy;
            public HLK giz;
            private TaskAwaiter<BE> gja;
            void IAsyncStateMachine.MoveNext() => AWH.Y.Invoke(ref this);
            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine) => FWH.Y.Invoke(ref this, stateMachine);
        }
        public void Y(string a, Sputnik.LBinary.UParameters b, bool c) => PGA.Y.Invoke(this, a, b, c);
        private void F(object a, EventArgs b) => VGA.Y.Invoke(this, a, b);
        private void Q(object a, EventArgs b) => OGA.Y.Invoke(this, a, b);
        private void H(object a, EventArgs b) => XGA.Y.Invoke(this, a, b);
        protected override void Dispose(bool disposing) => YUA.Y.Invoke(this, disposing);
        private void K() => KUA.Y.Invoke(this);
        [Serializable]
        internal sealed class cg
        {
            public static readonly HLK.cg gjb = GAR.Y();
            public static MethodInvoker gjc;
            public cg()
            {
            }
            internal void Y() => QWH.Y.Invoke(this);
        }
    }
}
