/*
 * Shows the player's inventory and hot bar, and optionally a second open container, as slot grids,
 * and turns mouse presses and number keys into slot-click packets for the server. Drawing, mouse
 * presses and digit-key releases all go through Process, which walks the containers in the same
 * layout and passes an id that selects the work: 1 draws, 2 handles mouse buttons and 3 handles
 * digit pickups and drops. Each slot is identified by an internal id: player slots are index+1,
 * hot bar slots index+5001 and open-container slots -(index+1). Shift-drag splitting, trash/drop
 * selection and the slot rectangles cached by the last drawing pass are kept per window. Slot
 * bitmaps and the item tooltip are static and shared by every instance and by the static draw
 * helpers. Assign sizes the window and can only do so once the player's container exists.
 */
#region

using System;
using System.Drawing;
using System.Windows.Input;
using System.Windows.Forms;
using Sputnik;
using Sputnik.LDateTime;
using Sputnik.LGenerics;
using Sputnik.LGraphics;
using Sputnik.LString;
using Sputnik.LUtils;
using SputnikGame.LEnums;
using SputnikGame.LGraphics;
using SputnikGame.LInventorySystem;
using SputnikGame.LInventorySystem.LContainers; // Needed for checking what container is open
using SputnikGame.LInventorySystem.LCrafting;
using SputnikGame.LInventorySystem.LEnums;
using SputnikGame.LForms;
using SputnikGame.LInterfaces;
using SputnikGame.LNetwork;
using SputnikGame.LUtils;
using SputnikWin.LInput;

#endregion

namespace SputnikGame.LWidgitSystem.LWidgits;

// Inventory management widgit window
public sealed class UWindowInventory : UWindow
{
    #region Fields

    // Static
    public static bool LoadedIcons;

    public static Bitmap MainIcon; // Main window icon for toolbar
    public static Bitmap MainIconBig; // Main window icon big
    /// <summary>
    /// Overlay drawn on occupied slots that are selected while the Trash or Drop checkbox is
    /// checked.
    /// </summary>
    public static Bitmap IconSelectedForDelete;

    /// <summary>
    /// Slot background bitmaps. The first window that is constructed loads them from resources;
    /// later instances reuse them. FindTex chooses among the five rarity backgrounds.
    /// </summary>
    public static Bitmap SlotEmptyIcon;
    public static Bitmap SlotBlankIcon;
    public static Bitmap SlotHoverIcon;
    public static Bitmap SlotCommonIcon;
    public static Bitmap SlotUncommonIcon;
    public static Bitmap SlotEssentialIcon;
    public static Bitmap SlotRareIcon;
    public static Bitmap SlotLegendaryIcon;

    /// <summary>
    /// Side length of one slot in pixels. It is used for window sizing, slot hit rectangles, the
    /// vertical gaps between container blocks and the centring of item textures.
    /// </summary>
    public static int TileSize = 32;
    public static int MaxColumns = 15;
    public static int MaxRows = 8;
    public static Point ContainerOffset = Point.Empty;
    /// <summary>
    /// Index of the last slot that played a hover sound, kept separately for empty and occupied
    /// slots. -1 means no slot, so the next hover plays a sound. The sound then does not repeat
    /// until the mouse reaches a different slot.
    /// </summary>
    private int _lastEmptySlotChangeSoundIndex = -1;
    private int _lastFullSlotChangeSoundIndex = -1;
    /// <summary>
    /// Becomes true only after the header controls are built. The constructor calls Assign before
    /// they exist, so Assign checks this flag before touching the buttons.
    /// </summary>
    private readonly bool _madeControls;
    private UWindowMsgBox _confirmMsgBox;
    /// <summary>
    /// Turns on while shift is held with a stackable held stack of more than one item. While it is
    /// on, clicks and digit keys are ignored and slots the mouse passes over with the left button
    /// down are added to _draggedSlots.
    /// </summary>
    private bool _draggingWithShift;
    /// <summary>
    /// Internal ids of the empty slots that the held stack will be spread over. They are sent in
    /// one packet when the drag ends.
    /// </summary>
    private readonly UArrayManager<int> _draggedSlots = new(Array.Empty<int>());
    /// <summary>
    /// Internal ids that the mouse pass toggles while trash or drop mode is on. Confirming sends
    /// them all in one packet.
    /// </summary>
    private readonly UArrayManager<int> _selectedSlots = new(Array.Empty<int>());
    private readonly UControlCheckBox _trashCheckBox;
    private readonly UControlCheckBox _dropCheckBox;
    private readonly UControlButton _confButton;
    private readonly UControlButton _helpButton;
    private UWindowMsgBox _helpMsgBox;
    /// <summary>
    /// Widgits that the open container supplied, keyed by name. The next Assign removes them from
    /// Controls before it adds any new ones.
    /// </summary>
    private readonly USafeDictionary<string, IWidgit> _addedWidgits = new();
    private readonly string _title;
    /// <summary>
    /// Set when the open container asks for the header tools to be hidden. While it is set,
    /// ConfirmEnded does not show the help button again.
    /// </summary>
    private bool _headerControlsDisabled;
    /// <summary>
    /// Extra vertical offset for the player and hot bar blocks. The constructor and Assign both
    /// reset it to 0.
    /// </summary>
    private int _extraContainerSpace;
    /// <summary>
    /// Maps the screen rectangle of each occupied slot drawn in the last Process call to its stack.
    /// Every Process call clears it and only the drawing pass fills it. The R and U keys hit-test
    /// the mouse against it.
    /// </summary>
    private readonly USafeDictionary<Rectangle, UItemStack> _cachedSlots;

    #endregion

    #region Properties

    /// <summary>
    /// When true, the window processes only the hot bar container. Slots are placed at their
    /// display position plus HotBarOffset, container names are not drawn and the header tools are
    /// hidden.
    /// </summary>
    public bool IsHotBar { get; set; }

    public Point HotBarOffset { get; set; }

    #endregion

    #region Constructors

