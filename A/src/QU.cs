/*
 * A dialog form that shows a title, a message and a kind-dependent icon, with up to three buttons
 * filled from a list of AU choices. The constructor runs Y() and returns early when NR.K(this)
 * says so. Otherwise it ensures there is at least one choice and maps choice i onto button i,
 * setting caption, DialogResult, Tag and default button. It then picks the icon and loads the
 * message into messageView using NU's font. The other members forward to static delegates: event
 * handlers, a Validator property of delegate type FU with IU arguments, the overridden Text, and
 * two static methods that take the constructor's arguments and return a WU.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Sputnik.LGenerics;

namespace A
{
    public sealed class QU : Form
    {
        /// <summary>
        /// Backing field for the FU callback; the Validator property reads and writes it only
        /// through delegates.
        /// </summary>
        private FU validator;

        /// <summary>
        /// Public JKK that the constructor sets to null; Y(JKK) takes the same type.
        /// </summary>
        public JKK byd;

        /// <summary>
        /// The kind the dialog was built with; it also selects the icon in the constructor.
        /// </summary>
        private readonly ZG kind;

        /// <summary>
        /// Starts from a ZQK lookup in the constructor.
        /// </summary>
        private int state;

        private System.ComponentModel.IContainer components;

        private DFK messageView;

        private PictureBox pictureBox1;

        private PictureBox pictureBox2;

        private PictureBox pictureBox3;

        private PictureBox pictureBox4;

        /// <summary>
        /// Receives the image of pictureBox1, 2, 3 or 4 through VAT.Y, depending on kind.
        /// </summary>
        private PictureBox iconPictureBox;

        private Button secondButton;

        private Button firstButton;

        private Button thirdButton;

        /// <summary>
        /// kind defaults to ZG.J and choices to null. A null list is replaced with a new one. An
        /// empty list, including one passed in by the caller, gets a single choice added in place,
        /// so the caller's empty list comes back with one entry.
        /// </summary>
        public QU(string title, string message, ZG kind = ZG.J, UArrayManager<AU> choices = null)
        {
            this.Y();
            if (NR.K(this)) { return; }

            this.state = ZQK.Y(73704);
            if (choices == null) { choices = new UArrayManager<AU>(); }
            if (choices.Length == 0)
            {
                choices.Add(new AU(
                    id: ZQK.Y(73708),
                    text: CQK.Y(376890),
                    result: (DialogResult)ZQK.Y(73712),
                    isDefault: ZQK.Y(73716) != 0
                ));
            }

            // The add order fixes the mapping, because buttons[i] is indexed by the choice index:
            // choice 0 goes to firstButton, 1 to secondButton and 2 to thirdButton.
            UArrayManager<Button> buttons = new UArrayManager<Button>();
            buttons.Add(this.firstButton);
            buttons.Add(this.secondButton);
            buttons.Add(this.thirdButton);
            // All three buttons first get the same visibility, so a button that receives no choice
            // keeps this setting.
            foreach (Button button in buttons) { button.Visible = (ZQK.Y(73720) != 0); }

            // The start index and step come from ZQK lookups, not literals.
            for (int i = ZQK.Y(73724); i < choices.Length; i += ZQK.Y(73736))
            {
                AU au = choices[i];
                // A null choice ends the loop, so any choices after it are ignored even when they
                // are not null.
                if (au == null) { break; }

                // An index below the ZQK lower bound, or at or past buttons.Length (three here),
                // yields null and ends the loop. For example, with five choices the fourth and
                // fifth never get a button.
                Button button2 = ((i >= ZQK.Y(73728)) && (i < buttons.Length)) ? buttons[i] : null;
                if (button2 == null) { break; }

                button2.Text = au.Text;
                button2.DialogResult = au.Result;
                // Tag holds the choice Id, so the Id of a pressed button can be read back from its
                // Tag.
                button2.Tag = au.Id;
                button2.Visible = (ZQK.Y(73732) != 0);

                // When several choices are marked default, the last one processed becomes
                // AcceptButton.
                if (au.IsDefault) { this.AcceptButton = (IButtonControl)button2; }
            }

            this.byd = null;
            this.Text = title;
            this.kind = kind;

            // A kind other than L, Y, J or K leaves the icon image unchanged.
            switch (kind)
            {
                case ZG.L: { this.iconPictureBox.Image = VAT.Y(this.pictureBox2); break; }
                case ZG.Y: { this.iconPictureBox.Image = VAT.Y(this.pictureBox1); break; }
                case ZG.J: { this.iconPictureBox.Image = VAT.Y(this.pictureBox3); break; }
                case ZG.K: { this.iconPictureBox.Image = VAT.Y(this.pictureBox4); break; }
            }

            this.messageView.N();
            this.messageView.I();

            // The font from NU.oeu() is applied only when it is not null; otherwise messageView
            // keeps its own font.
            var font = NU.oeu();
            if (font != null) { this.messageView.Y(font); }
            // The message passes through NR.T before it is assigned, rather than being assigned as
            // is.
            this.messageView.Y = NR.T(message);
        }

        private void Y(object sender, EventArgs e)
        {
            WCW.Y.Invoke(this, sender, e);
        }

        private void K(object sender, EventArgs e)
        {
            ICW.Y.Invoke(this, sender, e);
        }

        /// <summary>
        /// Y(JKK), Y(int) and K(int) each pass their value, along with the form, to a delegate.
        /// </summary>
        public void Y(JKK value)
        {
            ACW.Y.Invoke(this, value);
        }

        public void Y(int value)
        {
            FCW.Y.Invoke(this, value);
        }

        public void K(int value)
        {
            QCW.Y.Invoke(this, value);
        }

        private void J(object sender, EventArgs e)
        {
            HCW.Y.Invoke(this, sender, e);
        }

        /// <summary>
        /// Gets and sets the FU callback through delegates; an FU receives an IU carrying two
        /// strings and a bool.
        /// </summary>
        public FU Validator
        {
            get
            {
                return ZCW.Y.Invoke(this);
            }

            set
            {
                BCW.Y.Invoke(this, value);
            }
        }

        /// <summary>
        /// Overridden and sealed, so the constructor's this.Text = title goes through NCW instead
        /// of the base setter.
        /// </summary>
        public override sealed string Text
        {
            get
            {
                return SCW.Y.Invoke(this);
            }

            set
            {
                NCW.Y.Invoke(this, value);
            }
        }

        /// <summary>
        /// Takes the constructor's arguments plus two ints and returns a WU; K below takes the same
        /// arguments without the ints.
        /// </summary>
        public static WU Y(string title, string message, ZG kind, UArrayManager<AU> choices, int e, int f)
        {
            return ECW.Y.Invoke(title, message, kind, choices, e, f);
        }

        public static WU K(string title, string message, ZG kind, UArrayManager<AU> choices)
        {
            return GCW.Y.Invoke(title, message, kind, choices);
        }

        protected override void Dispose(bool disposing)
        {
            UCW.Y.Invoke(this, disposing);
        }

        public delegate void FU(object sender, IU e);

        private void Y()
        {
            PCW.Y.Invoke(this);
        }

        /// <summary>
        /// Event arguments for FU: two strings and a bool, all public fields, so a handler can both
        /// read and write them.
        /// </summary>
        public sealed class IU : EventArgs
        {
            public string Y;

            public string K;

            public bool flk;
        }

        /// <summary>
        /// An immutable description of one button: id, caption, DialogResult and a default flag
        /// that is false unless given. Its getters read through delegates that take the instance.
        /// </summary>
        public sealed class AU
        {
            private readonly int id;

            private readonly string text;

            private readonly DialogResult result;

            private readonly bool isDefault;

            public AU(int id, string text, DialogResult result, bool isDefault = false)
            {
                this.id = id;
                this.text = text;
                this.result = result;
                this.isDefault = isDefault;
            }

            public int Id
            {
                get
                {
                    return CXQ.Y.Invoke(this);
                }
            }

            public string Text
            {
                get
                {
                    return ZXQ.Y.Invoke(this);
                }
            }

            public DialogResult Result
            {
                get
                {
                    return BXQ.Y.Invoke(this);
                }
            }

            public bool IsDefault
            {
                get
                {
                    return SXQ.Y.Invoke(this);
                }
            }
        }

        /// <summary>
        /// Result holder with a public bool and a public int, returned by the static Y and K
        /// methods.
        /// </summary>
        public sealed class WU
        {
            public bool Y;

            public int flj;
        }
    }
}
