namespace A
{
    using A;

    using MySql.Data.MySqlClient;

    using PitbullPro.Properties;

    using Sputnik;
    using Sputnik.LGenerics;
    using Sputnik.LMath;
    using Sputnik.LNbt;
    using Sputnik.LString;

    using SputnikGame.LInventorySystem;

    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Threading;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Forms;
    using System.Windows.Forms.Integration;
    using System.Windows.Media;
    using System.Windows.Navigation;

    using Color = System.Windows.Media.Color;
    using TextBox = System.Windows.Controls.TextBox;
    using Timer = System.Windows.Forms.Timer;

    public sealed class BFK
    {
        public BFK(string key, string title, Bitmap image, DG value = DG.Y)
        {
            Y = key;
            ety = image;
            K = title;
            etz = (uint)ZQK.Y(130396);
            eua = null;
            eub = value;
        }

        public BFK(string key, string title, uint itemID, DG value = DG.Y)
        {
            Y = key;
            K = title;
            etz = itemID;
            eua = null;
            var icon = JAK.Y(ZQK.Y(130400) != 0, itemID);
            if (icon == null)
            {
                ety = null;
            }
            else
            {
                ety = new Bitmap((System.Drawing.Image)icon.get_Y());
            }

            eub = value;
        }

        public BFK(string key, string title, string itemCode, DG value = DG.Y)
        {
            Y = key;
            K = title;
            etz = (uint)ZQK.Y(130404);
            eua = null;
            ety = null;
            FFK item = null;
            if (DTD.Y(IFK.euf, itemCode, ref item))
            {
                eua = item;
                ety = new Bitmap((System.Drawing.Image)eua.get_Y());
            }

            eub = value;
        }

        public string Y;

        public Bitmap ety;

        public string K;

        public uint etz;

        public FFK eua;

        public DG eub;
    }

