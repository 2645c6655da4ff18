using System.ComponentModel;
using System.Windows.Forms;
using Sputnik.LBinary;
using Sputnik.LObject.MAPResourceProviders;
using Sputnik.LObject.TEResourceProvider;
using Sputnik.LObject.EntityBuilder;

namespace A
{
    public sealed partial class BMK : Form
    {
        private readonly JKK ddm;
        private readonly UParameters ddn;
        private CMK ddo;
        private IContainer ddp;
        private KJK ddq;
        private Button ddr;
        private Button dds;
        private Button ddt;
        private Button ddu;
        public BMK(JKK owner, global::Sputnik.LBinary.UParameters parameters)
        {
            Y();
            if (NR.K(this))
            {
                return;
            }

            ddm = owner;
            ddn = parameters;
            ddo = null;
            ddq.Y(owner);
            ddq.T();
            ddq.Y(owner.cts);
        }
    }
}
