using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Sputnik.LGenerics;

using SputnikGame.LInterfaces;
using SputnikGame.LWorld.LEntities;

using SputnikWin.LApplication;
using SputnikWin.LInput;

namespace SputnikGame.LWidgitSystem
{
    /// <summary>
    /// Represents a base class for UI widgets. Provides common properties and methods for basic UI elements.
    /// </summary>
    public class UWidgitBase : IWidgit
    {
        /// <summary>
        /// Called when the control is a click
        /// </summary>
        public event XMouseEventHandler OnClick;

        /// <summary>
        /// The parent widgit of this
        /// </summary>
        public virtual IWidgit Parent { get; set; }

        /// <inheritdoc />
        public virtual UWidgitManager Controls { get; set; }
        
        /// <inheritdoc />
        public virtual IGame Game { get; }
        
        /// <inheritdoc />
        public virtual bool Visible { get; set; }

        /// <inheritdoc />
        public virtual bool HasFocus { get; set; }

        /// <summary>
        /// Destroys the widgit when called visible == false, saves memory
        /// </summary>
        public virtual bool DestroyWhenNotVisible { get; set; }
        
        /// <inheritdoc />
        public virtual bool AlwaysOnTop { get; set; }
        
        /// <inheritdoc />
        public virtual bool AllowMove { get; set; }

        /// <summary>
        /// If the widgit has a wrapper
        /// </summary>
        public virtual bool HasWrapper => Wrapper != null;

        /// <summary>
        /// The Windows Form control for this
        /// </summary>
        public virtual Control Wrapper { get; set; }

        /// <summary>
        /// The wrapper control for this and all children
        /// </summary>
        public virtual Control WrapperActual => Wrapper ?? Parent?.WrapperActual;

        /// <summary>
        /// If the control is focused
        /// </summary>
        public virtual bool WrapperFocused => HasFocus && (UGameConstants.GuiForms || Wrapper is { IsDisposed: false, Focused: true });
        
        /// <summary>
        /// X and Y hold absolute screen positions, while the Raw fields hold the offset last
        /// assigned relative to Parent.
        /// </summary>
        private int _widgitWidth;
        private int _widgitHeight;
        private int _widgitX;
        private int _widgitY;
        /// <summary>
        /// Children keep these offsets so that a parent move can recompute their absolute
        /// positions.
        /// </summary>
        private int _widgitXRaw;
        private int _widgitYRaw;


        /// <inheritdoc />
        public virtual int X
        {
            get => _widgitX;
            set
            {
                // Stores the value as given first, so SnapToParent can later reapply it against a
                // new parent position.
                _widgitXRaw = value;

                if (Parent == null)
                {
                    _widgitX = value;
                }
                else
                {
                    // With a parent the value is treated as an offset; for example Parent.X 100
                    // and value 10 give absolute X 110.
                    _widgitX = Parent.X + value;
                }

                // Repositions every child after this widgit moves, which cascades down the whole
                // tree. The cast throws if a child is not a UWidgitBase.
                if (Controls != null)
                    foreach (var b in Controls.Controls)
                        ((UWidgitBase)b).SnapToParent();

                // OnMove runs after children are snapped, so an override sees the final layout.
                OnMove();
            }
        }

        /// <inheritdoc />
        public virtual int Y
        {
            get => _widgitY;
            set
            {
                _widgitYRaw = value;

                if (Parent == null)
                {
                    _widgitY = value;
                }
                else
                {
                    // Same as X: offset from the parent's absolute Y, for example 50 + 5 gives 55.
                    _widgitY = Parent.Y + value;
                }

                // As with X, each child reapplies its raw Y against the new parent Y.
                if (Controls != null)
                    foreach (var b in Controls.Controls)
                        ((UWidgitBase)b).SnapToParent();

                OnMove();
            }
        }
        
        /// <inheritdoc />
        public virtual int Width
        {
            get => _widgitWidth;
            set
            {
                _widgitWidth = value;
                // Children are not snapped or resized here; only OnResize is notified.
                OnResize();
            }
        }

