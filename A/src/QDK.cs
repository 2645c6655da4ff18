using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Sputnik.LGenerics;
using Sputnik.LWrappers;

using BrightIdeasSoftware;

namespace A
{
	/// <summary>
	/// Dialog to define multiple preferences for a level backup.
	/// </summary>
	public sealed class QDK : Form
	{
		#region Fields

		private IContainer components;

		private FDK backupPrefs1;
		#endregion

		#region Constructors

		public QDK()
		{
			InitializeComponent();
		}

		#endregion
		#region Methods

		public void Y()
		{
			PZF.Y.Invoke(this);
		}

		private void Y(object a, EventArgs b)
		{
			VZF.Y.Invoke(this, a, b);
		}

		/// <summary>
		/// FormClosingEventArgs derives from EventArgs, so a call or handler binding with
		/// FormClosingEventArgs picks this overload over Y(object, EventArgs). Setting Cancel on
		/// the args keeps the form open.
		/// </summary>
		private void Y(object a, FormClosingEventArgs b)
		{
			OZF.Y.Invoke(this, a, b);
		}

		/// <summary>
		/// A call with no arguments binds to the parameterless Y, never here. At least one argument
		/// must be passed to reach this overload.
		/// </summary>
		public void Y(NJ a = null, IEnumerable<NJ> b = null)
		{
			XZF.Y.Invoke(this, a, b);
		}

		public void Y(NJ a, UIK b)
		{
			YBF.Y.Invoke(this, a, b);
		}

		public void Y(JKK a)
		{
			KBF.Y.Invoke(this, a);
		}

		/// <summary>
		/// A string argument binds here; any other argument type goes to Y(object). Both are
		/// private, so this choice is made only inside QDK.
		/// </summary>
		void Y(string a)
		{
			MBF.Y.Invoke(this, a);
		}

		protected override void Dispose(bool disposing)
		{
			JBF.Y.Invoke(this, disposing);
		}

		private void InitializeComponent()
		{
			LBF.Y.Invoke(this);
		}

		void Y(object a, string b)
		{
			TBF.Y.Invoke(this, a, b);
		}

		private void Y(object a)
		{
			DBF.Y.Invoke(this, a);
		}
		#endregion

	}

	/// <summary>
	/// Displays the status and properties of a level backup.
	/// </summary>
	public sealed class HDK : Form
	{
		#region Fields

		private IContainer components;

		private NDK backupForm;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="HDK"/> class.
		/// </summary>
		public HDK()
		{
			InitializeComponent();
		}

		#endregion
		#region Methods

		public void Y()
		{
			RBF.Y.Invoke(this);
		}

		private void Y(object a, EventArgs b)
		{
			CBF.Y.Invoke(this, a, b);
		}

		/// <summary>
		/// Binds ahead of Y(object, EventArgs) for FormClosingEventArgs. Setting Cancel keeps the
		/// form open.
		/// </summary>
		private void Y(object a, FormClosingEventArgs b)
		{
			ZBF.Y.Invoke(this, a, b);
		}

		/// <summary>
		/// a is required; b defaults to null.
		/// </summary>
		public void Y(UIK a, NJ b = null)
		{
			BBF.Y.Invoke(this, a, b);
		}

		public void Y(JKK a)
		{
			SBF.Y.Invoke(this, a);
		}

		private void Y(string a)
		{
			NBF.Y.Invoke(this, a);
		}

		protected override void Dispose(bool disposing)
		{
			WBF.Y.Invoke(this, disposing);
		}

		private void InitializeComponent()
		{
			IBF.Y.Invoke(this);
		}

		void Y(object a, string b)
		{
			ABF.Y.Invoke(this, a, b);
		}
		#endregion

	}

	/// <summary>
	/// A dialog container for multiple backup options panels.
	/// </summary>
	public sealed class EDK : Form
	{
		#region Fields

		private IContainer components;

		private FDK backupPrefs1;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="EDK"/> class.
		/// </summary>
		public EDK()
		{
			InitializeComponent();
		}
		#endregion

		#region Methods

		public void Y()
		{
			FBF.Y.Invoke(this);
		}

		private void Y(object a, EventArgs b)
		{
			QBF.Y.Invoke(this, a, b);
		}

		private void Y(object a, FormClosingEventArgs b)
		{
			// Binds ahead of Y(object, EventArgs) for FormClosingEventArgs. Setting Cancel keeps
			// the form open.
			HBF.Y.Invoke(this, a, b);
		}

		/// <summary>
		/// A call with no arguments binds to the parameterless Y, never here.
		/// </summary>
		public void Y(NJ a = null, IEnumerable<NJ> b = null)
		{
			EBF.Y.Invoke(this, a, b);
		}

		public void Y(JKK a)
		{
			GBF.Y.Invoke(this, a);
		}

		/// <summary>
		/// A string argument binds here; other argument types go to Y(object).
		/// </summary>
		private void Y(string a)
		{
			UBF.Y.Invoke(this, a);
		}

