/*
 * Lets an object report whether it is countable and give its count.
 */
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUCountable {
		Boolean IsCountable();

		Int64 Count();
	}
}
