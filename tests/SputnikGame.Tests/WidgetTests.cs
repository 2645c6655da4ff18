using System.Drawing;
using System.Windows.Forms;
using SputnikGame.LEnums;
using SputnikGame.LForms;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem;
using SputnikGame.LInventorySystem.LContainers;
using SputnikGame.LWidgitSystem.LWidgits;
using SputnikGameExample;
using Xunit;

namespace SputnikGame.Tests
{
    /// <summary>
    /// The widget windows in their WinForms hosts on screen, worked with real X clicks and keys.
    /// </summary>
    [Collection("widgets")]
    public class WidgetTests
    {
        private readonly WidgetFixture _f;

        public WidgetTests(WidgetFixture fixture) { _f = fixture; }

        private IGame Game => _f.Client.ClientGame;

        private static Point Centre(Rectangle r) { return new Point(r.X + r.Width / 2, r.Y + r.Height / 2); }

        [Fact]
        public void MessageBoxButtonClosesIt()
        {
            UMsgBoxResult? answer = null;
            var (box, form) = _f.Ui(() =>
            {
                var b = new UWindowMsgBox(Game, "Test", "Question", "Close this box?" + new string('\n', 30), UMsgBoxIconType.Question, UMsgBoxButtonType.OkCancel,
                    (w, text, result) => { answer = result; return true; });
                var wrapper = new WWidgitWrapper();
                wrapper.Init(Game, b);
                wrapper.Show();
                return (b, wrapper);
            });
            Assert.True(WidgetFixture.WaitFor(() => box.Visible));
            // The box is taller than the form's designer size; its back buffer takes the form's size.
            Assert.Equal(_f.Ui(() => form.ClientSize), _f.Ui(() => ((PictureBox)form.Controls[0]).Image.Size));

            // Button1 is the rightmost button, OK for OkCancel.
            X11Input.Click(form, Centre(box.Controls.GetWidgit("Button1").Bounds));

            Assert.True(WidgetFixture.WaitFor(() => form.IsDisposed));
            Assert.Equal(UMsgBoxResult.Ok, answer);
            Assert.False(box.Visible);

            // A box without an icon draws its header with the prompt alone.
            _f.Ui(() => new UWindowMsgBox(Game, "Test", "Note", "No icon here", UMsgBoxIconType.None, UMsgBoxButtonType.Ok, null).DrawHeaderArea(Graphics.FromImage(new Bitmap(400, 120))));
        }

        [Fact]
        public void InputBoxReturnsTheTypedText()
        {
            string typed = null;
            var (box, form) = _f.Ui(() =>
            {
                var b = new UWindowInputBox(Game, "Test", "Your name?", (w, submitted, text) => { typed = submitted ? text : null; return true; });
                var wrapper = new WWidgitWrapper();
                wrapper.Init(Game, b);
                wrapper.Show();
                return (b, wrapper);
            });
            Assert.True(WidgetFixture.WaitFor(() => _f.Ui(() => form.Focused) && box.HasFocus));

            // Mixed-case text submitted with Return reaches the callback as typed, as with Submit.
            _f.Ui(() => box.KeyUp(new SputnikWin.LInput.UKeyEventArgs(Keys.S, 'S', Keys.Shift)));
            foreach (var c in "put 1") { X11Input.Key(form, c); }
            X11Input.Key(form, 0xff0d); // Return

            Assert.True(WidgetFixture.WaitFor(() => typed != null));
            Assert.Equal("Sput 1", typed);
            Assert.True(WidgetFixture.WaitFor(() => form.IsDisposed));

            // Escape cancels the box, and the callback is told so.
            bool? cancelled = null;
            var (box2, form2) = _f.Ui(() =>
            {
                var b = new UWindowInputBox(Game, "Test", "Your name?", (w, submitted, text) => { cancelled = !submitted; return true; });
                var wrapper = new WWidgitWrapper();
                wrapper.Init(Game, b);
                wrapper.Show();
                return (b, wrapper);
            });
            Assert.True(WidgetFixture.WaitFor(() => _f.Ui(() => form2.Focused) && box2.HasFocus));
            X11Input.Key(form2, 0xff1b); // Escape
            Assert.True(WidgetFixture.WaitFor(() => form2.IsDisposed));
            Assert.True(cancelled);
        }

