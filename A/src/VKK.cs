using Sputnik.LBinary;
using Sputnik.LEngine;
using Sputnik.LGenerics;
using Sputnik.LMath;
using SputnikGame.LInventorySystem;
using System;
using System.Drawing;
using System.Windows.Forms;
using Binarymission.WinFormControls.TabControls;
namespace A {
	public sealed class VKK : System.Windows.Forms.UserControl {

		public uint cyo;

		public NJ cyp;

		public BinaryPowerTabPage cyq;

		public UArrayManager<ZKK> cyr;

		public bool cys;

		public string cyt;

		public byte[] cyu;

		public uint cyv;

		private JKK client;

		private USafeDictionary<UGuid, WCK> firstWckMap;

		private USafeDictionary<UGuid, WCK> secondWckMap;

		private USafeDictionary<UGuid, ORK> firstOrkMap;

		private USafeDictionary<UGuid, ORK> secondOrkMap;

		private readonly HIK helper;

		private object syncObject;

		private uint counter;

		private ulong limit;

		private XP directChats;

		private System.ComponentModel.IContainer components;

		private ToolStripButton toolStripButton1;

		private DFK contentHost;

		private ToolStrip toolStrip;

		private ToolStripButton toolStripButton2;

		private ToolStripButton toolStripButton3;

		private ToolStripSeparator toolStripSeparator;

		private IX chatView;

		private ToolStripButton toolStripButton4;

		private ToolStripButton toolStripButton5;

		public VKK() {
			InitializeComponent();
			VBD.Y(chatView, this);
			QJD.Y(chatView, ZQK.Y(93028) != 0);
			if (NR.K(this)) {
				return;
			}
			cyq = null;
			helper = new HIK();
			limit = (ulong)ZQK.Y(93032);
		}

		public XP DirectChats {
			get {
				return BGI.Y.Invoke(this);
			}
			set {
				SGI.Y.Invoke(this, value);
			}
		}

		public string TitleText {
			get {
				return NGI.Y.Invoke(this);
			}
		}

		public JKK Client {
			get {
				return WGI.Y.Invoke(this);
			}
		}

		public uint Identifier {
			get {
				return IGI.Y.Invoke(this);
			}
		}

		public void Y() {
			FGI.Y.Invoke(this);
		}

		private void HandleLoad(object sender, EventArgs e) {
			QGI.Y.Invoke(this, sender, e);
		}

		public void Y(XP chats, uint id, NJ target, BinaryPowerTabPage page) {
			HGI.Y.Invoke(this, chats, id, target, page);
		}

		public void K() {
			EGI.Y.Invoke(this);
		}

		private void UpdateLayoutState() {
			GGI.Y.Invoke(this);
		}

		public void L() {
			UGI.Y.Invoke(this);
		}

		public void T() {
			PGI.Y.Invoke(this);
		}

		public ZKK Y(JKK client, uint id) {
			return VGI.Y.Invoke(this, client, id);
		}

		public void oiy(JKK client, uint id) {
			OGI.Y.Invoke(this, client, id);
		}

		public void D() {
			XGI.Y.Invoke(this);
		}

		public static string Y(string text) {
			return YUI.Y.Invoke(text);
		}

		public bool Y(NJ target, JKK client) {
			return KUI.Y.Invoke(this, target, client);
		}

		public bool K(NJ target, JKK client) {
			return MUI.Y.Invoke(this, target, client);
		}

		public string oiz(NJ target, JKK client) {
			return JUI.Y.Invoke(this, target, client);
		}

		public ZKK oiw() {
			return LUI.Y.Invoke(this);
		}

		public ZKK Y(JKK client, NJ target) {
			return TUI.Y.Invoke(this, client, target);
		}

		public void C() {
			DUI.Y.Invoke(this);
		}

		public void K(JKK client) {
			RUI.Y.Invoke(this, client);
		}

		public void Z() {
			CUI.Y.Invoke(this);
		}

		public void B() {
			ZUI.Y.Invoke(this);
		}

		public void N() {
			BUI.Y.Invoke(this);
		}

		public void W(BG first, BG second) {
			SUI.Y.Invoke(this, first, second);
		}

		public void I() {
			NUI.Y.Invoke(this);
		}

		public void A() {
			WUI.Y.Invoke(this);
		}

		public void Y(DJ sender, UGuid guid, uint first, uint second) {
			IUI.Y.Invoke(this, sender, guid, first, second);
		}

		public void Y(TJ packet, KT kind, UParameters parameters) {
			AUI.Y.Invoke(this, packet, kind, parameters);
		}

		public void Y(DJ sender, uint id) {
			FUI.Y.Invoke(this, sender, id);
		}

		public void K(DJ sender, string first, string second, uint id) {
			QUI.Y.Invoke(this, sender, first, second, id);
		}

		public void K(string first, string second, uint id) {
			HUI.Y.Invoke(this, first, second, id);
		}

		public void Y(DJ sender, string text, Bitmap image, uint id) {
			EUI.Y.Invoke(this, sender, text, image, id);
		}

		public void Y(string text, Bitmap image, uint id) {
			GUI.Y.Invoke(this, text, image, id);
		}