		protected override void Dispose(bool disposing)
		{
			PBF.Y.Invoke(this, disposing);
		}

		private void InitializeComponent()
		{
			VBF.Y.Invoke(this);
		}

		void Y(object a, string b)
		{
			OBF.Y.Invoke(this, a, b);
		}

		private void Y(object a)
		{
			XBF.Y.Invoke(this, a);
		}

		#endregion
	}

	#region *** auxiliary dialog ***

	/// <summary>
	/// This dialog provides controls for the backup location and options.
	/// </summary>
	public sealed class XDK : Form
	{
		#region Fields

		private VDK validator;

		private System.ComponentModel.IContainer components = null;

		private ErrorProvider errorProvider;

		private Button btnOK;

		private ComboBox cmbFormat;

		private Label lblFormat;

		private Label lblLocation;

		private GroupBox grpOptions;

		private CheckBox chkOption1;

		private CheckBox chkOption2;

		private CheckBox chkOption3;

		private TextBox txtLocation;

		private CheckBox chkOption4;

		private CheckBox chkOption5;

		private CheckBox chkOption6;

		private CheckBox chkOption7;

		private CheckBox chkOption8;

		private CheckBox chkOption9;

		private CheckBox chkOption10;

		private CheckBox chkOption11;

		private CheckBox chkOption12;

		private CheckBox chkOption13;

		private CheckBox chkOption14;

		private CheckBox chkOption15;

		private CheckBox chkOption16;

		private CheckBox chkOption17;

		private CheckBox chkOption18;

		private CheckBox chkOption19;

		private CheckBox chkOption20;

		private Button btnBrowse;

		/// <summary>
		/// Readonly fields are assigned only in the constructor. They stay null when the
		/// constructor returns early.
		/// </summary>
		private readonly JKK gameReference;

		private readonly LRK taskForm;

		private readonly KL taskObj;

		private CheckBox chkOption21;

		private CheckBox chkOption22;

		private bool usingTempDir;

