using System;
using System.Diagnostics;
using System.IO;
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
    /// classes, and an X display for the example's X11Input, which works the windows with real X
    /// clicks and keys. It starts an Xvfb of its own, so that no other test project's window (the
    /// tracker's, under the same xvfb-run) lies under the pointer that it warps.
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

        private static void EnsureDisplay()
        {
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
    }
}
