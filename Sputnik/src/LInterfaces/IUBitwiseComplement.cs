/*
 * Lets an object report whether it overrides bitwise complement, and perform it.
 */
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUBitwiseComplement {
		Boolean OverloadsBitwiseComplement();

		void HandleBitwiseComplement();
	}
}
