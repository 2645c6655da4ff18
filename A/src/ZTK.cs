using PitbullPro;
using SputnikWin.LFeatures.LControls.LIRCInstructionsCtrl;
using SputnikWin.LFeatures.LControls.LITsListCtrl;
using SputnikGame;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace A
{
    public sealed class ZTK : System.Windows.Forms.Form
    {
        private JKK dtr;
        private uint dts;
        private string dtt;
        private BFK dtu;
        private ZTK.CTK dtv;
        private System.ComponentModel.IContainer dtw;
        private System.Windows.Forms.Button dtx;
        private System.Windows.Forms.Button dty;
        private System.Windows.Forms.Label dtz;
        private System.Windows.Forms.PictureBox dua;
        private System.Windows.Forms.PictureBox dub;
        private SAK duc;
        private System.Windows.Forms.TextBox dud;
        private System.Windows.Forms.Label due;
        private System.Windows.Forms.Panel duf;
        private System.Windows.Forms.Label dug;
        private System.Windows.Forms.Button duh;
        private System.Windows.Forms.Button dui;
        private System.Windows.Forms.Button duj;
        private System.Windows.Forms.Button duk;
        private System.Windows.Forms.Button dul;
        private System.Windows.Forms.CheckBox dum;
        public ZTK()
        {
            this.L();
            if (NR.K((System.Windows.Forms.Control)this))
            {
                return;
            }
            dtr = null;
            NZM.Y(dty, ZQK.Y(109060) != 0);
            IIT.Y(duf, null);
            dts = (uint)ZQK.Y(109064);
            dtt = "";
            this.Y(ZQK.Y(109068) != 0);
        }
        public delegate void CTK(object sender, ZTK.RTK e);
        public ZTK.CTK Validator
        {
            get => GOA.Y.Invoke(this);
            set => UOA.Y.Invoke(this, value);
        }
        public void Y() => POA.Y.Invoke(this);
        private void Y(object a, EventArgs b) => VOA.Y.Invoke(this, a, b);
        private void Y(object a, FormClosingEventArgs b) => OOA.Y.Invoke(this, a, b);
        public static ZTK.DTK Y(JKK a, BFK b = null) => XOA.Y.Invoke(a, b);
        public static ZTK.DTK Y(ZTK.CTK a, int b, int c, JKK d, BFK e = null) => YXA.Y.Invoke(a, b, c, d, e);
        public void K() => KXA.Y.Invoke(this);
        public void Y(bool a = false) => MXA.Y.Invoke(this, a);
        private void K(object a, EventArgs b) => JXA.Y.Invoke(this, a, b);
        private void J() => LXA.Y.Invoke(this);
        private void J(object a, EventArgs b) => TXA.Y.Invoke(this, a, b);
        private void L(object a, EventArgs b) => DXA.Y.Invoke(this, a, b);
        private void T(object a, EventArgs b) => RXA.Y.Invoke(this, a, b);
        private void D(object a, EventArgs b) => CXA.Y.Invoke(this, a, b);
        private void C(object a, EventArgs b) => ZXA.Y.Invoke(this, a, b);
        private void Z(object a, EventArgs b) => BXA.Y.Invoke(this, a, b);
        private void B(object a, EventArgs b) => SXA.Y.Invoke(this, a, b);
        private void N(object a, EventArgs b) => NXA.Y.Invoke(this, a, b);
        private void W(object a, EventArgs b) => WXA.Y.Invoke(this, a, b);
        private void Y(string a) => IXA.Y.Invoke(this, a);
        protected override void Dispose(bool disposing) => AXA.Y.Invoke(this, disposing);
        private void L() => FXA.Y.Invoke(this);
        public sealed class RTK : EventArgs
        {
            public string Y;
            public string K;
            public bool gkg;
        }
        public sealed class DTK
        {
            public bool Y;
            public string gkc;
            public Bitmap gkd;
            public string K;
            public uint gke;
            public string J;
            public bool gkf;
        }
    }
}