		private Button btnCancel;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="XDK"/> class.
		/// </summary>
		/// <param name="Game">The game.</param>
		/// <param name="Master">The owning window.</param>
		/// <param name="TaskObj">An optional task object, or <see langword="null"/>.</param>
		public XDK(JKK Game, LRK Master, KL TaskObj)
		{
			InitializeComponent();

			// InitializeComponent has already run, so when NR.K reports true the dialog keeps its
			// controls. gameReference, taskForm and taskObj stay null, usingTempDir stays false
			// and the format list stays empty.
			if( NR.K(this) )
			{
				return;
			}
			this.gameReference = Game;
			this.taskForm = Master;
			this.taskObj = TaskObj;
			// Any nonzero result turns temp-directory mode on; zero leaves it off.
			this.usingTempDir = ZQK.Y(118432) != 0;
			// The list shows the formats in the order of these sixteen lines, so reordering them
			// reorders the list. Each value passes through ushort before it becomes a PJ.
			ZIM.Y(ZLL.Y(cmbFormat), new GDK((PJ)(ushort)ZQK.Y(118436), CQK.Y(435461)));
			ZIM.Y(ZLL.Y(cmbFormat), new GDK((PJ)(ushort)ZQK.Y(118440), CQK.Y(435480)));
			ZIM.Y(ZLL.Y(cmbFormat), new GDK((PJ)(ushort)ZQK.Y(118444), CQK.Y(435491)));
			ZIM.Y(ZLL.Y(cmbFormat), new GDK((PJ)(ushort)ZQK.Y(118448), CQK.Y(435645)));
			ZIM.Y(ZLL.Y(cmbFormat), new GDK((PJ)(ushort)ZQK.Y(118452), CQK.Y(435674)));
			ZIM.Y(ZLL.Y(cmbFormat), new GDK((PJ)(ushort)ZQK.Y(118456), CQK.Y(435789)));
			ZIM.Y(ZLL.Y(cmbFormat), new GDK((PJ)(ushort)ZQK.Y(118460), CQK.Y(435929)));
			ZIM.Y(ZLL.Y(cmbFormat), new GDK((PJ)(ushort)ZQK.Y(118464), CQK.Y(436061)));
			ZIM.Y(ZLL.Y(cmbFormat), new GDK((PJ)(ushort)ZQK.Y(118468), CQK.Y(436195)));
			ZIM.Y(ZLL.Y(cmbFormat), new GDK((PJ)(ushort)ZQK.Y(118472), CQK.Y(436310)));
			ZIM.Y(ZLL.Y(cmbFormat), new GDK((PJ)(ushort)ZQK.Y(118476), CQK.Y(436411)));
			ZIM.Y(ZLL.Y(cmbFormat), new GDK((PJ)(ushort)ZQK.Y(118480), CQK.Y(436524)));
			ZIM.Y(ZLL.Y(cmbFormat), new GDK((PJ)(ushort)ZQK.Y(118484), CQK.Y(436625)));
			ZIM.Y(ZLL.Y(cmbFormat), new GDK((PJ)(ushort)ZQK.Y(118488), CQK.Y(436769)));
			ZIM.Y(ZLL.Y(cmbFormat), new GDK((PJ)(ushort)ZQK.Y(118492), CQK.Y(436890)));
			ZIM.Y(ZLL.Y(cmbFormat), new GDK((PJ)(ushort)ZQK.Y(118496), CQK.Y(436979)));
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the validation callback field.
		/// </summary>
		/// <value>The validation delegate.</value>
		public VDK Validator {
			get {
				return YSF.Y.Invoke(this);
			}
			set {
				KSF.Y.Invoke(this, value);
			}
		}
		#endregion

		#region Methods

		private void Y(object a, EventArgs b)
		{
			MSF.Y.Invoke(this, a, b);
		}

		/// <summary>
		/// Binds ahead of Y(object, EventArgs) for FormClosingEventArgs. Setting Cancel keeps the
		/// form open.
		/// </summary>
		private void Y(object a, FormClosingEventArgs b)
		{
			JSF.Y.Invoke(this, a, b);
		}

		private void K(object a, EventArgs b)
		{
			LSF.Y.Invoke(this, a, b);
		}

		/// <summary>
		/// Runs this instance.
		/// </summary>
		/// <param name="Game">The game.</param>
		/// <param name="Master">The owning window.</param>
		/// <param name="TaskObj">An optional task object, or <see langword="null"/>.</param>
		/// <param name="Validator">An optional validation delegate, or <see langword="null"/>.</param>
		/// <param name="X">The suggested horizontal location of the dialog.</param>
		/// <param name="Y">The suggested vertical location of the dialog.</param>
		/// <returns>A <see cref="UDK"/> instance or <see langword="null"/>.</returns>
		public static UDK Y(JKK Game, LRK Master, KL TaskObj, VDK Validator, int X, int Y)
		{
			// The result may be null, and a non-null result carries Y false when the user
			// cancelled. Callers check for null before reading any field.
			return TSF.Y.Invoke(Game, Master, TaskObj, Validator, X, Y);
		}

		/// <summary>
		/// Runs this instance.
		/// </summary>
		/// <param name="Game">The game.</param>
		/// <param name="Master">The owning window.</param>
		/// <param name="TaskObj">An optional task object, or <see langword="null"/>.</param>
		/// <param name="Validator">An optional validation delegate, or <see langword="null"/>.</param>
		/// <returns>A <see cref="UDK"/> instance or <see langword="null"/>.</returns>
		public static UDK K(JKK Game, LRK Master, KL TaskObj, VDK Validator)
		{
			// Same as the overload above but without a suggested location. The result can again be
			// null.
			return DSF.Y.Invoke(Game, Master, TaskObj, Validator);
		}

		/// <summary>
		/// Returns the options as a JL.
		/// </summary>
		public JL Y()
		{
			return RSF.Y.Invoke(this);
		}

		/// <summary>
		/// Takes the options from a JL, as returned by the getter above.
		/// </summary>
		public void Y(JL a)
		{
			CSF.Y.Invoke(this, a);
		}

		private void J(object a, EventArgs b)
		{
			ZSF.Y.Invoke(this, a, b);
		}

		private void L(object a, EventArgs b)
		{
			BSF.Y.Invoke(this, a, b);
		}

		private void T(object a, EventArgs b)
		{
			SSF.Y.Invoke(this, a, b);
		}

		private void D(object a, EventArgs b)
		{
			NSF.Y.Invoke(this, a, b);
		}

		private void C(object a, EventArgs b)
		{
			WSF.Y.Invoke(this, a, b);
		}

		private void Z(object a, EventArgs b)
		{
			ISF.Y.Invoke(this, a, b);
		}

		private void B(object a, EventArgs b)
		{
			ASF.Y.Invoke(this, a, b);
		}

		private void N(object a, EventArgs b)
		{
			FSF.Y.Invoke(this, a, b);
		}

		private void W(object a, EventArgs b)
		{
			QSF.Y.Invoke(this, a, b);
		}

		private void I(object a, EventArgs b)
		{
			HSF.Y.Invoke(this, a, b);
		}

		private void A(object a, EventArgs b)
		{
			ESF.Y.Invoke(this, a, b);
		}
		#endregion

		#region Protected methods

		/// <summary>Clean up any resources being used.</summary>
		protected override void Dispose(bool disposing)
		{
			// disposing is true when called from Dispose() and false when called from a finalizer.
			GSF.Y.Invoke(this, disposing);
		}
		#endregion

		#region Form Designer generated code

		private void InitializeComponent()
		{
			USF.Y.Invoke(this);
		}
		#endregion

		#region Nested types

		/// <summary>
		/// Encapsulates an item in a combobox, consisting of a serial value and its corresponding string.
		/// </summary>
		public sealed class GDK
		{
			#region Fields

			/// <summary>
			/// The tag serial.
			/// </summary>
			public PJ Y;

			/// <summary>
			/// The description string.
			/// </summary>
			public string gqd;

			#endregion
			#region Constructors

			/// <summary>
			/// Initializes a new instance of the <see cref="GDK"/> class.
			/// </summary>
			/// <param name="Serial">The serial.</param>
			/// <param name="Description">The description.</param>
			public GDK(PJ Serial, string Description)
			{
				this.Y = Serial;
				gqd = Description;
			}

			#endregion

			#region Local methods

			/// <summary>
			/// The combo box shows each item's ToString text unless a DisplayMember is set, so this
			/// is the label the user sees for a format.
			/// </summary>
			public override string ToString()
			{
				return UHH.Y.Invoke(this);
			}

			#endregion

		}

		/// <summary>
		/// Holds the results of asking for backup preferences to be specified.
		/// </summary>
		public sealed class UDK
		{
			#region Fields

			/// <summary>
			/// A boolean that indicates if the user clicked OK or cancelled the request for backup options.
			/// </summary>
			public bool Y;

			/// <summary>
			/// The backup options.
			/// </summary>
			public JL gqe;

			/// <summary>
			/// The backup file format.
			/// </summary>
			public PJ gqf;

			/// <summary>
			/// The backup file path.
			/// </summary>
			public string gqg;

			#endregion

		}

		/// <summary>
		/// Provides data for a validation event where either Location or Options fail to qualify.
		/// </summary>
		public sealed class PDK : EventArgs
		{
			#region Constructors

			/// <summary>
			/// Initializes a new instance of the <see cref="PDK"/> class.
			/// </summary>
			public PDK()
			{
			}

			#endregion

			#region Fields

			/// <summary>
			/// A text describing which error the validation event failed for.
			/// </summary>
			public string Y;

			/// <summary>
			/// A text describing details about the validation event failure.
			/// </summary>
			public string K;

			/// <summary>
			/// True to cancel the event.
			/// </summary>
			public bool gqh;
			#endregion

		}

		/// <summary>
		/// Represents the validation callback of the dialog.
		/// </summary>
		public delegate void VDK(object sender, PDK e);

		#endregion

	}

