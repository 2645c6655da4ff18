using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace A
{
    /// <summary>
    /// Dialog form whose Validator property holds a WZ delegate. The static Y and K methods return
    /// the result as an SZ.
    /// </summary>
    public sealed class IZ : Form
    {
        private TZ agv;

        private string agw;

        private WZ agx;

        private IContainer agy;

        private Button agz;

        private Button aha;

        private GroupBox ahb;

        private TextBox ahc;

        private Label ahd;

        private TextBox ahe;

        private Label ahf;

        private TextBox ahg;

        private Label ahh;

        private Button ahi;

        private Label ahj;

        private PictureBox ahk;

        public IZ()
        {
            // Y() runs before the NR.K(this) check. When that check returns true, the constructor
            // returns early and agw stays null instead of empty.
            Y();

            if (NR.K(this)) { return; }
            agw = "";
        }

        public WZ Validator
        {
            get
            {
                return FLS.Y(this);
            }
            set
            {
                QLS.Y(this, value);
            }
        }

        private void Y(object sender, EventArgs e)
        {
            HLS.Y(this, sender, e);
        }

        private void Y(object sender, FormClosingEventArgs e)
        {
            ELS.Y(this, sender, e);
        }

        public static SZ Y(TZ server, WZ validator, int x, int y)
        {
            return GLS.Y(server, validator, x, y);
        }

        public static SZ K(TZ server, WZ validator)
        {
            return ULS.Y(server, validator);
        }

        private void K(object sender, EventArgs e)
        {
            PLS.Y(this, sender, e);
        }

        private void J(object sender, EventArgs e)
        {
            VLS.Y(this, sender, e);
        }

        private void L(object sender, EventArgs e)
        {
            OLS.Y(this, sender, e);
        }

        private void T(object sender, EventArgs e)
        {
            XLS.Y(this, sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            YTS.Y(this, disposing);
        }

        private void Y()
        {
            KTS.Y(this);
        }

        /// <summary>
        /// Wraps one string that the constructor sets. It is a public field, so it stays writable
        /// afterwards.
        /// </summary>
        public sealed class SZ
        {
            public string Y;

            public SZ(string value)
            {
                Y = value;
            }

        }

        /// <summary>
        /// All fields are public and writable, so a WZ handler can change them and the raiser can
        /// read the result afterwards.
        /// </summary>
        public sealed class NZ : EventArgs
        {
            public string Y;

            public string K;

            public bool fdz;

        }

        /// <summary>
        /// Signature for Validator: the sender plus an NZ argument.
        /// </summary>
        public delegate void WZ(object sender, NZ e);

    }

}
