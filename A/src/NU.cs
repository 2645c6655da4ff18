/*
 * A form that lays out a tree list view beside a tab control with many pages of check boxes,
 * numeric spinners, text boxes, pickers and picture boxes. The constructor runs V() first and
 * stops early when NR.K(this) returns true. Otherwise it stores the owning ZU, sets two flags from
 * ZQK lookups and clears two bitmap/byte-array pairs. It then builds a KR binder over the tree
 * list, tab control and column, and loads a preferences object through NR. Nearly every other
 * member passes the form, plus any arguments, to a static delegate named Y on another type, so
 * handler and method behaviour lives in those targets.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using LumenWorks.Framework.IO.Csv;

using Sputnik.LGenerics;

namespace A
{
    public sealed class NU : Form
    {
        /// <summary>
        /// ZU passed to the constructor; stays null when the constructor returns early after NR.K.
        /// </summary>
        private readonly ZU owner;

        /// <summary>
        /// Preferences object from NR.nxu; readonly, so it is set only in the constructor and stays
        /// null after an early return.
        /// </summary>
        private readonly Sputnik.LWrappers.UPrefs prefs;

        /// <summary>
        /// Binder over treeListView1, tabControl1 and olvColumn1, created after V() has run;
        /// readonly and null after an early return.
        /// </summary>
        private readonly KR viewBinder;
        /// <summary>
        /// bitmap1/bitmapData1 and bitmap2/bitmapData2 form two image-plus-bytes pairs, the same
        /// shape oev returns; the constructor sets all four to null.
        /// </summary>
        private Bitmap bitmap1;
        private byte[] bitmapData1;
        private Bitmap bitmap2;
        private byte[] bitmapData2;
        /// <summary>
        /// Both flags are true only when their ZQK lookup is nonzero, and false after an early
        /// return.
        /// </summary>
        private bool flag2;
        private bool flag1;
        private RU record;
        private uint value1;
        private uint value2;
        private System.ComponentModel.IContainer components;
        private Button button1;
        private Button button2;
        private Label label1;
        private SplitContainer splitContainer1;
        private BrightIdeasSoftware.TreeListView treeListView1;
        private BrightIdeasSoftware.OLVColumn olvColumn1;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private GroupBox groupBox1;
        private Label label2;
        private NumericUpDown numericUpDown1;
        private Label label3;
        private GroupBox groupBox2;
        private ComboBox comboBox1;
        private CheckBox checkBox1;
        private GroupBox groupBox3;
        private Button button3;
        private PictureBox pictureBox1;
        private Label label4;
        private TextBox textBox1;
        private Label label5;
        private TabPage tabPage2;
        private CheckBox checkBox2;
        private CheckBox checkBox3;
        private CheckBox checkBox4;
        private CheckBox checkBox5;
        private CheckBox checkBox6;
        private CheckBox checkBox7;
        private CheckBox checkBox8;
        private TabPage tabPage3;
        private GroupBox groupBox4;
        private Button button4;
        private SAK selector1;
        private Button button5;
        private SAK selector2;
        private TabPage tabPage4;
        private TextBox textBox2;
        private Label label6;
        private Label label7;
        private NumericUpDown numericUpDown2;
        private Label label8;
        private Label label9;
        private NumericUpDown numericUpDown3;
        private Label label10;
        private TabPage tabPage5;
        private TabPage tabPage6;
        private CheckBox checkBox9;
        private TabPage tabPage7;
        private CheckBox checkBox10;
        private CheckBox checkBox11;
        private TabPage tabPage8;
        private GroupBox groupBox5;
        private Button button6;
        private GroupBox groupBox6;
        private CheckBox checkBox12;
        private CheckBox checkBox13;
        private CheckBox checkBox14;
        private CheckBox checkBox15;
        private CheckBox checkBox16;
        private TabPage tabPage9;
        private CheckBox checkBox17;
        private CheckBox checkBox18;
        private CheckBox checkBox19;
        private CheckBox checkBox20;
        private CheckBox checkBox21;
        private CheckBox checkBox22;
        private CheckBox checkBox23;
        private CheckBox checkBox24;
        private CheckBox checkBox25;
        private CheckBox checkBox26;
        private CheckBox checkBox27;
        private TabPage tabPage10;
        private CheckBox checkBox28;
        private CheckBox checkBox29;
        private CheckBox checkBox30;
        private CheckBox checkBox31;
        private CheckBox checkBox32;
        private CheckBox checkBox33;
        private CheckBox checkBox34;
        private CheckBox checkBox35;
        private CheckBox checkBox36;
        private CheckBox checkBox37;
        private CheckBox checkBox38;
        private CheckBox checkBox39;
        private CheckBox checkBox40;
        private CheckBox checkBox41;
        private TabPage tabPage11;
        private GroupBox groupBox7;
        private Label label11;
        private TextBox textBox3;
        private CheckBox checkBox42;
        private TextBox textBox4;
        private CheckBox checkBox43;
        private TextBox textBox5;
        private CheckBox checkBox44;
        private GroupBox groupBox8;
        private CheckBox checkBox45;
        private Label label12;
        private NumericUpDown numericUpDown4;
        private Label label13;
        private Label label14;
        private TabPage tabPage12;
        private GroupBox groupBox9;
        private Label label15;
        private GroupBox groupBox10;
        private Label label16;
        private GroupBox groupBox11;
        private Label label17;
        private GroupBox groupBox12;
        private Label label18;
        private Label label19;
        private TabPage tabPage13;
        private GroupBox groupBox13;
        private CheckBox checkBox46;
        private Label label20;
        private Label label21;
        private Label label22;
        private Button button7;
        private CheckBox checkBox47;
        private CheckBox checkBox48;
        private TabPage tabPage14;
        private GroupBox groupBox14;
        private Label label23;
        private TextBox textBox6;
        private Label label24;
        private TextBox textBox7;
        private Label label25;
        private TextBox textBox8;
        private Label label26;
        private CheckBox checkBox49;
        private TabPage tabPage15;
        private TabPage tabPage16;
        private GroupBox groupBox15;
        private Label label27;
        private Label label28;
        private NumericUpDown numericUpDown5;
        private Label label29;
        private Label label30;
        private NumericUpDown numericUpDown6;
        private Label label31;
        private TextBox textBox9;
        private Label label32;
        private TextBox textBox10;
        private Label label33;
        private TextBox textBox11;
        private GroupBox groupBox16;
        private Label label34;
        private Label label35;
        private NumericUpDown numericUpDown7;
        private Label label36;
        private Label label37;
        private NumericUpDown numericUpDown8;
        private Label label38;
        private TextBox textBox12;
        private Label label39;
        private TextBox textBox13;
        private Label label40;
        private TextBox textBox14;
        private TabPage tabPage17;
        private GroupBox groupBox17;
        private Label label41;
        private Button button8;
        private Button button9;
        private Label label42;
        private TextBox textBox15;
        private Label label43;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private Label label44;
        private CheckBox checkBox50;
        private TextBox textBox16;
        private Label label45;
        private TextBox textBox17;
        private Label label46;
        private ComboBox comboBox2;
        private Label label47;
        private TextBox textBox18;
        private Label label48;
        private TextBox textBox19;
        private Label label49;
        private TabPage tabPage18;
        private GroupBox groupBox18;
        private CheckBox checkBox51;
        private Button button10;
        private Button button11;
        private Panel panel1;
        private Label label50;
        private CheckBox checkBox52;
        private CheckBox checkBox53;
        private TabPage tabPage19;
        private Label label51;
        private Label label52;
        private Button button12;
        private Panel panel2;
        private CheckBox checkBox54;
        private CheckBox checkBox55;
        private CheckBox checkBox56;
        private Label label53;
        private Button button13;
        private Button button14;
        private PictureBox pictureBox2;
        private Label label54;
        private CheckBox checkBox57;
        private Label label55;
        private Label label56;
        private TabPage tabPage20;
        private CheckBox checkBox58;
        private CheckBox checkBox59;
        private CheckBox checkBox60;
        private Label label57;
        private NumericUpDown numericUpDown9;
        private Label label58;
        private Label label59;
        private NumericUpDown numericUpDown10;
        private Label label60;
        private TabPage tabPage21;
        private GroupBox groupBox19;
        private CheckBox checkBox61;
        private GroupBox groupBox20;
        private CheckBox checkBox62;
        private TabPage tabPage22;
        private CheckBox checkBox63;
        private GroupBox groupBox21;
        private Button button15;
        private SAK selector3;
        private Button button16;
        private SAK selector4;
        private TabPage tabPage23;
        private CheckBox checkBox64;
        private CheckBox checkBox65;
        private Label label61;
        private NumericUpDown numericUpDown11;
        private Label label62;
        private Label label63;
        private NumericUpDown numericUpDown12;
        private Label label64;
        private Label label65;
        private NumericUpDown numericUpDown13;
        private TabPage tabPage24;
        private CheckBox checkBox66;
        private CheckBox checkBox67;
        private TabPage tabPage25;
        private GroupBox groupBox22;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private RadioButton radioButton3;
        private Label label66;
        private Button button17;

        /// <summary>
        /// V() runs first, ahead of the NR.K(this) check. When that check is true the constructor
        /// ends there, leaving owner, viewBinder and prefs null and both flags false.
        /// </summary>
        public NU(ZU owner)
        {
            this.V();
            if (NR.K(this)) { return; }

            this.owner = owner;
            this.flag1 = ZQK.Y(73344) != 0;
            this.flag2 = ZQK.Y(73348) != 0;
            this.bitmap1 = null;
            this.bitmapData1 = null;
            this.bitmap2 = null;
            this.bitmapData2 = null;
            // KR receives the three controls as they stand after V() has run, so this line must
            // stay below the V() call.
            this.viewBinder = new KR(this.treeListView1, this.tabControl1, this.olvColumn1);

            this.prefs = NR.nxu(CQK.Y(20100));
        }

        /// <summary>
        /// This and each of the other (sender, args) overloads pass the form, sender and args to a
        /// static delegate; the handling itself happens in that delegate's target.
        /// </summary>
        private void Y(object sender, EventArgs e)
        {
            HTW.Y.Invoke(this, sender, e);
        }

        private void Y(object sender, FormClosingEventArgs e)
        {
            ETW.Y.Invoke(this, sender, e);
        }

        private void K(object sender, EventArgs e)
        {
            GTW.Y.Invoke(this, sender, e);
        }

        private void J(object sender, EventArgs e)
        {
            UTW.Y.Invoke(this, sender, e);
        }

        private void Y(object sender, KeyPressEventArgs e)
        {
            PTW.Y.Invoke(this, sender, e);
        }

        private void Y(object sender, SplitterEventArgs e)
        {
            VTW.Y.Invoke(this, sender, e);
        }

        /// <summary>
        /// Parameterless public methods, whether void or bool-returning, pass only the form to
        /// their own delegate; a bool result is returned exactly as the delegate gives it.
        /// </summary>
        public void Y()
        {
            OTW.Y.Invoke(this);
        }

        public void K()
        {
            XTW.Y.Invoke(this);
        }

        public bool oet()
        {
            return YDW.Y.Invoke(this);
        }

        private void L(object sender, EventArgs e)
        {
            KDW.Y.Invoke(this, sender, e);
        }

        private void T(object sender, EventArgs e)
        {
            MDW.Y.Invoke(this, sender, e);
        }

        private void D(object sender, EventArgs e)
        {
            JDW.Y.Invoke(this, sender, e);
        }

        private void C(object sender, EventArgs e)
        {
            LDW.Y.Invoke(this, sender, e);
        }

        /// <summary>
        /// A static font getter that takes no form. QU's constructor calls it and applies the font
        /// only when the result is not null, so null must remain a valid return.
        /// </summary>
        public static System.Drawing.Font oeu()
        {
            return TDW.Y.Invoke();
        }

        public static System.Drawing.Font oew()
        {
            return DDW.Y.Invoke();
        }

        private void Z(object sender, EventArgs e)
        {
            RDW.Y.Invoke(this, sender, e);
        }

        private void B(object sender, EventArgs e)
        {
            CDW.Y.Invoke(this, sender, e);
        }

        private void N(object sender, EventArgs e)
        {
            ZDW.Y.Invoke(this, sender, e);
        }

        public void J()
        {
            BDW.Y.Invoke(this);
        }

        public bool oex()
        {
            return SDW.Y.Invoke(this);
        }

        public void L()
        {
            NDW.Y.Invoke(this);
        }

        public bool oey()
        {
            return WDW.Y.Invoke(this);
        }

        public void T()
        {
            IDW.Y.Invoke(this);
        }

        public bool oez()
        {
            return ADW.Y.Invoke(this);
        }

        private void W(object sender, EventArgs e)
        {
            FDW.Y.Invoke(this, sender, e);
        }

        public void D()
        {
            QDW.Y.Invoke(this);
        }

        public bool ofa()
        {
            return HDW.Y.Invoke(this);
        }

        public void C()
        {
            EDW.Y.Invoke(this);
        }

        public bool ofb()
        {
            return GDW.Y.Invoke(this);
        }

        public void Z()
        {
            UDW.Y.Invoke(this);
        }

        public bool ofc()
        {
            return PDW.Y.Invoke(this);
        }

        public void B()
        {
            VDW.Y.Invoke(this);
        }

        public bool ofd()
        {
            return ODW.Y.Invoke(this);
        }

        public void N()
        {
            XDW.Y.Invoke(this);
        }

        public bool ofe()
        {
            return YRW.Y.Invoke(this);
        }

        public void W()
        {
            KRW.Y.Invoke(this);
        }

        public bool off()
        {
            return MRW.Y.Invoke(this);
        }

        public void I()
        {
            JRW.Y.Invoke(this);
        }

        public bool ofg()
        {
            return LRW.Y.Invoke(this);
        }

        private void I(object sender, EventArgs e)
        {
            TRW.Y.Invoke(this, sender, e);
        }

        private void A(object sender, EventArgs e)
        {
            DRW.Y.Invoke(this, sender, e);
        }

        /// <summary>
        /// Takes one string and passes it along with the form to its delegate.
        /// </summary>
        private void Y(string text)
        {
            RRW.Y.Invoke(this, text);
        }

        public void A()
        {
            CRW.Y.Invoke(this);
        }

        public bool ofh()
        {
            return ZRW.Y.Invoke(this);
        }

        public void F()
        {
            BRW.Y.Invoke(this);
        }

        public bool ofi()
        {
            return SRW.Y.Invoke(this);
        }

        private void F(object sender, EventArgs e)
        {
            NRW.Y.Invoke(this, sender, e);
        }

        private void Q()
        {
            WRW.Y.Invoke(this);
        }

        public void H()
        {
            IRW.Y.Invoke(this);
        }

        public bool ofj()
        {
            return ARW.Y.Invoke(this);
        }

        public void E()
        {
            FRW.Y.Invoke(this);
        }

        public bool ofk()
        {
            return QRW.Y.Invoke(this);
        }

        private void Q(object sender, EventArgs e)
        {
            HRW.Y.Invoke(this, sender, e);
        }

        private void H(object sender, EventArgs e)
        {
            ERW.Y.Invoke(this, sender, e);
        }

        public void G()
        {
            GRW.Y.Invoke(this);
        }

        public bool ofl()
        {
            return URW.Y.Invoke(this);
        }

        private void E(object sender, EventArgs e)
        {
            PRW.Y.Invoke(this, sender, e);
        }

        private void G(object sender, EventArgs e)
        {
            VRW.Y.Invoke(this, sender, e);
        }

        public void U()
        {
            ORW.Y.Invoke(this);
        }

        public bool ofm()
        {
            return XRW.Y.Invoke(this);
        }

        private void U(object sender, EventArgs e)
        {
            YCW.Y.Invoke(this, sender, e);
        }

        private void V(object sender, EventArgs e)
        {
            KCW.Y.Invoke(this, sender, e);
        }

        private void O(object sender, EventArgs e)
        {
            MCW.Y.Invoke(this, sender, e);
        }

        private void X(object sender, EventArgs e)
        {
            JCW.Y.Invoke(this, sender, e);
        }

        private void YK(object sender, EventArgs e)
        {
            LCW.Y.Invoke(this, sender, e);
        }

        private void KK(object sender, EventArgs e)
        {
            TCW.Y.Invoke(this, sender, e);
        }

        /// <summary>
        /// Static and argumentless; returns a Bitmap together with a byte array, matching the
        /// bitmap/bytes field pairs.
        /// </summary>
        private static System.ValueTuple<System.Drawing.Bitmap, byte[]> oev()
        {
            return DCW.Y.Invoke();
        }

        /// <summary>
        /// Disposal, including the disposing flag, goes to a delegate instead of being done inline.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            RCW.Y.Invoke(this, disposing);
        }

        /// <summary>
        /// Called first from the constructor, before the NR.K check.
        /// </summary>
        private void V()
        {
            CCW.Y.Invoke(this);
        }

        /// <summary>
        /// A nested holder that pairs a string field with a bool test over a ListViewItem, which is
        /// the shape of a predicate over list view items.
        /// </summary>
        private sealed class SU
        {
            public string fli;

            /// <summary>
            /// The result comes from a delegate that receives this holder, so the delegate can read
            /// fli.
            /// </summary>
            internal bool Y(ListViewItem item)
            {
                return RXQ.Y.Invoke(this, item);
            }
        }
    }
}