    /// <summary>
    /// The order of steps matters here. Assign sizes the window from the player's container before
    /// X and Y are centred, because centring uses Width and Height. The header controls are then
    /// placed from ChosenWidth and RectHeader, which depend on that size.
    /// </summary>
    public UWindowInventory(IGame game)
        : base(game, "Inventory Manager")
    {
        _title = "Inventory Manager";
        _lastEmptySlotChangeSoundIndex = -1;
        _lastFullSlotChangeSoundIndex = -1;
        _draggingWithShift = false;

        Icon = UBitmapUtils.ByteArrayToBitmap(UResourceGrabber.GetResource(@"./LImages/Interface/Icon.png"));

        // Save for faster object loading
        if (MainIcon == null)
        {
            // Each bitmap below is decoded only while its static field is still null, so every
            // later window reuses the first decode.
            MainIcon =
                UBitmapUtils.ByteArrayToBitmap(
                    UResourceGrabber.GetResource(@"./LImages/Interface/Inventory/MainIcon.png"));
        }

        // Save for faster object loading
        if (MainIconBig == null)
        {
            MainIconBig =
                UBitmapUtils.ByteArrayToBitmap(
                    UResourceGrabber.GetResource(@"./LImages/Interface/Inventory/MainIconBig.png"));
        }

        // Save for faster object loading
        if (IconSelectedForDelete == null)
        {
            IconSelectedForDelete =
                UBitmapUtils.ByteArrayToBitmap(
                    UResourceGrabber.GetResource(@"./LImages/Interface/Inventory/SelectedForDelete.png"));
        }

        ColorHeader = Color.FromArgb(20, 20, 20);
        ColorBody = Color.FromArgb(20, 20, 20);
        ColorInfo = Color.FromArgb(20, 20, 20);

        // At this point IsHotBar is false and _madeControls is false, so Assign skips the header
        // controls, which are still null.
        Assign();

        // Centres the window in the viewport. For example, a viewport 1280 wide and a window 400
        // wide give X = 640 - 200 = 440. If the viewport has no size yet, the window stays at the
        // origin.
        if (Game.Client.ViewportWidth > 0 && Game.Client.ViewportHeight > 0)
        {
            X = Game.Client.ViewportWidth / 2 - Width / 2;
            Y = Game.Client.ViewportHeight / 2 - Height / 2;
        }
        else
        {
            X = 0;
            Y = 0;
        }

        // Save for faster object loading
        if (SlotHoverIcon == null)
        {
            SlotHoverIcon =
                UBitmapUtils.ByteArrayToBitmap(
                    UResourceGrabber.GetResource(@"./LImages/Interface/Inventory/SlotHover.png"));
        }

        // Save for faster object loading
        if (SlotEmptyIcon == null)
        {
            SlotEmptyIcon =
                UBitmapUtils.ByteArrayToBitmap(
                    UResourceGrabber.GetResource(@"./LImages/Interface/Inventory/SlotEmpty.png"));
        }

        // Save for faster object loading
        if (SlotBlankIcon == null)
        {
            SlotBlankIcon =
                UBitmapUtils.ByteArrayToBitmap(
                    UResourceGrabber.GetResource(@"./LImages/Interface/Inventory/SlotBlank.png"));
        }

        // Save for faster object loading
        if (SlotCommonIcon == null)
        {
            SlotCommonIcon =
                UBitmapUtils.ByteArrayToBitmap(
                    UResourceGrabber.GetResource(@"./LImages/Interface/Inventory/SlotCommon.png"));
        }

        // Save for faster object loading
        if (SlotUncommonIcon == null)
        {
            SlotUncommonIcon =
                UBitmapUtils.ByteArrayToBitmap(
                    UResourceGrabber.GetResource(@"./LImages/Interface/Inventory/SlotUncommon.png"));
        }

        // Save for faster object loading
        if (SlotEssentialIcon == null)
        {
            SlotEssentialIcon =
                UBitmapUtils.ByteArrayToBitmap(
                    UResourceGrabber.GetResource(@"./LImages/Interface/Inventory/SlotEssential.png"));
        }

        // Save for faster object loading
        if (SlotRareIcon == null)
        {
            SlotRareIcon =
                UBitmapUtils.ByteArrayToBitmap(
                    UResourceGrabber.GetResource(@"./LImages/Interface/Inventory/SlotRare.png"));
        }

        // Save for faster object loading
        if (SlotLegendaryIcon == null)
        {
            SlotLegendaryIcon =
                UBitmapUtils.ByteArrayToBitmap(
                    UResourceGrabber.GetResource(@"./LImages/Interface/Inventory/SlotLegendary.png"));
        }

        // Marks that the static bitmaps are loaded. It is set after all the null checks above.
        LoadedIcons = true;
        _extraContainerSpace = 0;

        // Make header trash checkbox
        var rect = RectHeader;
        // The header controls start at ChosenWidth on the header's row. Each assignment below
        // moves a control left by the window X and by its own width plus 2 pixels.
        var xx = ChosenWidth;
        var yy = rect.Y - Y;
        _trashCheckBox = new UControlCheckBox(Game, this, xx, yy, @"Trash");
        _trashCheckBox.X = _trashCheckBox.X - X - (_trashCheckBox.Width + 2);
        _trashCheckBox.OnCheckedChanged += OnCheckTrash;
        Controls.AddWidgit(@"TrashCheckBox", _trashCheckBox);

        // Make header drop checkbox
        _dropCheckBox = new UControlCheckBox(Game, this, xx, yy, @"Drop");
        // The Drop box is also moved left by the Trash box's width, so it sits to the left of
        // Trash.
        _dropCheckBox.X = _dropCheckBox.X - X - (_dropCheckBox.Width + 2) - _trashCheckBox.Width;
        _dropCheckBox.OnCheckedChanged += OnCheckDrop;
        Controls.AddWidgit(@"DropCheckBox", _dropCheckBox);

        // Make header confirm button
        var xx2 = ChosenWidth;
        // Confirm and Help share one position, just above the bottom edge of the header. Confirm
        // starts hidden, and the checkbox handlers keep exactly one of the two visible.
        var yy2 = rect.Y - Y + RectHeader.Height;
        _confButton = new UControlButton(Game, this, xx2, yy2, "Confirm");
        _confButton.X = _confButton.X - X - (_confButton.Width + 2);
        _confButton.Y = _confButton.Y - Y - (_confButton.Height + 2);
        _confButton.Visible = false;
        _confButton.OnClick += OnConfirmButtonClicked;
        Controls.AddWidgit(@"ConfirmButton", _confButton);

        // Make header help button
        _helpButton = new UControlButton(Game, this, xx2, yy2, "Help");
        _helpButton.X = _helpButton.X - X - (_helpButton.Width + 2);
        _helpButton.Y = _helpButton.Y - Y - (_helpButton.Height + 2);
        _helpButton.OnClick += OnHelpButtonClicked;
        Controls.AddWidgit(@"HelpButton", _helpButton);

        // Set flag
        _madeControls = true;

        // Set flag
        _headerControlsDisabled = false;

        // Make data
        _cachedSlots = new USafeDictionary<Rectangle, UItemStack>();

        // Setup callbacks
        OnDrawHeader += DrawHeader;
        // The base window raises these callbacks when it paints its header, body and info areas.
        OnDrawBody += DrawBody;
        OnDrawInfo += DrawInfo;

        // Hot bar data
        IsHotBar = false;
        // 0 means no digit drop has happened yet. The two-second repeat window in ProcessContainer
        // therefore starts closed.
        _dropSecs = 0UL;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Lets the next hover over any slot play its sound again.
    /// </summary>
    public void ResetSoundIndexes()
    {
        _lastEmptySlotChangeSoundIndex = -1;
        _lastFullSlotChangeSoundIndex = -1;
    }

    /// <summary>
    /// Runs every update after the base update. It sends and ends a shift drag once its conditions
    /// no longer hold, and clears any leftover held-stack preview.
    /// </summary>
    public override void Update()
    {
        base.Update();
        StopShiftDragIfNeeded();
    }

    /// <summary>
    /// An open container can take over the header entirely by returning true from GuiDrawHeader.
    /// Otherwise this draws the large icon and two lines of text, and the second line depends on
    /// which mode checkbox is checked.
    /// </summary>
    private void DrawHeader(IWidgit sender, Graphics g, Rectangle rect)
    {
        // Is gui handled by a container?
        var container = Game.Player.OpenContainer;

        if (container != null)
        {
            if (container.GuiDrawHeader(g, rect))
            {
                return;
            }
        }

        // Get data
        var orgRect = rect;
        var xx = orgRect.X;
        var yy = orgRect.Y;

        // Offsets
        xx += 5;
        yy += 5;

        // Draw object
        var xx2 = MainIconBig.Width;
        // Text starts 15 pixels plus the icon width from the header's left edge. The two lines are
        // drawn 8 pixels above and 8 pixels below yy.
        g.DrawImage(MainIconBig, xx, yy);

        // Offsets
        xx += 10;
        yy += 10;

        // Draw the intro
        var line = "Manage your inventory";
        USpriteFont.DrawString(g, USpriteFont.FontArial10B, line, xx + xx2, yy - 8, Color.White);

        if (_trashCheckBox.Checked)
        {
            // Draw the intro
            line = "Select items to be trashed then press confirm";
            USpriteFont.DrawString(g, USpriteFont.FontArial10B, line, xx + xx2, yy + 8, Color.White);
        }
        else if (_dropCheckBox.Checked)
        {
            // Draw the intro
            line = "Select items to be dropped then press confirm";
            USpriteFont.DrawString(g, USpriteFont.FontArial10B, line, xx + xx2, yy + 8, Color.White);
        }
        else
        {
            // Draw the intro
            line = "Press help button to find out shortcuts etc";
            USpriteFont.DrawString(g, USpriteFont.FontArial10B, line, xx + xx2, yy + 8, Color.White);
        }
    }

    /// <summary>
    /// Body painting is the drawing pass, id 1, of Process.
    /// </summary>
    private void DrawBody(IWidgit sender, Graphics g, Rectangle rect)
    {
        Process(g, 1);
    }

    /// <summary>
    /// Draws the credits line vertically centred in the info strip. The top is half the strip
    /// height down, minus half the measured text height.
    /// </summary>
    private void DrawInfo(IWidgit sender, Graphics g, Rectangle rect)
    {
        var xx = rect.X;
        var yy = rect.Y;

        // Offsets
        yy += rect.Height / 2;

        // The measure call and the draw call take the same string, so the centring accounts for
        // any prefix codes.
        var str = "&6" + UGameConstants.CreditsName + " &a" + UGameConstants.CreditsSymbol +
                  UMathUtils.FormatNumber(Game.Player.Credits);
        var size = USpriteFont.MeasureStringC(USpriteFont.FontArial8B, str);
        yy -= size.Height / 2;
        USpriteFont.DrawStringC(g, USpriteFont.FontArial8B, str, xx + 3, yy);
    }

    #region GUI

    /// <summary>
    /// Acts only on key release, and only when the window is visible and focused. Escape closes the
    /// window. Digits start the numeric pass, which reads which digit is down from
    /// Keyboard.IsKeyDown rather than from keyArgs.
    /// </summary>
    public override void KeyUp(UKeyEventArgs keyArgs)
    {
        base.KeyUp(keyArgs);

        // Before we begin
        if (!Visible)
        {
            return;
        }

        if (!HasFocus)
        {
            return;
        }

        if (keyArgs.KeyCode == Keys.Escape)
        {
            Hide();
            return;
        }

        // Take/drop stack amount?
        switch (keyArgs.KeyCode)
        {
            case Keys.D0:
            case Keys.D1:
            case Keys.D2:
            case Keys.D3:
            case Keys.D4:
            case Keys.D5:
            case Keys.D6:
            case Keys.D7:
            case Keys.D8:
            case Keys.D9:
                PickupOrDropStack();
                break;
            case Keys.R:
            case Keys.U:
            {
                // Fetch the mouse state
                var mState = new UMouseState(UMouseState.CurrentMouseState, Wrapper);

                // Find the slot we're in
                UItemStack stack = null;

                // The lookup stops at the first rectangle that contains the mouse. If the mouse is
                // over an empty slot or over nothing, there is no match and the key does nothing.
                foreach (var pair in _cachedSlots.Content)
                {
                    if (pair.Key.Contains(mState.X, mState.Y))
                    {
                        stack = pair.Value.BaseStack;
                        break;
                    }
                }

                // Validate
                if (stack == null)
                {
                    return;
                }

                // Get valid
                switch (keyArgs.KeyCode)
                {
                    // R targets recipes that produce the stack and U targets recipes that use it.
                    // If the stack has no such recipe, the method returns without a sound or
                    // opening the browser.
                    case Keys.R:
                        if (!UCraftingManager.CraftingMan.IsCraftable(stack))
                        {
                            return;
                        }

                        Game.Client.WidgitRecipeBrowser.SetRecipeTarget(stack);
                        break;
                    case Keys.U:
                        if (!UCraftingManager.CraftingMan.IsUsedInCrafting(stack))
                        {
                            return;
                        }

                        Game.Client.WidgitRecipeBrowser.SetUsageTarget(stack);
                        break;
                }

                Game.Client.PlaySound(UGameSoundType.GuiSuccess);
                Game.Client.OpenWidgit(Game.Client.WidgitRecipeBrowser);
                break;
            }
        }
    }

    /// <summary>
    /// Mouse presses run the mouse pass, id 2, after the base handling and only when the window is
    /// visible and focused.
    /// </summary>
    public override void MousePress(UMouseState state)
    {
        base.MousePress(state);

        // Before we begin
        if (!Visible)
        {
            return;
        }

        if (!HasFocus)
        {
            return;
        }

        // Render/Process slots
        Process(null, 2);
    }

    /// <summary>
    /// Show and Hide both remove the tooltip, drop any shift drag without sending it and clear the
    /// trash/drop selection, so the window always opens and closes in a neutral mode.
    /// </summary>
    public override void Show()
    {
        KillFloaty();
        StopShiftDrag();
        ConfirmEnded();
        base.Show();
    }

    public override void Hide()
    {
        KillFloaty();
        StopShiftDrag();
        ConfirmEnded();
        base.Hide();
    }

    /// <summary>
    /// Rebuilds the window's layout. It resets the header tools, removes the widgits added by the
    /// previous container and restores the title, then sizes the window from the player's slot
    /// count plus the open container, if there is one. Without a player container it returns after
    /// the reset and leaves the size unchanged.
    /// </summary>
    public void Assign()
    {
        // Skip object
        if (IsHotBar)
        {
            _helpButton.Visible = false;
            _trashCheckBox.Visible = false;
            _dropCheckBox.Visible = false;
            return;
        }

        // The Drop box is shown only when the game allows dropping items.
        if (_madeControls)
        {
            // Show tools
            _helpButton.Visible = true;
            _trashCheckBox.Visible = true;

            _dropCheckBox.Visible = UGameConstants.CanDropItems;

            // Set flag
            _headerControlsDisabled = false;
        }

        // Remove all widgits
        foreach (var pair in _addedWidgits.Content)
        {
            Controls.DelWidgit(pair.Key);
        }

        // Restore title
        Title = _title;

        // Set data
        var xx = X;
        // X and Y are saved here and restored at the end, so resizing through InitWindow keeps the
        // window where it was.
        var yy = Y;

        // Get containers
        var container = Game.Player.Container;

        // Validate
        if (container == null)
        {
            // Wait for container assignment
            return;
        }

        // validate
        var container2 = Game.Player.OpenContainer;

        // Extra container stuff
        _extraContainerSpace = 0;

        // Open container as well?
        if (container2 != null)
        {
            // Rows are ceil(slots / MaxColumns), and a slot count of 0 or less counts as 1. For
            // example, 40 slots / 15 = 2.67, which gives 3 rows. The open block adds 48, plus the
            // container's SlotMaxY, one tile and the container's extra space.
            var rows = (int) Math.Ceiling((float) (container.SlotCount <= 0 ? 1 : container.SlotCount) / MaxColumns);
            var openHeight = 48;
            openHeight += container2.SlotMaxY;
            openHeight += TileSize;
            openHeight += container2.GuiGetExtraSpace();

            // With 3 rows and 32-pixel tiles, the third argument is 96 + 32 + 2 + openHeight.
            InitWindow(MaxColumns * TileSize + 2, 48, rows * TileSize + TileSize + 2 + openHeight, 20);

            // Get the rect
            var rect = RectBody;
            rect.X -= X;
            rect.Y -= Y;
            // The rectangle given to the container is relative to the window. Its height covers
            // the container's slot span plus two tiles.
            rect.Height = container2.SlotMaxY - container2.SlotMinY + TileSize * 2;

            // Get the name
            var name = container2.GuiTitleName();
            // The container's title replaces the default one unless it is null or empty.
            Title = string.IsNullOrEmpty(name) ? _title : name;

            // Get the widgits
            var widgits = container2.GuiGetWidgits(this, rect);

            // Add if needed
            if (widgits != null)
            {
                // Each widgit is added to Controls and also recorded, so that the next Assign can
                // remove it.
                foreach (var pair in widgits.Content)
                {
                    Controls.AddWidgit(pair.Key, pair.Value);
                    _addedWidgits.Add(pair.Key, pair.Value);
                }
            }

            // Check
            if (_madeControls)
            {
                // Hiding the tools also sets _headerControlsDisabled, so that ending a confirm
                // does not bring Help back.
                if (container2.GuiHideHeaderTools())
                {
                    _headerControlsDisabled = true;
                    _helpButton.Visible = false;
                    _trashCheckBox.Visible = false;
                    _dropCheckBox.Visible = false;
                }
            }
        }
        else
        {
            // Size accordingly
            // Forumula for max rows - rows * 32 = height
            // rows = height - 32
            var rows = (int) Math.Ceiling((float) (container.SlotCount <= 0 ? 1 : container.SlotCount) / MaxColumns);
            // Without an open container the height is rows*32 + 32 + 2 + 32. For example, 40 slots
            // give 3 rows and 96 + 66 = 162.
            InitWindow(MaxColumns * TileSize + 2, 48, rows * TileSize + TileSize + 2 + 32, 20);
        }

        // Offset
        X = xx;
        Y = yy;
    }

    /// <summary>
    /// Digit releases run the numeric pass, id 3.
    /// </summary>
    private void PickupOrDropStack()
    {
        // Render/Process slots
        Process(null, 3);
    }

    #endregion

    /// <summary>
    /// Maps an item class to its slot background. Any class without its own case gets the common
    /// background.
    /// </summary>
    public static Bitmap FindTex(UItemClass itemClass)
    {
        switch (itemClass)
        {
            case UItemClass.Common:
                return SlotCommonIcon;
            case UItemClass.Uncommon:
                return SlotUncommonIcon;
            case UItemClass.Essential:
                return SlotEssentialIcon;
            case UItemClass.Rare:
                return SlotRareIcon;
            case UItemClass.Legendary:
                return SlotLegendaryIcon;
            default:
                return SlotCommonIcon;
        }
    }

    /// <summary>
    /// Walks the containers in screen order for the pass given by processId. The cache is cleared
    /// first, so it only ever holds the current pass's slots. Nothing happens until both the player
    /// container and the hot bar exist.
    /// </summary>
    private void Process(Graphics g, int processId)
    {
        _cachedSlots.Clear();

        // Validate
        var container = Game.Player.Container;
        var container2 = Game.Player.ContainerHotBar;
        var userContainer = Game.Player.OpenContainer;

        // Validate
        if (container == null || container2 == null)
        {
            // Wait for container assignment
            return;
        }

        // In hot bar mode only the hot bar is processed. Its slots are placed with HotBarOffset,
        // so the 0,0 offsets are not used for placement.
        if (IsHotBar)
        {
            ProcessContainer(g, processId, container2, 0, 0);
            return;
        }

        // Get rects
        var rect = RectBody;

        // Offset
        var absX = rect.X;
        var absY = rect.Y;

        // Handle container more openly
        if (userContainer != null)
        {
            // Process your container first
            ProcessContainer(g, processId, userContainer, absX, absY);

            // Get the name size
            var cName = userContainer.GetName(Game);
            var size = USpriteFont.MeasureStringC(USpriteFont.FontArial8B, cName);

            // Offset
            var rect2 = userContainer.Bounds;
            // For example, bounds Y 0 and height 64 with a 12-pixel name move absY down by 0 + 64
            // + 32 + 12 + 2 = 110.
            absY += rect2.Y + rect2.Height + TileSize + size.Height + 2;

            // Extra offset
            absY += userContainer.GuiGetExtraSpace();

            // Process container contents next
            ProcessContainer(g, processId, container, absX, absY);

            // Get the name size
            cName = container.GetName(Game);
            size = USpriteFont.MeasureStringC(USpriteFont.FontArial8B, cName);

            // Offset
            rect2 = container.Bounds;
            absY += rect2.Y + rect2.Height + TileSize + size.Height + 2;

            // Process hotbar now
            ProcessContainer(g, processId, container2, absX, absY);

            // Finalize
            if (processId == 1)
            {
                // The container's own body drawing runs after all three blocks, so it is painted
                // on top of the slots.
                userContainer.GuiDrawBody(g, RectBody);
            }
        }
        else
        {
            // Process your container first
            ProcessContainer(g, processId, container, absX, absY);

            // Get the name size
            var cName = container.GetName(Game);
            var size = USpriteFont.MeasureStringC(USpriteFont.FontArial8B, cName);

            // Offset
            var rect2 = container.Bounds;
            // absY still equals rect.Y here, so this computes the same offset as the += form in
            // the branch above.
            absY = rect.Y + (rect2.Y + rect2.Height + TileSize) + size.Height + 2;

            // Process hotbar now
            ProcessContainer(g, processId, container2, absX, absY);
        }
    }

    /// <summary>
    /// Handles one container for one pass. The main loop does a slot's click, mouse or drawing
    /// work. On the drawing pass a second loop then draws stack amounts and drag previews on top of
    /// every icon, fills the slot cache and updates the tooltip.
    /// </summary>
    private void ProcessContainer(Graphics g, int processId, UContainer container, int offsetX, int offsetY)
    {
        var epoch = UDateTime.Epoch();
        var processing = processId == 1;
        var processMouse = processId == 2;
        var processClick = processId == 3;

        // Get input
        var mState = new UMouseState(UMouseState.CurrentMouseState, Wrapper);

        // Check for shift drag
        var heldStack = Game.Player.HeldStackWithoutOverride;

        // A shift drag starts only when the real held stack is stackable, has more than one item
        // and shift is down. The real stack is read without the preview override, so the override
        // cannot affect this test.
        if (!_draggingWithShift && heldStack != null && heldStack.IsStackable && heldStack.StackSize > 1)
        {
            if (mState.IsShiftPressed)
            {
                _draggingWithShift = true;
            }
        }

        // Get held item
        var heldItem = heldStack?.ItemObj;

        // Get player flag
        var isPlayerSlot = container == Game.Player.Container;
        // The checks compare references, so only the player's own container objects count as
        // player or hot bar.
        var isHotBarSlot = container == Game.Player.ContainerHotBar;

        // If we're player, this requires a bit of adjustment
        if ((isPlayerSlot || isHotBarSlot) && _extraContainerSpace > 0)
        {
            offsetY += _extraContainerSpace;
        }

        // Prepare string
        var str = string.Empty;
        // The label reads (You) for player and hot bar blocks and (Target) for any other
        // container. The label's measured height pushes the slots down.
        str = isPlayerSlot ? @"&c(You) " + container.GetName(Game) :
            isHotBarSlot ? @"&c(You) " + container.GetName(Game) : @"&6(Target) " + container.GetName(Game);

        // Get accessibility flag
        var accessible = container.CanInteractWith(Game.Player);

        // Get flags
        var multiDeleteMode = _trashCheckBox.Checked || _dropCheckBox.Checked;

        // Get size
        var strSize = USpriteFont.MeasureStringC(USpriteFont.FontArial8B, str);

        // Offset
        var xx = offsetX;
        var yy = offsetY;

        if (processing)
        {
            if (!IsHotBar)
            {
                // Draw name
                USpriteFont.DrawStringC(g, USpriteFont.FontArial8B, str, xx + 2, offsetY);
            }
        }

        // Offset
        yy += 2;

        // Create rem
        for (var i = 0; i < container.SlotCount; i++)
        {
            // Get our slot
            var slot = container.GuiHasSlotOverride(i)
                ? container.GuiGetSlotOverride(i)
                : container.GetSlot(i);
            // All click and drag handling below requires a slot that can take a stack from the
            // player.
            var canTake = slot is not null && slot.CanTakeStack(Game.Player);

            // Offset
            var slotStack = slot.GetStack();
            var slotItem = slotStack?.ItemObj;

            // A slot's position is the block offset, plus its display position, plus 2, plus the
            // label height. In hot bar mode only the display position plus HotBarOffset is used.
            var slotX = xx + slot.DisplayPosX;
            var slotY = yy + slot.DisplayPosY;

            // Extra offset
            slotY += strSize.Height;

            if (IsHotBar)
            {
                slotX = slot.DisplayPosX + HotBarOffset.X;
                slotY = slot.DisplayPosY + HotBarOffset.Y;
            }

            // Only the drawing pass records ContainerOffset, at the first slot of a non-player
            // container, just below its label.
            if (i == 0 && processId == 1 && !isPlayerSlot && !isHotBarSlot)
            {
                ContainerOffset = new Point(xx, yy + strSize.Height);
            }

            // Get internal id
            var iId = isPlayerSlot ? i + 1 :
                isHotBarSlot ? i + 5001 : -(i + 1);

            // Get dimensions
            var tileRect =
                new Rectangle(slotX, slotY, TileSize, TileSize);

            // Remove the shift key dragging slot ID stuff if there is no longer enough items for it, or it's impossible now
            if (_draggedSlots.Contains(iId))
            {
                if (slotStack != null || !accessible || !canTake)
                {
                    _draggedSlots.Remove(iId);
                }
            }

            if (!multiDeleteMode && _draggingWithShift)
            {
                if (accessible)
                {
                    if (canTake)
                    {
                        if (tileRect.Contains(mState.X, mState.Y))
                        {
                            if (mState.LeftButton == MouseButtonState.Pressed)
                            {
                                // Add slot to shift drag if valid
                                long amt;

                                // An empty slot is added only if every slot can still get at least
                                // one item: amt = held / (count + 1). For example, 5 held with 5
                                // slots listed gives 5 / 6 = 0, so a sixth slot is refused.
                                if (slotStack == null && !_draggedSlots.Contains(iId))
                                {
                                    amt = heldStack.StackSize / (_draggedSlots.Length + 1);

                                    if (amt > 0)
                                    {
                                        _draggedSlots.Add(iId);

                                        // Play sound to notify player
                                        Game.Client.PlaySound(UGameSoundType.InventoryDrag);
                                    }
                                }

                                // Can it be halved?
                                if (mState.IsControlPressed && mState.IsShiftPressed)
                                {
                                    // 1 in each slot
                                    amt = _draggedSlots.Length > 0 ? heldStack.StackSize - _draggedSlots.Length : heldStack.StackSize;

                                    if (amt < 0)
                                    {
                                        amt = 0;
                                    }

                                    Game.Player.HeldStackOverride = new UItemStack(
                                        heldStack.ItemId, amt, heldStack.Metadata);
                                }
                                else if (mState.IsShiftPressed)
                                {
                                    // Shift alone splits evenly and keeps the remainder in hand.
                                    // For example, 10 held over 3 slots gives 3 each and leaves 10
                                    // - 9 = 1 held.
                                    amt = _draggedSlots.Length > 0 ? heldStack.StackSize - heldStack.StackSize / _draggedSlots.Length * _draggedSlots.Length : heldStack.StackSize;

                                    if (amt < 0)
                                    {
                                        amt = 0;
                                    }

                                    Game.Player.HeldStackOverride = new UItemStack(
                                        heldStack.ItemId, amt, heldStack.Metadata);
                                }
                            }
                        }
                    }
                }
            }

            // On every pass a dragged slot is handled only here, so the click and mouse branches
            // skip it. The instance DrawSlot returns when g is null, so on non-drawing passes this
            // does nothing. Drawn previews show held / count without an amount.
            if (!multiDeleteMode && _draggedSlots.Contains(iId))
            {
                if (heldItem != null)
                {
                    var amt = heldStack.StackSize / _draggedSlots.Length;
                    var stack = new UItemStack(heldStack.ItemId, amt, heldStack.Metadata);
                    DrawSlot(
                        g, i, container, tileRect, Game.Player, heldItem, stack, slotX, slotY);
                }
            }
            else if (processClick)
            {
                if (!_draggingWithShift)
                {
                    if (accessible)
                    {
                        if (canTake && tileRect.Contains(mState.X, mState.Y) &&
                            ((slotStack != null && slotItem != null) || heldStack != null))
                        {
                            var performClick = false;
                            var id2 = iId;
                            var button = 0;
                            var mode = UContainer.FuncNone;

                            // Digit keys drop into a slot when the slot is empty. They also drop
                            // when a digit drop happened less than 2 seconds ago and a stack is
                            // held, so repeated presses keep adding to the same occupied slot
                            // instead of picking from it.
                            var allowSingleClick = slotStack is null || slotItem is null;

                            if (allowSingleClick is false && heldStack is not null)
                            {
                                if (epoch - _dropSecs < 2UL)
                                {
                                    allowSingleClick = true;
                                }
                            }

                            // Get slot positions from keyboard as well (1-9)
                            if (mState.IsControlPressed is false || heldStack is not null)
                            {
                                if (Keyboard.IsKeyDown(Key.D1))
                                {
                                    performClick = true;
                                    button = 1;
                                    mode = allowSingleClick is false && !mState.IsControlPressed ? UContainer.FuncPickupXOfStack : UContainer.FuncDropXOfStack;
                                }
                                else if (Keyboard.IsKeyDown(Key.D2))
                                {
                                    performClick = true;
                                    button = 2;
                                    mode = allowSingleClick is false && !mState.IsControlPressed ? UContainer.FuncPickupXOfStack : UContainer.FuncDropXOfStack;
                                }
                                else if (Keyboard.IsKeyDown(Key.D3))
                                {
                                    performClick = true;
                                    button = 3;
                                    mode = allowSingleClick is false && !mState.IsControlPressed ? UContainer.FuncPickupXOfStack : UContainer.FuncDropXOfStack;
                                }
                                else if (Keyboard.IsKeyDown(Key.D4))
                                {
                                    performClick = true;
                                    button = 4;
                                    mode = allowSingleClick is false && !mState.IsControlPressed ? UContainer.FuncPickupXOfStack : UContainer.FuncDropXOfStack;
                                }
                                else if (Keyboard.IsKeyDown(Key.D5))
                                {
                                    performClick = true;
                                    button = 5;
                                    mode = allowSingleClick is false && !mState.IsControlPressed ? UContainer.FuncPickupXOfStack : UContainer.FuncDropXOfStack;
                                }
                                else if (Keyboard.IsKeyDown(Key.D6))
                                {
                                    performClick = true;
                                    button = 6;
                                    mode = allowSingleClick is false && !mState.IsControlPressed ? UContainer.FuncPickupXOfStack : UContainer.FuncDropXOfStack;
                                }
                                else if (Keyboard.IsKeyDown(Key.D7))
                                {
                                    performClick = true;
                                    button = 7;
                                    mode = allowSingleClick is false && !mState.IsControlPressed ? UContainer.FuncPickupXOfStack : UContainer.FuncDropXOfStack;
                                }
                                else if (Keyboard.IsKeyDown(Key.D8))
                                {
                                    performClick = true;
                                    button = 8;
                                    mode = allowSingleClick is false && !mState.IsControlPressed ? UContainer.FuncPickupXOfStack : UContainer.FuncDropXOfStack;
                                }
                                else if (Keyboard.IsKeyDown(Key.D9))
                                {
                                    performClick = true;
                                    button = 9;
                                    mode = allowSingleClick is false && !mState.IsControlPressed ? UContainer.FuncPickupXOfStack : UContainer.FuncDropXOfStack;
                                }

                                // Validate shift key and etc is needed
                                if ((allowSingleClick || mState.IsControlPressed || slotStack.StackSize >= button) &&
                                    (!allowSingleClick && !mState.IsControlPressed || heldStack.StackSize >= button))
                                {
                                    // Drop single from held stack (Control button pressed)
                                    if (performClick)
                                    {
                                        if (allowSingleClick)
                                        {
                                            // Recording the drop time opens the two-second repeat
                                            // window used above.
                                            _dropSecs = UDateTime.Epoch();
                                        }

                                        Game.Client.SendPacket(
                                            UGameClientPackets.CreatePacketSlotClick(Game.Client, id2, button, mode));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (processMouse)
            {
                if (!_draggingWithShift)
                {
                    if (accessible)
                    {
                        // Click detection
                        if (canTake)
                        {
                            if (tileRect.Contains(mState.X, mState.Y) &&
                                ((slotStack != null && slotItem != null) || heldStack != null))
                            {
                                // In trash or drop mode a click only toggles the slot's selection.
                                // It does not pick anything up.
                                if (multiDeleteMode)
                                {
                                    if (_selectedSlots.Contains(iId))
                                    {
                                        _selectedSlots.Remove(iId);
                                    }
                                    else
                                    {
                                        _selectedSlots.Add(iId);
                                    }

                                    // Play sound
                                    Game.Client.PlaySound(UGameSoundType.GuiSuccess);
                                }
                                else
                                {
                                    var performClick = false;
                                    var id2 = iId;
                                    var button = 0;
                                    var mode = UContainer.FuncNone;

                                    // The left-click modifiers are checked in this order: Shift,
                                    // Control with a held stack, Alt, then Control with nothing
                                    // held. A plain left click or any right click is sent with
                                    // mode FuncNone.
                                    if (mState.LeftButton == MouseButtonState.Pressed)
                                    {
                                        performClick = true;
                                        button = UContainer.ArgLeftClick;

                                        if (mState.IsShiftPressed)
                                        {
                                            mode = UContainer.FuncShiftToTargetInventory;
                                        }
                                        else if (mState.IsControlPressed && heldStack != null)
                                        {
                                            mode = UContainer.FuncShiftHeldTypesToTargetInventory;
                                        }
                                        else if (mState.IsAltPressed)
                                        {
                                            mode = UContainer.FuncCreative;
                                        }
                                        else if (mState.IsControlPressed && heldStack == null)
                                        {
                                            // Use the item if possible
                                            mode = UContainer.FuncUseItem;
                                            // Using an item is also applied locally with the
                                            // container's own slot index i, while the packet below
                                            // carries the internal id.
                                            Game.Player.SlotClick(i, button, mode, container, true);
                                        }
                                    }
                                    else if (mState.RightButton == MouseButtonState.Pressed)
                                    {
                                        performClick = true;
                                        button = UContainer.ArgRightClick;
                                    }

                                    if (performClick)
                                    {
                                        Game.Client.SendPacket(
                                            UGameClientPackets.CreatePacketSlotClick(Game.Client, id2, button, mode));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Display the data
            else if (slotStack == null || slotItem == null)
            {
                if (processing)
                {
                    // Draw the stack icon
                    g.DrawImage(SlotEmptyIcon, slotX, slotY);

                    if (tileRect.Contains(mState.X, mState.Y))
                    {
                        _lastFullSlotChangeSoundIndex = -1;
                    }

                    if (tileRect.Contains(mState.X, mState.Y) && heldStack != null &&
                        (HasFocus || !UGameConstants.SlotHoverSoundRequiresFocus))
                    {
                        // Draw the hover icon
                        g.DrawImage(SlotHoverIcon, slotX, slotY);

                        if (_lastEmptySlotChangeSoundIndex != i)
                        {
                            _lastEmptySlotChangeSoundIndex = i;
                            Game.Client.PlaySound(UGameSoundType.InventorySlotHover);
                        }
                    }
                }
            }
            else if (processing)
            {
                // Occupied slots are drawn without their amount here, because the second loop
                // draws amounts after every icon is down.
                DrawSlot(
                    g, i, container, tileRect, Game.Player, slotItem, slotStack, slotX, slotY);
            }
        }

        // Amounts are drawn in a second loop so that they sit above every slot icon and overlay
        // drawn in the first loop.
        if (processing)
        {
            // Check extra drag
            for (var i = 0; i < container.SlotCount; i++)
            {
                // Get our slot
                var slot = container.GuiHasSlotOverride(i)
                    ? container.GuiGetSlotOverride(i)
                    : container.GetSlot(i);

                // Offset
                var slotX = xx + slot.DisplayPosX;
                var slotY = yy + slot.DisplayPosY;

                // Extra offset
                slotY += strSize.Height;

                if (IsHotBar)
                {
                    slotX = slot.DisplayPosX + HotBarOffset.X;
                    slotY = slot.DisplayPosY + HotBarOffset.Y;
                }

                // Get internal id
                var iId = isPlayerSlot ? i + 1 :
                    isHotBarSlot ? i + 5001 : -(i + 1);

                // Dragging check
                if (_draggedSlots.Contains(iId))
                {
                    if (heldStack != null)
                    {
                        // A dragged slot previews 1 item under Ctrl+Shift, or held / count under
                        // Shift alone.
                        if (mState.IsControlPressed && mState.IsShiftPressed)
                        {
                            DrawSlotAmount(g, Game, heldStack, 1, slotX, slotY);
                        }
                        else if (mState.IsShiftPressed)
                        {
                            var amt = heldStack.StackSize / _draggedSlots.Length;
                            DrawSlotAmount(g, Game, heldStack, amt, slotX, slotY);
                        }
                    }
                }
                else
                {
                    // Get dimensions
                    var tileRect =
                        new Rectangle(slotX, slotY, TileSize, TileSize);

                    // Get our slot
                    var slotStack =
                        slot.GetStack();

                    // Dragging
                    if (slotStack == null)
                    {
                        if (tileRect.Contains(mState.X, mState.Y))
                        {
                            // The tooltip is disposed but not set to null. CreateSlotFloaty treats
                            // a disposed tooltip as missing and builds a new one.
                            if (Floaty != null || FloatyHash != 0)
                            {
                                Floaty?.Dispose();
                                FloatyHash = 0;
                            }
                        }
                    }
                    else
                    {
                        // Draw the slot
                        DrawSlotAmount(g, Game, slotStack, slotX, slotY);
                        // Only occupied slots that are not being dragged over are cached, so R and
                        // U never match an empty slot.
                        _cachedSlots.Add(tileRect, slotStack);

                        // Get floaty
                        if (HasFocus || !UGameConstants.FloatyRequiresFocus)
                        {
                            if (tileRect.Contains(mState.X, mState.Y))
                            {
                                CreateSlotFloaty(Game, slotStack, this);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// While no drag is active, this clears the held-stack preview on every update. A drag ends
    /// when a mode box is checked, the window is hidden or unfocused, shift or the left button is
    /// released, or the held stack is gone or down to one item. The collected slots are sent first
    /// if there are any.
    /// </summary>
    private void StopShiftDragIfNeeded()
    {
        // Check for shift drag
        if (!_draggingWithShift)
        {
            Game.Player.HeldStackOverride = null;
            return;
        }

        // Get input
        var mState = new UMouseState(UMouseState.CurrentMouseState, Wrapper);
        var heldStack = Game.Player.HeldStackWithoutOverride;

        if (_trashCheckBox.Checked || _dropCheckBox.Checked || !Visible || !HasFocus || !mState.IsShiftPressed ||
            mState.LeftButton != MouseButtonState.Pressed || heldStack == null ||
            !heldStack.IsStackable || heldStack.StackSize <= 1)
        {
            if (_draggedSlots.Length > 0)
            {
                SendShiftDrag();
            }

            StopShiftDrag();
        }
    }

    /// <summary>
    /// The packet's flag is 1 when Control is down at release, which matches the one-per-slot
    /// preview, and 0 otherwise, which matches the even split.
    /// </summary>
    private void SendShiftDrag()
    {
        // Send the cached array and command
        var slots = _draggedSlots.TakeAll();
        var mState = new UMouseState(UMouseState.CurrentMouseState, Wrapper);
        var p = UGameClientPackets.CreatePacketShiftDrag(Game.Client, slots, mState.IsControlPressed ? 1 : 0);
        Game.Client.SendPacket(p);
    }

    /// <summary>
    /// Returns at once when no drag is active, so Show and Hide can call it freely. Slots collected
    /// so far are discarded and not sent.
    /// </summary>
    private void StopShiftDrag()
    {
        // Before we begin
        if (_draggingWithShift == false)
        {
            return;
        }

        _draggedSlots.Clear();
        _draggingWithShift = false;
        Game.Player.HeldStackOverride = null;
    }

    /// <summary>
    /// Draws one occupied slot and its overlays. Items can swap in a different stack for display.
    /// The overlays mark trash/drop selection and drag membership. Hovering an accessible slot adds
    /// the hover overlay and plays the change sound once per slot entered.
    /// </summary>
    private void DrawSlot(Graphics g, int slotIndex, UContainer container, Rectangle tileRect, IEntity entity,
        UItem item, UItemStack stack, int dx, int dy)
    {
        // Validate
        if (g == null)
        {
            return;
        }

        // Get player flag
        var isPlayerSlot = container == Game.Player.Container;
        var isHotBarSlot = container == Game.Player.ContainerHotBar;

        // Offset id
        var iId = isPlayerSlot
            ? slotIndex + 1
            : isHotBarSlot
                ? slotIndex + 5001
                : -(slotIndex + 1);

        // Check dynamic slot draw
        if (item.HasSlotDrawOverride(Game, entity, stack))
        {
            stack = item.GetSlotDrawOverride(Game, entity, stack);
        }

        // Get stuff
        var mState = new UMouseState(UMouseState.CurrentMouseState, Wrapper);

        // Draw the slot
        DrawSlot(g, Game, stack, dx, dy, UStackDrawFlags.DoNotShowAmount);

        if (_trashCheckBox.Checked || _dropCheckBox.Checked)
        {
            if (_selectedSlots.Contains(iId))
            {
                g.DrawImage(IconSelectedForDelete, dx, dy);
            }
        }

        if (_draggedSlots.Contains(iId))
        {
            g.DrawImage(SlotHoverIcon, dx, dy);
        }

        // Run mouse data
        if (!tileRect.Contains(mState.X, mState.Y))
        {
            return;
        }

        // Check if we can access it
        if (!container.CanInteractWith(Game.Player))
        {
            return;
        }

        g.DrawImage(SlotHoverIcon, dx, dy);

        // The sound plays once per slot. It stays silent until the mouse reaches another slot or
        // an empty slot resets the index.
        if (_lastFullSlotChangeSoundIndex == slotIndex)
        {
            return;
        }

        if (!HasFocus)
        {
            if (UGameConstants.SlotChangeSoundRequiresFocus)
            {
                return;
            }
        }

        _lastFullSlotChangeSoundIndex = slotIndex;
        Game.Client.PlaySound(UGameSoundType.InventorySlotChange);
    }

    /// <summary>
    /// Draws an item with no slot background, tinted white.
    /// </summary>
    public static void DrawItem(Graphics g, IGame game, UItemStack stack, int x, int y)
    {
        DrawItem(g, game, stack, x, y, Color.White);
    }

    public static void DrawItem(Graphics g, IGame game, UItemStack stack, int x, int y, Color color)
    {
        // Validate
        if (g == null)
        {
            return;
        }

        // Our draw area
        var texture = stack.GetTexture(game, game.Player, 0);

        // In case not set
        if (texture == null)
        {
            return;
        }

        // Centres the texture in the tile. For example, a 16-pixel texture at x 100 lands at 100 +
        // 16 - 8 = 108.
        var xx = x + TileSize / 2 - texture.Width / 2;
        var yy = y + TileSize / 2 - texture.Height / 2;

        // Draw it
        UItemUtils.DrawRenderedTexture(
            game, game.Player, stack, g, xx, yy, color);
    }

    public static void DrawSlot(Graphics g, IGame game, UItemStack stack, int x, int y)
    {
        var color = stack.GetItemColorForDisplay();
        DrawSlot(g, game, stack, x, y, color, UStackDrawFlags.None);
    }

    public static void DrawSlot(Graphics g, IGame game, UItemStack stack, int x, int y, Color color)
    {
        DrawSlot(g, game, stack, x, y, color, UStackDrawFlags.None);
    }

    public static void DrawSlot(Graphics g, IGame game, UItemStack stack, int x, int y, UStackDrawFlags flags)
    {
        var color = stack.GetItemColorForDisplay();
        DrawSlot(g, game, stack, x, y, color, flags);
    }

    /// <summary>
    /// Paints the layers in order: empty background, rarity background, the item scaled into an
    /// 18x18 box, a damage bar and the amount. The rarity background, item and damage bar are
    /// painted only when the stack has a texture.
    /// </summary>
    public static void DrawSlot(
        Graphics g, IGame game, UItemStack stack, int x, int y, Color color, UStackDrawFlags flags)
    {
        // Validate
        if (g == null)
        {
            return;
        }

        // Our draw area
        var texture = stack.GetTexture(game, game.Player, 0);

        // Draw background
        g.DrawImage(SlotEmptyIcon, x, y);

        // In case not set
        if (texture != null)
        {
            var tex = FindTex(stack.GetClass(game, game.Player));
            g.DrawImage(tex, x, y);

            // Offset
            var dx = x + TileSize / 2 - 9;
            // Centres the 18x18 box: x + 16 - 9 = x + 7 with 32-pixel tiles.
            var dy = y + TileSize / 2 - 9;

            // Draw it
            UItemUtils.DrawRenderedTexture(
                game, game.Player, stack, g, new Rectangle(dx, dy, 18, 18), color);

            // Do we show damage?
            if (stack.IsDamageable)
            {
                var dmg = stack.ItemDamage;

                // A wildcard damage value counts as undamaged. A display damage other than -1
                // replaces the real damage value.
                if (dmg == UGameConstants.ItemWildcardValue)
                {
                    dmg = 0;
                }

                var show = stack.GetItemDamageForDisplay();

                if (show != -1)
                {
                    dmg = show;
                }

                // The bar is 2 pixels wide at the item box's left edge. A full lime bar is covered
                // from the top by red in proportion to damage / max. For example, 25 of 100 gives
                // (int)(18 * 0.25) = 4 red pixels.
                var prg = (double) dmg / stack.MaxDamage;

                var b = UBrushFactory.Brushes.GetBrush(Color.Lime);
                var b2 = UBrushFactory.Brushes.GetBrush(Color.Red);

                g.FillRectangle(b, new Rectangle(dx, dy, 2, 18));
                g.FillRectangle(b2, new Rectangle(dx, dy, 2, (int) (18 * prg)));
            }
        }

        if (flags.HasFlag(UStackDrawFlags.DoNotShowAmount))
        {
            return;
        }

        DrawSlotAmount(g, game, stack, x, y);
    }

    public static void DrawSlotAmount(Graphics g, IGame game, UItemStack stack, int x, int y)
    {
        DrawSlotAmount(g, game, stack, stack.StackSize, x, y);
    }

    /// <summary>
    /// Right- and bottom-aligns the number inside the tile. For example, text 10 pixels wide starts
    /// at x + 32 - 10.
    /// </summary>
    public static void DrawSlotAmount(Graphics g, IGame game, UItemStack stack, long amount, int x, int y)
    {
        // Validate
        if (g == null)
        {
            return;
        }

        // Get the text
        var text = amount.ToString();
        var size = USpriteFont.MeasureString(USpriteFont.FontArial8B, text);

        // Draw item text
        var xx = x + TileSize - size.Width;
        var yy = y + TileSize - size.Height;
        USpriteFont.DrawString(g, USpriteFont.FontArial8B, text, xx, yy, Color.White);
    }

    /// <summary>
    /// Draws only the empty background and, unless the flags say otherwise, the stack's amount.
    /// </summary>
    public static void DrawEmptySlot(Graphics g, IGame game, UItemStack stack, int x, int y)
    {
        DrawEmptySlot(g, game, stack, x, y, UStackDrawFlags.None);
    }

    public static void DrawEmptySlot(
        Graphics g, IGame game, UItemStack stack, int x, int y, UStackDrawFlags flags)
    {
        // Validate
        if (g == null)
        {
            return;
        }

        // Draw background
        g.DrawImage(SlotEmptyIcon, x, y);

        if (flags.HasFlag(UStackDrawFlags.DoNotShowAmount))
        {
            return;
        }

        DrawSlotAmount(g, game, stack, x, y);
    }

    /// <summary>
    /// Epoch time of the last digit drop. ProcessContainer keeps drop repeats on while less than 2
    /// of these units have passed.
    /// </summary>
    private ulong _dropSecs;

    /// <summary>
    /// One tooltip shared by every inventory window. FloatyHash holds the hash of the stack it
    /// shows, and 0 means none.
    /// </summary>
    public static WToolTip Floaty;
    public static int FloatyHash;

    /// <summary>
    /// Keeps the current tooltip if it is alive, visible and already showing a stack with the same
    /// hash. A disposed or hidden tooltip is thrown away and rebuilt. A visible one showing another
    /// stack is refilled in place with a clone of the new stack.
    /// </summary>
    public static void CreateSlotFloaty(IGame game, UItemStack stack, IWidgit parent)
    {
        // Cache grabbing
        var hash = stack.GetHashCode();

        if (Floaty == null || Floaty.IsDisposed || !Floaty.Visible)
        {
            Floaty?.Dispose();
            Floaty = null;
            FloatyHash = 0;
        }
        else
        {
            if (hash == FloatyHash)
            {
                return;
            }
        }

        // Check valid
        if (stack.ItemObj == null)
        {
            return;
        }

        // Update cache
        FloatyHash = hash;

        // Create new tooltip
        if (Floaty == null)
        {
            Floaty?.Dispose();
            Floaty = new WToolTip();
            Floaty.Init(game, stack.Clone);

            // A new tooltip is only shown when the game setting for form windows is on.
            if (UGameConstants.GuiForms)
            {
                Floaty.Show();
            }
        }
        else
        {
            Floaty.Init(game, stack.Clone);
        }
    }

    /// <summary>
    /// FloatyHash is left as it is, but CreateSlotFloaty resets it whenever it finds no tooltip.
    /// </summary>
    public static void KillFloaty()
    {
        Floaty?.Dispose();
        Floaty = null;
    }

    /// <summary>
    /// If the help box is already open, it gets focus instead of a second box. The drop lines are
    /// included only when dropping is allowed.
    /// </summary>
    private void OnHelpButtonClicked(IWidgit sender, UMouseState e)
    {
        Game.Client.PlaySound(UGameSoundType.GuiSuccess);

        // Before we begin
        if (_helpMsgBox != null && _helpMsgBox.Visible)
        {
            _helpMsgBox.HasFocus = true;
            return;
        }

        // Data
        using var str = new UStringBuilder();
        str.AppendLine(@"This is all done with the mouse and is pretty simple to use");
        str.AppendLine(@" ");
        str.AppendLine(@"Left Click = Pickup a stack or place it back down");
        str.AppendLine(@"Right Click = Pickup half a stack or place 1 of a stack back down");

        // Scene 1
        str.AppendLine(@"Shift + Left Click = Move entire stack to target inventory");

        // Scene 2
        str.AppendLine(
            @"Control + Left Click (while holding item) = Move entire stack and similar stacks to target inventory");

        // Scene 3
        str.AppendLine(@"Hold Shift+Hold Left Click then drag = Evenly split stack across empty slots");

        // Scene 4
        str.AppendLine(@"Hold Shift+Control+Hold Left Click then drag = Split stack into singles across empty slots");

        // Scene 5
        str.AppendLine(@"Control + Left Click = Use/Activate an item");

        // Scenes 6 and 7
        str.AppendLine(@"1,2,3,4,5,6,7,8,9 keys = Pickup that many items from a stack (or drop that many to empty slot)");
        str.AppendLine(@"(You have 2 seconds to keep pressing it to add more or use the Control below)");
        str.AppendLine(
            @"Control + 1,2,3,4,5,6,7,8,9 keys = Drop that many items from picked up stack");

        // Scene 8
        str.AppendLine(@" ");
        if (UGameConstants.CanDropItems)
        {
            str.AppendLine(@"Drop = This means the item(s) will be dropped to the ground");
            str.AppendLine(@"(Note - You can pickup dropped item(s) later but so can others)");
        }

        // Scene 9
        str.AppendLine(@"Trash = This means the item(s) will be incinerated and lost forever");

        _helpMsgBox = new UWindowMsgBox(Game, "Pitbull Pro", "Inventory Help", str.ToString(),
            UMsgBoxIconType.Information,
            UMsgBoxButtonType.Ok, null);
        Game.Client.OpenWidgit(_helpMsgBox);
    }

    /// <summary>
    /// With nothing selected, it plays an error sound and leaves trash/drop mode. Otherwise it asks
    /// for confirmation, and the count in the question is the number of selected slots. An open
    /// confirm box gets focus instead of a second box.
    /// </summary>
    private void OnConfirmButtonClicked(IWidgit sender, UMouseState e)
    {
        // Validate count first
        var amount = _selectedSlots.Length;

        if (amount <= 0)
        {
            Game.Client.PlaySound(UGameSoundType.GuiError);
            ConfirmEnded();
            return;
        }

        Game.Client.PlaySound(UGameSoundType.GuiSuccess);

        // Before we begin
        if (_confirmMsgBox != null && _confirmMsgBox.Visible)
        {
            _confirmMsgBox.HasFocus = true;
            return;
        }

        // Data
        using var str = new UStringBuilder();
        str.AppendLinef(_trashCheckBox.Checked
            ? @"Are you sure you wish to trash '%d' item stack(s)?"
            : @"Are you sure you wish to drop '%d' item stack(s)?", amount);
        var title = _trashCheckBox.Checked
            ? "Trash " + amount + " Item(s)"
            : "Drop " + amount + " Item(s)";

        _confirmMsgBox = new UWindowMsgBox(Game, "Pitbull Pro", title, str.ToString(), UMsgBoxIconType.Question,
            UMsgBoxButtonType.YesNo, OnConfirmYesNo);
        Game.Client.OpenWidgit(_confirmMsgBox);
    }

    /// <summary>
    /// Yes sends every selected internal id in one packet, with the trash or drop function chosen
    /// by which box is checked. Any answer ends the mode and clears the selection.
    /// </summary>
    private bool OnConfirmYesNo(IWidgit widgit, string s, UMsgBoxResult result)
    {
        // Validate
        if (result == UMsgBoxResult.Yes)
        {
            var slots = _selectedSlots.TakeAll();

            if (_trashCheckBox.Checked)
            {
                Game.Client.SendPacket(UGameClientPackets.CreatePacketSlotsClick(Game.Client, slots, UContainer.ArgLeftClick, UContainer.FuncTrashSlotStack));
            }

            if (_dropCheckBox.Checked)
            {
                Game.Client.SendPacket(UGameClientPackets.CreatePacketSlotsClick(Game.Client, slots, UContainer.ArgLeftClick, UContainer.FuncDropSlotStack));
            }
        }

        ConfirmEnded();
        return true;
    }

    /// <summary>
    /// Clears the selection and unchecks both boxes through CheckedSilent rather than Checked,
    /// hides Confirm and shows Help again unless the open container hid the header tools.
    /// </summary>
    private void ConfirmEnded()
    {
        _selectedSlots.Clear();

        _dropCheckBox.CheckedSilent = false;
        _trashCheckBox.CheckedSilent = false;
        _confButton.Visible = false;

        if (!_headerControlsDisabled)
        {
            _helpButton.Visible = true;
        }
    }

    /// <summary>
    /// Trash and Drop exclude each other. Confirm shows while one is checked and Help shows while
    /// neither is. Unchecking ends the mode and drops any selection.
    /// </summary>
    private void OnCheckTrash(IWidgit sender, bool state)
    {
        _dropCheckBox.CheckedSilent = false;
        _confButton.Visible = state;
        _helpButton.Visible = !state;
        if (state == false)
        {
            ConfirmEnded();
        }
    }

    /// <summary>
    /// Mirrors OnCheckTrash with the roles of the two boxes swapped.
    /// </summary>
    private void OnCheckDrop(IWidgit sender, bool state)
    {
        _trashCheckBox.CheckedSilent = false;
        _confButton.Visible = state;
        _helpButton.Visible = !state;
        if (state == false)
        {
            ConfirmEnded();
        }
    }

    #endregion
}