	/// <summary>
	/// Implements a window that lists backups.
	/// </summary>
	public sealed class MRK : Form
	{
		#region Private member fields

		private readonly UPrefs backupPrefs;

		private readonly JKK gameReference;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private TreeListView backupsGrid;

		private OLVColumn backupsGridColumnBackupDate;

		private OLVColumn backupsGridColumnDesc;

		private OLVColumn backupsGridColumnSize;

		private ContextMenuStrip backupsContextMenu;

		private ToolStripMenuItem menuItem1;

		private ToolStripMenuItem menuItem2;

		private ToolStripMenuItem menuItem3;

		private ToolStripSeparator menuSeparator1;

		private ToolStripMenuItem menuItem4;

		private ToolStrip toolStrip;

		private ToolStripButton toolButton1;

		private ToolStripButton toolButton2;

		private ToolStripButton toolButton3;

		private ToolStripSeparator toolSeparator1;

		private ToolStripButton toolButton4;

		private ImageList backupsGridImageList;

		private OLVColumn backupsGridColumnVer;

		private ToolStripMenuItem menuItem5;

		private ToolStripButton toolButton5;

		private ToolStripSeparator toolSeparator2;

		private ToolStripSeparator toolSeparator3;

		private ToolStripLabel toolLabel;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MRK"/> class.
		/// </summary>
		/// <param name="Game">The Game reference.</param>
		public MRK(JKK Game)
		{
			// When NR.K reports true, the constructor stops before anything is set. gameReference
			// and backupPrefs stay null, and InitializeComponent never runs, so the form has no
			// child controls and no column delegates.
			if( NR.K(this) )
			{
				return;
			}
			this.gameReference = Game;

			// backupPrefs is readonly, so the constructor is the only place it can be assigned. It
			// is loaded before the controls exist.
			backupPrefs = NR.nxu(CQK.Y(437084));

			InitializeComponent();

			// Each getter and converter is built once, then kept in a static field of cq, so every
			// MRK shares the same delegates. They are bound to the single cq.gqn instance, not to
			// this form, so they cannot reach form state. ObjectListView uses the getter's value
			// for the cell and for sorting; the converter only shapes the shown text.
			JIJ.Y(this.backupsGridColumnBackupDate, cq.gqo ?? (cq.gqo = new AspectGetterDelegate(cq.gqn.Y)));
			MIJ.Y(this.backupsGridColumnBackupDate, cq.gqp ?? (cq.gqp = new AspectToStringConverterDelegate(cq.gqn.osh)));
			JIJ.Y(this.backupsGridColumnSize, cq.gqq ?? (cq.gqq = new AspectGetterDelegate(cq.gqn.K)));
			MIJ.Y(this.backupsGridColumnSize, cq.gqr ?? (cq.gqr = new AspectToStringConverterDelegate(cq.gqn.osi)));
			JIJ.Y(this.backupsGridColumnDesc, cq.gqs ?? (cq.gqs = new AspectGetterDelegate(cq.gqn.J)));
			MIJ.Y(this.backupsGridColumnDesc, cq.gqt ?? (cq.gqt = new AspectToStringConverterDelegate(cq.gqn.osj)));
			JIJ.Y(this.backupsGridColumnVer, cq.gqu ?? (cq.gqu = new AspectGetterDelegate(cq.gqn.L)));
			MIJ.Y(this.backupsGridColumnVer, cq.gqv ?? (cq.gqv = new AspectToStringConverterDelegate(cq.gqn.osk)));
			// set icon extraction delegate
			KIJ.Y(this.backupsGridColumnBackupDate, new ImageGetterDelegate(this.Y));
		}
		#endregion

