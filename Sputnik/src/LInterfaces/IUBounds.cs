/*
 * Reports optional lower and upper bounds, each with its own availability check.
 */
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUBounds {

		Boolean HasLBound();

		Boolean HasUBound();

		Int64 LBound();

		Int64 UBound();
	}
}
