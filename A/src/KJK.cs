using System;
using System.ComponentModel;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Sputnik;
using Sputnik.LGenerics;
using Sputnik.LObject;
using Sputnik.LWrappers;

namespace A
{
    public sealed partial class KJK : UserControl
    {
        private IMK dej;
        private AMK dek;
        private static string del;
        private static string dem;
        private static string den;
        private static readonly string[] deo;
        private readonly UPrefs dep;
        private JKK deq;
        private UArrayManager<CMK> der;
        private bool des;
        private bool det;
        private bool deu;
        private USafeDictionary<string, bool> dev;
        private readonly USafeDictionary<string, FJ> dew;
        private USafeDictionary<string, FJ> dex;
        private FJ dey;
        private FJ dez;
        private decimal dfa;
        private bool dfb;
        private bool dfc;
        private KC dfd;
        private WMK[] dfe;
        private readonly USafeDictionary<WJ, WMK> dff;
        private WJ[] dfg;
        private IContainer dfh;
        private TreeListView dfi;
        private ToolStrip dfj;
        private ToolStripDropDownButton dfk;
        private ToolStripSeparator dfl;
        private ToolStripButton dfm;
        private ToolStripLabel dfn;
        private OLVColumn dfo;
        private SplitContainer dfp;
        private ToolStripButton dfq;
        private ObjectListView dfr;
        private OLVColumn dfs;
        private OLVColumn dft;
        private ToolStrip dfu;
        private ToolStripLabel dfv;
        private ImageList dfw;
        private ToolStripButton dfx;
        private ToolStripButton dfy;
        private ContextMenuStrip dfz;
        private ToolStripMenuItem dga;
        private ToolStripMenuItem dgb;
        public KJK()
        {
            dfe = new WMK[ZQK.Y(98016)];
            dff = new USafeDictionary<WJ, WMK>();
            dfg = new WJ[ZQK.Y(98020)];
            V();
            if (NR.K(this))
            {
                return;
            }

            dep = NR.nxu(CQK.Y(405044));
            KBM.Y(dfu);
            KBM.Y(dfj);
            dej = null;
            dek = null;
            this.Properties = new KC();
            this.Properties.Y += Y;
            der = new UArrayManager<CMK>(Array.Empty<CMK>());
            des = ZQK.Y(98024) != 0;
            det = ZQK.Y(98028) != 0;
            deu = ZQK.Y(98032) != 0;
            dew = new USafeDictionary<string, FJ>();
            dex = new USafeDictionary<string, FJ>();
            dey = new FJ();
            dez = new FJ();
            dfa = 0m;
            dfb = ZQK.Y(98036) != 0;
            this.CanSaveSets = ZQK.Y(98040) != 0;
            dfs.AspectGetter = 
                delegate (object item)
                {
                    if (item is WMK)
                    {
                        return ((WMK)item).gbe;
                    }

                    return null;
                };
            dfs.AspectToStringConverter = 
                delegate (object value)
                {
                    if (value is string)
                    {
                        return (string)value;
                    }

                    return null;
                };
            dfs.ImageGetter = Y;
            dft.AspectGetter = 
                delegate (object item)
                {
                    if (item is WMK)
                    {
                        return ((WMK)item).gbd;
                    }

                    return null;
                };
            dft.AspectToStringConverter = okk;
            dft.ImageGetter = K;
            J();
        }

        static KJK()
        {
            string[] names = new string[ZQK.Y(98044)];
            names[ZQK.Y(98048)] = CQK.Y(410317);
            names[ZQK.Y(98052)] = CQK.Y(410288);
            names[ZQK.Y(98056)] = CQK.Y(404989);
            deo = names;
        }

        public bool CanSaveSets { get; set; }
        public KC Properties { get; set; }

        public void Y(JKK owner)
        {
            deq = owner;
        }

        public void L()
        {
            ZNI.Y(dfp, 1u, ZQK.Y(98252));
        }

        public void T()
        {
            ZNI.Y(dfp, 0u, dfp.Width - ZQK.Y(98256));
        }

        public string okb()
        {
            return this.Properties.Name;
        }

        private void D()
        {
            dfi.Height = dfp.Panel1.ClientSize.Height;
            dfi.Left = ZQK.Y(98260);
            dfi.Width = dfp.Panel1.ClientSize.Width - ZQK.Y(98260);
        }

        public void I()
        {
            L();
        }

        public bool okd()
        {
            return dey == dez;
        }

        private void E()
        {
            if (dfi != null)
            {
                F();
            }
        }

        private void Y(object sender, global::System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = (ZQK.Y(98252) != 0);
        }

        internal sealed partial class WMK
        {
            public bool gba;
            public uint gbb;
            public CheckState gbc;
            public WJ gbd;
            public string gbe;
            public WMK gbg;
            public WMK[] gbh;

            public WMK(WMK[] children, string name)
            {
                gbb = (uint)ZQK.Y(133704);
                gbc = (CheckState)ZQK.Y(133708);
                gbe = name;
                gbf = JJ.Y;
                gbh = children;
                WMK[] items = gbh;
                for (int i = ZQK.Y(133712); i < items.Length; i += ZQK.Y(133716))
                {
                    items[i].gbg = this;
                }

                gba = ZQK.Y(133720) != 0;
            }

            public WMK(WJ key, string name, JJ kind = null)
            {
                gbb = (uint)ZQK.Y(133724);
                gbc = (CheckState)ZQK.Y(133728);
                gbd = key;
                gbe = name;
                gbf = kind ?? JJ.Y;
                gbg = null;
                gbh = null;
                gba = ZQK.Y(133732) != 0;
            }
        }

        public delegate void AMK(KJK source);

        public delegate void IMK(KJK source);
    }
}
