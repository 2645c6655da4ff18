using Sputnik.LBinary;
using Sputnik.LDateTime;
using Sputnik.LEncryption;
using Sputnik.LEngine;
using Sputnik.LWrappers;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LWorld.LEntities.LTypes;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;

namespace A
{
    /// <summary>
    /// Game server that is both IGame and IServer. Nearly every member forwards to a static helper
    /// with this as the first argument, so the behaviour sits in those helpers.
    /// </summary>
    public sealed class TZ : RJ, SputnikGame.LInterfaces.IGame, SputnikGame.LInterfaces.IServer
    {
        private Thread afd;

        private Thread afe;

        public readonly WB aff;

        private bool afg;

        /// <summary>
        /// Holds the most recently constructed TZ. The constructor sets it before any other work,
        /// so it is non-null even if construction later throws.
        /// </summary>
        public static TZ afh;

        public JW afk;

        private readonly object afl;

        private readonly object afm;

        public BS afn;

        public ZS afo;

        public NS afp;

        public NB afq;

        public HB afr;

        public GB afs;

        public DS aft;

        public OQ afu;

        public UN afv;

        public BC afw;

        public bool afx;

        public ulong afy;

        private readonly WW afz;

        public readonly SN aga;

        public MS agb;

        public EJ agc;

        public bool agd;

        public ulong age;

        public BB agg;

        public RB agh;

        public DW agi;

        public CC agj;

        public VZ agk;

        public QB agl;

        public AS agm;

