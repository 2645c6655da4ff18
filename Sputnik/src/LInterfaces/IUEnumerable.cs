/*
 * Lets an object expose a non-generic enumerable, with separate checks for plain and dynamic
 * enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUEnumerable {
		Boolean IsIEnumerable();

		Boolean IsIEnumerableDynamic();

		IEnumerable GetIEnumerable();
	}
}
