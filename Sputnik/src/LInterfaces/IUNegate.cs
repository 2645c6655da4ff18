/*
 * Lets an object override negation and perform it.
 */
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUNegate {
		Boolean OverloadsNegate();

		void HandleNegate();
	}
}
