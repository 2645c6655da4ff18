/*
 * Exposes a double weight for an object.
 */
using System;

namespace Sputnik.LInterfaces {
	public interface IUWeighted {

		Double WeightedValue { get; }
	}
}
