/*
 * Shows an inventory as a borderless top-level form. A picture box fills the form; a
 * UWindowInventory draws into it and receives mouse and key input. Init must be called before the
 * form loads, because OnLoad shows the widget and subscribes to the static UKeyManager key events.
 * A 20 ms timer repaints and updates the widget. It closes the form when the game client or player
 * is gone, when the widget is hidden, or when the widget's size no longer matches the form.
 * Disposing sends a close-inventory packet through the game client.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Sputnik.LUtils;
using SputnikGame.LGraphics;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem;
using SputnikGame.LNetwork;
using SputnikGame.LWidgitSystem.LWidgits;
using SputnikWin;
using SputnikWin.LGraphics;
using SputnikWin.LInput;

namespace SputnikGame.LForms {
    public class WInventory : Form {
        private IGame _client;
        private readonly WCtrlPictureBoxEx _pictureBox;
        private UWindowInventory _widgit;
        /// <summary>
        /// When true, closing the form detaches and hides the widget. The timer clears it before
        /// closing on a size change, so in that case the widget is left as it is.
        /// </summary>
        private bool _hideOnExit;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer tickTicker;

        public WInventory() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            _pictureBox = new WCtrlPictureBoxEx();
            // Sized to the form as the designer built it, before Init resizes the form to the
            // widget.
            var ourBitmap = new Bitmap(Width, Height);
            _pictureBox.Image = ourBitmap;
            _pictureBox.Dock = DockStyle.Fill;
            Controls.Add(_pictureBox);
        }

        public new void Dispose() {
            _client?.Client?.SendPacket(UGameClientPackets.CreatePacketCloseInventory(_client.Client));
            base.Dispose();
        }
        public void Init(IGame client, UWindowInventory widgit) {
            _client = client;
            _pictureBox.Init(OnPaint);
            _pictureBox.MouseDown += OnMouseDown;
            _pictureBox.MouseUp += OnMouseUp;
            _pictureBox.MouseMove += OnMouseMove;
            _pictureBox.MouseDoubleClick += OnMouseDoubleClick;
            _pictureBox.MouseLeave += OnMouseLeave;
            _pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            _widgit = widgit;
            _widgit.Wrapper = this;
            _widgit.X = 0;
            _widgit.Y = 0;
            // The form takes the widget's size; the timer compares the two on each tick and closes
            // the form once they differ.
            this.Height = _widgit.Height;
            this.Width = _widgit.Width;
            _hideOnExit = true;
        }

        private void OnLoad(object sender, EventArgs e) {
            _widgit.Wrapper = this;
            _widgit.Show();
            UKeyManager.KeyDown += OnKeyDown;
            UKeyManager.KeyUp += OnKeyUp;
            UKeyManager.Initialize();
        }

        private void OnClosed(object sender, FormClosedEventArgs e) {
            if (_hideOnExit) {
                _widgit.Wrapper=null;
                _widgit.Hide();
            }
            UKeyManager.KeyDown -= OnKeyDown;
            UKeyManager.KeyUp -= OnKeyUp;
            Dispose();
        }

        private void OnMouseDown(object sender, MouseEventArgs e) {
            var pt = Cursor.Position;
            var ptr = this.PointToClient(pt);
            // A left press in the top 30 pixels releases mouse capture and is sent back to the
            // form as a non-client left-button-down message.
            if (e.Button == MouseButtons.Left && ptr.Y < 30) {
                UNativeWin.ReleaseCapture();
                UNativeWin.SendMessage(this.Handle, (int)UNativeWin.WM_NCLBUTTONDOWN, 2, 0);
            }
            UMouseState.CurrentMouseState = new UMouseState(e);
            _widgit.HasFocus = true;
            _widgit.MousePress(UMouseState.CurrentMouseState);
        }

        private void OnMouseUp(object sender, MouseEventArgs e) {
            UMouseState.CurrentMouseState = new UMouseState(e);
            // Mouse up and double click both call the player's GetItemStack; neither passes the
            // event to the widget.
            _client.Player.GetItemStack();
        }

        private void OnMouseMove(object sender, MouseEventArgs e) {
            // While the player holds a stack, moving over an unfocused form takes the focus, so
            // the key handlers, which need Focused, start receiving keys.
            if ( _widgit!=null && !Focused && _client.Player.HeldStack!=null) {
                Focus();
                _widgit.HasFocus = true;
            }
            UMouseState.CurrentMouseState = new UMouseState(e);
            _widgit.MouseMove(UMouseState.CurrentMouseState);
        }

        private void OnMouseDoubleClick(object sender, MouseEventArgs e) {
            _client.Player.GetItemStack();
        }

        private void OnMouseLeave(object sender, EventArgs e) {
            _widgit.ResetSoundIndexes();
        }
        private bool OnPaint(System.Drawing.Graphics g, System.Drawing.Rectangle bounds) {
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            _widgit.Draw(g);
            return true;
        }
        public void OnKeyDown(object sender, UKeyEventArgs e) {
            // After disposal the first key event removes both handlers from the static events.
            if (IsDisposed) {
                UKeyManager.KeyDown -= OnKeyDown;
                UKeyManager.KeyUp -= OnKeyUp;
                return;
            }
            // Keys reach the widget only while this form has focus.
            if (!Focused) {
                return;
            }
            _widgit.HasFocus = true;
            _widgit.KeyDown(e);
        }

        public void OnKeyUp(object sender, UKeyEventArgs e) {
            if (IsDisposed) {
                UKeyManager.KeyDown -= OnKeyDown;
                UKeyManager.KeyUp -= OnKeyUp;
                return;
            }
            if (!Focused) {
                return;
            }
            _widgit.HasFocus = true;
            _widgit.KeyUp(e);
        }
        public void UpdateGfx() {
            _pictureBox.Invalidate();
        }

        private void tickTicker_Tick(object sender, EventArgs e) {
            // A missing client, a missing player or a disposed player closes the form at once.
            if (_client?.Client == null ||
                 _client.Player == null ||
                 _client.Player.IsDisposed ) {
                _widgit.Visible = false;
                Close();
                Dispose();
                return;
            }
            _widgit.HasFocus = Focused;
            UpdateGfx();
            // On a size mismatch _hideOnExit is cleared first, so OnClosed leaves the widget
            // attached and shown; a hidden widget also closes the form.
            var resized = Width != _widgit.Width || Height != _widgit.Height;
            if (resized) {
                _hideOnExit = false;
            }
            if (!_widgit.Visible || resized) {
                Close();
                Dispose();
                return;
            }
            _widgit.Update();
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
            this.tickTicker = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // tickTicker
            // 
            this.tickTicker.Enabled = true;
            this.tickTicker.Interval = 20;
            this.tickTicker.Tick += new System.EventHandler(this.tickTicker_Tick);
            // 
            // WInventory
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "WInventory";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "WInventory";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnClosed);
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
