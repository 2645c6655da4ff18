/*
 * Hosts the player's hot bar as an embedded control. A picture box is painted by a
 * UWindowInventory flagged as a hot bar, and the control passes mouse and key input on to that
 * widget. Init must run first: every handler and the paint callback return early until _isReady is
 * set at its end. A 20 ms timer drives the cycle. On each tick it sizes the backing bitmap to the
 * control, mirrors the chat-enter control's focus onto the widget, repaints and updates the
 * widget. Key input comes through the static UKeyManager events and reaches the widget only while
 * the chat-enter control has focus and the cursor is over this control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Sputnik.LUtils;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LWidgitSystem.LWidgits;
using SputnikWin;
using SputnikWin.LGraphics;
using SputnikWin.LInput;

namespace SputnikGame.LForms {
    public class WHotBarCtrl : UserControl {
        private IGame _game;
        /// <summary>
        /// Its HasFocus gates key input and hover tracking, and the timer copies it onto the widget
        /// every tick.
        /// </summary>
        private IHotBar _chatEnter;
        private UWindowInventory _widgit;
        /// <summary>
        /// False until Init finishes; the input handlers, the timer and the paint callback all
        /// check it first.
        /// </summary>
        private bool _isReady;
        /// <summary>
        /// Set only once the timer has sized the bitmap to the control. Init clears it, and the
        /// paint callback draws nothing until it is set again.
        /// </summary>
        private bool _setSize;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        private WCtrlPictureBoxEx pBox;
        private System.Windows.Forms.Timer tickTicker;

        /// <summary>
        /// Set when the cursor enters while the chat-enter control is focused. Cleared on mouse
        /// leave, and by the timer whenever the cursor is outside the client area.
        /// </summary>
        public bool HasMouse {
            get;
            private set;
        }

        public WHotBarCtrl() {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            _isReady = false;
            _setSize = false;
            HasMouse = false;
        }

        /// <summary>
        /// Hides the base Dispose so that the static key events stop calling this control. Code
        /// holding it as Control or IDisposable reaches only the base method.
        /// </summary>
        public new void Dispose() {
            UKeyManager.KeyDown -= OnKeyDown;
            UKeyManager.KeyUp -= OnKeyUp;
            base.Dispose();
        }
        public void Init(IGame game, IHotBar chatEnter) {
            _game = game;
            _setSize = false;
            _chatEnter = chatEnter;
            // A 1×1 placeholder; the timer replaces it with a bitmap the size of the control once
            // the two sizes differ.
            var ourBitmap = new Bitmap(1, 1);
            pBox.Image = ourBitmap;
            pBox.Init(OnPaint);
            pBox.MouseDown += OnMouseDown;
            pBox.MouseUp += OnMouseUp;
            pBox.MouseMove += OnMouseMove;
            pBox.MouseDoubleClick += OnMouseDoubleClick;
            pBox.MouseEnter += OnMouseEnter;
            pBox.MouseLeave += OnMouseLeave;
            pBox.SizeMode = PictureBoxSizeMode.AutoSize;
            // The widget draws into this control through Wrapper, at origin 0,0.
            _widgit = new UWindowInventory(game) {
                Wrapper = this,
                X = 0,
                Y = 0,
                IsHotBar = true
            };
            _widgit.Assign();
            _widgit.Visible = true;
            _widgit.Show();
            // Key events are static, so these subscriptions outlive the control unless Dispose or
            // the handlers themselves remove them.
            UKeyManager.KeyDown += OnKeyDown;
            UKeyManager.KeyUp += OnKeyUp;
            UKeyManager.Initialize();
            // Set last, so that handlers firing during the setup above do nothing.
            _isReady = true;
        }

        private void OnMouseDown(object sender, MouseEventArgs e) {
            if (!_isReady || !Visible) {
                return;
            }
            // The event is stored in the shared static mouse state as well as passed to the
            // widget.
            UMouseState.CurrentMouseState = new UMouseState(e);
            _widgit.HasFocus = true;
            _widgit.MousePress(UMouseState.CurrentMouseState);
        }

        private void OnMouseUp(object sender, MouseEventArgs e) {
            if (!_isReady || !Visible) {
                return;
            }
            // Only records the release in the shared mouse state; the widget is not told directly.
            UMouseState.CurrentMouseState = new UMouseState(e);
        }

        private void OnMouseMove(object sender, MouseEventArgs e) {
            if (!_isReady || !Visible) {
                return;
            }
            UMouseState.CurrentMouseState = new UMouseState(e);
            _widgit.MouseMove(UMouseState.CurrentMouseState);
        }

        private void OnMouseDoubleClick(object sender, MouseEventArgs e) {
            if (!_isReady || !Visible) {
                return;
            }
        }

        private void OnMouseEnter(object sender, EventArgs e) {
            _widgit.ResetSoundIndexes();
            if (!_isReady || !Visible) {
                return;
            }
            // Hover is tracked only while the chat-enter control has focus and the cursor position
            // (screen coordinates, converted to client) lies within the client area.
            if (!_chatEnter.HasFocus) {
                return;
            }
            UNativeWin.Point mousePoint = default;
            UNativeWin.GetCursorPos(ref mousePoint);
            if (!ClientRectangle.Contains(PointToClient((Point)mousePoint))) {
                return;
            }
            HasMouse = true;
        }

        private void OnMouseLeave(object sender, EventArgs e) {
            _widgit.ResetSoundIndexes();
            HasMouse = false;
        }
        /// <summary>
        /// Paint callback given to the picture box; it returns true in every case. It clears to
        /// dark grey and centres the hot-bar slot span horizontally. For a control 533 wide and a
        /// span of 180: x = 266 - 90 = 176. A span wider than the control would give a negative x,
        /// which is clamped to 0.
        /// </summary>
        private bool OnPaint(System.Drawing.Graphics g, System.Drawing.Rectangle bounds) {
            if (!_isReady || !Visible || !_setSize) {
                return true;
            }
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            g.Clear(System.Drawing.Color.FromArgb(80, 80, 80));
            // A fresh container is built on every paint, just to read the slot extent of the
            // player's hot bar.
            var container = new UContainerClientHotBar(_game, _game.Player);
            var width = container.SlotMaxX - container.SlotMinX;
            var x = (Width / 2) - (width / 2);
            if (x < 0) {
                x = 0;
            }
            _widgit.HotBarOffset = new Point(x, 0);
            _widgit.DrawBodyArea(g);
            return true;
        }
        public void OnKeyDown(object sender, UKeyEventArgs e) {
            // Once the control is disposed, the first key event unsubscribes both handlers;
            // otherwise the static events would keep calling it.
            if (IsDisposed) {
                UKeyManager.KeyDown -= OnKeyDown;
                UKeyManager.KeyUp -= OnKeyUp;
                return;
            }
            if (!_isReady || !Visible) {
                return;
            }
            if (!_chatEnter.HasFocus) {
                return;
            }
            UNativeWin.Point mousePoint = default;
            UNativeWin.GetCursorPos(ref mousePoint);
            if (!ClientRectangle.Contains(PointToClient((Point)mousePoint))) {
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
            if (!_isReady || !Visible) {
                return;
            }
            if (!_chatEnter.HasFocus) {
                return;
            }
            UNativeWin.Point mousePoint = default;
            UNativeWin.GetCursorPos(ref mousePoint);
            if (!ClientRectangle.Contains(PointToClient((Point)mousePoint))) {
                return;
            }
            _widgit.HasFocus = true;
            _widgit.KeyUp(e);
        }
        /// <summary>
        /// Only invalidates the picture box; the drawing happens later in the paint callback.
        /// </summary>
        public void UpdateGfx() {
            if (!_isReady || !Visible) {
                return;
            }
            pBox.Invalidate();
        }

        private void tickTicker_Tick(object sender, EventArgs e) {
            if (!_isReady || !Visible) {
                return;
            }
            if (_widgit == null) {
                return;
            }
            // The bitmap is recreated only when the size changes, and the old one is disposed
            // first. This is also the only place that sets _setSize.
            if (pBox.Image.Width != Width || pBox.Image.Height != Height) {
                pBox.Image?.Dispose();
                pBox.Image = new Bitmap(Width, Height);
                _setSize = true;
            }
            // Widget focus follows the chat-enter control on every tick, overriding the focus set
            // by the mouse and key handlers.
            _widgit.HasFocus = _chatEnter.HasFocus;
            UpdateGfx();
            _widgit.Update();
            UNativeWin.Point mousePoint = default;
            UNativeWin.GetCursorPos(ref mousePoint);
            // HasMouse is only ever cleared here; setting it is left to OnMouseEnter.
            if (!ClientRectangle.Contains(PointToClient((Point)mousePoint))) {
                HasMouse = false;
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

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.tickTicker = new System.Windows.Forms.Timer(this.components);
            this.pBox = new SputnikWin.LGraphics.WCtrlPictureBoxEx();
            ((System.ComponentModel.ISupportInitialize)(this.pBox)).BeginInit();
            this.SuspendLayout();
            // 
            // tickTicker
            // 
            this.tickTicker.Enabled = true;
            this.tickTicker.Interval = 20;
            this.tickTicker.Tick += new System.EventHandler(this.tickTicker_Tick);
            // 
            // pBox
            // 
            this.pBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pBox.Location = new System.Drawing.Point(0, 0);
            this.pBox.Name = "pBox";
            this.pBox.Size = new System.Drawing.Size(533, 32);
            this.pBox.TabIndex = 0;
            this.pBox.TabStop = false;
            // 
            // WHotBarCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pBox);
            this.Name = "WHotBarCtrl";
            this.Size = new System.Drawing.Size(533, 32);
            ((System.ComponentModel.ISupportInitialize)(this.pBox)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion Designer generated code
    }
}
