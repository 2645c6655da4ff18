using PitbullPro;
using Sputnik;
using Sputnik.LBinary;
using Sputnik.LNet;
using SputnikGame;
using SputnikWin;
using System;
using System.Windows.Forms;

namespace A
{
    public sealed class ULK : System.Windows.Forms.Form
    {
        private readonly ID dqk;
        private readonly FD dql;
        private readonly ALK dqm;
        private JKK dqn;
        private bool dqo;
        private bool dqp;
        private bool dqq;
        private string dqr;
        private byte[] dqs;
        private System.ComponentModel.IContainer dqt;
        private System.Windows.Forms.ToolStrip dqu;
        private System.Windows.Forms.ToolStripButton dqv;
        private System.Windows.Forms.Label dqw;
        private System.Windows.Forms.TextBox dqx;
        private System.Windows.Forms.Label dqy;
        private System.Windows.Forms.Label dqz;
        private KJ dra;
        private System.Windows.Forms.Label drb;
        private System.Windows.Forms.Label drc;
        private System.Windows.Forms.PictureBox drd;
        private System.Windows.Forms.PictureBox dre;
        private System.Windows.Forms.Panel drf;
        private System.Windows.Forms.Button drg;
        private System.Windows.Forms.GroupBox drh;
        private System.Windows.Forms.Label dri;
        private System.Windows.Forms.Label drj;
        private System.Windows.Forms.Button drk;
        public ULK(ALK a, ID b)
        {
            this.D();
            if (NR.K((System.Windows.Forms.Control)this))
            {
                return;
            }
            dqn = null;
            dqo = ZQK.Y(107100) != 0;
            dqs = XGM.Y();
            dqr = "";
            dqm = a;
            MOK.Y(dqz, IR.nyh(b.abc));
            dqk = b;
            dql = null;
            JDM.Y(YIM.K(dra), new EventHandler(this.J));
        }
        public ULK(ALK a, ID b, FD c) : this(a, b)
        {
            dql = c;
        }
        private void Y(object a, EventArgs b) => UUA.Y.Invoke(this, a, b);
        private void Y(object a, FormClosingEventArgs b) => PUA.Y.Invoke(this, a, b);
        public void Y(JKK a) => VUA.Y.Invoke(this, a);
        private void Y(string a) => OUA.Y.Invoke(this, a);
        private void K(object a, EventArgs b) => XUA.Y.Invoke(this, a, b);
        private void J(object a, EventArgs b) => YPA.Y.Invoke(this, a, b);
        private void Y() => KPA.Y.Invoke(this);
        private void K() => MPA.Y.Invoke(this);
        private void J() => JPA.Y.Invoke(this);
        private void L() => LPA.Y.Invoke(this);
        private void L(object a, EventArgs b) => TPA.Y.Invoke(this, a, b);
        private void T(object a, EventArgs b) => DPA.Y.Invoke(this, a, b);
        private void D(object a, EventArgs b) => RPA.Y.Invoke(this, a, b);
        public void T() => CPA.Y.Invoke(this);
        private void C(object a, EventArgs b) => ZPA.Y.Invoke(this, a, b);
        private void Z(object a, EventArgs b) => BPA.Y.Invoke(this, a, b);
        private void Y(object a, DragEventArgs b) => SPA.Y.Invoke(this, a, b);
        private void K(object a, DragEventArgs b) => NPA.Y.Invoke(this, a, b);
        protected override void Dispose(bool disposing) => WPA.Y.Invoke(this, disposing);
        private void D() => IPA.Y.Invoke(this);
    }
}
