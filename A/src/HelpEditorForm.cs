/*
 * Builds a Windows Forms dialog that edits a JKK entry given to LoadEntry, using an SAK editor, an
 * icon picture box, OK and Cancel buttons and two labels. The constructor sets up the editor and
 * icon. Every handler, LoadEntry, Dispose and InitializeComponent forwards its arguments, with the
 * form first, to the Invoke of a static Y member on another class, so the form's behaviour runs
 * there.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace A
{
	public sealed class HelpEditorForm : Form
	{
		private JKK entry;

		private IContainer components = null;

		private Label titleLabel;

		private PictureBox headerPictureBox;

		private Button okButton;

		private Button cancelButton;

		private SAK editor;

		private PictureBox iconPictureBox;

		private Label infoLabel;

		public HelpEditorForm()
		{
			this.InitializeComponent();
			// When NR.K(this) is true, the constructor stops right after the controls are built,
			// leaving entry, editor setup and the font unchanged.
			if (NR.K(this))
			{
				return;
			}
			this.entry = null;
			this.editor.J();
			OWM.Y(this.iconPictureBox, ZQK.Y(87188) != 0);
			Font font = NU.oeu();
			// On a null font the editor keeps its current font.
			if (font != null)
			{
				JKM.Y(this.editor, font);
			}
		}

		private void HelpEditorForm_Load(object sender, EventArgs e)
		{
			MTI.Y.Invoke(this, sender, e);
		}

		private void HelpEditorForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			JTI.Y.Invoke(this, sender, e);
		}

		public void LoadEntry(JKK entry)
		{
			LTI.Y.Invoke(this, entry);
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			TTI.Y.Invoke(this, sender, e);
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			DTI.Y.Invoke(this, sender, e);
		}

		private void IconPictureBox_Click(object sender, EventArgs e)
		{
			RTI.Y.Invoke(this, sender, e);
		}

		protected override void Dispose(bool disposing)
		{
			CTI.Y.Invoke(this, disposing);
		}

		private void InitializeComponent()
		{
			ZTI.Y.Invoke(this);
		}
	}
}
