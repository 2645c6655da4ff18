/*
 * Shows a window with a prompt beside an optional icon in the header, a multi-line message in the
 * body and up to three buttons. The chosen button set fixes each button's label and result. The
 * window size comes from the measured message. The box is created hidden and unfocused, set always
 * on top and marked to be destroyed when not visible. Button clicks and Escape report to the
 * optional callback with a text and a UMsgBoxResult, and a false return keeps the box open. The
 * five icon bitmaps are static and loaded on first construction.
 */
namespace SputnikGame.LWidgitSystem.LWidgits;

using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Sputnik;
using Sputnik.LUtils;
using SputnikWin.LInput;
using LEnums;
using LGraphics;
using LInterfaces;
using LWidgitSystem.LWidgits;

/// <summary>
/// A window that display a message box with a message, icon, and buttons user can select.
/// </summary>
public sealed class UWindowMsgBox : UWindow
  {
  /*  fields  */

  private static Bitmap? _icon;
  private static Bitmap? _alertIcon;
  private static Bitmap? _infoIcon;
  private static Bitmap? _questIcon;
  private static Bitmap? _stopIcon;

  /*  fields  */

  private readonly Bitmap? _mainIcon;
  private readonly UControlButton _b1;
  private readonly UControlButton _b2;
  private readonly UControlButton _b3;
  /// <summary>
  /// The result each button reports to the callback; hidden buttons keep None.
  /// </summary>
  private readonly UMsgBoxResult _b1Result, _b2Result, _b3Result;
  /// <summary>
  /// Called with this box, the button text ("" for Escape) and the result; returning false keeps
  /// the box open.
  /// </summary>
  private readonly Func<IWidgit, string, UMsgBoxResult, bool> _callBack;

  /*  properties  */

  /// <summary>
  /// Gets or sets the prompt/title of this msg box.
  /// </summary>
  public string Prompt { get; set; }

  private string _msgOrig;
  /// <summary>
  /// The message split into lines, with the widest line's width and the summed height of all lines,
  /// all cached for sizing and drawing.
  /// </summary>
  private string[] _msg;
  private int _msgWidth;
  private int _msgHeight;

  /// <summary>
  /// Gets or sets the message for this msg box.
  /// </summary>
  public string Message
    {
    get { return _msgOrig; }
    set
      {
      _msgOrig = value;
      // Setting Message recomputes the lines and their measurements at once, so the body and its
      // size stay in step with the text.
      _msg = UStringUtils.GetLines( _msgOrig ).ToArray();
      // calc height and width
      _msgWidth = 0;
      _msgHeight = 0;
      foreach ( string str in _msg )
        {
        // Blank lines are measured as a single space so they still add height.
        string use = string.IsNullOrEmpty( str ) ? " " : str;
        Size size = USpriteFont.MeasureString( USpriteFont.FontArial10B, use );
        if ( size.Width > _msgWidth )
          _msgWidth = size.Width;
        _msgHeight += size.Height;
        }
      }
    }

  /*  constructors  */

  /// <summary>
  /// Creates a new window with a title, prompt, message, icon of this window.
  /// </summary>
  public UWindowMsgBox( IGame game, string title, string prompt, string message, UMsgBoxIconType type, UMsgBoxButtonType buttons,
    Func<IWidgit, string, UMsgBoxResult, bool> callBack )
    : base( game, title )
    {
    Prompt = prompt;
    // Message must be set before the window is sized, because the size is read from _msgWidth and
    // _msgHeight.
    Message = message;
    _callBack = callBack;

    // The static icons are loaded only when still null, so later boxes reuse the same bitmaps.
    if ( _icon == null )
      _icon = UBitmapUtils.ByteArrayToBitmap( UResourceGrabber.GetResource( "./LImages/Interface/Icon.png", false, false ) );

    if ( _alertIcon == null )
      _alertIcon = UBitmapUtils.ByteArrayToBitmap( UResourceGrabber.GetResource( "./LImages/Interface/MsgBox/Alert.png", false, false ) );
    if ( _infoIcon == null )
      _infoIcon = UBitmapUtils.ByteArrayToBitmap( UResourceGrabber.GetResource( "./LImages/Interface/MsgBox/Information.png", false, false ) );
    if ( _questIcon == null )
      _questIcon = UBitmapUtils.ByteArrayToBitmap( UResourceGrabber.GetResource( "./LImages/Interface/MsgBox/Question.png", false, false ) );
    if ( _stopIcon == null )
      _stopIcon = UBitmapUtils.ByteArrayToBitmap( UResourceGrabber.GetResource( "./LImages/Interface/MsgBox/Stop.png", false, false ) );

    // Any icon type not listed leaves _mainIcon null, and DrawHeader then draws the prompt
    // without an icon.
    switch ( type )
      {
      case UMsgBoxIconType.Alert:
        _mainIcon = _alertIcon;
        break;
      case UMsgBoxIconType.Information:
        _mainIcon = _infoIcon;
        break;
      case UMsgBoxIconType.Question:
        _mainIcon = _questIcon;
        break;
      case UMsgBoxIconType.Stop:
        _mainIcon = _stopIcon;
        break;
      default:
        _mainIcon = null;
        Icon = _icon;
        break;
      }

    // setup window vars
    Icon = _icon;
    ColorHeader = Color.FromArgb( 50, 50, 50 );
    ColorBody = Color.FromArgb( 50, 50, 50 );
    // determine width and height
    int w = Math.Max( _msgWidth + 10, 330 );
    if ( w < 330 ) w = 330;
    // Height is the message height plus 40 for the button row, at least 80: three 14 px lines give
    // 82.
    int h = Math.Max( _msgHeight + 40, 80 );
    if ( h < 80 ) h = 80; // buttons
    InitWindow( w, 36, h, 0 );

    // create buttons. widths are set after creation
    int bx = ChosenWidth - 5;
    int by = Height - 25;
    _b1 = new UControlButton( Game, this, bx - 100, by - 2, "B1" );
    // Example: with widths of 60 each, B1 is placed at bx - 60, B2 at bx - 120 and B3 at bx - 180.
    _b1.X = bx - _b1.Width;
    _b1.OnClick += OnClickB1;
    Controls.AddWidgit( "Button1", _b1 );
    _b2 = new UControlButton( Game, this, bx - 100, by - 2, "B2" );
    _b2.X = bx - ( _b2.Width + _b1.Width );
    _b2.OnClick += OnClickB2;
    Controls.AddWidgit( "Button2", _b2 );
    _b3 = new UControlButton( Game, this, bx - 100, by - 2, "B3" );
    _b3.X = bx - ( _b3.Width + _b1.Width + _b2.Width );
    _b3.OnClick += OnClickB3;
    Controls.AddWidgit( "Button3", _b3 );

    // Because B1 is rightmost, a YesNo box shows No on the right and Yes to its left; a type not
    // listed keeps all three buttons visible with their placeholder labels.
    switch ( buttons )
      {
      case UMsgBoxButtonType.None:
        _b1.Visible = false;
        _b2.Visible = false;
        _b3.Visible = false;
        _b1Result = UMsgBoxResult.None;
        _b2Result = UMsgBoxResult.None;
        _b3Result = UMsgBoxResult.None;
        break;
      case UMsgBoxButtonType.Ok:
        _b1.Text = "OK";
        _b2.Visible = false;
        _b3.Visible = false;
        _b1Result = UMsgBoxResult.Ok;
        _b2Result = UMsgBoxResult.None;
        _b3Result = UMsgBoxResult.None;
        break;
      case UMsgBoxButtonType.YesNo:
        _b1.Text = "No";
        _b2.Text = "Yes";
        _b3.Visible = false;
        _b1Result = UMsgBoxResult.No;
        _b2Result = UMsgBoxResult.Yes;
        _b3Result = UMsgBoxResult.None;
        break;
      case UMsgBoxButtonType.YesNoCancel:
        _b1.Text = "Cancel";
        _b2.Text = "No";
        _b3.Text = "Yes";
        _b1Result = UMsgBoxResult.Cancel;
        _b2Result = UMsgBoxResult.No;
        _b3Result = UMsgBoxResult.Yes;
        break;
      case UMsgBoxButtonType.AbortRetry:
        _b1.Text = "Retry";
        _b2.Text = "Abort";
        _b3.Visible = false;
        _b1Result = UMsgBoxResult.Retry;
        _b2Result = UMsgBoxResult.Abort;
        _b3Result = UMsgBoxResult.None;
        break;
      case UMsgBoxButtonType.OkCancel:
        _b1.Text = "OK";
        _b2.Text = "Cancel";
        _b3.Visible = false;
        _b1Result = UMsgBoxResult.Ok;
        _b2Result = UMsgBoxResult.Cancel;
        _b3Result = UMsgBoxResult.None;
        break;
      }

    // attach draw events
    OnDrawHeader += DrawHeader;
    OnDrawBody += DrawBody;
    // Closing is done by hiding the box, which then hands it to the destroy-when-not-visible
    // handling.
    DestroyWhenNotVisible = true;
    AlwaysOnTop = true;
    // force client to init the window
    HasFocus = false;
    // hide it
    Visible = false;
    }


  /*  events  */

  private void DrawHeader( IWidgit sender, Graphics g, Rectangle rect )
    {
    // draw icon and window title
    int x = rect.X + 1, y = rect.Y + 1;
    if ( _mainIcon != null ) g.DrawImage( _mainIcon, x, y );

    Size size = USpriteFont.MeasureString( USpriteFont.FontArial10B, Prompt );
    // Without an icon the prompt starts at the left edge of the header.
    if ( _mainIcon != null ) x += _mainIcon.Width + 3;
    y += rect.Height / 2 - size.Height / 2;
    USpriteFont.DrawString( g, USpriteFont.FontArial10B, Prompt, x, y, Color.White );
    }

  private void DrawBody( IWidgit sender, Graphics g, Rectangle rect )
    {
    // draw message text
    int x = rect.X + 3, y = rect.Y;
    // Lines are drawn top to bottom, each advancing y by its own measured height.
    foreach ( string str in _msg )
      {
      Size size = USpriteFont.MeasureString( USpriteFont.FontArial10B, str );
      USpriteFont.DrawString( g, USpriteFont.FontArial10B, str, x, y, Color.White );
      y += size.Height;
      }
    }

  /// <summary>
  /// Escape answers the callback with Cancel and hides the box unless the callback returns false.
  /// </summary>
  public override void KeyUp( UKeyEventArgs keyArgs )
    {
    base.KeyUp( keyArgs );
    if ( !Visible || !HasFocus )
      return;

    // escape closes menu
    if ( keyArgs.KeyCode == Keys.Escape )
      {
      // Escape reports Cancel with an empty text; a false return from the callback keeps the box
      // open.
      if ( _callBack != null && !_callBack( this, "", UMsgBoxResult.Cancel ) ) return;
      Hide();
      return;
      }
    }

  private void OnClickB1( IWidgit sender, UMouseState e )
    {
    // A refusing callback plays the error sound and leaves the box shown; an accepting callback,
    // or no callback, plays the success sound and hides it.
    if ( _callBack != null )
      if ( !_callBack( this, _b1.Text, _b1Result ) )
        {
        Game.Client.PlaySound( UGameSoundType.GuiError );
        return;
        }
      else
        Game.Client.PlaySound( UGameSoundType.GuiSuccess );
    else
      Game.Client.PlaySound( UGameSoundType.GuiSuccess );

    Visible = false;
    }

  /// <summary>
  /// Same flow as OnClickB1, using B2's text and result.
  /// </summary>
  private void OnClickB2( IWidgit sender, UMouseState e )
    {
    if ( _callBack != null )
      if ( !_callBack( this, _b2.Text, _b2Result ) )
        {
        Game.Client.PlaySound( UGameSoundType.GuiError );
        return;
        }
      else Game.Client.PlaySound( UGameSoundType.GuiSuccess );
    else
      Game.Client.PlaySound( UGameSoundType.GuiSuccess );

    Visible = false;
    }

  /// <summary>
  /// Same flow as OnClickB1, using B3's text and result.
  /// </summary>
  private void OnClickB3( IWidgit sender, UMouseState e )
    {
    if ( _callBack != null )
      if ( !_callBack( this, _b3.Text, _b3Result ) )
        {
        Game.Client.PlaySound( UGameSoundType.GuiError );
        return;
        }
      else Game.Client.PlaySound( UGameSoundType.GuiSuccess );
    else
      Game.Client.PlaySound( UGameSoundType.GuiSuccess );

    Visible = false;
    }
  }
