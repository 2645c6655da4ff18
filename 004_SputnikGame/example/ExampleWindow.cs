using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using SputnikGame.LForms;
using SputnikGame.LGraphics;
using SputnikGame.LInventorySystem;
using SputnikGame.LWidgitSystem.LWidgits;

namespace SputnikGameExample
{
    /// <summary>
    /// The player's inventory in its window, worked as a user would: the pointer is moved and the
    /// button and a key are sent as real X events (plain libX11), since the widgets read the live
    /// pointer and keyboard. Needs an X display, e.g. under xvfb-run.
    /// </summary>
    public static class ExampleWindow
    {
        /// <summary>
        /// Opens the window on a UI thread, moves a stack from slot 0 to slot 3 by clicks, picks one
        /// item back up with the 1 key, saves the window as a PNG and closes it.
        /// </summary>
        public static bool Inventory(ExampleClient client, string shotPath)
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
            {
                Console.WriteLine("   no X display: run it under xvfb-run");
                return false;
            }

            shotPath = Path.GetFullPath(shotPath);
            // The library loads its images as ./LImages/..., copied beside this program.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;

            client.ServerPlayer.Inventory.Clear();
            client.ServerPlayer.Inventory.SetStack(0, new UItemStack(UItems.Coal, 20));
            client.Sync();

            var game = client.ClientGame;
            UWindowInventory window = null;
            WInventory form = null;
            var shown = new ManualResetEvent(false);
            var ui = new Thread(() =>
            {
                UItems.RegisterTextures(game);
                window = new UWindowInventory(game);
                form = new WInventory();
                form.Init(game, window);
                form.Shown += (s, e) => shown.Set();

                // The server's update tick: changed slots and the held stack go to the client.
                var tick = new System.Windows.Forms.Timer { Interval = 50, Enabled = true };
                tick.Tick += (s, e) => client.Sync();
                Application.Run(form);
                tick.Dispose();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            if (!shown.WaitOne(30000))
            {
                Console.WriteLine("   the window did not open");
                return false;
            }
            Thread.Sleep(500);

            T Ui<T>(Func<T> f) => (T)form.Invoke(f);

            // Slots lie under the container's name line, one 32 px tile each.
            Point Slot(int i) => Ui(() =>
            {
                var body = window.RectBody;
                var nameHeight = USpriteFont.MeasureStringC(USpriteFont.FontArial8B, "&c(You) " + game.Player.Container.GetName(game)).Height;
                var slot = game.Player.Container.GetSlot(i);
                return new Point(body.X + slot.DisplayPosX + 16, body.Y + 2 + nameHeight + slot.DisplayPosY + 16);
            });

            X11.Click(form, Slot(0));
            X11.Click(form, Slot(3));
            bool moved = WaitFor(() => Ui(() => client.Player.HeldStack == null && client.Player.Inventory.GetStack(0) == null
                && client.Player.Inventory.GetStack(3)?.StackSize == 20));
            Console.WriteLine("   clicked slot 0 then slot 3: slot 0 " + Ui(() => Program.Show(client.Player.Inventory.GetStack(0)))
                + ", slot 3 " + Ui(() => Program.Show(client.Player.Inventory.GetStack(3))));

            // With the pointer still over slot 3, 1 picks up one item.
            X11.Key(form, '1');
            bool picked = WaitFor(() => Ui(() => client.Player.HeldStack?.StackSize == 1 && client.Player.Inventory.GetStack(3)?.StackSize == 19));
            Console.WriteLine("   pressed 1: slot 3 " + Ui(() => Program.Show(client.Player.Inventory.GetStack(3))) + ", held " + Ui(() => Program.Show(client.Player.HeldStack)));

            Thread.Sleep(300);
            bool saved = Ui(() =>
            {
                var r = form.RectangleToScreen(form.ClientRectangle);
                using (var shot = new Bitmap(r.Width, r.Height))
                {
                    using (var g = Graphics.FromImage(shot))
                        g.CopyFromScreen(r.Location, Point.Empty, r.Size);
                    shot.Save(shotPath, ImageFormat.Png);
                }
                form.Close();
                return File.Exists(shotPath);
            });
            ui.Join(10000);
            Console.WriteLine("   screenshot saved to " + shotPath);
            return moved && picked && saved;
        }

        private static bool WaitFor(Func<bool> cond)
        {
            for (int t = 0; t < 5000 && !cond(); t += 50)
                Thread.Sleep(50);
            return cond();
        }

        /// <summary>
        /// Moves the pointer and sends XButtonEvent/XKeyEvent structures (x86-64 layout) with
        /// XSendEvent, so they come in through Mono's own X event handling.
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
            private const uint Button1Mask = 1 << 8;

            private static readonly IntPtr Display = XOpenDisplay(IntPtr.Zero);

            /// <summary>
            /// Left button down and up at a point of the form, on the child window under it, as X
            /// itself would deliver it.
            /// </summary>
            public static void Click(Form form, Point at)
            {
                var (window, local, screen) = ((IntPtr, Point, Point))form.Invoke(new Func<(IntPtr, Point, Point)>(() =>
                {
                    Control target = form.GetChildAtPoint(at) ?? form;
                    var p = target == form ? at : new Point(at.X - target.Left, at.Y - target.Top);
                    return (target.Handle, p, form.PointToScreen(at));
                }));
                XWarpPointer(Display, IntPtr.Zero, XDefaultRootWindow(Display), 0, 0, 0, 0, screen.X, screen.Y);
                XFlush(Display);
                Thread.Sleep(150);
                Send(window, ButtonPress, local, screen, 0, 1, 4);
                Thread.Sleep(150);
                Send(window, ButtonRelease, local, screen, Button1Mask, 1, 8);
                Thread.Sleep(300);
            }

            /// <summary>
            /// Presses and releases a key, by its X keysym (the character for digits and letters).
            /// </summary>
            public static void Key(Form form, int keysym)
            {
                var window = (IntPtr)form.Invoke(new Func<IntPtr>(() => form.Handle));
                uint code = XKeysymToKeycode(Display, (IntPtr)keysym);
                Send(window, KeyPress, Point.Empty, Point.Empty, 0, code, 1);
                Thread.Sleep(80);
                Send(window, KeyRelease, Point.Empty, Point.Empty, 0, code, 2);
                Thread.Sleep(120);
            }

            private static void Send(IntPtr window, int type, Point at, Point screen, uint state, uint detail, long mask)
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
}
