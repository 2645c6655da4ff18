/*
 * Keeps a string-keyed registry whose entries each hold a name, a TK, an optional AR transform and
 * an optional FR image supplier, beside a UPrefs store given at construction. Registration,
 * removal, lookups, Count and Items go through handlers, while the generic get and set read and
 * write the prefs directly through conversion helpers.
 */
using System.Collections.Generic;
using System.Drawing;
using Sputnik;
using Sputnik.LEngine;
using Sputnik.LGenerics;
using Sputnik.LWrappers;

namespace A;

public class QR
{
	public delegate USv AR(USv stat);

	public delegate (string, System.Drawing.Bitmap) FR();

	private readonly USafeDictionary<string, (string, TK, AR, FR)> aef;

	private readonly UPrefs aeg;

	public int Count => QEB.Y.Invoke(this);

	public KeyValuePair<string, (string, TK, AR, FR)>[] Items => HEB.Y.Invoke(this);

	public QR(UPrefs prefs)
	{
		aef = new USafeDictionary<string, (string, TK, AR, FR)>();
		aeg = prefs;
	}

	/// <summary>
	/// func and image default to null, so an entry can be registered with only a name and a TK.
	/// </summary>
	public void Y(string key, string name, TK val, AR func = null, FR image = null)
	{
		EEB.Y.Invoke(this, key, name, val, func, image);
	}

	public void Y(string key)
	{
		GEB.Y.Invoke(this, key);
	}

	public bool nyk(string key)
	{
		return UEB.Y.Invoke(this, key);
	}

	public T Y<T>(string key)
	{
		// The converter receives typeof(T), and the result is cast to T; if it returns another
		// type the cast throws InvalidCastException, and a null with a value-type T throws
		// NullReferenceException.
		return (T)OUJ.Y(XUJ.Y(aeg, key), AHK.Y(typeof(T).TypeHandle));
	}

	public void Y<T>(string key, T value)
	{
		YPJ.Y(aeg, key, KPJ.Y(value));
	}

	public USv nyl(string key)
	{
		return PEB.Y.Invoke(this, key);
	}

	public USv K(string key)
	{
		return VEB.Y.Invoke(this, key);
	}

	public void Y(string key, object value)
	{
		OEB.Y.Invoke(this, key, value);
	}
}
