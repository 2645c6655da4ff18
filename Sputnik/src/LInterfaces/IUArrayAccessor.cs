/*
 * Lets an object report whether it exposes an array, and return that array.
 */
using Sputnik.LEngine;
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUArrayAccessor {
		Boolean HasArrayAccessor();

		UAv AccessArray();
	}
}
