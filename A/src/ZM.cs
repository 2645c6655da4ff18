/*
 * Windows Forms dialog around a date-time picker. Its methods hand off to the Y delegate fields of
 * other classes, passing the form itself where the member needs it. The static Y overloads return
 * a DM holding a flag and a timestamp. An optional CM callback can be supplied for checking input,
 * with RM carrying its event data.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Sputnik.LDateTime;

namespace A
{
    public sealed class ZM : Form
    {
        private ErrorProvider errorProvider;
        private Button Okay_Button;
        private Button Cancel_Button;
        private Label lblMessage;
        private PictureBox pictureBoxIcon;
        private DateTimePicker DateTimePickerControl;
        private IContainer components;

        private CM _validator;
        public delegate void CM(object sender, RM e);

        public ZM()
        {
            InitializeComponent();

            // NR.K is called only after InitializeComponent has returned.
            NR.K(this);
        }

        /// <summary>
        /// Validate user input on the form
        /// </summary>
        public CM Validator
        {
            get { return _validator; }
            set
            {
                _validator = value;
            }
        }

        /// <summary>
        /// The overloads differ in which optional values they accept. Omitted ints default to -1
        /// and omitted references to null, and all are passed on unchanged.
        /// </summary>
        public static DM Y(string a, UDateTimeStamp b = null, CM c = null, int d = -1, int e = -1)
        {
            return OTZ.Y.Invoke(a, b, c, d, e);
        }

        public static DM Y(string a, UDateTimeStamp b = null, int c = -1, int d = -1)
        {
            return XTZ.Y.Invoke(a, b, c, d);
        }

        public static DM Y(UDateTimeStamp a = null, int b = -1, int c = -1)
        {
            return YDZ.Y.Invoke(a, b, c);
        }

        private void Okay_Button_Click(object sender, EventArgs e)
        {
            KDZ.Y.Invoke(this, sender, e);
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            MDZ.Y.Invoke(this, sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposal is handled entirely by the delegate, which receives the form and the
            // disposing flag.
            JDZ.Y.Invoke(this, disposing);
        }

        private void InitializeComponent()
        {
            LDZ.Y.Invoke(this);
        }

        public sealed class DM
        {
            /// <summary>
            /// Y starts false and ewf starts null until the code producing the DM sets them.
            /// </summary>
            public bool Y = false;
            public UDateTimeStamp ewf = null;
        }

        public sealed class RM : EventArgs
        {
            public string Y = null;
            public string K;
            public bool ewg;
        }
    }
}