		#region Event handlers

		private void Y(object a, EventArgs b)
		{
			PSF.Y.Invoke(this, a, b);
		}

		/// <summary>
		/// Binds ahead of Y(object, EventArgs) for FormClosingEventArgs. Setting Cancel keeps the
		/// form open.
		/// </summary>
		private void Y(object a, FormClosingEventArgs b)
		{
			VSF.Y.Invoke(this, a, b);
		}

		private void Y()
		{
			OSF.Y.Invoke(this);
		}
		#endregion

		#region TreeListView helpers

		public ML oms()
		{
			return XSF.Y.Invoke(this);
		}

		public ML[] omt()
		{
			return YNF.Y.Invoke(this);
		}

		public ML K()
		{
			return KNF.Y.Invoke(this);
		}

		public ML[] omu()
		{
			return MNF.Y.Invoke(this);
		}

		public void Y(int a)
		{
			JNF.Y.Invoke(this, a);
		}

		public void Y(ML a, int b)
		{
			LNF.Y.Invoke(this, a, b);
		}

		public void Y(ML a)
		{
			TNF.Y.Invoke(this, a);
		}

		public void Y(EJ a)
		{
			DNF.Y.Invoke(this, a);
		}

		private void K(EJ a)
		{
			RNF.Y.Invoke(this, a);
		}

		/// <summary>
		/// This is the only overload matching ImageGetterDelegate (object in, object out), which is
		/// why the constructor's binding lands here. ObjectListView accepts an image index, an
		/// image key or an Image as the result.
		/// </summary>
		private object Y(object a)
		{
			return BWF.Y.Invoke(this, a);
		}

		#endregion

		#region Event handlers

		private void K(object a, EventArgs b)
		{
			CNF.Y.Invoke(this, a, b);
		}

		private void J(object a, EventArgs b)
		{
			ZNF.Y.Invoke(this, a, b);
		}
		#endregion

		#region Private methods

		private void omv()
		{
			BNF.Y.Invoke(this);
		}

		private void L(object a, EventArgs b)
		{
			SNF.Y.Invoke(this, a, b);
		}

		private void J()
		{
			NNF.Y.Invoke(this);
		}

		private void T(object a, EventArgs b)
		{
			WNF.Y.Invoke(this, a, b);
		}

		private void D(object a, EventArgs b)
		{
			INF.Y.Invoke(this, a, b);
		}

		private void C(object a, EventArgs b)
		{
			ANF.Y.Invoke(this, a, b);
		}

		private void Z(object a, EventArgs b)
		{
			FNF.Y.Invoke(this, a, b);
		}

		private void B(object a, EventArgs b)
		{
			QNF.Y.Invoke(this, a, b);
		}

		private void L()
		{
			HNF.Y.Invoke(this);
		}

		private void T()
		{
			ENF.Y.Invoke(this);
		}

		private void K(int a)
		{
			GNF.Y.Invoke(this, a);
		}

		private void K(ML a)
		{
			UNF.Y.Invoke(this, a);
		}

		private void Y(ML[] a)
		{
			PNF.Y.Invoke(this, a);
		}

		private void K(ML a, int b)
		{
			VNF.Y.Invoke(this, a, b);
		}

		private void J(ML a)
		{
			ONF.Y.Invoke(this, a);
		}

		private void K(ML[] a)
		{
			XNF.Y.Invoke(this, a);
		}

		private void L(ML a)
		{
			YWF.Y.Invoke(this, a);
		}

		private void J(ML[] a)
		{
			KWF.Y.Invoke(this, a);
		}

		private void N(object a, EventArgs b)
		{
			MWF.Y.Invoke(this, a, b);
		}

		private void W(object a, EventArgs b)
		{
			JWF.Y.Invoke(this, a, b);
		}

		private void I(object a, EventArgs b)
		{
			LWF.Y.Invoke(this, a, b);
		}

		private void A(object a, EventArgs b)
		{
			TWF.Y.Invoke(this, a, b);
		}

		/// <summary>
		/// Taking a string and returning bool, this overload never matches the image getter
		/// binding.
		/// </summary>
		private bool Y(string a)
		{
			return DWF.Y.Invoke(this, a);
		}

		private void D()
		{
			RWF.Y.Invoke(this);
		}

		/// <summary>Clean up any resources being used.</summary>
		protected override void Dispose(bool disposing)
		{
			CWF.Y.Invoke(this, disposing);
		}
		#endregion

		#region Form Designer generated code