    [Designer("System.Windows.Forms.Design.ControlDesigner, System.Design")]
    [DesignerSerializer("System.ComponentModel.Design.Serialization.TypeCodeDomSerializer , System.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public sealed class DFK : ElementHost
    {
        public DFK()
        {
            etg = new MG();
            eti = ZQK.Y(130124) != 0;

            Child = etg;
            BackColorTransparent = ZQK.Y(130128) != 0;
            etg.IsReadOnly = ZQK.Y(130132) != 0;
            ATR.Y(etg, ZQK.Y(130136));
            etg.HorizontalScrollBarVisibility = (ScrollBarVisibility)ZQK.Y(130140);
            etg.VerticalScrollBarVisibility = (ScrollBarVisibility)ZQK.Y(130144);
            YND.Y(etg.Document, ZQK.Y(130148) != 0);

            var firstParagraph = etg.Document.Blocks.FirstBlock as Paragraph;
            if (firstParagraph != null)
            {
                firstParagraph.LineHeight = ZQK.nrr(130152);
            }

            BTR.Y(UYT.K(etg), ZQK.Y(130160) != 0);
            etg.TextChanged += Y;

            etg.IsUndoEnabled = ZQK.Y(130164) != 0;
            etg.AcceptsTab = ZQK.Y(130168) != 0;
            etg.AcceptsReturn = ZQK.Y(130172) != 0;
            var range = DocumentRange;
            if (range == null)
            {
                return;
            }

            var start = range.Start;
            if (start == null)
            {
                return;
            }

            var startParagraph = start.Paragraph;
            if (startParagraph == null)
            {
                return;
            }

            var inlines = startParagraph.Inlines;
            if (inlines == null)
            {
                return;
            }

            VSD.K(inlines, "");
        }

        public bool AllowNavigation
        {
            get
            {
                return MRQ.Y.Invoke(this);
            }

            set
            {
                JRQ.Y.Invoke(this, value);
            }
        }

        public bool ReadOnly
        {
            get
            {
                return LRQ.Y.Invoke(this);
            }

            set
            {
                TRQ.Y.Invoke(this, value);
            }
        }

        public bool WordWrap
        {
            get
            {
                return DRQ.Y.Invoke(this);
            }

            set
            {
                RRQ.Y.Invoke(this, value);
            }
        }

        public bool DetectUrls
        {
            get
            {
                return CRQ.Y.Invoke(this);
            }

            set
            {
                ZRQ.Y.Invoke(this, value);
            }
        }

        public string DocumentText
        {
            get
            {
                return BRQ.Y.Invoke(this);
            }

            set
            {
                SRQ.Y.Invoke(this, value);
            }
        }

        public TextSelection Selection
        {
            get
            {
                return NRQ.Y.Invoke(this);
            }
        }

        public TextRange DocumentRange
        {
            get
            {
                return WRQ.Y.Invoke(this);
            }
        }

        public TextRange SelectionRange
        {
            get
            {
                return IRQ.Y.Invoke(this);
            }
        }

        public ScrollBarVisibility HorizontalScrollBarVisibility
        {
            get
            {
                return ARQ.Y.Invoke(this);
            }

            set
            {
                FRQ.Y.Invoke(this, value);
            }
        }

        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get
            {
                return QRQ.Y.Invoke(this);
            }

            set
            {
                HRQ.Y.Invoke(this, value);
            }
        }

        public event TextChangedEventHandler ContentChanged
        {
            add
            {
                ERQ.Y.Invoke(this, value);
            }

            remove
            {
                GRQ.Y.Invoke(this, value);
            }
        }

        protected override void Dispose(bool disposing)
        {
            PRQ.Y.Invoke(this, disposing);
        }

        public void Y()
        {
            VRQ.Y.Invoke(this);
        }

        public void K()
        {
            ORQ.Y.Invoke(this);
        }

        public void Y(UE[] entries)
        {
            XRQ.Y.Invoke(this, entries);
        }

        public void K(UE[] entries)
        {
            YCQ.Y.Invoke(this, entries);
        }

        public void J()
        {
            KCQ.Y.Invoke(this);
        }

        public void L()
        {
            MCQ.Y.Invoke(this);
        }

        public string Y(string text)
        {
            return JCQ.Y.Invoke(this, text);
        }

        public string Y(TextRange range)
        {
            return LCQ.Y.Invoke(this, range);
        }

        public string K(TextRange range)
        {
            return TCQ.Y.Invoke(this, range);
        }

        public void Y(TextRange range, string text)
        {
            DCQ.Y.Invoke(this, range, text);
        }

        public void K(string text)
        {
            RCQ.Y.Invoke(this, text);
        }

        public void T()
        {
            CCQ.Y.Invoke(this);
        }

        public void D()
        {
            ZCQ.Y.Invoke(this);
        }

        public void Y(Font font)
        {
            BCQ.Y.Invoke(this, font);
        }

        public bool ono()
        {
            return SCQ.Y.Invoke(this);
        }

        public void Y(string text, bool flag = false)
        {
            NCQ.Y.Invoke(this, text, flag);
        }

        public void K(string text, bool flag = false)
        {
            WCQ.Y.Invoke(this, text, flag);
        }

        private void J(string text, bool flag = false)
        {
            ICQ.Y.Invoke(this, text, flag);
        }

        private void L(string text, bool flag = false)
        {
            ACQ.Y.Invoke(this, text, flag);
        }

        public void Y(string text, string value, uint id)
        {
            FCQ.Y.Invoke(this, text, value, id);
        }

        public void Y(WAK item)
        {
            QCQ.Y.Invoke(this, item);
        }

        public void Y(WAK item, string text)
        {
            HCQ.Y.Invoke(this, item, text);
        }

        public void C(string text, string value, bool flag, bool secondFlag)
        {
            ECQ.Y.Invoke(this, text, value, flag, secondFlag);
        }

        public void Y(string text, Bitmap bitmap)
        {
            GCQ.Y.Invoke(this, text, bitmap);
        }

        public void Y(string text, Bitmap bitmap, uint id)
        {
            UCQ.Y.Invoke(this, text, bitmap, id);
        }

        public void Y(Bitmap bitmap)
        {
            PCQ.Y.Invoke(this, bitmap);
        }

        public Size Y(Bitmap bitmap, out bool scaled)
        {
            return VCQ.Y.Invoke(this, bitmap, out scaled);
        }

        public Size K(Bitmap bitmap, out bool scaled)
        {
            return OCQ.Y.Invoke(this, bitmap, out scaled);
        }

        public void Z()
        {
            XCQ.Y.Invoke(this);
        }

        public void B()
        {
            YZQ.Y.Invoke(this);
        }

        public void N()
        {
            KZQ.Y.Invoke(this);
        }

        public void W()
        {
            MZQ.Y.Invoke(this);
        }

        private void Y(object sender, TextChangedEventArgs e)
        {
            JZQ.Y.Invoke(this, sender, e);
        }

        private static void Y(object sender, RequestNavigateEventArgs e)
        {
            LZQ.Y.Invoke(sender, e);
        }

        private static string onp(string text)
        {
            return TZQ.Y.Invoke(text);
        }

        private void Y(string text, TextPointer pointer, int offset)
        {
            DZQ.Y.Invoke(this, text, pointer, offset);
        }

        private static void Y(USafeDictionary<int, bool> seen, UArrayManager<IAK> ranges, string text, TextPointer pointer, int offset)
        {
            RZQ.Y.Invoke(seen, ranges, text, pointer, offset);
        }

        private static void K(USafeDictionary<int, bool> seen, UArrayManager<IAK> ranges, string text, TextPointer pointer, int offset)
        {
            CZQ.Y.Invoke(seen, ranges, text, pointer, offset);
        }

        public void I()
        {
            ZZQ.Y.Invoke(this);
        }

        public void A()
        {
            BZQ.Y.Invoke(this);
        }

        private void Y(object sender, EventArgs e)
        {
            SZQ.Y.Invoke(this, sender, e);
        }

        public static string onn()
        {
            return NZQ.Y.Invoke();
        }

        public void Y(JKK owner, DJ context, string text, uint id, Color color)
        {
            WZQ.Y.Invoke(this, owner, context, text, id, color);
        }

        public void K(uint id)
        {
            IZQ.Y.Invoke(this, id);
        }

        public void Y(JKK owner, UItemStack stack, DJ context)
        {
            AZQ.Y.Invoke(this, owner, stack, context);
        }

        public void Y(WCK entry)
        {
            FZQ.Y.Invoke(this, entry);
        }

        public void Y(ORK entry)
        {
            QZQ.Y.Invoke(this, entry);
        }

        public void K(ORK entry)
        {
            HZQ.Y.Invoke(this, entry);
        }

        public void K(WCK entry)
        {
            EZQ.Y.Invoke(this, entry);
        }

        public void J(WCK entry)
        {
            GZQ.Y.Invoke(this, entry);
        }

        public void Y(JKK owner, ALK value, FD entry, DJ context)
        {
            UZQ.Y.Invoke(this, owner, value, entry, context);
        }

        public void Y(JKK owner, ED value, DJ context)
        {
            PZQ.Y.Invoke(this, owner, value, context);
        }

        public sealed class WAK
        {
            public WAK()
            {
                hcs = null;
            }

            public void Y()
            {
                BXH.Y.Invoke(this);
            }

            public bool osn()
            {
                return SXH.Y.Invoke(this);
            }

            private void K()
            {
                NXH.Y.Invoke(this);
            }

            private void J()
            {
                WXH.Y.Invoke(this);
            }

            public DFK hcs;

            public TextRange hct;

            public string hcu;

            public string hcv;
        }

        private sealed class IAK
        {
            public IAK(TextPointer start, TextPointer end, string text)
            {
                Y = new TextRange(start, end);
                hcw = text;
            }

            public readonly TextRange Y;

            public readonly string hcw;
        }

        private bool ete;

        public static string etf = CQK.Y(52462);

        public MG etg;

        public bool eth;

        public bool eti;

        private bool etj;

        private bool etk;

        private bool etl;

        private bool etm;
    }
}
