/*
 * Produces a sequence of T for a given integer level.
 */
using Sputnik.LEngine;
using System;
using System.Collections.Generic;

namespace Sputnik.LInterfaces {
	public interface IUDrop<T> {

		IEnumerable<T> Create(Int32 level);
	}
}