		private void InitializeComponent()
		{
			ZWF.Y.Invoke(this);
		}
		#endregion

		#region Column delegates

		[Serializable]
		internal sealed class cq
		{
			/// <summary>
			/// Stays null until the first MRK is constructed; after that every instance reuses it.
			/// </summary>
			public static AspectGetterDelegate gqo;

			public static AspectToStringConverterDelegate gqp;

			public static AspectGetterDelegate gqq;

			public static AspectToStringConverterDelegate gqr;

			public static AspectGetterDelegate gqs;

			public static AspectToStringConverterDelegate gqt;

			public static AspectGetterDelegate gqu;

			public static AspectToStringConverterDelegate gqv;

			public static Func<ML, string> gqw;

			/// <summary>
			/// Created once when cq is first used. All the cached column delegates target this one
			/// instance.
			/// </summary>
			public static readonly cq gqn = ZFR.Y();

			internal object Y(object a)
			{
				return XHH.Y.Invoke(this, a);
			}

			internal string osh(object a)
			{
				return YEH.Y.Invoke(this, a);
			}

			internal object K(object a)
			{
				return KEH.Y.Invoke(this, a);
			}

			internal string osi(object a)
			{
				return MEH.Y.Invoke(this, a);
			}

			internal object J(object a)
			{
				return JEH.Y.Invoke(this, a);
			}

			internal string osj(object a)
			{
				return LEH.Y.Invoke(this, a);
			}

			internal object L(object a)
			{
				return TEH.Y.Invoke(this, a);
			}

			internal string osk(object a)
			{
				return DEH.Y.Invoke(this, a);
			}

			/// <summary>
			/// Has the shape of gqw, the cached Func&lt;ML, string&gt;.
			/// </summary>
			internal string Y(ML a)
			{
				return REH.Y.Invoke(this, a);
			}
		}
		#endregion
	}

	/// <summary>
	/// Implements a window that provides controls for specifying properties.
	/// </summary>
	public sealed class LRK : Form
	{
		#region Private member fields

		private readonly JKK gameReference;

		private readonly MRK taskForm;

		/// <summary>
		/// Null when LRK is built without a task object. gameVer then comes from XGM.Y instead.
		/// </summary>
		private readonly ML fakeBackupStat;

		private readonly UPrefs backupPrefs;

		private byte[] gameVer;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private Label label1;

		private TextBox textBox1;

		private Label label2;

		private Label label3;

		private TextBox textBox2;

		private TextBox textBox3;

		private CheckBox checkBox1;

		private Label label4;

		private TextBox textBox4;

		private Button button1;

		private Button button2;

		private Button button3;

		private TreeListView levelsGrid;

		private OLVColumn levelsGridColumnLevelNum;

		private OLVColumn levelsGridColumnDifficulty;

		private Button button4;

		private Label label5;

		private ContextMenuStrip levelsContextMenu;

		private ToolStripMenuItem levelsMenuItem1;

		private ToolStripMenuItem levelsMenuItem2;

		private ToolStripSeparator levelsMenuSeparator;

		private ToolStripMenuItem levelsMenuItem3;

		private PictureBox pictureBox;

		private ContextMenuStrip pictureContextMenu;

		private ToolStripMenuItem pictureMenuItem1;

		private ToolStripMenuItem pictureMenuItem2;

		private ToolStripMenuItem pictureMenuItem3;

		private ToolStripMenuItem pictureMenuItem4;

		private ToolStripMenuItem pictureMenuItem5;

		private ToolStripSeparator pictureMenuSeparator;

		private ToolStripMenuItem pictureMenuItem6;

		private CheckBox checkBox2;

		private ToolStripMenuItem pictureMenuItem7;

		private ToolStripMenuItem pictureMenuItem8;

		private ToolStripMenuItem pictureMenuItem9;

		private ToolStripMenuItem pictureMenuItem10;

		private ToolStripMenuItem pictureMenuItem11;

		private ToolStripMenuItem pictureMenuItem12;

		private ToolStripMenuItem pictureMenuItem13;

		private ToolStripMenuItem pictureMenuItem14;

		private ToolStrip toolStrip;

		private ToolStripButton toolButton1;

		private ToolStripButton toolButton2;

		private ToolStripSeparator toolSeparator1;

		private ToolStripButton toolButton3;

		private ToolStripLabel toolLabel;

		private ToolStripSeparator toolSeparator2;

