/*
 * A GUI element that is drawn with System.Drawing and driven by update, draw, key and mouse calls.
 * It holds position, size, visibility and focus, a parent, and a manager for its child widgits. It
 * can also be hosted in a Windows Forms Control wrapper.
 */
using System.Drawing;
using System.Windows.Forms;
using SputnikGame.LWidgitSystem;
using SputnikWin.LInput;

namespace SputnikGame.LInterfaces;

public interface IWidgit
{
	bool                  Visible               { get; set; }
	bool                  HasFocus              { get; set; }
	bool                  DestroyWhenNotVisible { get; set; }
	bool                  AlwaysOnTop           { get; set; }
	bool                  AllowMove             { get; set; }
	/// <summary>
	/// Wrapper can be set, while HasWrapper, WrapperActual and WrapperFocused are read-only and
	/// report on the hosting control.
	/// </summary>
	bool                  HasWrapper            { get; }
	Control               Wrapper               { get; set; }
	Control               WrapperActual         { get; }
	bool                  WrapperFocused        { get; }
	int                   X                     { get; set; }
	int                   Y                     { get; set; }
	int                   Width                 { get; set; }
	int                   Height                { get; set; }
	/// <summary>
	/// Bounds is read-only; moving or resizing goes through X, Y, Width and Height.
	/// </summary>
	Rectangle             Bounds                { get; }
	IWidgit               Parent                { get; set; }
	UWidgitManager        Controls              { get; set; }
	void                  Update();
	void                  Draw(Graphics g);
	void                  KeyUp(UKeyEventArgs keyArgs);
	void                  KeyDown(UKeyEventArgs keyArgs);
	void                  MousePress(UMouseState state);
	void                  MouseMove(UMouseState state);
	/// <summary>
	/// OnMove and OnResize are notification calls, apart from the position and size setters.
	/// </summary>
	void                  OnMove();
	void                  OnResize();
	/// <summary>
	/// Show and Hide are methods beside the settable Visible property.
	/// </summary>
	void                  Show();
	void                  Hide();
}
