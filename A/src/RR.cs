/*
 * Platform-invoke declarations for comctl32 control initialisation and the ImageList drag
 * functions, plus gdi32 DeleteObject, along with an extension that turns a System.Drawing Bitmap
 * into a WPF BitmapSource through a handler.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;

namespace A;

public static class RR
{
	[DllImport("comctl32.dll", EntryPoint = "InitCommonControls")]
	public static extern bool Y();

	/// <summary>
	/// The Win32 drag sequence is BeginDrag, then DragEnter on a window, DragMove as the cursor
	/// moves, then DragLeave and EndDrag; x and y give the hotspot within the image.
	/// </summary>
	[DllImport("comctl32.dll", EntryPoint = "ImageList_BeginDrag", CharSet = CharSet.Auto)]
	public static extern bool Y(IntPtr imageList, int iImage, int x, int y);

	[DllImport("comctl32.dll", EntryPoint = "ImageList_DragMove", CharSet = CharSet.Auto)]
	public static extern bool K(int x, int y);

	[DllImport("comctl32.dll", EntryPoint = "ImageList_EndDrag", CharSet = CharSet.Auto)]
	public static extern void nxo();

	[DllImport("comctl32.dll", EntryPoint = "ImageList_DragEnter", CharSet = CharSet.Auto)]
	public static extern bool Y(IntPtr pwnd, int x, int y);

	[DllImport("comctl32.dll", EntryPoint = "ImageList_DragLeave", CharSet = CharSet.Auto)]
	public static extern bool K(IntPtr pwnd);

	/// <summary>
	/// true shows the drag image and false hides it, without locking the window.
	/// </summary>
	[DllImport("comctl32.dll", EntryPoint = "ImageList_DragShowNolock", CharSet = CharSet.Auto)]
	public static extern bool Y(bool fShow);

	/// <summary>
	/// Releases a GDI object handle, such as an HBITMAP, so it does not leak.
	/// </summary>
	[DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
	private static extern bool J(IntPtr hObject);

	public static BitmapSource Y(this Bitmap bmp)
	{
		return OAB.Y.Invoke(bmp);
	}
}