        [Fact]
        public void InventoryWindowMovesAStackByMouse()
        {
            var player = _f.Client.ServerPlayer;
            _f.Ui(() =>
            {
                player.Inventory.Clear();
                player.Inventory.SetStack(0, new UItemStack(UItems.Coal, 5));
                _f.Client.Sync();
            });
            var (window, form) = _f.Ui(() =>
            {
                var w = new UWindowInventory(Game);
                var inventory = new WInventory();
                inventory.Init(Game, w);
                inventory.Show();
                return (w, inventory);
            });
            Assert.True(WidgetFixture.WaitFor(() => window.Visible));

            // Slots start under the container's name line, one 32 px tile each, 15 to a row.
            Point Slot(int i) => _f.Ui(() =>
            {
                var body = window.RectBody;
                var nameHeight = SputnikGame.LGraphics.USpriteFont.MeasureStringC(SputnikGame.LGraphics.USpriteFont.FontArial8B,
                    "&c(You) " + Game.Player.Container.GetName(Game)).Height;
                var slot = Game.Player.Container.GetSlot(i);
                return new Point(body.X + slot.DisplayPosX + 16, body.Y + 2 + nameHeight + slot.DisplayPosY + 16);
            });

            X11Input.Click(form, Slot(0));
            // A busy machine may take a moment over the click; Sync until it has landed.
            WidgetFixture.WaitFor(() => _f.Ui(() => { _f.Client.Sync(); return _f.Client.Player.HeldStack != null; }));
            Assert.Equal(5, _f.Client.Player.HeldStack?.StackSize);

            X11Input.Click(form, Slot(3));
            WidgetFixture.WaitFor(() => _f.Ui(() => { _f.Client.Sync(); return _f.Client.Player.HeldStack == null; }));
            Assert.Null(_f.Client.Player.HeldStack);
            Assert.Null(_f.Client.Player.Inventory.GetStack(0));
            Assert.Equal(5, _f.Client.Player.Inventory.GetStack(3)?.StackSize);
            Assert.Equal(5, player.Inventory.GetStack(3)?.StackSize);

            _f.Ui(() => form.Close());
        }

        private sealed class ChatLine : IHotBar
        {
            public bool HasFocus => true;
        }

        [Fact]
        public void HotBarClickSelectsItsSlot()
        {
            var player = _f.Client.ServerPlayer;
            _f.Ui(() =>
            {
                player.SetItemStack(null);
                player.InventoryHotBar.Clear();
                player.InventoryHotBar.SetStack(2, new UItemStack(UItems.Coal, 3));
                _f.Client.Sync();
            });
            var (bar, form) = _f.Ui(() =>
            {
                // The bar sits below the host's top, away from its origin.
                var host = new Form { FormBorderStyle = FormBorderStyle.None, ClientSize = new Size(533, 64), StartPosition = FormStartPosition.CenterScreen };
                var hotBar = new WHotBarCtrl { Dock = DockStyle.Bottom };
                host.Controls.Add(hotBar);
                hotBar.Init(Game, new ChatLine());
                host.Show();
                return (hotBar, host);
            });

            // The bar centres its slot strip in the control.
            var at = _f.Ui(() =>
            {
                var strip = new UContainerClientHotBar(Game, Game.Player);
                var x = System.Math.Max(0, bar.Width / 2 - (strip.SlotMaxX - strip.SlotMinX) / 2);
                return new Point(x + strip.GetSlot(2).DisplayPosX + 16, 16);
            });
            Assert.True(WidgetFixture.WaitFor(() => _f.Ui(() => bar.IsHandleCreated && bar.Visible)));

            X11Input.Click(bar, at);
            WidgetFixture.WaitFor(() => _f.Ui(() => { _f.Client.Sync(); return _f.Client.Player.HeldStack != null; }));

            Assert.Equal(3, _f.Client.Player.HeldStack?.StackSize);
            Assert.Null(_f.Client.Player.InventoryHotBar.GetStack(2));
            // The pointer over the bar counts as over it.
            Assert.True(WidgetFixture.WaitFor(() => _f.Ui(() => bar.HasMouse)));

            _f.Ui(() =>
            {
                player.SetItemStack(null);
                _f.Client.Sync();
                bar.Dispose();
                form.Close();
            });
        }
    }
}
