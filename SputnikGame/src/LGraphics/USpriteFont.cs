using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using SputnikWin.LApplication;

namespace SputnikGame.LGraphics
{
    /// <summary>
    /// A font for the widgets' text, drawn with System.Drawing at pixel positions. The plain
    /// methods draw text in one colour; the methods ending in C read the chat colour codes
    /// (&amp;0 to &amp;f, see UChatColor) in the text, switch colour at each and leave the codes
    /// out of what is drawn and measured.
    /// </summary>
    public sealed class USpriteFont
    {
        #region - - - - - Static - - - - -

        public static readonly USpriteFont FontArial10B;
        public static readonly USpriteFont FontArial8B;

        /// <summary>
        /// Measuring needs a Graphics; one over a 1x1 bitmap is shared, guarded by the lock.
        /// </summary>
        private static readonly object   _measureLock = new object();
        private static readonly Bitmap   _measureBitmap;
        private static readonly Graphics _measureGraphics;

        static USpriteFont()
        {
            // Widget windows construct their fonts before any of their mouse code runs, so this is
            // where the PresentationCore stand-in gets registered (see UWpfFallback).
            UWpfFallback.Register();

            _measureBitmap   = new Bitmap(1, 1);
            _measureGraphics = Graphics.FromImage(_measureBitmap);
            _measureGraphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

            FontArial10B = new USpriteFont("Arial", 10f, FontStyle.Bold);
            FontArial8B  = new USpriteFont("Arial", 8f, FontStyle.Bold);
        }

        #endregion

        #region - - - - - Data - - - - -

        private readonly Font         _font;
        private readonly StringFormat _format;
        /// <summary>
        /// The height of one line in whole pixels.
        /// </summary>
        private readonly int          _lineHeight;

        #endregion

        #region - - - - - Constructors - - - - -

        private USpriteFont(string family, float points, FontStyle style)
        {
            // Point sizes like a screen at 96 dpi would give them, whatever the display reports.
            _font = new Font(family, points * 96f / 72f, style, GraphicsUnit.Pixel);

            // Typographic layout draws at the exact origin without GDI+'s padding; trailing spaces
            // count, so a caret placed after "ab " sits after the space.
            _format = (StringFormat)StringFormat.GenericTypographic.Clone();
            _format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;

            _lineHeight = (int)Math.Ceiling(_font.GetHeight(96f));
        }

        #endregion

        #region - - - - - Measuring - - - - -

        /// <summary>
        /// The size of one line of text in pixels; null or empty text measures 0 x 0.
        /// </summary>
        public static Size MeasureString(USpriteFont font, string text)
        {
            if (string.IsNullOrEmpty(text))
            { return Size.Empty; }

            return new Size(font.TextWidth(text), font._lineHeight);
        }

        /// <summary>
        /// The size of lines stacked top to bottom: the widest line by the sum of the heights. An
        /// empty line still takes a line's height.
        /// </summary>
        public static Size MeasureString(USpriteFont font, string[] lines)
        {
            if (lines == null || lines.Length == 0)
            { return Size.Empty; }

            int width = 0;

            foreach (string line in lines)
            { width = Math.Max(width, MeasureString(font, line).Width); }

            return new Size(width, font._lineHeight * lines.Length);
        }

        /// <summary>
        /// MeasureString of the text with its colour codes taken out.
        /// </summary>
        public static Size MeasureStringC(USpriteFont font, string text)
        { return MeasureString(font, StripCodes(text)); }

        public static Size MeasureStringC(USpriteFont font, string[] lines)
        {
            if (lines == null)
            { return Size.Empty; }

            string[] plain = new string[lines.Length];

            for (int i = 0; i < lines.Length; i++)
            { plain[i] = StripCodes(lines[i]); }

            return MeasureString(font, plain);
        }

        #endregion

        #region - - - - - Drawing - - - - -

