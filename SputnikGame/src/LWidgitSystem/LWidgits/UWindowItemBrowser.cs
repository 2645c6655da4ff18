/*
 * Shows the stacks in UEntityPlayer.AllStacks as a paged grid of 15 by 9 tiles, with arrows to
 * change page and the item count in the header. DrawBody rebuilds _tilePallet on every draw,
 * mapping each visible tile's screen rectangle to its stack. MousePress and KeyUp then hit-test
 * the mouse against the most recently drawn layout. A click on a tile asks the server to spawn a
 * copy of that stack, while R or U hands the hovered item to the recipe browser. _tilePage is
 * one-based and is shared by drawing and by the arrow clicks.
 */
namespace SputnikGame.LWidgitSystem.LWidgits;

using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Drawing;
using System.Linq;
using Sputnik;
using Sputnik.LGenerics;
using Sputnik.LUtils;
using SputnikWin.LInput;
using LInterfaces;
using LInventorySystem;
using LInventorySystem.LCrafting;
using LEnums;
using LGraphics;
using LNetwork;
using LUtils;
using LWorld.LEntities.LTypes;

/// <summary>
/// An in game inventory widgit to used to select an entity.
/// </summary>
public sealed class UWindowItemBrowser : UWindow
  {
  /*  fields  */

  private static Bitmap? _icon;
  private static Bitmap? _infoIcon;

  private const int TileSize = 32;
  /// <summary>
  /// One page holds TileColumns * TileRows = 135 tiles, and the paging math in DrawBody and
  /// MousePress both use this product.
  /// </summary>
  private const int TileColumns = 15;
  private const int TileRows = 9;
  private readonly USpriteFont _mapFont8B;
  private readonly Bitmap _selectedTexture;
  private readonly Bitmap _tilesScrollLeftTexture;
  private readonly Bitmap _tilesScrollRightTexture;
  private readonly Bitmap _tilesScrollLeftHoverTexture;
  private readonly Bitmap _tilesScrollRightHoverTexture;
  /// <summary>
  /// Rebuilt by each DrawBody call, so it holds only the tiles of the current page as they were
  /// last drawn.
  /// </summary>
  private readonly USafeDictionary<Rectangle, UItemStack> _tilePallet;
  /// <summary>
  /// Both arrow rectangles are empty until the first DrawBody, so a click before the window has
  /// drawn cannot match an arrow.
  /// </summary>
  private Rectangle _scrollLeftRect;
  private Rectangle _scrolRightRect;
  /// <summary>
  /// One-based, so page 1 shows stacks 0 to 134 and page 2 starts at index 135.
  /// </summary>
  private int _tilePage;

  /*  constructors  */

  /// <summary>
  /// Creates a new widgit.
  /// </summary>
  public UWindowItemBrowser( IGame game ) : base( game, "Item Browser" )
    {
    if ( _icon == null )
      _icon = UBitmapUtils.ByteArrayToBitmap( UResourceGrabber.GetResource( "./LImages/Interface/Icon.png", false, false ) );

    _infoIcon = UBitmapUtils.ByteArrayToBitmap( UResourceGrabber.GetResource( "./LImages/Interface/MsgBox/Information.png", false, false ) );

    _selectedTexture = UBitmapUtils.ByteArrayToBitmap( UResourceGrabber.GetResource( "./LImages/Interface/ItemBrowser/Selected.png", false, false ) );
    _tilesScrollLeftTexture = UBitmapUtils.ByteArrayToBitmap( UResourceGrabber.GetResource( "./LImages/Interface/ItemBrowser/ScrollLeft.png", false, false ) );
    _tilesScrollRightTexture = UBitmapUtils.ByteArrayToBitmap( UResourceGrabber.GetResource( "./LImages/Interface/ItemBrowser/ScrollRight.png", false, false ) );
    _tilesScrollLeftHoverTexture = UBitmapUtils.ByteArrayToBitmap( UResourceGrabber.GetResource( "./LImages/Interface/ItemBrowser/ScrollLeftHover.png", false, false ) );
    _tilesScrollRightHoverTexture = UBitmapUtils.ByteArrayToBitmap( UResourceGrabber.GetResource( "./LImages/Interface/ItemBrowser/ScrollRightHover.png", false, false ) );

    _tilePallet = new USafeDictionary<Rectangle, UItemStack>();
    _tilePage = 1;
    _scrollLeftRect = new Rectangle();
    _scrolRightRect = new Rectangle();

    _mapFont8B = USpriteFont.FontArial8B;

    // hide upon loading
    Visible = false;
    // force client to init the window
    HasFocus = false;

    Icon = _icon;
    ColorHeader = Color.FromArgb( 50, 50, 50 );
    ColorBody = Color.FromArgb( 50, 50, 50 );
    InitWindow( 546, 36, 340, 0 );

    // attach draw events
    OnDrawHeader += DrawHeader;
    OnDrawBody += DrawBody;
    }


  /*  events  */

  private void DrawHeader( IWidgit sender, Graphics g, Rectangle rect )
    {
    int x = rect.X + 1, y = rect.Y + 1;
    g.DrawImage( _infoIcon!, x, y );

    // The count covers every stack across all pages, not only those on the current page.
    string title = "Found '" + UEntityPlayer.AllStacks.Length + "' item(s)";
    Size size = USpriteFont.MeasureString( USpriteFont.FontArial10B, title );
    x += _infoIcon!.Width + 3;
    y += rect.Height / 2 - size.Height / 2;
    USpriteFont.DrawString( g, USpriteFont.FontArial10B, title, x, y, Color.White );
    }

  private void DrawBody( IWidgit sender, Graphics g, Rectangle rect )
    {
    // The mouse position is read here rather than passed in, so the hover textures follow the
    // cursor on every redraw.
    UMouseState state = new UMouseState( UMouseState.CurrentMouseState, Wrapper );
    int xOrigin = rect.X, x = xOrigin, y = rect.Y + TileSize / 2;
    UItemStack[] total = UEntityPlayer.AllStacks;
    int count = total.Length;

    // draw left page arrow
    _scrollLeftRect = new Rectangle( x, y, TileSize, TileSize );
    Bitmap texture = _scrollLeftRect.Contains( state.X, state.Y )
      ? _tilesScrollLeftHoverTexture
      : _tilesScrollLeftTexture;
    g.DrawImage( texture, x, y );

    // draw right page arrow
    x += TileSize * ( TileColumns + 1 );
    _scrolRightRect = new Rectangle( x, y, TileSize, TileSize );
    texture = _scrolRightRect.Contains( state.X, state.Y )
      ? _tilesScrollRightHoverTexture
      : _tilesScrollRightTexture;
    g.DrawImage( texture, x, y );

    // the 'Page' xx of 'xx' header
    int pages = (int)Math.Ceiling( (double)( total.Length - 1 ) / ( TileColumns * TileRows ) );
    string title = "Page '" + _tilePage + "' of '" + pages + "'";
    Size size = USpriteFont.MeasureString( _mapFont8B, title );
    USpriteFont.DrawString( g, _mapFont8B, title,
      ( rect.X + rect.Width / 2 ) - ( size.Width / 2 ),
      rect.Y, Color.White );

    // the 'Mouse over' header
    string[] hintTexts = new string[] { "Mouse over an item and press R to view it's recipe.",
      "Or press U to view it's usage within recipes." };
    Size size2 = USpriteFont.MeasureString( _mapFont8B, hintTexts );
    USpriteFont.DrawString( g, _mapFont8B, hintTexts,
      ( rect.X + rect.Width / 2 ) - ( size2.Width / 2 ),
      rect.Y + rect.Height - size2.Height - 4, Color.White );

    // lay out the items of this page
    int index = ( TileColumns * TileRows ) * ( _tilePage - 1 );
    // Clearing first stops rectangles from a previous page or layout from staying hit-testable.
    _tilePallet.Clear();
    for ( int i = 0; i < TileRows; i++ )
      {
      for ( int j = 0; j < TileColumns; j++, index++ )
        {
        // This leaves only the inner loop, but every later row breaks at once, so a short last
        // page simply ends early.
        if ( index >= count )
          break;

        // Tiles start 2 px right of the left arrow; column 3 sits at xOrigin + 34 + 96.
        x = _scrollLeftRect.Width + 2 + xOrigin + ( j * TileSize );
        y = rect.Y + TileSize / 2 + ( i * TileSize );
        Rectangle rect2 = new Rectangle( x, y, TileSize, TileSize );
        UItemStack stack = total[index];
        _tilePallet.Add( rect2, stack );
        }
      }

    // draw the items
    foreach ( KeyValuePair<Rectangle, UItemStack> pair in _tilePallet.Content )
      {
      Rectangle area = pair.Key;
      UItemStack stack = pair.Value;
      Color color = stack.GetItemColorForDisplay();
      UItemUtils.DrawRenderedTexture( Game, Game.Player, stack, g, area, color );

      // Hover highlight and the slot floaty are drawn only while focused, unless the game constant
      // lets them show without focus.
      if ( HasFocus || !UGameConstants.FloatyRequiresFocus )
        {
        if ( area.Contains( state.X, state.Y ) )
          {
          g.DrawImage( _selectedTexture, area.X, area.Y );
          UWindowInventory.CreateSlotFloaty( Game, stack, this );
          }
        }
      }
    }

  public override void MousePress( UMouseState state )
    {
    base.MousePress( state );
    // Clicks are ignored while hidden or unfocused, and also while the player is holding a stack.
    if ( !Visible || !HasFocus ) return;

    // ignore if holding something
    if ( Game.Player.HeldStack != null )
      return;

    // check for scroll left
    if ( state.LeftButton == MouseButtonState.Pressed & _scrollLeftRect.Contains( state.X, state.Y ) )
      {
      // Below page 1 the page is restored and the method returns with no sound.
      --_tilePage;

      if ( _tilePage <= 0 )
        {
        _tilePage = 1;
        return;
        }

      Game.Client.PlaySound( UGameSoundType.GuiSuccess );
      // Clearing drops the old page's tiles, so clicks made before the next draw find no tile.
      _tilePallet.Clear();
      return;
      }

    // check for scroll right
    if ( state.LeftButton == MouseButtonState.Pressed & _scrolRightRect.Contains( state.X, state.Y ) )
      {
      ++_tilePage;
      // Same page count as DrawBody; stepping past it undoes the increment and returns without
      // sound.
      int pages = (int)Math.Ceiling( (double)( UEntityPlayer.AllStacks.Length - 1 ) / ( TileColumns * TileRows ) );
      if ( _tilePage > pages )
        {
        --_tilePage;
        return;
        }

      Game.Client.PlaySound( UGameSoundType.GuiSuccess );
      _tilePallet.Clear();
      return;
      }

    if ( state.LeftButton == MouseButtonState.Pressed | state.RightButton == MouseButtonState.Pressed )
      {
      // Only players allowed to spawn items can take stacks from the browser.
      if ( !Game.Player.CanSpawnItems )
        return;

      // Tiles do not overlap, so at most one tile contains the point and at most one packet is
      // sent.
      foreach ( KeyValuePair<Rectangle, UItemStack> pair in _tilePallet.Content )
        {
        if ( !pair.Key.Contains( state.X, state.Y ) )
          continue;
        Game.Client.PlaySound( UGameSoundType.GuiSuccess );
        // A clone is sent so the listed stack is not changed; right click asks for 1 item, left
        // click for 64.
        UItemStack stack = pair.Value.Clone;
        if ( state.RightButton == MouseButtonState.Pressed )
          stack.StackSize = 1;
        else
          stack.StackSize = 64;
        // send the packet
        Game.Client.SendPacket( UGameClientPackets.CreatePacketSpawnStack( Game.Client, stack ) );
        }
      }
    }

  /// <summary>
  /// Escape hides the browser; R or U on a hovered tile opens the recipe browser on that item's
  /// recipe or usage.
  /// </summary>
  public override void KeyUp( UKeyEventArgs keyArgs )
    {
    base.KeyUp( keyArgs );
    if ( !Visible || !HasFocus )
      return;

    if ( keyArgs.KeyCode == System.Windows.Forms.Keys.Escape )
      {
      Hide();
      return;
      }

    // check for 'R' key to show recipe or 'U' key to show usage
    if ( keyArgs.KeyCode == System.Windows.Forms.Keys.R || keyArgs.KeyCode == System.Windows.Forms.Keys.U )
      {

      // Key events carry no position, so the current mouse state is read to find the hovered tile.
      UMouseState mState = new UMouseState( UMouseState.CurrentMouseState, Wrapper );
      UItemStack? foundStack = null;

      foreach ( KeyValuePair<Rectangle, UItemStack> pair in _tilePallet.Content )
        {
        if ( !pair.Key.Contains( mState.X, mState.Y ) )
          continue;

        // The base stack is used with its size forced to 1 as the lookup target for the recipe
        // browser.
        foundStack = pair.Value.BaseStack;
        foundStack.StackSize = 1;
        break;
        }

      // A key press with no tile under the cursor does nothing.
      if ( foundStack == null )
        return;

      switch ( keyArgs.KeyCode )
        {
        case System.Windows.Forms.Keys.R:
          {
          // An item with no recipe, or one unused in any recipe, returns here without sound and
          // without opening the browser.
          if ( !UCraftingManager.CraftingMan.IsCraftable( foundStack ) )
            return;

          Game.Client.WidgitRecipeBrowser.SetRecipeTarget( foundStack );
          break;
          }

        case System.Windows.Forms.Keys.U:
          {
          if ( !UCraftingManager.CraftingMan.IsUsedInCrafting( foundStack ) )
            return;

          Game.Client.WidgitRecipeBrowser.SetUsageTarget( foundStack );
          break;
          }
        }

      // Reached only after a target has been set on the recipe browser.
      Game.Client.PlaySound( UGameSoundType.GuiSuccess );
      Game.Client.OpenWidgit( Game.Client.WidgitRecipeBrowser );
      }
    }
  }