		public void Y(DJ sender, UItemStack stack) {
			UUI.Y.Invoke(this, sender, stack);
		}

		public void Y(WCK item) {
			PUI.Y.Invoke(this, item);
		}

		public void Y(TJ packet, UParameters parameters) {
			VUI.Y.Invoke(this, packet, parameters);
		}

		public void K(WCK item) {
			OUI.Y.Invoke(this, item);
		}

		public void Y(ORK item) {
			XUI.Y.Invoke(this, item);
		}

		public void K(TJ packet, UParameters parameters) {
			YPI.Y.Invoke(this, packet, parameters);
		}

		public void K(ORK item) {
			KPI.Y.Invoke(this, item);
		}

		public void Y(DJ sender, FD value) {
			MPI.Y.Invoke(this, sender, value);
		}

		public void Y(DJ sender, ED value) {
			JPI.Y.Invoke(this, sender, value);
		}

		public void Y(DJ sender, string text, uint id, bool flag = true) {
			LPI.Y.Invoke(this, sender, text, id, flag);
		}

		public void Y(string first, string second, bool flag = true) {
			TPI.Y.Invoke(this, first, second, flag);
		}

		public void Y(string first, string second, uint id, bool flag = true) {
			DPI.Y.Invoke(this, first, second, id, flag);
		}

		public void K(string text) {
			RPI.Y.Invoke(this, text);
		}

		public void K(bool flag = true) {
			CPI.Y.Invoke(this, flag);
		}

		public void Y(DJ sender) {
			ZPI.Y.Invoke(this, sender);
		}

		public void Y(UGuid guid) {
			BPI.Y.Invoke(this, guid);
		}

		public void Y(string first, string second, XT kind) {
			SPI.Y.Invoke(this, first, second, kind);
		}

		public void K(UGuid guid) {
			NPI.Y.Invoke(this, guid);
		}

		public void F(string first, string second) {
			WPI.Y.Invoke(this, first, second);
		}

		private void HandleKeyInput(object sender, string text, KeyEventArgs e) {
			IPI.Y.Invoke(this, sender, text, e);
		}

		private void HandleEntry(uint id, SK kind, string text, uint extra = 0u) {
			API.Y.Invoke(this, id, kind, text, extra);
		}

		private void ApplyId(uint id) {
			FPI.Y.Invoke(this, id);
		}

		private bool TryHandleValues(object sender, string text, USv[] values) {
			return QPI.Y.Invoke(this, sender, text, values);
		}

		private void HandleImage(object sender, string text, Bitmap image, uint id) {
			HPI.Y.Invoke(this, sender, text, image, id);
		}

		private bool CheckState1(object state) {
			return EPI.Y.Invoke(this, state);
		}

		private void HandleLink(object sender, string first, string second, XT kind) {
			GPI.Y.Invoke(this, sender, first, second, kind);
		}

		private bool CheckState2(object state) {
			return UPI.Y.Invoke(this, state);
		}

		private void HandleText(object sender, string first, string second) {
			PPI.Y.Invoke(this, sender, first, second);
		}

		private bool CheckState3(object state) {
			return VPI.Y.Invoke(this, state);
		}

		private void ApplyState1(object state) {
			OPI.Y.Invoke(this, state);
		}

		private bool CheckState4(object state) {
			return XPI.Y.Invoke(this, state);
		}

		public void J(string text) {
			YVI.Y.Invoke(this, text);
		}

		private void HandleAction1(object sender, EventArgs e) {
			KVI.Y.Invoke(this, sender, e);
		}

		private void HandleAction2(object sender, EventArgs e) {
			MVI.Y.Invoke(this, sender, e);
		}

		private void HandleAction3(object sender, EventArgs e) {
			JVI.Y.Invoke(this, sender, e);
		}

		private void HandleAction4(object sender, EventArgs e) {
			LVI.Y.Invoke(this, sender, e);
		}

		public void Q() {
			TVI.Y.Invoke(this);
		}

		public void J(bool flag) {
			DVI.Y.Invoke(this, flag);
		}

		private void HandleAction5(object sender, EventArgs e) {
			RVI.Y.Invoke(this, sender, e);
		}

		private bool IsReady() {
			return CVI.Y.Invoke(this);
		}

		public void H() {
			ZVI.Y.Invoke(this);
		}

		private bool CheckState5(object state) {
			return BVI.Y.Invoke(this, state);
		}

		private void ApplyState2(object state) {
			SVI.Y.Invoke(this, state);
		}

		private void ApplyState3(object state) {
			NVI.Y.Invoke(this, state);
		}

		private bool CheckState6(object state) {
			return WVI.Y.Invoke(this, state);
		}

		private void HandleTextWithId(object sender, string first, string second, uint id) {
			IVI.Y.Invoke(this, sender, first, second, id);
		}

		private void ApplyState4(object state) {
			AVI.Y.Invoke(this, state);
		}

		protected override void Dispose(bool disposing) {
			FVI.Y.Invoke(this, disposing);
		}

		private void InitializeComponent() {
			QVI.Y.Invoke(this);
		}

		private uint GetValue(object state) {
			return HVI.Y.Invoke(this, state);
		}
	}
}
