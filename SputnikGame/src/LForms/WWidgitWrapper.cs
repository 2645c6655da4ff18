/*
 * Hosts an IWidgit in a borderless form, drawing it through a picture box and passing mouse and
 * key input to it. Init must run before the form loads, because Load shows the widgit and
 * subscribes to the static UKeyManager key events. A 20 ms timer repaints and updates the widgit
 * each tick. It closes the form once the client or player is gone, the widgit is no longer
 * visible, or the widgit's size stops matching the form.
 */
using System;
using System.Windows.Forms;
using SputnikGame.LInterfaces;
using SputnikWin.LGraphics;
using SputnikWin.LInput;

namespace SputnikGame.LForms
{
    public class WWidgitWrapper : Form
    {
        private IGame _client;
        private readonly WCtrlPictureBoxEx _pictureBox;
        private IWidgit _widgit;
        private bool _hideOnExit;
        private System.ComponentModel.IContainer components;
        private Timer tickTicker;

        public WWidgitWrapper()
        {
            InitializeComponent();
            _pictureBox = new WCtrlPictureBoxEx();
            // The first bitmap takes the form size set by InitializeComponent, 800 by 450 with no
            // border, before Init resizes the form to the widgit.
            _pictureBox.Image = new System.Drawing.Bitmap(Width,Height);
            _pictureBox.Dock = DockStyle.Fill;
            Controls.Add(_pictureBox);

        }

        public new void Dispose()
        {
            base.Dispose();
        }

        public void Init(IGame client,IWidgit widgit)
        {
            _client = client;
            // The picture box draws by calling back into OnPaint, which hands the Graphics to the
            // widgit.
            _pictureBox.Init(OnPaint);
            _pictureBox.MouseDown += OnMouseDown;
            _pictureBox.MouseUp += OnMouseUp;
            _pictureBox.MouseMove += OnMouseMove;
            _pictureBox.MouseDoubleClick += OnMouseDoubleClick;
            _pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            _widgit = widgit;
            _widgit.Wrapper = this;
            _widgit.X = 0;
            _widgit.Y = 0;
            // The form copies the widgit's size here, and each tick compares the two, so a later
            // widgit resize closes the form.
            Height = _widgit.Height;
            Width = _widgit.Width;
            _hideOnExit = true;
        }

        private void OnLoad(object sender, EventArgs e)
        {
            _widgit.Wrapper = this;
            _widgit.Show();
            // These are static events, so they are removed again in OnClosed and by the key
            // handlers once the form is disposed.
            UKeyManager.KeyDown += OnKeyDown;
            UKeyManager.KeyUp += OnKeyUp;
            UKeyManager.Initialize();
        }

        private void OnClosed(object sender, FormClosedEventArgs e)
        {
            if (_hideOnExit)  { _widgit.Wrapper = null; _widgit.Hide();}

            UKeyManager.KeyDown -= OnKeyDown;
            UKeyManager.KeyUp -= OnKeyUp;
        }
        
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            System.Drawing.Point mouse = Cursor.Position;
            System.Drawing.Point formCoords = PointToClient(mouse);

            // A left press in the top 30 pixels drags the borderless window. Releasing capture and
            // then sending WM_NCLBUTTONDOWN with hit-test 2, the caption, lets Windows move the
            // form.
            if (e.Button == MouseButtons.Left && formCoords.Y < 30)
            {
                SputnikWin.UNativeWin.ReleaseCapture();
                SputnikWin.UNativeWin.SendMessage(Handle, (int)SputnikWin.UNativeWin.WM_NCLBUTTONDOWN, 2, 0);
            }

            // The shared mouse state is replaced before the widgit reads it.
            UMouseState.CurrentMouseState = new UMouseState(e);
            _widgit.HasFocus = true;
            _widgit.MousePress(UMouseState.CurrentMouseState);
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            UMouseState.CurrentMouseState = new UMouseState(e);
            _client.Player.GetItemStack();
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            UMouseState.CurrentMouseState = new UMouseState(e);
            _widgit.MouseMove(UMouseState.CurrentMouseState);
        }

        private void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            _client.Player.GetItemStack();
        }
        
        private bool OnPaint(System.Drawing.Graphics g, System.Drawing.Rectangle bounds)
        {
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            
            _widgit.Draw(g);
            return true;
        }

        public void OnKeyDown(object sender, UKeyEventArgs e)
        {
            // The static event can still reach a disposed form, so the handler detaches both key
            // handlers itself.
            if (IsDisposed)
            {
                UKeyManager.KeyDown -= OnKeyDown;
                UKeyManager.KeyUp -= OnKeyUp;
                return;
            }
            // Keys only go to the widgit while this form has focus.
            if (!Focused) { return; }
            _widgit.HasFocus = true;
            _widgit.KeyDown(e);
        }
        
        public void OnKeyUp(object sender, UKeyEventArgs e)
        {
            if (IsDisposed)
            {
                UKeyManager.KeyDown -= OnKeyDown;
                UKeyManager.KeyUp -= OnKeyUp;
                return;
            }
            if (!Focused) { return; }
            _widgit.HasFocus = true;
            _widgit.KeyUp(e);
        }

        public void UpdateGfx()
        {
            _pictureBox.Invalidate();
        }

        private void tickTicker_Tick(object sender, EventArgs e)
        {
            // If the client, its Client, or the player is missing or disposed, the widgit is
            // hidden and the form closes.
            if (_client?.Client == null || _client.Player == null || _client.Player.IsDisposed)
            {
                _widgit.Visible = false;
                Close();
                Dispose();
                return;
            }
            _widgit.HasFocus = Focused;
            UpdateGfx();
            // For example, if the widgit grows from 200 to 300 wide while the form stays at 200,
            // the form force-closes. Clearing _hideOnExit then leaves the widgit's Wrapper and
            // visibility untouched in OnClosed.
            bool forceClose = (Width != _widgit.Width || Height != _widgit.Height);
            if (forceClose) { _hideOnExit = false; }
            // The form closes and is disposed before Update runs, so a closing widgit gets no
            // further update.
            if (!_widgit.Visible | forceClose) { Close();Dispose(); return; }

            _widgit.Update();
        }

        /// <summary>
        /// Disposing the container also disposes the timer, which stops the ticks.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            tickTicker = new Timer(components);
            SuspendLayout();
            tickTicker.Enabled = true;
            tickTicker.Interval = 20;
            tickTicker.Tick += tickTicker_Tick;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(800, 450);
            FormBorderStyle = FormBorderStyle.None;
            Name = "WInventory";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "WInventory";
            FormClosed += OnClosed;
            Load += OnLoad;
            ResumeLayout(false);
        }
    }
}
