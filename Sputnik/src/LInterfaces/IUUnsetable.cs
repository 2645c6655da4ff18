/*
 * Lets an object remove the entry at a given index value.
 */
using Sputnik.LEngine;
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUUnsetable {
		Boolean IsUnsetable();

		void Unset(USv index);
	}
}