        public TZ(VZ host = null)
        {
            // Set first so that code called from later in this constructor can already reach the
            // instance through afh.
            afh = this;

            afi = new Sputnik.UParser.LSpk.USpk();
            afi.Console = new RC(this);

            BD.Y();
            // Each path below is created only when XQK.Y reports it absent, so an existing path
            // and its files are left as they are on restart.
            if (!XQK.Y(CQK.Y(64821)))
            {
                bool created = OQK.Y(CQK.Y(64821));
            }
            // Both DZ statics must be assigned before DZ.Y() runs. DZ.agn must also exist before
            // the connection settings are read further down.
            DZ.ago = new Sputnik.LSqLite.USqLiteData(CQK.Y(64834));
            DZ.agn = new UPrefs();
            DZ.Y();

            DL.vq = new DL();

            // A new key is made and written to BZ.agu only when that file is missing, and later
            // starts reuse the stored one. SYL.Y receives the key only after it has been written.
            if (!NGK.Y(BZ.agu))
            {
                UCryptoKey uCryptoKey = new UCryptoKey(ZQK.Y(26972));
                string text = KCJ.Y(uCryptoKey, ZQK.Y(26976) != 0);
                bool saved = ORJ.Y(BZ.agu, text);
                SYL.Y(uCryptoKey);
            }

            // afj stays null when the file at BZ.agu still does not exist after the step above.
            afj = (NGK.Y(BZ.agu) ? PRJ.Y(ERJ.Y(BZ.agu)) : null);
            if (!XQK.Y(CQK.Y(55526)))
            {
                bool created = OQK.Y(CQK.Y(55526));
            }
            // The two files below are written only when this path is first created. If the path
            // exists but a file is later deleted, it is not recreated here.
            if (!XQK.Y(CQK.Y(64849)))
            {
                bool created = OQK.Y(CQK.Y(64849));
                string text2 = CQK.Y(64880);
                text2 = VPK.Y(text2, CQK.Y(52462));
                text2 = VPK.Y(text2, CQK.Y(64955));
                text2 = VPK.Y(text2, CQK.Y(65125));
                text2 = VPK.Y(text2, CQK.Y(65335));
                text2 = VPK.Y(text2, CQK.Y(52462));
                text2 = VPK.Y(text2, CQK.Y(65495));
                bool saved = ORJ.Y(CQK.Y(65647), text2);
                string text3 = CQK.Y(65700);
                text3 = VPK.Y(text3, CQK.Y(65836));
                bool savedSecond = ORJ.Y(CQK.Y(55834), text3);
            }
            if (!XQK.Y(CQK.Y(65959)))
            {
                bool created = OQK.Y(CQK.Y(65959));
                // Both this text and text5 start from BZ.ags, which BZ's static constructor
                // assigns before first use.
                string text4 = ZEK.Y(CQK.Y(65974), BZ.ags, CQK.Y(65997));
                text4 = VPK.Y(text4, CQK.Y(52462));
                text4 = VPK.Y(text4, CQK.Y(66002));
                text4 = VPK.Y(text4, CQK.Y(66101));
                text4 = VPK.Y(text4, CQK.Y(66241));
                text4 = VPK.Y(text4, CQK.Y(52462));
                text4 = VPK.Y(text4, CQK.Y(66324));
                text4 = VPK.Y(text4, CQK.Y(52462));
                text4 = VPK.Y(text4, CQK.Y(66480));
                text4 = VPK.Y(text4, CQK.Y(66654));
                text4 = VPK.Y(text4, CQK.Y(66826));
                text4 = VPK.Y(text4, CQK.Y(52462));
                text4 = VPK.Y(text4, CQK.Y(66851));
                text4 = VPK.Y(text4, CQK.Y(66987));
                text4 = VPK.Y(text4, CQK.Y(52462));
                text4 = VPK.Y(text4, CQK.Y(67034));
                bool saved = ORJ.Y(CQK.Y(67097), text4);
            }
            if (!XQK.Y(CQK.Y(67134)))
            {
                bool created = OQK.Y(CQK.Y(67134));
                string text5 = ZEK.Y(CQK.Y(65974), BZ.ags, CQK.Y(65997));
                text5 = VPK.Y(text5, CQK.Y(52462));
                text5 = VPK.Y(text5, CQK.Y(67165));
                text5 = VPK.Y(text5, CQK.Y(67355));
                text5 = VPK.Y(text5, CQK.Y(52462));
                text5 = VPK.Y(text5, CQK.Y(67487));
                bool saved = ORJ.Y(CQK.Y(67637), text5);
            }
            if (!XQK.Y(CQK.Y(52434)))
            {
                bool created = OQK.Y(CQK.Y(52434));
            }
            // J() runs only after every path and default file above is in place.
            J();

            // Callers must pass a host. AS below reads agk.att, so the default null host throws
            // NullReferenceException there.
            agk = host;
            base.Y((uint)ZQK.Y(26980));
            afp = new NS(this);

            // agi must exist before the connection, whose bak comes from agi.Y().
            agi = new DW();

            VN connection = new VN { bak = agi.Y() };
            BYL.Y(connection, QGK.Y(DZ.agn, CQK.Y(67690)));
            ZYL.Y(connection, CYL.Y(DZ.agn, CQK.Y(67711)));
            RYL.Y(connection, CYL.Y(DZ.agn, CQK.Y(67736)));
            connection.Serv = this;
            DYL.Y(connection, QGK.Y(DZ.agn, CQK.Y(67759)));
            TYL.Y(connection, ZQK.Y(26984) != 0);
            LYL.Y(connection, ZQK.Y(26988) != 0);
            // agf is assigned only once every setting above has been applied to the connection.
            agf = connection;
            afx = (ZQK.Y(26992) != 0);

            afq = new NB(DZ.agn);

            // afy and age both come from EUK.Y(), but from separate calls, so they need not be
            // equal.
            afy = EUK.Y();
            afl = new object();
            afm = new object();
            age = EUK.Y();
            afz = new WW();

            agl = new QB();

            // initialise managers
            afn = new BS();
            // aff, aga and afz are readonly, so only this constructor can set them. Managers built
            // with this receive a server whose later fields, from agm onward, are still unset.
            afo = new ZS(DZ.agn);
            afk = new JW(this);
            aga = new SN(this);
            aff = new WB(this);
            afr = new HB();
            afs = new GB();
            aft = new DS();
            afu = new OQ(this);
            agm = new AS(this, agk.att);
            afv = new UN();
            afw = new BC(this);

            // agb stays null after construction, because nothing in this constructor assigns it.
            agb = null;

            // EJ, BB, RB and CC each have K() called right after creation, in this order, before
            // the check below.
            agc = new EJ();
            agc.K();
            agg = new BB();
            agg.K();
            agh = new RB();
            agh.K();
            agj = new CC(this);
            agj.K();

            // This check is the last step, so the early return inside it skips nothing; every
            // field is already set.
            if (get_Y())
            {
                SD result;
                if (Y(out result))
                {
                    // Array.Empty<object>() is passed on purpose. K with one string argument binds
                    // to K(string name) rather than to this format overload.
                    K(CQK.Y(67784), Array.Empty<object>());
                    // result is read only when Y(out result) returned true.
                    if (result.get_Y())
                    {
                        K(CQK.Y(67841), Array.Empty<object>());
                        return;
                    }
                }
                else
                {
                    K(CQK.Y(67910), Array.Empty<object>());
                }
            }
        }

