using PitbullPro;
using Sputnik;
using SputnikWin.LFeatures.LControls.LLblRichTextBox;
using System;
using System.Windows.Forms;

namespace A
{
    public sealed class ELK : System.Windows.Forms.Form
    {
        private readonly FD dpt;
        private readonly ALK dpu;
        private JKK dpv;
        private System.ComponentModel.IContainer dpw;
        private System.Windows.Forms.Label dpx;
        private System.Windows.Forms.PictureBox dpy;
        private System.Windows.Forms.Button dpz;
        private System.Windows.Forms.Button dqa;
        private System.Windows.Forms.Button dqb;
        public ELK(ALK a, FD b)
        {
            this.Y();
            if (NR.K((System.Windows.Forms.Control)this))
            {
                return;
            }
            dpu = a;
            dpv = null;
            dpt = b;
        }
        private void Y(object a, System.EventArgs b) => MUA.Y.Invoke(this, a, b);
        private void Y(object a, System.Windows.Forms.FormClosingEventArgs b) => JUA.Y.Invoke(this, a, b);
        public void Y(JKK a) => LUA.Y.Invoke(this, a);
        private void Y(string a) => TUA.Y.Invoke(this, a);
        private void K(string a) => DUA.Y.Invoke(this, a);
        private void K(object a, System.EventArgs b) => RUA.Y.Invoke(this, a, b);
        private void J(object a, System.EventArgs b) => CUA.Y.Invoke(this, a, b);
        private void L(object a, System.EventArgs b) => ZUA.Y.Invoke(this, a, b);
        protected override void Dispose(bool disposing) => BUA.Y.Invoke(this, disposing);
        private void Y() => SUA.Y.Invoke(this);
    }
}
