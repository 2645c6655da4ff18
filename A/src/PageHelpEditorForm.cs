/*
 * Builds a dialog like HelpEditorForm that edits a JKK entry given to LoadEntry, adding a page
 * ComboBox, a key TextBox and their labels. The constructor follows the same steps as
 * HelpEditorForm, but passes a different number to ZQK.Y. Each handler, LoadEntry, Dispose and
 * InitializeComponent forwards to a different static Y member than HelpEditorForm uses, so the two
 * forms run no handler code in common.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace A
{
	public sealed class PageHelpEditorForm : Form
	{
		private JKK entry;

		private IContainer components = null;

		private Label titleLabel;

		private PictureBox headerPictureBox;

		private Button okButton;

		private Button cancelButton;

		private SAK editor;

		private PictureBox iconPictureBox;

		private ComboBox pageComboBox;

		private TextBox keyTextBox;

		private Label pageLabel;

		private Label keyLabel;

		public PageHelpEditorForm()
		{
			this.InitializeComponent();
			// When NR.K(this) is true, nothing after InitializeComponent runs, so entry, the
			// editor and the icon stay as built.
			if (NR.K(this))
			{
				return;
			}
			this.entry = null;
			this.editor.J();
			// The icon setting depends only on whether ZQK.Y(87568) is nonzero.
			OWM.Y(this.iconPictureBox, ZQK.Y(87568) != 0);
			Font font = NU.oeu();
			if (font != null)
			{
				JKM.Y(this.editor, font);
			}
		}

		private void PageHelpEditorForm_Load(object sender, EventArgs e)
		{
			BTI.Y.Invoke(this, sender, e);
		}

		private void PageHelpEditorForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			STI.Y.Invoke(this, sender, e);
		}

		public void LoadEntry(JKK entry)
		{
			NTI.Y.Invoke(this, entry);
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			WTI.Y.Invoke(this, sender, e);
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			ITI.Y.Invoke(this, sender, e);
		}

		private void IconPictureBox_Click(object sender, EventArgs e)
		{
			ATI.Y.Invoke(this, sender, e);
		}

		private void PageComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Page selection changes are handled only through FTI.Y, which receives the form
			// together with the sender and event.
			FTI.Y.Invoke(this, sender, e);
		}

		protected override void Dispose(bool disposing)
		{
			QTI.Y.Invoke(this, disposing);
		}

		private void InitializeComponent()
		{
			HTI.Y.Invoke(this);
		}
	}
}
