using System.ComponentModel;
using System.Windows.Forms;
using Sputnik.LValidations;

namespace A
{
    public sealed partial class NMK : Form
    {
        private readonly JKK dec;
        private IContainer ded;
        private Label dee;
        private PictureBox def;
        private TextBox deg;
        private Button deh;
        private Button dei;
        public NMK(global::A.JKK owner)
        {
            Y();
            if (NR.K(this))
            {
                return;
            }

            dec = owner;
        }
    }
}
