/*
 * Lets an object override indexing by a value, for both reading and writing.
 */
using Sputnik.LEngine;
using System;
using System.Runtime.InteropServices;

namespace Sputnik.LInterfaces {
	[ComVisible(true)]
	public interface IUOverloadsIndex {
		Boolean OverloadsIndex();

		USv this[USv i] { get; set; }
	}
}
