using System.ComponentModel;
using System.Windows.Forms;
using A.Properties;
using Sputnik.LBinary;
using Sputnik.LObject;
using Sputnik.LObject.EntityHelper;
using Sputnik.LObject.MAPResourceProviders;

namespace A
{
    public sealed partial class SMK : Form
    {
        private readonly JKK ddv;
        private CMK ddw;
        private IContainer ddx;
        private Button ddy;
        private Button ddz;
        private KJK dea;
        private Button deb;
        public SMK(JKK owner)
        {
            Y();
            if (NR.K(this))
            {
                return;
            }

            ddv = owner;
            ddw = null;
            dea.Y(owner);
            dea.Y(ZQK.Y(96036) != 0);
            dea.T();
            dea.Y(owner.cts);
        }
    }
}
