/*
 * Keeps named widgets in two parallel lists, one of names and one of widgets, and every add and
 * remove touches both at the same index. List order is both draw order and hit-test order: widgets
 * not marked always-on-top are handled first, then always-on-top ones. ShiftFocusedToTop moves a
 * focused widget to the end so it comes last within its group. A mouse press with a button down
 * makes the last visible widget under the cursor the single focused one, and input then goes to
 * every visible focused widget. Update removes destroyed widgets, clears focus on hidden ones,
 * optionally refocuses one, then updates all of them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Input;
using Sputnik.LGenerics;
using Sputnik.LUtils;
using SputnikGame.LEnums;
using SputnikGame.LInterfaces;
using SputnikGame.LWidgitSystem.LWidgits;
using SputnikWin.LInput;

namespace SputnikGame.LWidgitSystem
{
    public class UWidgitManager
    {
        #region - - - - - Constructors - - - - -

        public UWidgitManager(IGame game)
        {
            Game     = game;
            // _keys[i] names _widgits[i]; the two lists must always have the same length and
            // order.
            _keys    = new USafeList<string>();
            _widgits = new USafeList<IWidgit>();
        }

        #endregion

        #region - - - - - Data - - - - -

        public        IGame                    Game       { get; }
        private readonly USafeList<string>     _keys;
        private readonly USafeList<IWidgit>    _widgits;
        /// <summary>
        /// A focused but hidden widget does not count here, so Update can treat it as unfocused.
        /// </summary>
        public bool      AnyHasFocus => _widgits.Any(c => c.HasFocus && c.Visible);
        public bool      AnyVisible  => _widgits.Any(c => c.Visible);
        public IWidgit[] Controls    => _widgits.Content;

        #endregion

        #region - - - - - Methods - - - - -

        /// <summary>
        /// Linear scan that returns the first matching position or -1; the same position indexes
        /// _widgits.
        /// </summary>
        public int IndexOf(string name)
        {
            for (int i = 0; i < _keys.Count; i++)
            {
                if (_keys[i] == name)
                { return i; }
            }

            return -1;
        }

        public int IndexOf(IWidgit widgit)
        {
            for (int i = 0; i < _widgits.Count; i++)
            {
                // Matches by reference identity, so a distinct widget with equal values is not
                // found.
                if(ReferenceEquals(_widgits[i], widgit))
                { return i; }
            }

            return -1;
        }

        public bool Contains(string name)
        { return IndexOf(name) != -1; }

        public bool Contains(IWidgit widgit)
        { return IndexOf(widgit) != -1; }

        public void AddWidgit(string name, IWidgit widgit)
        {
            // Re-adding an existing name removes the old entry first. This keeps names unique and
            // puts the new widget at the end, on top in draw order.
            if (_keys.Contains(name))
            { DelWidgit(name); }

            _keys.Add(name);
            _widgits.Add(widgit);
        }

        public void AddRandWidgit(IWidgit widgit)
        {
            string randKey;
            // Draws 10-character random names until one is not in use, so the new entry never
            // replaces another.
            do{ randKey = UStringUtils.GenerateRandomString(10); }
            while (_keys.Contains(randKey));

            if(_keys.Contains(randKey))
            { DelWidgit(randKey); }

            _keys.Add(randKey);
            _widgits.Add(widgit);
        }

        public void DelWidgit(string name)
        {
            int index = IndexOf(name);

            if (index == -1)
            { return; }

            // Both lists are trimmed at the same index so names stay paired with their widgets.
            _keys.RemoveAt(index);
            _widgits.RemoveAt(index);
        }

        public IWidgit GetWidgit(string name)
        {
            int index = IndexOf(name);

            if(index != -1)
            { return _widgits[index]; }

            return null;
        }

        public IWidgit[] GetWidgits()
        { return _widgits.Content; }

        /// <summary>
        /// Returns the widgets that UTypeUtils.IsType accepts as T, in list order; the result is
        /// empty when none match.
        /// </summary>
        public T[] GetWidgits<T>()
        {
            USafeList<T> widgits = new USafeList<T>();

            foreach (IWidgit c in _widgits.Content)
            {
                if(UTypeUtils.IsType<T>(c))
                { widgits.Add((T)c); }
            }

            T[] result = widgits.Content;
            widgits.Clear();
            return result;
        }

        public void Update()
        {
            // Cleanup runs first, so widgets destroyed for being hidden are never focused or
            // updated this frame.
            CleanUp();

            foreach (IWidgit widgit in Controls.Where(c => c.HasFocus && !c.Visible))
            { widgit.HasFocus = false; }

            // When AlwaysFocusOne is set and no visible widget has focus, the first visible widget
            // in list order gets it; Focus also moves it to the end.
            if (!AnyHasFocus && UGameConstants.AlwaysFocusOne)
            {
                IWidgit widgit = Controls.FirstOrDefault(c => !c.HasFocus && c.Visible);

                if(widgit != null)
                { Focus(widgit); }
            }

            // Every widget is updated, hidden ones included.
            foreach (IWidgit child in _widgits.Content)
            { child.Update(); }
        }

        public void Draw(Graphics g)
        {
            // Negative positions are clamped to 0 on the widget itself before painting, so an X of
            // -15 stays 0 afterwards.
            foreach (IWidgit c in Controls.Where(c => c.Visible && (c.X < 0 || c.Y < 0)))
            {
                if(c.X < 0)
                { c.X = 0; }

                if(c.Y < 0)
                { c.Y = 0; }
            }

            // Always-on-top widgets are painted in a second pass so they cover the others.
            foreach (IWidgit c in Controls.Where(c => c.Visible && !c.AlwaysOnTop))
            { c.Draw(g); }

            foreach (IWidgit c in Controls.Where(c => c.Visible && c.AlwaysOnTop))
            { c.Draw(g); }
        }

        public (Point pos, Bitmap bitmap)[] DrawBitmaps()
        {
            foreach (IWidgit c in Controls.Where(c => c.Visible && (c.X < 0 || c.Y < 0)))
            {
                if(c.X < 0)
                { c.X = 0; }

                if(c.Y < 0)
                { c.Y = 0; }
            }

            List<(Point pos, Bitmap bitmap)> bitmaps = new List<(Point pos, Bitmap bitmap)>();

            foreach (IWidgit c in Controls.Where(c => c.Visible && !c.AlwaysOnTop))
            { bitmaps.Add(DrawBitmap(c)); }

            foreach (IWidgit c in Controls.Where(c => c.Visible && c.AlwaysOnTop))
            { bitmaps.Add(DrawBitmap(c)); }

            (Point pos, Bitmap bitmap)[] result = bitmaps.ToArray();
            bitmaps.Clear();

            return result;
        }

        public (Point pos, Bitmap bitmap) DrawBitmap(IWidgit widgit)
        {
            Point pos = new Point(widgit.X, widgit.Y);

            // The canvas spans from the origin to the widget's far corner, so the widget can draw
            // at its own screen coordinates. The Bounds region is then cut out. For a 100x40
            // widget at (30,20), the canvas is 130x60 and the clone is Rectangle(30,20,100,40).
            // The temporary canvas is disposed, and the caller owns the returned clone.
            using (Bitmap bmp = new Bitmap(widgit.X + widgit.Width, widgit.Y + widgit.Height))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                widgit.Draw(g);
                Bitmap result = bmp.Clone(widgit.Bounds, bmp.PixelFormat);
                return (pos, result);
            }
        }

        public void KeyUp(UKeyEventArgs keyArgs)
        {
            // Several widgets can be focused at once (FocusAll), and each of them receives the
            // key.
            foreach (IWidgit c in Controls.Where(c => c.Visible && c.HasFocus))
            { c.KeyUp(keyArgs); }
        }

        public void KeyDown(UKeyEventArgs keyArgs)
        {
            foreach (IWidgit c in Controls.Where(c => c.Visible && c.HasFocus))
            { c.KeyDown(keyArgs); }
        }

        public void MousePress(UMouseState state)
        {
            // Focus is reassigned only while some button is pressed; otherwise the press goes
            // straight to the already focused widgets.
            if (state.RightButton == MouseButtonState.Pressed ||
                state.LeftButton  == MouseButtonState.Pressed || state.MiddleButton == MouseButtonState.Pressed)
            {
                IWidgit focused = null;

                // Within a pass the last hit widget keeps focus. An always-on-top hit in the
                // second pass takes focus from a normal one: if normal A and on-top B both lie
                // under the cursor, A is focused and then cleared when B is hit. A press on empty
                // space unfocuses every visible widget.
                foreach (IWidgit c in Controls.Where(c => c.Visible && !c.AlwaysOnTop))
                {
                    if (c.Bounds.Contains(state.X, state.Y))
                    {
                        if (focused != null)
                        { focused.HasFocus = false; }

                        focused         = c;
                        c.HasFocus = true;
                    }
                    else
                    { c.HasFocus = false; }
                }

                foreach (IWidgit c in Controls.Where(c => c.Visible && c.AlwaysOnTop))
                {
                    if (c.Bounds.Contains(state.X, state.Y))
                    {
                        if (focused != null)
                        { focused.HasFocus = false; }

                        focused         = c;
                        c.HasFocus = true;
                    }
                    else
                    { c.HasFocus = false; }
                }
            }

            // Moving the focused widget to the end makes it draw last within its pass and win the
            // next overlapping hit test.
            ShiftFocusedToTop();

            // The press is forwarded after focus changes, so the widget just clicked receives it.
            foreach (IWidgit c in Controls.Where(c => c.Visible && c.HasFocus))
            { c.MousePress(state); }
        }

        public void MouseMove(UMouseState state)
        {
            foreach (IWidgit c in Controls.Where(c => c.Visible && c.HasFocus))
            { c.MouseMove(state); }
        }

        /// <summary>
        /// Reports whether a press lands on any visible widget, without changing focus or order.
        /// </summary>
        public bool CheckPassive(UMouseState state)
        {
            if (state.RightButton == MouseButtonState.Pressed ||
                state.LeftButton  == MouseButtonState.Pressed || state.MiddleButton == MouseButtonState.Pressed)
            {
                foreach (IWidgit c in Controls.Where(c => c.Visible && !c.AlwaysOnTop))
                {
                    if(c.Bounds.Contains(state.X, state.Y))
                    { return true; }
                }

                foreach (IWidgit c in Controls.Where(c => c.Visible && c.AlwaysOnTop))
                {
                    if(c.Bounds.Contains(state.X, state.Y))
                    { return true; }
                }
            }

            return false;
        }

        /// <summary>
        /// Applies the same focus change as MousePress but does not forward the press to any
        /// widget.
        /// </summary>
        public void PassiveMousePress(UMouseState state)
        {
            if (state.RightButton == MouseButtonState.Pressed ||
                state.LeftButton  == MouseButtonState.Pressed || state.MiddleButton == MouseButtonState.Pressed)
            {
                IWidgit focused = null;

                foreach (IWidgit c in Controls.Where(c => c.Visible && !c.AlwaysOnTop))
                {
                    if (c.Bounds.Contains(state.X, state.Y))
                    {
                        if (focused != null)
                        { focused.HasFocus = false; }

                        focused         = c;
                        c.HasFocus = true;
                    }
                    else
                    { c.HasFocus = false; }
                }

                foreach (IWidgit c in Controls.Where(c => c.Visible && c.AlwaysOnTop))
                {
                    if (c.Bounds.Contains(state.X, state.Y))
                    {
                        if (focused != null)
                        { focused.HasFocus = false; }

                        focused         = c;
                        c.HasFocus = true;
                    }
                    else
                    { c.HasFocus = false; }
                }
            }
            
            ShiftFocusedToTop();
        }

        public void CleanUp()
        {
            // Names are collected first and deleted afterwards, because deleting inside the index
            // loop would shift later entries and skip some.
            USafeList<string> removal = new USafeList<string>();

            for (int i = 0; i < _keys.Count; i++)
            {
                string  name   = _keys[i];
                IWidgit widget = _widgits[i];

                if(!widget.Visible && widget.DestroyWhenNotVisible)
                { removal.Add(name); }
            }

            foreach (string k in removal.Content)
            { DelWidgit(k); }

            removal.Clear();
        }

        /// <summary>
        /// Only the first focused widget in list order is moved. The break stops the loop after the
        /// delete and re-add have shifted the indexes.
        /// </summary>
        public void ShiftFocusedToTop()
        {
            for (int i = 0; i < _keys.Count; i++)
            {
                string  name   = _keys[i];
                IWidgit widget = _widgits[i];

                if (!widget.HasFocus)
                { continue; }

                DelWidgit(name);
                AddWidgit(name, widget);
                break;
            }
        }

        public void Focus(string name)
        {
            // Everything is unfocused before the lookup, so an unknown name leaves no widget
            // focused.
            UnfocusAll();
            int index = IndexOf(name);

            if (index == -1)
            { return; }

            IWidgit widgit = _widgits[index];
            widgit.HasFocus = true;

            if(!widgit.Visible)
            { widgit.Visible = true; }

            ShiftFocusedToTop();
        }

        public void Focus(IWidgit widgit)
        {
            // Same as focusing by name, but found by reference; a hidden widget is made visible so
            // it can keep its focus through Update.
            UnfocusAll();
            int index = IndexOf(widgit);

            if (index == -1)
            { return; }

            IWidgit w = _widgits[index];
            w.HasFocus = true;

            if(!w.Visible)
            { w.Visible = true; }

            ShiftFocusedToTop();
        }

        /// <summary>
        /// Hidden widgets are focused too, but Update clears their focus again.
        /// </summary>
        public void FocusAll()
        {
            foreach (IWidgit c in _widgits.Content)
            { c.HasFocus = true; }
        }

        public void UnfocusAll()
        {
            foreach (IWidgit c in _widgits.Content)
            { c.HasFocus = false; }
        }

        public void Show(string name)
        {
            // Show goes through the widget's own Show instead of setting Visible, and the widget
            // becomes the only focused one.
            UnfocusAll();
            int index = IndexOf(name);

            if(index == -1)
            { return; }

            IWidgit widgit = _widgits[index];
            widgit.Show();
            widgit.HasFocus = true;
            ShiftFocusedToTop();
        }

        public void Show(IWidgit widgit)
        {
            UnfocusAll();
            int index = IndexOf(widgit);

            if(index == -1)
            { return; }

            IWidgit w = _widgits[index];
            w.Show();
            w.HasFocus = true;
            ShiftFocusedToTop();
        }

        public void Hide(IWidgit widgit)
        {
            int index = IndexOf(widgit);

            if(index == -1)
            { return; }

            IWidgit w = _widgits[index];
            // Focus is cleared before hiding. The widget keeps its place in the list, and CleanUp
            // removes it later if it is marked DestroyWhenNotVisible.
            w.HasFocus = false;
            w.Hide();
        }

        /// <summary>
        /// Each axis is clamped to 0 after shifting. With X 5 and an offset of -10, X becomes 0, so
        /// shifting back by +10 gives 10, not 5.
        /// </summary>
        public void OffsetAll(Point offset)
        {
            foreach (IWidgit c in _widgits.Content)
            {
                c.X += offset.X;

                if(c.X < 0)
                { c.X = 0; }

                c.Y += offset.Y;

                if(c.Y < 0)
                { c.Y = 0; }
            }
        }

        public void Center(string name)
        {
            // Centring needs the client viewport, so on any other side this does nothing.
            if(Game.Side != USide.Client)
            { return; }

            int index = IndexOf(name);

            if(index == -1)
            { return; }

            IWidgit w = _widgits[index];
            Center(w);
        }

        public void Center(IWidgit w)
        {
            if(Game.Side != USide.Client)
            { return; }

            // offset is (0,0), so the widget lands at the viewport centre. For an 800x600 viewport
            // and a 200x100 widget, the result is x = 300 and y = 250. A widget larger than the
            // viewport is clamped to 0.
            Point offset = default;
            Point resolution = new Point(Game.Client.ViewportWidth, Game.Client.ViewportHeight);

            int x = (-offset.X) + resolution.X / 2 - w.Width / 2;
            int y = (-offset.Y) + resolution.Y / 2 - w.Height / 2;

            if(x < 0)
            { x = 0; }

            if(y < 0)
            { y = 0; }

            w.X = x;
            w.Y = y;
        }

        public void MsgBox(string title, string message, string prompt, UMsgBoxIconType type, UMsgBoxButtonType buttons)
        { MsgBox(title, message, prompt, type, buttons, null); }

        public void MsgBox(string title, string message, string prompt, UMsgBoxIconType type, UMsgBoxButtonType buttons, Func<IWidgit, string, UMsgBoxResult, bool> cb)
        {
            if(Game.Side != USide.Client)
            { return; }

            // The box is created hidden and is only revealed by Show, after it has been added and
            // centred; Show also gives it focus and moves it to the top.
            UWindowMsgBox msgbox = new UWindowMsgBox(Game, title, prompt, message, type, buttons, cb)
            {
                Visible = false
            };

            string name = UStringUtils.GenerateRandomString(10);

            AddWidgit(name, msgbox);
            Center(msgbox);
            Show(msgbox);
        }

        #endregion
    }
}