		private ToolStripButton toolButton4;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="LRK"/> class.
		/// </summary>
		/// <param name="Game">The Game reference.</param>
		/// <param name="Master">The owning window.</param>
		/// <param name="TaskObj">A task object, or <see langword="null"/>.</param>
		public LRK(JKK Game, MRK Master, ML TaskObj = null)
		{
			// When NR.K reports true, the constructor stops before any field is set or
			// InitializeComponent runs. gameReference, taskForm, fakeBackupStat, gameVer and
			// backupPrefs stay null, and the form has no controls.
			if( NR.K(this) )
			{
				return;
			}
			this.gameReference = Game;
			this.taskForm = Master;
			this.fakeBackupStat = TaskObj;
			// With no task object the version comes from XGM.Y(); otherwise it comes from the task
			// object's vg.
			this.gameVer = fakeBackupStat == null ? XGM.Y() : fakeBackupStat.vg;

			InitializeComponent();

			// Unlike MRK, the preferences here are loaded after the controls are created.
			backupPrefs = NR.nxu(CQK.Y(437769));

			// Same caching as in MRK: the delegates live in static fields of cr, are built on
			// first use and are shared by every LRK through cr.gqz.
			JIJ.Y(this.levelsGridColumnLevelNum, cr.gra ?? (cr.gra = new AspectGetterDelegate(cr.gqz.Y)));
			MIJ.Y(this.levelsGridColumnLevelNum, cr.grb ?? (cr.grb = new AspectToStringConverterDelegate(cr.gqz.osl)));
			JIJ.Y(this.levelsGridColumnDifficulty, cr.grc ?? (cr.grc = new AspectGetterDelegate(cr.gqz.K)));
			MIJ.Y(this.levelsGridColumnDifficulty, cr.grd ?? (cr.grd = new AspectToStringConverterDelegate(cr.gqz.osm)));
		}

		#endregion

		#region Event handlers

		private void Y(object a, EventArgs b)
		{
			SWF.Y.Invoke(this, a, b);
		}

		/// <summary>
		/// Binds ahead of Y(object, EventArgs) for FormClosingEventArgs. Setting Cancel keeps the
		/// form open.
		/// </summary>
		private void Y(object a, FormClosingEventArgs b)
		{
			NWF.Y.Invoke(this, a, b);
		}

		#endregion

		#region Local methods

		public KL Y()
		{
			return WWF.Y.Invoke(this);
		}

		public KL[] omw()
		{
			return IWF.Y.Invoke(this);
		}

		public KL K()
		{
			return AWF.Y.Invoke(this);
		}

		public KL[] omy()
		{
			return FWF.Y.Invoke(this);
		}

		public void omx()
		{
			QWF.Y.Invoke(this);
		}

		private void K(object a, EventArgs b)
		{
			HWF.Y.Invoke(this, a, b);
		}

		private void J(object a, EventArgs b)
		{
			EWF.Y.Invoke(this, a, b);
		}

		private void L(object a, EventArgs b)
		{
			GWF.Y.Invoke(this, a, b);
		}

		private void T(object a, EventArgs b)
		{
			UWF.Y.Invoke(this, a, b);
		}

		private void D(object a, EventArgs b)
		{
			PWF.Y.Invoke(this, a, b);
		}

		private void C(object a, EventArgs b)
		{
			VWF.Y.Invoke(this, a, b);
		}

		private void Y(YL a)
		{
			OWF.Y.Invoke(this, a);
		}

		private void omz()
		{
			XWF.Y.Invoke(this);
		}

		private void J()
		{
			YIF.Y.Invoke(this);
		}

		private void L()
		{
			KIF.Y.Invoke(this);
		}

		private void T()
		{
			MIF.Y.Invoke(this);
		}

		private void Z(object a, EventArgs b)
		{
			JIF.Y.Invoke(this, a, b);
		}

		private void B(object a, EventArgs b)
		{
			LIF.Y.Invoke(this, a, b);
		}

		private void N(object a, EventArgs b)
		{
			TIF.Y.Invoke(this, a, b);
		}

		private void W(object a, EventArgs b)
		{
			DIF.Y.Invoke(this, a, b);
		}

		private void I(object a, EventArgs b)
		{
			RIF.Y.Invoke(this, a, b);
		}

		private void A(object a, EventArgs b)
		{
			CIF.Y.Invoke(this, a, b);
		}

		/// <summary>
		/// CancelEventArgs derives from EventArgs, so a CancelEventArgs argument binds here rather
		/// than to the EventArgs handlers. Setting Cancel stops the pending action.
		/// </summary>
		private void Y(object a, CancelEventArgs b)
		{
			ZIF.Y.Invoke(this, a, b);
		}

		private void F(object a, EventArgs b)
		{
			BIF.Y.Invoke(this, a, b);
		}

		private void Q(object a, EventArgs b)
		{
			SIF.Y.Invoke(this, a, b);
		}

		private void H(object a, EventArgs b)
		{
			NIF.Y.Invoke(this, a, b);
		}

		private void E(object a, EventArgs b)
		{
			WIF.Y.Invoke(this, a, b);
		}

		private void G(object a, EventArgs b)
		{
			IIF.Y.Invoke(this, a, b);
		}

		/// <summary>
		/// b defaults to false when omitted.
		/// </summary>
		private void Y(string a, bool b = false)
		{
			AIF.Y.Invoke(this, a, b);
		}

		/// <summary>
		/// b defaults to false when omitted. A string argument goes to the string overload instead.
		/// </summary>
		private void Y(System.Drawing.Image a, bool b = false)
		{
			FIF.Y.Invoke(this, a, b);
		}

