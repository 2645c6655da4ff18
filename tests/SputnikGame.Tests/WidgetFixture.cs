using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using SputnikGameExample;
using Xunit;

namespace SputnikGame.Tests
{
    [CollectionDefinition("widgets")]
    public class WidgetCollection : ICollectionFixture<WidgetFixture>
    {
    }

    /// <summary>
    /// A WinForms UI thread with its message loop, a connected player from the example's host
    /// classes, and real X input: the pointer is warped and button and key events are sent to the
    /// windows with plain libX11, so they come in through Mono's own event handling. Without a
    /// DISPLAY (no xvfb-run) it starts an Xvfb of its own.
    /// </summary>
    public class WidgetFixture : IDisposable
    {
        public readonly ExampleClient Client;
        private readonly Control _marshal;

        public WidgetFixture()
        {
            // The widget images are looked up as ./LImages/..., copied beside the library.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            EnsureDisplay();

            ExampleContent.Register();
            Client = new ExampleClient(new ExampleServer());

            Control marshal = null;
            var ready = new ManualResetEvent(false);
            var ui = new Thread(() =>
            {
                marshal = new Control();
                marshal.CreateControl();
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(ready.WaitOne(30000), "UI thread did not start");
            _marshal = marshal;
        }

        /// <summary>
        /// An Xvfb started here is stopped by its watcher once this process has gone; stopping it
        /// earlier would take the still connected WinForms down with it.
        /// </summary>
        public void Dispose()
        {
        }

        public T Ui<T>(Func<T> f) { return (T) _marshal.Invoke(f); }

        public void Ui(Action a) { _marshal.Invoke(a); }

        public static bool WaitFor(Func<bool> cond, int ms = 5000)
        {
            for (var t = 0; t < ms; t += 50) { if (cond()) { return true; } Thread.Sleep(50); }
            return cond();
        }

        /// <summary>
        /// Presses and releases the left button at a point of a control, pointer moved there first.
        /// </summary>
        public void Click(Control control, System.Drawing.Point at)
        {
            // X sends a press to the innermost window under the pointer, so it goes to that child.
            var (window, local, screen) = Ui(() =>
            {
                var target = control;
                var p = at;
                for (var child = target.GetChildAtPoint(p); child != null; child = target.GetChildAtPoint(p))
                {
                    p = new System.Drawing.Point(p.X - child.Left, p.Y - child.Top);
                    target = child;
                }
                return (target.Handle, p, control.PointToScreen(at));
            });
            X11.Warp(screen.X, screen.Y);
            Thread.Sleep(150);
            X11.Button(window, true, local, screen);
            Thread.Sleep(150);
            X11.Button(window, false, local, screen);
            Thread.Sleep(300);
        }

        /// <summary>
        /// Presses and releases a key (by X keysym, e.g. 'a' or 0xff0d for Return) on a window.
        /// </summary>
        public void Key(Control control, int keysym)
        {
            var window = Ui(() => control.Handle);
            X11.Key(window, keysym, true);
            Thread.Sleep(80);
            X11.Key(window, keysym, false);
            Thread.Sleep(120);
        }

        private static void EnsureDisplay()
        {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
            {
                return;
            }

            for (var n = 71; n < 99; n++)
            {
                if (File.Exists("/tmp/.X" + n + "-lock") || File.Exists("/tmp/.X11-unix/X" + n))
                {
                    continue;
                }

                // A small shell runs the server and stops it when this process is gone.
                var script = "Xvfb :" + n + " -screen 0 1024x768x24 -nolisten tcp & x=$!; " +
                             "while kill -0 " + Process.GetCurrentProcess().Id + " 2>/dev/null && kill -0 $x 2>/dev/null; do sleep 1; done; kill $x 2>/dev/null";
                var xvfb = Process.Start(new ProcessStartInfo("sh", "-c \"" + script + "\"") { UseShellExecute = false });
                if (WaitFor(() => File.Exists("/tmp/.X11-unix/X" + n) || xvfb.HasExited, 10000) && !xvfb.HasExited)
                {
                    Environment.SetEnvironmentVariable("DISPLAY", ":" + n);
                    return;
                }
            }

            throw new InvalidOperationException("no DISPLAY and no Xvfb could be started");
        }

        /// <summary>
        /// Sends XButtonEvent/XKeyEvent structures (x86-64 layout) with XSendEvent.
        /// </summary>
        private static class X11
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

            public static void Warp(int x, int y)
            {
                XWarpPointer(Display, IntPtr.Zero, XDefaultRootWindow(Display), 0, 0, 0, 0, x, y);
                XFlush(Display);
            }

            public static void Button(IntPtr window, bool press, System.Drawing.Point at, System.Drawing.Point screen)
            {
                var ev = Event(press ? ButtonPress : ButtonRelease, window, at.X, at.Y, screen.X, screen.Y, press ? 0 : Button1Mask, 1);
                XSendEvent(Display, window, true, (IntPtr)(press ? ButtonPressMask : ButtonReleaseMask), ev);
                XFlush(Display);
            }

            public static void Key(IntPtr window, int keysym, bool press)
            {
                uint code = XKeysymToKeycode(Display, (IntPtr)keysym);
                var ev = Event(press ? KeyPress : KeyRelease, window, 0, 0, 0, 0, 0, code);
                XSendEvent(Display, window, true, (IntPtr)(press ? KeyPressMask : KeyReleaseMask), ev);
                XFlush(Display);
            }

            private static byte[] Event(int type, IntPtr window, int x, int y, int rootX, int rootY, uint state, uint detail)
            {
                var b = new byte[192];
                BitConverter.GetBytes(type).CopyTo(b, 0);
                BitConverter.GetBytes(1).CopyTo(b, 16);                                  // send_event
                BitConverter.GetBytes(window.ToInt64()).CopyTo(b, 32);                    // window
                BitConverter.GetBytes(XDefaultRootWindow(Display).ToInt64()).CopyTo(b, 40); // root
                BitConverter.GetBytes(x).CopyTo(b, 64);
                BitConverter.GetBytes(y).CopyTo(b, 68);
                BitConverter.GetBytes(rootX).CopyTo(b, 72);
                BitConverter.GetBytes(rootY).CopyTo(b, 76);
                BitConverter.GetBytes(state).CopyTo(b, 80);
                BitConverter.GetBytes(detail).CopyTo(b, 84);                              // button or keycode
                BitConverter.GetBytes(1).CopyTo(b, 88);                                   // same_screen
                return b;
            }
        }
    }
}
