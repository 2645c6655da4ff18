using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace SputnikGameExample
{
    /// <summary>
    /// Works WinForms windows as a user would, with plain libX11: the pointer is warped and
    /// XButtonEvent/XKeyEvent structures (x86-64 layout) are sent with XSendEvent, so they come in
    /// through Mono's own X event handling. The example's inventory window and the widget tests
    /// use it. Needs an X display, e.g. under xvfb-run.
    /// </summary>
    public static class X11Input
    {
        [DllImport("libX11.so.6")] private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")] private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11.so.6")] private static extern int XFlush(IntPtr display);
        [DllImport("libX11.so.6")] private static extern int XWarpPointer(IntPtr display, IntPtr src, IntPtr dst, int srcX, int srcY, uint srcW, uint srcH, int x, int y);
        [DllImport("libX11.so.6")] private static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
        [DllImport("libX11.so.6")] private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, byte[] ev);

        private const int KeyPress = 2, KeyRelease = 3, ButtonPress = 4, ButtonRelease = 5;
        private const long KeyPressMask = 1, KeyReleaseMask = 2, ButtonPressMask = 4, ButtonReleaseMask = 8;
        private const uint Button1Mask = 1 << 8;

        private static readonly object Lock = new object();
        private static IntPtr _display;

        /// <summary>
        /// Opened on first use, so a caller may set DISPLAY (e.g. after starting an Xvfb) first.
        /// </summary>
        private static IntPtr Display
        {
            get
            {
                lock (Lock)
                {
                    if (_display == IntPtr.Zero) { _display = XOpenDisplay(IntPtr.Zero); }
                    return _display;
                }
            }
        }

        /// <summary>
        /// Moves the pointer to a point of a control and presses and releases the left button there.
        /// X sends a press to the innermost window under the pointer, so it goes to that child.
        /// </summary>
        public static void Click(Control control, Point at)
        {
            var (window, local, screen) = ((IntPtr, Point, Point))control.Invoke(new Func<(IntPtr, Point, Point)>(() =>
            {
                var target = control;
                var p = at;
                for (var child = target.GetChildAtPoint(p); child != null; child = target.GetChildAtPoint(p))
                {
                    p = new Point(p.X - child.Left, p.Y - child.Top);
                    target = child;
                }
                return (target.Handle, p, control.PointToScreen(at));
            }));
            XWarpPointer(Display, IntPtr.Zero, XDefaultRootWindow(Display), 0, 0, 0, 0, screen.X, screen.Y);
            XFlush(Display);
            Thread.Sleep(150);
            Send(window, ButtonPress, ButtonPressMask, local, screen, 0, 1);
            Thread.Sleep(150);
            Send(window, ButtonRelease, ButtonReleaseMask, local, screen, Button1Mask, 1);
            Thread.Sleep(300);
        }

        /// <summary>
        /// Presses and releases a key on a control's window, by its X keysym (the character for
        /// digits and letters, e.g. 0xff0d for Return).
        /// </summary>
        public static void Key(Control control, int keysym)
        {
            var window = (IntPtr)control.Invoke(new Func<IntPtr>(() => control.Handle));
            uint code = XKeysymToKeycode(Display, (IntPtr)keysym);
            Send(window, KeyPress, KeyPressMask, Point.Empty, Point.Empty, 0, code);
            Thread.Sleep(80);
            Send(window, KeyRelease, KeyReleaseMask, Point.Empty, Point.Empty, 0, code);
            Thread.Sleep(120);
        }

        private static void Send(IntPtr window, int type, long mask, Point at, Point screen, uint state, uint detail)
        {
            var b = new byte[192];
            BitConverter.GetBytes(type).CopyTo(b, 0);
            BitConverter.GetBytes(1).CopyTo(b, 16);                                    // send_event
            BitConverter.GetBytes(window.ToInt64()).CopyTo(b, 32);                      // window
            BitConverter.GetBytes(XDefaultRootWindow(Display).ToInt64()).CopyTo(b, 40); // root
            BitConverter.GetBytes(at.X).CopyTo(b, 64);
            BitConverter.GetBytes(at.Y).CopyTo(b, 68);
            BitConverter.GetBytes(screen.X).CopyTo(b, 72);
            BitConverter.GetBytes(screen.Y).CopyTo(b, 76);
            BitConverter.GetBytes(state).CopyTo(b, 80);
            BitConverter.GetBytes(detail).CopyTo(b, 84);                                // button or keycode
            BitConverter.GetBytes(1).CopyTo(b, 88);                                     // same_screen
            XSendEvent(Display, window, true, (IntPtr)mask, b);
            XFlush(Display);
        }
    }
}