		protected override void Dispose(bool disposing)
		{
			QIF.Y.Invoke(this, disposing);
		}

		private void InitializeComponent()
		{
			HIF.Y.Invoke(this);
		}
		#endregion

		#region Column delegates

		[Serializable]
		internal sealed class cr
		{
			public static AspectGetterDelegate gra;

			public static AspectToStringConverterDelegate grb;

			public static AspectGetterDelegate grc;

			public static AspectToStringConverterDelegate grd;

			public static Func<KL, KL> gre;

			/// <summary>
			/// Created once when cr is first used. All cached level column delegates target it.
			/// </summary>
			public static readonly cr gqz = BFR.Y();

			internal object Y(object a)
			{
				return BEH.Y.Invoke(this, a);
			}

			internal string osl(object a)
			{
				return SEH.Y.Invoke(this, a);
			}

			internal object K(object a)
			{
				return NEH.Y.Invoke(this, a);
			}

			internal string osm(object a)
			{
				return WEH.Y.Invoke(this, a);
			}

			/// <summary>
			/// Has the shape of gre, the cached Func&lt;KL, KL&gt;.
			/// </summary>
			internal KL J(KL a)
			{
				return IEH.Y.Invoke(this, a);
			}
		}
		#endregion

	}

	/// <summary>
	/// This dialog asks for a name and validates it.
	/// </summary>
	public sealed class CRK : Form
	{
		#region Fields

		private RRK validator;

		private IContainer components;

		private ErrorProvider errorProvider;

		private Button btnOK;

		private TextBox txtName;

		private Label lblName;

		private Button btnCancel;

		private Label lblInfo;

		private PictureBox pictureBox;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CRK"/> class.
		/// </summary>
		public CRK()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the validation callback field.
		/// </summary>
		/// <value>The validation delegate.</value>
		public RRK Validator {
			get {
				return EIF.Y.Invoke(this);
			}
			set {
				GIF.Y.Invoke(this, value);
			}
		}
		#endregion

		#region Methods

		private void Y(object a, EventArgs b)
		{
			UIF.Y.Invoke(this, a, b);
		}

		/// <summary>
		/// Binds ahead of Y(object, EventArgs) for FormClosingEventArgs. Setting Cancel keeps the
		/// form open.
		/// </summary>
		private void Y(object a, FormClosingEventArgs b)
		{
			PIF.Y.Invoke(this, a, b);
		}

		private void K(object a, EventArgs b)
		{
			VIF.Y.Invoke(this, a, b);
		}

		/// <summary>
		/// Runs this instance.
		/// </summary>
		/// <param name="Validator">An optional validation delegate, or <see langword="null"/>.</param>
		/// <param name="X">The suggested horizontal location of the dialog.</param>
		/// <param name="Y">The suggested vertical location of the dialog.</param>
		/// <returns>A <see cref="TRK"/> instance or <see langword="null"/>.</returns>
		public static TRK Y(RRK Validator, int X, int Y)
		{
			// The result may be null, and a non-null result carries Y false when the user
			// cancelled. Callers check for null before reading grg.
			return OIF.Y.Invoke(Validator, X, Y);
		}

		/// <summary>
		/// Runs this instance.
		/// </summary>
		/// <param name="Validator">An optional validation delegate, or <see langword="null"/>.</param>
		/// <returns>A <see cref="TRK"/> instance or <see langword="null"/>.</returns>
		public static TRK K(RRK Validator)
		{
			// Same as the overload above but without a suggested location. The result can again be
			// null.
			return XIF.Y.Invoke(Validator);
		}

		/// <summary>
		/// disposing is true when called from Dispose() and false when called from a finalizer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			YAF.Y.Invoke(this, disposing);
		}

		private void InitializeComponent()
		{
			KAF.Y.Invoke(this);
		}
		#endregion

		#region Nested types

		/// <summary>
		/// Holds the results of the dialog.
		/// </summary>
		public sealed class TRK
		{
			#region Fields

			/// <summary>
			/// A boolean that indicates if the user clicked OK or cancelled the request.
			/// </summary>
			public bool Y;

			/// <summary>
			/// The entered values.
			/// </summary>
			public UArrayManager<string> grg;

			#endregion

		}

		/// <summary>
		/// Provides data for a validation event where the Name fails to qualify.
		/// </summary>
		public sealed class DRK : EventArgs
		{
			#region Constructors

			/// <summary>
			/// Initializes a new instance of the <see cref="DRK"/> class.
			/// </summary>
			public DRK()
			{
			}

			#endregion

			#region Fields

			/// <summary>
			/// A text describing which error the validation event failed for.
			/// </summary>
			public string Y;

			/// <summary>
			/// A text describing details about the validation event failure.
			/// </summary>
			public string K;

			/// <summary>
			/// True to cancel the event.
			/// </summary>
			public bool grh;

			#endregion

		}

		/// <summary>
		/// Represents the validation callback of the dialog.
		/// </summary>
		public delegate void RRK(object sender, DRK e);

		#endregion

	}
	#endregion

}
