using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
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
    /// button and a key are sent as real X events (X11Input), since the widgets read the live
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

            X11Input.Click(form, Slot(0));
            X11Input.Click(form, Slot(3));
            bool moved = WaitFor(() => Ui(() => client.Player.HeldStack == null && client.Player.Inventory.GetStack(0) == null
                && client.Player.Inventory.GetStack(3)?.StackSize == 20));
            Console.WriteLine("   clicked slot 0 then slot 3: slot 0 " + Ui(() => Program.Show(client.Player.Inventory.GetStack(0)))
                + ", slot 3 " + Ui(() => Program.Show(client.Player.Inventory.GetStack(3))));

            // With the pointer still over slot 3, 1 picks up one item.
            X11Input.Key(form, '1');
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
    }
}
