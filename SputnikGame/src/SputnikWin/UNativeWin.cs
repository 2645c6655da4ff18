using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SputnikWin
{
    /// <summary>
    /// The few Win32 window calls the forms use, under their Win32 names. On Windows they go to
    /// user32; anywhere else (Mono on Linux) no Windows library exists, so they do the same job
    /// with WinForms itself.
    /// </summary>
    public static class UNativeWin
    {
        #region - - - - - Constants - - - - -

        /// <summary>
        /// A left button press on the non-client area of a window; with HTCAPTION as the hit-test
        /// value the window is moved as if its title bar had been grabbed.
        /// </summary>
        public const uint WM_NCLBUTTONDOWN = 0x00A1;

        private const int HtCaption = 2;

        private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

        #endregion

        #region - - - - - Types - - - - -

        /// <summary>
        /// A screen position laid out as Win32's POINT.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Point
        {
            public int X;
            public int Y;

            public static implicit operator System.Drawing.Point(Point point)
            { return new System.Drawing.Point(point.X, point.Y); }
        }

        #endregion

        #region - - - - - Data - - - - -

        /// <summary>
        /// While a window is moved by a caption drag off Windows: the timer moving it and the
        /// filter holding back its mouse messages.
        /// </summary>
        private static Timer              _dragTimer;
        private static UCaptionDragFilter _dragFilter;

        #endregion

        #region - - - - - Methods - - - - -

        /// <summary>
        /// The pointer position in screen coordinates.
        /// </summary>
        public static bool GetCursorPos(ref Point point)
        {
            System.Drawing.Point position = Cursor.Position;
            point.X = position.X;
            point.Y = position.Y;
            return true;
        }

        /// <summary>
        /// Lets go of the mouse capture held by a window of this thread, so the next press can go
        /// elsewhere (such as to the window's caption).
        /// </summary>
        public static bool ReleaseCapture()
        {
            if (IsWindows)
            { return NativeReleaseCapture(); }

            foreach (Form form in Application.OpenForms)
            { ReleaseCapture(form); }

            return true;
        }

        /// <summary>
        /// Sends a window message and returns its result. Off Windows only the message the forms
        /// send is understood: WM_NCLBUTTONDOWN on the caption starts moving the window with the
        /// pointer until the left button is released. Other messages return zero.
        /// </summary>
        public static IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
        {
            if (IsWindows)
            { return NativeSendMessage(hWnd, msg, (IntPtr)wParam, (IntPtr)lParam); }

            if (msg == (int)WM_NCLBUTTONDOWN && wParam == HtCaption)
            {
                Form form = Control.FromHandle(hWnd)?.FindForm();

                if (form != null)
                { BeginCaptionDrag(form); }
            }

            return IntPtr.Zero;
        }

        private static void ReleaseCapture(Control control)
        {
            if (control.Capture)
            { control.Capture = false; }

            foreach (Control child in control.Controls)
            { ReleaseCapture(child); }
        }

        /// <summary>
        /// Keeps the window at the same offset from the pointer as when the drag began, checking
        /// every 10 ms, and ends once the left button is up. As during Windows' own move, the
        /// window's controls get no mouse messages meanwhile.
        /// </summary>
        private static void BeginCaptionDrag(Form form)
        {
            EndCaptionDrag();

            _dragFilter = new UCaptionDragFilter(form);
            Application.AddMessageFilter(_dragFilter);

            System.Drawing.Point start  = Cursor.Position;
            System.Drawing.Point origin = form.Location;

            Timer timer = new Timer { Interval = 10 };
            timer.Tick += (sender, e) =>
            {
                if (form.IsDisposed || (Control.MouseButtons & MouseButtons.Left) == 0)
                {
                    EndCaptionDrag();
                    return;
                }

                System.Drawing.Point now = Cursor.Position;
                form.Location = new System.Drawing.Point(origin.X + now.X - start.X, origin.Y + now.Y - start.Y);
            };

            _dragTimer = timer;
            timer.Start();
        }

        private static void EndCaptionDrag()
        {
            if (_dragFilter != null)
            {
                Application.RemoveMessageFilter(_dragFilter);
                _dragFilter = null;
            }

            if (_dragTimer == null)
            { return; }

            _dragTimer.Stop();
            _dragTimer.Dispose();
            _dragTimer = null;
        }

        [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeReleaseCapture();

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr NativeSendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        #endregion

        /// <summary>
        /// Swallows the mouse messages (WM_MOUSEMOVE to WM_MOUSEHWHEEL) meant for one window or
        /// any control on it.
        /// </summary>
        private sealed class UCaptionDragFilter : IMessageFilter
        {
            private const int WmMouseFirst = 0x0200;
            private const int WmMouseLast  = 0x020E;

            private readonly Form _form;

            public UCaptionDragFilter(Form form)
            { _form = form; }

            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg < WmMouseFirst || m.Msg > WmMouseLast)
                { return false; }

                Control target = Control.FromHandle(m.HWnd);
                return target != null && target.FindForm() == _form;
            }
        }
    }
}
