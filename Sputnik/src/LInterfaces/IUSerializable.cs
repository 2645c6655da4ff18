/*
 * Converts an object to a string and restores it from one.
 */
using System;

namespace Sputnik.LInterfaces {

	public interface IUSerializable {
		String Serialize();

		void Unserialize(String serialization);
	}
}
