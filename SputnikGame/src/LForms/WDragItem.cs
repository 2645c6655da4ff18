/*
 * Shows a small borderless, topmost popup that follows the mouse pointer and pictures the item
 * stack the player is holding. The constructor notes which open form has keyboard focus and places
 * the window beside the pointer, and Init stores the game and renders the stack image. The 20 ms
 * timer then moves the window to the pointer on each tick, redraws the image when the held stack's
 * hash changes, and closes and disposes the window once the client, player or held stack is gone.
 * The window styles and ShowWithoutActivation keep it from taking focus.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem;
using SputnikGame.LWidgitSystem.LWidgits;
using SputnikWin;
using UNativeWin = SputnikWin.UNativeWin;

namespace SputnikGame.LForms
{
    public partial class WDragItem : Form
    {
        private IGame _client;
        private readonly PictureBox _pictureBox;
        /// <summary>
        /// Hash of the stack last drawn, compared on each tick to decide whether to redraw.
        /// </summary>
        private int _hash;
        /// <summary>
        /// The window that had the keyboard focus when this was made.
        /// </summary>
        private readonly Form _focusOwner;
        
        protected override bool ShowWithoutActivation => true;

        /// <summary>
        /// Where showing activates the window anyway (Mono does), the focus goes straight back to
        /// the window that had it, so that window keeps getting its keys.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (_focusOwner is { IsDisposed: false })
            {
                _focusOwner.Focus();
            }
        }
        
        public WDragItem()
        {
            InitializeComponent();
            _pictureBox = new();
            _pictureBox.Dock = DockStyle.Fill;
            Controls.Add(_pictureBox);
            Location = Offset();
            // If several forms report ContainsFocus, the last one listed wins; if none do,
            // _focusOwner stays null and OnGotFocus does nothing.
            foreach (Form form in Application.OpenForms)
            {
                if (form.ContainsFocus)
                {
                    _focusOwner = form;
                }
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                const int WS_POPUP = unchecked((int)0x80000000);
                const int WS_EX_NOACTIVATE = 0x08000000;
                const int WS_EX_TOOLWINDOW = 0x00000080;

                CreateParams cp = base.CreateParams;
                // Style is assigned rather than OR-ed, so every base style bit is dropped and only
                // WS_POPUP remains (a WS_CHILD window without a parent is never shown).
                cp.Style = WS_POPUP;
                // The tool-window style keeps the popup off the taskbar, and no-activate keeps
                // clicks on it from taking focus.
                cp.ExStyle |= WS_EX_TOOLWINDOW | WS_EX_NOACTIVATE;
                return cp;
            }
        }
        
        /// <summary>
        /// Hides Form.Dispose rather than overriding it, so the bitmap is freed only when disposal
        /// goes through a WDragItem reference, as the calls in this class do.
        /// </summary>
        public new void Dispose()
        {
            _pictureBox.Image?.Dispose();
            _pictureBox.Image = null;
            base.Dispose();
        }
        
        /// <summary>
        /// Must run before the first timer tick, because a tick that finds no client closes the
        /// window.
        /// </summary>
        public void Init(IGame client, UItemStack stack)
        {
            _client = client;
            CreateFloaty();
            _pictureBox.SizeMode = PictureBoxSizeMode.Normal;
            Location = Offset();
        }

        public void CreateFloaty()
        {
            _pictureBox.Image?.Dispose();
            _pictureBox.Image = null;

            UItemStack stack = _client?.Player?.HeldStack;
            if (stack == null)
            {
                Close();
                Dispose();
                return;
            }
        
            // The window is sized to this bitmap, so the popup is 29 by 29 pixels.
            Bitmap image = new(29, 29);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.FromArgb(80, 80, 80));
                // Nearest-neighbour sampling keeps scaled item pixels sharp instead of blurred.
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                               
                UWindowInventory.DrawSlot(graphics, _client, stack, -2, -2);
                UWindowInventory.DrawSlotAmount(graphics, _client, stack, -2, -2);
            }
            
            _hash = stack.GetHashCode();
            _pictureBox.Image = image;
            Width = image.Width;
            Height = image.Height;
        }

        private void OnLoad(object sender, EventArgs e)
        {

        }

        private void OnClosed(object sender, FormClosedEventArgs e) 
        {

        }
        
        public Point Offset()
        {
            // For example, a pointer at (100, 200) gives (105, 205), so the popup sits just below
            // and right of the pointer.
            UNativeWin.Point point = new();
            UNativeWin.GetCursorPos(ref point);
            point.X += 5;
            point.Y += 5;
            
            return (Point)point;
        }
        
        private void updateTimer_Tick(object sender, EventArgs e)
        {
            if (_client?.Client == null || _client.Player == null || _client.Player.IsDisposed)
            {
                // Clears the held stack while the player is still reachable, so the drag ends
                // along with the popup.
                _client?.Player?.SetItemStack(null);
                Close();
                Dispose();
                return;
            }

            UItemStack stack = _client?.Player?.HeldStack;
            if (stack == null)
            {
                Close();
                Dispose();
                return;
            }

            // Redrawing only on a changed hash avoids building a new bitmap every 20 ms.
            if (stack.GetHashCode() != _hash)
            {
                CreateFloaty();
            }

            Location = Offset();
        }
    }
}
