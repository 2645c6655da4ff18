using System;
using System.Windows.Forms;

namespace A {

    public sealed class TKK : Form {
        private JKK client;
        private uint counter;
        private readonly uint identifier;
        private bool flag;
        private System.ComponentModel.IContainer components;
        private Timer timer;
        private Label label1;
        private PictureBox pictureBox;
        private Button button1;
        private Button button2;
        private Label label2;
        private Label label3;

        public TKK(uint identifier, NJ target) {
            InitializeComponent();
            if (NR.K(this)) {
                return;
            }
            client = null;
            this.identifier = identifier;
            counter = (uint)FGK.Y(ZE.bec, CQK.Y(158988));
            flag = ZQK.Y(90708) != 0;
            MOK.Y(label3, BJ.Y((DJ)target));
        }

        public void Y(JKK value) {
            UHI.Y.Invoke(this, value);
        }

        private void HandleLoad(object sender, EventArgs e) {
            PHI.Y.Invoke(this, sender, e);
        }

        private void HandleFormClosing(object sender, FormClosingEventArgs e) {
            VHI.Y.Invoke(this, sender, e);
        }

        private void HandleAction1(object sender, EventArgs e) {
            OHI.Y.Invoke(this, sender, e);
        }

        private void HandleAction2(object sender, EventArgs e) {
            XHI.Y.Invoke(this, sender, e);
        }

        private void HandleAction3(object sender, EventArgs e) {
            YEI.Y.Invoke(this, sender, e);
        }

        protected override void Dispose(bool disposing) {
            KEI.Y.Invoke(this, disposing);
        }

        private void InitializeComponent() {
            MEI.Y.Invoke(this);
        }
    }
}