        public USide Side { get => AXB.Y(this); }
        public IClient Client { get => FXB.Y(this); }
        public IServer Server { get => QXB.Y(this); }
        public UEntityPlayer Player { get => HXB.Y(this); }

        /// <summary>
        /// Named like a property getter but called as a method, as the constructor does.
        /// </summary>
        [SpecialName]
        public bool get_Y()
        {
            return EXB.Y(this);
        }

        public void Y()
        {
            GXB.Y(this);
        }

        private static string Y(byte[] data, ushort seed, bool flag = false)
        {
            return UXB.Y(data, seed, flag);
        }

        private void K()
        {
            PXB.Y(this);
        }

        public void J()
        {
            VXB.Y(this);
        }

        public void L()
        {
            OXB.Y(this);
        }

        public string Y(string text, VN client, UAv av = null, bool flag = true)
        {
            return XXB.Y(this, text, client, av, flag);
        }

        public void T()
        {
            YYS.Y(this);
        }

        private void D()
        {
            KYS.Y(this);
        }

        private void C()
        {
            MYS.Y(this);
        }

        /// <summary>
        /// Callers should read result only when this returns true.
        /// </summary>
        public bool Y(out SD result)
        {
            return JYS.Y(this, out result);
        }

        /// <summary>
        /// Y(client) with one argument binds here, not to Y(VN client, FJ info = null). Pass an FJ
        /// argument to reach that overload.
        /// </summary>
        public void Y(VN client)
        {
            LYS.Y(this, client);
        }

        public (bool Success, string Name) Y(VN client, string name, string token)
        {
            return TYS.Y(this, client, name, token);
        }

        public void Y(string text, VN client)
        {
            DYS.Y(this, text, client);
        }

        public void Z(string first, string second)
        {
            RYS.Y(this, first, second);
        }

        public void B(SS source, SS target)
        {
            CYS.Y(this, source, target);
        }

        /// <summary>
        /// Y(client, flag) with two arguments binds here rather than to Y(VN client, bool flag,
        /// uint id = 0u). Give id to reach that one.
        /// </summary>
        public void Y(VN client, bool flag)
        {
            ZYS.Y(this, client, flag);
        }

        public void Y(NJ user)
        {
            BYS.Y(this, user);
        }

        public void Y(uint id, NJ user)
        {
            SYS.Y(this, id, user);
        }

        public void Y(uint id, NJ user, UParameters parameters)
        {
            NYS.Y(this, id, user, parameters);
        }

        public void Y(TT type, UParameters parameters)
        {
            WYS.Y(this, type, parameters);
        }

        public void Y(TT type, UParameters parameters, uint id)
        {
            IYS.Y(this, type, parameters, id);
        }

        public void Y(TT type, UParameters parameters, uint id, VN[] clients)
        {
            AYS.Y(this, type, parameters, id, clients);
        }

        public void Y(UParameters parameters)
        {
            FYS.Y(this, parameters);
        }

        public void Y(UParameters parameters, uint id)
        {
            QYS.Y(this, parameters, id);
        }

        public void Y(UParameters parameters, uint id, VN[] clients)
        {
            HYS.Y(this, parameters, id, clients);
        }

        public void K(UParameters parameters, uint id, VN[] clients, VN[] excluded)
        {
            EYS.Y(this, parameters, id, clients, excluded);
        }

        public void K(TT type, UParameters parameters, uint id, VN[] clients, VN[] excluded)
        {
            GYS.Y(this, type, parameters, id, clients, excluded);
        }

        public void Y(VN client, TT type, UParameters parameters, uint id = 0u)
        {
            UYS.Y(this, client, type, parameters, id);
        }

        public void Y(VN client, UParameters parameters, uint id = 0u)
        {
            PYS.Y(this, client, parameters, id);
        }

        public void Y(string text, uint id = 0u, VN[] clients = null)
        {
            VYS.Y(this, text, id, clients);
        }

        public void Y(VN client, string text, uint id = 0u)
        {
            OYS.Y(this, client, text, id);
        }

        public void K(VN client)
        {
            XYS.Y(this, client);
        }

