using PitbullPro;
using Sputnik;
using Sputnik.LBinary;
using Sputnik.LObjects;
using SputnikGame;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace A
{
    public sealed class GLK : System.Windows.Forms.Form
    {
        private JKK dqc;
        private System.ComponentModel.IContainer dqd;
        private System.Windows.Forms.Label dqe;
        private System.Windows.Forms.PictureBox dqf;
        private SAK dqg;
        private System.Windows.Forms.Button dqh;
        private System.Windows.Forms.Button dqi;
        private System.Windows.Forms.PictureBox dqj;
        public GLK()
        {
            this.Y();
            if (NR.K((System.Windows.Forms.Control)this))
            {
                return;
            }
            dqc = null;
            dqg.J();
            OWM.Y(dqj, ZQK.Y(106068) != 0);
            Font font = NU.oeu();
            if (font != null)
            {
                JKM.Y(dqg, font);
            }
        }
        private void Y(object a, EventArgs b) => NUA.Y.Invoke(this, a, b);
        private void Y(object a, FormClosingEventArgs b) => WUA.Y.Invoke(this, a, b);
        public void Y(JKK a) => IUA.Y.Invoke(this, a);
        private void K(object a, EventArgs b) => AUA.Y.Invoke(this, a, b);
        private void J(object a, EventArgs b) => FUA.Y.Invoke(this, a, b);
        private void L(object a, EventArgs b) => QUA.Y.Invoke(this, a, b);
        private void T(object a, EventArgs b) => HUA.Y.Invoke(this, a, b);
        protected override void Dispose(bool disposing) => EUA.Y.Invoke(this, disposing);
        private void Y() => GUA.Y.Invoke(this);
    }
}
