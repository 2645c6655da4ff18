/*
 * Shows crafting recipes for one item stack, one recipe per page. In "Recipe Browser" mode it
 * lists recipes that produce the target, and in "Usage Browser" mode recipes that consume it. The
 * setters load the recipe list from the crafting manager and reset the page. DrawBody resolves the
 * current recipe's ingredients, lays them into a 3×3 grid, records each tile's rectangle and stack
 * in _tilePallet and draws the output behind an arrow. MousePress and KeyUp hit-test against the
 * scroll rectangles and tiles saved by the last draw, so input acts on what was last drawn.
 * Clicking a tile, or pressing R or U over it, pushes the current target onto a history stack and
 * retargets; Backspace pops back.
 */
using Sputnik;
using Sputnik.LGenerics;
using Sputnik.LGraphics;
using Sputnik.LUtils;
using SputnikGame.LEnums;
using SputnikGame.LGraphics;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem;
using SputnikGame.LInventorySystem.LCrafting;
using SputnikGame.LInventorySystem.LEnums;
using SputnikGame.LWidgitSystem.LRenderItems;
using SputnikWin.LInput;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SputnikGame.LWidgitSystem.LWidgits {
    public sealed class UWindowRecipeBrowser : UWindow {
        static Bitmap _icon;

        /// <summary>
        /// TileColumns only sets the spacing of the right scroll button, which sits 32 × (7 + 1) =
        /// 256 pixels right of the left one. TileRows sets how many rows of empty background slots
        /// are drawn.
        /// </summary>
        const int TileSize = 32;
        const int TileColumns = 7;
        const int TileRows = 3;

        readonly USpriteFont _mapFont8B;
        readonly Bitmap _selectedTexture;
        readonly Bitmap _tilesScrollLeftTexture;
        readonly Bitmap _tilesScrollRightTexture;
        readonly Bitmap _tilesScrollLeftHoverTexture;
        readonly Bitmap _tilesScrollRightHoverTexture;

        /// <summary>
        /// Both scroll rectangles are recomputed on every DrawBody and read by MousePress for hit
        /// testing.
        /// </summary>
        Rectangle _scrollLeftRect;
        Rectangle _scrolRightRect;

        /// <summary>
        /// Zero-based index into _recipes, shown to the user as _recipePage + 1. DrawBody draws
        /// nothing when it is outside the array.
        /// </summary>
        int _recipePage;

        /// <summary>
        /// _resultStack holds the output of the most recently drawn recipe; the header shows it in
        /// usage mode.
        /// </summary>
        UItemStack _targetStack;
        UItemStack _resultStack;
        IRecipe[] _recipes;

        /// <summary>
        /// Rebuilt on every draw, mapping each filled tile's screen rectangle to its ingredient.
        /// Empty tiles map to null.
        /// </summary>
        readonly USafeDictionary<Rectangle, UItemStack> _tilePallet;
        /// <summary>
        /// Holds earlier targets for Backspace navigation. It can contain null, which the Backspace
        /// handler skips.
        /// </summary>
        readonly Stack<UItemStack> _targets;

        /// <summary>
        /// The window starts hidden and unfocused with an empty recipe list, so DrawBody returns
        /// immediately until a target is set.
        /// </summary>
        public UWindowRecipeBrowser(IGame game) : base(game, "Recipe Browser") {
            // The icon is static and loaded once for all instances; the other textures are loaded
            // per instance.
            if (_icon == null)
                _icon = UBitmapUtils.ByteArrayToBitmap(UResourceGrabber.GetResource("./LImages/Interface/Icon.png", false, false));

            _selectedTexture = UBitmapUtils.ByteArrayToBitmap(UResourceGrabber.GetResource("./LImages/Interface/ItemBrowser/Selected.png", false, false));
            _tilesScrollLeftTexture = UBitmapUtils.ByteArrayToBitmap(UResourceGrabber.GetResource("./LImages/Interface/ItemBrowser/ScrollLeft.png", false, false));
            _tilesScrollRightTexture = UBitmapUtils.ByteArrayToBitmap(UResourceGrabber.GetResource("./LImages/Interface/ItemBrowser/ScrollRight.png", false, false));
            _tilesScrollLeftHoverTexture = UBitmapUtils.ByteArrayToBitmap(UResourceGrabber.GetResource("./LImages/Interface/ItemBrowser/ScrollLeftHover.png", false, false));
            _tilesScrollRightHoverTexture = UBitmapUtils.ByteArrayToBitmap(UResourceGrabber.GetResource("./LImages/Interface/ItemBrowser/ScrollRightHover.png", false, false));

            _tilePallet = new USafeDictionary<Rectangle, UItemStack>();
            _targets = new Stack<UItemStack>();
            _recipePage = 1;
            _scrollLeftRect = new Rectangle();
            _scrolRightRect = new Rectangle();
            _targetStack = null;
            _resultStack = null;

            _mapFont8B = USpriteFont.FontArial8B;

            Visible = false;
            HasFocus = false;
            Icon = _icon;
            ColorHeader = Color.FromArgb(50, 50, 50);
            ColorBody = Color.FromArgb(50, 50, 50);
            _recipes = new IRecipe[] { };

            InitWindow(290, 36, 128, 0);

            OnDrawHeader += DrawHeader;
            OnDrawBody += DrawBody;
        }

        void DrawHeader(IWidgit sender, Graphics g, Rectangle rect) {
            int x = rect.X + 1;
            int y = rect.Y + 1;

            // In usage mode the header names the output of the recipe last drawn by DrawBody;
            // otherwise it names the target stack.
            var stack = Title == "Usage Browser" ? _resultStack : _targetStack;

            if (stack != null) {
                var stackName = stack.GetDisplayName(Game, Game.Player);

                Size titleNameSz = USpriteFont.MeasureStringC(USpriteFont.FontArial10B, stackName);

                // Centres the name inside the header rectangle, both horizontally and vertically.
                int titleNamePosY = y + rect.Height / 2 - titleNameSz.Height / 2;
                int titleNamePosX = x + rect.Width / 2 - titleNameSz.Width / 2;

                USpriteFont.DrawStringC(g, USpriteFont.FontArial10B, stackName, titleNamePosX, titleNamePosY, Color.White);
            }
        }

        /// <summary>
        /// Ingredients are resolved to concrete stacks before drawing, and the screen positions
        /// used by later input handling are saved along the way.
        /// </summary>
        void DrawBody(IWidgit sender, Graphics g, Rectangle rect) {
            if (_recipes.Length == 0)
                return;

            // Guards against an empty list or a page left at -1 or past the end by the scroll
            // handlers.
            if (_recipePage < 0 || _recipePage >= _recipes.Length)
                return;

            IRecipe currRecipe = _recipes[_recipePage];
            UItemStack[] items = null;
            // Defaults to a 3×3 layout. Shaped recipes override it with their own width and
            // height.
            int recW = 3;
            int recH = 3;
            string recTypeTxt = "";
            bool shapeless = false;

            // Each shaped slot is either null, a stack used as is, or a string treated as an
            // ore-dictionary name. An ore name resolves to its first registered stack, or null if
            // none is registered. Any other type leaves the array's default null.
            if (currRecipe is UShapedRecipe shapedRecipe) {
                recW = shapedRecipe.RecipeWidth;
                recH = shapedRecipe.RecipeHeight;
                items = new UItemStack[shapedRecipe.RecipeItems.Length];

                for (int i = 0; i < shapedRecipe.RecipeItems.Length; i++) {
                    object item = shapedRecipe.RecipeItems[i];
                    if (item == null) {
                        items[i] = null;
                    }
                    else {
                        if (item is UItemStack stack) {
                            items[i] = stack;
                        }
                        else {
                            if (item is string ore) {
                                USafeList<UItemStack> stacks = UCraftingManager.OreDict.GetOres(ore);

                                if (stacks.Count <= 0) {
                                    items[i] = null;
                                }
                                else {
                                    items[i] = stacks.Get(0);
                                }
                            }
                        }
                    }
                }

                recTypeTxt = "< Shaped Recipe >";
            }

            // Shapeless recipes always use the 3×3 layout and keep their items in list order. The
            // shapeless flag later selects that running order instead of shaped indexing.
            if (currRecipe is UShapelessRecipe shapelessRecipe) {
                recW = 3;
                recH = 3;
                items = new UItemStack[shapelessRecipe.RecipeItems.Count];
                shapeless = true;

                for (int i = 0; i < shapelessRecipe.RecipeItems.Count; i++) {
                    object item = shapelessRecipe.RecipeItems[i];
                    if (item == null) {
                        items[i] = null;
                    }
                    else {
                        if (item is UItemStack stack) {
                            items[i] = stack;
                        }
                        else {
                            if (item is string ore) {
                                USafeList<UItemStack> stacks = UCraftingManager.OreDict.GetOres(ore);

                                if (stacks.Count <= 0) {
                                    items[i] = null;
                                }
                                else {
                                    items[i] = stacks.Get(0);
                                }
                            }
                        }
                    }
                }

                recTypeTxt = "< Shapeless Recipe >";
            }

            // Occurs when the recipe is neither shaped nor shapeless. Nothing is drawn in that
            // case, and _resultStack keeps its previous value.
            if (items == null)
                return;

            int recLength = items.Length;

            // The mouse position is read on every frame, so hover textures and tooltips follow the
            // cursor without any input event.
            var mouseState = new UMouseState(UMouseState.CurrentMouseState, Wrapper);

            int posX = rect.X;
            int posY = rect.Y + 16;

            int _posX = posX;
            int _posY = posY;

            // The left button sits at the body's top-left, 16 pixels below the page caption.
            _scrollLeftRect = new Rectangle(_posX, _posY, TileSize, TileSize);

            Bitmap scrollLeftTexture = _scrollLeftRect.Contains(mouseState.X, mouseState.Y) ? _tilesScrollLeftHoverTexture : _tilesScrollLeftTexture;

            g.DrawImage(scrollLeftTexture, _posX, _posY);

            _posX += TileSize * (TileColumns + 1);

            _scrolRightRect = new Rectangle(_posX, _posY, TileSize, TileSize);

            Bitmap tileScrollRightTexture = _scrolRightRect.Contains(mouseState.X, mouseState.Y) ? _tilesScrollRightHoverTexture : _tilesScrollRightTexture;

            g.DrawImage(tileScrollRightTexture, _posX, _posY);

            // The caption is centred at the top of the body, and the recipe type text is centred
            // at the bottom.
            string recipePageStr = "Page '" + (_recipePage + 1) + "' of '" + _recipes.Length + "'";
            Size recipePageSz = USpriteFont.MeasureString(_mapFont8B, recipePageStr);
            USpriteFont.DrawString(g, _mapFont8B, recipePageStr, rect.X + (rect.Width / 2) - (recipePageSz.Width / 2), rect.Y, Color.White);

            Size recipeTypeStrSz = USpriteFont.MeasureString(_mapFont8B, recTypeTxt);
            USpriteFont.DrawString(g, _mapFont8B, recTypeTxt, rect.X + (rect.Width / 2) - (recipeTypeStrSz.Width / 2), rect.Y + rect.Height - recipeTypeStrSz.Height, Color.White);

            // Draws a fixed 3×3 grid of empty slots beneath the ingredients. With a 32-pixel left
            // button, px = 32 + 2 + posX + 64 + x × 32, so the three columns start at posX + 98,
            // 130 and 162.
            for (int y = 0; y < TileRows; y++) {
                for (int x = 0; x < 3; x++) {
                    int px = _scrollLeftRect.Width + 2 + posX + x * TileSize;
                    px += TileSize * 2;
                    int py = posY + y * TileSize;

                    Rectangle tileRect = new Rectangle(px, py, TileSize, TileSize);
                    var tmp = new UItemStack();
                    UWindowInventory.DrawEmptySlot(g, Game, tmp, tileRect.X, tileRect.Y, UStackDrawFlags.DoNotShowAmount);
                }
            }

            // Cleared before refilling so that rectangles from the previous page cannot be hit by
            // clicks.
            _tilePallet.Clear();

            {
                // `i` counts placed tiles. Both loops stop once it reaches the item count, so a
                // short list leaves the remaining background slots empty.
                int i = 0;
                // The outer loop walks columns (against recW) and the inner walks rows (against
                // recH).
                for (int column = 0; column < recW && i < recLength; column++) {
                    for (int row = 0; row < recH && i < recLength; row++, i++) {
                        int px = _scrollLeftRect.Width + 2 + posX + column * TileSize;
                        px += TileSize * 2;
                        int py = posY + row * TileSize;

                        Rectangle tileRect = new Rectangle(px, py, TileSize, TileSize);

                        if (column >= 0 && row >= 0 && column < recW && row < recH) {
                            // Shaped items are stored row by row: column and row map to column +
                            // row * recW, so in a 2-wide recipe column 1, row 2 is index 5.
                            // Shapeless items keep their running order.
                            int index = shapeless ? i : column + row * recW;
                            UItemStack stack = items[index];
                            // Null ingredients are recorded as well; the click handler skips them,
                            // and the R/U handler ignores them.
                            _tilePallet.Add(tileRect, stack);

                            if (stack == null) {
                                var tmp = new UItemStack();
                                UWindowInventory.DrawEmptySlot(g, Game, tmp, tileRect.X, tileRect.Y, UStackDrawFlags.DoNotShowAmount);
                            }
                            else {
                                UWindowInventory.DrawSlot(g, Game, stack, tileRect.X, tileRect.Y, UStackDrawFlags.DoNotShowAmount);

                                // Hover highlight and tooltip appear only when the window has
                                // focus or the game constant allows them without focus.
                                if (HasFocus || !UGameConstants.FloatyRequiresFocus) {
                                    if (tileRect.Contains(mouseState.X, mouseState.Y)) {
                                        g.DrawImage(_selectedTexture, tileRect.X, tileRect.Y);
                                        UWindowInventory.CreateSlotFloaty(Game, stack, this);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Stored in a field so the header can show it in usage mode.
            _resultStack = _recipes[_recipePage].GetRecipeOutput();

            if (_resultStack != null) {
                // The output slot sits at posX + 34 + 128 + 64 = posX + 226 on the middle row. The
                // arrow goes one tile to the left at posX + 194, right after the grid's last
                // column.
                int px = _scrollLeftRect.Width + 2 + posX + 128;
                px += TileSize * 2;
                int py = posY + TileSize;

                Rectangle tileRect = new Rectangle(px, py, TileSize, TileSize);
                UWindowInventory.DrawSlot(g, Game, _resultStack, px, py);
                // Uses the overload without progress, so only the inactive arrow is drawn.
                UProgressArrow.Draw(g, px - TileSize, py);

                if (HasFocus || !UGameConstants.FloatyRequiresFocus) {
                    if (tileRect.Contains(mouseState.X, mouseState.Y)) {
                        g.DrawImage(_selectedTexture, tileRect.X, tileRect.Y);
                        UWindowInventory.CreateSlotFloaty(Game, _resultStack, this);
                    }
                }
            }
        }

        /// <summary>
        /// Input is ignored while the window is hidden or unfocused, and while the player is
        /// holding a stack.
        /// </summary>
        public override void MousePress(UMouseState state) {
            base.MousePress(state);

            if (!Visible || !HasFocus) {
                return;
            }

            if (Game.Player.HeldStack != null) {
                return;
            }

            // Step sizes are 100 with Ctrl+Shift, 10 with Shift, 25 with Ctrl and 1 otherwise.
            if (state.LeftButton == System.Windows.Input.MouseButtonState.Pressed & _scrollLeftRect.Contains(state.X, state.Y)) {

                if (state.IsControlPressed && state.IsShiftPressed) {
                    _recipePage -= 100;
                }
                else if (state.IsShiftPressed) {
                    _recipePage -= 10;
                }
                else if (state.IsControlPressed) {
                    _recipePage -= 25;
                }
                else {
                    _recipePage--;
                }

                // Clamps at the first page and plays the sound only when no clamping happened. For
                // example, page 5 with Shift becomes -5, is clamped to 0 and stays silent.
                if (_recipePage < 0) {
                    _recipePage = 0;
                }
                else {
                    Game.Client.PlaySound(UGameSoundType.GuiSuccess);
                }

                // Dropping the tiles prevents a click from acting on the previous page's
                // ingredients before the next draw rebuilds them.
                _tilePallet.Clear();

                return;
            }

            if (state.LeftButton == System.Windows.Input.MouseButtonState.Pressed & _scrolRightRect.Contains(state.X, state.Y)) {

                if (state.IsControlPressed && state.IsShiftPressed) {
                    _recipePage += 100;
                }
                else if (state.IsShiftPressed) {
                    _recipePage += 10;
                }
                else if (state.IsControlPressed) {
                    _recipePage += 25;
                }
                else {
                    _recipePage++;
                }

                // Clamps to the last page. With an empty recipe list this yields -1, which
                // DrawBody's range check skips.
                if (_recipePage >= _recipes.Length) {
                    _recipePage = _recipes.Length - 1;
                }
                else {
                    Game.Client.PlaySound(UGameSoundType.GuiSuccess);
                }

                _tilePallet.Clear();

                return;
            }

            // Either mouse button on a filled tile retargets the browser to that ingredient's base
            // stack. An ingredient that cannot be crafted ends handling for the whole click.
            if (state.LeftButton == System.Windows.Input.MouseButtonState.Pressed || state.RightButton == System.Windows.Input.MouseButtonState.Pressed) {
                foreach (var kvp in _tilePallet.Content) {
                    if (kvp.Key.Contains(state.X, state.Y)) {
                        if (kvp.Value == null)
                            continue;

                        var stack = kvp.Value.BaseStack;

                        if (!UCraftingManager.CraftingMan.IsCraftable(stack))
                            return;

                        Game.Client.PlaySound(UGameSoundType.GuiSuccess);
                        // The current target is pushed first so Backspace can return to it.
                        _targets.Push(_targetStack);
                        Game.Client.WidgitRecipeBrowser.InternalSetRecipeTarget(stack);
                    }
                }
            }
        }

        /// <summary>
        /// Escape hides the window; Backspace returns to the previous target. Both require the
        /// window to be visible and focused.
        /// </summary>
        public override void KeyUp(UKeyEventArgs keyArgs) {
            base.KeyUp(keyArgs);

            if (!Visible || !HasFocus) {
                return;
            }

            if (keyArgs.KeyCode == Keys.Escape) {
                Hide();
                return;
            }

            if (keyArgs.KeyCode == Keys.Back) {
                if (_targets.Count <= 0) {
                    return;
                }

                // A popped target is always reopened in recipe mode, whichever mode it was pushed
                // from.
                var stack = _targets.Pop();
                if (stack == null)
                    return;

                if (!UCraftingManager.CraftingMan.IsCraftable(stack))
                    return;

                Game.Client.PlaySound(UGameSoundType.GuiSuccess);
                Game.Client.WidgitRecipeBrowser.InternalSetRecipeTarget(stack);
            }

            // R and U act on the tile under the current mouse position as recorded by the last
            // draw. The stack's size is set to 1 before it is used as the new target.
            if (keyArgs.KeyCode == Keys.R || keyArgs.KeyCode == Keys.U) {
                var mouseState = new UMouseState(UMouseState.CurrentMouseState, Wrapper);
                UItemStack stack = null;

                foreach (var kvp in _tilePallet.Content) {
                    if (kvp.Key.Contains(mouseState.X, mouseState.Y) && kvp.Value != null) {
                        stack = kvp.Value.BaseStack;
                        stack.StackSize = 1;
                        break;
                    }
                }

                if (stack == null) {
                    return;
                }

                // R opens recipes that produce the stack and U opens recipes that use it. Each
                // acts only if the crafting manager reports a match, and each pushes the current
                // target for Backspace.
                switch (keyArgs.KeyCode) {
                    case Keys.R:
                        if (!UCraftingManager.CraftingMan.IsCraftable(stack))
                            return;

                        Game.Client.PlaySound(UGameSoundType.GuiSuccess);
                        _targets.Push(_targetStack);
                        Game.Client.WidgitRecipeBrowser.InternalSetRecipeTarget(stack);
                        return;
                    case Keys.U:
                        if (!UCraftingManager.CraftingMan.IsUsedInCrafting(stack))
                            return;

                        Game.Client.PlaySound(UGameSoundType.GuiSuccess);
                        _targets.Push(_targetStack);
                        Game.Client.WidgitRecipeBrowser.InternalSetUsageTarget(stack);
                        return;
                }
            }
        }

        /// <summary>
        /// The public entry point clears the history, so Backspace cannot go back past this target.
        /// The internal variant keeps the history for in-window navigation.
        /// </summary>
        public void SetRecipeTarget(UItemStack stack) {
            _targets.Clear();
            InternalSetRecipeTarget(stack);
            Title = "Recipe Browser";
        }

        /// <summary>
        /// Replaces the recipe list with those that craft the stack and resets to the first page.
        /// </summary>
        void InternalSetRecipeTarget(UItemStack stack) {
            _targetStack = stack;
            _recipes = UCraftingManager.CraftingMan.GetAllCraftable(stack);
            _recipePage = 0;
            Title = "Recipe Browser";
        }

        /// <summary>
        /// Like SetRecipeTarget, but lists the recipes that consume the stack and switches the
        /// header to usage mode.
        /// </summary>
        public void SetUsageTarget(UItemStack stack) {
            _targets.Clear();
            InternalSetUsageTarget(stack);
            Title = "Usage Browser";
        }

        /// <summary>
        /// Replaces the recipe list with those using the stack and resets to the first page.
        /// </summary>
        void InternalSetUsageTarget(UItemStack stack) {
            _targetStack = stack;
            _recipes = UCraftingManager.CraftingMan.GetAllUsedInCrafting(stack);
            _recipePage = 0;
            Title = "Usage Browser";
        }
    }
}