        /// <summary>
        /// Draws one line with its top left corner at (x, y).
        /// </summary>
        public static void DrawString(Graphics g, USpriteFont font, string text, int x, int y, Color color)
        {
            if (g == null || string.IsNullOrEmpty(text))
            { return; }

            using (SolidBrush brush = new SolidBrush(color))
            { font.Draw(g, text, x, y, brush); }
        }

        /// <summary>
        /// Draws lines one under the other from (x, y), one line height apart.
        /// </summary>
        public static void DrawString(Graphics g, USpriteFont font, string[] lines, int x, int y, Color color)
        {
            if (g == null || lines == null)
            { return; }

            foreach (string line in lines)
            {
                DrawString(g, font, line, x, y, color);
                y += font._lineHeight;
            }
        }

        /// <summary>
        /// Draws one line reading its colour codes, starting in the given colour (white unless
        /// said otherwise): "&amp;6Gold &amp;aLime" draws "Gold " in gold and "Lime" in lime.
        /// </summary>
        public static void DrawStringC(Graphics g, USpriteFont font, string text, int x, int y)
        { DrawStringC(g, font, text, x, y, Color.White); }

        public static void DrawStringC(Graphics g, USpriteFont font, string text, int x, int y, Color color)
        {
            if (g == null || string.IsNullOrEmpty(text))
            { return; }

            foreach ((string part, Color partColor) in SplitCodes(text, color))
            {
                DrawString(g, font, part, x, y, partColor);
                x += font.TextWidth(part);
            }
        }

        /// <summary>
        /// Draws lines reading their colour codes; each line starts again in white.
        /// </summary>
        public static void DrawStringC(Graphics g, USpriteFont font, string[] lines, int x, int y)
        {
            if (g == null || lines == null)
            { return; }

            foreach (string line in lines)
            {
                DrawStringC(g, font, line, x, y, Color.White);
                y += font._lineHeight;
            }
        }

        #endregion

        #region - - - - - Helpers - - - - -

        private int TextWidth(string text)
        {
            if (string.IsNullOrEmpty(text))
            { return 0; }

            lock (_measureLock)
            { return (int)Math.Ceiling(_measureGraphics.MeasureString(text, _font, PointF.Empty, _format).Width); }
        }

        private void Draw(Graphics g, string text, int x, int y, Brush brush)
        {
            TextRenderingHint hint = g.TextRenderingHint;
            g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
            g.DrawString(text, _font, brush, x, y, _format);
            g.TextRenderingHint = hint;
        }

        /// <summary>
        /// The index in UChatColor.ColorCodes of the code starting at text[index], or -1. Codes
        /// are '&amp;' and a lowercase hex digit.
        /// </summary>
        private static int CodeAt(string text, int index)
        {
            if (index + 1 >= text.Length || text[index] != '&')
            { return -1; }

            for (int i = 0; i < UChatColor.ColorCodes.Length; i++)
            {
                if (UChatColor.ColorCodes[i][1] == text[index + 1])
                { return i; }
            }

            return -1;
        }

        private static string StripCodes(string text)
        {
            if (string.IsNullOrEmpty(text))
            { return text; }

            char[] result = new char[text.Length];
            int    length = 0;

            for (int i = 0; i < text.Length; i++)
            {
                if (CodeAt(text, i) != -1)
                {
                    i++;
                    continue;
                }

                result[length++] = text[i];
            }

            return new string(result, 0, length);
        }

        /// <summary>
        /// Cuts the text at its colour codes into runs of plain text, each with its colour.
        /// </summary>
        private static List<(string, Color)> SplitCodes(string text, Color color)
        {
            List<(string, Color)> parts = new List<(string, Color)>();
            int start = 0;

            for (int i = 0; i < text.Length; i++)
            {
                int code = CodeAt(text, i);

                if (code == -1)
                { continue; }

                if (i > start)
                { parts.Add((text.Substring(start, i - start), color)); }

                color = UChatColor.Colors[code];
                start = i + 2;
                i++;
            }

            if (start < text.Length)
            { parts.Add((text.Substring(start), color)); }

            return parts;
        }

        #endregion
    }
}
