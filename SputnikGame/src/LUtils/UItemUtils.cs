using System;
using System.Drawing;
using System.Drawing.Imaging;
using Sputnik.LGenerics;
using SputnikGame.LInterfaces;
using SputnikGame.LInventorySystem;

namespace SputnikGame.LUtils;

public static class UItemUtils
{
    /// <summary>
    /// Tag key of the identity a stack can be given, so that one particular stack (a transmutation
    /// tablet, say) can be recognised again after it has been moved or copied.
    /// </summary>
    private const string GuidKey = "@Guid";

    public static bool HasGuid(UItemStack stack)
    {
        return stack?.Tag != null && stack.Tag.GetStackTagNbt().HasKey(GuidKey);
    }

    /// <summary>
    /// The stack's identity as text, or null when it has none.
    /// </summary>
    public static string GetGuid(UItemStack stack)
    {
        return HasGuid(stack) ? stack.Tag.GetStackTagNbt().GetString(GuidKey) : null;
    }

    /// <summary>
    /// Gives the stack a new identity, replacing any earlier one, and returns it.
    /// </summary>
    public static string CreateGuid(UItemStack stack)
    {
        string guid = Guid.NewGuid().ToString("N");
        stack.TagForced.GetStackTagNbt().SetString(GuidKey, guid);
        return guid;
    }

    /// <summary>
    /// One line per kind of stack, "count x name", in the order the kinds first appear; null
    /// entries are skipped. Equal stacks (same item, metadata and tag) are added up, so nine cells
    /// of one stick each give "9 x Stick"; with separate set every stack keeps its own line.
    /// </summary>
    public static string[] StacksToReportString(IGame game, IEntity entity, UItemStack[] stacks, bool separate)
    {
        USafeList<UItemStack> kinds = new USafeList<UItemStack>();
        if (stacks != null)
        {
            foreach (UItemStack stack in stacks)
            {
                if (stack == null)
                    continue;

                UItemStack same = separate
                    ? null
                    : kinds.FirstOrDefault(c => c.IsItemEqual(stack) && UItemStack.IsItemStackTagsEqual(c, stack));
                if (same != null)
                    same.StackSize += stack.StackSize;
                else
                    kinds.Add(stack.Clone);
            }
        }

        string[] lines = new string[kinds.Count];
        for (int i = 0; i < lines.Length; i++)
        {
            UItemStack kind = kinds[i];
            lines[i] = kind.StackSize + " x " + kind.GetDisplayName(game, entity);
        }
        return lines;
    }

    /// <summary>
    /// Draws the stack's icon scaled into the area and tinted by color (white leaves it as it is).
    /// An item that draws another stack in its place (a plan showing its result) draws that
    /// stack's icon; an item with several render passes draws them over each other in order.
    /// </summary>
    public static void DrawRenderedTexture(IGame game, IEntity entity, UItemStack stack, Graphics g, Rectangle area, Color color)
    {
        if (g == null || stack == null)
            return;

        UItemStack shown = ResolveShownStack(game, entity, stack);
        int passes = shown.RequiresMultipleRenderPasses() ? 2 : 1;
        using (ImageAttributes attributes = CreateTint(color))
        {
            for (int pass = 0; pass < passes; pass++)
            {
                Bitmap texture = shown.GetTexture(game, entity, pass);
                if (texture == null)
                    continue;

                g.DrawImage(texture, area, 0, 0, texture.Width, texture.Height, GraphicsUnit.Pixel, attributes);
            }
        }
    }

    /// <summary>
    /// As above, at the icon's own size with its top left corner at (x, y).
    /// </summary>
    public static void DrawRenderedTexture(IGame game, IEntity entity, UItemStack stack, Graphics g, int x, int y, Color color)
    {
        if (g == null || stack == null)
            return;

        Bitmap texture = ResolveShownStack(game, entity, stack).GetTexture(game, entity, 0);
        if (texture == null)
            return;

        DrawRenderedTexture(game, entity, stack, g, new Rectangle(x, y, texture.Width, texture.Height), color);
    }

    private static UItemStack ResolveShownStack(IGame game, IEntity entity, UItemStack stack)
    {
        UItem item = stack.ItemObj;
        if (item == null || !item.HasSlotDrawOverride(game, entity, stack))
            return stack;

        UItemStack other = item.GetSlotDrawOverride(game, entity, stack);
        return other?.BaseStack ?? stack;
    }

    /// <summary>
    /// A colour matrix that multiplies each channel by the tint's, alpha included.
    /// </summary>
    private static ImageAttributes CreateTint(Color color)
    {
        ColorMatrix matrix = new ColorMatrix
        {
            Matrix00 = color.R / 255f,
            Matrix11 = color.G / 255f,
            Matrix22 = color.B / 255f,
            Matrix33 = color.A / 255f,
            Matrix44 = 1f,
        };
        ImageAttributes attributes = new ImageAttributes();
        attributes.SetColorMatrix(matrix);
        return attributes;
    }
}
