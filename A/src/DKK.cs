using System;
using System.Windows.Forms;

namespace A {

    public sealed class DKK : Form {
        private JKK client;
        private readonly NJ target;
        private System.ComponentModel.IContainer components;
        private Button button1;
        private Button button2;
        private Button button3;
        private Label label1;
        private PictureBox pictureBox;
        private CheckBox checkBox;
        private TextBox textBox;
        private Label label2;
        private NumericUpDown numericUpDown;
        private Label label3;

        public DKK(NJ target) {
            InitializeComponent();
            if (NR.K(this)) {
                return;
            }
            client = null;
            this.target = null;
            this.target = target;
        }

        private void HandleLoad(object sender, EventArgs e) {
            JEI.Y.Invoke(this, sender, e);
        }

        private void HandleFormClosing(object sender, FormClosingEventArgs e) {
            LEI.Y.Invoke(this, sender, e);
        }

        public void Y(JKK value) {
            TEI.Y.Invoke(this, value);
        }

        private void ApplyText(string text) {
            DEI.Y.Invoke(this, text);
        }

        public NJ Y() {
            return REI.Y.Invoke(this);
        }

        private void HandleAction1(object sender, EventArgs e) {
            CEI.Y.Invoke(this, sender, e);
        }

        private void HandleAction2(object sender, EventArgs e) {
            ZEI.Y.Invoke(this, sender, e);
        }

        private void HandleAction3(object sender, EventArgs e) {
            BEI.Y.Invoke(this, sender, e);
        }

        protected override void Dispose(bool disposing) {
            SEI.Y.Invoke(this, disposing);
        }

        private void InitializeComponent() {
            NEI.Y.Invoke(this);
        }
    }
}
