/*
 * Lets an object report whether it can be cloned, produce a copy, and give the copy's Type.
 */
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUCloneable {
		Boolean IsCloneable();

		Object CloneObj();

		Type CloneType();
	}
}
