using SputnikWin.LFeatures.LControls.LDevinCode;
using System;
using System.Windows.Forms;

namespace A {

    public sealed class CKK : Form {
        public JKK cxm;
        private NJ target;
        private string currentText;
        private int limit;
        private System.ComponentModel.IContainer components;
        private Timer timer;
        private Button button;
        private ToolStrip toolStrip1;
        private ToolStripButton toolStripButton1;
        private ToolStripButton toolStripButton2;
        private ToolStripButton toolStripButton3;
        private ToolStrip toolStrip2;
        private ToolStripButton toolStripButton4;
        private ToolStripButton toolStripButton5;
        private ToolStrip toolStrip3;
        private ToolStripButton toolStripButton6;
        private ToolStripButton toolStripButton7;
        private ToolStripSeparator toolStripSeparator;
        private ToolStripButton toolStripButton8;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusLabel;
        private CodeTable.Column column1;
        private CodeTable.Column column2;
        private CodeTable codeTable;
        private ToolStripButton toolStripButton9;
        private ToolStripButton toolStripButton10;
        private ToolStripButton toolStripButton11;

        public CKK(NJ target) {
            InitializeComponent();
            if (NR.K(this)) {
                return;
            }
            cxm = null;
            this.target = null;
            this.target = target;
            currentText = "";
            limit = ZQK.Y(91748);
        }

        private void HandleLoad(object sender, EventArgs e) {
            WEI.Y.Invoke(this, sender, e);
        }

        private void HandleFormClosing(object sender, FormClosingEventArgs e) {
            IEI.Y.Invoke(this, sender, e);
        }

        public void Y(JKK value) {
            AEI.Y.Invoke(this, value);
        }

        private void ApplyText(string text) {
            FEI.Y.Invoke(this, text);
        }

        public void Y() {
            QEI.Y.Invoke(this);
        }

        public void Y(NJ target, string first, string second) {
            HEI.Y.Invoke(this, target, first, second);
        }

        public NJ oiv() {
            return EEI.Y.Invoke(this);
        }

        private void RunUpdate() {
            GEI.Y.Invoke(this);
        }

        private void HandleAction1(object sender, EventArgs e) {
            UEI.Y.Invoke(this, sender, e);
        }

        public void J() {
            PEI.Y.Invoke(this);
        }

        private void HandleAction2(object sender, EventArgs e) {
            VEI.Y.Invoke(this, sender, e);
        }

        private void HandleAction3(object sender, EventArgs e) {
            OEI.Y.Invoke(this, sender, e);
        }

        private void HandleAction4(object sender, EventArgs e) {
            XEI.Y.Invoke(this, sender, e);
        }

        private void HandleAction5(object sender, EventArgs e) {
            YGI.Y.Invoke(this, sender, e);
        }

        private void HandleAction6(object sender, EventArgs e) {
            KGI.Y.Invoke(this, sender, e);
        }

        private void HandleAction7(object sender, EventArgs e) {
            MGI.Y.Invoke(this, sender, e);
        }

        private void HandleAction8(object sender, EventArgs e) {
            JGI.Y.Invoke(this, sender, e);
        }

        private void HandleAction9(object sender, EventArgs e) {
            LGI.Y.Invoke(this, sender, e);
        }

        private void HandleAction10(object sender, EventArgs e) {
            TGI.Y.Invoke(this, sender, e);
        }

        private void HandleAction11(object sender, EventArgs e) {
            DGI.Y.Invoke(this, sender, e);
        }

        public void L() {
            RGI.Y.Invoke(this);
        }

        protected override void Dispose(bool disposing) {
            CGI.Y.Invoke(this, disposing);
        }

        private void InitializeComponent() {
            ZGI.Y.Invoke(this);
        }
    }
}