        /// <inheritdoc />
        public virtual int Height
        {
            get => _widgitHeight;
            set
            {
                _widgitHeight = value;
                OnResize();
            }
        }

        /// <summary>
        /// The rectangle that represents this widgit
        /// </summary>
        public virtual Rectangle Bounds => new(X, Y, Width, Height);

        /// <summary>
        /// Initializes a new instance of the <see cref="UWidgitBase"/> class.
        /// </summary>
        public UWidgitBase()
        {
            // The parameterless constructor leaves Controls null, so Update, Draw and the input
            // methods have no children to pass on to for such a widgit.
            Game = null;
            Controls = null;
            DestroyWhenNotVisible = false;
            AlwaysOnTop = false;
            AllowMove = true;
            Wrapper = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UWidgitBase"/> class with a specified game.
        /// </summary>
        /// <param name="game">The game instance associated with the widget.</param>
        public UWidgitBase(IGame game) : this()
        {
            Game = game;
            // Every widgit built with a game gets its own child manager.
            Controls = new UWidgitManager(game);
        }

        /// <summary>
        /// Performs updates on the button and its associated controls.
        /// </summary>
        public virtual void Update()
        {
            // Hidden or unfocused widgits skip updating themselves and all their children.
            if (!Visible || !HasFocus) return;
            Controls?.Update();
        }

        /// <summary>
        /// Renders components for the widget
        /// </summary>
        public virtual void Draw(Graphics g)
        {
            // Draw checks only Visible, so a visible widgit that has lost focus is still drawn.
            if (!Visible) return;
            Controls?.Draw(g);
        }

        /// <summary>
        /// Key is up
        /// </summary>
        public virtual void KeyUp(UKeyEventArgs keyArgs)
        {
            if (!Visible || !HasFocus) return;
            Controls?.KeyUp(keyArgs);
        }

        /// <summary>
        /// Key is down
        /// </summary>
        public virtual void KeyDown(UKeyEventArgs keyArgs)
        {
            if (!Visible || !HasFocus) return;
            Controls?.KeyDown(keyArgs);
        }

        /// <summary>
        /// Mouse button is down
        /// </summary>
        public virtual void MousePress(UMouseState state)
        {
            if (!Visible || !HasFocus) return;

            // Any of the three buttons being held counts as a click.
            var isClick = state.LeftButton == System.Windows.Input.MouseButtonState.Pressed ||
                          state.MiddleButton == System.Windows.Input.MouseButtonState.Pressed ||
                          state.RightButton == System.Windows.Input.MouseButtonState.Pressed;

            // Bounds are absolute, so they are compared directly with the mouse position; OnClick
            // runs before children get the press.
            if (OnClick != null && isClick)
                if (Bounds.Contains(state.X, state.Y))
                    OnClick.Invoke(this, state);

            // Children still receive the press even when it falls outside this widgit's bounds.
            Controls?.MousePress(state);
        }
        
        /// <summary>
        /// Mouse has moved
        /// </summary>
        public virtual void MouseMove(UMouseState state)
        {
            if (!Visible || !HasFocus) return;
            Controls?.MouseMove(state);
        }

        /// <summary>
        /// Invoked when moving the UI element.
        /// </summary>
        public virtual void OnMove()
        {
        }
        
        /// <summary>
        /// Invoked when resizing the UI element.
        /// </summary>
        public virtual void OnResize()
        {
        }
        
        /// <summary>
        /// Makes the widget visible
        /// </summary>
        public virtual void Show()
        {
            // Showing also gives focus, since input and Update need both flags.
            Visible = true;
            HasFocus = true;
        }

        /// <summary>
        /// Hides the widget and losses focus
        /// </summary>
        public virtual void Hide()
        {
            Visible = false;
            HasFocus = false;
        }

        private void SnapToParent()
        {
            // Root widgits have no offset to reapply.
            if (Parent == null) return;
            // Uses the setters so the parent's new position is added and this widgit's own
            // children snap in turn.
            X = _widgitXRaw;
            Y = _widgitYRaw;
        }

        /// <summary>
        /// XY Change event
        /// </summary>
        public delegate void XMouseEventHandler(IWidgit sender, UMouseState e);
    }
}