        public void K(NJ user)
        {
            YKS.Y(this, user);
        }

        public void N()
        {
            KKS.Y(this);
        }

        public void J(VN client)
        {
            MKS.Y(this, client);
        }

        public void Y(VN client, FJ info = null)
        {
            JKS.Y(this, client, info);
        }

        public void L(VN client)
        {
            LKS.Y(this, client);
        }

        public void T(VN client)
        {
            TKS.Y(this, client);
        }

        public void Y(VN client, WK info)
        {
            DKS.Y(this, client, info);
        }

        public void ClientSendPacket(IClient client, UParameters p)
        {
            RKS.Y(this, client, p);
        }

        public void Y(VN client, string format, params object[] args)
        {
            CKS.Y(this, client, format, args);
        }

        public void Y(VN client, uint id)
        {
            ZKS.Y(this, client, id);
        }

        public void K(VN client, bool flag)
        {
            BKS.Y(this, client, flag);
        }

        public void K(VN client, VN target, bool flag)
        {
            SKS.Y(this, client, target, flag);
        }

        public void Y(VN client, bool flag, uint id = 0u)
        {
            NKS.Y(this, client, flag, id);
        }

        public void Y(VN client, VN target, bool flag, uint id = 0u)
        {
            WKS.Y(this, client, target, flag, id);
        }

        public void J(VN client, bool flag)
        {
            IKS.Y(this, client, flag);
        }

        public void J(VN client, VN target, bool flag)
        {
            AKS.Y(this, client, target, flag);
        }

        public void L(VN client, bool flag)
        {
            FKS.Y(this, client, flag);
        }

        public void L(VN client, VN target, bool flag)
        {
            QKS.Y(this, client, target, flag);
        }

        public void T(VN client, bool flag)
        {
            HKS.Y(this, client, flag);
        }

        public void T(VN client, VN target, bool flag)
        {
            EKS.Y(this, client, target, flag);
        }

        public void D(VN client, bool flag)
        {
            GKS.Y(this, client, flag);
        }

        public void D(VN client, VN target, bool flag)
        {
            UKS.Y(this, client, target, flag);
        }

        /// <summary>
        /// Y(client, parameters) with two arguments binds here, not to the overload with uint id =
        /// 0u. Pass id to reach that one.
        /// </summary>
        public void Y(VN client, UParameters parameters)
        {
            PKS.Y(this, client, parameters);
        }

        public void Y(VN client, string text, Color foreColor, Color backColor, UParameters parameters)
        {
            VKS.Y(this, client, text, foreColor, backColor, parameters);
        }

        public void Y(NJ user, PN mode = PN.Y)
        {
            OKS.Y(this, user, mode);
        }

        public bool nyw(VN client, uint id)
        {
            return XKS.Y(this, client, id);
        }

        public void Y(VN client, uint id, string first, string second, string third, bool flag, OT.WT.BT data = null)
        {
            YMS.Y(this, client, id, first, second, third, flag, data);
        }

        public void Y(VN client, uint id, string first, string second, bool flag, OT.WT.BT data = null)
        {
            KMS.Y(this, client, id, first, second, flag, data);
        }

        public void Y(VN client, uint id, UParameters parameters, string first, string second, string third, bool flag, OT.WT.BT data = null)
        {
            MMS.Y(this, client, id, parameters, first, second, third, flag, data);
        }

        public void Y(VN client, uint id, UParameters parameters, string first, string second, bool flag, OT.WT.BT data = null)
        {
            JMS.Y(this, client, id, parameters, first, second, flag, data);
        }

        public void K(VN client, uint id, UParameters parameters, UParameters ownerParameters, string first, string second, string third, bool flag, OT.WT.BT data = null)
        {
            LMS.Y(this, client, id, parameters, ownerParameters, first, second, third, flag, data);
        }

        public void Y(VN client, uint id, string first, string second, string third, long value, OT.ZT.DT data = null)
        {
            TMS.Y(this, client, id, first, second, third, value, data);
        }

        public void Y(VN client, uint id, string first, string second, long value, OT.ZT.DT data = null)
        {
            DMS.Y(this, client, id, first, second, value, data);
        }

        public void Y(VN client, uint id, UParameters parameters, string first, string second, string third, long value, OT.ZT.DT data = null)
        {
            RMS.Y(this, client, id, parameters, first, second, third, value, data);
        }

