/*
 * Wires a TreeListView, one of its OLVColumns and a TabControl together. The constructor stores
 * the tree and tabs, hooks an event on the tree, and installs aspect, text, image, children and
 * expandability callbacks that all run on one shared instance of the nested class al. Those
 * callbacks are created once and cached in al's static fields, so every KR shares the same
 * delegates. The other methods forward to handlers, including private ones that produce bitmaps
 * from a string-to-uint dictionary and return one MR or an array of them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Sputnik;
using Sputnik.LGenerics;
using Sputnik.LImaging;

namespace A;

public sealed class KR
{
	[Serializable]
	internal sealed class al
	{
		/// <summary>
		/// Each cached delegate stays null until the first KR is constructed; every later KR reuses
		/// it.
		/// </summary>
		public static AspectGetterDelegate fbh;

		public static AspectToStringConverterDelegate fbi;

		public static ImageGetterDelegate fbj;

		public static TreeListView.ChildrenGetterDelegate fbk;

		public static TreeListView.CanExpandGetterDelegate fbl;

		/// <summary>
		/// Shared instance whose methods back the cached callbacks; it is set once by the static
		/// initializer.
		/// </summary>
		public static readonly al fbg = CSR.Y();

		internal object Y(object rowObject)
		{
			return ZHQ.Y.Invoke(this, rowObject);
		}

		internal string oou(object value)
		{
			return BHQ.Y.Invoke(this, value);
		}

		internal object K(object rowObject)
		{
			return SHQ.Y.Invoke(this, rowObject);
		}

		internal IEnumerable oov(object model)
		{
			return NHQ.Y.Invoke(this, model);
		}

		internal bool oow(object model)
		{
			return WHQ.Y.Invoke(this, model);
		}
	}

	private readonly TreeListView adn;

	private readonly TabControl ado;

	private int adp;

	public KR(TreeListView treeListView, TabControl tabControl, OLVColumn oLVColumn)
	{
		adp = ZQK.Y(21376);
		adn = treeListView;
		ado = tabControl;
		LIJ.Y(adn, new EventHandler(Y));
		// Reuses the cached aspect getter if an earlier KR created one; otherwise it binds to the
		// shared instance and caches it. The ?? lines below do the same for the other four
		// callbacks, one expression each.
		AspectGetterDelegate aspectGetter = al.fbh;
		if (aspectGetter == null)
		{
			aspectGetter = al.fbg.Y;
			al.fbh = aspectGetter;
		}
		JIJ.Y(oLVColumn, aspectGetter);
		MIJ.Y(oLVColumn, al.fbi ?? (al.fbi = al.fbg.oou));
		KIJ.Y(oLVColumn, al.fbj ?? (al.fbj = al.fbg.K));
		YIJ.Y(treeListView, al.fbk ?? (al.fbk = al.fbg.oov));
		XWJ.Y(treeListView, al.fbl ?? (al.fbl = al.fbg.oow));
		// The tab appearance, item size and size mode all come from looked-up integers cast to the
		// WinForms enum and Size types.
		OWJ.Y(tabControl, (TabAppearance)ZQK.Y(21380));
		VWJ.Y(tabControl, new System.Drawing.Size(ZQK.Y(21384), ZQK.Y(21388)));
		PWJ.Y(tabControl, (TabSizeMode)ZQK.Y(21392));
	}

	public void Y()
	{
		HIB.Y.Invoke(this);
	}

	public void Y(USafeDictionary<string, uint> pVLs)
	{
		EIB.Y.Invoke(this, pVLs);
	}

	private System.Drawing.Bitmap Y(USafeDictionary<string, uint> pVLs, int length, string fourCC)
	{
		return GIB.Y.Invoke(this, pVLs, length, fourCC);
	}

	private System.Drawing.Bitmap Y(USafeDictionary<string, uint> pVLs, string which)
	{
		return UIB.Y.Invoke(this, pVLs, which);
	}

	private System.Drawing.Bitmap Y(int type)
	{
		return PIB.Y.Invoke(this, type);
	}

	private MR nxj()
	{
		return VIB.Y.Invoke(this);
	}

	private MR[] nxk()
	{
		return OIB.Y.Invoke(this);
	}

	/// <summary>
	/// Target of the event hooked on the tree in the constructor; it passes this instance, the
	/// sender and the args to its handler.
	/// </summary>
	private void Y(object sender, EventArgs e)
	{
		XIB.Y.Invoke(this, sender, e);
	}
}
