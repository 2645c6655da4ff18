using Sputnik.LBinary;
using System;
using System.Windows.Forms;

namespace A {
    public sealed class LKK : Form {

        private JKK client;

        private readonly UParameters parameters;

        private readonly ED entry;

        private string firstText;

        private string secondText;

        private readonly JT context;

        private WR result;

        private bool enabledFlag;

        private System.ComponentModel.IContainer components;

        private PictureBox pictureBox;

        private TextBox textBox1;

        private Label label1;

        private Label label2;

        private Label label3;

        private Label label4;

        private Label label5;

        private Label label6;

        private Label label7;

        private Label label8;

        private Label label9;

        private Label label10;

        private GroupBox groupBox1;

        private TextBox textBox2;

        private Button button1;

        private Button button2;

        private GroupBox groupBox2;

        private TextBox textBox3;

        private Button button3;

        private ToolStrip toolStrip;

        private ToolStripButton toolStripButton1;

        private ToolStripButton toolStripButton2;

        private ToolStripButton toolStripButton3;

        private ToolStripSeparator toolStripSeparator1;

        private ToolStripButton toolStripButton4;

        private ToolStripButton toolStripButton5;

        private ToolStripSeparator toolStripSeparator2;

        public LKK(ED entry, UParameters parameters, JT context) {
            InitializeComponent();
            if (NR.K(this)) {
                return;
            }
            client = null;
            this.context = context;
            this.parameters = parameters;
            this.entry = entry;
            firstText = "";
            secondText = "";
            result = null;
            enabledFlag = ZQK.Y(90464) != 0;
        }

        private void HandleLoad(object sender, EventArgs e) {
            THI.Y.Invoke(this, sender, e);
        }

        private void HandleFormClosing(object sender, FormClosingEventArgs e) {
            DHI.Y.Invoke(this, sender, e);
        }

        private void RefreshState() {
            RHI.Y.Invoke(this);
        }

        public void Y(JKK value) {
            CHI.Y.Invoke(this, value);
        }

        private void HandleAction1(object sender, EventArgs e) {
            ZHI.Y.Invoke(this, sender, e);
        }

        private void HandleAction2(object sender, EventArgs e) {
            BHI.Y.Invoke(this, sender, e);
        }

        private void UpdateControls() {
            SHI.Y.Invoke(this);
        }

        private void HandleAction3(object sender, EventArgs e) {
            NHI.Y.Invoke(this, sender, e);
        }

        private void HandleAction4(object sender, EventArgs e) {
            WHI.Y.Invoke(this, sender, e);
        }

        private void HandleAction5(object sender, EventArgs e) {
            IHI.Y.Invoke(this, sender, e);
        }

        private void HandleAction6(object sender, EventArgs e) {
            AHI.Y.Invoke(this, sender, e);
        }

        private void HandleAction7(object sender, EventArgs e) {
            FHI.Y.Invoke(this, sender, e);
        }

        private void HandleAction8(object sender, EventArgs e) {
            QHI.Y.Invoke(this, sender, e);
        }

        private void HandleAction9(object sender, EventArgs e) {
            HHI.Y.Invoke(this, sender, e);
        }

        protected override void Dispose(bool disposing) {
            EHI.Y.Invoke(this, disposing);
        }

        private void InitializeComponent() {
            GHI.Y.Invoke(this);
        }
    }
}