        public void Y(VN client, uint id, UParameters parameters, string first, string second, long value, OT.ZT.DT data = null)
        {
            CMS.Y(this, client, id, parameters, first, second, value, data);
        }

        public void K(VN client, uint id, UParameters parameters, UParameters ownerParameters, string first, string second, string third, long value, OT.ZT.DT data = null)
        {
            ZMS.Y(this, client, id, parameters, ownerParameters, first, second, third, value, data);
        }

        public void Y(TT type, UParameters parameters, VN[] clients = null, PN mode = PN.Y, JT target = JT.Y)
        {
            BMS.Y(this, type, parameters, clients, mode, target);
        }

        public void Y(uint id, TT type, UParameters parameters, VN[] clients = null, PN mode = PN.Y, JT target = JT.Y)
        {
            SMS.Y(this, id, type, parameters, clients, mode, target);
        }

        /// <summary>
        /// Y(text) with a single string binds here. The other one-string overloads, Y(text, flag),
        /// Y(text, exception) and Y(text, id, clients), each need a default filled in and so lose.
        /// </summary>
        public bool Y(string name)
        {
            return NMS.Y(this, name);
        }

        public void nyx(string reason)
        {
            WMS.Y(this, reason);
        }

        public void Y(string name, ulong duration)
        {
            IMS.Y(this, name, duration);
        }

        /// <summary>
        /// K(text) alone binds here. K(format, args) is reached only with at least one further
        /// argument or an explicit array.
        /// </summary>
        public bool K(string name)
        {
            return AMS.Y(this, name);
        }

        public void nyy(string reason)
        {
            FMS.Y(this, reason);
        }

        public void W()
        {
            QMS.Y(this);
        }

        /// <summary>
        /// J(text) alone binds here, not to J(format, args).
        /// </summary>
        public void J(string name)
        {
            HMS.Y(this, name);
        }

        public void I(string name, string room)
        {
            EMS.Y(this, name, room);
        }

        public void Y(string name, UDateTimeStamp until, string reason, bool flag)
        {
            GMS.Y(this, name, until, reason, flag);
        }

        public bool nyz(string name)
        {
            return UMS.Y(this, name);
        }

        public void A()
        {
            PMS.Y(this);
        }

        public RS[] nyv()
        {
            return VMS.Y(this);
        }

        public void F()
        {
            OMS.Y(this);
        }

        public void Y(string text, bool flag = false)
        {
            XMS.Y(this, text, flag);
        }

        /// <summary>
        /// Pass flag explicitly. With only text and id, this overload and Y(text, id, clients) each
        /// need a default, so neither is preferred and the call is ambiguous.
        /// </summary>
        public void Y(string text, uint id, bool flag = false)
        {
            YJS.Y(this, text, id, flag);
        }

        public void Y(VN client, string text, bool flag = false)
        {
            KJS.Y(this, client, text, flag);
        }

        public void Y(VN client, uint id, string text, bool flag = false)
        {
            MJS.Y(this, client, id, text, flag);
        }

        public void L(string name)
        {
            JJS.Y(this, name);
        }

        public void K(VN client, string name)
        {
            LJS.Y(this, client, name);
        }

        public void Y(RJ source, string format, params object[] args)
        {
            TJS.Y(this, source, format, args);
        }

        public void K(VN client, string format, params object[] args)
        {
            DJS.Y(this, client, format, args);
        }

        public void Y(VN client, VN target, string format, params object[] args)
        {
            RJS.Y(this, client, target, format, args);
        }

        public void K(string format, params object[] args)
        {
            CJS.Y(this, format, args);
        }

        public void Y(string text, Exception exception = null)
        {
            ZJS.Y(this, text, exception);
        }

        public void J(string format, params object[] args)
        {
            BJS.Y(this, format, args);
        }

        public void Y(VN client, VN target, uint id, string text)
        {
            SJS.Y(this, client, target, id, text);
        }

        public void J(VN client, uint id, uint code, string text)
        {
            NJS.Y(this, client, id, code, text);
        }

        public void L(VN client, string text)
        {
            WJS.Y(this, client, text);
        }

        public void K(VN client, uint id, string text)
        {
            IJS.Y(this, client, id, text);
        }

        private void Q()
        {
            AJS.Y(this);
        }

        private void H()
        {
            FJS.Y(this);
        }

        private void E()
        {
            QJS.Y(this);
        }
    }
}
