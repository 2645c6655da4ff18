/*
 * Shows an item stack's tooltip as a small pop-up form that follows the cursor without taking
 * focus. Init renders the stack's name, description and info lines into a bordered bitmap, sizes
 * the form to it, and places it centred above the cursor. A 20 ms timer moves it with the cursor
 * and closes it once the cursor has drifted more than 50 pixels from where it was placed, or once
 * the game client or player is gone. Discarding the tooltip also resets UWindowInventory's static
 * Floaty and FloatyHash.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Sputnik.LUtils;
using SputnikGame.LGraphics;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem;
using SputnikGame.LWidgitSystem;
using SputnikGame.LWidgitSystem.LWidgits;
using SputnikWin;

namespace SputnikGame.LForms {
    public class WToolTip : Form {
        private IGame _client;
        private UItemStack _stack;
        private readonly PictureBox _pictureBox;
        private Point _p;
        /// <summary>
        /// The rendered tooltip bitmap shown by the picture box. It is null before Init and after
        /// DistCheck discards it, and the timer treats null as the signal to close.
        /// </summary>
        public Bitmap Current;
        /// <summary>
        /// The window that had the keyboard focus when the tooltip was made.
        /// </summary>
        private readonly Form _focusOwner;

        public WToolTip() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            _pictureBox = new PictureBox();
            _pictureBox.Dock = DockStyle.Fill;
            Controls.Add(_pictureBox);
            _p = Offset();
            Location = _p;
            Current = null;
            // If several open forms report ContainsFocus, the last one in Application.OpenForms
            // wins.
            foreach (Form form in Application.OpenForms) {
                if (form.ContainsFocus) {
                    _focusOwner = form;
                }
            }
        }
        protected override CreateParams CreateParams {
            get {
                var cp = base.CreateParams;
                // Style is replaced outright rather than OR-ed, so none of the base form style
                // bits remain: a bare pop-up (WS_POPUP; a WS_CHILD window without a parent is
                // never shown).
                cp.Style = unchecked((int)0x80000000);
                cp.ExStyle |= 0x08000000 | 0x80;
                return cp;
            }
        }

        /// <summary>
        /// Asks WinForms to show the form without activating it, so the focused window keeps its
        /// keys.
        /// </summary>
        protected override bool ShowWithoutActivation {
            get {
                return true;
            }
        }

        /// <summary>
        /// Where showing activates the tooltip anyway (Mono does), the focus goes straight back
        /// to the window that had it, so that window keeps getting its keys.
        /// </summary>
        protected override void OnGotFocus(EventArgs e) {
            base.OnGotFocus(e);
            if (_focusOwner is { IsDisposed: false }) {
                _focusOwner.Focus();
            }
        }

        public new void Dispose() {
            // Disposes the shown image and Current, which are the same bitmap after Init, then
            // clears the static floaty state.
            _pictureBox.Image?.Dispose();
            _pictureBox.Image=null;
            Current?.Dispose();
            Current = null;
            UWindowInventory.Floaty = null;
            UWindowInventory.FloatyHash = 0;
            base.Dispose();
        }
        public void Init(IGame client, UItemStack stack) {
            _client = client;
            _stack = stack;
            Current = CreateFloaty();
            _pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            _pictureBox.Image?.Dispose();
            _pictureBox.Image = Current;
            // Falls back to 1×1 when no bitmap was made.
            Height = (Current?.Height ?? 1);
            Width = (Current?.Width ?? 1);
            // Recomputed after resizing, because Offset depends on Width and Height.
            _p = Offset();
            Location = _p;
        }

        /// <summary>
        /// The first line is the display name, or ??? when it is null or empty. The description
        /// follows only when present, then GetInfoText appends its own lines. The panel is 8 pixels
        /// wider and taller than the measured text, with a 2-pixel border, and the text is drawn at
        /// 4,4.
        /// </summary>
        public Bitmap CreateFloaty() {
            var game = _client;
            var player = _client.Player;
            var name = _stack.GetDisplayName(game, player);
            var desc = _stack.GetDescription(game, player);

            var lines = new Sputnik.LGenerics.USafeArray<string>();
            if (!string.IsNullOrEmpty(name)) {
                lines.Add("&b" + name);
            } else {
                lines.Add("&b???");
            }
            if (!string.IsNullOrEmpty(desc)) {
                lines.Add("&b" + desc);
            }
            _stack.GetInfoText(game, player,lines);

            var array = lines.Items;
            var size = USpriteFont.MeasureStringC(USpriteFont.FontArial8B, array);
            var floaty = UWidgitUtils.MakePanelWithBorder(size.Width + 8, size.Height + 8, Color.FromArgb(20, 20, 20), 2, Color.CornflowerBlue);
            using (Graphics g = Graphics.FromImage(floaty)) {
                USpriteFont.DrawStringC(g, USpriteFont.FontArial8B, array, 4, 4);
            }
            return floaty;
        }

        /// <summary>
        /// Centres the form horizontally on the cursor and puts its bottom edge 5 pixels above it.
        /// With the cursor at 400,300 and a 120×40 tooltip, this gives 340,255.
        /// </summary>
        public Point Offset() {
            UNativeWin.Point offset = default;
            UNativeWin.GetCursorPos(ref offset);
            offset.X = offset.X - (Width / 2);
            offset.Y = offset.Y - (Height + 5);
            return (Point)offset;
        }
        private void OnLoad(object sender, EventArgs e) {

        }

        private void OnClosed(object sender, FormClosedEventArgs e) {

        }

        /// <summary>
        /// Compares the wanted position with _p, the position set in Init; _p is never updated
        /// here. The tooltip therefore follows the cursor until the total drift passes 50 pixels.
        /// It then discards its bitmap and clears the static floaty state instead of moving.
        /// </summary>
        public void DistCheck() {
            var offset = Offset();
            var dist = UMathUtils.Distance2D(offset.X, offset.Y, _p.X, _p.Y);
            if (dist > 50) {
                _pictureBox.Image?.Dispose();
                _pictureBox.Image = null;
                Current?.Dispose();
                Current = null;
                UWindowInventory.Floaty = null;
                UWindowInventory.FloatyHash = 0;
                return;
            }
            Location = offset;
        }
        /// <summary>
        /// Closes when the image is gone or the client or player is missing. Otherwise DistCheck
        /// runs, and a null Current afterwards means it discarded the bitmap, so the form closes on
        /// the same tick.
        /// </summary>
        private void updateTimer_Tick(object sender, EventArgs e) {
            if (_pictureBox.Image == null ||
                 _client?.Client == null ||
                 _client.Player == null ||
                 _client.Player.IsDisposed ) {
                Close();
                Dispose();
                return;
            }
            DistCheck();
            if (Current == null) {
                Close();
                Dispose();
                return;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.updateTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // updateTimer
            // 
            this.updateTimer.Enabled = true;
            this.updateTimer.Interval = 20;
            this.updateTimer.Tick += new System.EventHandler(this.updateTimer_Tick);
            // 
            // WToolTip
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "WToolTip";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "WInventory";
            this.TopMost = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnClosed);
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Timer updateTimer;
        private System.ComponentModel.IContainer components;
    }
}
