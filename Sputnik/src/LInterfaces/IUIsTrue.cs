/*
 * Lets an object override its truth test and supply the result.
 */
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUIsTrue {
		Boolean OverloadsIsTrue();

		Boolean HandleIsTrue();
	}
}
